/*
 * Holds the add-in module's start-up and shut-down steps: marking an Outlook profile's first use
 * in the registry, recording the add-in version, preparing the documents folder, setting ribbon,
 * command bar and backstage controls, loading and saving the event logger and mail analyzer,
 * locating the Redemption libraries and opening a session (with a timer retry), and building or
 * tearing down the MAPI managers. Nearly every step catches its own exceptions and passes them to
 * LogActivityException, so one failing step does not stop the ones after it. Several steps save
 * TraceUtil.IndentLevel and restore it in a finally block, so trace indentation stays balanced on
 * early returns and failures. Settings.Default is the shared store that these steps read and save.
 */
using AddinExpress.MSO;
using RenmeRa.AddinHelperObjects;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Exceptions;
using RenmeRa.Extensions;
using RenmeRa.Forms.Messages.Error;
using RenmeRa.Properties;
using Redemption;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Exception = System.Exception;
using InvalidOperationException = System.InvalidOperationException;
using RenmeRa.Engine.EventLog;
using RenmeRa.Engine.MailAnalysis;
using System.ComponentModel;
using RenmeRa.WCF;
using RenmeRa.CoreUtil;

namespace RenmeRa
{
    public partial class AddinModule
        : ADXAddinModule
        , INotifyPropertyChanged
    {
        /// <summary>
        /// Marks the profile as used by writing a FirstUse value if none exists, then makes sure
        /// the profile's folder exists and checks for a profile change. If the registry key is
        /// null, ProfileFirstUse is left as it was. An exception in the registry part also skips
        /// the folder creation and ResetIfProfileChanged, because they share the one try block.
        /// </summary>
        private void RegisterFirstProfileUse ()
        {
            try {
                TraceUtil.TraceInformation("Checking use of Outlook profile {0}", OutlookProfileName);

                var profileKey = CurrentProfileRegistryKey;
                if (profileKey != null) {
                    // The value is read with "as string", so a FirstUse value of another registry
                    // type comes back null and is handled as a first use, which overwrites it.
                    var firstUseString = profileKey.GetValue("FirstUse") as string;
                    if (firstUseString == null) {
                        TraceUtil.TraceInformation("This is the first use of profile {0}", OutlookProfileName);
                        // Only whether FirstUse exists is checked later, so the culture-dependent
                        // short date written here is never parsed back in this code.
                        profileKey.SetValue("FirstUse", DateTime.Now.ToShortDateString());
                        profileKey.SetValue("SyncData", string.Empty);
                        ProfileFirstUse = true;
                    }
                    else {
                        ProfileFirstUse = false;
                    }
                    // The key is closed on both branches once it has been read or written, so it
                    // must not be used again after this point.
                    profileKey.Close();
                }
                else {
                    TraceUtil.TraceError("Error when checking first use of profile {0}", OutlookProfileName);
                }

                // Directory.CreateDirectory also creates any missing parent folders of
                // CurrentProfilePath.
                if (!Directory.Exists(CurrentProfilePath)) {
                    TraceUtil.TraceInformation("Creating serialization directory for profile {0}: {1}", OutlookProfileName, CurrentProfilePath);
                    Directory.CreateDirectory(CurrentProfilePath);
                }

                ResetIfProfileChanged();
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// Does nothing unless ProfileHasChangedSinceLastRun is true. In that case it traces the
        /// old profile from Settings.Default.LastProfileUsed before overwriting LastUsedProfile
        /// with the current profile name.
        /// </summary>
        private void ResetIfProfileChanged ()
        {
            try {
                if (!ProfileHasChangedSinceLastRun) {
                    return;
                }

                TraceUtil.TraceInformation("Profile has changed since last run (now {0}, last {1})",
                    OutlookProfileName, Settings.Default.LastProfileUsed);

                LastUsedProfile = OutlookProfileName;
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// Subscribes to both the AppDomain unhandled-exception event and the WinForms UI-thread
        /// exception event. Calling this twice would subscribe each handler twice.
        /// </summary>
        private void InitializeGlobalExceptionHandler ()
        {
            try {
                var appDomain = AppDomain.CurrentDomain;
                appDomain.UnhandledException += OnCurrentDomainUnhandledException;

                Application.ThreadException += OnApplicationThreadException;
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// Records the version, logs an update event when the version differs from the previous
        /// run, saves the new version, and then prepares the documents folder. Any exception here
        /// skips all of the remaining steps, including InitializeDocumentDirectory.
        /// </summary>
        private void Initialize_AssemblyInfo ()
        {
            try {
                AddinVersion = GetType().Assembly.GetName().Version.ToString(3);
                TraceUtil.TraceInformation("Running {0} {1} on {2}", AddinName, AddinVersion, OutlookVersionName);

                // The indexer [0] throws when the calling assembly has no
                // AssemblyProductAttribute. The catch below then logs it and skips everything
                // after this line.
                AddinDisplayName = ((AssemblyProductAttribute)Assembly.GetCallingAssembly().GetCustomAttributes(typeof (AssemblyProductAttribute), false)[0]).Product;
                TraceUtil.TraceInformation("ApplicationData path = " + Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));

                // The update is logged only when a previous version was stored. With
                // LastRunVersion "1.2.3" and AddinVersion "1.2.4" it logs, but an empty
                // LastRunVersion on the very first run logs nothing.
                if (!string.IsNullOrEmpty(Settings.Default.LastRunVersion)
                    && Settings.Default.LastRunVersion != AddinVersion) {
                    LogActivity(LogActivityType.CynevanUpdate, "First run with version {0}", AddinVersion);
                }
                Settings.Default.LastRunVersion = AddinVersion;
                Settings.Default.Save();

                var executingAssembly = Assembly.GetExecutingAssembly();
                var executingPath = executingAssembly.Location;
                TraceUtil.TraceInformation("Assembly location = " + executingPath);

                InitializeDocumentDirectory();

                TraceUtil.TraceInformation("CYNEVAN event logger path = {0}", EventLoggerPath);
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// Makes sure the add-in's folder under the documents directory exists, moving the folder
        /// with the older name there if it is present and otherwise creating an empty one. It has
        /// no catch of its own, so failures reach the caller's handler. When the new folder already
        /// exists, any old-named folder is left alone.
        /// </summary>
        private void InitializeDocumentDirectory ()
        {
            AddinDirectoryPath = Path.Combine(Utils.GetAddinDocumentsDirectory(), Resources.CYNEVAN);            
            TraceUtil.TraceInformation("CYNEVAN directory path = {0}", AddinDirectoryPath);
            if (!Directory.Exists(AddinDirectoryPath)) {
                var oldDocumentPathCandidate = Path.Combine(Utils.GetAddinDocumentsDirectory(), "WriteThat.Name");
                if (Directory.Exists(oldDocumentPathCandidate)) {
                    TraceUtil.TraceInformation("  renaming old path {0} to new path {1}",
                        oldDocumentPathCandidate, AddinDirectoryPath);
                    // Directory.Move needs the destination to be absent, which the check above
                    // ensures. Both paths share one parent, so the move stays on one volume.
                    Directory.Move(oldDocumentPathCandidate, AddinDirectoryPath);
                }
                else {
                    TraceUtil.TraceInformation("  does no exist, create it");
                    Directory.CreateDirectory(AddinDirectoryPath);
                }
            }
        }

        /// <summary>
        /// Starts a new thread for the command bar work and returns at once, without waiting for
        /// it. The stopwatch therefore times only the thread's creation and start. The catch here
        /// covers only that creation and start, not exceptions raised inside the thread body.
        /// </summary>
        private void Initialize_CommandBar ()
        {
            var stopWatch = Stopwatch.StartNew();

            try {
                // IsBackground is not set, so this thread is a foreground thread and keeps running
                // until its two calls finish.
                var initializeCommandBarTask = new Thread(o => {
                    TraceUtil.TraceInformation("Start initializing old style command bar");
                    RemoveOldCommandBarIfNecessary();

                    // Command Bars
                    LoadCommandBarPosition();

                    TraceUtil.TraceInformation("End initialization of old style command bar");
                });
                initializeCommandBarTask.Start();
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
            finally {
                TraceUtil.TraceInformation("Initialize_CommandBar took {0}ms", stopWatch.ElapsedMilliseconds);
            }
        }

        private void Initialize_CommandButtons ()
        {
            Initialize_CommandButtons_TurnOnOff();
            Initialize_CommandButtons_Flashback();           
        }

        /// <summary>
        /// Disables the Turn On/Turn Off and Show/Hide controls during start-up, apart from the
        /// backstage Turn On button, which is set enabled. Enable_CommandButtons_TurnOnOff switches
        /// all six controls on.
        /// </summary>
        private void Initialize_CommandButtons_TurnOnOff ()
        {
            TraceUtil.TraceInformation("Disabling all command buttons to Turn On & Turn Off the add-in");

            _adxRibbonButtonTurnOff.Enabled = false;
            _adxRibbonButtonTurnOn.Enabled = false;
            _adxCommandBarButtonTurrnOnOff.Enabled = false;
            _adxCommandBarButtonShowHide.Enabled = false;
            _adxBackstageGroupButtonTurnOff.Enabled = false;
            _adxBackstageGroupButtonTurnOn.Enabled = true;
        }

        private void Enable_CommandButtons_TurnOnOff ()
        {
            TraceUtil.TraceInformation("Enabling all command buttons to Turn On & Turn Off the add-in");
            _adxRibbonButtonTurnOff.Enabled = true;
            _adxRibbonButtonTurnOn.Enabled = true;
            _adxCommandBarButtonTurrnOnOff.Enabled = true;
            _adxCommandBarButtonShowHide.Enabled = true;
            _adxBackstageGroupButtonTurnOff.Enabled = true;
            _adxBackstageGroupButtonTurnOn.Enabled = true;
        }

        private void Initialize_CommandButtons_Flashback ()
        {
            Flashback_DisableCommandButtons();
        }

        /// <summary>
        /// Loads the event logger once. If one is already set, it returns early and the finally
        /// block still restores the indentation. If Load returns null, the thrown exception is
        /// caught and logged, leaving EventLogger null and no save thread created.
        /// </summary>
        public void Initialize_EventLogger ()
        {
            var indentLevel = TraceUtil.IndentLevel;

            try {
                TraceUtil.TraceInformation("Initializing CYNEVAN Event Logger");
                TraceUtil.Indent();

                if (EventLogger != null) {
                    TraceUtil.TraceInformation("The Event Logger is already initialized, leave.");
                    return;
                }

                EventLogger = EventLogger.Load(EventLoggerPath);
                if (EventLogger == null) {
                    throw new InvalidOperationException("The event logger is null");
                }

                // The save thread is only created here and is not started. IsBackground = true
                // means it will not keep the process alive on exit.
                _saveInformationThread = new Thread(RunSaveInformationThread) {
                    IsBackground = true,
                    Name = "CYNEVAN_save_info"
                };
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
            finally {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// Aborts the save thread before the final Save, then clears EventLogger so
        /// Initialize_EventLogger can load it again. An exception at any step is logged and skips
        /// the steps after it.
        /// </summary>
        private void FinalizeEventLogger ()
        {
            var indentLevel = TraceUtil.IndentLevel;

            try {
                TraceUtil.TraceInformation("Finalizing the CYNEVAN event logger");
                TraceUtil.Indent();

                if (_saveInformationThread != null) {
                    TraceUtil.TraceInformation("Aborting the thread {0}", _saveInformationThread.Name);
                    _saveInformationThread.Abort();
                }

                if (EventLogger != null) {
                    TraceUtil.TraceInformation("The event logger is not null, serializes and terminate");
                    EventLogger.Save();
                    EventLogger = null;
                }
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
            finally {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// A failing Load is only logged, and MailAnalyzer keeps whatever value it held before.
        /// </summary>
        private void Initialize_MailAnalyzer ()
        {
            try {
                MailAnalyzer = MailAnalyzer.Load(CynevanMailAnalyzerPath);
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// Stops, saves and disposes the analyzer in that order, then clears _mailAnalyzer. If Stop
        /// or Save throws, the later calls, including Dispose, are skipped.
        /// </summary>
        private void FinalizeMailAnalyzer ()
        {
            try {
                if (MailAnalyzer == null) {
                    return;
                }

                MailAnalyzer.Stop();
                MailAnalyzer.Save();
                MailAnalyzer.Dispose();
                _mailAnalyzer = null;
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// Both backstage captions get the same version text, and the update-on-startup checkbox
        /// mirrors its setting. The frequency drop-down selects index 1 only when UpdateFrequency
        /// is non-empty and AddinUpdateFrequency is All; in every other case it selects 0.
        /// </summary>
        private void BackstageView_UpdateVersion ()
        {
            try {
                adxBackstageTaskGroupConfiguration.Caption =
                    string.Format(Resources.CYNEVAN_VERSION_FMT, AddinVersion);

                adxBackstageGroupBehaviour.Caption =
                    string.Format(Resources.CYNEVAN_VERSION_FMT, AddinVersion);

                _adxBackstageCheckBoxUpdateOnStartup.AsBackstageCheckBox.Pressed = Settings.Default.UpdateOnStartup;

                if (!string.IsNullOrEmpty(Settings.Default.UpdateFrequency)) {
                    _adxBackstageDropDownUpdateFrequency.SelectedItemIndex = AddinUpdateFrequency == CynevanAddinUpdateFrequency.All ? 1 : 0;
                }
                else {
                    _adxBackstageDropDownUpdateFrequency.SelectedItemIndex = 0;
                }
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// Shows Turn Off while the analyzer is running and Turn On otherwise. When MailAnalyzer is
        /// null the mode is left as it was.
        /// </summary>
        private void BackstageView_UpdateButtonOnOff ()
        {
            try {
                if (MailAnalyzer != null) {
                    RibbonButtonOnOffMode = MailAnalyzer.IsRunning ? CynevanRibbonButtonOnOffMode.TurnOff : CynevanRibbonButtonOnOffMode.TurnOn;
                }
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        private void BackstageView_UpdateButtonHideShow ()
        {
            try {
                var cynevanPanelIsHidden = Settings.Default.CynevanPanelIsHidden;
                RibbonButtonHideShowMode = cynevanPanelIsHidden 
                    ? CynevanRibbonButtonHideShowMode.Hidden : CynevanRibbonButtonHideShowMode.Displayed;
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// Sets the hide/show mode from the saved setting in the same way as
        /// BackstageView_UpdateButtonHideShow. It sets the on/off mode to TurnOff no matter what
        /// state the analyzer is in; BackstageView_UpdateButtonOnOff is what sets it from the
        /// analyzer's real state.
        /// </summary>
        private void Initialize_UserSettings ()
        {
            var indentLevel = TraceUtil.IndentLevel;

            try {
                TraceUtil.TraceInformation("Initializing user settings related items");
                TraceUtil.Indent();

                RibbonButtonHideShowMode =
                    Settings.Default.CynevanPanelIsHidden ? CynevanRibbonButtonHideShowMode.Hidden : CynevanRibbonButtonHideShowMode.Displayed;

                RibbonButtonOnOffMode = CynevanRibbonButtonOnOffMode.TurnOff;
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
            finally {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// Fills the international-numbers checkbox and the work-folder caption, then hides the
        /// drop-down, the new-address-book button and that checkbox. This leaves the caption label
        /// as the only one of these controls not hidden here.
        /// </summary>
        private void BackstageView_UpdateAddressBook ()
        {
            try {
                TraceUtil.TraceInformation("Updating address book list in backstage view");

                adxBackstageCheckBoxAllowIntlPhoneNumbers.Pressed = Settings.Default.AllowInternationalPhoneNumbers;

                adxBackstageLabelAddressBookName.Caption =
                    string.Format(Resources.BACKSTAGEVIEW_ADDRESSBOOK_WORKFOLDER_FMT, Settings.Default.TargetContactFolderPath);

                _adxBackstageDropDownAddressBook.Visible = false;
                _adxBackstageGroupButtonNewAddressBook.Visible = false;
                adxBackstageCheckBoxAllowIntlPhoneNumbers.Visible = false;
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// Shows the main mail address, or a not-set text, as the identifier. It shows the three
        /// license labels only when a RegistrationManager exists, then refreshes the personal-page
        /// button.
        /// </summary>
        private void BackstageView_UpdateIdentification ()
        {
            try {
                adxBackstageGroupButtonResetRegistration.Visible = false;

                adxBackstageLabelIdentifier.Caption =
                    string.Format(Resources.BACKSTAGE_IDENTIFICATION_IDENTIFIER_FMT, 
                    string.IsNullOrEmpty(Settings.Default.MainMailAddress)
                        ? Resources.MAIN_MAIL_ADDRESS_NOT_SET : Settings.Default.MainMailAddress);

                // This method only ever disables the label and never sets Enabled back to true.
                if (string.IsNullOrEmpty(Settings.Default.MainMailAddress)) {
                    adxBackstageLabelIdentifier.Enabled = false;
                }

                if (RegistrationManager == null) {
                    adxBackstageLabelLicenseType.Visible = false;
                    adxBackstageLabelLicenseStatus.Visible = false;
                    adxBackstageLabelLicenseValidity.Visible = false;
                }
                else {
                    adxBackstageLabelLicenseType.Visible = true;
                    adxBackstageLabelLicenseType.Caption =
                        string.Format(
                            Resources.BACKSTAGE_IDENTIFICATION_LICENSETYPE_FMT,
                            RegistrationManager.LicenseTypeAsString);

                    adxBackstageLabelLicenseStatus.Visible = true;
                    adxBackstageLabelLicenseStatus.Caption =
                        string.Format(
                            Resources.BACKSTAGE_IDENTIFICATION_LICENSESTATUS_FMT,
                            RegistrationManager.LicenseStatusAsString);

                    adxBackstageLabelLicenseValidity.Visible = true;
                    // DateTime.MaxValue means no limit: the NOTSET text is shown then, and any
                    // earlier date is formatted into the caption.
                    adxBackstageLabelLicenseValidity.Caption = RegistrationManager.LicenseValidityLimit < DateTime.MaxValue
                        ? string.Format(Resources.BACKSTAGE_IDENTIFICATION_LICENSEVALIDITYLIMIT_FMT, RegistrationManager.LicenseValidityLimit)
                        : Resources.BACKSTAGE_IDENTIFICATION_LICENSEVALIDITYLIMIT_NOTSET;
                }

                BackstageView_UpdatePersonalPageButton();
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// Shows the purchase caption when the status is TRIAL, OUT_OF_DATE or UNKNOWN, or when 1
        /// to 7 days of the license remain. For example, 3 days gives purchase, while 0 or 8 days
        /// with another status gives the personal page. A null RegistrationManager leaves the
        /// caption unchanged.
        /// </summary>
        private void BackstageView_UpdatePersonalPageButton ()
        {
            try {
                if (RegistrationManager != null) {
                    var shownAsPurchaseOption =
                        RegistrationManager.LicenseStatus == LicenseStatus.TRIAL
                        || RegistrationManager.LicenseStatus == LicenseStatus.OUT_OF_DATE
                        || RegistrationManager.LicenseStatus == LicenseStatus.UNKNOWN;

                    shownAsPurchaseOption |= RegistrationManager.DaysToLicenseExpiration <= 7
                        && RegistrationManager.DaysToLicenseExpiration >= 1;
                    adxBackstageRegularButtonPersonalPage.Caption =
                        shownAsPurchaseOption ? Resources.PURCHASE_LICENSE : Resources.PERSONAL_PAGE;
                }
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        private void BackstageView_UpdateLogging ()
        {
            // The flag makes the setup run once, so the OnChange handler below is subscribed only
            // one time. Without it, each call would add another handler and save the setting
            // repeatedly.
            if (_backstageViewLogGroupInitialized) {
                return;
            }

            LoggingBehaviour behaviour;
            try {
                // Any exception while reading or converting the stored value falls back to
                // Buffered. A value that matches neither case below leaves the radio group's
                // selection unchanged.
                behaviour = (LoggingBehaviour) Settings.Default.LogBehaviour;
            }
            catch {
                behaviour = LoggingBehaviour.Buffered;
            }

            switch (behaviour) {
                case LoggingBehaviour.Buffered:
                    adxBackstageRadioGroupLogBehaviour.SelectedItemIndex = 0;
                    break;

                case LoggingBehaviour.Continous:
                    adxBackstageRadioGroupLogBehaviour.SelectedItemIndex = 1;
                    break;
            }

            adxBackstageRadioGroupLogBehaviour.OnChange += AdxBackstageRadioGroupLogBehaviourOnOnChange;

            _backstageViewLogGroupInitialized = true;

            adxBackstageEditBoxLogfilePath.Text = Settings.Default.LogFilePath;
        }

        /// <summary>
        /// The selected index is stored as it is and cast to LoggingBehaviour for the trace. The
        /// radio order (0 Buffered, 1 Continous in the switch above) must therefore match the
        /// enum's numeric values.
        /// </summary>
        private void AdxBackstageRadioGroupLogBehaviourOnOnChange (object sender, IRibbonControl control, string text)
        {
            TraceUtil.TraceInformation("Setting logging behaviour to {0}", (LoggingBehaviour) adxBackstageRadioGroupLogBehaviour.SelectedItemIndex);
            Settings.Default.LogBehaviour = adxBackstageRadioGroupLogBehaviour.SelectedItemIndex;
            Settings.Default.Save();
        }

        /// <summary>
        /// In debug mode the reset-registration button is shown. The server radio group is hidden
        /// in both branches.
        /// </summary>
        private void BackstageView_UpdateAdvancedOptions ()
        {
            if (_backstageViewShowDebugSettings) {
                adxBackstageGroupButtonResetRegistration.Visible = true;
                adxBackstageRadioGroupCaltadexServer.Visible = false;
                return;
            }

            adxBackstageRadioGroupCaltadexServer.Visible = false;
            adxBackstageGroupButtonResetRegistration.Visible = false;
        }

        // Beware that this is a MAPI session but not a full redemption one
        public Object SessionMapiObject { get; private set; }

        /// <summary>
        /// Points RedemptionLoader at Redemption.dll and Redemption64.dll, looking first next to
        /// the add-in assembly and then in a RedemptionLoader subfolder. It then creates the
        /// MAPIUtils wrapper. When neither folder has the file, it shows an error dialog and
        /// throws; that exception is logged below, and _mapiUtilsWrapper is not created.
        /// </summary>
        internal void Initialize_RedemptionLoader ()
        {
            try {
                TraceUtil.TraceInformation("Initializing RedemptionLoader");

                var assembly = Assembly.GetExecutingAssembly();
                // CodeBase gives the assembly's original location as a URI, which LocalPath turns
                // into a file path, so the search starts from where the DLLs were installed. Only
                // Redemption.dll is checked; the 64-bit file is taken to sit in the same folder.
                var path = new Uri(assembly.CodeBase).LocalPath;
                var binDirectory = Path.GetDirectoryName(path);

                if (File.Exists(Path.Combine(binDirectory, "Redemption.dll"))) {
                    TraceUtil.TraceInformation("\tfrom a deployed machine");
                    RedemptionLoader.DllLocation32Bit = Path.Combine(binDirectory, "Redemption.dll");
                    RedemptionLoader.DllLocation64Bit = Path.Combine(binDirectory, "Redemption64.dll");
                    TraceUtil.TraceInformation("\t32 bits library = {0}", RedemptionLoader.DllLocation32Bit);
                    TraceUtil.TraceInformation("\t64 bits library = {0}", RedemptionLoader.DllLocation64Bit);
                }
                else {
                    var devDirectory = Path.Combine(binDirectory, "RedemptionLoader");
                    if (File.Exists(Path.Combine(devDirectory, "Redemption.dll"))) {
                        TraceUtil.TraceInformation("\tfrom a DEV machine");
                        RedemptionLoader.DllLocation32Bit = Path.Combine(devDirectory, "Redemption.dll");
                        RedemptionLoader.DllLocation64Bit = Path.Combine(devDirectory, "Redemption64.dll");
                        TraceUtil.TraceInformation("\t32 bits library = {0}", RedemptionLoader.DllLocation32Bit);
                        TraceUtil.TraceInformation("\t64 bits library = {0}", RedemptionLoader.DllLocation64Bit);
                    }
                    else {
                        // The dialog is given the loader's current 32-bit path, not either of the
                        // paths checked above, and is shown modally before the exception is
                        // thrown.
                        using (var errorForm = new RedemptionInitializationError(RedemptionLoader.DllLocation32Bit)) {
                            errorForm.ShowDialog();
                        }
                        throw new MapiException(MapiException.ErrorCodeType.RedemptionLibraryNotFound, "Redemption libraries not found!");
                    }
                }

                TraceUtil.TraceInformation("RedemptionLoader initialized");

                // This runs after the DLL locations are set, so new_MAPIUtils loads from the
                // folder chosen above.
                _mapiUtilsWrapper = new ComWrapper<MAPIUtils>(RedemptionLoader.new_MAPIUtils());

                TraceUtil.TraceInformation("USE_MAPIOBJECT compilation flag is off, login manually");
                SessionMapiObject = null;
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// Tries to open and set up the session right away. Only an exception, not a false return
        /// from InstantiateRedemptionSession, switches to the retry timer, which first fires after
        /// 10 seconds and then every 10 seconds. The finally block restores trace indentation on
        /// both paths.
        /// </summary>
        private void InitializeRedemptionSession ()
        {
            var indentLevel = TraceUtil.IndentLevel;
            try {
                TraceUtil.TraceInformation("Initializing main Redemption session...");
                TraceUtil.Indent();

                try {
                    InstantiateRedemptionSession();
                    InitializeWithValidRedemptionSession();
                }
                catch (Exception) {
                    // Redemption has not initialized the session well because exchange is not connected
                    // wait for some seconds
                    _redemptionInitializationTimer = new System.Threading.Timer(DoInitializeRedemptionSession, null, TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10));
                }
            }
            finally {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// Timer callback, run on a thread-pool thread every 10 seconds until the session is set up.
        /// The timer is paused while the setup runs; if InitializeUnwantedFolders or the setup throws,
        /// it is armed again and the callback runs on the next tick. Each failure is only traced as a
        /// warning.
        /// </summary>
        private void DoInitializeRedemptionSession (object state)
        {
            try {
                SessionWrapper.InitializeUnwantedFolders(null);
                // the following won't be executed in the case of an exception
                _redemptionInitializationTimer.Change(Timeout.Infinite, Timeout.Infinite);
                InitializeWithValidRedemptionSession();
                // Disposing the timer stops further ticks after a successful setup; the field
                // still refers to the disposed timer.
                _redemptionInitializationTimer.Dispose();
            }
            catch {
                TraceUtil.TraceWarning("Redemption session still not fully initialized");
                _redemptionInitializationTimer?.Change(TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10));
            }
        }

        /// <summary>
        /// Gets the logged session wrapper under the name "Add-in Session" and stores it in
        /// _sessionComWrapper. It returns true only when the target contact folder opens with a
        /// non-null Folder2. An ExchangeMapiException returns false; any other exception goes to
        /// the caller, which in InitializeRedemptionSession starts the retry timer.
        /// </summary>
        public bool InstantiateRedemptionSession ()
        {
            try {
                _sessionComWrapper = SessionComWrapper.GetLoggedInstance("Add-in Session", null);
                if (RdoSession == null) {
                    LogActivity(LogActivityType.CynevanError, "Could not instantiate an RDO session");
                    return false;
                }

                // Test if a popup will occur when acceding to Exchange Server via Redemption
                // This test has been found empirically
                using (var folder = new FolderComWrapper(RdoSession.GetTargetContactFolder())) {
                    return folder.Folder2 != null;
                }
            }
            catch (ExchangeMapiException) {
                TraceUtil.TraceWarning("Exchange not connected yet!");
                return false;
            }
        }

        /// <summary>
        /// Set to true only at the end of a fully successful Mapi_Initialize; once it is true,
        /// later calls return immediately.
        /// </summary>
        private bool IsMapiInitialized { get; set; }

        /// <summary>
        /// Builds the MAPI layer in order: target contact folder, user addresses manager, then the
        /// store wrapper manager and its event processing. A missing target folder returns false
        /// without changing AddinActive. A failure while creating either manager sets AddinActive
        /// to false and returns false. Only full success sets both AddinActive and
        /// IsMapiInitialized.
        /// </summary>
        private bool Mapi_Initialize ()
        {
            try {
                if (IsMapiInitialized) {
                    TraceUtil.TraceInformation("MAPI is already initialized.");
                    return true;
                }

                TraceUtil.TraceInformation("Initializing MAPI layer");

                if (!Initialize_TargetContactFolder()) {
                    // could not find the target contact folder from configuration...
                    return false;
                }

                TraceUtil.TraceInformation("Initializing user addresses manager");

                // Any manager left over from an earlier partial attempt is disposed before a new
                // one is built, so two of them never exist at the same time.
                if (_userAddressesManager != null) {
                    _userAddressesManager.Dispose();
                    _userAddressesManager = null;
                }

                try {
                    _userAddressesManager = new UserAddressesManager(this);
                }
                catch (Exception exception) {
                    LogActivityException(exception);
                    AddinActive = false;
                    return false;
                }
                                
                TraceUtil.TraceInformation("Initializing store wrapper manager");

                if (_storeWrapperManager != null) {
                    _storeWrapperManager.Dispose();
                    _storeWrapperManager = null;
                }

                try {
                    _storeWrapperManager = StoreWrapperManager.Create(this);

                    // If StartProcessingStoreEvents throws, the newly created manager stays in
                    // _storeWrapperManager. It is disposed on the next Mapi_Initialize call or by
                    // Mapi_Finalize.
                    _storeWrapperManager.StartProcessingStoreEvents();
                }
                catch (Exception exception) {
                    LogActivityException(exception);
                    AddinActive = false;

                    // Only the NoAccessibleStoreAvailable code shows a dialog; other
                    // MapiExceptions are just logged.
                    if (exception is MapiException) {
                        var mapiException = exception as MapiException;
                        if (mapiException.ErrorCode == MapiException.ErrorCodeType.NoAccessibleStoreAvailable) {
                            using (var noAccessibleStoresForm = new NoAccessibleStoreError()) {
                                noAccessibleStoresForm.ShowDialog();
                            }
                        }
                    }

                    return false;
                }
                
                AddinActive = true;
                IsMapiInitialized = true;

                TraceUtil.TraceInformation("MAPI initialized, activating add-in");
                return true;
            }
            catch (Exception exception) {
                LogActivityException(exception);
                return false;
            }
        }

        /// <summary>
        /// Disposes the user addresses, synchronisation and store wrapper managers, and after them
        /// the session wrapper, clearing each field. PreventRelease is set to false right before
        /// the session wrapper's Dispose. An exception stops the remaining disposals, and the
        /// managers not yet reached keep their references.
        /// </summary>
        private void Mapi_Finalize ()
        {
            var indentLevel = TraceUtil.IndentLevel;
            
            try {
                TraceUtil.TraceInformation("Finalizing MAPI connection");
                TraceUtil.Indent();

                if (_userAddressesManager != null) {
                    TraceUtil.TraceInformation("Disposing User Addresses Manager");
                    _userAddressesManager.Dispose();
                    _userAddressesManager = null;
                }

                if (_synchronisationManager != null) {
                    TraceUtil.TraceInformation("Disposing Synchronisation Manager");
                    _synchronisationManager.Dispose();
                    _synchronisationManager = null;
                }

                if (_storeWrapperManager != null) {
                    TraceUtil.TraceInformation("Disposing Stores Wrapper Manager");
                    _storeWrapperManager.Dispose();
                    _storeWrapperManager = null;
                }

                if (_sessionComWrapper != null) {
                    TraceUtil.TraceInformation("Disposing Session COM Wrapper");
                    _sessionComWrapper.PreventRelease = false;
                    _sessionComWrapper.Dispose();
                    _sessionComWrapper = null;
                }
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
            finally {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// The property name is compared as a literal string, so renaming the setting means
        /// updating this check. Other property changes are ignored.
        /// </summary>
        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "TargetContactFolderPath") {
                OnTargetContactFolderChanged();
            }
        }

        /// <summary>
        /// Refreshes only the backstage caption, using the same format as
        /// BackstageView_UpdateAddressBook; nothing in the MAPI layer is rebuilt here.
        /// </summary>
        private void OnTargetContactFolderChanged()
        {
            try {
                adxBackstageLabelAddressBookName.Caption =
                    string.Format(Resources.BACKSTAGEVIEW_ADDRESSBOOK_WORKFOLDER_FMT, Settings.Default.TargetContactFolderPath);
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }
    }
}
