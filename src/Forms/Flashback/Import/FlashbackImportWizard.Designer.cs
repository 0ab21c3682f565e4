using Divelements.WizardFramework;

namespace RenmeRa.Forms.Flashback.Import
{
	partial class FlashbackImportWizard
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlashbackImportWizard));
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.buttonChange = new System.Windows.Forms.Button();
			this.pictureBoxLinkedIn = new System.Windows.Forms.PictureBox();
			this.pictureBoxGoogle = new System.Windows.Forms.PictureBox();
			this.pictureBoxFacebook = new System.Windows.Forms.PictureBox();
			this.pictureBoxTwitter = new System.Windows.Forms.PictureBox();
			this.wizard = new Divelements.WizardFramework.Wizard();
			this.introductionPage1 = new Divelements.WizardFramework.IntroductionPage();
			this.pageSelectFile = new Divelements.WizardFramework.WizardPage();
			this.label3 = new System.Windows.Forms.Label();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.textBoxFile = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.pageSelectAddressBook = new Divelements.WizardFramework.WizardPage();
			this.label4 = new System.Windows.Forms.Label();
			this.textBoxAddressBook = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.pageMergeProgression = new Divelements.WizardFramework.WizardPage();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.finishPage = new Divelements.WizardFramework.FinishPage();
			this.openFileDialogFlashback = new System.Windows.Forms.OpenFileDialog();
			this.flashbackImportWizardBindingSource = new System.Windows.Forms.BindingSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLinkedIn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxGoogle)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxFacebook)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxTwitter)).BeginInit();
			this.wizard.SuspendLayout();
			this.pageSelectFile.SuspendLayout();
			this.pageSelectAddressBook.SuspendLayout();
			this.pageMergeProgression.SuspendLayout();
			this.finishPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.flashbackImportWizardBindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonChange
			// 
			resources.ApplyResources(this.buttonChange, "buttonChange");
			this.buttonChange.Name = "buttonChange";
			this.toolTip1.SetToolTip(this.buttonChange, resources.GetString("buttonChange.ToolTip"));
			this.buttonChange.UseVisualStyleBackColor = true;
			this.buttonChange.Click += new System.EventHandler(this.ButtonChange_Click);
			// 
			// pictureBoxLinkedIn
			// 
			this.pictureBoxLinkedIn.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxLinkedIn.Image = global::RenmeRa.Properties.Resources.Linkedin_box_blue;
			resources.ApplyResources(this.pictureBoxLinkedIn, "pictureBoxLinkedIn");
			this.pictureBoxLinkedIn.Name = "pictureBoxLinkedIn";
			this.pictureBoxLinkedIn.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBoxLinkedIn, resources.GetString("pictureBoxLinkedIn.ToolTip"));
			this.pictureBoxLinkedIn.Click += new System.EventHandler(this.PictureBoxLinkedIn_Click);
			// 
			// pictureBoxGoogle
			// 
			this.pictureBoxGoogle.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxGoogle.Image = global::RenmeRa.Properties.Resources.Google_box;
			resources.ApplyResources(this.pictureBoxGoogle, "pictureBoxGoogle");
			this.pictureBoxGoogle.Name = "pictureBoxGoogle";
			this.pictureBoxGoogle.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBoxGoogle, resources.GetString("pictureBoxGoogle.ToolTip"));
			this.pictureBoxGoogle.Click += new System.EventHandler(this.PictureBoxGoogle_Click);
			// 
			// pictureBoxFacebook
			// 
			this.pictureBoxFacebook.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxFacebook.Image = global::RenmeRa.Properties.Resources.Facebook_box_blue;
			resources.ApplyResources(this.pictureBoxFacebook, "pictureBoxFacebook");
			this.pictureBoxFacebook.Name = "pictureBoxFacebook";
			this.pictureBoxFacebook.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBoxFacebook, resources.GetString("pictureBoxFacebook.ToolTip"));
			this.pictureBoxFacebook.Click += new System.EventHandler(this.PictureBoxFacebook_Click);
			// 
			// pictureBoxTwitter
			// 
			this.pictureBoxTwitter.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxTwitter.Image = global::RenmeRa.Properties.Resources.Twitter_box_blue;
			resources.ApplyResources(this.pictureBoxTwitter, "pictureBoxTwitter");
			this.pictureBoxTwitter.Name = "pictureBoxTwitter";
			this.pictureBoxTwitter.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBoxTwitter, resources.GetString("pictureBoxTwitter.ToolTip"));
			this.pictureBoxTwitter.Click += new System.EventHandler(this.PictureBoxTwitter_Click);
			// 
			// wizard
			// 
			this.wizard.BannerImage = global::RenmeRa.Properties.Resources.iko_flashback_information_48px;
			this.wizard.Controls.Add(this.introductionPage1);
			this.wizard.Controls.Add(this.pageSelectFile);
			this.wizard.Controls.Add(this.finishPage);
			this.wizard.Controls.Add(this.pageSelectAddressBook);
			this.wizard.Controls.Add(this.pageMergeProgression);
			resources.ApplyResources(this.wizard, "wizard");
			this.wizard.MarginImage = global::RenmeRa.Properties.Resources.Ever_Outlook_Wizard_110;
			this.wizard.Name = "wizard";
			this.wizard.OwnerForm = this;
			this.wizard.UserExperienceType = default(WizardUserExperienceType);
			this.wizard.Cancel += new System.EventHandler(this.Wizard_Cancel);
			// 
			// introductionPage1
			// 
			resources.ApplyResources(this.introductionPage1, "introductionPage1");
			this.introductionPage1.Name = "introductionPage1";
			this.introductionPage1.NextPage = this.pageSelectFile;
			// 
			// pageSelectFile
			// 
			this.pageSelectFile.Controls.Add(this.label3);
			this.pageSelectFile.Controls.Add(this.buttonBrowse);
			this.pageSelectFile.Controls.Add(this.textBoxFile);
			this.pageSelectFile.Controls.Add(this.label1);
			resources.ApplyResources(this.pageSelectFile, "pageSelectFile");
			this.pageSelectFile.Name = "pageSelectFile";
			this.pageSelectFile.NextPage = this.pageSelectAddressBook;
			this.pageSelectFile.PreviousPage = this.introductionPage1;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// buttonBrowse
			// 
			resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.UseVisualStyleBackColor = true;
			this.buttonBrowse.Click += new System.EventHandler(this.ButtonBrowse_Click);
			// 
			// textBoxFile
			// 
			resources.ApplyResources(this.textBoxFile, "textBoxFile");
			this.textBoxFile.Name = "textBoxFile";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// pageSelectAddressBook
			// 
			this.pageSelectAddressBook.Controls.Add(this.label4);
			this.pageSelectAddressBook.Controls.Add(this.buttonChange);
			this.pageSelectAddressBook.Controls.Add(this.textBoxAddressBook);
			this.pageSelectAddressBook.Controls.Add(this.label2);
			resources.ApplyResources(this.pageSelectAddressBook, "pageSelectAddressBook");
			this.pageSelectAddressBook.Name = "pageSelectAddressBook";
			this.pageSelectAddressBook.NextPage = this.pageMergeProgression;
			this.pageSelectAddressBook.PreviousPage = this.pageSelectFile;
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// textBoxAddressBook
			// 
			resources.ApplyResources(this.textBoxAddressBook, "textBoxAddressBook");
			this.textBoxAddressBook.Name = "textBoxAddressBook";
			this.textBoxAddressBook.ReadOnly = true;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// pageMergeProgression
			// 
			this.pageMergeProgression.Controls.Add(this.progressBar);
			resources.ApplyResources(this.pageMergeProgression, "pageMergeProgression");
			this.pageMergeProgression.Name = "pageMergeProgression";
			this.pageMergeProgression.NextPage = this.finishPage;
			this.pageMergeProgression.PreviousPage = this.pageSelectAddressBook;
			this.pageMergeProgression.BeforeMoveBack += new Divelements.WizardFramework.WizardPageEventHandler(this.PageMergeProgression_BeforeMoveBack);
			this.pageMergeProgression.AfterDisplay += new System.EventHandler(this.PageMergeProgression_AfterDisplay);
			this.pageMergeProgression.BeforeDisplay += new System.EventHandler(this.PageMergeProgression_BeforeDisplay);
			// 
			// progressBar
			// 
			resources.ApplyResources(this.progressBar, "progressBar");
			this.progressBar.Name = "progressBar";
			// 
			// finishPage
			// 
			this.finishPage.Controls.Add(this.pictureBoxLinkedIn);
			this.finishPage.Controls.Add(this.pictureBoxGoogle);
			this.finishPage.Controls.Add(this.pictureBoxFacebook);
			this.finishPage.Controls.Add(this.pictureBoxTwitter);
			resources.ApplyResources(this.finishPage, "finishPage");
			this.finishPage.Name = "finishPage";
			this.finishPage.PreviousPage = this.pageMergeProgression;
			this.finishPage.BeforeDisplay += new System.EventHandler(this.PageFinish_BeforeDisplay);
			// 
			// openFileDialogFlashback
			// 
			this.openFileDialogFlashback.DefaultExt = "fbz";
			this.openFileDialogFlashback.FileName = "openFileDialog1";
			resources.ApplyResources(this.openFileDialogFlashback, "openFileDialogFlashback");
			// 
			// flashbackImportWizardBindingSource
			// 
			this.flashbackImportWizardBindingSource.AllowNew = false;
			this.flashbackImportWizardBindingSource.DataSource = typeof(FlashbackImportWizard);
			// 
			// FlashbackImportWizard
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.wizard);
			this.Name = "FlashbackImportWizard";
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLinkedIn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxGoogle)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxFacebook)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxTwitter)).EndInit();
			this.wizard.ResumeLayout(false);
			this.pageSelectFile.ResumeLayout(false);
			this.pageSelectFile.PerformLayout();
			this.pageSelectAddressBook.ResumeLayout(false);
			this.pageSelectAddressBook.PerformLayout();
			this.pageMergeProgression.ResumeLayout(false);
			this.finishPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.flashbackImportWizardBindingSource)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.ToolTip toolTip1;
		private Divelements.WizardFramework.Wizard wizard;
		private Divelements.WizardFramework.IntroductionPage introductionPage1;
		private Divelements.WizardFramework.WizardPage pageSelectFile;
		private Divelements.WizardFramework.FinishPage finishPage;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.TextBox textBoxFile;
		private System.Windows.Forms.Label label1;
		private Divelements.WizardFramework.WizardPage pageSelectAddressBook;
		private System.Windows.Forms.Button buttonChange;
		private System.Windows.Forms.TextBox textBoxAddressBook;
		private System.Windows.Forms.Label label2;
		private Divelements.WizardFramework.WizardPage pageMergeProgression;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.PictureBox pictureBoxTwitter;
		private System.Windows.Forms.OpenFileDialog openFileDialogFlashback;
		private System.Windows.Forms.BindingSource flashbackImportWizardBindingSource;
		private System.Windows.Forms.PictureBox pictureBoxLinkedIn;
		private System.Windows.Forms.PictureBox pictureBoxGoogle;
		private System.Windows.Forms.PictureBox pictureBoxFacebook;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
	}
}
