/*
 * Keeps the identifiers of one message and its store together with its received time, sorts
 * references newest first, and fetches the message again through a Redemption session.
 */
using System;
using Redemption;

namespace RenmeRa.Flashback
{
    class ExportMailReference : IComparable<ExportMailReference>
    {
        public readonly string EntryId;
        public readonly string StoreId;
        public readonly DateTime ReceivedDateTime;

        public ExportMailReference(string entryId, string storeId, DateTime receivedDateTime)
        {
            EntryId = entryId;
            StoreId = storeId;
            ReceivedDateTime = receivedDateTime;
        }

        public override string ToString()
        {
            return string.Format("{0:d} ({1} - {2})", ReceivedDateTime, EntryId, StoreId);
        }

        /// <summary>
        /// The comparison is reversed: if this mail came on the 2nd and other on the 1st, the
        /// result is negative, so newer mail sorts first.
        /// </summary>
        public int CompareTo(ExportMailReference other)
        {

            return other.ReceivedDateTime.CompareTo(ReceivedDateTime);
        }

        public RDOMail GetMail(RDOSession session)
        {
            return session.GetMessageFromID(EntryId, StoreId);
        }
    }
}
