/*
 * Stores a contact's entry and store ids, inherited from the mail reference, so the contact can be
 * found again in a later RDOSession; LogEvent keeps one to reopen the edited contact.
 */
using System;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Extensions;
using Redemption;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace RenmeRa.Engine
{
    /// <summary>
    /// A persistent reference to a contact item, based on its entry and store ids
    /// </summary>
    [Serializable]
    public class RdoContactItemPersistentReference : RdoMailPersistentReference
    {
        /// <summary>
        /// Passes the contact as an RDOMail because the base reference works on mail items; an
        /// object that is not one arrives as null.
        /// </summary>
        public RdoContactItemPersistentReference(RDOContactItem rdoContactItem)
            : base(rdoContactItem as RDOMail)
        {
        }

        public RdoContactItemPersistentReference(Outlook.ContactItem contactItem, RDOSession rdoSession)
        {
            if (contactItem == null)
            {
                throw new ArgumentNullException("contactItem");
            }

            // Resolves the Outlook item to its RDO counterpart by entry id and store id; if none
            // is found, only a warning is traced and no ids are set.
            using (ComWrapper<RDOContactItem> rdoContactItem = new ComWrapper<RDOContactItem>(rdoSession.GetRdoContactItemFromId(contactItem.EntryID, contactItem.GetStoreId())))
            {
                if (rdoContactItem.ComObject != null)
                {
                    SetEntryAndStoreIds(rdoContactItem.ComObject);
                }
                else
                {
                    TraceUtil.TraceWarning("Cannot build a persistent reference over Outlook contact '{0}' because the RDO contact item cannot be found", contactItem.FullName);
                }
            }
        }

        public RDOContactItem GetContactItem(RDOSession rdoSession)
        {
            RDOContactItem rdoContactItem = null;
            try
            {
                // Any lookup failure is logged and yields null, so callers must handle a null
                // contact.
                rdoContactItem = rdoSession.GetRdoContactItemFromId(EntryId, StoreId);
            }
            catch (Exception exc)
            {
                AddinModule.CurrentInstance.LogActivityException(exc);
            }
            return rdoContactItem;
        }

        protected void SetEntryAndStoreIds(RDOContactItem rdoContactItem)
        {
            try
            {
                // A failure here is logged rather than thrown, so the calling constructor still
                // completes.
                base.SetEntryAndStoreIds(rdoContactItem as RDOMail);
            }
            catch (Exception exc)
            {
                AddinModule.CurrentInstance.LogActivityException(exc);
            }
        }
    }
}
