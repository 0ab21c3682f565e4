using System;

using Redemption;
using RenmeRa.Forms.Messages.Info;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil.Trace;

namespace RenmeRa.Extensions
{
    /// <summary>
    /// Extends the RDOStore class
    /// </summary>
    public static class RdoStoreExtensions
    {
        /// <summary>
        /// Test if the store has an inbox folder
        /// </summary>
        /// <param name="store">The store</param>
        /// <returns><c>true</c> if an item INBOX has been found, otherwise <c>false</c></returns>
        public static Boolean HasInboxFolder(this RDOStore store)
        {
            // GetDefaultFolder throwing ArgumentException means the store has no such folder. That
            // case is only traced as a warning, while other exceptions are logged as activity
            // errors. Both return false.
            try
            {
                // Try to get inbox
                using (var wrapper = new ComWrapper<RDOFolder>(
                    store.GetDefaultFolder(rdoDefaultFolders.olFolderInbox)))
                {
                    return (wrapper.ComObject != null);
                }
            }
            catch (ArgumentException ex)
            {
                TraceUtil.TraceWarning(ex);
                return false;
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
                return false;
            }
        }

        /// <summary>
        /// Test if the store has an junk folder
        /// </summary>
        /// <param name="store">The store</param>
        /// <returns><c>true</c> if an item JUNK has been found, otherwise <c>false</c></returns>
        public static Boolean HasJunkFolder(this RDOStore store)
        {
            // Same pattern as HasInboxFolder, applied to the junk folder.
            try
            {
                // Try to get junk folder
                using (var wrapper = new ComWrapper<RDOFolder>(
                    store.GetDefaultFolder(rdoDefaultFolders.olFolderJunk)))
                {
                    return (wrapper.ComObject != null);
                }
            }
            catch (ArgumentException ex)
            {
                TraceUtil.TraceWarning(ex);
                return false;
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
                return false;
            }
        }

        /// <summary>
        /// Retrieve entryID of the junk folder, if it exists
        /// </summary>
        /// <param name="store">The store</param>
        /// <returns>The junk folder entryID, or an empty string</returns>
        public static String GetJunkFolderId(this RDOStore store)
        {
            try
            {
                // Try to get junk folder
                using (var wrapper = new ComWrapper<RDOFolder>(store.GetDefaultFolder(rdoDefaultFolders.olFolderJunk)))
                {
                    if (wrapper.ComObject != null)
                    {
                        // EntryID is read inside the using block, before the wrapper is disposed.
                        return wrapper.ComObject.EntryID;
                    }
                }
            }
            catch (ArgumentException ex)
            {
                TraceUtil.TraceWarning(ex);
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }

            // An empty string covers both a missing junk folder and a failed lookup.
            return String.Empty;
        }

        /// <summary>
        /// Return the size of the store
        /// </summary>
        /// <param name="store">The store</param>
        /// <returns>The store size</returns>
        public static int GetSize(this RDOStore store)
        {
            try
            {
                // The low word 0003 of the property tag marks a 32-bit integer property, which is
                // why the value is cast to int. A missing property gives 0.
                var size = store["http://schemas.microsoft.com/mapi/proptag/0x0E080003"];
                if (size != null)
                {
                    return (int)size;
                }

                return 0;
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
                return 0;
            }
        }

        /// <summary>
        /// Retrieve the entryID of a default folder, if any
        /// </summary>
        /// <param name="store">The store</param>
        /// <param name="folderType">Folder type</param>
        public static String GetDefaultFolderEntryId(this RDOStore store, rdoDefaultFolders folderType)
        {
            // Unlike the other helpers, every exception here is swallowed without logging, and the
            // method returns an empty string.
            try
            {
                using (var wrapper = new FolderComWrapper(store.GetDefaultFolder(folderType)))
                {
                    var folder = wrapper.Folder;
                    if (folder != null)
                    {
                        // Return entryId
                        return folder.EntryID;
                    }
                }

                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Apply an operation on all mail items in the folder
        /// </summary>
        /// <param name="store">The store in which apply the operation</param>
        /// <param name="operation">The operation to be applied</param>
        /// <param name="recursiveMailBrowserForm">The form showing the browsing progress, if any</param>
        public static void ApplyOnAllMailItems(this RDOStore store, MailItemOperation operation, IRecursiveMailBrowserForm recursiveMailBrowserForm)
        {
            // The walk starts at the IPM root folder. If the root is null nothing is done. No
            // exception is caught here, so failures reach the caller.
            using (var wrapper = new FolderComWrapper(store.IPMRootFolder))
            {
                var folder = wrapper.Folder;
                if(folder != null)
                {
                    folder.ApplyOnAllMailItems(
                        operation,
                        recursiveMailBrowserForm);
                }
            }
        }
    }
}
