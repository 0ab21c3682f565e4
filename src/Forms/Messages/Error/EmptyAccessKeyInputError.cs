using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Error
{
    /// <summary>
    /// Shown when the access key entered is empty; OK closes it.
    /// </summary>
    public class EmptyAccessKeyInputError : ParentMessageForm
    {
        public EmptyAccessKeyInputError()
            : base(CynevanFormKind.Error)
        {
            LayoutMessage("Please enter the access key you received by e-mail.",
                MessageButton(DialogResult.OK));
        }
    }
}
