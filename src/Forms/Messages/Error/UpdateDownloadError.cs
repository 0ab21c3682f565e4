using System.Windows.Forms;
using RenmeRa.Properties;

namespace RenmeRa.Forms.Messages.Error
{
    /// <summary>
    /// Shown when the downloaded installer is missing; OK closes it.
    /// </summary>
    public class UpdateDownloadError : ParentMessageForm
    {
        public UpdateDownloadError()
            : base(CynevanFormKind.Error)
        {
            LayoutMessage(Resources.UPDATE_DOWNLOAD_ERROR_MSG,
                MessageButton(DialogResult.OK));
        }
    }
}
