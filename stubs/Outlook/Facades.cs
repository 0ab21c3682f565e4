// Stand-in for the Outlook object model, written from what RenmeRa calls: Application, NameSpace, Explorer and
// Selection, folders, items and send/receive objects as facades over the in-memory MAPI profile. The entry IDs
// and store IDs they show are those of the profile, the same as Redemption's. Public "host" members let the host
// example play Outlook (start-up events, explorer selection, quit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Office.Interop.Outlook.Mapi;

namespace Microsoft.Office.Interop.Outlook
{
    public class ApplicationClass : Application, IProfileListener
    {
        readonly NameSpaceClass _session;
        ApplicationEvents_11_QuitEventHandler _quit;
        ApplicationEvents_11_NewMailExEventHandler _newMail;

        /// <summary>Host: Outlook running on profile.</summary>
        public ApplicationClass(MapiProfile profile)
        {
            Profile = profile;
            _session = new NameSpaceClass(this);
            Explorer = new ExplorerClass(this);
            var hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(profile.Name + "|" + profile.UserAddress));
            ProductCode = new Guid(hash).ToString("B").ToUpperInvariant();
            profile.Listen(this);
        }

        public MapiProfile Profile { get; }
        /// <summary>Host: the explorer window; set to null when it is closed.</summary>
        public ExplorerClass Explorer { get; set; }
        /// <summary>
        /// Outlook gives its installation's product code here, read-only; this stub derives a GUID
        /// from the profile name and user address, and the host can set it.
        /// </summary>
        public string ProductCode { get; set; }
        public bool HasQuit { get; private set; }
        public Explorer ActiveExplorer() => Explorer;
        /// <summary>
        /// The Type argument is ignored here: any string gives the session, while Outlook supports
        /// only "MAPI".
        /// </summary>
        public NameSpace GetNamespace(string Type) => _session;
        public NameSpace Session => _session;

        /// <summary>Closes Outlook: raises the Quit event once.</summary>
        public void Quit()
        {
            // Unlike Outlook, Quit here closes no windows: it only marks HasQuit and raises the
            // Quit event the first time.
            if (HasQuit) return;
            HasQuit = true;
            _quit?.Invoke();
        }

        public event ApplicationEvents_11_StartupEventHandler Startup;
        public event ApplicationEvents_11_MAPILogonCompleteEventHandler MAPILogonComplete;
        event ApplicationEvents_11_QuitEventHandler ApplicationEvents_11_Event.Quit { add { _quit += value; } remove { _quit -= value; } }
        event ApplicationEvents_11_NewMailExEventHandler ApplicationEvents_11_Event.NewMailEx { add { _newMail += value; } remove { _newMail -= value; } }

        /// <summary>Host: raises Startup, then MAPILogonComplete.</summary>
        public void RaiseStartup()
        {
            Startup?.Invoke();
            MAPILogonComplete?.Invoke();
        }

        void IProfileListener.OnProfileEvent(ProfileEvent e)
        {
            if (e.Kind == ProfileChange.ItemAdded && e.Source == null && e.Folder.Store.Defaults.TryGetValue(6, out var inbox) && inbox == e.Folder)
                _newMail?.Invoke(e.EntryId);
        }

