using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Warning
{
    /// <summary>
    /// Shows the message that the version check of the server asked to display; OK closes it.
    /// </summary>
    public class CheckVersionMessageFromCaltadexWarning : ParentMessageForm
    {
        public CheckVersionMessageFromCaltadexWarning(string serverMessage)
            : base(CynevanFormKind.Warning)
        {
            LayoutMessage(serverMessage,
                MessageButton(DialogResult.OK));
        }
    }
}
