/*
 * Connects Outlook's send/receive synchronisation object to add-in work and traces each step.
 * Start and Stop call through to the wrapped COM object. The sync-start handler flushes delayed
 * operations of the add-in's registration manager. The sync-end and error handlers only trace, and
 * they return early while the add-in is quitting. A change of the add-in's "IsQuitting" property
 * stops synchronisation. Each method saves TraceUtil.IndentLevel and restores it in a finally
 * block, so nested trace output stays aligned even when a call throws.
 */
using System;
using System.ComponentModel;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine;
using Microsoft.Office.Interop.Outlook;

namespace RenmeRa.AddinHelperObjects {
  internal partial class SynchronisationManager : TalsatoObject, IDisposable {
    /// <summary>
    /// Holds the COM sync object that Start and Stop call into; Dispose(true) disposes it only
    /// after the sync object events have been detached.
    /// </summary>
    private readonly ComWrapper<SyncObject> _syncObjectWrapper;

    /// <summary>
    /// Passing false leaves the managed COM wrapper alone and only removes the
    /// Addin.PropertyChanged handler.
    /// </summary>
    ~SynchronisationManager() {
      Dispose(false);
      GC.SuppressFinalize(this);
    }
    
    /// <summary>
    /// Dispose suppresses finalization, so the finalizer does not detach the handler a second time.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Event handlers are detached before the wrapper is disposed, so the detach still reaches a
    /// live COM object; the PropertyChanged unsubscription runs on both paths.
    /// </summary>
    protected void Dispose(bool disposing) {
      if (disposing) {
        DetachSyncObjectEvents();
        _syncObjectWrapper.Dispose();
      }

      Addin.PropertyChanged -= AddinOnPropertyChanged;
    }

    public void Start() {
      // Restoring the saved level rather than calling an unindent undoes the Indent even when
      // Start throws, and there is no catch, so the exception reaches the caller.
      int prevIndentLevel = TraceUtil.IndentLevel;
      try {
        TraceUtil.TraceInformation("Start synchronisation");
        TraceUtil.Indent();
        _syncObjectWrapper.ComObject.Start();
      }
      finally {
        TraceUtil.IndentLevel = prevIndentLevel;
      }
    }

    public void Stop() {
      int prevIndentLevel = TraceUtil.IndentLevel;
      try {
        TraceUtil.TraceInformation("Stop synchronisation");
        TraceUtil.Indent();
        _syncObjectWrapper.ComObject.Stop();
      }
      finally {
        TraceUtil.IndentLevel = prevIndentLevel;
      }
    }

    private void AddinOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs) {
      int prevIndentLevel = TraceUtil.IndentLevel;
      try {
        TraceUtil.TraceInformation("SynchronisationManager catches add-in property change for '{0}'", propertyChangedEventArgs.PropertyName);
        // Only this property name triggers Stop; any other name is traced and ignored.
        if (propertyChangedEventArgs.PropertyName == "IsQuitting") {
          Stop();
        }
      }
      finally {
        TraceUtil.IndentLevel = prevIndentLevel;
      }
    }

    private void SyncObjectOnSyncStart() {
      int prevIndentLevel = TraceUtil.IndentLevel;
      try {
        TraceUtil.TraceInformation("Outlook starts send/receive operation");
        TraceUtil.Indent();

        // A null registration manager means there is nothing to flush; any exception here is
        // logged by LogActivityException and not rethrown.
        if (Addin.RegistrationManager != null) {
          Addin.RegistrationManager.FlushDelayedOperations();
        }
      }
      catch (Exception exception) {
        Addin.LogActivityException(exception);
      }
      finally {
        TraceUtil.IndentLevel = prevIndentLevel;
      }
    }

    private void SyncObjectOnSyncEnd() {
      int prevIndentLevel = TraceUtil.IndentLevel;
      try {
        TraceUtil.TraceInformation("Outlook ends send/receive operation");
        TraceUtil.Indent();
        // The early return still runs the finally block, so the indent level is restored.
        if (Addin.IsQuitting) {
          TraceUtil.TraceInformation("Add-in is quitting, leave");
          return;
        }

        TraceUtil.TraceInformation("Process new incoming messages");
      }
      finally {
        TraceUtil.IndentLevel = prevIndentLevel;
      }
    }

    private void SyncObjectOnOnError(int code, string description) {
      int prevIndentLevel = TraceUtil.IndentLevel;
      try {
        TraceUtil.TraceInformation("Synchronisation error {0}: {1}", code, description);
        TraceUtil.Indent();
        // An error is handled like the end of an operation, so the quitting check and trace of
        // SyncObjectOnSyncEnd also run after an error.
        SyncObjectOnSyncEnd();
      }
      finally {
        TraceUtil.IndentLevel = prevIndentLevel;
      }
    }
  }
}
