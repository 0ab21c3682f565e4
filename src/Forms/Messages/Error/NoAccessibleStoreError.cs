using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Error
{
    /// <summary>
    /// Shown when no store of the profile can be opened at start-up; OK closes it.
    /// </summary>
    public class NoAccessibleStoreError : ParentMessageForm
    {
        public NoAccessibleStoreError()
            : base(CynevanFormKind.Error)
        {
            LayoutMessage("No mail store of this Outlook profile can be opened, so the add-in cannot start. Please check the profile and restart Outlook.",
                MessageButton(DialogResult.OK));
        }
    }
}
