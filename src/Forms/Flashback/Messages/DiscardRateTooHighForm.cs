using System.Windows.Forms;
using RenmeRa.Forms.Messages;
using RenmeRa.Properties;

namespace RenmeRa.Forms.Flashback.Messages
{
    /// <summary>
    /// Warns that the export discarded too many mails (the percentage given): OK continues the
    /// export, Cancel stops it.
    /// </summary>
    public class DiscardRateTooHighForm : FlashbackMessage
    {
        public DiscardRateTooHighForm(int discardedPercentage)
            : base(CynevanFormKind.Warning)
        {
            LayoutMessage(string.Format(Resources.FLASHBACK_DISCARDED_PERCENTAGE_WARNING_FMT, discardedPercentage),
                MessageButton(DialogResult.OK), MessageButton(DialogResult.Cancel));
            InitializeFlashbackComponents();
        }
    }
}
