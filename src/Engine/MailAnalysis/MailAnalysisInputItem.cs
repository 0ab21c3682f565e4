/*
 * Wraps a stored mail reference as an input item for mail analysis, adding a retry counter, a
 * creation time and a dropped flag. Both constructors build the base reference first and then
 * stamp the current local time, so an item's age counts from its creation, not from the mail's.
 */
using System;
using Redemption;

namespace RenmeRa.Engine.MailAnalysis
{
    [Serializable]
    public class MailAnalysisInputItem : RdoMailPersistentReference
    {
        #region Properties

        /// <summary>
        /// Starts at the constructor's nbRetries argument (default 0) and goes up by one on each
        /// IncrementRetries call.
        /// </summary>
        public int Retries { get; set; }

        /// <summary>
        /// Read once from DateTime.Now in the constructor; the private setter keeps it fixed after
        /// that.
        /// </summary>
        public DateTime CreationTimeStamp { get; private set; }

        public bool Dropped { get; set; }

        #endregion

        #region Constructeurs

        /// <summary>
        /// The base copy constructor takes EntryId and StoreId from the model but not SourceKey, so
        /// SourceKey stays null on items built this way.
        /// </summary>
        public MailAnalysisInputItem(RdoMailPersistentReference mailPersistentReference, int nbRetries = 0) : base(mailPersistentReference)
        {
            try
            {
                CreationTimeStamp = DateTime.Now;
                Retries = nbRetries;
                Dropped = false;
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        public MailAnalysisInputItem(RDOMail rdoMail, int nbRetries = 0) : base(rdoMail)
        {
            try
            {
                CreationTimeStamp = DateTime.Now;
                Retries = nbRetries;
                Dropped = false;
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        #endregion

        public void IncrementRetries()
        {
            try
            {
                Retries++;
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }
    }
}
