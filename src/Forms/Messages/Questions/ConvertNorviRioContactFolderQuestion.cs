using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Questions
{
    /// <summary>
    /// Asks whether to rename the old address book to the new name: Yes renames it, No does not.
    /// </summary>
    public class ConvertNorviRioContactFolderQuestion : ParentMessageForm
    {
        public ConvertNorviRioContactFolderQuestion(string oldName, string newName)
            : base(CynevanFormKind.Question)
        {
            LayoutMessage(string.Format("The add-in used the address book '{0}'. Rename it '{1}' and keep using it?", oldName, newName),
                MessageButton(DialogResult.Yes),
                MessageButton(DialogResult.No));
        }
    }
}
