using System;
using System.IO;
using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Info
{
    /// <summary>
    /// Modeless window showing the download of the installer of a new version. Initialize names
    /// the file and its size, Progress moves the bar; the caller closes it when the download ends.
    /// </summary>
    public class SetupDownloadProgressForm : ParentMessageForm
    {
        private readonly ProgressBar _progressBar = new ProgressBar { Minimum = 0, Maximum = 100 };

        public SetupDownloadProgressForm()
            : base(CynevanFormKind.Message)
        {
        }

        /// <summary>
        /// Example: ("C:\Temp\setup.exe", 2097152) shows "Downloading setup.exe (2,048 KB)..."
        /// with an empty bar.
        /// </summary>
        public void Initialize(string targetFile, long bytesTotal)
        {
            _progressBar.Value = 0;
            LayoutMessage(string.Format("Downloading {0} ({1:N0} KB)...", Path.GetFileName(targetFile), bytesTotal / 1024),
                new Control[] { _progressBar });
        }

        /// <summary>
        /// Moves the bar to the percentage, kept within 0-100.
        /// </summary>
        public void Progress(int percent)
        {
            _progressBar.Value = Math.Max(0, Math.Min(100, percent));
        }
    }
}
