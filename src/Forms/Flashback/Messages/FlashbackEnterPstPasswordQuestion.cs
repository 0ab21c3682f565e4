using System.Windows.Forms;
using RenmeRa.Forms.Messages;

namespace RenmeRa.Forms.Flashback.Messages
{
    /// <summary>
    /// Asks for the password of a protected archive (.pst). OK answers with Password, Cancel gives
    /// up opening the archive.
    /// </summary>
    public class FlashbackEnterPstPasswordQuestion : FlashbackMessage
    {
        private readonly TextBox _textBoxPassword = new TextBox { UseSystemPasswordChar = true };

        public FlashbackEnterPstPasswordQuestion(string pstFileName)
            : this(pstFileName, "The archive {0} is protected by a password. Please enter it:")
        {
        }

        /// <summary>
        /// The message is the format given, with the archive's file name as {0}.
        /// </summary>
        protected FlashbackEnterPstPasswordQuestion(string pstFileName, string messageFormat)
            : base(CynevanFormKind.Question)
        {
            LayoutMessage(string.Format(messageFormat, pstFileName), new Control[] { _textBoxPassword },
                MessageButton(DialogResult.OK), MessageButton(DialogResult.Cancel));
            InitializeFlashbackComponents();
            ActiveControl = _textBoxPassword;
        }

        public string Password
        {
            get { return _textBoxPassword.Text; }
        }
    }
}
