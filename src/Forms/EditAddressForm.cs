using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RenmeRa.Extensions;
using RenmeRa.Forms.Messages;
using RenmeRa.Properties;

namespace RenmeRa.Forms
{
    /// <summary>
    /// Asks for a blacklisted e-mail domain or address, new or edited. OK is accepted only for a
    /// valid entry, which Input then holds trimmed and in lower case ("@Example.COM " gives
    /// "example.com" for a domain).
    /// </summary>
    public class EditAddressForm : ParentMessageForm
    {
        public enum ObjectType
        {
            EmailDomain,
            EmailAddress
        }

        private static readonly Regex DomainPattern =
            new Regex(@"^[a-z0-9]([a-z0-9-]*[a-z0-9])?(\.[a-z0-9]([a-z0-9-]*[a-z0-9])?)+$", RegexOptions.IgnoreCase);

        private readonly ObjectType _objectType;
        private readonly TextBox _textBoxInput = new TextBox();

        /// <summary>
        /// Asks for a new entry.
        /// </summary>
        public EditAddressForm(ObjectType objectType)
            : this(objectType, null)
        {
        }

        /// <summary>
        /// Edits an entry when initial is given, else asks for a new one.
        /// </summary>
        public EditAddressForm(ObjectType objectType, string initial)
            : base(CynevanFormKind.Question)
        {
            _objectType = objectType;
            bool isNew = initial == null;
            _textBoxInput.Text = initial ?? string.Empty;
            // OK closes the dialog only from Ok_Click, once the entry is accepted.
            var ok = MessageButton(DialogResult.OK);
            ok.DialogResult = DialogResult.None;
            ok.Click += Ok_Click;
            LayoutMessage(objectType == ObjectType.EmailDomain
                    ? (isNew ? Resources.PROMPT_ADD_EMAIL_DOMAIN : Resources.PROMPT_EDIT_EMAIL_DOMAIN)
                    : (isNew ? Resources.PROMPT_ADD_EMAIL_ADDRESS : Resources.PROMPT_EDIT_EMAIL_ADDRESS),
                new Control[] { _textBoxInput },
                ok, MessageButton(DialogResult.Cancel));
            Text = objectType == ObjectType.EmailDomain
                ? (isNew ? Resources.CYNEVAN_ADD_EMAIL_DOMAIN : Resources.CYNEVAN_EDIT_EMAIL_DOMAIN)
                : (isNew ? Resources.CYNEVAN_ADD_EMAIL_ADDRESS : Resources.CYNEVAN_EDIT_EMAIL_ADDRESS);
            ActiveControl = _textBoxInput;
        }

        /// <summary>
        /// The entry, trimmed, in lower case, and for a domain without a leading "@".
        /// </summary>
        public string Input
        {
            get
            {
                var input = _textBoxInput.Text.Trim().ToLowerInvariant();
                return _objectType == ObjectType.EmailDomain ? input.TrimStart('@') : input;
            }
        }

        /// <summary>
        /// An invalid entry is refused with a message and the dialog stays open.
        /// </summary>
        private void Ok_Click(object sender, EventArgs e)
        {
            bool valid = _objectType == ObjectType.EmailDomain ? DomainPattern.IsMatch(Input) : Input.IsEmailAddress();
            if (!valid)
            {
                MessageBox.Show(this,
                    _objectType == ObjectType.EmailDomain ? Resources.NOT_VALID_EMAIL_DOMAIN : Resources.NOT_VALID_EMAIL_ADDRESS,
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
