// Stand-in for Redemption's messages (RDOMail, RDOContactItem, RDOAppointmentItem, user properties, recipients,
// attachments), written from what RenmeRa calls. A message view works on its own copy of the record: changes are
// invisible to others until Save, which commits the changed properties (a new item gets its entry ID then), raises
// ItemAdd for a new item and OnModified on the other open copies of the same message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Outlook.Mapi;

namespace Redemption
{
    public class RDOMailClass : RdoObject, RDOMail, IProfileListener
    {
        readonly FolderRecord _folder;
        RDOMailOnModifiedHandler _modified;

        internal RDOMailClass(MapiProfile p, MessageRecord record, FolderRecord folder) : base(p)
        {
            Work = record.Id == null ? record : record.Clone();
            _folder = folder;
        }

        /// <summary>This view's working copy of the message.</summary>
        public MessageRecord Work { get; private set; }
        protected override object Record => Work;

        protected string Get([CallerMemberName] string name = null) => Work.GetString(name);
        protected void Set(string value, [CallerMemberName] string name = null) => Work.Set(name, value);

        public string EntryID => Work.Id;
        public string MessageClass => Work.MessageClass;
        public string Subject { get => Get(); set => Set(value); }
        public string Body { get => Get(); set => Set(value); }
        public string HTMLBody { get => Get(); set => Set(value); }
        public string Categories { get => Get(); set => Set(value); }
        public string To => Get();
        public string CC => Get();
        public string SenderName => Get();
        public string SenderEmailAddress => Get();
        public DateTime ReceivedTime => Work.ReceivedTime;
        public DateTime CreationTime => Work.CreationTime;
        public RDOAddressEntry SentOnBehalfOf => new RDOAddressEntryClass(new AddressEntryRecord { Id = "", Name = SenderName, Address = SenderEmailAddress });
        public RDORecipients Recipients => new RDORecipientsClass(Work.Recipients);
        public RDOAttachments Attachments => new RDOAttachmentsClass(Work.Attachments);
        public object Parent => Folder(P, _folder);
        public RDOStore Store => Store(P, _folder.Store);
        public RDOUserProperties UserProperties => new RDOUserPropertiesClass(this);

        public void Save()
        {
            var committed = P.Commit(Work, _folder, this);
            lock (P.SyncRoot) Work = committed.Clone();
        }

        /// <summary>Deletes the saved message (raising OnMessageDeleted); an unsaved new item just goes.</summary>
        public void Delete()
        {
            if (Work.Id != null) P.DeleteMessage(Work.Id, this);
        }

        /// <summary>The user interface is not shown; the call is recorded in the profile's DisplayedItems.</summary>
        public void Display(object Modal = null, object ParentWnd = null)
        {
            lock (P.SyncRoot) P.DisplayedItems.Add(Work.Id ?? "");
        }

        /// <summary>Writes the item to a file: olVCard (6) as vCard text, olTXT (0) as plain text.</summary>
        public void SaveAs(string Path, object Type = null)
        {
            int type = IsMissing(Type) ? 0 : Convert.ToInt32(Type);
            string text;
            // Only olTXT, and olVCard for contacts, are written in this stub. Any other format
            // throws MAPI_E_NO_SUPPORT, whereas Redemption's SaveAs also writes other formats such
            // as MSG.
            if (type == (int)rdoSaveAsType.olVCard) text = VCard();
            else if (type == (int)rdoSaveAsType.olTXT) text = "Subject:\t" + Subject + "\r\n\r\n" + Body;
            else throw new COMException("Error in SaveAs: format " + type + " is not supported (MAPI_E_NO_SUPPORT)", unchecked((int)0x80040102));
            File.WriteAllText(Path, text, new UTF8Encoding(true));
        }

        protected virtual string VCard() => throw new COMException("Error in SaveAs: only contacts are written as vCards (MAPI_E_NO_SUPPORT)", unchecked((int)0x80040102));

