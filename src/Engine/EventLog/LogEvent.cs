/*
 * Records one add-in action on a contact found in a mail. A creation or edition event holds the
 * contact's vCard and its changed properties. An ambiguity event holds an Ambiguity built from
 * several candidate contacts. The mail and contact are kept as persistent references and reopened
 * through an RDOSession when needed, so the event outlives the COM objects. TypeImage, DetailText
 * and ContactName switch on the event type, and ApplyProperties writes the stored properties back
 * to the contact and saves it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Extensions;
using RenmeRa.Properties;
using Redemption;
using Thought.vCards;

namespace RenmeRa.Engine.EventLog
{
    /// <summary>
    /// Serializable, so every field type here, including the persistent references and Ambiguity,
    /// must be serializable for the event to be serialized.
    /// </summary>
    [Serializable]
    internal class LogEvent : TalsatoObject
    {
        private readonly DateTime _timeStamp;
        private readonly CynevanLogEventType _eventType;
        private readonly string _contactName;
        private readonly string _senderAddress;
        private readonly string _sourceVcardString;
        /// <summary>
        /// Not readonly because the Properties setter can replace it; the two ambiguity
        /// constructors leave it null.
        /// </summary>
        private LogEventPropertyCollection _properties;
        /// <summary>
        /// Set only by the ambiguity constructors; null for creation and edition events.
        /// </summary>
        private readonly Ambiguity _ambiguity;
        private readonly string _caltadexMailId;
        private readonly RdoMailPersistentReference _rdoMailpersistentReference;
        /// <summary>
        /// Null for ambiguity events, which makes GetContactItem return null and ApplyProperties do
        /// nothing.
        /// </summary>
        private readonly RdoContactItemPersistentReference _rdoContactItemPersistentReference;
        public string SignatureSnippet { get; private set; }

        /// <summary>
        /// Builds a creation or edition event from live COM objects. It reads the mail id, the real
        /// sender SMTP address, the full name and a vCard string of the contact at once, so later
        /// edits to the contact do not change what is stored here.
        /// </summary>
        public LogEvent(CynevanLogEventType aType, RDOMail rdoMail, RDOContactItem rdoContact, IEnumerable<LogEventProperty> someProperties, string signatureSnippet)
        {
            this._ambiguity = null;

            // Local time; DetailText formats this value.
            this._timeStamp = DateTime.Now;
            this._eventType = aType;
            this.SignatureSnippet = signatureSnippet;
            this._rdoMailpersistentReference = new RdoMailPersistentReference(rdoMail);
            _rdoContactItemPersistentReference = new RdoContactItemPersistentReference(rdoContact);
            this._caltadexMailId = rdoMail.GetCaltadexMailId();
            this._senderAddress = rdoMail.GetRealSenderSmtpEmailAddress();
            
            this._contactName = rdoContact.FullName;

            this._sourceVcardString = rdoContact.ToVcardString();

            this._properties = new LogEventPropertyCollection(someProperties);
        }

        /// <summary>
        /// Builds an ambiguity event from live objects, where flashback only picks between the two
        /// ambiguity types. The sender address, contact name and source vCard stay null.
        /// </summary>
        public LogEvent(RDOMail rdoMail, IEnumerable<RDOContactItem> ambiguousRdoContacts, vCard aVcard, string signatureSnippet, bool flashback = false)
        {
            this._timeStamp = DateTime.Now;
            this._eventType = flashback ? CynevanLogEventType.CynevanFlashbackAmbiguity : CynevanLogEventType.CynevanAmbiguity;
            this.SignatureSnippet = signatureSnippet;
            this._rdoMailpersistentReference = new RdoMailPersistentReference(rdoMail);
            this._rdoContactItemPersistentReference = null;
            this._caltadexMailId = rdoMail.GetCaltadexMailId();
            this._ambiguity = new Ambiguity(aVcard, ambiguousRdoContacts, rdoMail);
        }

        /// <summary>
        /// Same as the previous constructor but starting from persistent references, so the mail
        /// must be reopened through session just to read its id.
        /// </summary>
        public LogEvent(RDOSession session, RdoMailPersistentReference mailReference, IEnumerable<RdoContactItemPersistentReference> ambiguousContactReferences, vCard aVcard, string signatureSnippet, bool flashback = false)
        {
            this._timeStamp = DateTime.Now;
            this._eventType = flashback ? CynevanLogEventType.CynevanFlashbackAmbiguity : CynevanLogEventType.CynevanAmbiguity;
            this.SignatureSnippet = signatureSnippet;
            this._rdoMailpersistentReference = mailReference;
            this._rdoContactItemPersistentReference = null;
            try
            {
                using (ComWrapper<RDOMail> rdoMail = new ComWrapper<RDOMail>(mailReference.GetMailItem(session)))
                {
                    this._caltadexMailId = rdoMail.ComObject.GetCaltadexMailId();
                }
            }
            catch (Exception exception)
            {
                // A mail that cannot be reopened does not stop the event from being built: the
                // warning is traced and the id becomes empty rather than null, so ToString prints
                // an empty id instead of "<unknown>".
                TraceUtil.TraceWarning(exception);
                this._caltadexMailId = string.Empty;
            }
            this._ambiguity = new Ambiguity(aVcard, ambiguousContactReferences, mailReference, session);
        }

        /// <summary>
        /// Requires _properties to be non-null, which holds after the first constructor or after
        /// the Properties setter has been used.
        /// </summary>
        public void Add(LogEventProperty property)
        {
            this._properties.Add(property);
        }

        /// <summary>
        /// Opens the mail through rdoSession on each call, or returns null when no mail reference
        /// is held.
        /// </summary>
        public RDOMail GetMailItem(RDOSession rdoSession)
        {
            return this._rdoMailpersistentReference != null ? this._rdoMailpersistentReference.GetMailItem(rdoSession) : null;
        }

        /// <summary>
        /// This method returns the modified and enriched contact item, as it exists after add-in processing
        /// </summary>
        /// <param name="rdoSession"></param>
        /// <returns></returns>
        public RDOContactItem GetContactItem(RDOSession rdoSession)
        {
            return this._rdoContactItemPersistentReference != null ? this._rdoContactItemPersistentReference.GetContactItem(rdoSession) : null;
        }

        public DateTime TimeStamp
        {
            get
            {
                return _timeStamp;
            }
        }

        public CynevanLogEventType Type { get { return this._eventType; } }

        /// <summary>
        /// Any type outside the six listed cases yields null.
        /// </summary>
        public Bitmap TypeImage
        {
            get
            {
                Bitmap bitmap = null;

                switch (this.Type)
                {
                    case CynevanLogEventType.CynevanContactCreation:
                        bitmap = Resources.IconNew16x16;
                        break;
                    case CynevanLogEventType.CynevanContactEdition:
                        bitmap = Resources.IconEdit16x16;
                        break;
                    case CynevanLogEventType.CynevanAmbiguity:
                        bitmap = Resources.IconAttention16x16;
                        break;
                    case CynevanLogEventType.CynevanFlashbackCreation:
                        bitmap = Resources.iko_16_px_flashback_add;
                        break;
                    case CynevanLogEventType.CynevanFlashbackEdition:
                        bitmap = Resources.iko_16_px_flashback_pen;
                        break;
                    case CynevanLogEventType.CynevanFlashbackAmbiguity:
                        bitmap = Resources.iko_16_px_flashback_attention;
                        break;
                }

                return bitmap;
            }
        }

        public string SenderAddress { get { return this._senderAddress; } }

        public string SourceVCardString { get { return this._sourceVcardString; } }

        /// <summary>
        /// Parses SourceVCardString again on every get; a null or empty string gives null, as it
        /// does for ambiguity events.
        /// </summary>
        public vCard VCard
        {
            get
            {
                return !String.IsNullOrEmpty(this.SourceVCardString) ? this.SourceVCardString.ToVCard() : null;
            }
        }

        public List<string> AddressesInVCard
        {
            get
            {
                // Needs a non-null VCard, so it is meaningful only for events built by the first
                // constructor.
                return VCard.EmailAddresses.Select(address => address.Address).ToList();
            }
        }

        public bool IsAmbiguity { get { return Type == CynevanLogEventType.CynevanAmbiguity || Type == CynevanLogEventType.CynevanFlashbackAmbiguity; } }

        public Ambiguity Ambiguity { get { return this._ambiguity; } }

        public string ContactName
        {
            // For ambiguity events this joins the candidate names, so two contacts "A" and "B"
            // give "A, B"; otherwise it returns the stored full name.
            get { return Type == CynevanLogEventType.CynevanAmbiguity || Type == CynevanLogEventType.CynevanFlashbackAmbiguity ? String.Join(", ", this.Ambiguity.ContactNames) : _contactName; }

        }

        public LogEventPropertyCollection Properties { get { return this._properties; } set { this._properties = value; } }

        /// <summary>
        /// Reopens the contact, applies each stored property in order, then saves. When the event
        /// has no contact reference or the lookup fails, nothing is applied or saved.
        /// </summary>
        public void ApplyProperties(RDOSession rdoSession)
        {
            using (ComWrapper<RDOContactItem> rdoContactItem = new ComWrapper<RDOContactItem>(GetContactItem(rdoSession)))
            {
                RDOContactItem item = rdoContactItem.ComObject;

                if (item != null)
                {
                    foreach (LogEventProperty property in this._properties)
                    {
                        property.Apply(item);
                    }

                    // One Save after the loop, so the contact is written once with every change.
                    item.Save();
                }
            }
        }

        public string DetailText
        {
            get
            {
                switch (this.Type)
                {
                    case CynevanLogEventType.CynevanContactCreation:
                        return string.Format(Resources.CONTACT_CREATED_ON_FMT, this._timeStamp);
                    case CynevanLogEventType.CynevanContactEdition:
                        return string.Format(Resources.CONTACT_EDITED_ON_FMT, this._timeStamp);
                    // Ambiguity events get no detail text.
                    default:
                        return string.Empty;
                }
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Uses _contactName rather than ContactName, so ambiguity events print no contact
            // name; appending null to a StringBuilder adds nothing.
            sb.Append("In mail ").Append(_caltadexMailId ?? "<unknown>").Append(" ").Append(this.DetailText).Append(": ").Append(_contactName).AppendLine();

            // Guards ambiguity events, whose property collection stays null unless the setter
            // assigned one.
            if (this._properties != null)
            {
                foreach (LogEventProperty property in this._properties)
                {
                    sb.Append("\t").Append(property).AppendLine();
                }
            }

            return sb.ToString();
        }
    }
}
