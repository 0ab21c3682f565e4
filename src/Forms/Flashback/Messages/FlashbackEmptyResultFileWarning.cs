/*
 * Shows a warning dialog with a resource-localized label and an OK button that closes it with
 * DialogResult.OK.
 */
using RenmeRa.Properties;

namespace RenmeRa.Forms.Flashback.Messages
{
    public partial class FlashbackEmptyResultFileWarning : FlashbackMessage
    {
        #region Ctor

        public FlashbackEmptyResultFileWarning()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the label and OK button already exist.
            InitializeAddinSpecificComponents();
            InitializeFlashbackComponents();
        }

        #endregion
    }
}
