// Stand-in for Redemption's session side (RDOSession, stores, accounts, address book, MAPIUtils, RedemptionLoader),
// written from what RenmeRa calls. Every RDO object is a view over the in-memory MAPI profile of the Outlook
// stand-in (Microsoft.Office.Interop.Outlook.Mapi.MapiProfile), reached through MAPIOBJECT or Logon; IDs are the
// profile's, so they are the same in every session, on every thread and on the Outlook side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook.Mapi;

namespace Redemption
{
    public static class RedemptionLoader
    {
        public static string DllLocation32Bit { get; set; }
        public static string DllLocation64Bit { get; set; }
        public static RDOSession new_RDOSession() => new RDOSessionClass();
        public static MAPIUtils new_MAPIUtils() => new MAPIUtilsClass();
    }

    public class MAPIUtilsClass : MAPIUtils
    {
        /// <summary>Uppercase hex of a binary value (byte[] or an array of boxed bytes); a string is returned as it is.</summary>
        public string HrArrayToString(object Value)
        {
            if (Value is string s) return s;
            var bytes = Value as IEnumerable;
            if (bytes == null) return "";
            var sb = new StringBuilder();
            foreach (var b in bytes) sb.Append(Convert.ToByte(b).ToString("X2"));
            return sb.ToString();
        }
    }

    /// <summary>Base of the RDO views: the profile they show, and the Fields indexer over their record.</summary>
    public abstract class RdoObject
    {
        protected RdoObject(MapiProfile profile) { P = profile; }
        protected readonly MapiProfile P;
        protected abstract object Record { get; }

        internal static bool IsMissing(object o) => o == null || o is Missing;
        internal static string Str(object o) => IsMissing(o) ? null : o.ToString();

        /// <summary>Fields[tag]: an int tag, or a "http://schemas.microsoft.com/mapi/proptag/0x...." string, or a property name.
        /// Binary values come as an array of boxed bytes.</summary>
        [System.Runtime.CompilerServices.IndexerName("Fields")]
        public dynamic this[object PropTag]
        {
            get
            {
                var tag = Tag(PropTag);
                var v = tag.HasValue ? P.ReadTag(Record, tag.Value) : (Record as MessageRecord)?.Get(PropTag.ToString());
                return v is byte[] b ? b.Cast<object>().ToArray() : v;
            }
            set
            {
                // In this stub, writing a field works only on a message view; on a folder or store
                // view it throws MAPI_E_NO_ACCESS. Redemption lets Fields be set on folders and
                // stores too.
                var m = Record as MessageRecord ?? throw new COMException("Error in Fields: MAPI_E_NO_ACCESS", unchecked((int)0x80070005));
                var tag = Tag(PropTag);
                m.Set(tag.HasValue ? "tag:" + tag.Value.ToString("X8") : PropTag.ToString(), value);
            }
        }

        internal static int? Tag(object t)
        {
            if (t is int || t is long || t is uint) return unchecked((int)Convert.ToInt64(t));
            var s = t?.ToString().Trim('"', ' ') ?? "";
            int i = s.LastIndexOf("0x", StringComparison.OrdinalIgnoreCase);
            if (i >= 0 && s.Length - i == 10) return unchecked((int)Convert.ToUInt32(s.Substring(i + 2), 16));
            return null;
        }

        internal static RDOFolder Folder(MapiProfile p, FolderRecord f) => f == null ? null : new RDOFolderClass(p, f);

        internal static RDOStore Store(MapiProfile p, StoreRecord s) =>
            s.Kind == StoreKind.Pst ? new RDOPstStoreClass(p, s) : s.Kind == StoreKind.Exchange ? new RDOExchangeStoreClass(p, s) : new RDOStoreClass(p, s);

        /// <summary>A view of a committed message (or of a new one, for Items.Add), chosen by message class.</summary>
        internal static RDOMailClass Message(MapiProfile p, MessageRecord m, FolderRecord folder)
        {
            if (m.MessageClass.StartsWith("IPM.Contact", StringComparison.OrdinalIgnoreCase)) return new RDOContactItemClass(p, m, folder);
            if (m.MessageClass.StartsWith("IPM.Appointment", StringComparison.OrdinalIgnoreCase)) return new RDOAppointmentItemClass(p, m, folder);
            return new RDOMailClass(p, m, folder);
        }
    }

