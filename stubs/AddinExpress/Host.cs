// Stand-in for Add-in Express (AddinExpress.MSO): the calls Outlook makes on a COM add-in module
// (connect, start-up complete, begin shutdown, disconnect) and the user's actions on the add-in's
// ribbon, backstage, command bars and context menus, routed by control Id (or the module's field name)
// to the control's own event with the arguments Office passes. Written from what RenmeRa handles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using AddinExpress.OL;

namespace AddinExpress.MSO
{
    /// <summary>One control as the host sees it.</summary>
    public sealed class ADXControlInfo
    {
        internal ADXControlInfo(string id, string name, string kind, string caption, bool enabled, bool visible, bool shown, string parent)
        {
            Id = id; Name = name; Kind = kind; Caption = caption;
            Enabled = enabled; Visible = visible; Shown = shown; Parent = parent;
        }

        public string Id { get; }
        /// <summary>The module's field that holds the control.</summary>
        public string Name { get; }
        public string Kind { get; }
        public string Caption { get; }
        public bool Enabled { get; }
        /// <summary>The control's own Visible.</summary>
        public bool Visible { get; }
        /// <summary>Visible, and so are all its containers.</summary>
        public bool Shown { get; }
        /// <summary>Name (or Id) of the container, null for a tab, toolbar, menu or backstage view.</summary>
        public string Parent { get; }

        public override string ToString()
        {
            return string.Format("{0}\t{1}\t{2}\t\"{3}\"\t{4}\t{5}", Id, Name, Kind, Caption,
                                 Enabled ? "enabled" : "disabled", Shown ? "visible" : "hidden");
        }
    }

    public partial class ADXAddinModule
    {
        private sealed class Node
        {
            public object Control;
            public Node Parent;
            public Node Root { get { return Parent == null ? this : Parent.Root; } }
        }

