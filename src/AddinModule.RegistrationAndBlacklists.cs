/*
 * Manages the add-in's licence lifecycle, its uninstall path, its target folders and its
 * comma-separated address and domain blacklists, all stored in the user settings.
 * RegistrationManager_Initialize creates the registration manager and subscribes to its
 * PropertyChanged event, so the server's register and licence answers come back through
 * RegistrationManager_OnPropertyChanged. The licence handlers then move AddinState, show dialogs,
 * disable or uninstall the add-in, or start normal operations together with a daily licence check.
 * The blacklist members rebuild the settings strings, and IsBlacklisted reads them back to test a
 * single address.
 */
#define TRACE_EVENTS
using System;
using System.Threading;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using AddinExpress.MSO;
using AddinExpress.OL;
using RenmeRa.WCF;
using RenmeRa.Engine.MailAnalysis;
using RenmeRa.AddinHelperObjects;
using RenmeRa.Forms;
using RenmeRa.Forms.Messages.Info;
using RenmeRa.Forms.Messages.Warning;
using RenmeRa.Forms.Messages.Error;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil.Trace;

namespace RenmeRa {
    public partial class AddinModule : ADXAddinModule, INotifyPropertyChanged{
        /// <summary>
        /// Save to disk every 5 minutes the log activity queue and the table content in the log table
        /// </summary>
        private void RunSaveInformationThread() {
            // The loop checks IsQuitting only between five-minute sleeps, so the first save runs
            // at once and shutdown can leave this thread asleep for up to five minutes.
            while (!IsQuitting) {
                using (new TraceIndentLevel()) {
                    try {
                        TraceUtil.TraceInformation("Saving EventLogger and MailAnalyzer queue");
                        // Either component may not be created yet (both are built at MAPI logon),
                        // so each one is saved only when it exists.
                        if (EventLogger != null) {
                            EventLogger.Save();
                        }
                        if (MailAnalyzer != null) {
                            MailAnalyzer.Save();
                        }
                    }
                    catch (Exception exception) {
                        // Any failure is only logged, so one bad save does not end the loop and
                        // the next attempt still comes five minutes later.
                        LogActivityException(exception);
                    }
                    Thread.Sleep(TimeSpan.FromMinutes(5));
                }
            }
        }
        
        #region Registration manager methods
        /// <summary>
        /// Create the _registrationManager and assign the PropertyChanged event handler
        /// </summary>
        private void RegistrationManager_Initialize() {
            using (new TraceIndentLevel()) {
                try {
                    TraceUtil.TraceInformation("Initializing Registration Manager...");
                    TraceUtil.Indent();
                    // SerialNumber must be set before Login below, because Login reads it back
                    // from the settings.
                    Properties.Settings.Default.SerialNumber = OutlookApp.ProductCode;
                    RegistrationManager = new RenmeRa.WCF.RegistrationManager();
                    // The handler is attached before Register or Login is called, so any status
                    // change they raise reaches RegistrationManager_OnPropertyChanged.
                    RegistrationManager.PropertyChanged += RegistrationManager_OnPropertyChanged;

                    // If it's the first time that we are registering or the addin is still waiting for registration
                    if (!Properties.Settings.Default.RegistrationManagerRegistered) {
                        TraceUtil.TraceInformation("No sign of registration found in the user settings => register");
                        RegistrationManager.Register();
                    }
                    // Else we are already registered and have an access key, login
                    else if (!string.IsNullOrEmpty(Properties.Settings.Default.RegistrationAccessKey)) {
                        TraceUtil.TraceInformation("The user is registered and has an access key => login");
                        RegistrationManager.Login(Properties.Settings.Default.MainMailAddress, Properties.Settings.Default.RegistrationAccessKey, Properties.Settings.Default.SerialNumber);
                    }
                    // else re-register
                    else {
                        TraceUtil.TraceInformation("Registration manager is registered but no registration access key is available => Re-register");
                        RegistrationManager.Register();
                    }

                    // This flag is set only when no call above has thrown. After an exception the
                    // catch block logs it and the flag stays unchanged.
                    RegistrationManagerInitialized = true;
                }
                catch (Exception exception) {
                    LogActivityException(exception);
                }
            }
        }

