/*
 * Handlers for the host's events take the add-in through start-up and shutdown. OnAddinInitialize
 * sets _componentInitialized only when every step succeeds, and the startup-complete and
 * MAPI-logon handlers return early while it is false. MAPI logon leads to
 * InitializeRedemptionSession. InitializeWithValidRedemptionSession then moves the state to
 * PendingForLogin, sets up the MAPI layer and the registration manager, and sets
 * _initializationOk. StartAddinOperations runs once the licence is valid. DisableAddin, network
 * reactivation and shutdown take these parts down or bring them back. The file also holds the
 * profile name cache and the registry keys under the current user's product key.
 */
using System;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Win32;
using RenmeRa.AddinHelperObjects;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Extensions;
using RenmeRa.Forms.Messages.Warning;
using RenmeRa.Properties;
using RenmeRa.WCF;
using Redemption;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace RenmeRa
{
    public partial class AddinModule
    {
        /// <summary>
        /// Filled on the first read of OutlookProfileName once OutlookApp exists; null until then.
        /// </summary>
        private string _outlookProfileName;

        /// <summary>
        /// The host is there, MAPI is not logged on yet: tracing, exception handlers, assembly
        /// information, the Redemption loader, the start state of the buttons and the user settings.
        /// </summary>
        private void OnAddinInitialize(object sender, EventArgs e)
        {
            // Any failure is logged and leaves _componentInitialized false, which turns the later
            // startup and MAPI handlers into no-ops.
            try
            {
                // The logger is set up before the first trace line. Its flush thread starts only
                // if the logger created one.
                InitializeDiagnosticLogger();
                _diagnosticLoggerFlushThread?.Start();
                TraceUtil.TraceInformation("Add-in initialize");
                InitializeGlobalExceptionHandler();
                // Records the thread that runs initialization, which is the host's thread.
                AddinThreads = new AddinThreads(Thread.CurrentThread);
                // True when no LastRunVersion is stored, whether the value is null or empty.
                IsFirstUse = string.IsNullOrEmpty(Settings.Default.LastRunVersion);
                Initialize_AssemblyInfo();

                // version starts null and language starts as the UI culture's two-letter code,
                // such as "de". GetInstallationUrl may replace either one; only language is kept.
                string version = null;
                string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                GetInstallationUrl(ref version, ref language);
                LanguageCode = language;

                Initialize_RedemptionLoader();
                Initialize_CommandButtons();
                Initialize_UserSettings();
                // This handler is removed again in OnAddinBeginShutdown.
                Settings.Default.PropertyChanged += OnSettingsPropertyChanged;
                // Set last, so it is true only when every step above ran without throwing.
                _componentInitialized = true;
            }
            catch (Exception exception)
            {
                LogActivityException(exception);
            }
        }

        private void OnAddinStartupComplete(object sender, EventArgs e)
        {
            try
            {
                if (!_componentInitialized)
                    return;

                TraceUtil.TraceInformation("Add-in startup complete");
                Initialize_CommandBar();
                // Created only after the command bar is set up, and only when initialization
                // succeeded.
                _updateManager = new AutoUpdateManager();
            }
            catch (Exception exception)
            {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// The Outlook profile is known: its data folder, the event logger, the saved analysis queue and their save thread,
        /// then the Redemption session, which goes on to the MAPI layer and the registration.
        /// </summary>
        private void OnMapiLogonComplete(object sender, EventArgs e)
        {
            try
            {
                // Returns without a trace when initialization failed or there is no MAPI utilities
                // wrapper.
                if (!_componentInitialized || _mapiUtilsWrapper == null)
                    return;

                TraceUtil.TraceInformation("MAPI logon complete");
                RegisterFirstProfileUse();
                Initialize_EventLogger();
                // The analyzer and its saved queue come before the save thread starts, and the
                // save thread starts before the session, which leads on to registration.
                Initialize_MailAnalyzer();
                _saveInformationThread?.Start();
                InitializeRedemptionSession();
            }
            catch (Exception exception)
            {
                LogActivityException(exception);
            }
        }

        private void OnAddinBeginShutdown(object sender, EventArgs e)
        {
            try
            {
                TraceUtil.TraceInformation("Add-in begin shutdown");
                // IsQuitting is still false when Outlook's quit handling has not run, so it is run
                // here before the teardown.
                if (!IsQuitting)
                    AdxOutlookEventsQuit(sender, e);

                // The Redemption initialization timer is disposed before Mapi_Finalize, so its
                // callback does not run against a finalized MAPI layer.
                _redemptionInitializationTimer?.Dispose();
                _redemptionInitializationTimer = null;
                Mapi_Finalize();

                // Undoes the subscriptions made in OnAddinInitialize. The settings are saved last,
                // after the handlers are gone.
                Settings.Default.PropertyChanged -= OnSettingsPropertyChanged;
                AppDomain.CurrentDomain.UnhandledException -= OnCurrentDomainUnhandledException;
                Application.ThreadException -= OnApplicationThreadException;
                Settings.Default.Save();
            }
            catch (Exception exception)
            {
                LogActivityException(exception);
            }
        }

        private void InitializeWithValidRedemptionSession()
        {
            using (new TraceIndentLevel())
            {
                // Without a session the state stays unchanged and _initializationOk stays false.
                if (RdoSession == null)
                {
                    TraceUtil.TraceWarning("No Redemption session, the add-in stays inactive");
                    return;
                }

                TraceUtil.TraceInformation("Redemption session initialized");
                // Tells listeners that both session properties have new values.
                OnPropertyChanged("SessionWrapper");
                OnPropertyChanged("RdoSession");
                AddinState = CynevanAddinState.PendingForLogin;

                // If this fails, the state stays PendingForLogin and the registration manager is
                // not created.
                if (!Mapi_Initialize())
                    return;

                InitializeAppointmentTargetFolder();
                RegistrationManager_Initialize();
                _initializationOk = true;
            }
        }

        /// <summary>
        /// Runs on every change to a valid licence status; only the first one starts the
        /// operations, the later ones only make sure the analyzer runs.
        /// </summary>
        private void StartAddinOperations()
        {
            using (new TraceIndentLevel())
            {
                // AddinOperationsStarted is set before Mapi_Initialize. If that call fails, the
                // method returns, and later calls skip this block and go straight to the analyzer
                // check.
                if (!AddinOperationsStarted)
                {
                    TraceUtil.TraceInformation("Starting add-in operations");
                    AddinOperationsStarted = true;
                    IsRegistered = true;
                    // An existing activity logger is kept.
                    if (ActivityLogger == null)
                        ActivityLogger = new ActivityLogger();
                    if (!Mapi_Initialize())
                        return;

                    NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
                    SynchronisationManager = new SynchronisationManager();
                    Enable_CommandButtons_TurnOnOff();
                    Flashback_EnableCommandButtons();
                    UpdatePersonalPageButtons();
                }

                // Turns the analyzer on only when it exists, is not running and PreventTurnOn is
                // false. The button then shows TurnOff, the action now available.
                if (MailAnalyzer != null && !MailAnalyzer.IsRunning && !PreventTurnOn)
                {
                    TurnCynevanOn();
                    RibbonButtonOnOffMode = CynevanRibbonButtonOnOffMode.TurnOff;
                    LogActivity(LogActivityType.StartCynevan, "The add-in's operations have started");
                }
            }
        }

        public void DisableAddin()
        {
            using (new TraceIndentLevel())
            {
                TraceUtil.TraceInformation("Disabling the add-in");
                // The analyzer is turned off before every button group and the task panel are
                // disabled.
                TurnCynevanOff();
                AddinActive = false;
                Ribbon_DisableButtons();
                CommandBar_DisableButtons();
                BackstageView_DisableButtons();
                CynevanTaskPanel_Disable();
                Flashback_DisableCommandButtons();
            }
        }

        /// <summary>
        /// The mirror of <see cref="OnDeactivateNetworkAvailability"/>: a new session, the MAPI
        /// layer again, the store events, the send/receive follower and the analyzer when it was on.
        /// </summary>
        private void OnReactivateNetworkAvailability()
        {
            // Holding _networkAvailabilityLock stops a second reactivation from running at the
            // same time.
            lock (_networkAvailabilityLock)
            {
                var indentValue = TraceUtil.IndentLevel;
                try
                {
                    TraceUtil.TraceInformation("Network has become available");
                    TraceUtil.Indent();
                    IsReactivatingNetwork = true;

                    // Only the newest interruption measure is stopped. Example: with three
                    // measures, the one at index 2.
                    var lastMeasure = _networkInterruptionMeasures.Count > 0 ? _networkInterruptionMeasures[_networkInterruptionMeasures.Count - 1] : null;
                    if (lastMeasure != null)
                        lastMeasure.Stop();

                    // Without an analyzer nothing is rebuilt; the finally block still clears
                    // IsReactivatingNetwork.
                    if (MailAnalyzer == null)
                        return;

                    InstantiateRedemptionSession();
                    OnPropertyChanged("RdoSession");
                    // The flag is cleared so the call below does not treat the MAPI layer as
                    // already set up for the new session.
                    IsMapiInitialized = false;
                    if (!Mapi_Initialize())
                        return;

                    // The send/receive follower is recreated only when operations had started and
                    // none exists.
                    if (AddinOperationsStarted && SynchronisationManager == null)
                        SynchronisationManager = new SynchronisationManager();
                    Flashback_EnableCommandButtons();
                    // The analyzer restarts only when the add-in is on and the licence status is
                    // valid.
                    if (IsCynevanOn && RegistrationManager != null && RegistrationManager.HasValidLicenseStatus)
                        MailAnalyzer.Start(false);
                }
                catch (Exception exception)
                {
                    LogActivityException(exception);
                }
                finally
                {
                    IsReactivatingNetwork = false;
                    TraceUtil.IndentLevel = indentValue;
                }
            }
        }

        /// <summary>
        /// Lets the user pick a folder in Outlook's folder picker. Only a valid contact folder where
        /// contacts can be created is accepted; the caller saves the path.
        /// </summary>
        public bool SelectTargetContactFolder(out string folderPath)
        {
            // folderPath stays null on every path that returns false.
            folderPath = null;
            try
            {
                var folder = OutlookApp.Session.PickFolder();
                if (folder == null)
                    return false;

                var path = folder.FolderPath;
                // Only the path is needed, so the Outlook folder is released. The Redemption
                // folder is then opened from that path.
                SafeMarshal.ReleaseComObject(folder);
                bool valid;
                using (var rdoFolder = new FolderComWrapper(RdoSession.GetFolderFromPath(path)))
                    valid = RdoSession.CanCreateContactItemInFolder(path) && rdoFolder.Folder.IsValidTargetContactFolder(SessionWrapper);
                if (!valid)
                {
                    using (var message = new CannotCreateContactsInThisFolderWarning(path))
                    {
                        message.ShowDialog();
                    }
                    return false;
                }

                folderPath = path;
                return true;
            }
            catch (Exception exception)
            {
                LogActivityException(exception);
                return false;
            }
        }

        /// <summary>
        /// Deletes the command bar that an older version left in the explorer; it has the add-in's
        /// name but not the current command bar's id.
        /// </summary>
        private void RemoveOldCommandBarIfNecessary()
        {
            try
            {
                // The command bar with this name is removed, matched by the literal name string.
                var oldName = "WriteThat.Name";
                foreach (var commandBar in CommandBars)
                {
                    if (commandBar is ADXCommandBar bar && bar.CommandBarName == oldName)
                    {
                        TraceUtil.TraceInformation("Removing the old command bar {0}", oldName);
                        CommandBars.Remove(bar);
                        // Returning right after Remove means the collection is not enumerated
                        // further once it has changed.
                        return;
                    }
                }
            }
            catch (Exception exception)
            {
                LogActivityException(exception);
            }
        }

        public string OutlookProfileName
        {
            get
            {
                // Even if the profile gets deleted later, the name computed once stays the one of
                // this session.
                if (_outlookProfileName == null && OutlookApp != null)
                    _outlookProfileName = OutlookApp.Session.CurrentProfileName;
                return _outlookProfileName;
            }
        }

        public string OutlookVersionName
        {
            get
            {
                // Example: HostMajorVersion 15 gives "Outlook2013"; 13 is not defined and gives
                // "Outlook 13".
                return Enum.IsDefined(typeof(OutlookVersionNumber), HostMajorVersion)
                    ? ((OutlookVersionNumber)HostMajorVersion).ToString()
                    : "Outlook " + HostMajorVersion;
            }
        }

        /// <summary>
        /// A new writable key each time; the caller closes it.
        /// </summary>
        public RegistryKey ProductRegistryKey
        {
            // CreateSubKey opens the key if it exists and creates it otherwise.
            get { return Registry.CurrentUser.CreateSubKey(@"Software\" + Resources.CYNEVAN, RegistryKeyPermissionCheck.ReadWriteSubTree); }
        }

        private RegistryKey CurrentProfileRegistryKey
        {
            get
            {
                // The product key is closed here, while the profile subkey is returned open for
                // the caller to close. Example: profile "Work" gives the key Software\<product
                // name>\Work under the current user.
                using (var productKey = ProductRegistryKey)
                {
                    return productKey.OpenSubKey(OutlookProfileName, true) ??
                           productKey.CreateSubKey(OutlookProfileName, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }
            }
        }

        public bool ProfileFirstUse { get; private set; }

        private bool ProfileHasChangedSinceLastRun
        {
            // Also true when no profile was stored yet, since a null name differs from the current
            // one.
            get { return Settings.Default.LastProfileUsed != OutlookProfileName; }
        }

        private string LastUsedProfile
        {
            get { return Settings.Default.LastProfileUsed; }
            set
            {
                Settings.Default.LastProfileUsed = value;
                // Each assignment is saved at once rather than at shutdown.
                Settings.Default.Save();
            }
        }
    }
}
