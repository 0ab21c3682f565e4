using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine;
using RenmeRa.Extensions;
using Redemption;

namespace RenmeRa.ComMarshalling
{
    internal class StoreComWrapper : ComWrapper<RDOStore>
    {
        private readonly Dictionary<rdoDefaultFolders, string> _defaultFolderIds;

        public StoreComWrapper(RDOStore store)
            : base(store)
        {
            if (store == null)
                return;

            TraceUtil.TraceInformation("Wrapping store '{0}'", store.Name);

            using (var rootFolder = new FolderComWrapper(store.RootFolder))
                RootFolderId = (rootFolder.Folder == null) ? String.Empty : rootFolder.Folder.EntryID;

            using (var ipmRootFolder = new FolderComWrapper(store.IPMRootFolder))
                IPMRootFolderId = (ipmRootFolder.Folder == null) ? String.Empty : ipmRootFolder.Folder.EntryID;

            _defaultFolderIds = new Dictionary<rdoDefaultFolders, string>();
            foreach (var defaultFolderType in EnumExtensions.GetValues<rdoDefaultFolders>())
            {
                try
                {
                    _defaultFolderIds[defaultFolderType] = store.GetDefaultFolderEntryId(defaultFolderType);
                }
                catch (Exception exc)
                {
                    TraceUtil.TraceWarning("Skipping default folder type {0} because {1}", defaultFolderType, exc);
                }
            }
        }

        public StoreComWrapper(ComWrapper<RDOStore> model)
            : this(model.ComObject)
        {
            PreventRelease = true;
        }

        public StoreComWrapper(string storeId, RDOSession session)
            : this(session.GetStoreFromID(storeId))
        {
        }

        public RDOStore Store
        {
            get { return ComObject; }
        }

        public string RootFolderId
        {
            get;
            private set;
        }

        public string IPMRootFolderId
        {
            get;
            private set;
        }

        public string GetDefaultFolderEntryId(rdoDefaultFolders defaultFolderType)
        {
            return _defaultFolderIds[defaultFolderType];
        }

        [Conditional("NEWSYNC")]
        public void ProcessNewMessages(SessionComWrapper sessionWrapper, DateTime lastProcessedTimeStamp)
        {
            int indentLevel = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation("Processing new incoming messages in store '{0}' since {1}", Store.Name, lastProcessedTimeStamp);
                TraceUtil.Indent();

                using (var rootFolderW = new FolderComWrapper(sessionWrapper.Session.GetFolderFromID(IPMRootFolderId)))
                {
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        [Conditional("NEWSYNC")]
        public void ProcessNewMessagesInFolder(SessionComWrapper sessionWrapper, RDOFolder folder, DateTime lastProcessedTimeStamp)
        {
            int indentLevel = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation("Processing new incoming messages in folder '{0}' since {1}", folder.Name, lastProcessedTimeStamp);
                TraceUtil.Indent();

                if (sessionWrapper.IsUnwantedFolder(folder.EntryID, Store.EntryID))
                {
                    TraceUtil.TraceInformation("Skip unwanted folder");
                    return;
                }

#if !EVC4OL_S2_TEST
                var model = AddinModule.CurrentInstance;
#endif
                string storeId = Store.EntryID;

                using (var itemsW = new ComWrapper<RDOItems>(folder.Items))
                {
                    var items = itemsW.ComObject;
                    if (items == null)
                        return;

                    using (var mapW = new ComWrapper<MAPITable>(items.MAPITable))
                    {
                        var map = mapW.ComObject;
                        if (map == null)
                            return;

                        var localTime = lastProcessedTimeStamp.ToLocalTime();
                        var tableItems = map.ExecSQL(String.Format(CultureInfo.InvariantCulture, "SELECT EntryId, CreationTime FROM Folder WHERE CreationTime >= '{0:yyyy-MM-dd HH:mm:ss}'", localTime));

                        tableItems.MoveFirst();
                        while (!tableItems.EOF)
                        {
                            var reference = new RdoMailPersistentReference(tableItems.Fields["EntryId"].Value, storeId);
#if !EVC4OL_S2_TEST
                            if (model.MailAnalyzer != null)
                                model.MailAnalyzer.AddForAnalysis(reference);
#endif
                            tableItems.MoveNext();
                        }
                    }
                }

                using (var foldersW = new ComWrapper<RDOFolders>(folder.Folders))
                {
                    var folders = foldersW.ComObject;
                    if (folders == null)
                        return;

                    for (int i = 1; i <= folders.Count; i++)
                        using (var subFolderW = new FolderComWrapper(folders[i]))
                        {
                            var subFolder = subFolderW.Folder;
                            if (subFolder == null)
                                continue;
                        }
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }
    }
}