        internal object ItemView(MessageRecord m)
        {
            if (m.MessageClass.StartsWith("IPM.Contact", StringComparison.OrdinalIgnoreCase)) return new ContactItemClass(this, m);
            if (m.MessageClass.StartsWith("IPM.Appointment", StringComparison.OrdinalIgnoreCase)) return new AppointmentItemClass(this, m);
            return new MailItemClass(this, m);
        }
    }

    public class NameSpaceClass : NameSpace
    {
        readonly ApplicationClass _app;
        readonly SyncObjectsClass _sync;
        internal NameSpaceClass(ApplicationClass app) { _app = app; _sync = new SyncObjectsClass(app.Profile); }

        MapiProfile P => _app.Profile;
        /// <summary>
        /// Gives the in-memory profile object, not the MAPI session interface that Outlook returns.
        /// </summary>
        public object MAPIOBJECT => P;
        public string CurrentProfileName => P.Name;
        public OlExchangeConnectionMode ExchangeConnectionMode => (OlExchangeConnectionMode)P.ExchangeConnectionMode;
        public bool Offline => P.Offline;
        public SyncObjects SyncObjects => _sync;
        public Folders Folders => new FoldersClass(_app, () => P.MountedStores().Select(s => s.IpmRoot).ToList());

        /// <summary>
        /// EntryIDStore is ignored, unlike Outlook, which uses it to pick the store; the item is
        /// looked up across the whole profile by its entry ID.
        /// </summary>
        public object GetItemFromID(string EntryIDItem, object EntryIDStore = null) => _app.ItemView(P.FindMessage(EntryIDItem));
        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType) => new MAPIFolderClass(_app, P.DefaultFolder(null, (int)FolderType));

        /// <summary>Host: answers PickFolder in place of the dialog (tests); null shows the dialog.</summary>
        public Func<MAPIFolder> FolderPicker { get; set; }

        /// <summary>Outlook's "Select Folder" dialog over the profile's folders, opened on the explorer's folder; null when cancelled.</summary>
        public MAPIFolder PickFolder()
        {
            if (FolderPicker != null) return FolderPicker();
            using (var form = new System.Windows.Forms.Form { Text = "Select Folder", Width = 360, Height = 420, StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen })
            {
                var tree = new System.Windows.Forms.TreeView { Dock = System.Windows.Forms.DockStyle.Fill, HideSelection = false };
                void Add(System.Windows.Forms.TreeNodeCollection nodes, FolderRecord f)
                {
                    var node = nodes.Add(f.Name);
                    node.Tag = f;
                    if (f == _app.Explorer.CurrentFolder) tree.SelectedNode = node;
                    foreach (var c in P.Snapshot(f.Children)) Add(node.Nodes, c);
                }
                foreach (var s in P.MountedStores()) Add(tree.Nodes, s.IpmRoot);
                tree.ExpandAll();
                var ok = new System.Windows.Forms.Button { Text = "OK", DialogResult = System.Windows.Forms.DialogResult.OK, Dock = System.Windows.Forms.DockStyle.Bottom };
                var cancel = new System.Windows.Forms.Button { Text = "Cancel", DialogResult = System.Windows.Forms.DialogResult.Cancel, Dock = System.Windows.Forms.DockStyle.Bottom };
                form.Controls.AddRange(new System.Windows.Forms.Control[] { tree, ok, cancel });
                form.AcceptButton = ok; form.CancelButton = cancel;
                // Under Mono the tree's selection is gone once the dialog has closed: it is taken when OK is pressed.
                FolderRecord picked = null;
                ok.Click += (s, e) => picked = tree.SelectedNode?.Tag as FolderRecord;
                return form.ShowDialog() == System.Windows.Forms.DialogResult.OK && picked != null ? new MAPIFolderClass(_app, picked) : null;
            }
        }
    }

    public class ExplorerClass : Explorer
    {
        readonly ApplicationClass _app;
        List<object> _selection = new List<object>();
        internal ExplorerClass(ApplicationClass app) { _app = app; }

        public Selection Selection => new SelectionClass(_app.Profile.Snapshot(_selection)
            .Select(o => o is FolderRecord f ? new MAPIFolderClass(_app, f) : _app.ItemView((MessageRecord)o)).ToList());

        /// <summary>Host: selects the items of a folder by their 1-based positions, or with none the folder itself.</summary>
        public void Select(string folderPath, params int[] positions)
        {
            var folder = _app.Profile.FindFolderByPath(folderPath);
            var items = _app.Profile.Snapshot(folder.Messages);
            _selection = positions.Length == 0 ? new List<object> { folder } : positions.Select(i => (object)items[i - 1]).ToList();
        }

        /// <summary>The folder the explorer shows: the selected folder, or the folder of the selected items.</summary>
        internal FolderRecord CurrentFolder => _selection.Select(o => o as FolderRecord ?? ((MessageRecord)o).Folder).FirstOrDefault();

        /// <summary>Host: selects these items (none clears the selection).</summary>
        public void Select(params MessageRecord[] items) { _selection = items.ToList<object>(); }
    }

    public class SelectionClass : Selection
    {
        readonly List<object> _items;
        internal SelectionClass(List<object> items) { _items = items; }
        public int Count => _items.Count;
        public object Item(object Index) => _items[Convert.ToInt32(Index) - 1];
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class FoldersClass : Folders
    {
        readonly ApplicationClass _app;
        readonly Func<List<FolderRecord>> _list;
        internal FoldersClass(ApplicationClass app, Func<List<FolderRecord>> list) { _app = app; _list = list; }
        public int Count => _list().Count;
        public MAPIFolder this[object Index]
        {
            get
            {
                var all = _list();
                var f = Index is string name ? all.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase))
                      : Convert.ToInt32(Index) >= 1 && Convert.ToInt32(Index) <= all.Count ? all[Convert.ToInt32(Index) - 1] : null;
                return f == null ? throw MapiProfile.NotFound("Folders.Item") : new MAPIFolderClass(_app, f);
            }
        }
        public IEnumerator GetEnumerator() => _list().Select(f => new MAPIFolderClass(_app, f)).GetEnumerator();
    }

    public class MAPIFolderClass : Folder
    {
        readonly ApplicationClass _app;
        internal MAPIFolderClass(ApplicationClass app, FolderRecord record) { _app = app; Record = record; }

        public FolderRecord Record { get; }
        public string Name => Record.Name;
        public string EntryID => Record.Id;
        public string FolderPath => Record.Path;
        public string StoreID => Record.Store.Id;
        /// <summary>The parent folder, or the NameSpace above a store's top folder.</summary>
        public object Parent => Record.Parent?.Parent == null ? _app.Session : (object)new MAPIFolderClass(_app, Record.Parent);
        public OlItemType DefaultItemType => (OlItemType)Record.DefaultItemType;
        public Items Items => new ItemsClass(_app, Record);
        public Folders Folders => new FoldersClass(_app, () => _app.Profile.Snapshot(Record.Children));
    }

    public class ItemsClass : Items, IProfileListener
    {
        readonly ApplicationClass _app;
        readonly FolderRecord _folder;
        ItemsEvents_ItemAddEventHandler _itemAdd;
        internal ItemsClass(ApplicationClass app, FolderRecord folder) { _app = app; _folder = folder; }

        List<MessageRecord> List => _app.Profile.Snapshot(_folder.Messages);
        public int Count => List.Count;
        public object Item(object Index)
        {
            var list = List;
            // Only numeric indexes work here; Outlook also takes a string matched against the
            // default property, which fails in Convert.ToInt32.
            int i = Convert.ToInt32(Index);
            return i >= 1 && i <= list.Count ? _app.ItemView(list[i - 1]) : throw MapiProfile.NotFound("Items.Item");
        }
        public IEnumerator GetEnumerator() => List.Select(_app.ItemView).GetEnumerator();

        public event ItemsEvents_ItemAddEventHandler ItemAdd
        {
            add { _app.Profile.Listen(this); _itemAdd += value; }
            remove { _itemAdd -= value; }
        }

        void IProfileListener.OnProfileEvent(ProfileEvent e)
        {
            if (e.Kind == ProfileChange.ItemAdded && e.Folder == _folder) _itemAdd?.Invoke(_app.ItemView(e.Message));
        }
    }

    /// <summary>Base of the item facades: shows the committed record.</summary>
    public abstract class ItemClass
    {
        protected readonly ApplicationClass App;
        protected ItemClass(ApplicationClass app, MessageRecord record) { App = app; Record = record; }
        public MessageRecord Record { get; }
        public string EntryID => Record.Id;
        public string MessageClass => Record.MessageClass;
        public object Parent => new MAPIFolderClass(App, Record.Folder);
        public string Subject => Record.GetString("Subject");
        public string Body => Record.GetString("Body");
        public string HTMLBody => Record.GetString("HTMLBody");
        /// <summary>
        /// Opens no window as Outlook does; the item's entry ID is only recorded in the profile's
        /// DisplayedItems.
        /// </summary>
        public void Display(object Modal = null) { lock (App.Profile.SyncRoot) App.Profile.DisplayedItems.Add(Record.Id); }
    }

    public class MailItemClass : ItemClass, MailItem
    {
        internal MailItemClass(ApplicationClass app, MessageRecord record) : base(app, record) { }
        public string SenderEmailAddress => Record.GetString("SenderEmailAddress");
        public string SenderName => Record.GetString("SenderName");
        public string To => Record.GetString("To");
        public DateTime ReceivedTime => Record.ReceivedTime;
    }

    public class ContactItemClass : ItemClass, ContactItem
    {
        internal ContactItemClass(ApplicationClass app, MessageRecord record) : base(app, record) { }
        public string FullName => Record.GetString("FullName");
        public string Email1Address => Record.GetString("Email1Address");
        public string CompanyName => Record.GetString("CompanyName");

        /// <summary>Writes the contact's business card as a PNG image: name, company and first e-mail address.</summary>
        public void SaveBusinessCardImage(string Path)
        {
            // Outlook saves its own rendering of the electronic business card; this stub draws the
            // non-empty full name, company, job title and first address as plain text on a white
            // 360x200 image.
            using (var bmp = new Bitmap(360, 200))
            using (var g = Graphics.FromImage(bmp))
            using (var font = new Font(FontFamily.GenericSansSerif, 12f))
            {
                g.Clear(Color.White);
                g.DrawRectangle(Pens.Gray, 0, 0, bmp.Width - 1, bmp.Height - 1);
                var lines = new[] { FullName, CompanyName, Record.GetString("JobTitle"), Email1Address }.Where(s => !string.IsNullOrEmpty(s));
                g.DrawString(string.Join("\n", lines), font, Brushes.Black, new RectangleF(12, 12, bmp.Width - 24, bmp.Height - 24));
                bmp.Save(Path, System.Drawing.Imaging.ImageFormat.Png);
            }
        }
    }

    public class AppointmentItemClass : ItemClass, AppointmentItem
    {
        internal AppointmentItemClass(ApplicationClass app, MessageRecord record) : base(app, record) { }
    }

    public class SyncObjectsClass : SyncObjects
    {
        readonly List<SyncObject> _list;
        /// <summary>
        /// One fixed group named "All Accounts" stands in for the send/receive groups that Outlook
        /// takes from the user's settings.
        /// </summary>
        internal SyncObjectsClass(MapiProfile profile) { _list = new List<SyncObject> { new SyncObjectClass(profile, "All Accounts") }; }
        public int Count => _list.Count;
        public SyncObject this[object Index] => Index is string n ? _list.First(s => s.Name == n) : _list[Convert.ToInt32(Index) - 1];
        public IEnumerator GetEnumerator() => _list.GetEnumerator();
    }

    /// <summary>A send/receive group. Start runs a send/receive of the profile; every group hears of every run.</summary>
    public class SyncObjectClass : SyncObject, IProfileListener
    {
        readonly MapiProfile _profile;
        internal SyncObjectClass(MapiProfile profile, string name) { _profile = profile; Name = name; profile.Listen(this); }
        public string Name { get; }
        public void Start() => _profile.SendReceive();
        /// <summary>
        /// Empty here: Outlook's Stop ends a running synchronization, while this one does nothing.
        /// </summary>
        public void Stop() { }
        public event SyncObjectEvents_SyncStartEventHandler SyncStart;
        public event SyncObjectEvents_SyncEndEventHandler SyncEnd;
        public event SyncObjectEvents_OnErrorEventHandler OnError;

        void IProfileListener.OnProfileEvent(ProfileEvent e)
        {
            if (e.Kind == ProfileChange.SyncStarted) SyncStart?.Invoke();
            else if (e.Kind == ProfileChange.SyncError) OnError?.Invoke(e.Code, e.Description);
            else if (e.Kind == ProfileChange.SyncEnded) SyncEnd?.Invoke();
        }
    }
}
