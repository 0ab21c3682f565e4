/*
 * Exposes the add-in module's state to the rest of the program as properties, and provides
 * diagnostic tracing and activity logging. Most settable properties keep a backing field and raise
 * PropertyChanged through OnPropertyChanged only when the value really changes, so listeners get
 * one notification per change. Server-dependent URLs are derived from the persisted Settings: an
 * empty server choice is set to "prod" and saved, and a main address in the dev domain forces dev
 * URLs. Profile-specific file paths combine AddinDirectoryPath with the Outlook profile name.
 * LogActivity and LogActivityException write to the trace and, where possible, to ActivityLogger,
 * which LogActivity can rebuild on demand; most members catch their own exceptions and log them
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using AddinExpress;
using AddinExpress.MSO;
using AddinExpress.OL;
using RenmeRa.AddinHelperObjects;
using RenmeRa.CoreUtil;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine.EventLog;
using RenmeRa.Engine.MailAnalysis;
using RenmeRa.Properties;
using RenmeRa.WCF;
using Microsoft.CSharp.RuntimeBinder;
using RenmeRa.ComMarshalling;
using RenmeRa.Forms.Messages.Warning;
using RenmeRa.Forms.Messages.Error;
using Microsoft.Win32;
using Outlook = Microsoft.Office.Interop.Outlook;
using Redemption;

namespace RenmeRa
{
    public partial class AddinModule : ADXAddinModule, INotifyPropertyChanged
    {
        public override System.ComponentModel.IContainer GetContainer()
        {
            // Creates the container on the first call and stores it in components, so every later
            // call returns that same instance.
            return components ?? (components = new System.ComponentModel.Container());
        }

        #region Add-in Express automatic code

        // Required by Add-in Express - do not modify
        // the methods within this region

        [ComRegisterFunctionAttribute]
        public static void AddinRegister(Type t)
        {
            // The runtime calls this method when the assembly is registered for COM; the work is
            // handed to the Add-in Express base class.
            ADXRegister(t);
        }

        /// <summary>
        /// The runtime calls the method below when the assembly is unregistered from COM, and it
        /// also hands the work to the base class.
        /// </summary>
        [ComUnregisterFunctionAttribute]
        public static void AddinUnregister(Type t)
        {
            ADXUnregister(t);
        }

        #endregion

        /// <summary>
        /// Casts the base class's current instance, so this yields null when no module exists or
        /// the current module is not an AddinModule.
        /// </summary>
        public static AddinModule CurrentInstance
        {
            get { return ADXAddinModule.CurrentInstance as AddinModule; }
        }

        public string AddinDisplayName { get; private set; }
        public string LanguageCode { get; private set; }

        /// <summary>
        /// Assigning a different state raises PropertyChanged for "AddinState"; assigning the
        /// current state raises nothing.
        /// </summary>
        public CynevanAddinState AddinState
        {
            get { return _addinState; }
            set
            {
                if (_addinState != value)
                {
                    _addinState = value;
                    OnPropertyChanged("AddinState");
                }
            }
        }

        public bool IsFirstUse { get; private set; }

        /// <summary>
        /// Null when the host object is not an Outlook application; members below that call
        /// OutlookApp without a check need it to be set.
        /// </summary>
        public Outlook._Application OutlookApp
        {
            get { return HostApplication as Outlook._Application; }
        }

        /// <summary>
        /// A change raises notifications for both SessionWrapper and RdoSession, because RdoSession
        /// is read through this wrapper and so changes along with it.
        /// </summary>
        internal SessionComWrapper SessionWrapper
        {
            get { return _sessionComWrapper; }
            set
            {
                if (_sessionComWrapper != value)
                {
                    _sessionComWrapper = value;
                    OnPropertyChanged("SessionWrapper");
                    OnPropertyChanged("RdoSession");
                }
            }
        }

        /// <summary>
        /// The private setter means only this class can mark a flashback operation as running, and
        /// listeners hear each real change.
        /// </summary>
        public bool IsFlashbackOperationRunning
        {
            get { return _isFlashbackOperationRunning; }
            private set
            {
                if (_isFlashbackOperationRunning != value)
                {
                    _isFlashbackOperationRunning = value;
                    OnPropertyChanged("IsFlashbackOperationRunning");
                }
            }
        }

        /// <summary>
        /// object of the Redemption COM API
        /// </summary>
        public RDOSession RdoSession { get { return _sessionComWrapper == null ? null : _sessionComWrapper.Session; } }
        /// <summary>
        /// Reads ComObject from _mapiUtilsWrapper directly, so the wrapper must be set before this
        /// property is used.
        /// </summary>
        public MAPIUtils MapiUtils { get { return _mapiUtilsWrapper.ComObject; } }

        /// <summary>
        /// Assigning the current value returns early without a notification; any exception during
        /// the change is logged rather than passed to the caller.
        /// </summary>
        public bool AddinActive
        {
            get { return _addinActive; }
            set
            {
                try
                {
                    if (_addinActive == value)
                        return;

                    _addinActive = value;
                    OnPropertyChanged("AddinActive");
                }
                catch (Exception ex)
                {
                    LogActivityException(ex);
                }
            }
        }

        /// <summary>
        /// IsQuitting is also the loop condition of RunDiagnosticLoggerFlush, so setting it to true
        /// ends that loop once its current pass finishes.
        /// </summary>
        public bool IsQuitting
        {
            get { return _isQuitting; }
            private set
            {
                try
                {
                    if (value == _isQuitting)
                        return;

                    _isQuitting = value;
                    OnPropertyChanged("IsQuitting");
                }
                catch (Exception ex)
                {
                    LogActivityException(ex);
                }
            }
        }

        /// <summary>
        /// version of this application
        /// </summary>
        public string AddinVersion { get; private set; }

        /// <summary>
        /// Root of the per-profile paths below; when it is null or empty, CurrentProfilePath
        /// returns an empty string.
        /// </summary>
        public string AddinDirectoryPath { get; private set; }

        /// <summary>
        /// Combines AddinDirectoryPath with the Outlook profile name, e.g. directory C:\Data and
        /// profile Work give C:\Data\Work. Without a profile name the directory itself is returned,
        /// so every profile then shares one folder; without a directory, or on an exception, the
        /// result is an empty string.
        /// </summary>
        public string CurrentProfilePath
        {
            get
            {
                try
                {
                    if (string.IsNullOrEmpty(AddinDirectoryPath))
                    {
                        LogActivity(LogActivityType.CynevanError, "Cynevan directory path is null!");
                        return string.Empty;
                    }
                    var currentProfileName = OutlookProfileName;
                    if (string.IsNullOrEmpty(currentProfileName))
                    {
                        LogActivity(LogActivityType.CynevanError, "OutlookProfileName is null!");
                        return AddinDirectoryPath;
                    }
                    return System.IO.Path.Combine(AddinDirectoryPath, currentProfileName);
                }
                catch (Exception exception)
                {
                    LogActivityException(exception);
                    return string.Empty;
                }
            }
        }

        public string EventLoggerPath
        {
            get
            {
                try
                {
                    // An empty CurrentProfilePath makes Path.Combine return the bare file name, a
                    // path relative to the current directory; a null file name setting makes
                    // Path.Combine throw, which is logged and yields null.
                    return System.IO.Path.Combine(CurrentProfilePath, Settings.Default.EventLoggerFileName);
                }
                catch (Exception exception)
                {
                    LogActivityException(exception);
                    return null;
                }
            }
        }

        public string CynevanMailAnalyzerPath
        {
            get
            {
                try
                {
                    // Built the same way as EventLoggerPath, using the mail analyzer file name
                    // setting instead.
                    return System.IO.Path.Combine(CurrentProfilePath, Settings.Default.MailAnalyzerFileName);
                }
                catch (Exception exception)
                {
                    LogActivityException(exception);
                    return null;
                }
            }
        }

        public string CynevanExchangeSyncDataPath
        {
            get
            {
                try
                {
                    string currentProfilePath = CurrentProfilePath;
                    // Fixed subfolder name under the profile directory; with an empty profile path
                    // the result is the relative name alone.
                    return System.IO.Path.Combine(currentProfilePath, "ExchangeSyncData");
                }
                catch (Exception exception)
                {
                    LogActivityException(exception);
                    return null;
                }
            }
        }

        /// <summary>
        /// LogActivity can replace this with a new instance when it finds it null after
        /// registration has been set up.
        /// </summary>
        internal RegistrationManager RegistrationManager { get; private set; }

        /// <summary>
        /// Read-only view of the same stored setting that PersonalPageUrlRoot puts into the page
        /// URL as its token parameter.
        /// </summary>
        public string AccessToken { get { return Settings.Default.SecretNumber; } }

        public string AccessKey
        {
            get { return Settings.Default.RegistrationAccessKey; }
            // A new key is saved at once and then RegistrationManager_Login runs, so the login
            // uses the new key; assigning the same key does neither.
            set
            {
                if (Settings.Default.RegistrationAccessKey == value)
                    return;
                Settings.Default.RegistrationAccessKey = value;
                Settings.Default.Save();
                TraceUtil.TraceInformation("Saved access key");
                RegistrationManager_Login();
            }
        }

        /// <summary>
        /// Null until created; LogActivity checks it first and can create a new one when it is
        /// missing.
        /// </summary>
        internal ActivityLogger ActivityLogger { get; private set; }

        internal EventLogger EventLogger { get; private set; }

        /// <summary>
        /// Unlike most setters here, this one raises PropertyChanged even when the same analyzer is
        /// assigned again.
        /// </summary>
        public MailAnalyzer MailAnalyzer
        {
            get { return _mailAnalyzer; }
            private set
            {
                _mailAnalyzer = value;
                OnPropertyChanged("MailAnalyzer");
            }
        }

        public CaltadexServer CaltadexServer
        {
            get
            {
                // Dev is chosen when the stored setting is "dev" or the main address ends in
                // "@caltadex.org". "prod", an empty setting or any other text gives prod.
                if (Settings.Default.SelectedCaltadexServer=="dev" || Settings.Default.MainMailAddress.EndsWith("@caltadex.org"))
                {
                    return CaltadexServer.CaltadexDev;
                }
                else
                {
                    return CaltadexServer.CaltadexProd;
                }
            }
            set
            {
                // Compares with the effective server, not the stored setting. For a main address
                // ending in "@caltadex.org", assigning dev therefore changes nothing.
                if (value == this.CaltadexServer)
                    return;
                // The choice is saved before the dialog is shown, so it is kept whether or not the
                // user quits now.
                Settings.Default.SelectedCaltadexServer = (value == CaltadexServer.CaltadexProd) ? "prod" : "dev";
                Settings.Default.Save();
                using (var warningForm = new CaltadexServerChangeWarning())
                {
                    // Only a Yes answer clears the registry flag and quits Outlook; any other
                    // answer leaves Outlook running with the saved setting.
                    if (warningForm.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                    {
                        TraceUtil.TraceInformation("Quitting Outlook after changing Caltadex server");
                        SetClickTwiceInProgressRegistryKey(false);
                        OutlookApp.Quit();
                    }
                }
            }
        }

        public Uri ServerUrl
        {
            get
            {
                Uri serverUri = null;
                try
                {
                    // Reading this property can write to settings: an empty server choice is
                    // replaced by "prod" and saved before the URL is chosen.
                    if (string.IsNullOrEmpty(Settings.Default.SelectedCaltadexServer))
                    {
                        TraceUtil.TraceInformation("Parameter SelectedCaltadexServer is null, default to PROD");
                        Settings.Default.SelectedCaltadexServer = "prod";
                        Settings.Default.Save();
                    }

                    // Example: setting "dev" picks Url_Server_Dev; "prod" with an ordinary main
                    // address picks Url_Server_Release. A malformed URL setting makes the Uri
                    // constructor throw, and the catch returns null.
                    serverUri = this.CaltadexServer == CaltadexServer.CaltadexProd ? new Uri(Settings.Default.Url_Server_Release) : new Uri(Settings.Default.Url_Server_Dev);
                    // Repeats the domain rule that CaltadexServer already applies, so such
                    // addresses always get the dev URL. A null MainMailAddress throws here or
                    // inside CaltadexServer, and the catch then returns null.
                    if (Settings.Default.MainMailAddress.EndsWith("@caltadex.org"))
                    {
                        serverUri = new Uri(Settings.Default.Url_Server_Dev);
                    }
                }
                catch (Exception exception)
                {
                    LogActivityException(exception);
                    serverUri = null;
                }

                return serverUri;
            }
        }

        public Uri FlashbackUploadUrl
        {
            get
            {
                Uri uploadUri = null;
                try
                {
                    // Same defaulting as ServerUrl; an "@caltadex.org" main address always gets the
                    // dev upload URL.
                    if (string.IsNullOrEmpty(Settings.Default.SelectedCaltadexServer))
                    {
                        TraceUtil.TraceInformation("Parameter SelectedCaltadexServer is null, default to PROD");
                        Settings.Default.SelectedCaltadexServer = "prod";
                        Settings.Default.Save();
                    }

                    // The prod or dev upload URL is picked from the effective server; a malformed
                    // URL setting or a null main address ends in the catch with a null result.
                    uploadUri = this.CaltadexServer == CaltadexServer.CaltadexProd ? new Uri(Settings.Default.Url_FlashbackUpload_Prod) : new Uri(Settings.Default.Url_FlashbackUpload_Dev);
                    if (Settings.Default.MainMailAddress.EndsWith("@caltadex.org"))
                    {
                        uploadUri = new Uri(Settings.Default.Url_FlashbackUpload_Dev);
                    }
                }
                catch (Exception exception)
                {
                    LogActivityException(exception);
                    uploadUri = null;
                }

                return uploadUri;
            }
        }

        public string PersonalPageUrlRoot
        {
            get
            {
                try
                {
                    // Writes "prod" back to settings when the choice is empty, as the URL
                    // properties above do.
                    if (string.IsNullOrEmpty(Settings.Default.SelectedCaltadexServer))
                    {
                        TraceUtil.TraceInformation("Parameter SelectedCaltadexServer is null, default to PROD");
                        Settings.Default.SelectedCaltadexServer = "prod";
                        Settings.Default.Save();
                    }

                    string url = this.CaltadexServer == CaltadexServer.CaltadexProd ? Settings.Default.Url_PersonalPageRoot_Prod : Settings.Default.Url_PersonalPageRoot_Dev;
                    // Any UI culture other than French gives "en": fr-CA gives "fr", while de-DE
                    // or en-US give "en".
                    string lang = "en";
                    if (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "fr")
                    {
                        lang = "fr";
                    }
                    string token = Settings.Default.SecretNumber;
                    // Example: root R, language en, address A and no token give "R/en/?userId=A";
                    // with token T the result is "R/en/?token=T&userId=A". Both forms already
                    // carry a query string, which lets PersonalPageUrl and FlashbackPageUrl append
                    // parameters with "&".
                    string page = string.IsNullOrEmpty(token) ? string.Format("{0}/{1}/?userId={2}", url, lang, Settings.Default.MainMailAddress) :
                        string.Format("{0}/{1}/?token={2}&userId={3}", url,lang, token, Settings.Default.MainMailAddress);
                    return page;
                }
                catch (Exception exception)
                {
                    LogActivityException(exception);
                    return null;
                }
            }
        }

        public string PersonalPageUrl
        {
            get
            {
                var page = PersonalPageUrlRoot;
                // Unknown, trial, out-of-date and BYE licences get "&buy=1" appended; every other
                // status gets the root page unchanged. RegistrationManager must be set, since its
                // LicenseStatus is read without a check.
                switch (RegistrationManager.LicenseStatus)
                {
                    case LicenseStatus.UNKNOWN:
                    case LicenseStatus.TRIAL:
                    case LicenseStatus.OUT_OF_DATE:
                    case LicenseStatus.BYE:
                        page += "&buy=1";
                        break;
                }
                return page;
            }
        }

        public string FlashbackPageUrl
        {
            // Adds the flag with "&" because the root URL always ends in a query string; when the
            // root getter fails and returns null, the result is just "&flashback=1".
            get { return PersonalPageUrlRoot + "&flashback=1"; }
        }

        internal FeedbackManager FeedbackManager { get; private set; }

        /// <summary>
        /// True once a FeedbackManager exists; Feedback below returns without doing anything while
        /// it is null.
        /// </summary>
        public bool CanSendFeedback
        {
            get { return FeedbackManager != null; }
        }

        public bool IsRegistered
        {
            get { return _isRegistered; }
            set
            {
                try
                {
                    if (value == _isRegistered)
                        return;

                    _isRegistered = value;
                    OnPropertyChanged("IsRegistered");
                }
                catch (Exception ex)
                {
                    LogActivityException(ex);
                }
            }
        }

        public int CountExchangeAccounts
        {
            // All five counts are read from _storeWrapperManager, which must be set before any of
            // them is used.
            get { return _storeWrapperManager.CountExchangeAccounts; }
        }
        public int CountImapAccounts
        {
            get { return _storeWrapperManager.CountImapAccounts; }
        }
        public int CountPop3Accounts
        {
            get { return _storeWrapperManager.CountPop3Accounts; }
        }
        public int CountHttpAccounts
        {
            get { return _storeWrapperManager.CountHttpAccounts; }
        }
        public int CountMapiAccounts
        {
            get { return _storeWrapperManager.CountMapiAccounts; }
        }
        
        public List<string> PossibleContactFolderPaths
        {
            get { return _possibleContactFolderPaths; }
            set
            {
                // A null current list always counts as a change; otherwise SequenceEqual compares
                // element by element in order, so the same paths in another order still count as a
                // change. Assigning null while a list is stored makes SequenceEqual throw, and
                // that exception reaches the caller.
                if (_possibleContactFolderPaths == null || !_possibleContactFolderPaths.SequenceEqual(value))
                {
                    _possibleContactFolderPaths = value;
                    OnPropertyChanged("PossibleContactFolderPaths");
                    // Sent only on a real change, so the handler for this message runs once per
                    // new list.
                    SendMessage(WmReinitializeBackstageviewAddressBooks);
                }
            }
        }

        public string WindowsInformation
        {
            get
            {
                string verOut;
                try
                {
                    // Builds text such as "Windows 7 Service Pack 1 64-bit" from
                    // Environment.OSVersion: Win32NT 6.1 with that service pack on 64-bit Windows
                    // gives exactly this. Versions with no case below, such as major version 10,
                    // leave edition empty and the property returns an empty string.
                    var osInfo = Environment.OSVersion;
                    var ver = osInfo.Version;
                    string edition = "";

                    if (osInfo.Platform == PlatformID.Win32Windows)
                    {
                        switch (ver.Minor)
                        {
                            case 0:
                                edition = "95";
                                break;
                            case 10:
                                edition = (ver.Revision.ToString(CultureInfo.InvariantCulture) == "2222A") ? "98SE" : "98";
                                break;
                            case 90:
                                edition = "Me";
                                break;
                        }
                    }
                    else if (osInfo.Platform == PlatformID.Win32NT)
                    {
                        switch (ver.Major)
                        {
                            case 3:
                                edition = "NT 3.51";
                                break;
                            case 4:
                                edition = "NT 4.0";
                                break;
                            case 5:
                                edition = (ver.Minor == 0) ? "2000" : "XP";
                                break;
                            case 6:
                                switch (ver.Minor)
                                {
                                    case 0:
                                        edition = "Vista"; break;
                                    case 1:
                                        edition = "7"; break;
                                    case 2:
                                        edition = "8"; break;
                                    default:
                                        // Only logs the unknown 6.x version; edition stays empty,
                                        // so nothing is reported for it.
                                        TraceUtil.TraceWarning("Unknown OS version {0}", ver);
                                        break;
                                }
                                break;
                        }
                    }

                    if (edition != "")
                    {
                        edition = "Windows " + edition;
                        // ServicePack is an empty string when none is installed, and then nothing
                        // is appended.
                        if (osInfo.ServicePack != "")
                        {
                            edition = edition + " " + osInfo.ServicePack;
                        }
                        // Reports the bitness of the operating system, not of the process, so
                        // 32-bit Outlook on 64-bit Windows still gives "64-bit".
                        edition = edition + " " + (Environment.Is64BitOperatingSystem ? "64" : "32") + "-bit";
                    }
                    verOut = edition;
                }
                catch (Exception exception)
                {
                    LogActivityException(exception);
                    verOut = string.Empty;
                }
                return verOut;
            }
        }
      
        public bool CaltadexServerHasConnectivyProblems
        {
            get { return _caltadexServerHasConnectivyProblems; }
            set
            {
                // Listeners hear only real transitions between having and not having connectivity
                // problems.
                if (_caltadexServerHasConnectivyProblems != value)
                {
                    _caltadexServerHasConnectivyProblems = value;
                    OnPropertyChanged("CaltadexServerHasConnectivyProblems");
                }
            }
        }

        internal SynchronisationManager SynchronisationManager
        {
            get { return _synchronisationManager; }
            set
            {
                // Reference comparison: only assigning a different manager object raises the
                // notification.
                if (_synchronisationManager != value)
                {
                    _synchronisationManager = value;
                    OnPropertyChanged("SynchronisationManager");
                }
            }
        }

        public bool IsReactivatingNetwork
        {
            get { return _isReactivatingNetwork; }
            private set
            {
                // The private setter keeps network reactivation status under this class's control;
                // listeners hear each real change.
                if (value != _isReactivatingNetwork)
                {
                    _isReactivatingNetwork = value;
                    OnPropertyChanged("IsReactivatingNetwork");
                }
            }
        }

        #region implemented for INotifyPropertyChanged
        /// <summary>
        /// event fires automatically when value changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// helper function to safely call the PropertyChange event
        /// </summary>
        /// <param name="name">Name of property that changed</param>
        protected void OnPropertyChanged(string name)
        {
            // Handler exceptions are logged here, so a failing listener does not make the setter
            // that raised the event throw.
            try
            {
                // Copies the delegate first, so a handler that unsubscribes between the null check
                // and the call cannot leave a null to invoke.
                var handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(name));
                }
            }
            catch (Exception exception)
            {
                LogActivityException(exception);
            }
        }
        #endregion

        public bool IsOutlookOnline
        {
            get
            {
                bool isOutLookOnline = false;

                Outlook.NameSpace nameSpace = null;
                try
                {
                    nameSpace = OutlookApp.GetNamespace("MAPI");
                    if (nameSpace != null)
                    {
                        // The check depends on the host version: from Outlook2007 on,
                        // ExchangeConnectionMode is read; from Outlook2000 up to that, Offline is
                        // read; older hosts search the top-level folders for "All Public Folders".
                        // The properties are read late-bound through InvokeMember.
                        if (HostMajorVersion >= (int)OutlookVersionNumber.Outlook2007)
                        {
                            // For Outlook 2007 and above
                            var nsType = nameSpace.GetType();
                            var exchConnectionMode =
                                Convert.ToInt32(nsType.InvokeMember("ExchangeConnectionMode", BindingFlags.GetProperty,
                                    null,
                                    nameSpace, null));

                            // Example: mode 3 leaves the result false, while any value outside 1
                            // to 4 sets it to true.
                            switch (exchConnectionMode)
                            {
                                case 1: //olNoExchange 
                                case 2: //olCachedConnectedDrizzle
                                case 3: //olOffline
                                case 4: //olCachedDisconnected
                                    break;
                                default:
                                    //olOnline,
                                    //olDisconnected,
                                    //olCachedConnectedHeaders
                                    //olCachedConnectedFull
                                    isOutLookOnline = true;
                                    break;
                            }
                        }
                        else if (HostMajorVersion >= (int)OutlookVersionNumber.Outlook2000)
                        {
                            var nsType = nameSpace.GetType();
                            // Offline is true when disconnected, so its value is negated to mean
                            // online.
                            isOutLookOnline = !Convert.ToBoolean(nsType.InvokeMember("Offline", BindingFlags.GetProperty, null, nameSpace, null));
                        }
                        else
                        {
                            Outlook.Folders folders = null;
                            try
                            {
                                folders = nameSpace.Folders;
                                if (folders != null)
                                {
                                    // Outlook collections are 1-based; the loop also stops as soon
                                    // as a match sets the flag.
                                    for (int i = 1; i <= folders.Count && !isOutLookOnline; i++)
                                    {
                                        Outlook.MAPIFolder mapiFolder = null;
                                        try
                                        {
                                            mapiFolder = folders[i] as Outlook.MAPIFolder;
                                            if ("All Public Folders" == mapiFolder.Name)
                                            {
                                                isOutLookOnline = true;
                                            }
                                        }
                                        finally
                                        {
                                            // Each folder is released in its own finally, so its
                                            // COM reference is freed even when reading Name
                                            // throws.
                                            SafeMarshal.ReleaseComObject(mapiFolder);
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                SafeMarshal.ReleaseComObject(folders);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    LogActivityException(exception);
                }
                finally
                {
                    // The namespace is released on every path; after any exception the result
                    // stays false.
                    SafeMarshal.ReleaseComObject(nameSpace);
                }

                return isOutLookOnline;
            }
        }

        public RDOFolder2 GetTargetContactFolder()
        {
            try
            {
                // Looks up the folder by the path stored in settings; a failed lookup or a folder
                // that is not an RDOFolder2 gives null, and a null RdoSession throws here and is
                // also logged and turned into null.
                return RdoSession.GetFolderFromPath(Settings.Default.TargetContactFolderPath) as RDOFolder2;
            }
            catch (Exception exception)
            {
                LogActivityException(exception);
                return null;
            }
        }

        public Outlook.ContactItem GetOutlookContactItemFromId(string entryId, string storeId = null)
        {
            Outlook.NameSpace nameSpace = null;
            Outlook.ContactItem oContactItem = null;

            try
            {
                nameSpace = OutlookApp.GetNamespace("MAPI");
                if (nameSpace != null)
                {
                    // The store ID narrows the lookup when given; an item that is not a contact
                    // comes back as null through the as-cast.
                    if (storeId != null)
                        oContactItem = nameSpace.GetItemFromID(entryId, storeId) as Outlook.ContactItem;
                    else
                        oContactItem = nameSpace.GetItemFromID(entryId) as Outlook.ContactItem;
                }
            }
            catch (Exception exception)
            {
                LogActivityException(exception);
                oContactItem = null;
            }
            finally
            {
                // Only the namespace is released here; the returned contact item stays with the
                // caller, who is responsible for releasing it.
                SafeMarshal.ReleaseComObject(nameSpace);
            }
            return oContactItem;
        }

        public TraceSource TraceSource { get; private set; }

        private void InitializeDiagnosticLogger()
        {
            try
            {
                // _rollOverTextWriter doubles as the initialized flag, so repeated calls do not
                // add a second listener.
                if (_rollOverTextWriter != null)
                    return;

                TraceSource = new TraceSource(Resources.CYNEVAN);
                _rollOverTextWriter = new RollOverTextWriterTraceListener();
                Trace.Listeners.Add(_rollOverTextWriter);
                // With AutoFlush on, every Trace write is flushed to the listeners at once.
                Trace.AutoFlush = true;

                // IsBackground lets the process exit without waiting for this thread to finish.
                _diagnosticLoggerFlushThread = new Thread(RunDiagnosticLoggerFlush) { Name = "CynevanLogFlush", IsBackground = true };
                TraceUtil.TraceInformation("Diagnostic logger initialized");
            }
            catch (Exception exception)
            {
                LogActivityException(exception);
            }
        }

        private void RunDiagnosticLoggerFlush()
        {
            // Each pass flushes and then sleeps one minute; IsQuitting is checked only between
            // passes, so the loop can take up to a minute to notice it.
            while (!IsQuitting)
            {
                var initialTraceLevel = TraceUtil.IndentLevel;
                try
                {
                    TraceUtil.TraceInformation("Flushing diagnostic logger");
                    Trace.Flush();
                    Thread.Sleep(TimeSpan.FromMinutes(1));
                }
                catch (Exception exception)
                {
                    LogActivityException(exception);
                }
                finally
                {
                    // Restores the indent level captured at the start of the pass, so a failing
                    // trace call cannot leave the indentation shifted for later passes.
                    TraceUtil.IndentLevel = initialTraceLevel;
                }
            }
        }

        private void FinalizeDiagnosticLogger()
        {
            try
            {
                TraceUtil.TraceInformation("Finalizing diagnostic logger");

                if (_diagnosticLoggerFlushThread != null)
                {
                    // The thread is aborted rather than waited for, since it may be in its
                    // minute-long sleep; the final Flush then pushes out any remaining trace
                    // output.
                    _diagnosticLoggerFlushThread.Abort();
                    _diagnosticLoggerFlushThread = null;
                }

                Trace.Flush();
            }
            catch (Exception exception)
            {
                LogActivityException(exception);
            }
        }

        public void ClearLogger()
        {
            try
            {
                // Throws into the catch when InitializeDiagnosticLogger has not yet created the
                // listener; the error is then only logged.
                _rollOverTextWriter.Clear();
            }
            catch (Exception exception)
            {
                LogActivityException(exception);
            }
        }

        public void ReportLogToCaltadex()
        {
            try
            {
                // Flushes first so the uploaded contents include the latest trace output.
                Trace.Flush();
                using (LogUploader logUploader = new LogUploader(_rollOverTextWriter.GetContents()))
                {
                    logUploader.Upload();
                }
            }
            catch (Exception exception)
            {
                // Any failure, including a failed upload, is logged and reported to the user in a
                // dialog.
                LogActivityException(exception);
                using (CannotSendLogfileError logWarning = new CannotSendLogfileError())
                {
                    logWarning.ShowDialog();
                }
            }
        }

        public long LogActivity(LogActivityType activityType, string format, params object[] arguments)
        {
            // Usual path: the message goes to the trace as a warning and to ActivityLogger, whose
            // return value is passed back.
            if (ActivityLogger != null)
            {
                TraceUtil.TraceWarning(format, arguments);
                return ActivityLogger.LogActivity(activityType, format, arguments);
            }
            if (!RegistrationManagerInitialized)
            {
                //do not log to Caltadex before registration is done, as we cannot get an access token
                TraceUtil.TraceWarning(format, arguments);
            }
            else
            {
                // Registration is set up but the logger is missing: RegistrationManager is
                // recreated if needed, a login is tried if needed, and ActivityLogger is recreated
                // only when logged in.
                TraceUtil.TraceWarning("In AddinModule.LogActivity, ActivityLogger is null, try to re-instantiate it...");

                if (RegistrationManager == null)
                {
                    TraceUtil.TraceError("In AddinModule.LogActivity, RegistrationManager is null, try to reinstantiate it...");
                    RegistrationManager = new RegistrationManager();
                    // Subscribes the module's handler so property changes of the new manager reach
                    // this module.
                    RegistrationManager.PropertyChanged += RegistrationManager_OnPropertyChanged;
                }
                if (!RegistrationManager.IsLoggedIn)
                {
                    TraceUtil.TraceWarning("In AddinModule.LogActivity, re-requesting an access token from Caltadex Server...");
                    RegistrationManager_Login();
                }
                // Checked again after the login attempt; if still logged out, the add-in is
                // deactivated and the analyzer stopped, and control falls through to the
                // trace-only message.
                if (!RegistrationManager.IsLoggedIn)
                {
                    TraceUtil.TraceError("In AddinModule.LogActivity, cannot obtain access token from Caltadex server even after re-asking it. Stop add-in.");
                    AddinActive = false;
                    MailAnalyzer?.Stop();
                }
                else
                {
                    ActivityLogger = new ActivityLogger();
                    if (ActivityLogger == null)
                    {
                        TraceUtil.TraceError("In AddinModule.LogActivity, cannot re-instantiate an Activity Logger, stop add-in.");
                        AddinActive = false;
                        MailAnalyzer?.Stop();
                    }
                    TraceUtil.TraceWarning(format, arguments);
                    return ActivityLogger.LogActivity(activityType, format, arguments);
                }
            }
            // Reached whenever ActivityLogger could not take the message; string.Format throws
            // here if format and arguments do not match.
            TraceUtil.TraceWarning("Cannot log: {0}", string.Format(format, arguments));
            // 0 signals to callers that ActivityLogger recorded nothing.
            return 0;
        }

        public void LogActivityException(Exception ex)
        {
            // Without ActivityLogger the exception goes only to the trace, so errors raised before
            // the logger exists still leave a record.
            if (ActivityLogger != null)
            {
                TraceUtil.TraceWarning(ex);
                TraceUtil.LogActivityException(ex, ActivityLogger);
            }
            else
                TraceUtil.TraceWarning("Cannot log exception: {0}", ex);
        }

        public void Feedback(string feedbackMessage, string mailSource, long mailActivityId, string vcard, string originalVcard, string[] extractedProperties, string[] faultyProperties)
        {
            try
            {
                // Without a FeedbackManager the feedback is dropped without notice; callers can
                // check CanSendFeedback first.
                if (FeedbackManager == null)
                    return;

                FeedbackManager.Feedback(feedbackMessage, mailSource, mailActivityId, vcard, originalVcard, extractedProperties, faultyProperties);
            }
            catch (Exception exception)
            {
                LogActivityException(exception);
            }
        }
    }
}