        /// <summary>Reads an iCalendar file (olICal, 8) into the item: SUMMARY, LOCATION, DESCRIPTION, DTSTART, DTEND.</summary>
        public void Import(string Path, object Type = null)
        {
            // Only iCalendar input is accepted in this stub, and only the five listed properties
            // are read from it. Redemption's Import also reads other formats, such as MSG and EML
            // files.
            if (!IsMissing(Type) && Convert.ToInt32(Type) != (int)rdoSaveAsType.olICal)
                throw new COMException("Error in Import: format " + Type + " is not supported (MAPI_E_NO_SUPPORT)", unchecked((int)0x80040102));
            var unfolded = Regex.Replace(File.ReadAllText(Path), @"\r?\n[ \t]", "");
            foreach (Match m in Regex.Matches(unfolded, @"^(SUMMARY|LOCATION|DESCRIPTION|DTSTART|DTEND)(;[^:\r\n]*)?:(.*?)\r?$", RegexOptions.Multiline))
            {
                var value = m.Groups[3].Value.Replace("\\n", "\r\n").Replace("\\N", "\r\n").Replace("\\,", ",").Replace("\\;", ";").Replace("\\\\", "\\");
                switch (m.Groups[1].Value)
                {
                    case "SUMMARY": Work.Set("Subject", value); break;
                    case "LOCATION": Work.Set("Location", value); break;
                    case "DESCRIPTION": Work.Set("Body", value); break;
                    default:
                        var utc = value.EndsWith("Z");
                        if (DateTime.TryParseExact(value.TrimEnd('Z'), new[] { "yyyyMMdd'T'HHmmss", "yyyyMMdd" }, null, System.Globalization.DateTimeStyles.None, out var d))
                            Work.Props[m.Groups[1].Value == "DTSTART" ? "Start" : "End"] = utc ? DateTime.SpecifyKind(d, DateTimeKind.Utc).ToLocalTime() : d;
                        Work.Dirty.Add(m.Groups[1].Value == "DTSTART" ? "Start" : "End");
                        break;
                }
            }
        }

        /// <summary>Raised when another open copy of this message saves it; this copy then shows the saved data
        /// (keeping its own unsaved changes).</summary>
        public event RDOMailOnModifiedHandler OnModified
        {
            add { P.Listen(this); _modified += value; }
            remove { _modified -= value; }
        }

        void IProfileListener.OnProfileEvent(ProfileEvent e)
        {
            if (e.Kind != ProfileChange.ItemModified || e.Source == this || Work.Id == null || !string.Equals(e.EntryId, Work.Id, StringComparison.OrdinalIgnoreCase)) return;
            lock (P.SyncRoot) Work = MessageRecord.Refresh(e.Message, Work);
            _modified?.Invoke();
        }
    }

    public class RDOContactItemClass : RDOMailClass, RDOContactItem
    {
        internal RDOContactItemClass(MapiProfile p, MessageRecord record, FolderRecord folder) : base(p, record, folder) { }

        public string FullName { get => Get(); set => Set(value); }
        public string FirstName { get => Get(); set => Set(value); }
        public string MiddleName { get => Get(); set => Set(value); }
        public string LastName { get => Get(); set => Set(value); }
        public string CompanyName { get => Get(); set => Set(value); }
        public string JobTitle { get => Get(); set => Set(value); }
        public string Email1Address { get => Get(); set => Set(value); }
        public string Email2Address { get => Get(); set => Set(value); }
        public string Email3Address { get => Get(); set => Set(value); }
        public string Email1AddressType => Get();
        public string Email2AddressType => Get();
        public string Email3AddressType => Get();
        public string WebPage { get => Get(); set => Set(value); }
        public string PersonalHomePage { get => Get(); set => Set(value); }
        public string BusinessHomePage { get => Get(); set => Set(value); }
        public string RTFBody { get => Get(); set => Set(value); }
        public string BusinessAddress { get => Get(); set => Set(value); }
        public string BusinessAddressStreet { get => Get(); set => Set(value); }
        public string BusinessAddressCity { get => Get(); set => Set(value); }
        public string BusinessAddressPostalCode { get => Get(); set => Set(value); }
        public string BusinessAddressState { get => Get(); set => Set(value); }
        public string BusinessAddressCountry { get => Get(); set => Set(value); }
        public string BusinessAddressPostOfficeBox { get => Get(); set => Set(value); }
        public string HomeAddress { get => Get(); set => Set(value); }
        public string HomeAddressStreet { get => Get(); set => Set(value); }
        public string HomeAddressCity { get => Get(); set => Set(value); }
        public string HomeAddressPostalCode { get => Get(); set => Set(value); }
        public string HomeAddressState { get => Get(); set => Set(value); }
        public string HomeAddressCountry { get => Get(); set => Set(value); }
        public string HomeAddressPostOfficeBox { get => Get(); set => Set(value); }
        public string OtherAddress { get => Get(); set => Set(value); }
        public string OtherAddressStreet { get => Get(); set => Set(value); }
        public string OtherAddressCity { get => Get(); set => Set(value); }
        public string OtherAddressPostalCode { get => Get(); set => Set(value); }
        public string OtherAddressState { get => Get(); set => Set(value); }
        public string OtherAddressCountry { get => Get(); set => Set(value); }
        public string OtherAddressPostOfficeBox { get => Get(); set => Set(value); }
        public string PrimaryTelephoneNumber { get => Get(); set => Set(value); }
        public string HomeTelephoneNumber { get => Get(); set => Set(value); }
        public string Home2TelephoneNumber { get => Get(); set => Set(value); }
        public string HomeFaxNumber { get => Get(); set => Set(value); }
        public string BusinessTelephoneNumber { get => Get(); set => Set(value); }
        public string Business2TelephoneNumber { get => Get(); set => Set(value); }
        public string BusinessFaxNumber { get => Get(); set => Set(value); }
        public string MobileTelephoneNumber { get => Get(); set => Set(value); }
        public string OtherTelephoneNumber { get => Get(); set => Set(value); }
        public string OtherFaxNumber { get => Get(); set => Set(value); }
        public string RadioTelephoneNumber { get => Get(); set => Set(value); }
        public string TelexNumber { get => Get(); set => Set(value); }
        public string TTYTDDTelephoneNumber { get => Get(); set => Set(value); }
        public string CallbackTelephoneNumber { get => Get(); set => Set(value); }
        public string CompanyMainTelephoneNumber { get => Get(); set => Set(value); }
        public string CarTelephoneNumber { get => Get(); set => Set(value); }
        public string AssistantTelephoneNumber { get => Get(); set => Set(value); }
        public string PagerNumber { get => Get(); set => Set(value); }

