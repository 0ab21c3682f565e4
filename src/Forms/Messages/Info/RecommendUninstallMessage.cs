using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Info
{
    /// <summary>
    /// Recommends uninstalling after a refused licence transfer: OK keeps the add-in, any other answer (closing included) uninstalls it.
    /// </summary>
    public class RecommendUninstallMessage : ParentMessageForm
    {
        public RecommendUninstallMessage()
            : base(CynevanFormKind.Message)
        {
            LayoutMessage("The licence stays on the other computer, so the add-in cannot work here. We recommend uninstalling it.",
                MessageButton(DialogResult.Abort, "&Uninstall"),
                MessageButton(DialogResult.OK, "&Keep it"));
        }
    }
}
