/*
 * Extension methods that create, inspect and walk Redemption folders. They add contact folders,
 * collect contact folder paths, count items, read a size property, choose an icon, test ancestry
 * and apply an operation to every mail item in a folder tree. COM collections are read by 1-based
 * index, and each child object is held in a ComWrapper, StoreComWrapper or FolderComWrapper inside
 * a using block. Recursive walks visit a folder before its subfolders. Several methods log
 * exceptions through the add-in and return 0 or null instead of throwing.
 */
using System.Drawing;
using Outlook = Microsoft.Office.Interop.Outlook;
using Redemption;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Forms.Messages.Error;
using RenmeRa.Forms.Messages.Info;
using RenmeRa.Properties;

namespace RenmeRa.Extensions
{
    public static class RdoFolderExtensions
    {
        /// <summary>
        ///     Creates a new sub folder in a given parent folder with the default folder type Outlook.OlDefaultFolders.olFolderContacts
        /// </summary>
        /// <param name="parentFolder">The parent folder. Check whether paretFolder is a member of its parent folder to ensure parentFolder.Folders.Add doesn't throw an exception</param>
        /// <param name="folderName">The folders name</param>
        /// <param name="rdoSession">Redemption.RdoSession - it needs to be checked whether it's offline or online</param>
        public static RDOFolder AddContactFolder(this RDOFolder parentFolder, string folderName, RDOSession rdoSession)
        {
            if (parentFolder == null) throw new ArgumentNullException("parentFolder");

            // When the session is offline, the user sees a disconnected dialog and no folder is
            // created, so callers must handle a null result.
            if (rdoSession.Offline)
            {
                using (var err = new ExchangeDisconnectedError())
                {
                    err.ShowDialog();
                }
                return null;
            }
            RDOFolder newFolder = null;
            // If the Folders collection comes back null, nothing is added and null is returned.
            using (var foldersWrapper = new ComWrapper<RDOFolders>(parentFolder.Folders))
            {
                var folders = foldersWrapper.ComObject;
                if (folders != null)
                {
                    newFolder = ((IRDOFolders) folders).Add(folderName, Outlook.OlDefaultFolders.olFolderContacts);
                    // ShowAsOutlookAB is set through late binding only when the host major
                    // version is 12 or higher; if the property is missing or read-only, the folder
                    // is still returned without it.
                    if (AddinModule.CurrentInstance.HostMajorVersion >= (int)OutlookVersionNumber.Outlook2007)
                    {
                        try
                        {
                            newFolder.GetType().InvokeMember("ShowAsOutlookAB", BindingFlags.SetProperty, null, newFolder, new object[] { true });
                        }
                        catch (System.Runtime.InteropServices.COMException) { }
                        catch (MissingMemberException) { }
                    }
                    return newFolder;
                }
            }
            return newFolder;
        }

