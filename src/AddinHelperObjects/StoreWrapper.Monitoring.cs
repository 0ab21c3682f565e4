using System;
using RenmeRa.CoreUtil.Trace;
using Redemption;

namespace RenmeRa.AddinHelperObjects
{
    /// <summary>
    /// Start and end of the monitoring of one store: the Inbox ItemAdd event queues each new mail
    /// for analysis and the store's OnMessageDeleted event removes deleted mails from the queue.
    /// </summary>
    public partial class StoreWrapper
    {
        private readonly object _monitoringLock = new object();

        /// <summary>
        /// The objects the handlers are attached to. They are kept apart from the COM wrappers,
        /// because Dispose releases the wrappers before it ends monitoring.
        /// </summary>
        private RDOItems _monitoredInboxItems;
        private RDOStore _monitoredStore;

        /// <summary>
        /// True for an Exchange store; only these remember the last processed mail.
        /// </summary>
        public bool IsExchangeStore
        {
            get { return RdoStore is RDOExchangeStore; }
        }

        /// <summary>
        /// Receive time of the newest mail of this store that the analyzer has processed.
        /// DateTime.MinValue until a mail is processed.
        /// </summary>
        public DateTime LastProcessedMailTimeStamp { get; private set; }

        /// <summary>
        /// Attaches the new-mail and deleted-mail handlers. A second call does nothing.
        /// </summary>
        public void StartMonitoring()
        {
            lock (_monitoringLock)
            {
                if (IsStarted)
                    return;

                TraceUtil.TraceInformation("Start monitoring store {0}", StoreName);

                if (Addin != null && Addin.IsQuitting)
                {
                    TraceUtil.TraceInformation("Application is quitting, do not monitor {0}", StoreName);
                    return;
                }

                if (InboxFolderItems != null && InboxFolderItems.ComObject != null)
                {
                    _monitoredInboxItems = InboxFolderItems.ComObject;
                    _monitoredInboxItems.ItemAdd += InboxItems_OnItemAdd;
                    HasIncomingMessageEventHandler = true;
                }
                else
                {
                    TraceUtil.TraceInformation("Store {0} has no Inbox, new mails are not monitored", StoreName);
                }

                if (RdoStore != null)
                {
                    _monitoredStore = RdoStore;
                    _monitoredStore.OnMessageDeleted += OnMessageDeleted;
                }

                IsStarted = true;
            }
        }

        /// <summary>
        /// Detaches the handlers. Safe to call when monitoring never started, and more than once.
        /// </summary>
        public void EndMonitoring()
        {
            lock (_monitoringLock)
            {
                if (!IsStarted)
                    return;

                TraceUtil.TraceInformation("End monitoring store {0}", StoreName);

                try
                {
                    if (_monitoredInboxItems != null)
                        _monitoredInboxItems.ItemAdd -= InboxItems_OnItemAdd;
                }
                finally
                {
                    _monitoredInboxItems = null;
                    HasIncomingMessageEventHandler = false;
                }

                try
                {
                    if (_monitoredStore != null)
                        _monitoredStore.OnMessageDeleted -= OnMessageDeleted;
                }
                finally
                {
                    _monitoredStore = null;
                    IsStarted = false;
                }
            }
        }

        /// <summary>
        /// Remembers the receive time of a processed mail when it is newer than the last one.
        /// </summary>
        internal void UpdateLastProcessedMail(RDOMail mailItem)
        {
            var receivedTime = mailItem.ReceivedTime;
            if (receivedTime > LastProcessedMailTimeStamp)
                LastProcessedMailTimeStamp = receivedTime;
        }
    }
}