        static readonly string[][] Phones =
        {
            new[] { "PrimaryTelephoneNumber", "PREF" }, new[] { "BusinessTelephoneNumber", "WORK,VOICE" }, new[] { "Business2TelephoneNumber", "WORK,VOICE" },
            new[] { "BusinessFaxNumber", "WORK,FAX" }, new[] { "CompanyMainTelephoneNumber", "WORK,PREF" }, new[] { "HomeTelephoneNumber", "HOME,VOICE" },
            new[] { "Home2TelephoneNumber", "HOME,VOICE" }, new[] { "HomeFaxNumber", "HOME,FAX" }, new[] { "MobileTelephoneNumber", "CELL,VOICE" },
            new[] { "OtherTelephoneNumber", "VOICE" }, new[] { "OtherFaxNumber", "FAX" }, new[] { "PagerNumber", "PAGER" },
            new[] { "CarTelephoneNumber", "CAR,VOICE" }, new[] { "RadioTelephoneNumber", "VOICE" }, new[] { "TelexNumber", "MSG" },
            new[] { "TTYTDDTelephoneNumber", "MSG" }, new[] { "CallbackTelephoneNumber", "VOICE" }, new[] { "AssistantTelephoneNumber", "VOICE" },
        };

        /// <summary>The contact as vCard 3.0 text: N, FN, ORG, TITLE, EMAIL x3, TEL, ADR x3, URL, NOTE.</summary>
        protected override string VCard()
        {
            var sb = new StringBuilder("BEGIN:VCARD\r\nVERSION:3.0\r\n");
            void Line(string name, params string[] values)
            {
                if (values.All(string.IsNullOrEmpty)) return;
                var text = name + ":" + string.Join(";", values.Select(v => (v ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n")));
                for (int i = 0; i < text.Length; i += 75) sb.Append(i == 0 ? "" : " ").Append(text.Substring(i, Math.Min(75, text.Length - i))).Append("\r\n");
            }
            Line("N", LastName, FirstName, MiddleName, "", "");
            Line("FN", FullName);
            Line("ORG", CompanyName);
            Line("TITLE", JobTitle);
            foreach (var n in new[] { 1, 2, 3 }) Line("EMAIL;TYPE=INTERNET" + (n == 1 ? ",PREF" : ""), Get("Email" + n + "Address"));
            foreach (var p in Phones) Line("TEL;TYPE=" + p[1], Get(p[0]));
            foreach (var a in new[] { "Business|WORK", "Home|HOME", "Other|POSTAL" }.Select(x => x.Split('|')))
                Line("ADR;TYPE=" + a[1], Get(a[0] + "AddressPostOfficeBox"), "", Get(a[0] + "AddressStreet"), Get(a[0] + "AddressCity"),
                     Get(a[0] + "AddressState"), Get(a[0] + "AddressPostalCode"), Get(a[0] + "AddressCountry"));
            Line("URL;TYPE=WORK", BusinessHomePage ?? WebPage);
            Line("URL;TYPE=HOME", PersonalHomePage);
            Line("NOTE", Body);
            return sb.Append("END:VCARD\r\n").ToString();
        }
    }

    public class RDOAppointmentItemClass : RDOMailClass, RDOAppointmentItem
    {
        internal RDOAppointmentItemClass(MapiProfile p, MessageRecord record, FolderRecord folder) : base(p, record, folder) { }
        public string Location { get => Get(); set => Set(value); }
        public DateTime Start { get => Work.Get("Start") as DateTime? ?? DateTime.MinValue; set => Work.Set("Start", value); }
        public DateTime End { get => Work.Get("End") as DateTime? ?? DateTime.MinValue; set => Work.Set("End", value); }
    }

    #region User properties

    /// <summary>The user properties of a message view, in creation order; changes wait for the message's Save.</summary>
    public class RDOUserPropertiesClass : RdoList<RDOUserProperty>, RDOUserProperties
    {
        readonly RDOMailClass _mail;
        internal RDOUserPropertiesClass(RDOMailClass mail) { _mail = mail; }
        protected override List<RDOUserProperty> Snapshot() => _mail.Work.UserProperties.Select(u => (RDOUserProperty)new RDOUserPropertyClass(_mail, u.Name)).ToList();
        protected override string NameOf(RDOUserProperty item) => item.Name;

        public RDOUserProperty Find(string Name, object Custom = null) => _mail.Work.FindUserProperty(Name) == null ? null : new RDOUserPropertyClass(_mail, Name);

        /// <summary>Adds (or retypes) a property; AddToFolderFields also adds it to the folder's fields.</summary>
        public RDOUserProperty Add(string Name, rdoUserPropertyType Type, object AddToFolderFields = null, object DisplayFormat = null)
        {
            _mail.Work.AddUserProperty(Name, (int)Type);
            if (!RdoObject.IsMissing(AddToFolderFields) && Convert.ToBoolean(AddToFolderFields) && _mail.Parent is RDOFolder2 folder)
                folder.FolderFields.Add(Name, Type);
            return new RDOUserPropertyClass(_mail, Name);
        }
    }

    public class RDOUserPropertyClass : RDOUserProperty
    {
        readonly RDOMailClass _mail;
        internal RDOUserPropertyClass(RDOMailClass mail, string name) { _mail = mail; Name = name; }
        public string Name { get; }
        UserPropertyRecord R => _mail.Work.FindUserProperty(Name) ?? throw MapiProfile.NotFound("UserProperty " + Name);
        void Changed() => _mail.Work.Dirty.Add(MessageRecord.UserPrefix + Name);

        public rdoUserPropertyType Type => (rdoUserPropertyType)R.Type;
        public bool Printable { get => R.Printable; set { R.Printable = value; Changed(); } }

        /// <summary>The value, kept as a string for olText and a DateTime for olDateTime.</summary>
        public dynamic Value
        {
            get { return R.Value; }
            set
            {
                var r = R;
                r.Value = value == null ? null : r.Type == (int)rdoUserPropertyType.olText ? Convert.ToString(value)
                        : r.Type == (int)rdoUserPropertyType.olDateTime ? Convert.ToDateTime(value) : (object)value;
                Changed();
            }
        }
    }

    #endregion

    #region Recipients and attachments

    public class RDORecipientsClass : RdoList<RDORecipient>, RDORecipients
    {
        readonly List<RecipientRecord> _list;
        internal RDORecipientsClass(List<RecipientRecord> list) { _list = list; }
        protected override List<RDORecipient> Snapshot() => _list.Select(r => (RDORecipient)new RDORecipientClass(r)).ToList();
        protected override string NameOf(RDORecipient item) => item.Name;
    }

    public class RDORecipientClass : RDORecipient
    {
        readonly RecipientRecord _r;
        internal RDORecipientClass(RecipientRecord r) { _r = r; }
        public string Name => _r.Name;
        public string Address => _r.Address;
        public int Type => _r.Type;
        public RDOAddressEntry AddressEntry => new RDOAddressEntryClass(new AddressEntryRecord { Id = "", Name = _r.Name, Address = _r.Address });
    }

    public class RDOAttachmentsClass : RdoList<RDOAttachment>, RDOAttachments
    {
        readonly List<string> _list;
        internal RDOAttachmentsClass(List<string> list) { _list = list; }
        protected override List<RDOAttachment> Snapshot() => _list.Select(f => (RDOAttachment)new RDOAttachmentClass(f)).ToList();
        protected override string NameOf(RDOAttachment item) => item.FileName;
    }

    public class RDOAttachmentClass : RDOAttachment
    {
        internal RDOAttachmentClass(string fileName) { FileName = fileName; }
        public string FileName { get; }
        /// <summary>
        /// In this stub the display name is always the file name. In Redemption, an attachment's
        /// display name is a separate property and can differ from its file name.
        /// </summary>
        public string DisplayName => FileName;
    }

    #endregion
}
