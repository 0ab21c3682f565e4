using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Error
{
    /// <summary>
    /// Shown when the access key entered is not a GUID; OK closes it.
    /// </summary>
    public class MalformedAccessKeyInputError : ParentMessageForm
    {
        public MalformedAccessKeyInputError()
            : base(CynevanFormKind.Error)
        {
            LayoutMessage("This is not a valid access key. An access key looks like 01234567-89ab-cdef-0123-456789abcdef.",
                MessageButton(DialogResult.OK));
        }
    }
}