    /// <summary>A 1-based collection view; the list is read afresh on every call. A string index matches names.</summary>
    public abstract class RdoList<T> : IEnumerable where T : class
    {
        protected abstract List<T> Snapshot();
        protected virtual string NameOf(T item) => null;
        public int Count => Snapshot().Count;
        public T this[object Index]
        {
            get
            {
                var list = Snapshot();
                if (Index is string name) return list.FirstOrDefault(x => string.Equals(NameOf(x), name, StringComparison.OrdinalIgnoreCase)) ?? throw MapiProfile.NotFound(GetType().Name + ".Item");
                int i = Convert.ToInt32(Index);
                return i >= 1 && i <= list.Count ? list[i - 1] : throw MapiProfile.NotFound(GetType().Name + ".Item(" + i + ")");
            }
        }
        public IEnumerator GetEnumerator() => Snapshot().GetEnumerator();
    }

    public class RDOSessionClass : RDOSession, IProfileListener
    {
        MapiProfile _p;
        RDOSessionOnOfflineStateChangeHandler _offlineChange;

        /// <summary>The profile this session is attached to (null before Logon / MAPIOBJECT and after Logoff).</summary>
        public MapiProfile Profile => _p;
        MapiProfile P => _p ?? throw new COMException("Error: the RDO session is not logged on (MAPI_E_NOT_INITIALIZED)", unchecked((int)0x80040605));

        /// <summary>The MAPI session: a profile, or an Outlook NameSpace (whose profile is taken). null detaches.</summary>
        public object MAPIOBJECT
        {
            get { return _p; }
            set { Attach(value is NameSpace ns ? ns.MAPIOBJECT as MapiProfile : value as MapiProfile); }
        }

        void Attach(MapiProfile p)
        {
            _p = p;
            p?.Listen(this);
        }

        public bool ConnectIgnoreNoPF { get; set; }
        public bool ConnectEncryptData { get; set; }
        public bool MAPITimeoutShort { get; set; }

        public void Logon(object ProfileName = null, object Password = null, object ShowDialog = null, object NewSession = null, object ParentWindowHandle = null, object NoMailbox = null)
        {
            var name = Str(ProfileName);
            // Password, ShowDialog, NewSession, ParentWindowHandle and NoMailbox are ignored in
            // this stub. No profile dialog is ever shown, and an unknown profile name throws.
            // Redemption shows the profile picker when ShowDialog is true.
            Attach(MapiProfile.Find(string.IsNullOrEmpty(name) ? null : name) ?? throw MapiProfile.NotFound("Logon (profile " + name + ")"));
        }

        static string Str(object o) => RdoObject.Str(o);

        public void Logoff() { _p = null; }
        public bool LoggedOn => _p != null;
        public bool Offline => P.Offline;
        public rdoExchangeConnectionMode ExchangeConnectionMode => (rdoExchangeConnectionMode)P.ExchangeConnectionMode;
        public RDOStores Stores => new RDOStoresClass(P);
        public RDOAccounts Accounts => new RDOAccountsClass(P);
        public RDOAddressBook AddressBook => new RDOAddressBookClass(P);
        public RDOAddressEntry CurrentUser => new RDOAddressEntryClass(P.Snapshot(P.AddressEntries).First());

        public RDOFolder GetDefaultFolder(rdoDefaultFolders FolderType) => RdoObject.Folder(P, P.DefaultFolder(null, (int)FolderType));
        public RDOFolder GetFolderFromPath(string FolderPath) => RdoObject.Folder(P, P.FindFolderByPath(FolderPath));
        /// <summary>
        /// EntryIDStore and Flags are ignored in this stub. The folder is looked up by its ID
        /// across the whole profile rather than opened through the given store.
        /// </summary>
        public RDOFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore = null, object Flags = null) => RdoObject.Folder(P, P.FindFolder(EntryIDFolder));
        public RDOMail GetMessageFromID(string EntryIDMessage, object EntryIDStore = null, object Flags = null)
        {
            var m = P.FindMessage(EntryIDMessage);
            lock (P.SyncRoot) return RdoObject.Message(P, m, m.Folder);
        }
        public RDOStore GetStoreFromID(string EntryIDStore, object Flags = null) => RdoObject.Store(P, P.FindStore(EntryIDStore));
        public RDOAddressEntry GetAddressEntryFromID(string EntryID, object Flags = null) =>
            RDOAddressListClass.AllEntries(P).FirstOrDefault(e => string.Equals(e.Id, EntryID, StringComparison.OrdinalIgnoreCase)) is AddressEntryRecord r
                ? new RDOAddressEntryClass(r) : throw MapiProfile.NotFound("GetAddressEntryFromID");
        /// <summary>
        /// In this stub the two ID strings are compared case-insensitively as text. Redemption asks
        /// MAPI instead, which can judge two different ID strings for the same object (for example
        /// a short-term and a long-term ID) to be equal.
        /// </summary>
        public bool CompareEntryIDs(string EntryID1, string EntryID2) => string.Equals(EntryID1, EntryID2, StringComparison.OrdinalIgnoreCase);

