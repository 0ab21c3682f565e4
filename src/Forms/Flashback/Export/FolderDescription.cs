/*
 * Builds a tree describing a store's mail folders for the Flashback export, starting at one folder
 * and recursing into its subfolders while it is being constructed. Each node keeps only entry IDs
 * and names, so the COM folder is released after the subfolder scan and reopened on demand through
 * GetFolderWrapper. Subfolders are read from the MAPI table of the parent's folder list. A
 * subfolder is left out when it is a special folder of the store, is not a mail folder, or matches
 * the unwanted name lists. All tracing goes to one optional provider that is passed down to every
 * node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RenmeRa.AddinHelperObjects;
using RenmeRa.ComMarshalling;
using RenmeRa.Engine;
using RenmeRa.Extensions;
using RenmeRa.WCF;
using Redemption;

namespace RenmeRa.Forms.Flashback.Export
{
    class FolderDescription : TalsatoObject, ITraceSourceProvider
    {
        private readonly ITraceSourceProvider _traceProvider;
        /// <summary>
        /// This list is filled only while the constructor runs BrowseSubfolders and is exposed
        /// read-only through Subfolders.
        /// </summary>
        private readonly List<FolderDescription> _subfolderDescriptions = new List<FolderDescription>();

        /// <summary>
        /// These names are compared whole against the lowercased folder name, so "Trash" lowercases
        /// to "trash" and is rejected.
        /// </summary>
        private static readonly string[] UnwantedFolderNames = new[]
                                                            {
                                                                "drafts", "sent", "junk", "outbox", "trash",
                                                                "poubelle", "corbeille"
                                                            };

        /// <summary>
        /// These prefixes are passed to StartsWithAny along with the lowercased folder name.
        /// </summary>
        private static readonly string[] UnwantedFolderNameStarts = new[] {"deleted ", "sent ", "junk "};

        /// <summary>
        /// These fragments are passed to ContainsAny along with the lowercased folder name.
        /// </summary>
        private static readonly string[] UnwantedFolderNameComponents = new[]
                                                                     {
                                                                         "spam", "indésirable", "supprimé",
                                                                         "envoyé", "brouillon"
                                                                     };

        public FolderDescription(FolderComWrapper folderWrapper, RDOStore store,
                                 StoreDescription storeDescription,
                                 RDOSession rdoSession,
                                 ITraceSourceProvider traceProvider)
        {
            _traceProvider = traceProvider;
            RDOFolder rdoFolder = folderWrapper.Folder;

            // The IDs are copied out so the node can outlive the COM folder it was built from.
            FolderId = rdoFolder.EntryID;
            StoreId = store.EntryID;
            Name = rdoFolder.Name;
            StoreName = store.Name;

            // Recursion happens here: each kept subfolder becomes a FolderDescription whose own
            // constructor browses further, so the kept subtree exists once this returns.
            BrowseSubfolders(folderWrapper, store, storeDescription, rdoSession);
        }

        public string FolderId { get; private set; }
        public string StoreId { get; private set; }
        public string Name { get; private set; }
        public string StoreName { get; private set; }
        public string QualifiedName
        {
            // For example, store "Archive" and folder "Inbox" give "Archive: Inbox".
            get { return string.Format("{0}: {1}", StoreName, Name); }
        }
        public TreeNode TreeNode { get; set; }
        public IList<FolderDescription> Subfolders
        {
            // This is a read-only view over the live list, so callers cannot add to it.
            get { return _subfolderDescriptions.AsReadOnly(); }
        }

        public FolderComWrapper GetFolderWrapper(RDOSession session)
        {
            try
            {
                // Reopens the folder from the stored IDs. On failure the error is logged and null
                // is returned, so callers must check for null.
                return new FolderComWrapper(session.GetFolderFromID(FolderId, StoreId));
            }
            catch (Exception ex)
            {
                Addin.LogActivity(LogActivityType.Flashback, "Cannot retrieve folder wrapper for folder '{0}' in store '{1}'", Name, StoreName);
                TraceError(ex);
                return null;
            }
        }

        private void BrowseSubfolders(FolderComWrapper folderWrapper, RDOStore store, StoreDescription storeDescription, RDOSession session)
        {
            RDOFolder folder = folderWrapper.Folder;
            if (folder == null)
                return;

            try
            {
                using (var rdoFoldersWrapper = new ComWrapper<RDOFolders>(folder.Folders))
                {
                    RDOFolders rdoFolders = rdoFoldersWrapper.ComObject;
                    // A missing or empty folder list leaves this node as a leaf without touching
                    // the MAPI table.
                    if (rdoFolders != null && rdoFolders.Count > 0)
                    {
                        using (var mapiTableWrapper = new ComWrapper<MAPITable>(rdoFolders.MAPITable))
                        {
                            MAPITable rdoMapiTable = mapiTableWrapper.ComObject;
                            if (rdoMapiTable != null)
                            {
                                // Limiting the table to these four columns fixes the row layout
                                // read below: index 0 is the entry ID, 1 the store entry ID, 2 the
                                // display name and 3 the container class.
                                rdoMapiTable.Columns = new long[]
                                                           {
                                                               0x0FFF0102, // PR_ENTRYID
                                                               0x0FFB0102, // PR_STORE_ENTRYID
                                                               0x3001001F, // PR_DISPLAY_NAME_W
                                                               0x3613001F  // PR_CONTAINER_CLASS_W
                                                           };
                                // The cursor is moved to the first row so that GetRows with
                                // RowCount returns every row in one call.
                                rdoMapiTable.GoToFirst();

                                object rows = rdoMapiTable.GetRows(rdoMapiTable.RowCount);
                                foreach (dynamic row in (System.Collections.IEnumerable)rows)
                                {
                                    string rowName;

                                    try
                                    {
                                        // A name that is not a string becomes null. A failure
                                        // while reading it is traced and replaced by a placeholder
                                        // that is used only in trace messages.
                                        rowName = row[2] as string;
                                    }
                                    catch (Exception ex)
                                    {
                                        TraceWarning(ex);
                                        rowName = "<unknown>";
                                    }

                                    try
                                    {
                                        // Both binary entry IDs are turned into strings by
                                        // Addin.MapiUtils.HrArrayToString before they are used to
                                        // look up the folder.
                                        dynamic rowEntryId = Addin.MapiUtils.HrArrayToString(row[0]);
                                        dynamic rowStoreEntryId = Addin.MapiUtils.HrArrayToString(row[1]);
                                        var rowContainerClass = row[3] as string;

                                        // The filters run in this order, and the first one that
                                        // matches skips the row: store special folder, then
                                        // container class, then name. Only after all three pass is
                                        // the folder opened.
                                        if (storeDescription.IsSpecialFolder(rowEntryId, session))
                                        {
                                            TraceInformation("Skipping special folder '{0}'", rowName);
                                            continue;
                                        }
                                        // An empty or absent container class passes; any other
                                        // class except IPF.Note and IPF.Imap is skipped.
                                        if (!string.IsNullOrEmpty(rowContainerClass) && rowContainerClass != "IPF.Note" && rowContainerClass != "IPF.Imap")
                                        {
                                            TraceInformation("Skipping non mail folder '{0}'", rowName);
                                            continue;
                                        }
                                        if (IsGmailUnwantedFolder(rowName))
                                        {
                                            TraceInformation("Skipping unwanted Gmail folder '{0}'", rowName);
                                            continue;
                                        }

                                        // Leaving the using block, including through continue,
                                        // disposes the opened folder, so the child node keeps only
                                        // its IDs and names.
                                        using (var rowFolderWrapper = new FolderComWrapper(session.GetFolderFromID(rowEntryId, rowStoreEntryId)))
                                        {
                                            // A folder whose DefaultItemType is not 0 is still
                                            // skipped as non mail, even when its container class
                                            // passed.
                                            if (rowFolderWrapper.Folder.DefaultItemType != 0)
                                            {
                                                TraceInformation("Skipping non mail folder '{0}'", rowName);
                                                continue;
                                            }
                                            TraceInformation("Keeping folder '{0}' with path '{1}'", rowName, rowFolderWrapper.Folder2.FolderPath);
                                            // The same store, store description, session and trace
                                            // provider are handed to the child, which recurses in
                                            // its own constructor.
                                            _subfolderDescriptions.Add(new FolderDescription(rowFolderWrapper, store, storeDescription, session, _traceProvider));
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failure on one row is traced, and the loop goes on
                                        // with the remaining sibling folders.
                                        TraceWarning("Skipping folder '{0}' because of exception: {1}", rowName, ex);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures while reading the folder list or table are traced, and subfolders added
                // before the failure are kept.
                TraceError(ex);
            }
        }

        /// <summary>
        /// Returns false for a null folder or a null name; otherwise it applies the same three
        /// tests as the string overload.
        /// </summary>
        public bool IsGmailUnwantedFolder(RDOFolder2 folder)
        {
            if (folder == null)
                return false;
            if (folder.Name == null)
                return false;
            string lowercaseFolderGivenName = folder.Name.ToLowerInvariant();
            // Lowercasing with the invariant culture makes the comparison case-insensitive,
            // whatever the user's culture is.
            return UnwantedFolderNames.Contains(lowercaseFolderGivenName) ||
                   lowercaseFolderGivenName.StartsWithAny(UnwantedFolderNameStarts) ||
                   lowercaseFolderGivenName.ContainsAny(UnwantedFolderNameComponents);
        }

        public bool IsGmailUnwantedFolder(string folderName)
        {
            // Null or empty names are never treated as unwanted.
            if (string.IsNullOrEmpty(folderName))
                return false;
            string lowercaseFolderGivenName = folderName.ToLowerInvariant();
            return UnwantedFolderNames.Contains(lowercaseFolderGivenName) ||
                   lowercaseFolderGivenName.StartsWithAny(UnwantedFolderNameStarts) ||
                   lowercaseFolderGivenName.ContainsAny(UnwantedFolderNameComponents);
        }

        #region ITraceSourceProvider Members

        /// <summary>
        /// Every tracing member forwards to the provider given at construction and does nothing
        /// without one; in that case IndentLevel reads 0 and ignores writes.
        /// </summary>
        public int IndentLevel
        {
            get { return _traceProvider != null ? _traceProvider.IndentLevel : 0; }
            set
            {
                if (_traceProvider != null)
                    _traceProvider.IndentLevel = value;
            }
        }

        public void Indent()
        {
            if (_traceProvider != null)
                _traceProvider.Indent();
        }

        public void TraceInformation(string format, params object[] args)
        {
            if (_traceProvider != null)
                _traceProvider.TraceInformation(format, args);
        }

        public void TraceWarning(string format, params object[] args)
        {
            if (_traceProvider != null)
                _traceProvider.TraceWarning(format, args);
        }

        public void TraceWarning(Exception ex)
        {
            if (_traceProvider != null)
                _traceProvider.TraceWarning(ex);
        }

        public void TraceError(string format, params object[] args)
        {
            if (_traceProvider != null)
                _traceProvider.TraceError(format, args);
        }

        public void TraceError(Exception ex)
        {
            if (_traceProvider != null)
                _traceProvider.TraceError(ex);
        }

        #endregion
    }
}
