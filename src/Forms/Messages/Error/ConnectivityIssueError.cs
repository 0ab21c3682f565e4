using System.Windows.Forms;
using RenmeRa.Properties;

namespace RenmeRa.Forms.Messages.Error
{
    /// <summary>
    /// Shown when a MAPI network error stops an operation; OK closes it.
    /// </summary>
    public class ConnectivityIssueError : ParentMessageForm
    {
        public ConnectivityIssueError()
            : base(CynevanFormKind.Error)
        {
            LayoutMessage(Resources.WTNPANEL_CONNECTIVITY_PROBLEMS,
                MessageButton(DialogResult.OK));
        }
    }
}
