/*
 * Provides helpers around a Redemption RDOSession: getting a logged-on session, finding stores,
 * folders, accounts and items, creating contact and appointment items in folders named by
 * settings, and resolving SMTP addresses. Intermediate COM objects sit in ComWrapper or
 * StoreComWrapper using blocks that dispose them on exit. Objects handed back to the caller either
 * come out unwrapped or have PreventRelease set on their wrapper. Most failures are traced or
 * logged through AddinModule.CurrentInstance and turned into null or false.
 * GetRdoContactItemFromId, ApplyOnAllMailItems and the SMTP lookups instead let exceptions reach
 * the caller.
 */
using System;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Forms.Messages.Info;
using RenmeRa.Properties;
using RenmeRa.WCF;
using Redemption;
using System.Reflection;

namespace RenmeRa.Extensions
{
    public static class RdoSessionExtensions
    {
        /// <summary>
        /// Builds a new session. If the add-in already holds a MAPI session object, the new session
        /// is attached to it; otherwise it logs on with the add-in's Outlook profile name and
        /// passes Missing.Value for the remaining Logon arguments.
        /// </summary>
        public static RDOSession GetLoggedRdoSession()
        {
            RDOSession rdoSession;
            using (var comRdoSession = new ComWrapper<RDOSession>(RedemptionLoader.new_RDOSession()))
            {
                // The session is returned after the using block has disposed its wrapper, so
                // PreventRelease is raised first. The catch clears it again and returns null, so a
                // failed session is not handed out.
                comRdoSession.PreventRelease = true;

                rdoSession = comRdoSession.ComObject;

                try
                {
                    if (AddinModule.CurrentInstance.SessionMapiObject != null)
                        rdoSession.MAPIOBJECT = AddinModule.CurrentInstance.SessionMapiObject;
                    else
                    {
                        rdoSession.ConnectIgnoreNoPF = true;
                        rdoSession.ConnectEncryptData = true;
                        rdoSession.MAPITimeoutShort = true;
                        rdoSession.Logon(
                            AddinModule.CurrentInstance.OutlookProfileName,
                            System.Reflection.Missing.Value,
                            System.Reflection.Missing.Value,
                            System.Reflection.Missing.Value,
                            System.Reflection.Missing.Value,
                            System.Reflection.Missing.Value
                        );
                    }
                    // A session that is not logged on is only recorded as an activity error and is
                    // still returned, so callers must check LoggedOn themselves.
                    if (!rdoSession.LoggedOn)
                    {
                        AddinModule.CurrentInstance.LogActivity(LogActivityType.CynevanError, "Could not log on RDO session");
                    }
                }
                catch (Exception ex)
                {
                    TraceUtil.TraceError("Error while logging a new RDO session: {0}", ex);
                    comRdoSession.PreventRelease = false;
                    rdoSession = null;
                }
            }
            return rdoSession;
        }
        /// <summary>
        /// Returns null when the host's major version is at or below the Outlook 2000 value.
        /// Otherwise it reads MAPIOBJECT through a late-bound property get rather than the typed
        /// property.
        /// </summary>
        public static object GetMapiObject(this RDOSession session)
        {
            if (AddinModule.CurrentInstance.HostMajorVersion <= (int)OutlookVersionNumber.Outlook2000) return null;

            return Utils.LateBoundPropertyGetHelper(session, "MAPIOBJECT");
        }

        /// <summary>
        /// Returns the IPM root folder of the default store.
        /// </summary>
        public static RDOFolder GetDefaultStoreRootFolder(this RDOSession rdoSession)
        {
            // Stays null when the session has no Stores collection or no default store. The stores
            // and store wrappers are disposed on return, but the root folder is returned unwrapped
            // and the caller owns it.
            RDOFolder rootFolder = null;

            using (var comStores = new ComWrapper<RDOStores>(rdoSession.Stores))
            {
                var stores = comStores.ComObject;
                if (stores != null)
                {
                    using (var defaultStore = new ComWrapper<RDOStore>(stores.DefaultStore))
                    {
                        var store = defaultStore.ComObject;
                        if (store != null)
                        {
                            rootFolder = store.IPMRootFolder;
                        }
                    }
                }
            }

            return rootFolder;
        }

