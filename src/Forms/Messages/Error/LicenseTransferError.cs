using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Error
{
    /// <summary>
    /// Tells the user that the licence transfer failed; OK closes it.
    /// </summary>
    public class LicenseTransferError : ParentMessageForm
    {
        public LicenseTransferError()
            : base(CynevanFormKind.Error)
        {
            LayoutMessage("The licence could not be transferred to this computer. The add-in stays inactive until the licence is transferred.",
                MessageButton(DialogResult.OK));
        }
    }
}
