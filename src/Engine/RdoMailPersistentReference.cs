/*
 * Holds the identifiers needed to reopen an Outlook message later through a Redemption session:
 * the message entry ID, its store's entry ID and, for Exchange stores, the source key. The
 * constructors fill these from another reference, an RDOMail, raw ID strings, or an Outlook
 * MailItem reopened through Redemption; two of them go through SetEntryAndStoreIds. Every public
 * constructor catches its own exceptions, so a failed build gives an object with some IDs unset
 * instead of throwing. GetMailItem later turns the IDs back into an RDOMail.
 */
using System;
using System.Reflection;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Extensions;
using Microsoft.Office.Interop.Outlook;
using Redemption;
using _MailItem = Microsoft.Office.Interop.Outlook._MailItem;

namespace RenmeRa.Engine
{
    [Serializable]
    public class RdoMailPersistentReference : OutlookItemReference
    {
        #region Properties

        /// <summary>
        /// Set only for mails whose store is an RDOExchangeStore; otherwise it stays null.
        /// </summary>
        public string SourceKey { get; protected set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves every ID unset; only derived classes can call it.
        /// </summary>
        protected RdoMailPersistentReference()
        {
        }

        public RdoMailPersistentReference(RdoMailPersistentReference model)
        {
            try
            {
                EntryId = model.EntryId;
                StoreId = model.StoreId;
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        public RdoMailPersistentReference(RDOMail rdoMail)
        {
            try
            {
                // A null mail is traced as a warning instead of logged as an exception, and the
                // IDs stay unset.
                if (rdoMail == null)
                {
                    TraceUtil.TraceWarning("Cannot build a persistent reference on a null Mail, skip");
                    return;
                }

                SetEntryAndStoreIds(rdoMail);
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        public RdoMailPersistentReference(RDOMail rdoMail, RDOStore rdoStore)
        {
            try
            {
                // Takes the store ID from the given store rather than from rdoMail.Store, and
                // never sets SourceKey.
                EntryId = rdoMail.EntryID;
                StoreId = rdoStore.EntryID;
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        public RdoMailPersistentReference(string entryId, string storeId)
        {
            try
            {
                EntryId = entryId;
                StoreId = storeId;
            }
            catch (Exception ex)
            {
                Addin.LogActivityException(ex);
            }
        }

       public RdoMailPersistentReference(MailItem mailItem, RDOSession rdoSession)
        {
            try
            {
                // Both argument checks throw inside the try, so the catch below logs them and the
                // constructor itself does not throw.
                if (mailItem == null)
                {
                    throw new ArgumentNullException("mailItem");
                }
                if (rdoSession == null)
                {
                    throw new ArgumentNullException("rdoSession");
                }
                // The Outlook item's EntryID and store ID fetch the same message as an RDOMail;
                // the using block disposes the wrapper once the IDs have been copied out.
                using (var rdoMail = new ComWrapper<RDOMail>(rdoSession.GetMessageFromID(((_MailItem)mailItem).EntryID, mailItem.GetStoreId(), Missing.Value)))
                {
                    if (rdoMail.ComObject != null)
                    {
                        SetEntryAndStoreIds(rdoMail.ComObject);
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing message is recognized only by MAPI_E_NOT_FOUND in the error text; it
                // is traced as a warning, not logged, and the IDs stay unset.
                if (ex.Message.Contains("MAPI_E_NOT_FOUND"))
                {
                    TraceUtil.TraceWarning("Mail not found");
                    return;
                }
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }
        #endregion

        #region MAPI Stuff

        /// <summary>
        /// Reopens the referenced message in the given session. Returns null when the error text
        /// contains MAPI_E_NOT_FOUND and rethrows any other failure; a null session throws before
        /// the try, so that exception always reaches the caller.
        /// </summary>
        public RDOMail GetMailItem(RDOSession rdoSession)
        {
            if (rdoSession == null)
            {
                throw new ArgumentNullException("rdoSession");
            }

            try
            {
                return rdoSession.GetMessageFromID(EntryId, StoreId);
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("MAPI_E_NOT_FOUND"))
                {
                    TraceUtil.TraceWarning("Mail item not found");
                    return null;
                }
                throw;
            }
        }

        /// <summary>
        /// Sets EntryId first, so when the mail's store is null the method returns with EntryId set
        /// and StoreId unchanged. Errors are logged, not rethrown.
        /// </summary>
        protected void SetEntryAndStoreIds(RDOMail rdoMail)
        {
            try
            {
                if (rdoMail == null)
                {
                    throw new ArgumentNullException("rdoMail");
                }

                EntryId = rdoMail.EntryID;

                using (var rdoStore = new ComWrapper<RDOStore>(rdoMail.Store))
                {
                    if (rdoStore.ComObject == null)
                    {
                        TraceUtil.TraceError("In {0}: the store for this mail item is null, leave!");
                        return;
                    }
                    StoreId = rdoStore.ComObject.EntryID;
                    // Only Exchange stores supply a source key here; for other store types
                    // SourceKey keeps its prior value.
                    if (rdoStore.ComObject is RDOExchangeStore)
                    {
                        SourceKey = rdoMail.GetSourceKey();
                    }
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }
        #endregion
    }
}
