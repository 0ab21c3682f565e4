using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Questions
{
    /// <summary>
    /// Asks whether to reuse an existing address book: Yes reuses it, No does not.
    /// </summary>
    public class UseExistingContactFolderQuestion : ParentMessageForm
    {
        public UseExistingContactFolderQuestion(string folderName)
            : base(CynevanFormKind.Question)
        {
            LayoutMessage(string.Format("An address book named '{0}' already exists. Do you want the add-in to use it?", folderName),
                MessageButton(DialogResult.Yes),
                MessageButton(DialogResult.No));
        }
    }
}