        private void RegistrationManager_OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            try {
                // The two property names are matched as exact, case-sensitive strings. A change to
                // any other property of the manager is ignored here.
                if (e.PropertyName == "LicenseStatus") {
                    RegistrationManager_OnLicenseStatusChanged(sender, e);
                }
                else if (e.PropertyName == "RegisterComplete") {
                    RegistrationManager_RegisterComplete();
                }
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        private void RegistrationManager_RegisterComplete() {
            try {
                TraceUtil.TraceInformation("The register request is complete and the status is now {0}", RegistrationManager.RegistrationStatus);
                // Only three statuses cause an action. PENDING makes the add-in wait for an access
                // key, and the two "account exists" statuses open their dialogs. Any other status
                // is only traced.
                switch (RegistrationManager.RegistrationStatus) {
                    case RegistrationStatus.PENDING:
                        AddinState = CynevanAddinState.PendingForAccessKey;
                        break;
                    case RegistrationStatus.GMAIL_EXISTS:
                        RegistrationManager_OnStatusChangedToGmailExists();
                        break;
                    case RegistrationStatus.OUTLOOK_EXISTS:
                        RegistrationManager_OnStatusChangedToOutlookExists();
                        break;
                }
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        private void RegistrationManager_OnRegistrationStatusChanged(object sender, PropertyChangedEventArgs e) {
            try {
                TraceUtil.TraceInformation("The RegistrationManager.RegistrationStatus is now {0}", RegistrationManager.RegistrationStatus);
                // This switch is the same as the one in RegistrationManager_RegisterComplete, but
                // it takes the (sender, e) signature of a PropertyChanged handler.
                switch (RegistrationManager.RegistrationStatus) {
                    case RegistrationStatus.PENDING:
                        AddinState = CynevanAddinState.PendingForAccessKey;
                        break;
                    case RegistrationStatus.GMAIL_EXISTS:
                        RegistrationManager_OnStatusChangedToGmailExists();
                        break;
                    case RegistrationStatus.OUTLOOK_EXISTS:
                        RegistrationManager_OnStatusChangedToOutlookExists();
                        break;
                }
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        private void RegistrationManager_OnStatusChangedToOutlookExists() {
            try {
                // The dialog receives the registered address, the licence end date and the licence
                // status as text, so the user can decide whether to move the licence to this
                // Outlook installation.
                using (OutlookAccountExistsWarning outlookAccountExistsWarning = new OutlookAccountExistsWarning(RegistrationManager.RegistrationMailAddress, RegistrationManager.LicenseValidityLimit, RegistrationManager.LicenseStatusAsString)) {
                    DialogResult result = outlookAccountExistsWarning.ShowDialog();
                    // Yes tries to transfer the licence, and only a failed transfer interrupts
                    // initialization. No interrupts at once. Any other dialog result leaves
                    // AddinState unchanged.
                    switch (result) {
                        case DialogResult.Yes:
                            // When TransferLicenseNow returns true, nothing happens in this
                            // method. Any state change then depends on the events the manager
                            // raises afterwards.
                            if (!RegistrationManager.TransferLicenseNow()) {
                                using (LicenseTransferError licenseTransferError = new LicenseTransferError()) {
                                    licenseTransferError.ShowDialog();
                                    AddinState = CynevanAddinState.InitializationInterrupted;
                                }
                            }
                           
                            break;
                        case DialogResult.No:
                            AddinState = CynevanAddinState.InitializationInterrupted;
                            using (RecommendUninstallMessage recommendUninstall = new RecommendUninstallMessage()) {
                                DialogResult ret = recommendUninstall.ShowDialog();
                                // Any result other than OK, including closing the window, starts
                                // the uninstall.
                                if (ret != DialogResult.OK) {
                                    UninstallAddin();
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        private void RegistrationManager_OnStatusChangedToGmailExists() {
            try {
                using (GmailAccountExistsWarning gmailAccountExistsWarning = new GmailAccountExistsWarning(RegistrationManager.RegistrationMailAddress)) {
                    DialogResult result = gmailAccountExistsWarning.ShowDialog();
                    // This dialog uses Abort to mean "transfer the licence" and Cancel to mean
                    // "stop". Every other result leaves the state as it was.
                    switch (result) {
                        case DialogResult.Abort:
                            if (!RegistrationManager.TransferLicenseNow()) {
                                using (LicenseTransferError licenseTransferError = new LicenseTransferError()) {
                                    licenseTransferError.ShowDialog();
                                    AddinState = CynevanAddinState.InitializationInterrupted;
                                }
                            }
                            break;
                        case DialogResult.Cancel:
                            AddinState = CynevanAddinState.InitializationInterrupted;
                            break;
                    }
                }
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        private void RegistrationManager_OnLicenseStatusChanged(object sender, PropertyChangedEventArgs e) {
            try {
                // The personal-page buttons and the backstage identity are refreshed first, for
                // every licence status, before the status-specific action runs.
                UpdatePersonalPageButtons();
                BackstageView_UpdateIdentification();
                switch (RegistrationManager.LicenseStatus) {
                    case LicenseStatus.OUT_OF_DATE:
                        TraceUtil.TraceInformation("License status is OUT_OF_DATE");
                        // CheckRegistration is called directly here, on the same thread, so its
                        // expiry dialog is shown before the add-in is disabled.
                        CheckRegistration(null);
                        TraceUtil.TraceInformation("Disabling the addin");
                        DisableAddin();
                        break;
                    case LicenseStatus.BYE:
                        TraceUtil.TraceInformation("License status is BYE");

                        using (LicenseStatusByeWarning licenseStatusByeWarning = new LicenseStatusByeWarning()) {
                            // DisableAddin below runs whether or not the user agrees to uninstall.
                            if (licenseStatusByeWarning.ShowDialog() == DialogResult.Yes) {
                                TraceUtil.TraceInformation("The user choose to uninstall the add-in");
                                UninstallAddin();
                            }
                        }
                        TraceUtil.TraceInformation("Disabling the add-in");
                        DisableAddin();
                        break;
                    case LicenseStatus.UNKNOWN:
                        // An UNKNOWN status only disables the Flashback command buttons and leaves
                        // AddinState unchanged.
                        Flashback_DisableCommandButtons();
                        break;
                    case LicenseStatus.TRIAL:
                    case LicenseStatus.GIFT:
                    case LicenseStatus.OK:
                        AddinState = CynevanAddinState.LoggedIn;
                        // Every time a valid status (TRIAL, GIFT or OK) arrives, a new
                        // FeedbackManager replaces the previous one. The MailAnalyzer, in
                        // contrast, is created only once.
                        FeedbackManager = new FeedbackManager();
                        if (MailAnalyzer == null) {
                            MailAnalyzer = new MailAnalyzer(CynevanMailAnalyzerPath);
                        }

                        TraceUtil.TraceInformation("Start check registration timer every 24 hours, anc check it right now");
                        // With a due time of zero the first CheckRegistration runs right away,
                        // then every 24 hours, on a thread-pool thread. The new timer replaces any
                        // timer already held in _checkRegistrationTimer.
                        _checkRegistrationTimer = new System.Threading.Timer(CheckRegistration, null, TimeSpan.FromHours(0), TimeSpan.FromHours(24));

                        TraceUtil.TraceInformation("About to start Add-in operations because it is registered by Caltadex server");
                        StartAddinOperations();
                        break;
                }
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// Runs a login immediately using the stored main address, access key and serial number. It
        /// returns false when no manager exists yet or when the call throws, and otherwise returns
        /// what LoginNow returns.
        /// </summary>
        public bool RegistrationManager_Login() {
            try {
                TraceUtil.TraceInformation("Attempting to login on the Caltadex server");
                if (RegistrationManager == null) {
                    TraceUtil.TraceWarning("The Registration manager is null, leave!");
                    return false;
                }
                return RegistrationManager.LoginNow(Properties.Settings.Default.MainMailAddress, Properties.Settings.Default.RegistrationAccessKey, Properties.Settings.Default.SerialNumber);
            }
            catch (Exception exception) {
                LogActivityException(exception);
                return false;
            }
        }

        #endregion

        /// <summary>
        /// The parameter is not used. The signature matches the TimerCallback delegate so that the
        /// daily timer can call this method, and other code passes null.
        /// </summary>
        private void CheckRegistration(object o) {
            using (new TraceIndentLevel()) {
                try {
                    TraceUtil.TraceInformation("Checking license validity");
                    TraceUtil.Indent();
                    // Access the registration manager
                    if (RegistrationManager == null) {
                        TraceUtil.TraceInformation("RegistrationManager is null, leave");
                        return;
                    }

                    // Only the dates are compared, so the time of day does not affect the count.
                    // For example, a limit on the 10th checked at any time on the 5th gives a
                    // difference of exactly 5 days, so daysRemaining is 5.
                    TimeSpan timeSpan = RegistrationManager.LicenseValidityLimit.Date - DateTime.Now.Date;
                    int daysRemaining = (int)timeSpan.TotalDays;
                    TraceUtil.TraceInformation("Days remaining to limit = {0}", daysRemaining);

                    // From 1 to 7 days left, a warning is shown. At 0 days, the "expires today"
                    // warning is shown unless the status is already OUT_OF_DATE, in which case the
                    // licence counts as expired, as does any negative count. With more than 7 days
                    // left, nothing happens.
                    if (daysRemaining <= 7 && daysRemaining >= 1) {
                        TraceUtil.TraceInformation("Remaing 7 days or 1 day => show LicenseAboutToExpireWarning");
                        using (LicenseAboutToExpireWarning licenseAboutToExpireWarning = new LicenseAboutToExpireWarning(RegistrationManager.LicenseValidityLimit, RegistrationManager.LicenseStatus)) {
                            licenseAboutToExpireWarning.ShowDialog();
                        }

                        // The buttons are refreshed after the warning closes, so they show the
                        // licence state as it is at the end of this check.
                        UpdatePersonalPageButtons();
                    }
                    else if (daysRemaining == 0 && RegistrationManager.LicenseStatus != LicenseStatus.OUT_OF_DATE) {
                            TraceUtil.TraceInformation("Remaining 0 day => show LicenseExpiresTodayWarning");
                            using (LicenseExpiresTodayWarning licenseExpiresTodayWarning = new LicenseExpiresTodayWarning(RegistrationManager.LicenseStatus)) {
                                licenseExpiresTodayWarning.ShowDialog();
                            }
                    }
                    else if (daysRemaining < 0 || (daysRemaining == 0 && RegistrationManager.LicenseStatus == LicenseStatus.OUT_OF_DATE)) {
                        TraceUtil.TraceInformation("Expired licence => OnLicenseExpired");
                        OnLicenseExpired(RegistrationManager.LicenseValidityLimit);
                    }
                }
                catch (Exception exception) {
                    LogActivityException(exception);
                }
            }
        }

        /// <summary>
        /// Update the personal page button in the backstage view, the ribbon and the command bar
        /// </summary>
        private void UpdatePersonalPageButtons() {
            try {
                BackstageView_UpdatePersonalPageButton();
                Ribbon_UpdatePersonalPageButton();
                CommandBar_UpdatePagePerso();
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        private void OnLicenseExpired(DateTime expirationDate) {
            try {
                using (LicenseExpiredError licenseExpiredError = new LicenseExpiredError(expirationDate, RegistrationManager.LicenseStatus)) {
                    // Abort is the dialog result that means "uninstall". Any other result only
                    // closes the dialog.
                    if (licenseExpiredError.ShowDialog() == DialogResult.Abort) {
                        UninstallAddin();
                    }
                }
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        public void UninstallAddin() {
            using (new TraceIndentLevel()) {
                try {
                    TraceUtil.TraceInformation("Uninstall Add-in");
                    TraceUtil.Indent();
                    // The uninstall is logged before any check, so it is recorded even when the
                    // uninstall cannot start.
                    LogActivity(LogActivityType.Uninstall, "The user uninstalls the add-in");
                    // The uninstall command is used only to check that an uninstall entry exists.
                    // The process below is built from the MSI product code instead.
                    string uninstallCommand = GetUninstallCommandFor(AddinDisplayName);
                    TraceUtil.TraceInformation("uninstall command = '{0}'", uninstallCommand);
                    if (string.IsNullOrEmpty(uninstallCommand)) {
                        MessageBox.Show(Properties.Resources.ERROR_UNABLE_TO_UNINSTALL, Properties.Resources.ADDINNAME4OUTLOOK, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else {
                        var productCode = GetMsiExecProductCode();
                        // Both the uninstall command and the product code must be non-empty. If
                        // either is missing, the user sees the same error box.
                        if (string.IsNullOrEmpty(productCode)) {
                            MessageBox.Show(Properties.Resources.ERROR_UNABLE_TO_UNINSTALL, Properties.Resources.ADDINNAME4OUTLOOK, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        } else {
                            // msiexec is started with "/x" and the product code, which asks
                            // Windows Installer to remove that product.
                            var uninstallProcess = new Process {
                                StartInfo = {
                                    FileName = "msiexec",
                                    Arguments = string.Format("/x {0}", GetMsiExecProductCode()),
                                    UseShellExecute = false,
                                    RedirectStandardOutput = true,
                                    Verb = "runas"
                                }
                            };

                            // The method does not wait for msiexec to finish and does not read its
                            // exit code, so it returns as soon as the process has started.
                            uninstallProcess.Start();
                            TraceUtil.TraceInformation("Process started");
                        }
                    }
                }
                catch(Exception exception) {
                    LogActivityException(exception);
                }
            }
        }

        /// <summary>
        /// Outlook folders
        /// </summary>
        private bool Initialize_TargetContactFolder() {
            // This method has no try/catch, so an exception thrown by the folder manager reaches
            // the caller. A false return value means Initialize failed, and the add-in has been
            // marked inactive.
            using (new TraceIndentLevel()) {
                TraceUtil.TraceInformation("Initializing target contact folder");
                // The using block disposes the folder manager once its result and ErrorMessage
                // have been read.
                using (TargetContactFolderManager targetContactFolderManager = new TargetContactFolderManager()) {
                    if (!targetContactFolderManager.Initialize()) {
                        LogActivity(LogActivityType.CynevanError, "Could not initialize Target Contact Folder: {0}", targetContactFolderManager.ErrorMessage);
                        AddinActive = false;
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are kept only where the
        /// EVENTS symbol is defined. Elsewhere they are removed at compile time.
        /// </summary>
        [Conditional("EVENTS")]
        private void InitializeAppointmentTargetFolder() {
            using (new TraceIndentLevel()) {
                try {
                    TraceUtil.TraceInformation("Initializing Appointments Target Folder");
                    TraceUtil.Indent();
                    // if no folder was selected 
                    if (string.IsNullOrEmpty(Properties.Settings.Default.TargetAppointmentFolderPath)) {
                        TraceUtil.TraceInformation("No folder set so far, use default appointment folder");
                        Redemption.RDOFolder2 calendarFolder = null;
                        try {
                            // try getting the default folder from Redemption
                            calendarFolder = RdoSession.GetDefaultFolder(Redemption.rdoDefaultFolders.olFolderCalendar) as Redemption.RDOFolder2;
                            if (calendarFolder != null) {
                                // if we could get it then store the folder in the settings
                                Properties.Settings.Default.TargetAppointmentFolderPath = calendarFolder.FolderPath;
                                // Save writes the chosen path to disk, so the default calendar is
                                // looked up only until a path has been stored.
                                Properties.Settings.Default.Save();
                                TraceUtil.TraceInformation("Set Appointments Target Folder = {0}", calendarFolder.FolderPath);
                            }
                            else {
                                TraceUtil.TraceError("Could not access default calendar folder");
                            }
                        }
                        catch (Exception exception) {
                            LogActivityException(exception);
                        }
                        finally {
                            // The Redemption folder is released in the finally block, whether the
                            // lookup succeeded, returned null or threw.
                            SafeMarshal.ReleaseComObject(calendarFolder);
                        }
                    }
                }
                catch (Exception exception) {
                    LogActivityException(exception);
                }
            }
        }

        /// <summary>
        /// Occurs when an exception is not handled.
        /// </summary>
        private void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e) {
            try {
                // ExceptionObject has type object and may not be an Exception, so it is formatted
                // into the trace as it is.
                TraceUtil.TraceError("Uncaught Exception in ThisAddIn.CurrentDomain_UnhandledException: {0}", e.ExceptionObject);
                TraceUtil.TraceInformation("Logged off current session");
                // After tracing, the collected log is sent through ReportLogToCaltadex. Any
                // failure while reporting is only logged, so this handler never throws.
                ReportLogToCaltadex();
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        private void OnApplicationThreadException(object sender, ThreadExceptionEventArgs e) {
            try {
                TraceUtil.TraceError("Uncaught Exception in ThisAddIn.Application_ThreadException: {0}", e.Exception);
                TraceUtil.TraceInformation("Logged off current session");
                // This handler traces and reports the same way as the domain-wide handler, but for
                // exceptions thrown on the Windows Forms UI thread.
                ReportLogToCaltadex();
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        #region User's email addresses

        public HashSet<string> MyAddresses {
            get {
                // Returns the address set held by the user addresses manager.
                return _userAddressesManager.Addresses;
            }
        }

        public bool IsOneOfMyAddresses(string address) {
            try {
                return MyAddresses.Any(myAddress => StringComparer.InvariantCultureIgnoreCase.Compare(myAddress, address) == 0);
            }
            catch (Exception exception) {
                LogActivityException(exception);
                return false;
            }
        }

        #endregion

        #region Black lists
        /// <summary>
        /// Each read splits the comma-separated setting and returns a new sorted array. A null or
        /// empty setting gives an empty array.
        /// </summary>
        public string[] BlacklistedAddresses {
            get {
                if (string.IsNullOrEmpty(Properties.Settings.Default.BlackListedAddresses)) {
                    return new string[] { };
                }
                var items = Properties.Settings.Default.BlackListedAddresses.Split(new char[] { ',' });
                return items.OrderBy(item=>item).ToArray();
            }
        }

        public string[] BlacklistedDomains {
            get {
                if (string.IsNullOrEmpty(Properties.Settings.Default.BlackListedDomains)) {
                    return new string[] { };
                }
                var items = Properties.Settings.Default.BlackListedDomains.Split(new char[] { ',' });
                return items.OrderBy(item => item).ToArray();
            }
        }

        /// <summary>
        /// Null, empty and comma-containing addresses are refused, because a comma would split the
        /// entry in two when the setting is read back.
        /// </summary>
        public void AddBlacklistedAddress(string address) {
            try {
                if (!string.IsNullOrEmpty(address)) {
                    if (address.IndexOf(',') >= 0) {
                        TraceUtil.TraceWarning("Cannot add blacklisted address '{0}' because it contains a comma!", address);
                    }
                    else {
                        // Check if the address is already present
                        var addresses = BlacklistedAddresses;
                        var invAddress = address.ToLowerInvariant();
                        if (addresses.Any(s => s.ToLowerInvariant() == invAddress)) {
                            TraceUtil.TraceWarning("Cannot add blacklisted address '{0}' because is is already present", address);
                        }
                        else {
                            // The setting is rebuilt from the sorted list with the new address at
                            // the end. For example, "b@x,a@x" plus "c@x" becomes "a@x,b@x,c@x".
                            StringBuilder buf = new StringBuilder();
                            foreach (var a in addresses) {
                                buf.Append(a).Append(",");
                            }
                            buf.Append(address);
                            Properties.Settings.Default.BlackListedAddresses = buf.ToString();
                        }
                    }
                }
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// Each address goes through the same checks as a single add, so invalid or duplicate
        /// entries are skipped one by one and do not stop the others.
        /// </summary>
        public void AddBlacklistedAddresses(IEnumerable<string> addresses) {
            try {
                foreach (var address in addresses) {
                    AddBlacklistedAddress(address);
                }
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        public void ResetBlacklistedAddresses() {
            try {
                Properties.Settings.Default.BlackListedAddresses = string.Empty;
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// Clearing first means the stored list ends up holding only the valid, distinct entries
        /// from the given addresses.
        /// </summary>
        public void SetBlacklistedAddresses(IEnumerable<string> addresses) {
            try {
                ResetBlacklistedAddresses();
                AddBlacklistedAddresses(addresses);
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// The same rules apply as for addresses: a domain must be non-empty, contain no comma and
        /// not match an existing entry regardless of case.
        /// </summary>
        public void AddBlacklistedDomain(string domain) {
            try {
                if (!string.IsNullOrEmpty(domain)) {
                    if (domain.IndexOf(',') >= 0) {
                        TraceUtil.TraceWarning("Cannot add blacklisted domain '{0}' because it contains a comma!", domain);
                    }
                    else {
                        // Check if the domain is already present
                        var domains = BlacklistedDomains;
                        var invDomain = domain.ToLowerInvariant();
                        if (domains.Any(s => s.ToLowerInvariant() == invDomain)) {
                            TraceUtil.TraceWarning("Cannot add blacklisted domain '{0}' because is is already present", domain);
                        }
                        else {
                            // The stored string is rebuilt from the sorted list, and the new
                            // domain is appended last.
                            StringBuilder buf = new StringBuilder();
                            foreach (var d in domains) {
                                buf.Append(d).Append(",");
                            }
                            buf.Append(domain);
                            Properties.Settings.Default.BlackListedDomains = buf.ToString();
                        }
                    }
                }
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        public void AddBlacklistedDomains(IEnumerable<string> domains) {
            try {
                foreach (var domain in domains) {
                    AddBlacklistedDomain(domain);
                }
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        public void ResetBlacklistedDoomains() {
            try {
                Properties.Settings.Default.BlackListedDomains = string.Empty;
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// The list is cleared, then each domain is re-added through AddBlacklistedDomain, which
        /// drops duplicates and entries containing a comma.
        /// </summary>
        public void SetBlacklistedDomains(IEnumerable<string> domains) {
            try {
                ResetBlacklistedDoomains();
                AddBlacklistedDomains(domains);
            }
            catch (Exception exception) {
                LogActivityException(exception);
            }
        }

        /// <summary>
        /// The checks run in order: built-in default addresses, then the user's addresses, then the
        /// user's domains. The first match returns true. A null or empty address, no match or an
        /// exception returns false.
        /// </summary>
        public bool IsBlacklisted(string address) {
            using (new TraceIndentLevel()) {
                try {
                    if (string.IsNullOrEmpty(address)) {
                        return false;
                    }

                    TraceUtil.TraceInformation("Checking if {0} is blacklisted...", address);
                    TraceUtil.Indent();
                    var addr = address.ToLowerInvariant();

                    // default blacklisted addresses
                    foreach (var blacklistedAddress in Properties.Settings.Default.BlacklistedAddressByDefault) {
                        // Default entries are compared with the address as it was passed in,
                        // without regard to case.
                        if (string.Compare(address, blacklistedAddress, StringComparison.InvariantCultureIgnoreCase) == 0) {
                            TraceUtil.TraceInformation("default blacklisted address {0} matches!", blacklistedAddress);
                            return true;
                        }
                    }

                    // Check if the addresses matches ANY of the blacklisted addresses => return true
                    if (Properties.Settings.Default.BlackListedAddresses != null) {
                        foreach (var blacklistedAddress in BlacklistedAddresses) {
                            if (blacklistedAddress.Equals(addr, StringComparison.InvariantCultureIgnoreCase)) {
                                TraceUtil.TraceInformation("  blacklisted address {0} match!", blacklistedAddress);
                                return true;
                            }
                            else {
                                TraceUtil.TraceInformation("  blacklisted address {0} nope", blacklistedAddress);
                            }
                        }
                    }

                    // Check if the domain matches ANY of the blacklisted addresses => return true
                    if (Properties.Settings.Default.BlackListedDomains != null) {
                        // extract domain part
                        var a = addr.IndexOf('@');
                        if (a >= 0) {
                            var domain = addr.Substring(a + 1);

                            TraceUtil.TraceInformation("Checking domain {0}", domain);
                            foreach (var blacklistedDomain in BlacklistedDomains) {
                                if (blacklistedDomain.Equals(domain, StringComparison.InvariantCultureIgnoreCase)) {
                                    TraceUtil.TraceInformation("  blacklisted domain {0} match!", blacklistedDomain);
                                    return true;
                                }
                                else {
                                    TraceUtil.TraceInformation("  blacklisted domain {0} nope", blacklistedDomain);
                                }
                            }
                        }
                    }
                }
                catch (Exception exception) {
                    LogActivityException(exception);
                }
            }

            // false by default
            return false;
        }
        #endregion


        public bool PreventTurnOn {
            get {
                return _preventTurnOn;
            }
            set {
                // The setter does nothing when the value is unchanged, so PropertyChanged is
                // raised only on a real change.
                if (value == _preventTurnOn) {
                    return;
                }
                _preventTurnOn = value;
                OnPropertyChanged("PreventTurnOn");
                // These button updates run on every change, whether the new value is true or
                // false. They set image 2 from the disabled image list and disable the ribbon
                // turn-on button.
                _adxBackstageGroupButtonTurnOn.ImageList = backstageViewDisabledButtons;
                _adxBackstageGroupButtonTurnOn.Image = 2;
                _adxRibbonButtonTurnOn.ImageList = backstageViewDisabledButtons;
                _adxRibbonButtonTurnOn.Image = 2;
                _adxRibbonButtonTurnOn.Enabled = false;
            }
        }

        public bool IsCynevanOn {
            get {
                return _isCynevanOn;
            }
            set {
                // Setting the same value again neither raises PropertyChanged nor changes anything
                // else.
                if (value == _isCynevanOn) {
                    return;
                }

                _isCynevanOn = value;
                OnPropertyChanged("IsCynevanOn");
            }
        }
    }
}