        /// <summary>Outlook loads the add-in: host facts, application events, then AddinInitialize.</summary>
        public void Connect(object application, int hostMajorVersion)
        {
            HostApplication = application;
            HostMajorVersion = hostMajorVersion;
            foreach (var events in Components.OfType<ADXOutlookAppEvents>())
                events.Attach(this, application);
            RunSafely(() => AddinInitialize?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>Outlook has started: AddinStartupComplete, OnRibbonLoaded, then the forms of the active explorer.</summary>
        public void StartupComplete()
        {
            RunSafely(() => AddinStartupComplete?.Invoke(this, EventArgs.Empty));
            RunSafely(() => OnRibbonLoaded?.Invoke(this, new ADXRibbonUI()));
            var explorer = ActiveExplorer();
            if (explorer != null) ActivateExplorer(explorer);
        }

        /// <summary>An explorer window is activated: each forms manager creates and shows its forms for it (once).</summary>
        public void ActivateExplorer(object explorer)
        {
            foreach (var manager in Components.OfType<ADXOlFormsManager>())
                manager.ShowForms(explorer);
        }

        public void BeginShutdown()
        {
            RunSafely(() => AddinBeginShutdown?.Invoke(this, EventArgs.Empty));
        }

        public void Disconnect()
        {
            Dispose();
        }

        /// <summary>The user opens the File tab: OnShow of each backstage view.</summary>
        public void ShowBackstage()
        {
            var explorer = ActiveExplorer();
            foreach (var view in Components.OfType<ADXBackstageView>())
                RunSafely(() => view.RaiseOnShow(explorer));
        }

        /// <summary>
        /// A context menu is about to show (BeforeAddControls, or the Visible query of its ribbon menus)
        /// for the selection; answers the menu's controls afterwards. id: the menu's Id, tag, field name
        /// or one of its context menu names (e.g. "Outlook.Explorer.ContextMenuMailItem").
        /// </summary>
        public IList<ADXControlInfo> ShowContextMenu(string id, object context = null)
        {
            var nodes = Tree();
            var root = Find(nodes, id).Root;
            PrepareMenu(root, context ?? ContextOf(root), nodes);
            return nodes.Where(n => n.Root == root).Select(Describe).ToList();
        }

        /// <summary>
        /// The user clicks a control: a button's Click/OnClick, a check box's OnClick with its new state.
        /// A context-menu control's menu is prepared first. False when the control is hidden or disabled.
        /// </summary>
        public bool Click(string id, object context = null)
        {
            var nodes = Tree();
            var node = Find(nodes, id);
            var ctx = context ?? ContextOf(node.Root);
            PrepareMenu(node.Root, ctx, nodes);
            if (!IsAvailable(node)) return false;
            var control = new ADXRibbonControlArgument(IdOf(node.Control), ctx);
            switch (node.Control)
            {
                case ADXCommandBarButton button:
                    RunSafely(button.RaiseClick);
                    break;
                case ADXRibbonButton button:
                    RunSafely(() => button.RaiseOnClick(control, false));
                    break;
                case ADXBackstageButtonBase button:
                    RunSafely(() => button.RaiseOnClick(control));
                    break;
                case ADXBackstageTaskGroupTask task:
                    RunSafely(() => task.RaiseOnClick(control));
                    break;
                case ADXBackstageCheckBoxBase checkBox:
                    RunSafely(() => checkBox.Toggle(control, !checkBox.Pressed));
                    break;
                default:
                    throw new InvalidOperationException(id + " cannot be clicked");
            }
            return true;
        }

        /// <summary>
        /// The user changes a value: a drop-down or radio group item (Id, caption or index), an edit box
        /// text, a check box state (true/false). The control's value changes before its event.
        /// False when the control is hidden or disabled.
        /// </summary>
        public bool SetValue(string id, string value, object context = null)
        {
            var nodes = Tree();
            var node = Find(nodes, id);
            var ctx = context ?? ContextOf(node.Root);
            if (!IsAvailable(node)) return false;
            var control = new ADXRibbonControlArgument(IdOf(node.Control), ctx);
            switch (node.Control)
            {
                case ADXBackstageItemsControl list:
                    int index = list.IndexOf(value);
                    if (index < 0) throw new ArgumentException("No item '" + value + "' in " + id);
                    RunSafely(() => list.Select(control, index));
                    break;
                case ADXBackstageEditBox editBox:
                    RunSafely(() => editBox.Change(control, value));
                    break;
                case ADXBackstageCheckBoxBase checkBox:
                    bool pressed = bool.Parse(value);
                    RunSafely(() => checkBox.Toggle(control, pressed));
                    break;
                default:
                    throw new InvalidOperationException(id + " has no value to set");
            }
            return true;
        }

        /// <summary>Every control of the toolbars, context menus, ribbon and backstage, containers first; each context
        /// menu as it would show for the explorer's selection.</summary>
        public IList<ADXControlInfo> ListControls()
        {
            var nodes = Tree();
            foreach (var root in nodes.Where(n => n.Parent == null && (n.Control is ADXContextMenu || n.Control is ADXRibbonContextMenu)))
                PrepareMenu(root, ContextOf(root), nodes);
            return nodes.Select(Describe).ToList();
        }

        /// <summary>Creates the Options page named by PageType, for the host's Options dialog.</summary>
        public ADXOlPropertyPage CreatePropertyPage()
        {
            var type = GetType().Assembly.GetType(PageType ?? string.Empty)
                       ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(PageType ?? string.Empty)).FirstOrDefault(t => t != null);
            if (type == null) throw new TypeLoadException("No property page class " + PageType);
            try
            {
                return (ADXOlPropertyPage)Activator.CreateInstance(type);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException ?? ex;
            }
        }

        // ---- the control tree ----

        private List<Node> Tree()
        {
            var nodes = new List<Node>();
            foreach (var bar in CommandBars)
                Walk(bar, null, nodes);
            foreach (var component in Components)
            {
                if (component is ADXRibbonTab || component is ADXRibbonContextMenu || component is ADXBackstageView)
                    Walk(component, null, nodes);
            }
            return nodes;
        }

        private static void Walk(object control, Node parent, List<Node> nodes)
        {
            var node = new Node { Control = control, Parent = parent };
            nodes.Add(node);
            IEnumerable children = null;
            switch (control)
            {
                case ADXCommandBar bar: children = bar.Controls; break;
                case ADXCommandBarControl barControl: children = barControl.Children; break;
                case ADXRibbonComponent ribbon: children = ribbon.Children; break;
            }
            foreach (var child in children ?? Enumerable.Empty<object>())
                Walk(child, node, nodes);
        }

        private Node Find(List<Node> nodes, string id)
        {
            var names = FieldNames();
            var node = nodes.FirstOrDefault(n => IdOf(n.Control) == id)
                       ?? nodes.FirstOrDefault(n => names.TryGetValue(n.Control, out var name) && name == id)
                       ?? nodes.FirstOrDefault(n => n.Control is ADXRibbonContextMenu menu && menu.ContextMenuNames.Contains(id));
            if (node == null) throw new ArgumentException("No control '" + id + "'");
            return node;
        }

        // The names of the module's fields that hold components (what the designer called them).
        private Dictionary<object, string> FieldNames()
        {
            var names = new Dictionary<object, string>();
            for (var type = GetType(); type != null && type != typeof(ADXAddinModule); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(IComponent).IsAssignableFrom(field.FieldType)) continue;
                    var value = field.GetValue(this);
                    if (value != null && !names.ContainsKey(value)) names.Add(value, field.Name);
                }
            }
            return names;
        }

