using System.Windows.Forms;
using RenmeRa.Forms.Messages;

namespace RenmeRa.Forms
{
    /// <summary>
    /// Asks for the access key received by e-mail. OK answers with AccessKey, which the add-in
    /// then checks (empty and malformed keys get their own error dialogs).
    /// </summary>
    public class EnterAccessKeyDialog : ParentMessageForm
    {
        private readonly TextBox _textBoxAccessKey = new TextBox();

        public EnterAccessKeyDialog()
            : base(CynevanFormKind.Question)
        {
            LayoutMessage("Please enter the access key you received by e-mail:",
                new Control[] { _textBoxAccessKey },
                MessageButton(DialogResult.OK), MessageButton(DialogResult.Cancel));
            ActiveControl = _textBoxAccessKey;
        }

        /// <summary>
        /// The key entered, without surrounding blanks.
        /// </summary>
        public string AccessKey
        {
            get { return _textBoxAccessKey.Text.Trim(); }
        }
    }
}
