using System.Windows.Forms;
using RenmeRa.Properties;

namespace RenmeRa.Forms.Messages.Info
{
    /// <summary>
    /// Tells the user who asked for an update that there is none; OK closes it.
    /// </summary>
    public class NoAvailableUpdateMessage : ParentMessageForm
    {
        public NoAvailableUpdateMessage()
            : base(CynevanFormKind.Message)
        {
            LayoutMessage(Resources.CLICKTWICE_NO_UPDATE,
                MessageButton(DialogResult.OK));
        }
    }
}
