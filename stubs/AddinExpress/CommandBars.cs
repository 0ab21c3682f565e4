// Stand-in for Add-in Express (AddinExpress.MSO): Office command bars (the Outlook explorer toolbar and
// the item, folder and contact context menus) with their buttons and popups, written from what RenmeRa
// calls. The host raises their events through ADXAddinModule (Host.cs).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    /// <summary>
    /// Only the icon-and-caption style is declared, with the value 3 that Office's own button style
    /// enum uses for it. Add-in Express also lists the other button styles.
    /// </summary>
    public enum ADXMsoButtonStyle { adxMsoButtonIconAndCaption = 3 }
    /// <summary>
    /// This enum has no members, so only 0 or a cast number can be stored in a Position. Add-in
    /// Express names each bar position here, such as top, left and floating.
    /// </summary>
    public enum ADXMsoBarPosition { }

    [Flags]
    public enum ADXOlExplorerItemTypes
    {
        olMailItem = 1, olAppointmentItem = 2, olContactItem = 4, olTaskItem = 8,
        olJournalItem = 16, olNoteItem = 32, olPostItem = 64, olDistributionListItem = 128
    }

    /// <summary>
    /// Only the contact type is declared. Add-in Express also lists the other Outlook item types an
    /// inspector can show.
    /// </summary>
    [Flags] public enum ADXOlInspectorItemTypes { olContactItem = 4 }

    public delegate void ADXClick_EventHandler(object sender);

    public class ADXBaseControlCollection : List<ADXCommandBarControl> { }

    public class ADXCommandBarControl : Component
    {
        public ADXCommandBarControl(IContainer container) { container?.Add(this); }
        public string ControlTag { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public bool BeginGroup { get; set; }
        public bool Temporary { get; set; }
        public int UpdateCounter { get; set; }
        public ADXOlExplorerItemTypes OlExplorerItemTypes { get; set; }
        public ADXOlInspectorItemTypes OlInspectorItemTypes { get; set; }
        public ADXCommandBarPopup AsPopup { get { return this as ADXCommandBarPopup; } }
        internal virtual IEnumerable<ADXCommandBarControl> Children { get { return Enumerable.Empty<ADXCommandBarControl>(); } }
    }

    public class ADXCommandBarButton : ADXCommandBarControl
    {
        public ADXCommandBarButton(IContainer container) : base(container) { }
        public int Image { get; set; } = -1;
        public ImageList ImageList { get; set; }
        public Color ImageTransparentColor { get; set; }
        public ADXMsoButtonStyle Style { get; set; }
        public event ADXClick_EventHandler Click;
        internal void RaiseClick() { Click?.Invoke(this); }
    }

    public class ADXCommandBarPopup : ADXCommandBarControl
    {
        public ADXCommandBarPopup(IContainer container) : base(container) { }
        public ADXBaseControlCollection Controls { get; } = new ADXBaseControlCollection();
        internal override IEnumerable<ADXCommandBarControl> Children { get { return Controls; } }
    }

    public class ADXCommandBar : Component
    {
        public ADXCommandBar(IContainer container) { container?.Add(this); }
        public string CommandBarTag { get; set; }
        public string CommandBarName { get; set; }
        public ADXBaseControlCollection Controls { get; } = new ADXBaseControlCollection();
        public bool Temporary { get; set; }
        public int UpdateCounter { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }
    }

    public class ADXOlExplorerCommandBar : ADXCommandBar
    {
        public ADXOlExplorerCommandBar(IContainer container) : base(container) { }
        public ADXOlExplorerItemTypes ItemTypes { get; set; }
        // Set from a background thread by the add-in: plain values, each read or written whole.
        public ADXMsoBarPosition Position { get; set; }
        public int RowIndex { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
    }

    public class ADXContextMenu : ADXCommandBar
    {
        public ADXContextMenu(IContainer container) : base(container) { }
        public ADXOfficeHostApp SupportedApp { get; set; }
        public event EventHandler BeforeAddControls;
        internal void RaiseBeforeAddControls() { BeforeAddControls?.Invoke(this, EventArgs.Empty); }
    }
}
