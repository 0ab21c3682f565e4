/*
 * Error dialog built from designer resources that shows the given Redemption path in an
 * ellipsis-trimmed label and closes with OK, which Enter also presses.
 */
using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Error
{
    public class RedemptionInitializationError : ParentMessageForm
    {
        private System.ComponentModel.IContainer components;
        private Label label1;
        private Label label2;
        private Label lblRedemptionPath;
        private Label label4;
        private Label label5;
        private Button btnOk;

        public RedemptionInitializationError( string redemptionPath)
        {
            InitializeComponent();
            lblRedemptionPath.Text = redemptionPath;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Setting Kind to Error here replaces the info icon that the base constructor chose.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RedemptionInitializationError));
            this.label1 = new Label();
            this.label2 = new Label();
            this.lblRedemptionPath = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.btnOk = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // lblRedemptionPath
            // 
            resources.ApplyResources(this.lblRedemptionPath, "lblRedemptionPath");
            this.lblRedemptionPath.AutoEllipsis = true;
            this.lblRedemptionPath.Name = "lblRedemptionPath";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // RedemptionInitializationError
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblRedemptionPath);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Kind = CynevanFormKind.Error;
            this.Name = "RedemptionInitializationError";
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.lblRedemptionPath, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.btnOk, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
