using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Warning
{
    /// <summary>
    /// Asks before the debug settings are shown: Yes shows them, No (or Esc) does not.
    /// </summary>
    public class ShowDebugSettingsWarning : ParentMessageForm
    {
        public ShowDebugSettingsWarning()
            : base(CynevanFormKind.Warning)
        {
            LayoutMessage("The debug settings are meant for the support team; changing them can stop the add-in from working. Show them?",
                MessageButton(DialogResult.Yes),
                MessageButton(DialogResult.No));
        }
    }
}
