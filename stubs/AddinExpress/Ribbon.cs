// Stand-in for Add-in Express (AddinExpress.MSO): Office ribbon tab, groups, buttons, menus and ribbon
// context menus, written from what RenmeRa calls. The host raises their events through ADXAddinModule
// (Host.cs).
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    /// <summary>The control Office passes to a callback: its Id and the window or selection it acts on.</summary>
    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
    }

    /// <summary>
    /// This interface is empty in this stub, so the ribbon passed to OnRibbonLoaded offers no
    /// Invalidate or InvalidateControl, which Office's ribbon UI object has.
    /// </summary>
    public interface IRibbonUI { }

    internal sealed class ADXRibbonControlArgument : IRibbonControl
    {
        public ADXRibbonControlArgument(string id, object context) { Id = id; Context = context; }
        public string Id { get; }
        public object Context { get; }
    }

    internal sealed class ADXRibbonUI : IRibbonUI { }

    /// <summary>
    /// This stub has only two ribbon flags, while Add-in Express defines many more for other
    /// Outlook, Word and Excel ribbons.
    /// </summary>
    [Flags] public enum ADXRibbons { msrOutlookExplorer = 1, msrOutlookMailCompose = 2 }
    /// <summary>
    /// This stub has only Large, while Add-in Express also has a Regular size.
    /// </summary>
    public enum ADXRibbonXControlSize { Large = 1 }
    /// <summary>
    /// This stub has only Visible, while Add-in Express also lets handlers answer for other
    /// properties such as Caption and Enabled.
    /// </summary>
    public enum ADXRibbonControlPropertyType { Visible = 1 }

    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);
    public delegate void ADXRibbonOnClick_EventHandler(object sender, IRibbonControl control);
    public delegate void ADXRibbonOnActionChange_EventHandler(object sender, IRibbonControl control, string text);
    public delegate void ADXRibbonPropertyChanging_EventHandler(object sender, ADXRibbonPropertyChangingEventArgs e);
    public delegate void ADXRibbonLoaded_EventHandler(object sender, IRibbonUI ribbon);

    public class ADXRibbonPropertyChangingEventArgs : EventArgs
    {
        public ADXRibbonPropertyChangingEventArgs(ADXRibbonControlPropertyType propertyType, object context, object value)
        {
            PropertyType = propertyType;
            Context = context;
            Value = value;
        }

        public ADXRibbonControlPropertyType PropertyType { get; }
        public object Context { get; }
        public object Value { get; set; }
    }

    /// <summary>What every ribbon and backstage control has.</summary>
    public class ADXRibbonComponent : Component
    {
        public ADXRibbonComponent(IContainer container) { container?.Add(this); }
        public string Id { get; set; }
        public ADXRibbons Ribbons { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public int Image { get; set; } = -1;
        public ImageList ImageList { get; set; }
        public Color ImageTransparentColor { get; set; }

        /// <summary>The controls shown inside this one, for the host.</summary>
        internal virtual IEnumerable Children { get { return Enumerable.Empty<object>(); } }
    }

    public class ADXRibbonTab : ADXRibbonComponent
    {
        public ADXRibbonTab(IContainer container) : base(container) { }
        public ADXList<ADXRibbonGroup> Controls { get; } = new ADXList<ADXRibbonGroup>();
        internal override IEnumerable Children { get { return Controls; } }
    }

    public class ADXRibbonGroup : ADXRibbonComponent
    {
        public ADXRibbonGroup(IContainer container) : base(container) { }
        public ADXList<ADXRibbonComponent> Controls { get; } = new ADXList<ADXRibbonComponent>();
        internal override IEnumerable Children { get { return Controls; } }
    }

    public class ADXRibbonButton : ADXRibbonComponent
    {
        public ADXRibbonButton(IContainer container) : base(container) { }
        public ADXRibbonXControlSize Size { get; set; }
        public event ADXRibbonOnAction_EventHandler OnClick;
        internal void RaiseOnClick(IRibbonControl control, bool pressed) { OnClick?.Invoke(this, control, pressed); }
    }

    public class ADXRibbonMenu : ADXRibbonComponent
    {
        public ADXRibbonMenu(IContainer container) : base(container) { }
        public ADXList<ADXRibbonComponent> Controls { get; } = new ADXList<ADXRibbonComponent>();
        public event ADXRibbonPropertyChanging_EventHandler PropertyChanging;
        internal override IEnumerable Children { get { return Controls; } }

        /// <summary>Office asks whether the menu is visible: the handlers may answer through e.Value.</summary>
        internal void QueryVisible(object context)
        {
            bool before = Visible;
            var e = new ADXRibbonPropertyChangingEventArgs(ADXRibbonControlPropertyType.Visible, context, before);
            PropertyChanging?.Invoke(this, e);
            // A handler either answers through e.Value or sets Visible itself.
            if (e.Value is bool answer && answer != before)
                Visible = answer;
        }
    }

    public class ADXRibbonContextMenu : ADXRibbonComponent
    {
        public ADXRibbonContextMenu(IContainer container) : base(container) { }
        public ADXList<string> ContextMenuNames { get; } = new ADXList<string>();
        public ADXList<ADXRibbonComponent> Controls { get; } = new ADXList<ADXRibbonComponent>();
        internal override IEnumerable Children { get { return Controls; } }
    }

    public class ADXRibbonCustomComboBox : ADXRibbonComponent
    {
        public ADXRibbonCustomComboBox(IContainer container) : base(container) { }
        public ADXList<ADXRibbonItem> Items { get; } = new ADXList<ADXRibbonItem>();
        internal override IEnumerable Children { get { return Items; } }
    }

    public class ADXRibbonComboBox : ADXRibbonCustomComboBox
    {
        public ADXRibbonComboBox(IContainer container) : base(container) { }
    }

    public class ADXRibbonItem : ADXRibbonComponent
    {
        public ADXRibbonItem(IContainer container) : base(container) { }
    }
}
