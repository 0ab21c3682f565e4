using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Error
{
    /// <summary>
    /// Fenetre d'alerte expliquant qu'une erreur inconnu est survenue pendant l'enregistrement
    /// des paramètres utilisateurs
    /// </summary>
    public partial class UserSettingsFileSaveUnexpectedError : ParentMessageForm
    {
        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="errorMessage">Le message d'erreur à afficher</param>
        public UserSettingsFileSaveUnexpectedError(string errorMessage)
            : base()
        {
            InitializeComponent();
            
            // Set after InitializeComponent so the resource text does not replace it; the box is
            // read-only, so the message can be selected and copied but not edited.
            this.textBoxErrorMessage.Text = errorMessage;
        }
    }
}
