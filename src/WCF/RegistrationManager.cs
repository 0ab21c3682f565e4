/*
 * Registers a mail address with a licensing server and logs it in through the WCF service client
 * this class extends, and it can also ask the server to resend an access key or to move the
 * license to this computer. Most operations have a blocking variant and an async variant; the
 * async results come back through the event handlers subscribed in the constructor. Server answers
 * are copied into properties that raise change notifications and are saved in Settings.Default.
 * When the network is down, a request is queued as a DelayedOperation and replayed in
 * FlushDelayedOperations. Each processed login response arms a one-shot timer that logs in again
 * with the stored identity when the access token runs out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.Text;
using System.Windows.Forms;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Extensions;
using RenmeRa.Forms.Messages.Info;
using RenmeRa.Properties;
using RenmeRa.NorviRio.OutlookService;

namespace RenmeRa.WCF
{
    /// <summary>
    /// Holds the registration and license state for one user and raises a change notification
    /// through the inherited OnPropertyChanged whenever a setter receives a value different from
    /// the one stored. The base client also supplies OutlookClient, EndpointName and the
    /// NoConnectivityIssue and HandleConnectivityIssue helpers used after every server call.
    /// </summary>
    internal class RegistrationManager : OutlookServiceClient
    {
        /// <summary>
        /// Backing field for RegistrationStatus, which the constructor sets to UNKNOWN; only the
        /// register completion handlers and Unregister change it later.
        /// </summary>
        private RegistrationStatus _registrationStatus;

        private LicenseStatus _licenseStatus;
        /// <summary>
        /// DateTime.MaxValue here means no license limit is known, either before the first login
        /// response or when the server sends no limit.
        /// </summary>
        private DateTime _licenseValidityLimit;

        /// <summary>
        /// Local time at which the access token stops being valid; DateTime.MaxValue means no
        /// expiry is known, so AccessTokenExpired reads false.
        /// </summary>
        private DateTime _accessTokenValidityLimit;
        /// <summary>
        /// One-shot timer whose callback is OnAccessTokenExpired; it stays stopped until
        /// ProcessLoginResponse gives it a due time, and Dispose sets the field to null.
        /// </summary>
        private System.Threading.Timer _accessTokenValidityTimer;
        /// <summary>
        /// Stays int.MaxValue until a login response has been processed and a real day count can be
        /// computed.
        /// </summary>
        private int _daysToLicenseExpiration;
        /// <summary>
        /// Backing field for RegisterComplete: Register clears it before sending, and the register
        /// completion handlers set it once the answer has been stored.
        /// </summary>
        private bool _registerComplete;

        /// <summary>
        /// Kinds of request that can be queued while the network is unavailable;
        /// ApplyDelayedOperation maps each value back to the method that sends it.
        /// </summary>
        public enum OperationType
        {
            Register,
            Login,
            ResendAccessKey,
            LicenseTransfer
        }

        /// <summary>
        /// Guards _delayedOperations; both DelayOperation and FlushDelayedOperations take it before
        /// they touch the queue.
        /// </summary>
        private readonly object _delayedOperationsAccessLock = new object();
        /// <summary>
        /// First-in, first-out queue of requests that could not be sent because no network was
        /// available.
        /// </summary>
        private readonly Queue<DelayedOperation> _delayedOperations = new Queue<DelayedOperation>();

        /// <summary>
        /// Sets the starting state, loads the stored identity and hooks the async completion
        /// events. Exceptions thrown in this body are logged and not propagated, so the caller
        /// always gets an instance back.
        /// </summary>
        public RegistrationManager()
        {
            try
            {
                _registrationStatus = RegistrationStatus.UNKNOWN;
                _licenseStatus = LicenseStatus.UNKNOWN;

                _licenseValidityLimit = DateTime.MaxValue;
                _accessTokenValidityLimit = DateTime.MaxValue;

                // A due time and period of -1 (Timeout.Infinite) create the timer stopped, so it
                // cannot fire before a login response gives it a due time.
                _accessTokenValidityTimer = new System.Threading.Timer(OnAccessTokenExpired, null, -1, -1);

                _daysToLicenseExpiration = int.MaxValue;

                // Goes through the property setter, but the field already holds UNKNOWN from the
                // lines above, so no change notification is raised.
                LicenseStatus = LicenseStatus.UNKNOWN;
                LicenseType = LicenseType.UNKNOWN;

                // The identity starts out as the values saved in the settings; Login and LoginNow
                // later replace it with their arguments.
                RegistrationMailAddress = Settings.Default.MainMailAddress;
                SerialNumber = Settings.Default.SerialNumber;
                AccessKey = Settings.Default.RegistrationAccessKey;

                // Register sends through register4Async, so its answer arrives on
                // register4Completed; login3Async and transferLicence4Async answer on
                // login3Completed and transferLicence4Completed.
                OutlookClient.register4Completed += OutlookClientOnRegister4Completed;
                OutlookClient.register3Completed += OutlookClientOnRegisterCompleted;
                OutlookClient.login3Completed += OutlookClientOnLoginCompleted;
                OutlookClient.transferLicence4Completed += OutlookClientOnTransferLicence4Completed;
            }
            catch (Exception e)
            {
                AddinModule.CurrentInstance.LogActivity(LogActivityType.CynevanError,
                                                        "An exception occured while building a RegistrationManager: {0}",
                                                        e);
            }
        }

        /// <summary>
        /// Lets the traces record whether a secret exists without its value: a null or empty string
        /// gives "(none)" and any other string gives "(hidden)".
        /// </summary>
        private static string MaskSecret(string secret)
        {
            return string.IsNullOrEmpty(secret) ? "(none)" : "(hidden)";
        }

        /// <summary>
        /// Wraps the request and its arguments in a DelayedOperation and enqueues it under the
        /// lock. For Login the arguments must come in the order mail address, access key, serial
        /// number, because ApplyDelayedOperation casts them by position. Exceptions are logged and
        /// not thrown to the caller.
        /// </summary>
        private void DelayOperation(OperationType operationType, params object[] parameters)
        {
            try
            {
                lock (_delayedOperationsAccessLock)
                    _delayedOperations.Enqueue(new DelayedOperation(operationType, parameters));
            }
            catch (Exception exception)
            {
                Addin.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Completes all delayed operations in the order of their registration.
        /// </summary>
        public void FlushDelayedOperations()
        {
            // Saves the trace indent level so that the finally block restores it even if an
            // exception interrupts the Indent and Unindent pair.
            int indentLevel = TraceUtil.IndentLevel;
            try
            {
                try
                {
                    TraceUtil.TraceInformation("Flushing delayed RegistrationManager operations");
                    TraceUtil.Indent();
                    // The lock is held for the whole replay, including the server calls. Monitor
                    // locks are re-entrant, so a replayed method that queues itself again through
                    // DelayOperation on the same thread does not block.
                    lock (_delayedOperationsAccessLock)
                    {
                        while (_delayedOperations.Count > 0)
                        {
                            DelayedOperation delayedOperation = _delayedOperations.Dequeue();
                            TraceUtil.TraceInformation("Delayed operation : {0}", delayedOperation);
                            // The network is checked before each item. If it is down, the item
                            // goes back to the tail and the loop stops, so queue [Register, Login]
                            // becomes [Login, Register] and waits for the next flush.
                            if (NetworkInterface.GetIsNetworkAvailable())
                            {
                                ApplyDelayedOperation(delayedOperation);
                            }
                            else
                            {
                                TraceUtil.TraceInformation("Network is not available, re-delay and leave");
                                _delayedOperations.Enqueue(delayedOperation);
                                break;
                            }
                        }
                    }
                    TraceUtil.Unindent();
                    TraceUtil.TraceInformation("End of delayed RegistrationManager operations");
                }
                catch (Exception exception)
                {
                    Addin.LogActivityException(exception);
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// Sends one queued request. Register, ResendAccessKey and TransferLicense take no stored
        /// arguments and read the current properties at replay time. Login uses the three strings
        /// captured when it was queued. Any failure is logged so that the flush loop can go on.
        /// </summary>
        private void ApplyDelayedOperation(DelayedOperation delayedOperation)
        {
            int indentLevel = TraceUtil.IndentLevel;
            try
            {
                try
                {
                    TraceUtil.TraceInformation("Applying {0}", delayedOperation);
                    switch (delayedOperation.OperationType)
                    {
                        case OperationType.Register:
                            Register();
                            break;
                        case OperationType.Login:
                            // Casts by position, in the order the arguments were queued by Login
                            // and LoginNow: mail address, access key, serial number.
                            Login((string)delayedOperation.Parameters[0], // MailAddress,
                                  (string)delayedOperation.Parameters[1], // AccessKey
                                  (string)delayedOperation.Parameters[2]); // SerialNumber
                            break;
                        case OperationType.ResendAccessKey:
                            ResendAccessKey();
                            break;
                        case OperationType.LicenseTransfer:
                            // A transfer queued by TransferLicenseNow is replayed through the
                            // async TransferLicense, so its result arrives through
                            // OutlookClientOnTransferLicence4Completed.
                            TransferLicense();
                            break;
                    }
                }
                catch (Exception exception)
                {
                    Addin.LogActivityException(exception);
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// Only local state changes: the status goes back to UNKNOWN, which raises a change
        /// notification if it was different, and the saved registered flag is cleared and written
        /// to disk. No request is sent to the server.
        /// </summary>
        public void Unregister()
        {
            try
            {
                RegistrationStatus = RegistrationStatus.UNKNOWN;
                Settings.Default.RegistrationManagerRegistered = false;
                Settings.Default.Save();
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Mail address sent with every request; it is loaded from the settings and replaced by the
        /// address passed to Login or LoginNow.
        /// </summary>
        public string RegistrationMailAddress { get; private set; }

        /// <summary>
        /// Server status telling whether the mail address has already been registered on the server or not.
        /// </summary>
        public RegistrationStatus RegistrationStatus
        {
            get { return _registrationStatus; }
            // The notification fires only on a real change, so setting the same status again stays
            // silent.
            private set
            {
                if (value != _registrationStatus)
                {
                    _registrationStatus = value;
                    OnPropertyChanged("RegistrationStatus");
                }
            }
        }

        /// <summary>
        /// Set from the server's additionalInfo only when the registration status is
        /// CORPORATE_USER; otherwise it keeps its previous value.
        /// </summary>
        public string CorporateUserOwner { get; private set; }

        /// <summary>
        /// SerialNumber and AccessKey come from the settings and are replaced by Login and
        /// LoginNow; OnAccessTokenExpired sends these stored values again.
        /// </summary>
        public string SerialNumber { get; private set; }
        public string AccessKey { get; private set; }

        public LicenseStatus LicenseStatus
        {
            get { return _licenseStatus; }
            private set
            {
                // An equal value returns early, so observers are notified only of real changes.
                if (value == _licenseStatus)
                {
                    return;
                }
                _licenseStatus = value;
                OnPropertyChanged("LicenseStatus");
            }
        }

        /// <summary>
        /// True only for the OK, GIFT and TRIAL statuses; UNKNOWN, OUT_OF_DATE, BYE and any other
        /// value give false.
        /// </summary>
        public bool HasValidLicenseStatus
        {
            get
            {
                return LicenseStatus == LicenseStatus.OK
                       || LicenseStatus == LicenseStatus.GIFT
                       || LicenseStatus == LicenseStatus.TRIAL;
            }
        }

        public LicenseType LicenseType { get; private set; }

        /// <summary>
        /// Local-time license limit copied from the last login response, or DateTime.MaxValue when
        /// the server gave none.
        /// </summary>
        public DateTime LicenseValidityLimit
        {
            get { return _licenseValidityLimit; }
            private set
            {
                if (value == _licenseValidityLimit)
                {
                    return;
                }
                _licenseValidityLimit = value;
                OnPropertyChanged("LicenseValidityLimit");
            }
        }

        /// <summary>
        /// Whole calendar days from today to the license limit, as computed in
        /// ProcessLoginResponse.
        /// </summary>
        public int DaysToLicenseExpiration
        {
            get { return _daysToLicenseExpiration; }
            private set
            {
                if (value == _daysToLicenseExpiration)
                {
                    return;
                }
                _daysToLicenseExpiration = value;
                OnPropertyChanged("DaysToLicenseExpiration");
            }
        }

        public DateTime AccessTokenValidityLimit
        {
            get { return _accessTokenValidityLimit; }
            private set
            {
                if (value == _accessTokenValidityLimit)
                {
                    return;
                }
                _accessTokenValidityLimit = value;
                OnPropertyChanged("AccessTokenValidityLimit");
            }
        }

        /// <summary>
        /// Compared with local time; while the limit is DateTime.MaxValue this always reads false.
        /// </summary>
        public bool AccessTokenExpired
        {
            get { return _accessTokenValidityLimit < DateTime.Now; }
        }

        /// <summary>
        /// Its setter is public, unlike the other state properties, so code outside this class can
        /// also change the flag and trigger the notification.
        /// </summary>
        public bool RegisterComplete
        {
            get { return _registerComplete; }
            set
            {
                if (value == _registerComplete)
                {
                    return;
                }
                _registerComplete = value;
                OnPropertyChanged("RegisterComplete");
            }
        }

        /// <summary>
        /// Asks the server to register RegistrationMailAddress and SerialNumber and returns without
        /// waiting for the answer. When the network is down the request is queued for
        /// FlushDelayedOperations. An unreachable endpoint goes to HandleConnectivityIssue, and
        /// other exceptions are logged.
        /// </summary>
        public void Register()
        {
            int indentLevel = TraceUtil.IndentLevel;
            try
            {
                try
                {
                    TraceUtil.TraceInformation("Registering the user on Caltadex server");

                    TraceUtil.Indent();

                    // Checked before anything is sent, so an offline call only queues a Register
                    // and leaves RegisterComplete untouched.
                    if (!NetworkInterface.GetIsNetworkAvailable())
                    {
                        TraceUtil.TraceWarning("The network is not available, cannot send registration request to Caltadex... retry later.");
                        DelayOperation(OperationType.Register);
                        return;
                    }

                    Addin.LogActivity(LogActivityType.Registration,
                                      "Sending registration request to the server '{0}' for address '{1}'",
                                      EndpointName,
                                      RegistrationMailAddress);

                    // A second indent for the request details; the finally block restores the
                    // saved level, which undoes both.
                    TraceUtil.Indent();

                    // Cleared before sending so that observers see RegisterComplete go from false
                    // to true when the completion handler stores the answer.
                    RegisterComplete = false;

                    string mailAddress = RegistrationMailAddress;
                    string serialNumber = SerialNumber;
                    string addinVersion = Addin.AddinVersion;
                    string outlookVersion = AddinModule.CurrentInstance.OutlookVersionName;
                    string windowsVersion = AddinModule.CurrentInstance.WindowsInformation;
                    // Two-letter ISO language code of the UI culture, for example "fr" for a
                    // French UI.
                    string locale = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

                    TraceUtil.TraceInformation("Mail address    = {0}", mailAddress);
                    TraceUtil.TraceInformation("Serial number   = {0}", serialNumber);
                    TraceUtil.TraceInformation("Addin version   = {0}", addinVersion);
                    TraceUtil.TraceInformation("Outlook version = {0}", outlookVersion);
                    TraceUtil.TraceInformation("Windows version = {0}", windowsVersion);
                    TraceUtil.TraceInformation("Locale          = {0}", locale);

                    // Returns at once; the server's answer is handled by
                    // OutlookClientOnRegister4Completed on the register4Completed event.
                    OutlookClient.register4Async(mailAddress, serialNumber, addinVersion, outlookVersion, windowsVersion, locale);

                    // Reached only when sending did not throw, so the base client is told that the
                    // connection works.
                    NoConnectivityIssue();
                }
                catch (EndpointNotFoundException endpointNotFoundException)
                {
                    HandleConnectivityIssue(endpointNotFoundException);
                }
                catch (Exception exception)
                {
                    AddinModule.CurrentInstance.LogActivityException(exception);
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// Handles the register3 answer. Reading Result on the completed event arguments throws if
        /// the call failed, so a failed call ends in the generic catch, which marks the
        /// registration as failed and shows a message box.
        /// </summary>
        private void OutlookClientOnRegisterCompleted(object sender, register3CompletedEventArgs completedEventArgs)
        {
            int indentLevel = TraceUtil.IndentLevel;
            try
            {
                try
                {
                    TraceUtil.TraceInformation("Register request complete");

                    TraceUtil.Indent();

                    // While Outlook is quitting the answer is ignored; no state or setting is
                    // changed, and the finally block still restores the indent.
                    if (AddinModule.CurrentInstance.IsQuitting)
                    {
                        TraceUtil.TraceInformation("Outlook is quitting, don't process");
                        return;
                    }

                    RegisterResponse registerResponse = completedEventArgs.Result;

                    Addin.LogActivity(LogActivityType.Registration,
                                      "Registration complete with status = {0}",
                                      registerResponse.registerStatus);

                    // Parse returns a nullable value, and a status text that does not match the
                    // enum becomes UNKNOWN.
                    RegistrationStatus = registerResponse.registerStatus.Parse<RegistrationStatus>() ?? RegistrationStatus.UNKNOWN;
                    if (RegistrationStatus == RegistrationStatus.CORPORATE_USER)
                    {
                        CorporateUserOwner = registerResponse.additionalInfo;
                    }

                    TraceUtil.TraceInformation("Additional info = {0}", registerResponse.additionalInfo);

                    // RegistrationJustRegistered tells the next processed login response to show
                    // the LoginCompletedMessage dialog; ProcessLoginResponse clears it again.
                    Settings.Default.RegistrationManagerRegistered = true;
                    Settings.Default.RegistrationError = false;
                    Settings.Default.RegistrationJustRegistered = true;
                    Settings.Default.Save();

                    NoConnectivityIssue();

                    // Set last, so observers reacting to it see the status and the saved flags
                    // already updated.
                    RegisterComplete = true;
                }
                catch (EndpointNotFoundException endpointNotFoundException)
                {
                    HandleConnectivityIssue(endpointNotFoundException);
                }
                catch (Exception exception)
                {
                    // Any failure, including a failed call surfaced by Result, is saved as a
                    // registration error before the user gets the error message box.
                    Settings.Default.RegistrationManagerRegistered = false;
                    Settings.Default.RegistrationError = true;
                    Settings.Default.Save();

                    AddinModule.CurrentInstance.LogActivityException(exception);

                    MessageBox.Show(Properties.Resources.REGISTRATION_COMMUNICATION_ERROR,
                                    Properties.Resources.ADDINNAME4OUTLOOK,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// Handles the answer to register4Async, which also carries an access key. Like the
        /// register3 handler, it stores the status and the saved flags and reports failures through
        /// the error flags and a message box. In addition, it stores the returned key unless the
        /// status is one of the three *_EXISTS values.
        /// </summary>
        private void OutlookClientOnRegister4Completed(object sender, register4CompletedEventArgs completedEventArgs)
        {
            int indentLevel = TraceUtil.IndentLevel;
            try
            {
                try
                {
                    TraceUtil.TraceInformation("Register request complete");

                    TraceUtil.Indent();

                    if (AddinModule.CurrentInstance.IsQuitting)
                    {
                        TraceUtil.TraceInformation("Outlook is quitting, don't process");
                        return;
                    }

                    RegisterResponse2 registerResponse = completedEventArgs.Result;

                    bool isImportedAccessKeyCase = false;

                    Addin.LogActivity(LogActivityType.Registration,
                                      "Registration complete with status = {0}",
                                      registerResponse.registerStatus);
                    // Parse returns null for an unrecognized status, and then the switch is
                    // skipped, so isImportedAccessKeyCase stays false.
                    RegistrationStatus? registerStatus = registerResponse.registerStatus.Parse<RegistrationStatus>();
                    if (registerStatus != null)
                    {
                        switch (registerStatus.Value)
                        {
                            // For these three statuses the access key returned in the response is
                            // not stored.
                            case RegistrationStatus.GMAIL_EXISTS:
                            case RegistrationStatus.OUTLOOK_EXISTS:
                            case RegistrationStatus.NOTES_EXISTS:
                            {
                                isImportedAccessKeyCase = true;
                            }
                                break;
                            default:
                            {
                                isImportedAccessKeyCase = false;
                            }
                                break;
                        }
                    }

                    // Assigned after the switch; a status the parser does not recognize is stored
                    // as UNKNOWN.
                    RegistrationStatus = registerStatus ?? RegistrationStatus.UNKNOWN;

                    TraceUtil.TraceInformation("Additional info = {0}", registerResponse.additionalInfo);

                    Settings.Default.RegistrationManagerRegistered = true;
                    Settings.Default.RegistrationError = false;
                    Settings.Default.RegistrationJustRegistered = true;
                    Settings.Default.Save();

                    NoConnectivityIssue();

                    string accessKey = registerResponse.accessKey;

                    TraceUtil.TraceInformation("Access Key returned by registration = {0}", MaskSecret(accessKey));

                    // Example: status GMAIL_EXISTS skips this block and Addin.AccessKey keeps its
                    // old value; any other status, including one that could not be parsed,
                    // replaces it with the key from the response.
                    if (!isImportedAccessKeyCase)
                    {
                        // We received an access key, we store it so that the addin is not asking for a key.
                        Addin.AccessKey = accessKey;
                    }

                    // Checked after RegistrationStatus is assigned, so it tests the status from
                    // this response.
                    if (RegistrationStatus == RegistrationStatus.CORPORATE_USER)
                    {
                        CorporateUserOwner = registerResponse.additionalInfo;
                    }

                    RegisterComplete = true;
                }
                catch (EndpointNotFoundException endpointNotFoundException)
                {
                    HandleConnectivityIssue(endpointNotFoundException);
                }
                catch (Exception exception)
                {
                    Settings.Default.RegistrationManagerRegistered = false;
                    Settings.Default.RegistrationError = true;
                    Settings.Default.Save();

                    AddinModule.CurrentInstance.LogActivityException(exception);

                    // Unlike the register3 handler, this one formats the message with the support
                    // address from the settings before showing it.
                    string message = string.Format(Properties.Resources.REGISTRATION_COMMUNICATION_ERROR, Settings.Default.SupportContactAddress);
                    MessageBox.Show(message,
                                    Properties.Resources.ADDINNAME4OUTLOOK,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// Logs in and blocks until the server answers, then processes the response on the calling
        /// thread. It returns true only when the server call returned; ProcessLoginResponse catches
        /// its own exceptions, so these do not change the result. It returns false when the network
        /// is down and the request is queued, when the endpoint is unreachable, after a service
        /// fault that starts a new registration, or after any other logged exception.
        /// </summary>
        public bool LoginNow(string mailAddress, string accessKey, string serialNumber)
        {
            int indentLevel = TraceUtil.IndentLevel;
            try
            {
                // The queued request is replayed later through the async Login, not through this
                // blocking method.
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    TraceUtil.TraceWarning("The network is not available, cannot send login request to Caltadex... retry later.");
                    DelayOperation(OperationType.Login, mailAddress, accessKey, serialNumber);
                    return false;
                }

                TraceUtil.TraceInformation("Sending synchronous login request to Caltadex server");

                TraceUtil.Indent();

                // The identity is stored before the call, so the timer callback and later requests
                // reuse it even if this call fails.
                RegistrationMailAddress = mailAddress;
                SerialNumber = serialNumber;
                AccessKey = accessKey;

                string addinVersion = Addin.AddinVersion;
                string outlookVersion = AddinModule.CurrentInstance.OutlookVersionName;
                string windowsVersion = AddinModule.CurrentInstance.WindowsInformation;
                string locale = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

                TraceUtil.TraceInformation("Mail address    = {0}", mailAddress);
                TraceUtil.TraceInformation("Serial number   = {0}", serialNumber);
                TraceUtil.TraceInformation("Access key      = {0}", MaskSecret(accessKey));
                TraceUtil.TraceInformation("Addin version   = {0}", addinVersion);
                TraceUtil.TraceInformation("Outlook version = {0}", outlookVersion);
                TraceUtil.TraceInformation("Windows version = {0}", windowsVersion);
                TraceUtil.TraceInformation("Locale          = {0}", locale);

                // Blocking service call made on the caller's thread; the timer callback also
                // reaches it from a thread-pool thread.
                LoginResponse loginResponse = OutlookClient.login3(mailAddress,
                                                                   serialNumber,
                                                                   accessKey,
                                                                   addinVersion,
                                                                   outlookVersion,
                                                                   windowsVersion,
                                                                   locale);

                NoConnectivityIssue();

                ProcessLoginResponse(loginResponse);

                return true;
            }
            catch (EndpointNotFoundException endpointNotFoundException)
            {
                HandleConnectivityIssue(endpointNotFoundException);
                return false;
            }
            catch (FaultException caltadexException)
            {
                TraceUtil.TraceError(caltadexException);
                TraceUtil.TraceInformation("Re-register");
                Register();
                return false;
            }
            catch (Exception exception)
            {
                Addin.LogActivityException(exception);
                return false;
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// Async version of LoginNow: it stores the identity and sends the request. The answer
        /// arrives in OutlookClientOnLoginCompleted, and offline requests are queued the same way.
        /// </summary>
        public void Login(string mailAddress, string accessKey, string serialNumber)
        {
            int indentLevel = TraceUtil.IndentLevel;
            try
            {
                try
                {
                    if (!NetworkInterface.GetIsNetworkAvailable())
                    {
                        TraceUtil.TraceWarning("The network is not available, cannot send login request to Caltadex... retry later.");
                        DelayOperation(OperationType.Login, mailAddress, accessKey, serialNumber);
                        return;
                    }

                    TraceUtil.TraceInformation("Sending asynchronous login request to Caltadex server");

                    TraceUtil.Indent();

                    RegistrationMailAddress = mailAddress;
                    SerialNumber = serialNumber;
                    AccessKey = accessKey;

                    string addinVersion = Addin.AddinVersion;
                    string outlookVersion = AddinModule.CurrentInstance.OutlookVersionName;
                    string windowsVersion = AddinModule.CurrentInstance.WindowsInformation;
                    string locale = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

                    TraceUtil.TraceInformation("Mail address    = {0}", mailAddress);
                    TraceUtil.TraceInformation("Serial number   = {0}", serialNumber);
                    TraceUtil.TraceInformation("Access key      = {0}", MaskSecret(accessKey));
                    TraceUtil.TraceInformation("Addin version   = {0}", addinVersion);
                    TraceUtil.TraceInformation("Outlook version = {0}", outlookVersion);
                    TraceUtil.TraceInformation("Windows version = {0}", windowsVersion);
                    TraceUtil.TraceInformation("Locale          = {0}", locale);

                    // Returns at once; the response is processed when login3Completed fires.
                    OutlookClient.login3Async(mailAddress, serialNumber, accessKey, addinVersion, outlookVersion, windowsVersion, locale);

                    NoConnectivityIssue();
                }
                catch (EndpointNotFoundException endpointNotFoundException)
                {
                    HandleConnectivityIssue(endpointNotFoundException);
                }
                catch (Exception exception)
                {
                    AddinModule.CurrentInstance.LogActivityException(exception);
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// Processes the async login answer. Reading Result throws a TargetInvocationException that
        /// wraps the call's error. When the wrapped error is a service fault, the handler starts an
        /// async registration again; other wrapped errors are logged. NoConnectivityIssue is called
        /// only after the response has been processed.
        /// </summary>
        private void OutlookClientOnLoginCompleted(object sender, login3CompletedEventArgs completedEventArgs)
        {
            try
            {
                ProcessLoginResponse(completedEventArgs.Result);
                NoConnectivityIssue();
            }
            catch (EndpointNotFoundException endpointNotFoundException)
            {
                HandleConnectivityIssue(endpointNotFoundException);
            }
            catch (System.Reflection.TargetInvocationException targetInvocationException)
            {
                if (targetInvocationException.InnerException is FaultException)
                {
                    TraceUtil.TraceError("Received a CaltadexException from Caltadex server: {0}",
                                         targetInvocationException.InnerException.Message);
                    TraceUtil.TraceInformation("Re-register");
                    Register();
                }
                else
                {
                    Addin.LogActivityException(targetInvocationException);
                }
            }
            catch (Exception exception)
            {
                Addin.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Copies a login response into the properties and the settings, and arms the access-token
        /// timer. LicenseStatus is assigned after the limit and the day count, so handlers reacting
        /// to its change read the new values. The finally block always clears
        /// RegistrationJustRegistered, so the welcome dialog appears at most once after each
        /// registration.
        /// </summary>
        private void ProcessLoginResponse(LoginResponse loginResponse)
        {
            int indentLevel = TraceUtil.IndentLevel;
            try
            {
                try
                {
                    TraceUtil.TraceInformation("Process Login response");

                    TraceUtil.Indent();

                    string licenseStatus = loginResponse.licenceStatus;
                    string licenseType = loginResponse.licenceType;
                    DateTime? licenseLimit = loginResponse.licenceValidUntil;
                    string accessToken = loginResponse.accessToken;
                    DateTime? accessTokenLimit = loginResponse.accessTokenValidUntil;

                    TraceUtil.TraceInformation("License status     = {0}", licenseStatus);
                    TraceUtil.TraceInformation("License type       = {0}", licenseType);
                    TraceUtil.TraceInformation("License limit      = {0}", licenseLimit);
                    TraceUtil.TraceInformation("Access token       = {0}", MaskSecret(accessToken));
                    TraceUtil.TraceInformation("Access token limit = {0}", accessTokenLimit);

                    // The raw server text is saved as it was received, while the property keeps
                    // the parsed value, or UNKNOWN when the text does not match the enum.
                    LicenseType = licenseType.Parse<LicenseType>() ?? LicenseType.UNKNOWN;
                    Settings.Default.LicenseType = loginResponse.licenceType;

                    // ToLocalTime converts a UTC or unspecified DateTime to local time and leaves
                    // one already marked local as it is; a missing limit becomes
                    // DateTime.MaxValue.
                    LicenseValidityLimit = licenseLimit != null ? licenseLimit.Value.ToLocalTime() : DateTime.MaxValue;
                    Settings.Default.LicenseValidityLimit = LicenseValidityLimit;
                    TraceUtil.TraceInformation("Local license limit = {0}", LicenseValidityLimit);

                    if (accessTokenLimit != null)
                    {
                        AccessTokenValidityLimit = accessTokenLimit.Value.ToLocalTime();
                        // Example: a limit 30 minutes ahead gives 1,800,000 ms as the due time, a
                        // period of -1 makes the timer fire once, and the trace reports 1800s.
                        TimeSpan accessTokenLasting = AccessTokenValidityLimit - DateTime.Now;
                        int accessTokenLastingMilliseconds = (int)accessTokenLasting.TotalMilliseconds;
                        _accessTokenValidityTimer.Change(accessTokenLastingMilliseconds, -1);
                        TraceUtil.TraceInformation("Set up a timer to relog in {0}s", accessTokenLastingMilliseconds / 1000);
                    }
                    else
                    {
                        // Without a limit from the server, the token is treated as never expiring,
                        // and the timer is not changed here.
                        AccessTokenValidityLimit = DateTime.MaxValue;
                    }

                    // A missing token is saved as an empty string, never as null.
                    Settings.Default.SecretNumber = accessToken ?? string.Empty;

                    Settings.Default.LicenseStatus = licenseStatus;

                    Settings.Default.Save();

                    // Only the date parts are subtracted. Example: a limit on the 12th at 09:00
                    // read on the 10th at 23:00 gives 2 days, not 1.
                    DaysToLicenseExpiration = (int)(Settings.Default.LicenseValidityLimit.Date - DateTime.Now.Date).TotalDays;

                    LicenseStatus = licenseStatus.Parse<LicenseStatus>() ?? LicenseStatus.UNKNOWN;

                    // The dialog is modal and is shown only for the first login response processed
                    // after a successful registration.
                    if (Settings.Default.RegistrationJustRegistered)
                    {
                        using (var message = new LoginCompletedMessage(Settings.Default.MainMailAddress,
                                                                       LicenseStatusAsString,
                                                                       Settings.Default.LicenseValidityLimit))
                        {
                            message.ShowDialog();
                        }
                    }
                }
                catch (Exception exception)
                {
                    Addin.LogActivityException(exception);
                }
            }
            finally
            {
                // Runs even when processing threw, so a failing response cannot make the dialog
                // appear again on a later login.
                Settings.Default.RegistrationJustRegistered = false;
                Settings.Default.Save();
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// Checks the same three statuses as HasValidLicenseStatus: OK, GIFT and TRIAL.
        /// </summary>
        public bool IsLoggedIn
        {
            get
            {
                return LicenseStatus == LicenseStatus.OK
                       || LicenseStatus == LicenseStatus.GIFT
                       || LicenseStatus == LicenseStatus.TRIAL;
            }
        }

        /// <summary>
        /// Timer callback, run on a thread-pool thread. It logs in again synchronously with the
        /// stored identity, and the new response re-arms the timer if it carries another token
        /// limit.
        /// </summary>
        private void OnAccessTokenExpired(object o)
        {
            try
            {
                TraceUtil.TraceInformation("The AccessToken validity has expired, must login anew");
                LoginNow(RegistrationMailAddress, AccessKey, SerialNumber);
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Asks the server to send the access-key email to RegistrationMailAddress again. Nothing
        /// in this class reads the answer; only errors while sending are caught. Offline requests
        /// are queued and replayed with the properties current at flush time.
        /// </summary>
        public void ResendAccessKey()
        {
            int indentLevel = TraceUtil.IndentLevel;
            try
            {
                try
                {
                    if (!NetworkInterface.GetIsNetworkAvailable())
                    {
                        TraceUtil.TraceWarning("The network is not available, cannot send resend access key request to Caltadex... retry later.");
                        DelayOperation(OperationType.ResendAccessKey);
                        return;
                    }

                    Addin.LogActivity(LogActivityType.Registration,
                                      "Asks for a new access key email to Caltadex for email '{0}'",
                                      RegistrationMailAddress);

                    string mailAddress = RegistrationMailAddress;
                    string serialNumber = SerialNumber;
                    string outlookVersion = AddinModule.CurrentInstance.OutlookVersionName;
                    string windowsVersion = AddinModule.CurrentInstance.WindowsInformation;
                    string locale = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

                    TraceUtil.TraceInformation("\tMail address    = {0}", mailAddress);
                    TraceUtil.TraceInformation("\tSerial number   = {0}", serialNumber);
                    TraceUtil.TraceInformation("\tOutlook version = {0}", outlookVersion);
                    TraceUtil.TraceInformation("\tWindows version = {0}", windowsVersion);
                    TraceUtil.TraceInformation("\tLocale          = {0}", locale);

                    OutlookClient.sentRegisteredEmailAgain2Async(mailAddress, serialNumber, outlookVersion,
                                                                 windowsVersion, locale);

                    NoConnectivityIssue();
                }
                catch (EndpointNotFoundException endpointNotFoundException)
                {
                    HandleConnectivityIssue(endpointNotFoundException);
                }
                catch (Exception exception)
                {
                    AddinModule.CurrentInstance.LogActivityException(exception);
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// Set by the transfer completion handlers; neither TransferLicense nor TransferLicenseNow
        /// resets it before sending a new request.
        /// </summary>
        public bool LicenseTransferResult { get; private set; }

        /// <summary>
        /// Moves the license to this computer and blocks until the server answers. It returns true
        /// only when a response arrived and its access key was stored in Addin.AccessKey. An
        /// offline request is queued and replayed later through the async TransferLicense.
        /// </summary>
        public bool TransferLicenseNow()
        {
            int indentLevel = TraceUtil.IndentLevel;
            bool result = false;
            try
            {
                try
                {
                    if (!NetworkInterface.GetIsNetworkAvailable())
                    {
                        TraceUtil.TraceWarning("The network is not available, cannot send transfer license request to Caltadex... retry later.");
                        DelayOperation(OperationType.LicenseTransfer);
                        return false;
                    }

                    Addin.LogActivity(LogActivityType.Registration,
                                      "Transferring license to this computer for address '{0}'",
                                      RegistrationMailAddress);

                    TraceUtil.Indent();

                    string mailAddress = RegistrationMailAddress;
                    string serialNumber = SerialNumber;
                    string addinVersion = Addin.AddinVersion;
                    string outlookVersion = AddinModule.CurrentInstance.OutlookVersionName;
                    string windowsVersion = AddinModule.CurrentInstance.WindowsInformation;
                    string locale = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

                    TraceUtil.TraceInformation("Mail address    = {0}", mailAddress);
                    TraceUtil.TraceInformation("Serial number   = {0}", serialNumber);
                    TraceUtil.TraceInformation("Addin version   = {0}", addinVersion);
                    TraceUtil.TraceInformation("Outlook version = {0}", outlookVersion);
                    TraceUtil.TraceInformation("Windows version = {0}", windowsVersion);
                    TraceUtil.TraceInformation("Locale          = {0}", locale);

                    // Blocking service call; when it throws, the key is left unchanged and result
                    // stays false.
                    TransferLicenceResponse licence = OutlookClient.transferLicence4(mailAddress, serialNumber, addinVersion, outlookVersion,
                                                                                     windowsVersion, locale);

                    TraceUtil.TraceInformation("License transfer response: access key = {0}", MaskSecret(licence.accessKey));

                    NoConnectivityIssue();

                    // We received an access key, we store it so that the addin is not asking for a key.
                    Addin.AccessKey = licence.accessKey;

                    result = true;
                }
                catch (EndpointNotFoundException endpointNotFoundException)
                {
                    HandleConnectivityIssue(endpointNotFoundException);
                }
                catch (Exception exception)
                {
                    AddinModule.CurrentInstance.LogActivityException(exception);
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }

            return result;
        }

        /// <summary>
        /// Async version of TransferLicenseNow: it sends the same data and returns at once.
        /// OutlookClientOnTransferLicence4Completed later stores the new key and sets
        /// LicenseTransferResult.
        /// </summary>
        public void TransferLicense()
        {
            int indentLevel = TraceUtil.IndentLevel;
            try
            {
                try
                {
                    if (!NetworkInterface.GetIsNetworkAvailable())
                    {
                        TraceUtil.TraceWarning("The network is not available, cannot send transfer license request to Caltadex... retry later.");
                        DelayOperation(OperationType.LicenseTransfer);
                        return;
                    }

                    Addin.LogActivity(LogActivityType.Registration,
                                      "Transferring license to this computer for address '{0}'",
                                      RegistrationMailAddress);

                    TraceUtil.Indent();

                    string mailAddress = RegistrationMailAddress;
                    string serialNumber = SerialNumber;
                    string addinVersion = Addin.AddinVersion;
                    string outlookVersion = AddinModule.CurrentInstance.OutlookVersionName;
                    string windowsVersion = AddinModule.CurrentInstance.WindowsInformation;
                    string locale = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

                    TraceUtil.TraceInformation("Mail address    = {0}", mailAddress);
                    TraceUtil.TraceInformation("Serial number   = {0}", serialNumber);
                    TraceUtil.TraceInformation("Addin version   = {0}", addinVersion);
                    TraceUtil.TraceInformation("Outlook version = {0}", outlookVersion);
                    TraceUtil.TraceInformation("Windows version = {0}", windowsVersion);
                    TraceUtil.TraceInformation("Locale          = {0}", locale);

                    OutlookClient.transferLicence4Async(mailAddress, serialNumber, addinVersion, outlookVersion, windowsVersion, locale);

                    NoConnectivityIssue();
                }
                catch (EndpointNotFoundException endpointNotFoundException)
                {
                    HandleConnectivityIssue(endpointNotFoundException);
                }
                catch (Exception exception)
                {
                    AddinModule.CurrentInstance.LogActivityException(exception);
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// Copies the boolean result of a transferLicence3 call into LicenseTransferResult; reading
        /// Result throws if that call failed, and the exception is logged.
        /// </summary>
        private void OutlookClientOnTransferLicenceCompleted(object sender, transferLicence3CompletedEventArgs completedEventArgs)
        {
            try
            {
                Addin.LogActivity(LogActivityType.Registration,
                                  "Transfer license is complete with result = {0}.",
                                  completedEventArgs.Result);

                LicenseTransferResult = completedEventArgs.Result;

                NoConnectivityIssue();
            }
            catch (EndpointNotFoundException endpointNotFoundException)
            {
                HandleConnectivityIssue(endpointNotFoundException);
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Stores the access key from the transfer response and reports success through
        /// LicenseTransferResult. Reading Result throws a wrapped exception if the call failed, so
        /// the generic catch logs it and both values stay unchanged.
        /// </summary>
        private void OutlookClientOnTransferLicence4Completed(object sender, transferLicence4CompletedEventArgs licence4CompletedEventArgs)
        {
            try
            {
                TransferLicenceResponse transferLicenceResponse = licence4CompletedEventArgs.Result;

                Addin.LogActivity(LogActivityType.Registration,
                                  "Transfer license is complete with new access key = {0}.",
                                  MaskSecret(transferLicenceResponse.accessKey));
                Addin.AccessKey = transferLicenceResponse.accessKey;

                LicenseTransferResult = true;

                NoConnectivityIssue();
            }
            catch (EndpointNotFoundException endpointNotFoundException)
            {
                HandleConnectivityIssue(endpointNotFoundException);
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Disposes the timer first so that no re-login callback starts during teardown, then
        /// detaches the completion handlers listed here, then disposes the base client. Exceptions
        /// are logged rather than thrown.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (_accessTokenValidityTimer != null)
                    {
                        _accessTokenValidityTimer.Dispose();
                        _accessTokenValidityTimer = null;
                    }

                    OutlookClient.register3Completed -= OutlookClientOnRegisterCompleted;
                    OutlookClient.login3Completed -= OutlookClientOnLoginCompleted;
                    OutlookClient.transferLicence3Completed -= OutlookClientOnTransferLicenceCompleted;
                }

                base.Dispose(disposing);
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Immutable record of one queued request: the operation kind and the arguments captured
        /// when it was queued.
        /// </summary>
        private struct DelayedOperation
        {
            public readonly OperationType OperationType;
            public readonly object[] Parameters;

            /// <summary>
            /// Parameters keeps the array built for the params call and is not copied; for
            /// Register, ResendAccessKey and LicenseTransfer it is empty.
            /// </summary>
            public DelayedOperation(OperationType operationType, params object[] parameters)
            {
                OperationType = operationType;
                Parameters = parameters;
            }

            /// <summary>
            /// Writes the operation name followed directly by each parameter and a space; an
            /// operation with no parameters, such as Register, prints just its name.
            /// </summary>
            public override string ToString()
            {
                var stringBuilder = new StringBuilder();
                stringBuilder.Append(OperationType.ToString());
                foreach (object parameter in Parameters)
                {
                    stringBuilder.Append(parameter).Append(' ');
                }
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Localized text for the license type: CORPORATE and PERSONAL have their own resources,
        /// and every other value gives the unknown text.
        /// </summary>
        public string LicenseTypeAsString
        {
            get
            {
                string licenseTypeAsString = Resources.LICENSETYPE_UNKNOWN;
                switch (LicenseType)
                {
                    case LicenseType.CORPORATE:
                    {
                        licenseTypeAsString = Resources.LICENSETYPE_CORPORATE;
                    }
                    break;
                    case LicenseType.PERSONAL:
                    {
                        licenseTypeAsString = Resources.LICENSETYPE_PERSONAL;
                    }
                    break;
                }
                return licenseTypeAsString;
            }
        }

        /// <summary>
        /// Localized text for the license status, also passed to the post-registration dialog;
        /// UNKNOWN and any value not listed keep the LICENSETYPE_UNKNOWN resource.
        /// </summary>
        public string LicenseStatusAsString
        {
            get
            {
                string licenseStatusAsString = Resources.LICENSETYPE_UNKNOWN;
                switch (LicenseStatus)
                {
                    case LicenseStatus.TRIAL:
                    {
                        licenseStatusAsString = Resources.LICENSESTATUS_TRIAL;
                    }
                    break;
                    case LicenseStatus.GIFT:
                    {
                        licenseStatusAsString = Resources.LICENSESTATUS_GIFT;
                    }
                    break;
                    case LicenseStatus.OUT_OF_DATE:
                    {
                        licenseStatusAsString = Resources.LICENSESTATUS_OUTOFDATE;
                    }
                    break;
                    case LicenseStatus.OK:
                    {
                        licenseStatusAsString = Resources.LICENSESTATUS_OK;
                    }
                    break;
                    case LicenseStatus.BYE:
                    {
                        licenseStatusAsString = Resources.LICENSESTATUS_BYE;
                    }
                    break;
                }
                return licenseStatusAsString;
            }
        }
    }
}
