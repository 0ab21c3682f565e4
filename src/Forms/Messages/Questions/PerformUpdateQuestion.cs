using System.Windows.Forms;

using RenmeRa.Forms.Messages;

namespace RenmeRa.Forms.Messages.Questions
{
    /// <summary>
    /// Form asking to download a new version of the add-in
    /// </summary>
    public partial class PerformUpdateQuestion :
        QuestionForm
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PerformUpdateQuestion(string currentVersion, string newVersion)
        {
            InitializeComponent();

            // This runs after InitializeComponent so the designer controls already exist. The
            // label texts set below replace the designer's resource text.
            InitializeAddinSpecificComponents();

            this.labelCurrentVersion.Text =
                string.Format(Properties.Resources.UPDATE_CURRENT_VERSION_FMT, currentVersion);

            this.labelNewVersion.Text =
                string.Format(Properties.Resources.UPDATE_NEW_VERSION_AVAILABLE_FMT, newVersion);
        }

    }
}
