/*
 * Create builds the manager from the add-in's Redemption session in two steps. WrapStores keeps a
 * StoreWrapper for each store it can open and whose StoreId is not empty, then CountAccounts
 * tallies the session's accounts by type. If either step throws, the half-built manager is
 * disposed before the exception goes on. Afterwards, each member that touches the wrappers holds
 * _lock: the bulk start and end of monitoring, the Exchange check, the last-processed-mail update
 * and Dispose. Dispose empties the list, so later calls find no stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Exceptions;
using RenmeRa.Extensions;
using Redemption;

namespace RenmeRa.AddinHelperObjects
{
    /// <summary>
    /// Holds one StoreWrapper per store of the add-in's session and starts or ends the monitoring
    /// of all of them together. It also counts the session's accounts by type.
    /// </summary>
    internal sealed class StoreWrapperManager : IDisposable
    {
        private readonly AddinModule _addin;
        /// <summary>
        /// Filled only by WrapStores during Create. Later reads and the final Clear happen under
        /// _lock.
        /// </summary>
        private readonly List<StoreWrapper> _storeWrappers = new List<StoreWrapper>();
        private readonly object _lock = new object();
        /// <summary>
        /// Set by the first Dispose call, so every later call returns at once.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Private: instances come only from Create, so callers never get a manager whose stores
        /// were not wrapped.
        /// </summary>
        private StoreWrapperManager(AddinModule addin)
        {
            _addin = addin;
        }

        #region Creation

        /// <summary>
        /// Wraps every store of the add-in's session and counts its accounts. Throws a
        /// MapiException (NoAccessibleStoreAvailable) when no store can be read.
        /// </summary>
        public static StoreWrapperManager Create(AddinModule addin)
        {
            // Restored in the finally block, so the Indent below leaves the trace indentation as
            // it was, whether Create returns or throws.
            var indentLevel = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation("Creating the store wrapper manager");
                TraceUtil.Indent();

                // Checked before a manager exists, so there is nothing to dispose on this path.
                if (addin == null || addin.RdoSession == null)
                    throw new MapiException(MapiException.ErrorCodeType.SessionNotConnected, "No RDO session to wrap stores from");

                var manager = new StoreWrapperManager(addin);
                try
                {
                    manager.WrapStores(addin.RdoSession);
                    manager.CountAccounts(addin.RdoSession);
                }
                catch
                {
                    // Releases the wrappers WrapStores already added, for instance when
                    // CountAccounts fails. The bare throw keeps the original exception and its
                    // stack.
                    manager.Dispose();
                    throw;
                }
                return manager;
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        private void WrapStores(RDOSession session)
        {
            // The using releases only the collection. Each store taken from it is handed to a
            // StoreWrapper or dropped.
            using (var storesWrapper = new ComWrapper<RDOStores>(session.Stores))
            {
                var stores = storesWrapper.ComObject;
                if (stores == null)
                    throw new MapiException(MapiException.ErrorCodeType.NoAccessibleStoreAvailable, "The session has no store collection");

                // stores.Count is read again on each pass of the loop below.
                TraceUtil.TraceInformation("Wrapping {0} stores", stores.Count);
                // RDO collections are 1-based.
                for (int i = 1; i <= stores.Count; i++)
                {
                    RDOStore store = null;
                    try
                    {
                        // Opening one store can throw, for example for a store that cannot be
                        // reached. It is logged and skipped, so the other stores are still
                        // wrapped.
                        store = stores[i];
                    }
                    catch (Exception exception)
                    {
                        TraceUtil.TraceWarning("Cannot open store {0}: {1}", i, exception.Message);
                    }
                    if (store == null)
                        continue;

                    // The wrapper owns the store from here on; a store it could not read is
                    // dropped with it.
                    var storeWrapper = new StoreWrapper(store, i.ToString());
                    // An empty StoreId means the wrapper could not read the store. Disposing it
                    // releases its COM objects before the store is skipped.
                    if (string.IsNullOrEmpty(storeWrapper.StoreId))
                    {
                        TraceUtil.TraceWarning("Store {0} is not accessible, skip it", i);
                        storeWrapper.Dispose();
                        continue;
                    }

                    TraceUtil.TraceInformation("Wrapped store '{0}'{1}", storeWrapper.StoreName, storeWrapper.IsExchangeStore ? " (Exchange)" : string.Empty);
                    _storeWrappers.Add(storeWrapper);
                }
            }

            // Example: a session with two stores that both fail to open leaves the list empty, so
            // this throws, and Create then disposes the manager and rethrows.
            if (_storeWrappers.Count == 0)
                throw new MapiException(MapiException.ErrorCodeType.NoAccessibleStoreAvailable, "No store of the session can be read");
        }

        /// <summary>
        /// Called once, from Create, so the counters start at zero and only grow. Account types
        /// without a case in the switch are counted nowhere. Example: one Exchange and two IMAP
        /// accounts give 1, 2, 0, 0, 0.
        /// </summary>
        private void CountAccounts(RDOSession session)
        {
            using (var accountsWrapper = new ComWrapper<RDOAccounts>(session.Accounts))
            {
                var accounts = accountsWrapper.ComObject;
                // With no accounts collection, every count stays zero and the summary trace below
                // is skipped.
                if (accounts == null)
                    return;

                for (int i = 1; i <= accounts.Count; i++)
                {
                    // Each account has its own try block, so one unreadable account is logged and
                    // counting goes on with the next index.
                    try
                    {
                        // Each account is released as soon as its type has been read.
                        using (var accountWrapper = new ComWrapper<RDOAccount>(accounts[i]))
                        {
                            var account = accountWrapper.ComObject;
                            if (account == null)
                                continue;
                            switch (account.AccountType)
                            {
                                case rdoAccountType.atExchange:
                                    CountExchangeAccounts++;
                                    break;
                                case rdoAccountType.atIMAP:
                                    CountImapAccounts++;
                                    break;
                                case rdoAccountType.atPOP3:
                                    CountPop3Accounts++;
                                    break;
                                case rdoAccountType.atHTTP:
                                    CountHttpAccounts++;
                                    break;
                                case rdoAccountType.atMAPI:
                                    CountMapiAccounts++;
                                    break;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        TraceUtil.TraceWarning("Cannot read account {0}: {1}", i, exception.Message);
                    }
                }
            }
            TraceUtil.TraceInformation("Accounts: {0} Exchange, {1} IMAP, {2} POP3, {3} HTTP, {4} MAPI",
                                       CountExchangeAccounts, CountImapAccounts, CountPop3Accounts, CountHttpAccounts, CountMapiAccounts);
        }

        #endregion

        #region Accounts

        /// <summary>
        /// Set only while Create runs; afterwards they are read-only snapshots of the session's
        /// accounts.
        /// </summary>
        public int CountExchangeAccounts { get; private set; }
        public int CountImapAccounts { get; private set; }
        public int CountPop3Accounts { get; private set; }
        public int CountHttpAccounts { get; private set; }
        public int CountMapiAccounts { get; private set; }

        #endregion

        #region Stores

        public bool HasExchangeStores
        {
            get
            {
                // Returns false after Dispose, because the list has been cleared.
                lock (_lock)
                    return _storeWrappers.Any(storeWrapper => storeWrapper.IsExchangeStore);
            }
        }

        /// <summary>
        /// Attaches the new-mail and deleted-mail handlers of every store.
        /// </summary>
        public void StartProcessingStoreEvents()
        {
            OnEveryStore("Start processing events of {0} stores", storeWrapper => storeWrapper.StartMonitoring());
        }

        public void EndProcessingStoreEvents()
        {
            // Can be called whether or not StartProcessingStoreEvents ran, since each wrapper's
            // EndMonitoring returns early when it was not started.
            OnEveryStore("End processing events of {0} stores", storeWrapper => storeWrapper.EndMonitoring());
        }

        /// <summary>
        /// A store that fails is logged; the others still get the action.
        /// </summary>
        private void OnEveryStore(string trace, Action<StoreWrapper> action)
        {
            var indentLevel = TraceUtil.IndentLevel;
            try
            {
                // The count is read before the lock is taken, so it is only for the trace.
                TraceUtil.TraceInformation(trace, _storeWrappers.Count);
                TraceUtil.Indent();
                // The lock is held across the whole loop, so Dispose cannot clear the list while
                // the action runs on it.
                lock (_lock)
                {
                    foreach (var storeWrapper in _storeWrappers)
                    {
                        try
                        {
                            action(storeWrapper);
                        }
                        catch (Exception exception)
                        {
                            // Catching inside the loop keeps one failing wrapper from stopping the
                            // others.
                            _addin.LogActivityException(exception);
                        }
                    }
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// Remembers the processed mail in the wrapper of its store when that store is an
        /// Exchange store. Mails of other stores are ignored.
        /// </summary>
        public void UpdateExchangeStoreLastProcessedMail(RDOMail mailItem)
        {
            if (mailItem == null)
                return;
            try
            {
                // The store id is read outside the lock. A failure here, or in the update, is
                // logged and does not reach the caller.
                var storeId = mailItem.GetStoreId();
                lock (_lock)
                {
                    // Matches by exact StoreId string; the first wrapper with that id is used.
                    var storeWrapper = _storeWrappers.FirstOrDefault(wrapper => wrapper.StoreId == storeId);
                    if (storeWrapper != null && storeWrapper.IsExchangeStore)
                        storeWrapper.UpdateLastProcessedMail(mailItem);
                }
            }
            catch (Exception exception)
            {
                _addin.LogActivityException(exception);
            }
        }

        #endregion

        #region Disposing

        /// <summary>
        /// Ends monitoring and releases every store. A second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;

            // Each wrapper's own Dispose is left to end its monitoring; the manager does not call
            // EndProcessingStoreEvents first.
            lock (_lock)
            {
                foreach (var storeWrapper in _storeWrappers)
                    storeWrapper.Dispose();
                // After this, OnEveryStore, HasExchangeStores and
                // UpdateExchangeStoreLastProcessedMail all find no wrappers.
                _storeWrappers.Clear();
            }
        }

        #endregion
    }
}
