// Stand-in for Add-in Express: the Outlook forms manager and its forms (AddinExpress.OL) and the Outlook
// Options property page (AddinExpress.MSO), written from what RenmeRa calls. Each form of the manager is
// shown as its own window next to the explorer.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    public class ADXDirtyEventArgs : EventArgs
    {
        public bool Dirty { get; set; }
    }

    /// <summary>A page of Outlook's Options dialog. The host asks Dirty, and raises Apply when it is.</summary>
    public class ADXOlPropertyPage : UserControl
    {
        public event EventHandler<ADXDirtyEventArgs> Dirty;
        public event EventHandler Apply;

        /// <summary>Raised when the page reports a change (the host enables its Apply button).</summary>
        public event EventHandler StatusChanged;

        protected void OnStatusChange()
        {
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>What the host does on OK or Apply: raises Apply when the page says it is dirty.</summary>
        public bool ApplyChanges()
        {
            bool applied = false;
            Action apply = () =>
            {
                var e = new ADXDirtyEventArgs();
                Dirty?.Invoke(this, e);
                if (e.Dirty)
                {
                    Apply?.Invoke(this, EventArgs.Empty);
                    applied = true;
                }
            };
            var module = ADXAddinModule.CurrentInstance;
            if (module != null) module.RunSafely(apply); else apply();
            return applied;
        }
    }
}

namespace AddinExpress.OL
{
    using AddinExpress.MSO;

    [Flags]
    public enum ADXOlExplorerLayout
    {
        adxLayoutNormal = 1, adxLayoutPreview = 2, adxLayoutTableCards = 4,
        adxLayoutTimeline = 8, adxLayoutOutlook1 = 16, adxLayoutDayWeekMonth = 32
    }

    public enum ADXOlCachingStrategy { adxCacheForEntireSessionAndAllUsers = 1 }
    public enum ADXRegionBorderStyle { adxRegionBorderDefault = 0 }

    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public class ADXOlForm : Form
    {
        public class ADXCloseButtonClickEventArgs : EventArgs
        {
            public bool CloseForm { get; set; } = true;
        }

        public delegate void ADXCloseButtonClickEventHandler(object sender, ADXCloseButtonClickEventArgs e);
        public delegate void BeforeFormShow_EventHandler();

        public event ADXCloseButtonClickEventHandler ADXCloseButtonClick;
        public event BeforeFormShow_EventHandler ADXBeforeFormShow;

        internal ADXOlFormsManager Manager;
        private bool _inBeforeShow;
        private bool _hiddenBeforeShow;

        /// <summary>Raises ADXBeforeFormShow; false when a handler hid the form.</summary>
        internal bool RaiseBeforeFormShow()
        {
            _inBeforeShow = true;
            _hiddenBeforeShow = false;
            try
            {
                ADXBeforeFormShow?.Invoke();
            }
            finally
            {
                _inBeforeShow = false;
            }
            return !_hiddenBeforeShow;
        }

        protected override void SetVisibleCore(bool value)
        {
            if (_inBeforeShow && !value) _hiddenBeforeShow = true;
            base.SetVisibleCore(value);
        }

        // The window's close box is the pane's close button: the form stays, hidden unless a handler keeps it.
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only a user's close of this window counts as the pane's close button here, whereas
            // in Add-in Express ADXCloseButtonClick comes from the close button in the form's
            // region header.
            if (e.CloseReason == CloseReason.UserClosing && Manager != null && !IsDisposed)
            {
                e.Cancel = true;
                var args = new ADXCloseButtonClickEventArgs();
                Manager.Run(() => ADXCloseButtonClick?.Invoke(this, args));
                if (args.CloseForm) Hide();
            }
            base.OnFormClosing(e);
        }
    }

    public class ADXOlFormsCollectionItem : Component
    {
        // One form per explorer window, in creation order.
        private readonly List<KeyValuePair<object, ADXOlForm>> _forms = new List<KeyValuePair<object, ADXOlForm>>();

        public ADXOlFormsCollectionItem(IContainer container) { container?.Add(this); }

        public bool AlwaysShowHeader { get; set; }
        public ADXOlCachingStrategy Cached { get; set; }
        public ADXOlExplorerLayout ExplorerLayout { get; set; }
        public string FolderName { get; set; }
        public string FormClassName { get; set; }
        public ADXRegionBorderStyle RegionBorder { get; set; }
        public bool RestoreFromMinimizedState { get; set; }
        public bool UseOfficeThemeForBackground { get; set; }

        public int FormInstanceCount { get { return _forms.Count; } }
        public ADXOlForm FormInstances(int index) { return _forms[index].Value; }

        /// <summary>Creates the form for the explorer (once), raises its before-show event and shows it.</summary>
        internal void ShowForm(ADXOlFormsManager manager, object explorer)
        {
            if (_forms.Any(f => Equals(f.Key, explorer))) return;
            var type = FindFormType(manager.Owner);
            ADXOlForm form;
            try
            {
                form = (ADXOlForm)Activator.CreateInstance(type);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException ?? ex;
            }
            form.Manager = manager;
            _forms.Add(new KeyValuePair<object, ADXOlForm>(explorer, form));
            if (form.RaiseBeforeFormShow()) form.Show();
        }

        private Type FindFormType(ADXAddinModule owner)
        {
            var type = owner?.GetType().Assembly.GetType(FormClassName)
                       ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(FormClassName)).FirstOrDefault(t => t != null);
            if (type == null || !typeof(ADXOlForm).IsAssignableFrom(type))
                throw new TypeLoadException("No ADXOlForm class " + FormClassName);
            return type;
        }

        internal void CloseForms()
        {
            foreach (var form in _forms) form.Value.Dispose();
            _forms.Clear();
        }
    }

    public class ADXOlFormsManager : Component
    {
        public delegate void Error_EventHandler(object sender, ErrorEventArgs e);

        public ADXOlFormsManager(IContainer container) { container?.Add(this); }

        public ADXList<ADXOlFormsCollectionItem> Items { get; } = new ADXList<ADXOlFormsCollectionItem>();
        public event Error_EventHandler OnError;

        internal ADXAddinModule Owner { get; private set; }

        public void SetOwner(ADXAddinModule owner) { Owner = owner; }

        internal void ShowForms(object explorer)
        {
            foreach (var item in Items.ToList())
                Run(() => item.ShowForm(this, explorer));
        }

        /// <summary>Runs form code; an exception goes to OnError, and to the module's OnError when not handled.</summary>
        internal void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                var e = new ErrorEventArgs(ex);
                try
                {
                    OnError?.Invoke(this, e);
                }
                catch (Exception inner)
                {
                    Console.Error.WriteLine("Forms manager error handler failed: " + inner);
                }
                if (!e.Handled)
                {
                    var module = Owner ?? ADXAddinModule.CurrentInstance;
                    if (module != null) module.ReportError(ex); else Console.Error.WriteLine("Unhandled forms error: " + ex);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                foreach (var item in Items) item.CloseForms();
            base.Dispose(disposing);
        }
    }
}