        /// <summary>
        /// Depth-first walk that lists a folder's own path before the paths of its subfolders, so
        /// Contacts comes before Contacts\Team. A folder's path is taken only when it holds contact
        /// items and also exposes RDOFolder2, but its subfolders are searched whatever its type.
        /// </summary>
        public static IEnumerable<string>  GetContactFolderPathsFrom(this RDOFolder folder)
        {
            TraceUtil.TraceInformation("Getting contact folders from {0}", folder.Name);
            var collectedPaths = new List<string>();

            if (folder.DefaultItemType == (int) Outlook.OlItemType.olContactItem)
            {
                var rdoFolder2 = folder as RDOFolder2;
                if (rdoFolder2 != null)
                {
                    TraceUtil.TraceInformation("Retrieved possible contact folder path {0}", rdoFolder2.FolderPath); 
                    collectedPaths.Add(rdoFolder2.FolderPath);    
                }
            }

            using (var subFoldersWrapper = new ComWrapper<RDOFolders>(folder.Folders))
            {
                var subFolders = subFoldersWrapper.ComObject;
                if (subFolders != null)
                {
                    using (var mapiTableWrapper = new ComWrapper<MAPITable>(subFolders.MAPITable))
                    {
                        MAPITable o = mapiTableWrapper.ComObject;
                        // Subfolders are searched only when the collection yields a MAPITable;
                        // when it does not, the walk ends at this folder.
                        if (o != null)
                        {
                            o = subFolders.MAPITable;
                            o.Columns = "\"http://schemas.microsoft.com/mapi/proptag/0x3613001F\"";
                            // Indexes run from 1 to Count because Redemption collections are
                            // 1-based.
                            for (int i = 1; i <= subFolders.Count; i++)
                            {
                                using (var subFolder = new ComWrapper<RDOFolder>(subFolders[i]))
                                {
                                    var f = subFolder.ComObject;
                                    if (f != null)
                                    {
                                        collectedPaths.AddRange(GetContactFolderPathsFrom(f));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return collectedPaths;
        }

        /// <summary>
        /// Returns 0 for a null folder, a null Items collection and any exception, so a result of 0
        /// does not tell an empty folder from a failure.
        /// </summary>
        public static int CountItems(this RDOFolder folder)
        {
            try
            {
                if (folder == null)
                {
                    return 0;
                }
                using (var rdoItems = new ComWrapper<RDOItems>(folder.Items))
                {
                    var items = rdoItems.ComObject;
                    if (items != null)
                    {
                        return items.Count;
                    }
                    return 0;
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
                return 0;
            }
        }

        public static int GetSize(this RDOFolder folder)
        {
            try
            {
                // Reads the named property through the folder indexer. A null value becomes 0. A
                // value that cannot be cast to int throws, and the catch turns that into 0.
                dynamic folderSizeProperty = folder["http://schemas.microsoft.com/mapi/proptag/0x0E080003"];
                return folderSizeProperty != null ? (int)folderSizeProperty : 0;
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
                return 0;
            }
        }

        /// <summary>
        /// Icons for the store's built-in folders, keyed by default folder kind; suggested contacts
        /// reuse the contacts icon and the to-do list reuses the tasks icon.
        /// </summary>
        private static readonly Dictionary<rdoDefaultFolders, Icon> DefaultFolderIcons = new Dictionary
            <rdoDefaultFolders, Icon>
            {
                {rdoDefaultFolders.olFolderCalendar, Resources.Redemption_FKCALENDAR},
                {rdoDefaultFolders.olFolderConflicts, Resources.Redemption_FKCONFLICTS},
                {rdoDefaultFolders.olFolderContacts, Resources.Redemption_FKCONTACTS},
                {rdoDefaultFolders.olFolderDeletedItems, Resources.Redemption_FKDELETEDITEMS},
                {rdoDefaultFolders.olFolderDrafts, Resources.Redemption_FKDRAFTS},
                {rdoDefaultFolders.olFolderInbox, Resources.Redemption_FKINBOX},
                {rdoDefaultFolders.olFolderJournal, Resources.Redemption_FKJOURNAL},
                {rdoDefaultFolders.olFolderJunk, Resources.Redemption_FKJUNKEMAIL},
                {rdoDefaultFolders.olFolderLocalFailures, Resources.Redemption_FKLOCALFAILURES},
                {rdoDefaultFolders.olFolderManagedEmail, Resources.Redemption_FKMAILBOX},
                {rdoDefaultFolders.olFolderNotes, Resources.Redemption_FKNOTES},
                {rdoDefaultFolders.olFolderOutbox, Resources.Redemption_FKOUTBOX},
                {rdoDefaultFolders.olFolderRssSubscriptions, Resources.Redemption_FKRSS},
                {rdoDefaultFolders.olFolderSentMail, Resources.Redemption_FKSENTITEMS},
                {rdoDefaultFolders.olFolderServerFailures, Resources.Redemption_FKSERVERFAILURES},
                {rdoDefaultFolders.olFolderSuggestedContacts, Resources.Redemption_FKCONTACTS},
                {rdoDefaultFolders.olFolderTasks, Resources.Redemption_FKTASKS},
                {rdoDefaultFolders.olFolderToDo, Resources.Redemption_FKTASKS},
            };

        /// <summary>
        /// Chooses an icon in two steps. A folder whose entry ID matches one of the store's default
        /// folders, as judged by session.CompareEntryIDs, gets that folder's icon. Any other folder
        /// gets an icon from its default item type, so a user-made task folder still shows the
        /// tasks icon. Post items and unknown types get the generic icon, and any exception yields
        /// null.
        /// </summary>
        public static Icon GetFolderTypeIcon(this RDOFolder folder, RDOSession session)
        {
            Icon iconForFolder;
            try
            {
                string entryID = folder.EntryID;
                using (var storeWrapper = new StoreComWrapper(folder.Store))
                {
                    foreach (var defaultFolder in DefaultFolderIcons.Keys)
                    {
                        if (session.CompareEntryIDs(entryID, storeWrapper.GetDefaultFolderEntryId(defaultFolder)))
                        {
                            return DefaultFolderIcons[defaultFolder];
                        }
                    }
                }
                switch ((Outlook.OlItemType) folder.DefaultItemType)
                {
                    case Outlook.OlItemType.olCalendarItem:
                        iconForFolder = Resources.Redemption_FKCALENDAR;
                        break;
                    case Outlook.OlItemType.olContactItem:
                    case Outlook.OlItemType.olDistributionListItem:
                        iconForFolder = Resources.Redemption_FKCONTACTS;
                        break;
                    case Outlook.OlItemType.olJournalItem:
                        iconForFolder = Resources.Redemption_FKJOURNAL;
                        break;
                    case Outlook.OlItemType.olMailItem:
                        iconForFolder = Resources.Redemption_FKMAILBOX;
                        break;
                    case Outlook.OlItemType.olNoteItem:
                        iconForFolder = Resources.Redemption_FKNOTES;
                        break;
                    case Outlook.OlItemType.olPostItem:
                        iconForFolder = Resources.Redemption_FKGENERIC;
                        break;
                    case Outlook.OlItemType.olTaskItem:
                        iconForFolder = Resources.Redemption_FKTASKS;
                        break;
                    default:
                        iconForFolder = Resources.Redemption_FKGENERIC;
                        break;
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
                iconForFolder = null;
            }
            return iconForFolder;
        }

        /// <summary>
        /// A folder is valid only when it holds contact items, its store can be opened, and it is
        /// not inside any folder that the session wrapper lists as unwanted for that store. A
        /// folder that is itself unwanted also fails, since HasAncestor counts a folder as its own
        /// ancestor.
        /// </summary>
        internal static bool IsValidTargetContactFolder(this RDOFolder folder, SessionComWrapper sessionWrapper)
        {
            if (folder.DefaultItemType != (int) Outlook.OlItemType.olContactItem)
            {
                return false;
            }

            using (var storeWrapper = new StoreComWrapper(folder.Store))
            {
                RDOStore store = storeWrapper.Store;

                if (store == null)
                {
                    return false;
                }
                // Any stops at the first unwanted ancestor it finds, so later folders in the list
                // are not opened.
                if (sessionWrapper.GetUnwantedFoldersForStore(store.EntryID)
                                  .Any(unwantedFolderId => HasAncestor(folder, unwantedFolderId, store.EntryID, sessionWrapper.Session)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Tests ancestry by path prefix within one store: "\Mailbox\Contacts\Team" has the
        /// ancestor "\Mailbox\Contacts". If either folder does not expose RDOFolder2, the answer is
        /// false.
        /// </summary>
        public static bool HasAncestor(this RDOFolder folder, RDOFolder ancestorFolder)
        {
            var folder2 = folder as RDOFolder2;
            if (folder2 == null)
            {
                return false;
            }
            var rdoFolder2 = ancestorFolder as RDOFolder2;
            return rdoFolder2 != null && folder2.StoreID == rdoFolder2.StoreID && folder2.FolderPath.StartsWith(rdoFolder2.FolderPath);
        }

        public static bool HasAncestor(this RDOFolder folder, string ancestorFolderId, string ancestorStoreId, RDOSession session)
        {
            //RDOFolder2.StoreID property getter can throw exceptions for some folder
            //See http://dev.outlook-redemption.net/comments.php?DiscussionID=498
            var folder2 = folder as RDOFolder2;

            if (folder2 == null)
            {
                return false;
            }

            // Store IDs are compared as exact strings, and a mismatch returns before the ancestor
            // folder is opened.
            if (folder2.StoreID != ancestorStoreId)
            {
                return false;
            }

            // The ancestor is opened by entry ID and store ID and held only for the path
            // comparison; if it does not expose RDOFolder2, the result is false.
            using (var rdoFolder = new FolderComWrapper(session.GetFolderFromID(ancestorFolderId, ancestorStoreId, Missing.Value)))
            {
                RDOFolder2 rdoFolder2 = rdoFolder.Folder2;
                return rdoFolder2 != null && folder2.FolderPath.StartsWith(rdoFolder2.FolderPath);
            }
        }

        /// <summary>
        /// Runs the operation on every item of a mail folder and then recurses into its subfolders
        /// in index order. A folder whose default item type is not mail returns at once, so mail
        /// folders below it are never reached.
        /// </summary>
        public static void ApplyOnAllMailItems(this RDOFolder folder, MailItemOperation operation,
            IRecursiveMailBrowserForm recursiveMailBrowserForm)
        {
            if (folder.DefaultItemType != (int) Outlook.OlItemType.olMailItem)
            {
                return;
            }
            using (var rdoItemsWrapper = new ComWrapper<RDOItems>(folder.Items))
            {
                var rdoItems = rdoItemsWrapper.ComObject;
                if (rdoItems == null)
                {
                    return;
                }
                // Items are wrapped one at a time, and each wrapper is disposed as soon as the
                // operation returns.
                for (int i = 1; i <= rdoItems.Count; i++)
                {
                    using (var rdoMailWrapper = new ComWrapper<RDOMail>(rdoItems[i]))
                    {
                        var rdoMail = rdoMailWrapper.ComObject;
                        if (rdoMail != null)
                        {
                            operation(rdoMail, recursiveMailBrowserForm);
                        }
                    }
                }
            }
            using (var subFoldersWrapper = new ComWrapper<RDOFolders>(folder.Folders))
            {
                var subFolders = subFoldersWrapper.ComObject;
                if (subFolders == null)
                {
                    return;
                }
                for (int i = 1; i <= subFolders.Count; i++)
                {
                    using (var subFolderWrapper = new FolderComWrapper(subFolders[i]))
                    {
                        var subFolder = subFolderWrapper.Folder;
                        if (subFolder == null)
                        {
                            continue;
                        }
                        ApplyOnAllMailItems(subFolder, operation, recursiveMailBrowserForm);
                    }
                }
            }
        }
    }
}
