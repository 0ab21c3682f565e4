/*
 * Shows the result of a completed login: the mail address, license status and expiration date
 * passed to the constructor fill three labels, and clicking OK opens the user's personal page in
 * the shell.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using RenmeRa.Extensions;
using RenmeRa.Properties;

namespace RenmeRa.Forms.Messages.Info
{
    public class LoginCompletedMessage : ParentMessageForm
    {
        private IContainer components;

        public LoginCompletedMessage(string mailAddress, string licenseStatus, DateTime expirationDate)
        {
            InitializeComponent();
            _labelMailAddress.Text = mailAddress;
            _labelLicenseStatus.Text = licenseStatus;
            // DateTime.MaxValue means no expiry and shows the LICENSE_VALIDITY_NOT_SET resource
            // text. Any earlier date is printed in the current culture's short date pattern ("d").
            _labelValidity.Text = (expirationDate < DateTime.MaxValue) ? string.Format("{0:d}", expirationDate) : Resources.LICENSE_VALIDITY_NOT_SET;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                // The personal page is opened before DialogResult is assigned. If Process.Start
                // throws, the exception is logged and the assignment is skipped.
                Process.Start(Addin.PersonalPageUrl);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Addin.LogActivityException(ex);
            }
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginCompletedMessage));
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            _labelMailAddress = new System.Windows.Forms.Label();
            _labelLicenseStatus = new System.Windows.Forms.Label();
            _labelValidity = new System.Windows.Forms.Label();
            buttonOk = new System.Windows.Forms.Button();
            label6 = new System.Windows.Forms.Label();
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
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // _labelMailAddress
            // 
            resources.ApplyResources(_labelMailAddress, "_labelMailAddress");
            _labelMailAddress.Name = "_labelMailAddress";
            // 
            // _labelLicenseStatus
            // 
            resources.ApplyResources(_labelLicenseStatus, "_labelLicenseStatus");
            _labelLicenseStatus.Name = "_labelLicenseStatus";
            // 
            // _labelValidity
            // 
            resources.ApplyResources(_labelValidity, "_labelValidity");
            _labelValidity.Name = "_labelValidity";
            // 
            // buttonOk
            // 
            resources.ApplyResources(buttonOk, "buttonOk");
            buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonOk.Name = "buttonOk";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // 
            // LoginCompletedMessage
            // 
            AcceptButton = buttonOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(label6);
            Controls.Add(buttonOk);
            Controls.Add(_labelValidity);
            Controls.Add(_labelLicenseStatus);
            Controls.Add(_labelMailAddress);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(label1);
            Name = "LoginCompletedMessage";
            Controls.SetChildIndex(label1, 0);
            Controls.SetChildIndex(label2, 0);
            Controls.SetChildIndex(label3, 0);
            Controls.SetChildIndex(label4, 0);
            Controls.SetChildIndex(label5, 0);
            Controls.SetChildIndex(_labelMailAddress, 0);
            Controls.SetChildIndex(_labelLicenseStatus, 0);
            Controls.SetChildIndex(_labelValidity, 0);
            Controls.SetChildIndex(buttonOk, 0);
            Controls.SetChildIndex(label6, 0);
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private Label _labelMailAddress;
        private Label _labelLicenseStatus;
        private Label _labelValidity;
        private Button buttonOk;
        private Label label6;
    }
}
