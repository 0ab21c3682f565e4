// Stand-in for Redemption's folders, item collections and tables (RDOFolder, RDOFolders, RDOItems with Find/FindNext
// and ItemAdd, MAPITable, folder fields), written from what RenmeRa calls. Views over the in-memory MAPI profile.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Outlook.Mapi;

namespace Redemption
{
    /// <summary>
    /// Each wrapper holds the MapiProfile and a record and reads that record live, and writes take
    /// the profile's SyncRoot lock. Collections build a fresh list on every read, so counts and
    /// indexes reflect the profile at that moment. Find keeps the parsed filter and the index just
    /// past the last match, and FindNext resumes from there over the live message list.
    /// MAPITable.ExecSQL reuses the same filter parser and value lookup. Subscribing to ItemAdd
    /// registers the collection with the profile, which calls back for every change, and only
    /// additions to this folder reach the handler.
    /// </summary>
    public class RDOFolderClass : RdoObject, RDOFolder2
    {
        internal RDOFolderClass(MapiProfile p, FolderRecord record) : base(p) { FolderRecord = record; }
        public FolderRecord FolderRecord { get; }
        protected override object Record => FolderRecord;

        /// <summary>Setting the name renames the folder at once (Save has nothing left to write).</summary>
        public string Name
        {
            get { return FolderRecord.Name; }
            set { lock (P.SyncRoot) FolderRecord.Name = value; }
        }
        public string EntryID => FolderRecord.Id;
        public string StoreID => FolderRecord.Store.Id;
        public string FolderPath => FolderRecord.Path;
        public string ContainerClass => FolderRecord.ContainerClass;
        public int DefaultItemType => FolderRecord.DefaultItemType;
        public RDOItems Items => new RDOItemsClass(P, FolderRecord);
        public RDOFolders Folders => new RDOFoldersClass(P, FolderRecord);
        public RDOFolder Parent => Folder(P, FolderRecord.Parent);
        public RDOStore Store => Store(P, FolderRecord.Store);
        public RDOFolderFields FolderFields => new RDOFolderFieldsClass(P, FolderRecord);
        /// <summary>Whether the folder's contacts show in the address book (set by reflection in the add-in).</summary>
        public bool ShowAsOutlookAB
        {
            get { return FolderRecord.ShowAsAddressBook; }
            set { lock (P.SyncRoot) FolderRecord.ShowAsAddressBook = value; }
        }
        public void Save() { }
    }

    public class RDOFoldersClass : RdoList<RDOFolder>, IRDOFolders, RDOFolders
    {
        readonly MapiProfile P;
        readonly FolderRecord _parent;
        internal RDOFoldersClass(MapiProfile p, FolderRecord parent) { P = p; _parent = parent; }
        protected override List<RDOFolder> Snapshot() => P.Snapshot(_parent.Children).Select(f => RdoObject.Folder(P, f)).ToList();
        protected override string NameOf(RDOFolder item) => item.Name;

        /// <summary>A new subfolder; Type is an OlDefaultFolders number (10 contacts, 9 calendar, ...), else the parent's kind.</summary>
        public RDOFolder Add(string Name, object Type = null)
        {
            string cls;
            switch (RdoObject.IsMissing(Type) ? -1 : Convert.ToInt32(Type))
            {
                case -1: cls = _parent.ContainerClass; break;
                case 9: cls = "IPF.Appointment"; break;
                case 10: cls = "IPF.Contact"; break;
                case 11: cls = "IPF.Journal"; break;
                case 12: cls = "IPF.StickyNote"; break;
                case 13: cls = "IPF.Task"; break;
                default: cls = "IPF.Note"; break;
            }
            lock (P.SyncRoot)
            {
                if (_parent.Children.Any(c => string.Equals(c.Name, Name, StringComparison.OrdinalIgnoreCase)))
                    throw new COMException("Error in Folders.Add: MAPI_E_COLLISION (" + Name + ")", unchecked((int)0x80040604));
                return RdoObject.Folder(P, P.AddFolder(_parent, Name, cls));
            }
        }

        public MAPITable MAPITable => new MAPITableClass(P, () => P.Snapshot(_parent.Children).Cast<object>().ToList(), null);
    }

    public class RDOItemsClass : RdoList<RDOMail>, RDOItems, IProfileListener
    {
        readonly MapiProfile P;
        readonly FolderRecord _folder;
        RDOItemsItemAddHandler _itemAdd;
        Func<MessageRecord, bool> _filter;
        int _found;    // position of the last match of Find/FindNext

        internal RDOItemsClass(MapiProfile p, FolderRecord folder) { P = p; _folder = folder; }

        List<MessageRecord> Records() => P.Snapshot(_folder.Messages);
        protected override List<RDOMail> Snapshot()
        {
            lock (P.SyncRoot) return _folder.Messages.Select(m => (RDOMail)RdoObject.Message(P, m, _folder)).ToList();
        }

