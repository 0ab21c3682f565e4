using System.Windows.Forms;
using RenmeRa.Properties;

namespace RenmeRa.Forms.Messages.Error
{
    /// <summary>
    /// Shown when the Exchange server does not answer; OK closes it.
    /// </summary>
    public class ExchangeIsNotAvailableError : ParentMessageForm
    {
        public ExchangeIsNotAvailableError()
            : base(CynevanFormKind.Error)
        {
            LayoutMessage(Resources.CYNEVAN_OUTLOOK_DISCONNECTED,
                MessageButton(DialogResult.OK));
        }
    }
}
