using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Warning
{
    /// <summary>
    /// Asks whether to quit Outlook after a registration reset: Yes quits, No (or Esc) keeps it running.
    /// </summary>
    public class RegistrationResetWarning : ParentMessageForm
    {
        public RegistrationResetWarning()
            : base(CynevanFormKind.Warning)
        {
            LayoutMessage("The registration was reset. Outlook must be restarted before the add-in registers again. Quit Outlook now?",
                MessageButton(DialogResult.Yes),
                MessageButton(DialogResult.No));
        }
    }
}
