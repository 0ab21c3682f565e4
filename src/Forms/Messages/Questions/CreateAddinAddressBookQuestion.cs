/*
 * Yes/No question dialog whose two labels hold localized format templates filled in at
 * construction: the first with the add-in name and a folder name, the second with a resource
 * string and the add-in name. Enter answers Yes and Escape answers No.
 */
#region

using System.ComponentModel;
using System.Windows.Forms;
using RenmeRa.Properties;

#endregion

namespace RenmeRa.Forms.Messages.Questions
{
    public class CreateAddinAddressBookQuestion : QuestionForm
    {
        private IContainer components;
        private Label label1;
        private Label label2;
        private Button btnYes;
        private Button btnNo;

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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateAddinAddressBookQuestion));
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            btnYes = new System.Windows.Forms.Button();
            btnNo = new System.Windows.Forms.Button();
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
            // btnYes
            // 
            resources.ApplyResources(btnYes, "btnYes");
            btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            btnYes.Name = "btnYes";
            btnYes.UseVisualStyleBackColor = true;
            // 
            // btnNo
            // 
            resources.ApplyResources(btnNo, "btnNo");
            btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            btnNo.Name = "btnNo";
            btnNo.UseVisualStyleBackColor = true;
            // 
            // CreateAddinAddressBookQuestion
            // 
            AcceptButton = btnYes;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnNo;
            Controls.Add(btnNo);
            Controls.Add(btnYes);
            Controls.Add(label2);
            Controls.Add(label1);
            Kind = CynevanFormKind.Question;
            Name = "CreateAddinAddressBookQuestion";
            Controls.SetChildIndex(label1, 0);
            Controls.SetChildIndex(label2, 0);
            Controls.SetChildIndex(btnYes, 0);
            Controls.SetChildIndex(btnNo, 0);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        public CreateAddinAddressBookQuestion(string folderName)
        {
            InitializeComponent();
            InitializeAddinSpecificComponents();

            // After InitializeComponent the label text is the resource template, so its
            // placeholders must fit the two arguments or string.Format throws.
            var description = label1.Text;
            label1.Text = string.Format(description, Addin.AddinName, folderName);
            description = label2.Text;
            label2.Text = string.Format(description, Resources.ADDINNAME4OUTLOOK, Addin.AddinName);
        }
    }
}
