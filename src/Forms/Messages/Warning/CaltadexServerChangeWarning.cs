/*
 * Asks a yes/no question in a warning-kind message form. The Yes and No buttons close it with
 * DialogResult.Yes or DialogResult.No, and as accept and cancel buttons they answer Enter and
 * Escape.
 */
using System.ComponentModel;

namespace RenmeRa.Forms.Messages.Warning
{
    public class CaltadexServerChangeWarning : ParentMessageForm
    {
        private IContainer components;

        public CaltadexServerChangeWarning()
            : base(CynevanFormKind.Warning)
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CaltadexServerChangeWarning));
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            buttonNo = new System.Windows.Forms.Button();
            buttonYes = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // buttonNo
            // 
            resources.ApplyResources(buttonNo, "buttonNo");
            buttonNo.DialogResult = System.Windows.Forms.DialogResult.No;
            buttonNo.Name = "buttonNo";
            buttonNo.UseVisualStyleBackColor = true;
            // 
            // buttonYes
            // 
            resources.ApplyResources(buttonYes, "buttonYes");
            buttonYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            buttonYes.Name = "buttonYes";
            buttonYes.UseVisualStyleBackColor = true;
            // 
            // CaltadexServerChangeWarning
            // 
            AcceptButton = buttonYes;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = buttonNo;
            Controls.Add(buttonYes);
            Controls.Add(buttonNo);
            Controls.Add(label2);
            Controls.Add(label1);
            Kind = CynevanFormKind.Warning;
            Name = "CaltadexServerChangeWarning";
            Controls.SetChildIndex(label1, 0);
            Controls.SetChildIndex(label2, 0);
            Controls.SetChildIndex(buttonNo, 0);
            Controls.SetChildIndex(buttonYes, 0);
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonNo;
        private System.Windows.Forms.Button buttonYes;
    }
}
