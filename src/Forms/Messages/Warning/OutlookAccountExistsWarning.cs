/*
 * Warning dialog built from designer resources that shows the given mail address and offers Yes
 * and No buttons; Enter answers Yes, Esc answers No, and the caller reads the answer from
 * DialogResult.
 */
using System;
using System.Windows.Forms;

namespace RenmeRa.Forms.Messages.Warning
{
    public class OutlookAccountExistsWarning : ParentMessageForm
    {
        private System.ComponentModel.IContainer components;
        private Label label1;
        private Label labelMailAddress;
        private Label label4;
        private Button buttonYes;
        private Button buttonNo;
        private ToolTip toolTip1;

        public OutlookAccountExistsWarning(string mailAddress, DateTime expirationDate, string licenseStatus)
        {
            InitializeComponent();

            // mailadress of the logged in account
            labelMailAddress.Text = mailAddress;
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
        /// Kind is set to Warning after the base constructor chose the info icon, so the warning
        /// icon replaces it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutlookAccountExistsWarning));
            this.label1 = new Label();
            this.labelMailAddress = new Label();
            this.label4 = new Label();
            this.buttonYes = new Button();
            this.buttonNo = new Button();
            this.toolTip1 = new ToolTip(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // labelMailAddress
            // 
            resources.ApplyResources(this.labelMailAddress, "labelMailAddress");
            this.labelMailAddress.BackColor = System.Drawing.Color.Transparent;
            this.labelMailAddress.Name = "labelMailAddress";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // buttonYes
            // 
            resources.ApplyResources(this.buttonYes, "buttonYes");
            this.buttonYes.DialogResult = DialogResult.Yes;
            this.buttonYes.Name = "buttonYes";
            this.toolTip1.SetToolTip(this.buttonYes, resources.GetString("buttonYes.ToolTip"));
            this.buttonYes.UseVisualStyleBackColor = true;
            // 
            // buttonNo
            // 
            resources.ApplyResources(this.buttonNo, "buttonNo");
            this.buttonNo.DialogResult = DialogResult.No;
            this.buttonNo.Name = "buttonNo";
            this.toolTip1.SetToolTip(this.buttonNo, resources.GetString("buttonNo.ToolTip"));
            this.buttonNo.UseVisualStyleBackColor = true;
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            // 
            // OutlookAccountExistsWarning
            // 
            this.AcceptButton = this.buttonYes;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonNo;
            this.Controls.Add(this.buttonNo);
            this.Controls.Add(this.buttonYes);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelMailAddress);
            this.Kind = CynevanFormKind.Warning;
            this.Name = "OutlookAccountExistsWarning";
            this.Controls.SetChildIndex(this.labelMailAddress, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.buttonYes, 0);
            this.Controls.SetChildIndex(this.buttonNo, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
