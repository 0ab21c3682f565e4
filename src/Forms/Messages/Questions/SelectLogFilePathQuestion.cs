using System;
using System.IO;
using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Questions
{
    /// <summary>
    /// Asks for the path of the log file, starting from the current one. Browse picks it in a
    /// save dialog; OK answers with Filename, Cancel leaves the path as it was.
    /// </summary>
    public class SelectLogFilePathQuestion : ParentMessageForm
    {
        private readonly TextBox _textBoxPath = new TextBox();

        public SelectLogFilePathQuestion(string currentPath)
            : base(CynevanFormKind.Question)
        {
            _textBoxPath.Text = currentPath ?? string.Empty;
            var browse = MessageButton(DialogResult.None, "&Browse...");
            browse.Click += Browse_Click;
            LayoutMessage("Where should the add-in write its log file?",
                new Control[] { _textBoxPath },
                browse, MessageButton(DialogResult.OK), MessageButton(DialogResult.Cancel));
        }

        /// <summary>
        /// The path entered, without surrounding blanks; empty means the default log file.
        /// </summary>
        public string Filename
        {
            get { return _textBoxPath.Text.Trim(); }
        }

        private void Browse_Click(object sender, EventArgs e)
        {
            try
            {
                using (var dialog = new SaveFileDialog())
                {
                    dialog.OverwritePrompt = false;
                    dialog.Filter = "Log files (*.txt;*.log)|*.txt;*.log|All files (*.*)|*.*";
                    if (Filename.Length > 0)
                    {
                        dialog.InitialDirectory = Path.GetDirectoryName(Filename);
                        dialog.FileName = Path.GetFileName(Filename);
                    }
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        _textBoxPath.Text = dialog.FileName;
                    }
                }
            }
            catch (Exception ex)
            {
                Addin.LogActivityException(ex);
            }
        }
    }
}
