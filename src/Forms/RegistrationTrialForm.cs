/*
 * Shows a fixed-border dialog stating how long the trial registration is valid. The caller reads
 * its checkbox afterwards through DoNotShowAgain to decide whether to show the dialog again.
 */
using System;
using System.ComponentModel;
using RenmeRa.Properties;

namespace RenmeRa.Forms
{
    public class RegistrationTrialForm : ParentForm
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(RegistrationTrialForm));
            label1 = new System.Windows.Forms.Label();
            lblValidUntil = new System.Windows.Forms.Label();
            chbDoNotShow = new System.Windows.Forms.CheckBox();
            btnOk = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // lblValidUntil
            // 
            resources.ApplyResources(lblValidUntil, "lblValidUntil");
            lblValidUntil.Name = "lblValidUntil";
            // 
            // chbDoNotShow
            // 
            resources.ApplyResources(chbDoNotShow, "chbDoNotShow");
            chbDoNotShow.Name = "chbDoNotShow";
            chbDoNotShow.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(btnOk, "btnOk");
            btnOk.Name = "btnOk";
            btnOk.UseVisualStyleBackColor = true;
            // 
            // RegistrationTrialForm
            // 
            AcceptButton = btnOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(btnOk);
            Controls.Add(chbDoNotShow);
            Controls.Add(lblValidUntil);
            Controls.Add(label1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Name = "RegistrationTrialForm";
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblValidUntil;
        private System.Windows.Forms.CheckBox chbDoNotShow;
        private System.Windows.Forms.Button btnOk;

        public RegistrationTrialForm(DateTime validUntil)
        {
            try
            {
                InitializeComponent();
                // The date is inserted into the CYNEVAN_REGISTRATION_VALID_UNTIL resource format
                // string. Any exception during construction is logged instead of being thrown to
                // the code that creates the form.
                lblValidUntil.Text = string.Format(Resources.CYNEVAN_REGISTRATION_VALID_UNTIL, validUntil);
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        public bool DoNotShowAgain
        {
            get { return chbDoNotShow.Checked; }
        }
    }
}
