/*
 * Blocking queue of mail items waiting for analysis. Its helpers wrap RDOMail objects into input
 * items and flag a queued item as dropped by store ID plus either source key or entry ID. Every
 * helper logs exceptions instead of passing them to the caller.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using RenmeRa.AddinHelperObjects;
using RenmeRa.CoreUtil.Trace;
using Redemption;

namespace RenmeRa.Engine.MailAnalysis
{
    [Serializable]
    internal class MailAnalysisQueue:BlockingCollection<MailAnalysisInputItem>
    {
        public void Add(RDOMail mailItem, int count = 0)
        {
            try
            {
                // A null mail is rejected, logged and not queued, and the caller receives no
                // error.
                if (mailItem == null) throw new ArgumentNullException("mailItem");
                Add(new MailAnalysisInputItem(mailItem, count));
            }
            catch (Exception e)
            {
                AddinModule.CurrentInstance.LogActivityException(e);
            }
        }

        public void AddRange(IEnumerable<MailAnalysisInputItem> items)
        {
            try
            {
                // Items are added one at a time. If one fails, the items before it stay queued and
                // the rest are skipped.
                foreach(var item in items)
                    Add(item);
            }
            catch (Exception e)
            {
                AddinModule.CurrentInstance.LogActivityException(e);
            }
        }

        public void DropItemWithSourceKey(string storeId, string sourceKey)
        {
            try
            {
                // Only the first match is flagged. It stays in the collection with Dropped set
                // instead of being removed.
                foreach(var item in this.Where(item=> storeId==item.StoreId && sourceKey==item.SourceKey))
                {
                    item.Dropped = true;
                   TraceUtil.TraceInformation("Droping item in analyzer input queue: {0}", item);
                    break;
                }
            }
            catch (Exception e)
            {
                AddinModule.CurrentInstance.LogActivityException(e);
            }
        }

        public void DropItemWithEntryId(string storeId, string entryId)
        {
            try
            {
                // Same rule as DropItemWithSourceKey, but matching on entry ID.
                foreach (var item in this.Where(item => storeId == item.StoreId && entryId == item.EntryId))
                {
                    item.Dropped = true;
                    TraceUtil.TraceInformation("Droping item in analyzer input queue: {0}", item);
                    break;
                }
            }
            catch (Exception e)
            {
                AddinModule.CurrentInstance.LogActivityException(e);
            }
        }        
    }    
}