        /// <summary>
        /// Gets the target contact folder interactively set by the user. The settings must contain a non empty path of an exiting folder, otherwise returns null.
        /// </summary>
        public static RDOFolder GetTargetContactFolder(this RDOSession rdoSession)
        {
            // A null or empty path returns null without touching the session. A path whose lookup
            // throws is traced as an error and also gives null.
            if (string.IsNullOrEmpty(Settings.Default.TargetContactFolderPath)) return null;

            try
            {
                return rdoSession.GetFolderFromPath(Settings.Default.TargetContactFolderPath);
            }
            catch (Exception ex)
            {
                TraceUtil.TraceError("Error while getting the target contact folder: {0}", ex);
            }
            return null;
        }

        /// <summary>
        /// Determines whether a contact item can be created in the specified folder.
        /// </summary>
        public static bool CanCreateContactItemInFolder(this RDOSession session, string folder)
        {
            try
            {
                // Resolves the path and hands the folder to the other overload. A lookup that
                // throws is traced as a warning and reported as false.
                using (var comFolder = new ComWrapper<RDOFolder>(session.GetFolderFromPath(folder)))
                {
                    return CanCreateContactItemInFolder(session, comFolder.ComObject);
                }
            }
            catch (Exception ex)
            {
                TraceUtil.TraceWarning(ex);
                return false;
            }
        }

