using System.Windows.Forms;
using RenmeRa.Properties;

namespace RenmeRa.Forms
{
    /// <summary>
    /// Base of every dialog of the add-in. Derived forms run their designer code first and then
    /// InitializeAddinSpecificComponents, which gives them the add-in's common look.
    /// </summary>
    public class ParentForm : Form
    {
        /// <summary>
        /// The one and only add-in instance, read on every access like TalsatoObject.Addin.
        /// </summary>
        public AddinModule Addin => AddinModule.CurrentInstance;

        /// <summary>
        /// Gives the dialog the add-in's icon, and the add-in's name as caption when its designer
        /// left the caption empty. A caption already set (e.g. by a form's resources) is kept.
        /// </summary>
        protected void InitializeAddinSpecificComponents()
        {
            if (string.IsNullOrEmpty(Text))
            {
                Text = Resources.ADDINNAME4OUTLOOK;
            }
            var icon = Resources.ico_ever_1;
            if (icon != null)
            {
                Icon = icon;
            }
        }
    }
}
