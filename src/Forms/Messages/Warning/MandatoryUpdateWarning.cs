using System.Windows.Forms;
using RenmeRa.Properties;

namespace RenmeRa.Forms.Messages.Warning
{
    /// <summary>
    /// Tells the user that the update to the given version (or from the given address) is mandatory; OK closes it.
    /// </summary>
    public class MandatoryUpdateWarning : ParentMessageForm
    {
        public MandatoryUpdateWarning(string version)
            : base(CynevanFormKind.Warning)
        {
            LayoutMessage(string.Format(Resources.UPDATE_REQUIRED_MSG, version),
                MessageButton(DialogResult.OK));
        }
    }
}
