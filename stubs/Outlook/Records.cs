// Stand-in for Outlook's MAPI data (stores, folders, messages, accounts, address entries), written from what
// RenmeRa calls through the Outlook object model and Redemption. Records hold the committed data of the in-memory
// profile; the object-model and RDO classes are views over them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook.Mapi
{
    public enum StoreKind { Default, Pst, Exchange }

    public sealed class StoreRecord
    {
        public string Id, Name, FilePath, Password;
        public StoreKind Kind;
        public bool Mounted = true;
        public FolderRecord Root, IpmRoot;
        /// <summary>Default folders by their number (OlDefaultFolders / rdoDefaultFolders).</summary>
        public readonly Dictionary<int, FolderRecord> Defaults = new Dictionary<int, FolderRecord>();
        public override string ToString() => Name;
    }

    public sealed class FolderRecord
    {
        public string Id, Name, ContainerClass;
        public StoreRecord Store;
        public FolderRecord Parent;
        public bool ReadOnly, ShowAsAddressBook;
        public readonly List<FolderRecord> Children = new List<FolderRecord>();
        public readonly List<MessageRecord> Messages = new List<MessageRecord>();
        /// <summary>Folder fields (user-defined fields of the folder): name to rdoUserPropertyType.</summary>
        public readonly Dictionary<string, int> Fields = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <summary>OlItemType numbering: 0 mail, 1 appointment, 2 contact, 3 task, 4 journal, 5 note.</summary>
        public int DefaultItemType => ItemTypeOfClass(ContainerClass);

        /// <summary>\\Store for the store's root folders, \\Store\Folder\Sub below them.</summary>
        public string Path => Parent == null || Parent.Parent == null ? "\\\\" + Store.Name : Parent.Path + "\\" + Name;

        public IEnumerable<FolderRecord> SelfAndDescendants() => new[] { this }.Concat(Children.ToList().SelectMany(c => c.SelfAndDescendants()));

        public static int ItemTypeOfClass(string containerClass)
        {
            switch (containerClass ?? "")
            {
                case "IPF.Appointment": return 1;
                case "IPF.Contact": return 2;
                case "IPF.Task": return 3;
                case "IPF.Journal": return 4;
                case "IPF.StickyNote": return 5;
                default: return 0;
            }
        }
        public override string ToString() => Path;
    }

    public sealed class UserPropertyRecord
    {
        public string Name;
        public int Type;          // rdoUserPropertyType numbering: 1 text, 5 date-time ...
        public object Value;
        public bool Printable = true;
        public long Seq;          // creation order
        public UserPropertyRecord Clone() => (UserPropertyRecord)MemberwiseClone();
    }

    public sealed class RecipientRecord
    {
        public string Name, Address;
        public int Type;          // 1 To, 2 CC, 3 BCC
    }

    public sealed class AccountRecord
    {
        public int Id;
        public string Name, SmtpAddress;
        public int AccountType;   // rdoAccountType numbering: 0 POP3, 1 IMAP, 2 HTTP, 3 Exchange, 4 MAPI ...
        public int Categories;    // rdoAccountCategories flags: 1 store, 2 mail, 4 address book
    }

    public sealed class AddressEntryRecord
    {
        public string Id, Name, Address;
    }

    /// <summary>
    /// One message as a property bag. Committed records live in their folder; views work on a copy (Clone) whose
    /// changed keys are listed in Dirty and merged into the committed record on save. User properties are kept in
    /// the bag under "U:" + name. Setting a property applies the bookkeeping Outlook does itself (FullName from the
    /// name parts, composite postal addresses, address types, bodies kept in step).
    /// </summary>
    public sealed class MessageRecord
    {
        public const string UserPrefix = "U:";
        static long _seq;

        public string Id, MessageClass;
        public FolderRecord Folder;
        public DateTime CreationTime = DateTime.Now, ReceivedTime = DateTime.Now, LastModificationTime = DateTime.Now;
        public Dictionary<string, object> Props = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public HashSet<string> Dirty = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public List<RecipientRecord> Recipients = new List<RecipientRecord>();
        public List<string> Attachments = new List<string>();

        public MessageRecord(string messageClass) { MessageClass = messageClass; }

        public MessageRecord Clone()
        {
            var c = (MessageRecord)MemberwiseClone();
            c.Props = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var kv in Props)
                c.Props[kv.Key] = kv.Value is UserPropertyRecord u ? u.Clone() : kv.Value;
            c.Dirty = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            return c;
        }

        /// <summary>Copies the keys changed in a working copy into this committed record.</summary>
        public void Merge(MessageRecord work)
        {
            foreach (var key in work.Dirty)
            {
                if (work.Props.TryGetValue(key, out var v)) Props[key] = v is UserPropertyRecord u ? u.Clone() : v;
                else Props.Remove(key);
            }
            LastModificationTime = DateTime.Now;
        }

        /// <summary>A fresh copy of the committed record that keeps the unsaved changes of an older copy.</summary>
        public static MessageRecord Refresh(MessageRecord committed, MessageRecord work)
        {
            var fresh = committed.Clone();
            foreach (var key in work.Dirty)
            {
                if (work.Props.TryGetValue(key, out var v)) fresh.Props[key] = v;
                else fresh.Props.Remove(key);
                fresh.Dirty.Add(key);
            }
            return fresh;
        }

        public string GetString(string name) => Get(name) as string;

        public object Get(string name)
        {
            if (Props.TryGetValue(name, out var v)) return v;
            var body = Props.TryGetValue("Body", out var b) ? b as string : null;
            if (name.Equals("HTMLBody", StringComparison.OrdinalIgnoreCase))
                return body == null ? null : "<html><body>" + WebUtility.HtmlEncode(body).Replace("\r\n", "\n").Replace("\n", "<br>\r\n") + "</body></html>";
            if (name.Equals("RTFBody", StringComparison.OrdinalIgnoreCase))
                return body == null ? null : @"{\rtf1\ansi\deff0 " + body.Replace("\\", "\\\\").Replace("{", "\\{").Replace("}", "\\}").Replace("\r\n", "\n").Replace("\n", "\\par\r\n") + "}";
            return null;
        }

        public void Set(string name, object value)
        {
            Raw(name, value);
            var s = value as string;
            switch (name)
            {
                case "Body": Raw("HTMLBody", null); Raw("RTFBody", null); return;
                case "HTMLBody": Raw("Body", s == null ? null : WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(s, @"<br\s*/?>|</p>", "\r\n", RegexOptions.IgnoreCase), "<[^>]*>", "")).Trim()); Raw("RTFBody", null); return;
                case "RTFBody": Raw("Body", s == null ? null : RtfToText(s)); Raw("HTMLBody", null); return;
                case "FullName":
                    var words = (s ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    Raw("FirstName", words.Length > 1 ? string.Join(" ", words.Take(words.Length - 1)) : words.FirstOrDefault());
                    Raw("MiddleName", null);
                    Raw("LastName", words.Length > 1 ? words.Last() : null);
                    return;
                case "FirstName": case "MiddleName": case "LastName":
                    Raw("FullName", Join(" ", GetString("FirstName"), GetString("MiddleName"), GetString("LastName")));
                    return;
            }
            var m = Regex.Match(name, @"^Email([123])Address$");
            if (m.Success)
            {
                Raw("Email" + m.Groups[1].Value + "AddressType", string.IsNullOrEmpty(s) ? null : s.Contains("@") ? "SMTP" : "EX");
                return;
            }
            m = Regex.Match(name, @"^(Business|Home|Other)Address(Street|City|State|PostalCode|Country|PostOfficeBox)$");
            if (m.Success)
            {
                string X(string part) => GetString(m.Groups[1].Value + "Address" + part);
                var cityLine = Join("  ", Join(", ", X("City"), X("State")), X("PostalCode"));
                Raw(m.Groups[1].Value + "Address", Join("\r\n", X("PostOfficeBox"), X("Street"), cityLine, X("Country")));
            }
        }

        void Raw(string name, object value)
        {
            if (value == null) Props.Remove(name); else Props[name] = value;
            Dirty.Add(name);
        }

        static string Join(string sep, params string[] parts)
        {
            var s = string.Join(sep, parts.Where(p => !string.IsNullOrEmpty(p)));
            return s.Length == 0 ? null : s;
        }

        /// <summary>Plain text of an RTF string: groups of destinations dropped, raw line breaks ignored, \par as line breaks, control words removed.</summary>
        public static string RtfToText(string rtf)
        {
            var text = Regex.Replace(rtf, @"\{\\\*[^{}]*\}|\{\\(fonttbl|colortbl|stylesheet)[^{}]*(\{[^{}]*\}[^{}]*)*\}", "");
            // A raw line break has no text: it only ends the control word before it, as a space does.
            text = Regex.Replace(Regex.Replace(text, @"(\\[a-zA-Z]+-?\d*) ?[\r\n]+", "$1 "), @"[\r\n]", "");
            text = Regex.Replace(text, @"\\par[d]?\b ?", "\r\n");
            text = Regex.Replace(text, @"\\'([0-9a-fA-F]{2})", h => ((char)Convert.ToInt32(h.Groups[1].Value, 16)).ToString());
            text = Regex.Replace(text, @"\\([{}\\])|\\[a-zA-Z]+-?\d* ?|[{}]", h => h.Groups[1].Success ? h.Groups[1].Value : "");
            return text.Trim('\r', '\n', ' ');
        }

        public IEnumerable<UserPropertyRecord> UserProperties =>
            Props.Values.OfType<UserPropertyRecord>().OrderBy(u => u.Seq);

        public UserPropertyRecord FindUserProperty(string name) =>
            Props.TryGetValue(UserPrefix + name, out var v) ? v as UserPropertyRecord : null;

        public UserPropertyRecord AddUserProperty(string name, int type)
        {
            var u = FindUserProperty(name);
            if (u == null)
                Props[UserPrefix + name] = u = new UserPropertyRecord { Name = name, Type = type, Seq = System.Threading.Interlocked.Increment(ref _seq) };
            else u.Type = type;
            Dirty.Add(UserPrefix + name);
            return u;
        }

        /// <summary>A rough size: the characters of every value plus a fixed header.</summary>
        public int Size => 256 + Props.Values.Sum(v => (v is UserPropertyRecord u ? u.Value : v)?.ToString().Length ?? 0) * 2;

        public override string ToString() => MessageClass + " " + (GetString("Subject") ?? GetString("FullName"));
    }
}
