using System;

namespace RenmeRa.Engine
{
    /// <summary>
    /// Serializable reference to an Outlook item by its entry and store IDs. Two references are
    /// equal when they name the same item: same EntryId and StoreId (MAPI IDs are hex strings,
    /// compared without case).
    /// </summary>
    [Serializable]
    public abstract class OutlookItemReference : TalsatoObject
    {
        protected OutlookItemReference()
        {
        }

        public string EntryId { get; protected set; }

        public string StoreId { get; protected set; }

        public override bool Equals(object obj)
        {
            var other = obj as OutlookItemReference;
            return other != null
                   && string.Equals(EntryId, other.EntryId, StringComparison.OrdinalIgnoreCase)
                   && string.Equals(StoreId, other.StoreId, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((EntryId == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(EntryId)) * 397)
                       ^ (StoreId == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(StoreId));
            }
        }

        public override string ToString()
        {
            return string.Format("{0}[EntryId={1}, StoreId={2}]", GetType().Name, EntryId, StoreId);
        }
    }
}
