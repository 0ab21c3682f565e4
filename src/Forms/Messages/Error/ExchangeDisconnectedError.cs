using System.Windows.Forms;
using RenmeRa.Properties;

namespace RenmeRa.Forms.Messages.Error
{
    /// <summary>
    /// Shown when a folder cannot be reached because Exchange is disconnected; OK closes it.
    /// </summary>
    public class ExchangeDisconnectedError : ParentMessageForm
    {
        public ExchangeDisconnectedError()
            : base(CynevanFormKind.Error)
        {
            LayoutMessage(Resources.CYNEVAN_EXCHANGE_DISCONNECTED,
                MessageButton(DialogResult.OK));
        }
    }
}
