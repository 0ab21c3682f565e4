using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Error
{
    /// <summary>
    /// Shown when the Flashback import fails on an internal error; OK closes it.
    /// </summary>
    public class InternalDataModelError : ParentMessageForm
    {
        public InternalDataModelError()
            : base(CynevanFormKind.Error)
        {
            LayoutMessage("An internal error stopped the Flashback import. The details were written to the log file.",
                MessageButton(DialogResult.OK));
        }
    }
}
