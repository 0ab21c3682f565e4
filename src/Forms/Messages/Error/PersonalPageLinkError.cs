/*
 * Shows an error-kind message form with a text label, an OK button that closes it with
 * DialogResult.OK, and a link label whose click opens the support URL stored in settings.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using RenmeRa.Properties;

namespace RenmeRa.Forms.Messages.Error
{
    public class PersonalPageLinkError : ParentMessageForm
    {
        private IContainer components;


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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(PersonalPageLinkError));
            label1 = new System.Windows.Forms.Label();
            buttonOk = new System.Windows.Forms.Button();
            linkLabel1 = new System.Windows.Forms.LinkLabel();
            SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // buttonOk
            // 
            resources.ApplyResources(buttonOk, "buttonOk");
            buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonOk.Name = "buttonOk";
            buttonOk.UseVisualStyleBackColor = true;
            // 
            // linkLabel1
            // 
            resources.ApplyResources(linkLabel1, "linkLabel1");
            linkLabel1.Name = "linkLabel1";
            linkLabel1.TabStop = true;
            linkLabel1.UseCompatibleTextRendering = true;
            linkLabel1.LinkClicked += LinkLabel_LinkClicked;
            // 
            // PersonalPageLinkError
            // 
            AcceptButton = buttonOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(linkLabel1);
            Controls.Add(buttonOk);
            Controls.Add(label1);
            Kind = CynevanFormKind.Error;
            Name = "PersonalPageLinkError";
            Controls.SetChildIndex(label1, 0);
            Controls.SetChildIndex(buttonOk, 0);
            Controls.SetChildIndex(linkLabel1, 0);
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonOk;

        private System.Windows.Forms.LinkLabel linkLabel1;

        public PersonalPageLinkError()
            : base(CynevanFormKind.Error)
        {
            InitializeComponent();
        }

        private void LinkLabel_LinkClicked(Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Process.Start passes the configured support URL to the shell. A failure to start
                // it is logged and the dialog stays open.
                Process.Start(Settings.Default.Url_Support);
            }
            catch (Exception ex)
            {
                Addin.LogActivityException(ex);
            }
        }
    }
}
