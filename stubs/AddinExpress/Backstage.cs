// Stand-in for Add-in Express (AddinExpress.MSO): the Office backstage view (File tab) with its tab, task
// group, groups, buttons, check boxes, drop-downs, radio groups, edit box and labels, written from what
// RenmeRa calls. The host raises their events through ADXAddinModule (Host.cs).
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;

namespace AddinExpress.MSO
{
    /// <summary>
    /// Each of these enums declares only the single member used here, with a fixed value. Add-in
    /// Express defines the full range of button styles, expand styles, alignments and task sizes,
    /// so no other value can be named against this stub.
    /// </summary>
    public enum ADXBackstageGroupButtonStyle { adxButtonWithCaptionShowDescription = 1 }
    public enum ADXBackstageControlExpandStyle { adxBackstageControlFitContent = 1 }
    public enum ADXBackstageChildrenAlignmentStyle { adxChildrenAlignHorizontal = 1 }
    public enum ADXBackstageContentAlignmentStyle { adxContentAlignStretch = 1 }
    public enum ADXBackstageAllowedTaskSizes { adxTaskAllowMedium = 1 }

    public delegate void ADXBackstage_EventHandler(object sender, object context);

    public class ADXBackstageComponent : ADXRibbonComponent
    {
        public ADXBackstageComponent(IContainer container) : base(container) { }
        public ADXBackstageControlExpandStyle Expand { get; set; }
        public ADXBackstageItem AsBackstageItem { get { return this as ADXBackstageItem; } }
        public ADXBackstageCheckBox AsBackstageCheckBox { get { return this as ADXBackstageCheckBox; } }
    }

    public class ADXBackstageView : ADXBackstageComponent
    {
        public ADXBackstageView(IContainer container) : base(container) { }
        public ADXList<ADXBackstageTab> Controls { get; } = new ADXList<ADXBackstageTab>();
        public event ADXBackstage_EventHandler OnShow;
        internal override IEnumerable Children { get { return Controls; } }
        internal void RaiseOnShow(object context) { OnShow?.Invoke(this, context); }
    }

    public class ADXBackstageTab : ADXBackstageComponent
    {
        public ADXBackstageTab(IContainer container) : base(container) { }
        public int ColumnWidthPercent { get; set; }
        public string InsertBeforeIdMso { get; set; }
        public ADXList<ADXBackstageComponent> FirstColumn { get; } = new ADXList<ADXBackstageComponent>();
        public ADXList<ADXBackstageComponent> SecondColumn { get; } = new ADXList<ADXBackstageComponent>();
        internal override IEnumerable Children { get { return FirstColumn.Concat(SecondColumn); } }
    }

    public class ADXBackstageTaskGroup : ADXBackstageComponent
    {
        public ADXBackstageTaskGroup(IContainer container) : base(container) { }
        public ADXBackstageAllowedTaskSizes AllowedTaskSizes { get; set; }
        public ADXList<ADXBackstageTaskGroupCategory> Controls { get; } = new ADXList<ADXBackstageTaskGroupCategory>();
        internal override IEnumerable Children { get { return Controls; } }
    }

    public class ADXBackstageTaskGroupCategory : ADXBackstageComponent
    {
        public ADXBackstageTaskGroupCategory(IContainer container) : base(container) { }
        public ADXList<ADXBackstageTaskGroupTask> Controls { get; } = new ADXList<ADXBackstageTaskGroupTask>();
        internal override IEnumerable Children { get { return Controls; } }
    }

    public class ADXBackstageTaskGroupTask : ADXBackstageComponent
    {
        public ADXBackstageTaskGroupTask(IContainer container) : base(container) { }
        public event ADXRibbonOnClick_EventHandler OnClick;
        internal void RaiseOnClick(IRibbonControl control) { OnClick?.Invoke(this, control); }
    }

    public class ADXBackstageGroup : ADXBackstageComponent
    {
        public ADXBackstageGroup(IContainer container) : base(container) { }
        public ADXList<ADXBackstageComponent> PrimaryItem { get; } = new ADXList<ADXBackstageComponent>();
        public ADXList<ADXBackstageComponent> TopItems { get; } = new ADXList<ADXBackstageComponent>();
        internal override IEnumerable Children { get { return PrimaryItem.Concat(TopItems); } }
    }

