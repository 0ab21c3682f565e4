// Stand-in for Outlook's MAPI profile, written from what RenmeRa calls through the Outlook object model
// (NameSpace.MAPIOBJECT) and Redemption (RDOSession.MAPIOBJECT / Logon). One in-memory profile is shared by every
// session and thread that opens it; its data is changed under SyncRoot and its events are raised outside the lock.
// The public methods marked "host" are what the host example and the tests use to play Outlook.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook.Mapi
{
    public enum ProfileChange { ItemAdded, ItemModified, ItemDeleted, AccountAdded, AccountRemoved, OfflineChanged, SyncStarted, SyncError, SyncEnded }

    public sealed class ProfileEvent
    {
        public ProfileChange Kind;
        public StoreRecord Store;
        public FolderRecord Folder;
        public MessageRecord Message;
        public string EntryId;
        public AccountRecord Account;
        public object Source;          // the view that made the change (not told about it)
        public int Code;
        public string Description;
    }

    /// <summary>A view that raises events for profile changes. Held weakly: a view lives as long as its owner keeps it.</summary>
    public interface IProfileListener { void OnProfileEvent(ProfileEvent e); }

    public sealed class MapiProfile
    {
        public const int MAPI_E_NOT_FOUND = unchecked((int)0x8004010F);
        static readonly Dictionary<string, MapiProfile> Profiles = new Dictionary<string, MapiProfile>(StringComparer.OrdinalIgnoreCase);

        public readonly object SyncRoot = new object();
        public string Name { get; }
        public string UserAddress { get; }
        public string UserName { get; }
        public readonly List<StoreRecord> Stores = new List<StoreRecord>();
        public readonly List<AccountRecord> Accounts = new List<AccountRecord>();
        public readonly List<AddressEntryRecord> AddressEntries = new List<AddressEntryRecord>();
        /// <summary>Entry IDs of the items whose Display() was called (the "open item" user interface).</summary>
        public readonly List<string> DisplayedItems = new List<string>();
        /// <summary>Outlook's OlExchangeConnectionMode number; 0 (olNoExchange) for a profile without Exchange.</summary>
        public int ExchangeConnectionMode { get; set; }
        public StoreRecord DefaultStore { get; set; }

        readonly Dictionary<string, FolderRecord> _folders = new Dictionary<string, FolderRecord>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, MessageRecord> _messages = new Dictionary<string, MessageRecord>(StringComparer.OrdinalIgnoreCase);
        readonly List<WeakReference> _listeners = new List<WeakReference>();
        int _nextAccountId = 1;
        bool _offline;

        MapiProfile(string name, string userAddress, string userName)
        {
            Name = name; UserAddress = userAddress; UserName = userName;
        }

        /// <summary>The profile created last (what a Logon without a profile name opens).</summary>
        public static MapiProfile Default { get; private set; }

        /// <summary>Host: a new profile for a user address: one store with Inbox, Sent Items, Deleted Items,
        /// Junk E-mail, Contacts and Calendar, one SMTP (POP3) account and the user's address entry.</summary>
        public static MapiProfile Create(string userAddress, string profileName = null, string userName = null)
        {
            var p = new MapiProfile(profileName ?? "Outlook", userAddress, userName ?? userAddress.Split('@')[0]);
            var store = p.AddStore(userAddress, StoreKind.Default);
            p.AddFolder(store.IpmRoot, "Inbox", "IPF.Note", 6);
            p.AddFolder(store.IpmRoot, "Sent Items", "IPF.Note", 5);
            p.AddFolder(store.IpmRoot, "Deleted Items", "IPF.Note", 3);
            p.AddFolder(store.IpmRoot, "Junk E-mail", "IPF.Note", 23);
            p.AddFolder(store.IpmRoot, "Contacts", "IPF.Contact", 10);
            p.AddFolder(store.IpmRoot, "Calendar", "IPF.Appointment", 9);
            p.AddressEntries.Add(new AddressEntryRecord { Id = NewId(), Name = p.UserName, Address = userAddress });
            p.AddAccount(userAddress, userAddress);
            lock (Profiles) { Profiles[p.Name] = p; Default = p; }
            return p;
        }

        public static MapiProfile Find(string name)
        {
            lock (Profiles) return name == null ? Default : Profiles.TryGetValue(name, out var p) ? p : null;
        }

        public static string NewId() => "00000000" + Guid.NewGuid().ToString("N").ToUpperInvariant();

        public static COMException NotFound(string what) =>
            new COMException("Error in " + what + ": MAPI_E_NOT_FOUND", MAPI_E_NOT_FOUND);

        public static byte[] IdBytes(string id)
        {
            var b = new byte[id.Length / 2];
            for (int i = 0; i < b.Length; i++) b[i] = Convert.ToByte(id.Substring(2 * i, 2), 16);
            return b;
        }

        #region Building (host)

        public StoreRecord AddStore(string name, StoreKind kind, string filePath = null, string password = null)
        {
            lock (SyncRoot)
            {
                var s = new StoreRecord { Id = NewId(), Name = name, Kind = kind, FilePath = filePath, Password = password };
                s.Root = NewFolder(s, null, "", "");
                s.IpmRoot = NewFolder(s, s.Root, name, "IPF.Note");
                Stores.Add(s);
                if (DefaultStore == null && kind != StoreKind.Pst) DefaultStore = s;
                return s;
            }
        }

        /// <summary>Host: a folder under parent; defaultFolder (OlDefaultFolders number) makes it that default folder of its store.</summary>
        public FolderRecord AddFolder(FolderRecord parent, string name, string containerClass, int defaultFolder = 0)
        {
            lock (SyncRoot)
            {
                var f = NewFolder(parent.Store, parent, name, containerClass);
                if (defaultFolder != 0) parent.Store.Defaults[defaultFolder] = f;
                return f;
            }
        }

        FolderRecord NewFolder(StoreRecord s, FolderRecord parent, string name, string containerClass)
        {
            var f = new FolderRecord { Id = NewId(), Name = name, ContainerClass = containerClass, Store = s, Parent = parent };
            parent?.Children.Add(f);
            _folders[f.Id] = f;
            return f;
        }

        /// <summary>Host: a PST file the profile can open with AddPSTStore (not mounted until then).</summary>
        public StoreRecord RegisterPstFile(string path, string displayName = null, string password = null)
        {
            var s = AddStore(displayName ?? System.IO.Path.GetFileNameWithoutExtension(path), StoreKind.Pst, path, password);
            s.Mounted = false;
            AddFolder(s.IpmRoot, "Deleted Items", "IPF.Note", 3);
            return s;
        }

        /// <summary>Mounts a PST file: a registered one (checking its password) or a new empty one.</summary>
        public StoreRecord MountPst(string path, string displayName, string password)
        {
            lock (SyncRoot)
            {
                var s = Stores.FirstOrDefault(x => x.Kind == StoreKind.Pst && string.Equals(x.FilePath, path, StringComparison.OrdinalIgnoreCase));
                if (s == null) s = RegisterPstFile(path, displayName);
                else if (!string.IsNullOrEmpty(s.Password) && s.Password != password)
                    throw new COMException("Error in AddPSTStore: MAPI_E_LOGON_FAILED (wrong or missing password for " + path + ")", unchecked((int)0x80040111));
                s.Mounted = true;
                return s;
            }
        }

        public void Unmount(StoreRecord store)
        {
            lock (SyncRoot) store.Mounted = false;
        }

        #endregion

        #region Lookups

        public List<StoreRecord> MountedStores() { lock (SyncRoot) return Stores.Where(s => s.Mounted).ToList(); }

        public List<T> Snapshot<T>(List<T> list) { lock (SyncRoot) return list.ToList(); }

        public StoreRecord FindStore(string id)
        {
            lock (SyncRoot)
                return Stores.FirstOrDefault(s => s.Mounted && string.Equals(s.Id, id, StringComparison.OrdinalIgnoreCase)) ?? throw NotFound("GetStoreFromID");
        }

        public FolderRecord FindFolder(string id)
        {
            lock (SyncRoot)
                return id != null && _folders.TryGetValue(id, out var f) && f.Store.Mounted ? f : throw NotFound("GetFolderFromID");
        }

        public MessageRecord FindMessage(string id)
        {
            lock (SyncRoot)
                return id != null && _messages.TryGetValue(id, out var m) && m.Folder.Store.Mounted ? m : throw NotFound("GetMessageFromID");
        }

        /// <summary>A folder by a path such as \\Store\Inbox\Sub (case ignored).</summary>
        public FolderRecord FindFolderByPath(string path)
        {
            lock (SyncRoot)
                return Stores.Where(s => s.Mounted).SelectMany(s => s.IpmRoot.SelfAndDescendants())
                           .FirstOrDefault(f => string.Equals(f.Path, path?.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))
                       ?? throw NotFound("GetFolderFromPath");
        }

        public FolderRecord DefaultFolder(StoreRecord store, int kind)
        {
            lock (SyncRoot)
                return (store ?? DefaultStore).Defaults.TryGetValue(kind, out var f) ? f
                    : throw new ArgumentException("Error in GetDefaultFolder(" + kind + "): MAPI_E_NOT_FOUND");
        }

        public int Size(FolderRecord folder) { lock (SyncRoot) return folder.Messages.Sum(m => m.Size); }

        public int Size(StoreRecord store) { lock (SyncRoot) return store.Root.SelfAndDescendants().Sum(f => f.Messages.Sum(m => m.Size)); }

        /// <summary>The value of a MAPI property tag of a store, folder or message record (binary values as byte[]).</summary>
        public object ReadTag(object record, int tag)
        {
            var store = record as StoreRecord; var folder = record as FolderRecord; var msg = record as MessageRecord;
            switch (tag >> 16)
            {
                case 0x0FFF: return IdBytes(store?.Id ?? folder?.Id ?? msg?.Id ?? "");
                case 0x0FFB: return IdBytes(store?.Id ?? folder?.Store.Id ?? msg?.Folder?.Store.Id ?? "");
                case 0x3001: return store?.Name ?? folder?.Name ?? msg?.GetString("Subject");
                case 0x3613: return folder?.ContainerClass;
                case 0x001A: return msg?.MessageClass;
                case 0x0037: return msg?.GetString("Subject");
                case 0x1000: return msg?.GetString("Body");
                case 0x3007: return msg?.CreationTime;
                case 0x0E06: return msg?.ReceivedTime;
                case 0x0E08: return store != null ? Size(store) : folder != null ? Size(folder) : msg?.Size;
                case 0x65E0: return msg?.Id == null ? null : IdBytes(msg.Id.Substring(8));
            }
            return msg?.Get("tag:" + tag.ToString("X8"));
        }

        #endregion

        #region Changes

        /// <summary>Commits a view's working copy: a new message goes into folder (and gets its ID), a known one takes
        /// the changed keys. Raises ItemAdded or ItemModified; returns the committed record.</summary>
        public MessageRecord Commit(MessageRecord work, FolderRecord folder, object source)
        {
            MessageRecord committed;
            bool added = work.Id == null;
            lock (SyncRoot)
            {
                if (added)
                {
                    if (folder.ReadOnly) throw new COMException("Error in Save: MAPI_E_NO_ACCESS", unchecked((int)0x80070005));
                    work.Id = NewId();
                    work.Folder = folder;
                    committed = work.Clone();
                    folder.Messages.Add(committed);
                    _messages[committed.Id] = committed;
                }
                else
                {
                    committed = FindMessage(work.Id);
                    committed.Merge(work);
                }
                work.Dirty.Clear();
            }
            Raise(new ProfileEvent { Kind = added ? ProfileChange.ItemAdded : ProfileChange.ItemModified, Folder = committed.Folder, Store = committed.Folder.Store, Message = committed, EntryId = committed.Id, Source = source });
            return committed;
        }

        /// <summary>Host: puts a complete message into a folder and raises ItemAdded for it.</summary>
        public MessageRecord AddMessage(FolderRecord folder, MessageRecord message)
        {
            message.Dirty.Clear();
            return Commit(message, folder, null);
        }

        public void DeleteMessage(string id, object source)
        {
            MessageRecord m;
            lock (SyncRoot)
            {
                m = FindMessage(id);
                m.Folder.Messages.Remove(m);
                _messages.Remove(id);
            }
            Raise(new ProfileEvent { Kind = ProfileChange.ItemDeleted, Folder = m.Folder, Store = m.Folder.Store, Message = m, EntryId = id, Source = source });
        }

        /// <summary>Host: delivers a mail into the Inbox of the default store (or of store), raising the new-item
        /// events of every open view of that folder. to and cc are lists of "Name &lt;address&gt;" or addresses
        /// separated by ',' or ';'.</summary>
        public MessageRecord DeliverMail(string from, string to, string subject, string body, string cc = null,
                                         DateTime? date = null, IEnumerable<string> attachments = null, StoreRecord store = null)
        {
            var m = new MessageRecord("IPM.Note");
            var sender = ParseAddresses(from, 0).FirstOrDefault() ?? new RecipientRecord { Name = "", Address = "" };
            m.Set("SenderName", sender.Name);
            m.Set("SenderEmailAddress", sender.Address);
            m.Set("Subject", subject ?? "");
            m.Set("Body", body ?? "");
            m.Recipients = ParseAddresses(to, 1).Concat(ParseAddresses(cc, 2)).ToList();
            m.Set("To", string.Join("; ", m.Recipients.Where(r => r.Type == 1).Select(r => r.Name)));
            m.Set("CC", string.Join("; ", m.Recipients.Where(r => r.Type == 2).Select(r => r.Name)));
            m.Attachments = attachments?.ToList() ?? new List<string>();
            m.CreationTime = m.ReceivedTime = date ?? DateTime.Now;
            return AddMessage(DefaultFolder(store, 6), m);
        }

        static IEnumerable<RecipientRecord> ParseAddresses(string list, int type)
        {
            foreach (var part in (list ?? "").Split(',', ';').Select(p => p.Trim()).Where(p => p.Length > 0))
            {
                int lt = part.LastIndexOf('<'), gt = part.LastIndexOf('>');
                var address = lt >= 0 && gt > lt ? part.Substring(lt + 1, gt - lt - 1).Trim() : part;
                var name = lt > 0 ? part.Substring(0, lt).Trim().Trim('"') : address;
                yield return new RecipientRecord { Name = name.Length > 0 ? name : address, Address = address, Type = type };
            }
        }

        /// <summary>Host: adds an account (rdoAccountType number, default POP3) and raises AccountAdded.</summary>
        public AccountRecord AddAccount(string name, string smtpAddress, int accountType = 0, int categories = 3)
        {
            AccountRecord a;
            lock (SyncRoot)
                Accounts.Add(a = new AccountRecord { Id = _nextAccountId++, Name = name, SmtpAddress = smtpAddress, AccountType = accountType, Categories = categories });
            Raise(new ProfileEvent { Kind = ProfileChange.AccountAdded, Account = a });
            return a;
        }

        /// <summary>Host: removes an account and raises AccountRemoved.</summary>
        public void RemoveAccount(int id)
        {
            AccountRecord a;
            lock (SyncRoot)
            {
                a = Accounts.FirstOrDefault(x => x.Id == id) ?? throw NotFound("RemoveAccount");
                Accounts.Remove(a);
            }
            Raise(new ProfileEvent { Kind = ProfileChange.AccountRemoved, Account = a });
        }

        /// <summary>Host: working offline or not; a change raises OfflineChanged.</summary>
        public bool Offline
        {
            get { return _offline; }
            set
            {
                lock (SyncRoot) { if (_offline == value) return; _offline = value; }
                Raise(new ProfileEvent { Kind = ProfileChange.OfflineChanged });
            }
        }

        /// <summary>Host: a send/receive: SyncStart, then OnError when errorCode is not 0, then SyncEnd.</summary>
        public void SendReceive(int errorCode = 0, string errorDescription = null)
        {
            Raise(new ProfileEvent { Kind = ProfileChange.SyncStarted });
            if (errorCode != 0) Raise(new ProfileEvent { Kind = ProfileChange.SyncError, Code = errorCode, Description = errorDescription });
            Raise(new ProfileEvent { Kind = ProfileChange.SyncEnded });
        }

        #endregion

        #region Events

        public void Listen(IProfileListener listener)
        {
            lock (SyncRoot)
            {
                _listeners.RemoveAll(w => !w.IsAlive);
                if (!_listeners.Any(w => ReferenceEquals(w.Target, listener))) _listeners.Add(new WeakReference(listener));
            }
        }

        /// <summary>Tells every live view, outside the lock, on the calling thread. A handler's exception is traced
        /// and does not keep the other views from hearing of the change.</summary>
        public void Raise(ProfileEvent e)
        {
            List<IProfileListener> targets;
            lock (SyncRoot) targets = _listeners.Select(w => w.Target as IProfileListener).Where(l => l != null).ToList();
            foreach (var l in targets)
            {
                try { l.OnProfileEvent(e); }
                catch (Exception ex) { Trace.TraceError("Event handler for {0} failed: {1}", e.Kind, ex); }
            }
        }

        #endregion
    }
}
