using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Warning
{
    /// <summary>
    /// Shown when no identifier was chosen: Abort uninstalls the add-in, any other answer disables it.
    /// </summary>
    public class InterruptedInitializationWarning : ParentMessageForm
    {
        public InterruptedInitializationWarning()
            : base(CynevanFormKind.Warning)
        {
            LayoutMessage("No address was chosen as identifier, so the add-in cannot work and will be disabled. You may uninstall it instead.",
                MessageButton(DialogResult.Abort, "&Uninstall"),
                MessageButton(DialogResult.OK, "&Disable"));
        }
    }
}
