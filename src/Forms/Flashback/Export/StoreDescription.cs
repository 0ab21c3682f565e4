/*
 * Describes one store for the export form: its ID, its name, the folder tree under its IPM root,
 * and the entry IDs of default folders treated as special. The constructor builds the root
 * FolderDescription and passes itself in. Subfolders exposes that root's children. IsSpecialFolder
 * tells whether a folder, given as a folder object or as an entry ID, is one of those default
 * folders.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RenmeRa.AddinHelperObjects;
using RenmeRa.ComMarshalling;
using RenmeRa.Extensions;
using Redemption;

namespace RenmeRa.Forms.Flashback.Export
{
    internal class StoreDescription
    {
        private readonly ITraceSourceProvider _traceSourceProvider;
        private readonly FolderDescription _rootFolderDescription;
        private readonly HashSet<string> _specialFoldersEntryId;

        public StoreDescription(RDOStore rdoStore, RDOSession rdoSession, ITraceSourceProvider traceSourceProvider)
        {
            _traceSourceProvider = traceSourceProvider;
            StoreId = rdoStore.EntryID;
            StoreName = rdoStore.Name;
            // Up to seven entry IDs: deleted items, junk, outbox, drafts, sent mail, RSS
            // subscriptions and sync issues. The set collapses duplicates.
            _specialFoldersEntryId = new HashSet<string>
                                         {
                                             rdoStore.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderDeletedItems),
                                             rdoStore.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderJunk),
                                             rdoStore.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderOutbox),
                                             rdoStore.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderDrafts),
                                             rdoStore.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderSentMail),
                                             rdoStore.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderRssSubscriptions),
                                             rdoStore.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderSyncIssues),
                                         };
            // The root folder wrapper is released once the description has been built from it.
            using (var folder = new FolderComWrapper(rdoStore.IPMRootFolder))
            {
                _rootFolderDescription = new FolderDescription(folder, rdoStore, this, rdoSession, _traceSourceProvider);
            }
        }

        public string StoreId { get; private set; }
        public string StoreName { get; private set; }
        public TreeNode TreeNode { get; set; }

        public IList<FolderDescription> Subfolders
        {
            get { return _rootFolderDescription.Subfolders; }
        }

        public bool IsSpecialFolder(RDOFolder folder, RDOSession session)
        {
            if (folder == null) return false;
            var folderId = folder.EntryID;
            // Matching goes through session.CompareEntryIDs rather than string equality, so two
            // different entry ID forms of the same folder still match. A null folder is never
            // special.
            return _specialFoldersEntryId.Any(entryId => session.CompareEntryIDs(folderId, entryId));
        }

        public bool IsSpecialFolder(RDOFolder2 folder, RDOSession session)
        {
            if (folder == null) return false;
            var folderId = folder.EntryID;
            return _specialFoldersEntryId.Any(entryId => session.CompareEntryIDs(folderId, entryId));
        }

        public bool IsSpecialFolder(string folderEntryId, RDOSession session)
        {
            return _specialFoldersEntryId.Any(entryId => session.CompareEntryIDs(folderEntryId, entryId));
        }
    }
}
