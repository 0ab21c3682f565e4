using System;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil.Trace;
using Microsoft.Office.Interop.Outlook;

namespace RenmeRa.AddinHelperObjects {
  internal partial class SynchronisationManager {
    /// <summary>
    /// Follows the first send/receive group of the add-in's Outlook session (Outlook's "All
    /// Accounts" group).
    /// </summary>
    public SynchronisationManager()
      : this(GetFirstSyncObject()) {
    }

    /// <summary>
    /// Wraps Outlook's send/receive object (for instance the first of NameSpace.SyncObjects) and
    /// follows its start, end and error events, and the add-in's property changes.
    /// </summary>
    public SynchronisationManager(SyncObject syncObject) {
      if (syncObject == null) {
        throw new ArgumentNullException("syncObject");
      }

      int prevIndentLevel = TraceUtil.IndentLevel;
      try {
        TraceUtil.TraceInformation("Creating the synchronisation manager");
        TraceUtil.Indent();

        _syncObjectWrapper = new ComWrapper<SyncObject>(syncObject);
        syncObject.SyncStart += SyncObjectOnSyncStart;
        syncObject.SyncEnd += SyncObjectOnSyncEnd;
        syncObject.OnError += SyncObjectOnOnError;

        Addin.PropertyChanged += AddinOnPropertyChanged;
      }
      finally {
        TraceUtil.IndentLevel = prevIndentLevel;
      }
    }

    private static SyncObject GetFirstSyncObject() {
      using (var nameSpace = new ComWrapper<NameSpace>(AddinModule.CurrentInstance.OutlookApp.Session)) {
        using (var syncObjects = new ComWrapper<SyncObjects>(nameSpace.ComObject.SyncObjects)) {
          // Outlook collections are 1-based.
          if (syncObjects.ComObject == null || syncObjects.ComObject.Count < 1) {
            throw new InvalidOperationException("Outlook has no send/receive group");
          }
          return syncObjects.ComObject[1];
        }
      }
    }

    /// <summary>
    /// Detaches the send/receive handlers; called by Dispose before the wrapper lets the object
    /// go.
    /// </summary>
    private void DetachSyncObjectEvents() {
      var syncObject = _syncObjectWrapper == null ? null : _syncObjectWrapper.ComObject;
      if (syncObject == null) {
        return;
      }

      syncObject.SyncStart -= SyncObjectOnSyncStart;
      syncObject.SyncEnd -= SyncObjectOnSyncEnd;
      syncObject.OnError -= SyncObjectOnOnError;
    }
  }
}
