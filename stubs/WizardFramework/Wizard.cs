// Stand-in for Divelements.WizardFramework, written from what RenmeRa calls (the Flashback export and
// import wizards): a WinForms wizard that shows one of its pages at a time with Back / Next (Finish) / Cancel.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Divelements.WizardFramework
{
    /// <summary>
    /// Holds the pages added to its Controls; the first page added is shown when the wizard is created.
    /// Next raises the page's BeforeMoveNext, then the next page's BeforeDisplay, shows it and raises its
    /// AfterDisplay (Back likewise with BeforeMoveBack); a cancelled BeforeMove keeps the page. On a
    /// FinishPage, Next is Finish: it closes OwnerForm with DialogResult.OK. Cancel raises Cancel.
    /// </summary>
    public class Wizard : Control
    {
        const int ButtonBarHeight = 46, BannerHeight = 58, MarginWidth = 164;

        readonly List<WizardPage> _pages = new List<WizardPage>();
        readonly Button _back, _next, _cancel;
        WizardPage _selectedPage;
        Image _bannerImage, _marginImage;
        bool _started;

        public Wizard()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            _back = AddButton("< &Back", delegate { GoBack(); });
            _next = AddButton("&Next >", delegate { GoNext(); });
            _cancel = AddButton("Cancel", delegate { CancelWizard(); });
            Size = new Size(497, 360);
            UpdateButtons();
        }

        /// <summary>Raised when the user presses Cancel.</summary>
        public event EventHandler Cancel;

        /// <summary>Drawn at the right of the banner of the inner pages.</summary>
        public Image BannerImage
        {
            get { return _bannerImage; }
            set { _bannerImage = value; Invalidate(); }
        }

        /// <summary>Drawn at the left of the introduction and finish pages.</summary>
        public Image MarginImage
        {
            get { return _marginImage; }
            set { _marginImage = value; Invalidate(); }
        }

        /// <summary>The form that Finish closes.</summary>
        public Form OwnerForm { get; set; }

        public WizardUserExperienceType UserExperienceType { get; set; }

        /// <summary>The page shown.</summary>
        [Browsable(false)]
        public WizardPage SelectedPage
        {
            get { return _selectedPage; }
        }

        /// <summary>Presses Next (Finish on a FinishPage); false when the button is disabled or BeforeMoveNext was cancelled.</summary>
        public bool GoNext()
        {
            Start();
            WizardPage page = _selectedPage;
            if (page == null || !_next.Enabled || !page.RaiseBeforeMoveNext())
                return false;
            if (page is FinishPage)
                Finish();
            else
                Display(page.NextPage);
            return true;
        }

        /// <summary>Presses Back; false when the button is disabled or BeforeMoveBack was cancelled.</summary>
        public bool GoBack()
        {
            Start();
            WizardPage page = _selectedPage;
            if (page == null || !_back.Enabled || !page.RaiseBeforeMoveBack())
                return false;
            Display(page.PreviousPage);
            return true;
        }

        /// <summary>Presses Cancel: raises Cancel unless the page disallows it.</summary>
        public bool CancelWizard()
        {
            Start();
            if (!_cancel.Enabled)
                return false;
            Cancel?.Invoke(this, EventArgs.Empty);
            return true;
        }

        void Finish()
        {
            Form form = OwnerForm ?? FindForm();
            if (form == null)
                return;
            form.DialogResult = DialogResult.OK;   // closes a modal form
            if (!form.Modal)
                form.Close();
        }

        /// <summary>Shows the first page once (raising its BeforeDisplay and AfterDisplay).</summary>
        void Start()
        {
            if (_started || _pages.Count == 0)
                return;
            _started = true;
            Display(_pages[0]);
        }

        void Display(WizardPage page)
        {
            if (page == null)
                return;
            if (page.Parent != this)
                Controls.Add(page);
            page.RaiseBeforeDisplay();
            WizardPage previous = _selectedPage;
            _selectedPage = page;
            PlacePage(page);
            page.Visible = true;
            page.BringToFront();
            if (previous != null && previous != page)
                previous.Visible = false;
            UpdateButtons();
            Invalidate();
            if (IsHandleCreated && Visible)
                Refresh();
            page.RaiseAfterDisplay();
        }

        internal void PageChanged(WizardPage page)
        {
            if (page == _selectedPage)
            {
                UpdateButtons();
                Invalidate(new Rectangle(0, 0, Width, BannerHeight));
            }
        }

        void UpdateButtons()
        {
            WizardPage page = _selectedPage;
            bool finish = page is FinishPage;
            _back.Enabled = page != null && page.PreviousPage != null;
            _next.Text = finish ? "&Finish" : "&Next >";
            _next.Enabled = page != null && page.AllowMoveNext && (finish || page.NextPage != null);
            _cancel.Enabled = page == null || page.AllowCancel;
        }

        Button AddButton(string text, EventHandler click)
        {
            Button button = new Button { Text = text, Size = new Size(75, 23), UseVisualStyleBackColor = true };
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        static bool IsExterior(WizardPage page)
        {
            return page is IntroductionPage || page is FinishPage;
        }

        Rectangle PageBounds(WizardPage page)
        {
            int height = Math.Max(0, Height - ButtonBarHeight - 1);
            return IsExterior(page)
                ? new Rectangle(MarginWidth, 0, Math.Max(0, Width - MarginWidth), height)
                : new Rectangle(0, BannerHeight + 1, Width, Math.Max(0, height - BannerHeight - 1));
        }

        void PlacePage(WizardPage page)
        {
            page.Dock = DockStyle.None;
            page.Bounds = PageBounds(page);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            WizardPage page = e.Control as WizardPage;
            if (page != null && !_pages.Contains(page))
            {
                _pages.Add(page);
                page.Visible = page == _selectedPage;
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            WizardPage page = e.Control as WizardPage;
            if (page != null)
            {
                _pages.Remove(page);
                if (page == _selectedPage)
                {
                    _selectedPage = null;
                    UpdateButtons();
                }
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            Start();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (_cancel == null)
                return;   // still in the constructor
            int top = Height - ButtonBarHeight + (ButtonBarHeight - 23) / 2;
            _cancel.Location = new Point(Width - 11 - 75, top);
            _next.Location = new Point(_cancel.Left - 11 - 75, top);
            _back.Location = new Point(_next.Left - 75, top);
            foreach (WizardPage page in _pages)
                PlacePage(page);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            graphics.Clear(SystemColors.Control);
            int barTop = Height - ButtonBarHeight;
            graphics.DrawLine(SystemPens.ControlDark, 0, barTop - 1, Width, barTop - 1);
            WizardPage page = _selectedPage;
            if (page == null)
                return;

            if (IsExterior(page))
            {
                Rectangle margin = new Rectangle(0, 0, MarginWidth, barTop - 1);
                if (_marginImage != null)
                    graphics.DrawImage(_marginImage, margin);
                else
                    graphics.FillRectangle(SystemBrushes.ActiveCaption, margin);
                return;
            }

            graphics.FillRectangle(SystemBrushes.Window, 0, 0, Width, BannerHeight);
            graphics.DrawLine(SystemPens.ControlDark, 0, BannerHeight, Width, BannerHeight);
            int textWidth = Width - 32;
            if (_bannerImage != null)
            {
                int side = Math.Min(48, BannerHeight - 8);
                Rectangle image = new Rectangle(Width - side - 8, (BannerHeight - side) / 2, side, side);
                graphics.DrawImage(_bannerImage, image);
                textWidth = image.Left - 32;
            }
            using (Font titleFont = new Font(Font, FontStyle.Bold))
                TextRenderer.DrawText(graphics, page.Text, titleFont, new Rectangle(16, 10, Math.Max(0, textWidth), 16), SystemColors.WindowText, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            TextRenderer.DrawText(graphics, page.IntroductionText, Font, new Rectangle(32, 28, Math.Max(0, textWidth - 16), BannerHeight - 30), SystemColors.WindowText, TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
        }
    }
}
