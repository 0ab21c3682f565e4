using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Error
{
    /// <summary>
    /// Shown when the installer download answers 404; OK closes it.
    /// </summary>
    public class UpdateInstallerNotFoundError : ParentMessageForm
    {
        public UpdateInstallerNotFoundError()
            : base(CynevanFormKind.Error)
        {
            LayoutMessage("The installer of the new version was not found on the server. Please try again later.",
                MessageButton(DialogResult.OK));
        }
    }
}
