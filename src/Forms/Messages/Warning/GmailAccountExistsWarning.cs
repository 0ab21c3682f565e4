using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Warning
{
    /// <summary>
    /// Asks whether to transfer the licence of an address already registered elsewhere: Abort transfers it, Cancel (or Esc) stops.
    /// </summary>
    public class GmailAccountExistsWarning : ParentMessageForm
    {
        public GmailAccountExistsWarning(string mailAddress)
            : base(CynevanFormKind.Warning)
        {
            LayoutMessage(string.Format("{0} is already registered on another computer. Transfer the licence to this computer?", mailAddress),
                MessageButton(DialogResult.Abort, "&Transfer the licence"),
                MessageButton(DialogResult.Cancel));
        }
    }
}
