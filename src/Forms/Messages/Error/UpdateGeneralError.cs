using System.Windows.Forms;
using RenmeRa.Properties;

namespace RenmeRa.Forms.Messages.Error
{
    /// <summary>
    /// Shown when the update fails for any other reason; OK closes it.
    /// </summary>
    public class UpdateGeneralError : ParentMessageForm
    {
        public UpdateGeneralError()
            : base(CynevanFormKind.Error)
        {
            LayoutMessage(Resources.UPDATE_DEPLOYMENT_ERROR_MSG,
                MessageButton(DialogResult.OK));
        }
    }
}