        /// <summary>A new, unsaved item: Type is a message class ("IPM.Contact"), an rdoItemType, or the folder's kind.
        /// It gets its entry ID when first saved.</summary>
        public RDOMail Add(object Type = null)
        {
            if (_folder.ReadOnly) throw new COMException("Error in Items.Add: MAPI_E_NO_ACCESS", unchecked((int)0x80070005));
            string cls = Type as string;
            if (cls == null)
            {
                switch (RdoObject.IsMissing(Type) ? _folder.DefaultItemType : Convert.ToInt32(Type))
                {
                    case 1: cls = "IPM.Appointment"; break;
                    case 2: cls = "IPM.Contact"; break;
                    default: cls = "IPM.Note"; break;
                }
            }
            return RdoObject.Message(P, new MessageRecord(cls), _folder);
        }

        /// <summary>The first item matching a filter such as
        /// "SELECT a, b FROM Folder WHERE a='x' OR b='y''s'" (also AND; =, &lt;&gt;, &lt;, &gt;, &lt;=, &gt;=), or null.</summary>
        public RDOMail Find(string Filter)
        {
            _filter = ParseFilter(Filter);
            _found = 0;
            return FindNext();
        }

        public RDOMail FindNext()
        {
            if (_filter == null) return null;
            lock (P.SyncRoot)
            {
                var list = _folder.Messages;
                for (int i = _found; i < list.Count; i++)
                {
                    if (!_filter(list[i])) continue;
                    _found = i + 1;
                    return RdoObject.Message(P, list[i], _folder);
                }
                _found = list.Count;
                return null;
            }
        }

        public MAPITable MAPITable => new MAPITableClass(P, () => Records().Cast<object>().ToList(), _folder);

        public event RDOItemsItemAddHandler ItemAdd
        {
            add { P.Listen(this); _itemAdd += value; }
            remove { _itemAdd -= value; }
        }

        void IProfileListener.OnProfileEvent(ProfileEvent e)
        {
            if (e.Kind != ProfileChange.ItemAdded || e.Folder != _folder || _itemAdd == null) return;
            RDOMail item;
            lock (P.SyncRoot) item = RdoObject.Message(P, e.Message, _folder);
            _itemAdd(item);
        }

        #region Filter

        /// <summary>A property of a record by name: EntryID, MessageClass, the times, a property or a user property.</summary>
        internal static object Value(MessageRecord m, string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "entryid": return m.Id;
                case "messageclass": return m.MessageClass;
                case "creationtime": return m.CreationTime;
                case "receivedtime": return m.ReceivedTime;
                case "lastmodificationtime": return m.LastModificationTime;
            }
            return m.Get(name) ?? m.FindUserProperty(name)?.Value;
        }

        internal static Func<MessageRecord, bool> ParseFilter(string sql)
        {
            var literals = new List<string>();
            var text = Regex.Replace(sql, "'((?:[^']|'')*)'", lit => { literals.Add(lit.Groups[1].Value.Replace("''", "'")); return "\u0001" + (literals.Count - 1) + "\u0001"; });
            var where = Regex.Match(text, @"\bWHERE\b(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (where.Success) text = where.Groups[1].Value;
            // Conditions combine only as ORs of AND groups split on those words, and brackets
            // around a condition are trimmed without grouping anything. NOT, LIKE and other
            // operators fail to parse and throw, which a SQL WHERE clause would accept. Quoted
            // literals were swapped out beforehand, so an OR or AND inside quotes does not split.
            var any = Regex.Split(text, @"\s+OR\s+", RegexOptions.IgnoreCase)
                .Select(group => Regex.Split(group, @"\s+AND\s+", RegexOptions.IgnoreCase).Select(cond => Condition(cond, literals)).ToList())
                .ToList();
            return m => any.Any(all => all.All(c => c(m)));
        }

        static Func<MessageRecord, bool> Condition(string cond, List<string> literals)
        {
            var c = Regex.Match(cond.Trim().Trim('(', ')').Trim(), @"^\[?""?([\w:\-/.]+)""?\]?\s*(=|<>|>=|<=|>|<)\s*(.+)$");
            if (!c.Success) throw new COMException("Error in Find: cannot parse the condition '" + cond + "' (MAPI_E_INVALID_PARAMETER)", unchecked((int)0x80070057));
            string name = c.Groups[1].Value, op = c.Groups[2].Value, raw = c.Groups[3].Value.Trim();
            var lit = Regex.Match(raw, "^\u0001(\\d+)\u0001$");
            string literal = lit.Success ? literals[int.Parse(lit.Groups[1].Value)] : raw;
            return m =>
            {
                var v = Value(m, name);
                if (v == null) return false;
                int cmp;
                if (v is DateTime d && DateTime.TryParse(literal, CultureInfo.CurrentCulture, DateTimeStyles.None, out var ld)) cmp = d.CompareTo(ld);
                else if (!(v is string) && double.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out var dv)
                         && double.TryParse(literal, NumberStyles.Float, CultureInfo.InvariantCulture, out var lv)) cmp = dv.CompareTo(lv);
                else cmp = string.Compare(Convert.ToString(v, CultureInfo.InvariantCulture), literal, StringComparison.OrdinalIgnoreCase);
                switch (op)
                {
                    case "=": return cmp == 0;
                    case "<>": return cmp != 0;
                    case ">=": return cmp >= 0;
                    case "<=": return cmp <= 0;
                    case ">": return cmp > 0;
                    default: return cmp < 0;
                }
            };
        }