        /// <summary>The RDO view of an Outlook object of the stand-in (folder, item, or its store when ReturnRDOStore is true).</summary>
        public dynamic GetRDOObjectFromOutlookObject(object OutlookObject, object ReturnRDOStore = null)
        {
            bool store = !RdoObject.IsMissing(ReturnRDOStore) && Convert.ToBoolean(ReturnRDOStore);
            switch (OutlookObject)
            {
                case MAPIFolderClass f: return store ? RdoObject.Store(P, f.Record.Store) : RdoObject.Folder(P, P.FindFolder(f.EntryID));
                case ItemClass i: return store ? RdoObject.Store(P, i.Record.Folder.Store) : GetMessageFromID(i.EntryID);
                default: throw new ArgumentException("Not an Outlook object of this profile: " + OutlookObject);
            }
        }

        public event RDOSessionOnOfflineStateChangeHandler OnOfflineStateChange
        {
            add { _offlineChange += value; }
            remove { _offlineChange -= value; }
        }

        void IProfileListener.OnProfileEvent(ProfileEvent e)
        {
            if (e.Kind == ProfileChange.OfflineChanged && _p != null) _offlineChange?.Invoke();
        }
    }

    public class RDOStoresClass : RdoList<RDOStore>, RDOStores
    {
        readonly MapiProfile P;
        internal RDOStoresClass(MapiProfile p) { P = p; }
        protected override List<RDOStore> Snapshot() => P.MountedStores().Select(s => RdoObject.Store(P, s)).ToList();
        protected override string NameOf(RDOStore item) => item.Name;

        public RDOStore DefaultStore
        {
            get { return RdoObject.Store(P, P.DefaultStore); }
            set { P.DefaultStore = P.FindStore(value.EntryID); }
        }

        /// <summary>
        /// Format is ignored in this stub, so the choice between an ANSI and a Unicode PST has no
        /// effect.
        /// </summary>
        public RDOPstStore AddPSTStore(string Path, object Format = null, object DisplayName = null) =>
            (RDOPstStore)RdoObject.Store(P, P.MountPst(Path, RdoObject.Str(DisplayName), null));

        /// <summary>
        /// In this stub only the password reaches the profile. RememberPassword and Encryption are
        /// ignored.
        /// </summary>
        public RDOPstStore AddPstStoreWithPassword(string Path, object Format = null, object DisplayName = null, object Password = null, object RememberPassword = null, object Encryption = null) =>
            (RDOPstStore)RdoObject.Store(P, P.MountPst(Path, RdoObject.Str(DisplayName), RdoObject.Str(Password)));

        public MAPITable MAPITable => new MAPITableClass(P, () => P.MountedStores().Cast<object>().ToList(), null);
    }

    public class RDOStoreClass : RdoObject, RDOStore, IProfileListener
    {
        RDOStoreOnMessageDeletedHandler _deleted;
        internal RDOStoreClass(MapiProfile p, StoreRecord record) : base(p) { StoreRecord = record; }
        public StoreRecord StoreRecord { get; }
        protected override object Record => StoreRecord;

        public string Name => StoreRecord.Name;
        public string EntryID => StoreRecord.Id;
        public RDOFolder RootFolder => Folder(P, StoreRecord.Root);
        public RDOFolder IPMRootFolder => Folder(P, StoreRecord.IpmRoot);
        public RDOFolder GetDefaultFolder(rdoDefaultFolders FolderType) => Folder(P, P.DefaultFolder(StoreRecord, (int)FolderType));
        public bool CompareEntryIDs(string EntryID1, string EntryID2) => string.Equals(EntryID1, EntryID2, StringComparison.OrdinalIgnoreCase);

        public event RDOStoreOnMessageDeletedHandler OnMessageDeleted
        {
            add { P.Listen(this); _deleted += value; }
            remove { _deleted -= value; }
        }

        void IProfileListener.OnProfileEvent(ProfileEvent e)
        {
            if (e.Kind == ProfileChange.ItemDeleted && e.Store == StoreRecord) _deleted?.Invoke(e.EntryId);
        }
    }

    public class RDOPstStoreClass : RDOStoreClass, RDOPstStore
    {
        internal RDOPstStoreClass(MapiProfile p, StoreRecord record) : base(p, record) { }
        public string PstPath => StoreRecord.FilePath;
        /// <summary>Unmounts the PST store from the profile.</summary>
        public void Remove() => P.Unmount(StoreRecord);
    }

    public class RDOExchangeStoreClass : RDOStoreClass, RDOExchangeStore
    {
        internal RDOExchangeStoreClass(MapiProfile p, StoreRecord record) : base(p, record) { }
    }

    #region Accounts

    public class RDOAccountsClass : RdoList<RDOAccount>, RDOAccounts, IProfileListener
    {
        readonly MapiProfile P;
        RDOAccountsAccountAddHandler _add;
        RDOAccountsAccountRemoveHandler _remove;
        internal RDOAccountsClass(MapiProfile p) { P = p; }
        protected override List<RDOAccount> Snapshot() => P.Snapshot(P.Accounts).Select(RDOAccountClass.Create).ToList();
        protected override string NameOf(RDOAccount item) => item.Name;

        /// <summary>The accounts of a category, in the profile's order (the first is the default).</summary>
        public RDOAccountOrderList GetOrder(rdoAccountCategory Category) =>
            new RDOAccountOrderListClass(() => Snapshot().Where(a => ((int)a.AccountCategories & (int)Category) != 0).ToList());

        public event RDOAccountsAccountAddHandler AccountAdd { add { P.Listen(this); _add += value; } remove { _add -= value; } }
        public event RDOAccountsAccountRemoveHandler AccountRemove { add { P.Listen(this); _remove += value; } remove { _remove -= value; } }

        void IProfileListener.OnProfileEvent(ProfileEvent e)
        {
            if (e.Kind == ProfileChange.AccountAdded) _add?.Invoke(RDOAccountClass.Create(e.Account));
            else if (e.Kind == ProfileChange.AccountRemoved) _remove?.Invoke(e.Account.Id);
        }
    }

    public class RDOAccountOrderListClass : RdoList<RDOAccount>, RDOAccountOrderList
    {
        readonly Func<List<RDOAccount>> _list;
        internal RDOAccountOrderListClass(Func<List<RDOAccount>> list) { _list = list; }
        protected override List<RDOAccount> Snapshot() => _list();
        protected override string NameOf(RDOAccount item) => item.Name;
    }

    /// <summary>An account; the class follows the account type (POP3, IMAP, HTTP, Exchange, MAPI, others).</summary>
    public class RDOAccountClass : RDOAccount
    {
        protected readonly AccountRecord A;
        protected RDOAccountClass(AccountRecord a) { A = a; }
        public int ID => A.Id;
        public string Name => A.Name;
        public rdoAccountType AccountType => (rdoAccountType)A.AccountType;
        public rdoAccountCategories AccountCategories => (rdoAccountCategories)A.Categories;
        protected RDOAddressEntry Entry => new RDOAddressEntryClass(new AddressEntryRecord { Id = A.Id.ToString("X8"), Name = A.Name, Address = A.SmtpAddress });

        internal static RDOAccount Create(AccountRecord a)
        {
            switch ((rdoAccountType)a.AccountType)
            {
                case rdoAccountType.atPOP3: return new RDOPOP3AccountClass(a);
                case rdoAccountType.atIMAP: return new RDOIMAPAccountClass(a);
                case rdoAccountType.atHTTP: return new RDOHTTPAccountClass(a);
                case rdoAccountType.atExchange: return new RDOExchangeAccountClass(a);
                case rdoAccountType.atMAPI: return new RDOMAPIAccountClass(a);
                default: return new RDOAccountClass(a);
            }
        }
    }
    public class RDOPOP3AccountClass : RDOAccountClass, RDOPOP3Account { internal RDOPOP3AccountClass(AccountRecord a) : base(a) { } public string SMTPAddress => A.SmtpAddress; }
    public class RDOIMAPAccountClass : RDOAccountClass, RDOIMAPAccount { internal RDOIMAPAccountClass(AccountRecord a) : base(a) { } public string SMTPAddress => A.SmtpAddress; }
    public class RDOHTTPAccountClass : RDOAccountClass, RDOHTTPAccount { internal RDOHTTPAccountClass(AccountRecord a) : base(a) { } public string SMTPAddress => A.SmtpAddress; }
    public class RDOExchangeAccountClass : RDOAccountClass, RDOExchangeAccount { internal RDOExchangeAccountClass(AccountRecord a) : base(a) { } public RDOAddressEntry User => Entry; }
    public class RDOMAPIAccountClass : RDOAccountClass, RDOMAPIAccount { internal RDOMAPIAccountClass(AccountRecord a) : base(a) { } public RDOAddressEntry CurrentUser => Entry; }

    #endregion

    #region Address book

    /// <summary>The address book: the default list is the contacts list (Outlook Address Book); there is no PAB and,
    /// without Exchange, no GAL.</summary>
    public class RDOAddressBookClass : RdoObject, RDOAddressBook
    {
        internal RDOAddressBookClass(MapiProfile p) : base(p) { DefaultAddressList = new RDOAddressListClass(p, "Contacts"); }
        protected override object Record => null;
        public RDOAddressList DefaultAddressList { get; set; }
        public RDOAddressList PAB => null;
        public RDOAddressList GAL => P.MountedStores().Any(s => s.Kind == StoreKind.Exchange) ? new RDOAddressListClass(P, "Global Address List") : null;

        /// <summary>The entry whose name or address is Name (case ignored), or null.</summary>
        public RDOAddressEntry ResolveName(string Name, object ShowDialog = null, object ParentWnd = null)
        {
            var r = RDOAddressListClass.AllEntries(P).FirstOrDefault(e => string.Equals(e.Name, Name, StringComparison.OrdinalIgnoreCase) || string.Equals(e.Address, Name, StringComparison.OrdinalIgnoreCase));
            return r == null ? null : new RDOAddressEntryClass(r);
        }
    }

    public class RDOAddressListClass : RDOAddressList
    {
        readonly MapiProfile P;
        internal RDOAddressListClass(MapiProfile p, string name) { P = p; Name = name; }
        public string Name { get; }

        /// <summary>The entries whose name starts with Name (case ignored).</summary>
        public RDOAddressEntries ResolveNameEx(string Name, object OnlyThisList = null) =>
            new RDOAddressEntriesClass(Entries().Where(e => !string.IsNullOrEmpty(Name) && (e.Name ?? "").StartsWith(Name, StringComparison.OrdinalIgnoreCase)).ToList());

        IEnumerable<AddressEntryRecord> Entries() => this.Name == "Contacts" ? ContactEntries(P) : P.Snapshot(P.AddressEntries);

        /// <summary>One entry per e-mail address of the contacts in address-book folders (each store's default Contacts
        /// folder and the folders shown as address books). An entry's ID is the contact's ID and a slot digit.</summary>
        internal static List<AddressEntryRecord> ContactEntries(MapiProfile p)
        {
            lock (p.SyncRoot)
                return p.Stores.Where(s => s.Mounted).SelectMany(s => s.Root.SelfAndDescendants())
                        .Where(f => f.ShowAsAddressBook || f.Store.Defaults.TryGetValue(10, out var c) && c == f)
                        .SelectMany(f => f.Messages).Where(m => m.MessageClass.StartsWith("IPM.Contact", StringComparison.OrdinalIgnoreCase))
                        .SelectMany(m => Enumerable.Range(1, 3).Select(n => new AddressEntryRecord { Id = m.Id + "0" + n, Name = m.GetString("FullName"), Address = m.GetString("Email" + n + "Address") }))
                        .Where(e => !string.IsNullOrEmpty(e.Address)).ToList();
        }

        internal static List<AddressEntryRecord> AllEntries(MapiProfile p) => p.Snapshot(p.AddressEntries).Concat(ContactEntries(p)).ToList();
    }

    public class RDOAddressEntriesClass : RdoList<RDOAddressEntry>, RDOAddressEntries
    {
        readonly List<AddressEntryRecord> _list;
        internal RDOAddressEntriesClass(List<AddressEntryRecord> list) { _list = list; }
        protected override List<RDOAddressEntry> Snapshot() => _list.Select(e => (RDOAddressEntry)new RDOAddressEntryClass(e)).ToList();
        protected override string NameOf(RDOAddressEntry item) => item.Name;
    }

    public class RDOAddressEntryClass : RDOAddressEntry
    {
        readonly AddressEntryRecord _e;
        internal RDOAddressEntryClass(AddressEntryRecord e) { _e = e; }
        public string ID => _e.Id;
        public string Name => _e.Name;
        public string Address => _e.Address;
        /// <summary>
        /// In this stub the SMTP address is just the stored address. Redemption looks up the SMTP
        /// address separately for Exchange entries, whose Address is not an SMTP address.
        /// </summary>
        public string SMTPAddress => _e.Address;
        /// <summary>
        /// Every entry reports "SMTP" in this stub, including GAL entries. In Redemption, Exchange
        /// address book entries report "EX".
        /// </summary>
        public string Type => "SMTP";
    }

    #endregion
}
