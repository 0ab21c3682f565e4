/*
 * Error dialog that shows the file path given to its constructor under a localized message. Its
 * one button closes it with DialogResult.Cancel and is both accept and cancel button, so Enter and
 * Escape each dismiss it.
 */
#region

using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace RenmeRa.Forms.Messages.Error
{
    public class FileDoesNotExistsError : ParentMessageForm
    {
        private IContainer components;
        private Label label1;
        private Label labelPath;
        private Button buttonOk;

        public FileDoesNotExistsError(string path)
        {
            InitializeComponent();

            labelPath.Text = path;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region CYNEVAN Code

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FileDoesNotExistsError));
            label1 = new System.Windows.Forms.Label();
            labelPath = new System.Windows.Forms.Label();
            buttonOk = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // labelPath
            // 
            resources.ApplyResources(labelPath, "labelPath");
            labelPath.Name = "labelPath";
            // 
            // buttonOk
            // 
            resources.ApplyResources(buttonOk, "buttonOk");
            buttonOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonOk.Name = "buttonOk";
            buttonOk.UseVisualStyleBackColor = true;
            // 
            // FileDoesNotExistsError
            // 
            AcceptButton = buttonOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = buttonOk;
            Controls.Add(buttonOk);
            Controls.Add(labelPath);
            Controls.Add(label1);
            Kind = CynevanFormKind.Error;
            Name = "FileDoesNotExistsError";
            Controls.SetChildIndex(label1, 0);
            Controls.SetChildIndex(labelPath, 0);
            Controls.SetChildIndex(buttonOk, 0);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
