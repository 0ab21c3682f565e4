using System.Windows.Forms;
using RenmeRa.Properties;

namespace RenmeRa.Forms.Messages.Info
{
    /// <summary>
    /// Tells the user which address became the identifier of the add-in; OK closes it.
    /// </summary>
    public class CaltadexIdentifierMessage : ParentMessageForm
    {
        public CaltadexIdentifierMessage(string mainMailAddress)
            : base(CynevanFormKind.Message)
        {
            LayoutMessage(string.Format(Resources.DEFAULT_MAIN_ADDRESS_SELECTED, mainMailAddress),
                MessageButton(DialogResult.OK));
        }
    }
}
