using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Warning
{
    /// <summary>
    /// Told that the licence ended (status BYE): Yes uninstalls the add-in, No only disables it.
    /// </summary>
    public class LicenseStatusByeWarning : ParentMessageForm
    {
        public LicenseStatusByeWarning()
            : base(CynevanFormKind.Warning)
        {
            LayoutMessage("Your licence has ended and the add-in will be disabled. Do you want to uninstall it?",
                MessageButton(DialogResult.Yes),
                MessageButton(DialogResult.No));
        }
    }
}
