using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Error
{
    /// <summary>
    /// Tells the user that the log file could not be uploaded; OK closes it.
    /// </summary>
    public class CannotSendLogfileError : ParentMessageForm
    {
        public CannotSendLogfileError()
            : base(CynevanFormKind.Error)
        {
            LayoutMessage("The log file could not be sent to the server. Please check the Internet connection and try again later.",
                MessageButton(DialogResult.OK));
        }
    }
}