    public class ADXBackstageButtonBase : ADXBackstageComponent
    {
        public ADXBackstageButtonBase(IContainer container) : base(container) { }
        public event ADXRibbonOnClick_EventHandler OnClick;
        internal void RaiseOnClick(IRibbonControl control) { OnClick?.Invoke(this, control); }
    }

    public class ADXBackstageRegularButton : ADXBackstageButtonBase
    {
        public ADXBackstageRegularButton(IContainer container) : base(container) { }
    }

    public class ADXBackstageGroupButton : ADXBackstageButtonBase
    {
        public ADXBackstageGroupButton(IContainer container) : base(container) { }
        public ADXBackstageGroupButtonStyle Style { get; set; }
    }

    public class ADXBackstageLabelControl : ADXBackstageComponent
    {
        public ADXBackstageLabelControl(IContainer container) : base(container) { }
    }

    public class ADXBackstageLayoutContainer : ADXBackstageComponent
    {
        public ADXBackstageLayoutContainer(IContainer container) : base(container) { }
        public ADXBackstageContentAlignmentStyle ChildrenAlign { get; set; }
        public ADXBackstageChildrenAlignmentStyle ChildrenLayout { get; set; }
        public ADXList<ADXBackstageComponent> Controls { get; } = new ADXList<ADXBackstageComponent>();
        internal override IEnumerable Children { get { return Controls; } }
    }

    public class ADXBackstageCheckBoxBase : ADXBackstageComponent
    {
        public ADXBackstageCheckBoxBase(IContainer container) : base(container) { }
        public bool Pressed { get; set; }
        public event ADXRibbonOnAction_EventHandler OnClick;
        /// <summary>The user ticks or clears the box: Pressed changes, then OnClick gets the new state.</summary>
        internal void Toggle(IRibbonControl control, bool pressed)
        {
            Pressed = pressed;
            OnClick?.Invoke(this, control, pressed);
        }
    }

    public class ADXBackstageCheckBox : ADXBackstageCheckBoxBase
    {
        public ADXBackstageCheckBox(IContainer container) : base(container) { }
    }

    /// <summary>Drop-down and radio group: a list of items, one selected.</summary>
    public class ADXBackstageItemsControl : ADXBackstageComponent
    {
        public ADXBackstageItemsControl(IContainer container) : base(container) { }
        public ADXList<ADXBackstageItem> Items { get; } = new ADXList<ADXBackstageItem>();
        public int SelectedItemIndex { get; set; }
        public event ADXRibbonOnActionChange_EventHandler OnChange;
        internal override IEnumerable Children { get { return Items; } }

        /// <summary>The index of the item with this Id, caption or index; -1 when there is none.</summary>
        internal int IndexOf(string value)
        {
            int index = Items.FindIndex(i => i.Id == value || i.Caption == value);
            if (index < 0 && int.TryParse(value, out int number) && number >= 0 && number < Items.Count)
                index = number;
            return index;
        }

        /// <summary>The user picks an item: the selection changes, then OnChange gets its caption.</summary>
        internal void Select(IRibbonControl control, int index)
        {
            SelectedItemIndex = index;
            OnChange?.Invoke(this, control, Items[index].Caption);
        }
    }

    public class ADXBackstageDropDown : ADXBackstageItemsControl
    {
        public ADXBackstageDropDown(IContainer container) : base(container) { }
    }

    public class ADXBackstageRadioGroup : ADXBackstageItemsControl
    {
        public ADXBackstageRadioGroup(IContainer container) : base(container) { }
    }

    public class ADXBackstageEditBox : ADXBackstageComponent
    {
        public ADXBackstageEditBox(IContainer container) : base(container) { }
        public string Text { get; set; }
        public event ADXRibbonOnActionChange_EventHandler OnChange;
        /// <summary>The user edits the text: Text changes, then OnChange gets it.</summary>
        internal void Change(IRibbonControl control, string text)
        {
            Text = text;
            OnChange?.Invoke(this, control, text);
        }
    }

    public class ADXBackstageItem : ADXBackstageComponent
    {
        public ADXBackstageItem(IContainer container) : base(container) { }
    }
}
