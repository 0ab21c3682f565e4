using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Warning
{
    /// <summary>
    /// Une fenetre d'alerte indiquant qu'aucun contact ne peut etre crée dans le dossier spécifié
    /// </summary>
    public partial class CannotCreateContactsInThisFolderWarning : ParentMessageForm
    {
        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="folderPath">Chemin d'acces au dossier</param>
        public CannotCreateContactsInThisFolderWarning(string folderPath)
        {
            InitializeComponent();

            // Set after InitializeComponent so the resource text does not overwrite it; long paths
            // are cut with an ellipsis.
            labelFolderPath.Text = folderPath;
        }
    }
}
