using System;
using System.Windows.Forms;
using RenmeRa.Extensions;
using RenmeRa.Forms.Messages;
using RenmeRa.Properties;

namespace RenmeRa.Forms.Hide_Cynevan_Fields
{
    /// <summary>
    /// Hides the add-in's fields in every mail of every store: Start walks the mail folders of
    /// all stores with MailItemExtensions.HideCynevanFields and counts the mails browsed and the
    /// mails cleansed as it goes; Close ends the dialog (its result is not used).
    /// </summary>
    public class HideCynevanFieldsWizard : ParentMessageForm, IRecursiveMailBrowserForm
    {
        private readonly Label _labelBrowsed = new Label { Name = "_labelBrowsed", Height = 20 };
        private readonly Label _labelCleansed = new Label { Name = "_labelCleansed", Height = 20 };
        private readonly Button _buttonStart = MessageButton(DialogResult.None, "&Start");
        private readonly Button _buttonClose = MessageButton(DialogResult.Cancel, "&Close");

        public HideCynevanFieldsWizard()
            : base(CynevanFormKind.Message)
        {
            _buttonStart.Click += Start_Click;
            LayoutMessage("The fields the add-in added to your mails will be hidden in every mail of every mailbox and archive. This can take a while; click Start to begin.",
                new Control[] { _labelBrowsed, _labelCleansed },
                _buttonStart, _buttonClose);
            ShowCounters();
        }

        /// <summary>Mails looked at so far.</summary>
        public int BrowsedItems { get; private set; }

        /// <summary>Mails whose fields were hidden so far.</summary>
        public int CleansedItems { get; private set; }

        public void IncrementBrowsedItems()
        {
            BrowsedItems++;
            ShowCounters();
        }

        public void IncrementSecondaryItems()
        {
            CleansedItems++;
            ShowCounters();
        }

        private void ShowCounters()
        {
            _labelBrowsed.Text = string.Format(Resources.HIDE_CYNEVAN_FIELDS_BROWSED_ITEMS, BrowsedItems);
            _labelCleansed.Text = string.Format(Resources.HIDE_CYNEVAN_FIELDS_CLEANSED_ITEMS, CleansedItems);
            _labelBrowsed.Update();
            _labelCleansed.Update();
        }

        /// <summary>
        /// Runs the walk on the UI thread with both buttons disabled, so nothing else can start
        /// meanwhile; afterwards only Close is left.
        /// </summary>
        private void Start_Click(object sender, EventArgs e)
        {
            _buttonStart.Enabled = false;
            _buttonClose.Enabled = false;
            Cursor = Cursors.WaitCursor;
            try
            {
                BrowsedItems = 0;
                CleansedItems = 0;
                Addin.RdoSession.ApplyOnAllMailItems(MailItemExtensions.HideCynevanFields, this);
            }
            catch (Exception ex)
            {
                Addin.LogActivityException(ex);
            }
            finally
            {
                Cursor = Cursors.Default;
                ShowCounters();
                _buttonClose.Enabled = true;
                AcceptButton = _buttonClose;
            }
        }
    }
}