        private static string IdOf(object control)
        {
            switch (control)
            {
                case ADXRibbonComponent ribbon: return ribbon.Id;
                case ADXCommandBarControl barControl: return barControl.ControlTag;
                case ADXCommandBar bar: return bar.CommandBarTag;
                default: return null;
            }
        }

        private static void State(object control, out string caption, out bool enabled, out bool visible)
        {
            switch (control)
            {
                case ADXRibbonComponent ribbon: caption = ribbon.Caption; enabled = ribbon.Enabled; visible = ribbon.Visible; break;
                case ADXCommandBarControl barControl: caption = barControl.Caption; enabled = barControl.Enabled; visible = barControl.Visible; break;
                case ADXCommandBar bar: caption = bar.CommandBarName; enabled = true; visible = true; break;
                default: caption = null; enabled = true; visible = true; break;
            }
        }

        // Shown and usable: the control and every container visible and enabled.
        private static bool IsAvailable(Node node)
        {
            for (var n = node; n != null; n = n.Parent)
            {
                State(n.Control, out _, out bool enabled, out bool visible);
                if (!enabled || !visible) return false;
            }
            return true;
        }

        private ADXControlInfo Describe(Node node)
        {
            var names = FieldNames();
            State(node.Control, out string caption, out bool enabled, out bool visible);
            bool shown = true;
            for (var n = node; n != null; n = n.Parent)
            {
                State(n.Control, out _, out _, out bool v);
                shown &= v;
            }
            names.TryGetValue(node.Control, out string name);
            string parent = null;
            if (node.Parent != null)
                parent = names.TryGetValue(node.Parent.Control, out string parentName) ? parentName : IdOf(node.Parent.Control);
            return new ADXControlInfo(IdOf(node.Control), name, node.Control.GetType().Name, caption, enabled, visible, shown, parent);
        }

        // Before a menu shows: BeforeAddControls of a command-bar context menu, or the Visible query of
        // each menu of a ribbon context menu.
        private void PrepareMenu(Node root, object context, List<Node> nodes)
        {
            if (root.Control is ADXContextMenu contextMenu)
            {
                RunSafely(contextMenu.RaiseBeforeAddControls);
            }
            else if (root.Control is ADXRibbonContextMenu)
            {
                foreach (var menu in nodes.Where(n => n.Root == root).Select(n => n.Control).OfType<ADXRibbonMenu>())
                    RunSafely(() => menu.QueryVisible(context));
            }
        }

        // Context menus act on the explorer's selection; the ribbon and backstage on the explorer.
        private object ContextOf(Node root)
        {
            var explorer = ActiveExplorer();
            if (root.Control is ADXContextMenu || root.Control is ADXRibbonContextMenu)
                return GetMember(explorer, "Selection");
            return explorer;
        }

        private object ActiveExplorer()
        {
            return GetMember(HostApplication, "ActiveExplorer");
        }

        // Reads a parameterless property or calls a parameterless method of an Outlook object, on its class
        // or one of its interfaces. Null when there is none or it fails (Outlook throws on an empty selection).
        private static object GetMember(object target, string name)
        {
            if (target == null) return null;
            try
            {
                var type = target.GetType();
                foreach (var t in new[] { type }.Concat(type.GetInterfaces()))
                {
                    var property = t.GetProperties().FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
                    if (property != null) return property.GetValue(target, null);
                    var method = t.GetMethods().FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
                    if (method != null) return method.Invoke(target, null);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
