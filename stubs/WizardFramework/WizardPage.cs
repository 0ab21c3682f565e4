// Stand-in for Divelements.WizardFramework, written from what RenmeRa calls (the Flashback export and
// import wizards): the pages of a Wizard, their navigation properties and events.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Divelements.WizardFramework
{
    /// <summary>Raised before the wizard leaves a page; setting Cancel keeps the page.</summary>
    public delegate void WizardPageEventHandler(object sender, CancelEventArgs e);

    /// <summary>Look of the wizard; every value gets the Wizard 97 layout (banner on inner pages, margin image
    /// on the introduction and finish pages).</summary>
    public enum WizardUserExperienceType
    {
        Wizard97 = 1,
    }

    /// <summary>An inner page: its Text and IntroductionText are shown in the wizard's banner.</summary>
    public class WizardPage : Panel
    {
        WizardPage _nextPage, _previousPage;
        bool _allowMoveNext = true, _allowCancel = true;
        string _introductionText = "";

        public WizardPage()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public event EventHandler BeforeDisplay;
        public event EventHandler AfterDisplay;
        public event WizardPageEventHandler BeforeMoveNext;
        public event WizardPageEventHandler BeforeMoveBack;

        /// <summary>The page title.</summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Changed(); }
        }

        public WizardPage NextPage
        {
            get { return _nextPage; }
            set { _nextPage = value; Changed(); }
        }

        public WizardPage PreviousPage
        {
            get { return _previousPage; }
            set { _previousPage = value; Changed(); }
        }

        /// <summary>Enables Next (Finish on the finish page) while this page is shown.</summary>
        [DefaultValue(true)]
        public bool AllowMoveNext
        {
            get { return _allowMoveNext; }
            set { _allowMoveNext = value; Changed(); }
        }

        /// <summary>Enables Cancel while this page is shown.</summary>
        [DefaultValue(true)]
        public bool AllowCancel
        {
            get { return _allowCancel; }
            set { _allowCancel = value; Changed(); }
        }

        /// <summary>The text under the title.</summary>
        [DefaultValue("")]
        public string IntroductionText
        {
            get { return _introductionText; }
            set { _introductionText = value ?? ""; Changed(); }
        }

        internal Wizard Wizard { get { return Parent as Wizard; } }

        /// <summary>Repaints the page and lets the wizard update its buttons and banner.</summary>
        protected void Changed()
        {
            Invalidate();
            Wizard?.PageChanged(this);
        }

        internal void RaiseBeforeDisplay() { BeforeDisplay?.Invoke(this, EventArgs.Empty); }

        internal void RaiseAfterDisplay() { AfterDisplay?.Invoke(this, EventArgs.Empty); }

        internal bool RaiseBeforeMoveNext() { return Raise(BeforeMoveNext); }

        internal bool RaiseBeforeMoveBack() { return Raise(BeforeMoveBack); }

        bool Raise(WizardPageEventHandler handler)
        {
            CancelEventArgs e = new CancelEventArgs();
            handler?.Invoke(this, e);
            return !e.Cancel;
        }

        /// <summary>Draws the title (large) and a text below it, for the introduction and finish pages.</summary>
        protected void PaintTexts(Graphics graphics, string text, string bottomText)
        {
            using (Font titleFont = new Font(Font.FontFamily, 12f, FontStyle.Bold))
            {
                Rectangle title = new Rectangle(12, 12, Math.Max(0, ClientSize.Width - 24), 48);
                TextRenderer.DrawText(graphics, Text, titleFont, title, ForeColor, TextFormatFlags.WordBreak);
            }
            TextFormatFlags flags = TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix;
            TextRenderer.DrawText(graphics, text, Font, new Rectangle(12, 64, Math.Max(0, ClientSize.Width - 24), Math.Max(0, ClientSize.Height - 100)), ForeColor, flags);
            TextRenderer.DrawText(graphics, bottomText, Font, new Rectangle(12, Math.Max(0, ClientSize.Height - 32), Math.Max(0, ClientSize.Width - 24), 28), ForeColor, flags);
        }
    }

    /// <summary>The first page: title, IntroductionText, and ProceedText at the bottom, beside the margin image.</summary>
    public class IntroductionPage : WizardPage
    {
        string _proceedText = "To continue, click Next.";

        public IntroductionPage()
        {
            BackColor = SystemColors.Window;
        }

        public string ProceedText
        {
            get { return _proceedText; }
            set { _proceedText = value ?? ""; Changed(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            PaintTexts(e.Graphics, IntroductionText, ProceedText);
        }
    }

    /// <summary>The last page: title and FinishText beside the margin image; Next becomes Finish.</summary>
    public class FinishPage : WizardPage
    {
        string _finishText = "";

        public FinishPage()
        {
            BackColor = SystemColors.Window;
        }

        [DefaultValue("")]
        public string FinishText
        {
            get { return _finishText; }
            set { _finishText = value ?? ""; Changed(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            PaintTexts(e.Graphics, FinishText, "To close this wizard, click Finish.");
        }
    }
}
