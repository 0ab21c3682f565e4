using System.Windows.Forms;
using RenmeRa.Engine;
using RenmeRa.Engine.EventLog;
using RenmeRa.Forms.Messages;

namespace RenmeRa.Forms
{
    /// <summary>
    /// Lets the user say which of several matching contacts a signature belongs to. OK sets
    /// SelectedContact to the chosen contact's reference; any other answer leaves it null.
    /// </summary>
    internal class LogAmbiguityForm : ParentMessageForm
    {
        private readonly Ambiguity _ambiguity;
        private readonly ListBox _listBoxContacts = new ListBox { Height = 120 };

        public LogAmbiguityForm(Ambiguity ambiguity)
            : base(CynevanFormKind.Question)
        {
            _ambiguity = ambiguity;
            if (ambiguity.ContactNames != null)
            {
                foreach (var name in ambiguity.ContactNames)
                {
                    _listBoxContacts.Items.Add(name);
                }
            }
            var ok = MessageButton(DialogResult.OK);
            ok.Click += (sender, e) =>
                SelectedContact = _ambiguity.GetContactItemPersistentReference(_listBoxContacts.SelectedIndex);
            LayoutMessage("This signature matches several contacts. Please choose the contact it belongs to:",
                new Control[] { _listBoxContacts },
                ok, MessageButton(DialogResult.Cancel));

            // OK needs a selection; a double click on a contact chooses it.
            _listBoxContacts.SelectedIndexChanged += (sender, e) => ok.Enabled = _listBoxContacts.SelectedIndex >= 0;
            _listBoxContacts.DoubleClick += (sender, e) => { if (ok.Enabled) ok.PerformClick(); };
            ok.Enabled = false;
        }

        /// <summary>
        /// The reference of the contact chosen, or null when the user did not choose one.
        /// </summary>
        public RdoContactItemPersistentReference SelectedContact { get; private set; }
    }
}
