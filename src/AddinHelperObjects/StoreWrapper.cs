/*
 * Wraps one mail store for the add-in. It keeps COM wrappers on the store and on the items of its
 * Inbox, records the store's name and entry ID, and listens to the add-in's property changes so
 * that monitoring ends when the application quits. New Inbox items become persistent references
 * (entry ID plus store ID) handed to the mail analyzer, and deleted messages are removed from the
 * analyzer's input queue by the same pair. Disposal releases both COM wrappers, unsubscribes from
 * the add-in and calls EndMonitoring. The finalizer does the same except for the COM releases.
 */
using System;
using System.ComponentModel;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine;
using Redemption;

namespace RenmeRa.AddinHelperObjects
{    
    public partial class StoreWrapper:TalsatoObject, IDisposable
    {
        internal readonly ComWrapper<RDOStore> StoreComWrapper;
        internal readonly ComWrapper<RDOItems> InboxFolderItems;

        protected bool HasIncomingMessageEventHandler;
        
        /// <summary>
        /// Null when the constructor failed before the store wrapper was created.
        /// </summary>
        public RDOStore RdoStore{
        get { return StoreComWrapper != null ? StoreComWrapper.ComObject : null; }
        }

        public string StoreName { get; protected set; }

        public string StoreId { get; protected set; }

        public bool IsStarted { get; protected set; }

        public string InstanceKey { get; protected set; }

        public bool HasNewMessage { get;  set; }

        public StoreWrapper(RDOStore rdoStore, string instanceKey)
        {
            try
            {
                // Any exception below is only logged. The properties not yet set keep their
                // defaults, and the object is still returned to the caller.
                StoreComWrapper = new ComWrapper<RDOStore>(rdoStore);
                StoreName = rdoStore.Name;
                StoreId = rdoStore.EntryID;
                InstanceKey = instanceKey;
                IsStarted = false;

                // The folder wrapper is disposed at the end of this block, and only its Items
                // collection is kept. When the store yields no Inbox object, InboxFolderItems
                // stays null.
                using (var inboxFolder = new ComWrapper<RDOFolder>(rdoStore.GetDefaultFolder(rdoDefaultFolders.olFolderInbox)))
                {
                    InboxFolderItems = inboxFolder.ComObject != null ? new ComWrapper<RDOItems>(inboxFolder.ComObject.Items) : null;
                }

                if (Addin != null)
                    Addin.PropertyChanged += AddinOnPropertyChanged;
            }
            catch (Exception e)
            {
                AddinModule.CurrentInstance.LogActivityException(e);
            }
        }

        ~StoreWrapper()
        {
            Dispose(false);
            GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            try
            {
                Dispose(true);
            }
            catch (Exception e)
            {
                AddinModule.CurrentInstance.LogActivityException(e);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            try
            {
                // COM wrappers are released only on an explicit Dispose. From the finalizer, only
                // the event unsubscription and EndMonitoring run.
                if (disposing)
                {
                    if (InboxFolderItems != null)
                        InboxFolderItems.Dispose();

                    if (StoreComWrapper != null)
                        StoreComWrapper.Dispose();
                }

                if (Addin != null)
                    Addin.PropertyChanged -= AddinOnPropertyChanged;

                EndMonitoring();
            }
            catch (Exception e)
            {
                AddinModule.CurrentInstance.LogActivityException(e);
            }
        }

        private void AddinOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            try
            {
                // Every other property change of the add-in is ignored.
                if (propertyChangedEventArgs.PropertyName == "IsQuitting")
                {
                    TraceUtil.TraceInformation("Application is quitting, stop monitoring {0}", StoreName);
                    EndMonitoring();
                }
            }
            catch (Exception e)
            {
                AddinModule.CurrentInstance.LogActivityException(e);
            }
        }

        protected virtual void InboxItems_OnItemAdd(RDOMail item)
        {
            try
            {
                TraceUtil.TraceInformation("New mail received in store {0}", StoreName);
                // The item is referenced by entry ID and store ID rather than kept as a live COM
                // object. Nothing is queued when no analyzer exists.
                var itemReference = new RdoMailPersistentReference(item.EntryID, StoreId);
                if (Addin.MailAnalyzer != null)
                    Addin.MailAnalyzer.AddForAnalysis(itemReference);
            }
            catch (Exception e)
            {
                Addin.LogActivityException(e);
            }
        }

        protected virtual void OnMessageDeleted(string entryId)
        {
            // Saved so the finally block can undo the Indent below, even when tracing or the
            // analyzer throws.
            var indentLevel = TraceUtil.IndentLevel;
            try
            {
                try
                {
                    TraceUtil.TraceInformation("Message deleted in store {0}", StoreName);
                    TraceUtil.Indent();
                    if (Addin.MailAnalyzer != null)
                        Addin.MailAnalyzer.RemoveItemWithEntryIdFromInputQueue(StoreId, entryId);
                }
                catch (Exception e)
                {
                    Addin.LogActivityException(e);
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }
    }
}