        /// <summary>
        /// Determines whether a contact item can be created in the specified folder.
        /// </summary>
        public static bool CanCreateContactItemInFolder(this RDOSession session, RDOFolder folder)
        {
            try
            {
                if (folder != null)
                {
                    // Whether contacts can be created is tested by actually adding an IPM.Contact
                    // item to the folder and deleting it straight away.
                    using (var comItems = new ComWrapper<RDOItems>(folder.Items))
                    {
                        var items = comItems.ComObject;
                        if (items != null)
                        {
                            // If Add or Delete fails, false is returned without tracing. If Add
                            // returns something other than a contact item, the as cast gives null
                            // and the Delete call throws, which also ends in this catch.
                            try
                            {
                                using (var comItem = new ComWrapper<RDOContactItem>(items.Add("IPM.Contact") as RDOContactItem))
                                {
                                    comItem.ComObject.Delete();
                                }
                            }
                            catch
                            {
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                TraceUtil.TraceWarning(ex);
                return false;
            }
        }

        /// <summary>
        /// Gets an RDO ContactItem object from an unique identifier string. Returns null value if not found.
        /// </summary>
        public static RDOContactItem GetRdoContactItemFromId(this RDOSession rdoSession, string entryId, string storeId = null)
        {
            // Both arguments are required; a null one raises NullReferenceException before any
            // MAPI call is made.
            if (rdoSession == null)
            {
                throw new NullReferenceException("Argument rdoSession is null!");
            }
            if (entryId == null)
            {
                throw new NullReferenceException("Argument entryId is null!");
            }
            RDOContactItem result = null;
            try
            {
                using (var comMail = new ComWrapper<RDOMail>(rdoSession.GetMessageFromID(entryId, storeId, Missing.Value)))
                {
                    RDOMail mail = comMail.ComObject;
                    // Only a contact item is kept: its wrapper gets PreventRelease so the object
                    // survives disposal. Any other message type is released by the wrapper, and
                    // null is returned.
                    if (mail is RDOContactItem)
                    {
                        comMail.PreventRelease = true;
                        result = mail as RDOContactItem;
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing item is recognised by the text MAPI_E_NOT_FOUND in the exception
                // message; it is traced as a warning and turned into null. Every other error is
                // rethrown unchanged.
                if (ex.Message.Contains("MAPI_E_NOT_FOUND"))
                {
                    TraceUtil.TraceWarning("Contact item not found");
                    return null;
                }
                throw;
            }
            return result;
        }

        public static RDOContactItem CreateContactItem(this RDOSession rdoSession, RDOMail sourceMail = null, string addressBookPath = null)
        {
            RDOContactItem result = null;
            try
            {
                // An explicit address book path takes precedence. When it is null, the configured
                // target contact folder path is used.
                using (var comFolder = new ComWrapper<RDOFolder>(rdoSession.GetFolderFromPath(addressBookPath ?? Settings.Default.TargetContactFolderPath)))
                {
                    var folder = comFolder.ComObject;
                    if (folder != null)
                    {
                        using (var comItems = new ComWrapper<RDOItems>(folder.Items))
                        {
                            RDOItems items = comItems.ComObject;
                            if (items != null)
                            {
                                result = items.Add("IPM.Contact") as RDOContactItem;
                                if (result != null)
                                {
                                    // Each new contact is tagged with the add-in's category. When
                                    // a source mail is given, it is linked to the contact through
                                    // SetSourceMail.
                                    result.AddCaltadexCategory();
                                    if (sourceMail != null) result.SetSourceMail(sourceMail);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and the method then returns whatever result holds. That is
                // null when resolving the folder or Add failed.
                AddinModule.CurrentInstance.LogActivityException(ex);
            }

            return result;
        }
        /// <summary>
        /// Gets an RDO ContactItem object from an unique identifier string. Returns null value if not found.
        /// </summary>
        public static RDOContactItem GetContactItemFromId(this RDOSession session, string entryId, string storeId)
        {
            try
            {
                // The as cast makes a non-contact message give null, and any lookup error is
                // logged and also gives null. GetRdoContactItemFromId rethrows such errors
                // instead.
                return session.GetMessageFromID(entryId, storeId) as RDOContactItem;
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
                return null;
            }
        }
        /// <summary>
        /// Creates an RDO AppointmentItem object from an email item.
        /// </summary>
        public static RDOAppointmentItem CreateAppointmentItem(this RDOSession session, RDOMail sourceMail = null)
        {
            RDOAppointmentItem result = null;
            // The current trace indent is captured so the finally block restores it on every exit:
            // the early return, success, or an exception.
            var currIndentLevel = TraceUtil.IndentLevel;

            TraceUtil.TraceInformation("Creating a new appointment item");
            TraceUtil.Indent();

            try
            {
                // With no target appointment folder configured, nothing is created and null is
                // returned.
                if (String.IsNullOrEmpty(Settings.Default.TargetAppointmentFolderPath))
                {
                    TraceUtil.TraceInformation("The Appointment Target Folder is not set, leave");
                    return null;
                }



                using (var comFolder = new ComWrapper<RDOFolder>(session.GetFolderFromPath(Settings.Default.TargetAppointmentFolderPath)))
                {
                    RDOFolder folder = comFolder.ComObject;
                    if (folder != null)
                    {
                        using (var comItems = new ComWrapper<RDOItems>(folder.Items))
                        {
                            RDOItems items = comItems.ComObject;
                            if (items != null)
                            {
                                // A direct cast is used, so a result that is not an appointment
                                // throws InvalidCastException. The catch logs it and result stays
                                // null.
                                result = (RDOAppointmentItem)items.Add(rdoItemType.olAppointmentItem);
                                if (result != null)
                                {
                                    result.AddCaltadexCategory();
                                    if (sourceMail != null) result.SetSourceMail(sourceMail);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
            finally
            {
                TraceUtil.IndentLevel = currIndentLevel;
            }
            return result;
        }

        /// <summary>
        /// Gets the default account of the specified session.
        /// </summary>
        public static RDOAccount GetDefaultAccount(this RDOSession rdoSession)
        {
            RDOAccount account = null;
            try
            {
                using (var comAccounts = new ComWrapper<RDOAccounts>(rdoSession.Accounts))
                {
                    var accounts = comAccounts.ComObject;

                    if (accounts != null)
                    {
                        // The default account is taken from the mail-category ordering of
                        // accounts, not from the position of an account in the Accounts
                        // collection.
                        using (
                            var comAccountOrder = new ComWrapper<RDOAccountOrderList>(accounts.GetOrder(rdoAccountCategory.acMail)))
                        {
                            var order = comAccountOrder.ComObject;
                            if (order != null)
                            {
                                // The order list is a COM collection indexed from 1, so order[1]
                                // is the first mail account in that ordering. Any error is logged
                                // and null is returned.
                                account = order[1];
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
            return account;
        }

        public static void ApplyOnAllMailItems(this RDOSession session, MailItemOperation operation, IRecursiveMailBrowserForm recursiveMailBrowserForm)
        {
            using (var comStores = new ComWrapper<RDOStores>(session.Stores))
            {
                var stores = comStores.ComObject;
                if (stores == null) return;

                // Stores are visited by 1-based index up to Count. Each one gets its own wrapper,
                // so it is released before the next store is fetched, and null stores are skipped.
                for (int i = 1; i <= stores.Count; i++)
                {
                    using (var comStore = new StoreComWrapper(stores[i]))
                    {
                        var store = comStore.Store;
                        if (store == null) continue;

                        // The per-store extension does the work over each store's mail items with
                        // the same operation and form; this method only iterates the stores and
                        // has no catch.
                        store.ApplyOnAllMailItems(operation, recursiveMailBrowserForm);
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the Exchange connection mode is "Cached Mode" or not.
        /// </summary>
        public static bool IsExchangeCachedMode(this RDOSession session)
        {
            try
            {
                // Any of the five cached connection modes counts as cached mode. Every other mode,
                // and any exception while reading the mode, gives false.
                switch (session.ExchangeConnectionMode)
                {
                    case rdoExchangeConnectionMode.olCachedOffline:
                    case rdoExchangeConnectionMode.olCachedDisconnected:
                    case rdoExchangeConnectionMode.olCachedConnectedHeaders:
                    case rdoExchangeConnectionMode.olCachedConnectedDrizzle:
                    case rdoExchangeConnectionMode.olCachedConnectedFull:
                        return true;
                    default:
                        return false;
                }
            }
            catch 
            {
                return false;
            }
        }

        public static string GetSmtpAddressFromAddressEntryId(this RDOSession session, string addressEntryId)
        {
            string smtpAddress = null;
            // A null or empty id returns null without a lookup. Errors from the lookup are not
            // caught and reach the caller.
            if (!string.IsNullOrEmpty(addressEntryId))
            {
                using (
                    var comRecipientEntry =
                        new ComWrapper<RDOAddressEntry>(session.GetAddressEntryFromID(addressEntryId)))
                {
                    RDOAddressEntry recipientEntry = comRecipientEntry.ComObject;
                    if (recipientEntry != null)
                    {
                        smtpAddress = recipientEntry.SMTPAddress;
                    }
                }
            }

            return smtpAddress;
        }

        public static string GetSmtpAddressFromName(this RDOSession session, string name)
        {
            string smtpAddress = null;
            using (var comAddressBook = new ComWrapper<RDOAddressBook>(session.AddressBook))
            {
                var addressBook = comAddressBook.ComObject;
                if (addressBook != null)
                {
                    // Resolves the name through the session's address book. Null is returned when
                    // the address book or the resolved entry is null, while resolution errors
                    // propagate to the caller.
                    using (var comRecipientEntry = new ComWrapper<RDOAddressEntry>(addressBook.ResolveName(name, false)))
                    {
                        var recipientEntry = comRecipientEntry.ComObject;
                        if (recipientEntry != null)
                        {
                            smtpAddress = recipientEntry.SMTPAddress;
                        }
                    }
                }
            }
            return smtpAddress;
        }
    }
}