        #endregion
    }

    /// <summary>A table over a snapshot of stores, folders or messages. Columns are property tags (a long[] or a string
    /// of tags/names); GetRows gives one object[] per row in column order. ExecSQL runs a SELECT over the rows.</summary>
    public class MAPITableClass : MAPITable
    {
        readonly MapiProfile P;
        readonly Func<List<object>> _rows;
        readonly FolderRecord _folder;
        object[] _columns = { 0x0FFF0102 };
        object _columnsSet;
        int _pos;

        internal MAPITableClass(MapiProfile p, Func<List<object>> rows, FolderRecord folder) { P = p; _rows = rows; _folder = folder; }

        public object Columns
        {
            get { return _columnsSet; }
            set
            {
                _columnsSet = value;
                var items = value is string s ? s.Split(',').Cast<object>() : ((System.Collections.IEnumerable)value).Cast<object>();
                _columns = items.Select(c => RdoObject.Tag(c) is int t ? (object)t : c.ToString().Trim(' ', '"')).ToArray();
            }
        }

        public int RowCount => _rows().Count;
        public void GoToFirst() { _pos = 0; }

        public object GetRows(int Count)
        {
            var rows = _rows().Skip(_pos).Take(Count).Select(r => _columns.Select(c => Cell(r, c)).ToArray()).ToArray();
            _pos += rows.Length;
            return rows;
        }

        object Cell(object record, object column) =>
            column is int tag ? P.ReadTag(record, tag) : record is MessageRecord m ? RDOItemsClass.Value(m, (string)column) : null;

        public dynamic ExecSQL(string SQL)
        {
            var select = Regex.Match(SQL, @"^\s*SELECT\s+(.*?)\s+FROM\b", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            var filter = Regex.IsMatch(SQL, @"\bWHERE\b", RegexOptions.IgnoreCase) ? RDOItemsClass.ParseFilter(SQL) : (m => true);
            var names = select.Success ? select.Groups[1].Value.Split(',').Select(n => n.Trim()).ToArray() : new[] { "EntryID" };
            // Only message rows pass, so over the table of a folder's subfolders the recordset is
            // always empty. The selected names are looked up through Value, so they resolve to
            // properties and user properties by name rather than to tags.
            var rows = _rows().OfType<MessageRecord>().Where(filter)
                .Select(m => names.ToDictionary(n => n, n => RDOItemsClass.Value(m, n), StringComparer.OrdinalIgnoreCase)).ToList();
            return new RecordsetClass(rows);
        }
    }

    /// <summary>The ADO-like result of MAPITable.ExecSQL: MoveFirst, EOF, MoveNext, Fields[name].Value.</summary>
    public class RecordsetClass
    {
        readonly List<Dictionary<string, object>> _rows;
        int _pos;
        internal RecordsetClass(List<Dictionary<string, object>> rows) { _rows = rows; }
        public bool EOF => _pos >= _rows.Count;
        public int RecordCount => _rows.Count;
        public void MoveFirst() { _pos = 0; }
        public void MoveNext() { _pos++; }
        public RecordsetFields Fields => new RecordsetFields(_rows[_pos]);
    }

    public class RecordsetFields
    {
        readonly Dictionary<string, object> _row;
        internal RecordsetFields(Dictionary<string, object> row) { _row = row; }
        public RecordsetField this[string name] => new RecordsetField { Value = _row.TryGetValue(name, out var v) ? v : null };
    }

    public class RecordsetField { public object Value { get; set; } }

    public class RDOFolderFieldsClass : RDOFolderFields
    {
        readonly MapiProfile P;
        readonly FolderRecord _folder;
        internal RDOFolderFieldsClass(MapiProfile p, FolderRecord folder) { P = p; _folder = folder; }

        public RDOFolderField Find(string Name) { lock (P.SyncRoot) return _folder.Fields.ContainsKey(Name) ? new RDOFolderFieldClass(Name, _folder.Fields[Name]) : null; }

        public RDOFolderField Add(string Name, rdoUserPropertyType Type, object DisplayFormat = null, object Formula = null)
        {
            lock (P.SyncRoot) _folder.Fields[Name] = (int)Type;
            return new RDOFolderFieldClass(Name, (int)Type);
        }

        /// <summary>Fields are written by Add already.</summary>
        public void Save() { }
    }

    public class RDOFolderFieldClass : RDOFolderField
    {
        internal RDOFolderFieldClass(string name, int type) { Name = name; Type = (rdoUserPropertyType)type; }
        public string Name { get; }
        public rdoUserPropertyType Type { get; }
    }
}
