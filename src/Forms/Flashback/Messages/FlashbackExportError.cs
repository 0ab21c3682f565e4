/*
 * Error dialog for Flashback exports. Its constructor runs designer setup, then the add-in and
 * Flashback initializers, in that order.
 */
namespace RenmeRa.Forms.Flashback.Messages
{
    public partial class FlashbackExportError : FlashbackMessage
    {       
        public FlashbackExportError()
        {
            InitializeComponent();
            InitializeAddinSpecificComponents();
            InitializeFlashbackComponents();
         
        }                  
    }
}
