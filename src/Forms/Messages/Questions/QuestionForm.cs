/*
 * Provides a bare message form whose kind is set to Question after InitializeComponent.
 * InitializeComponent only creates the component container and sets scaling and the title.
 */
using System.ComponentModel;

namespace RenmeRa.Forms.Messages.Questions
{
    public class QuestionForm : ParentMessageForm
    {
        private IContainer components;

        public QuestionForm()
        {
            InitializeComponent();
            Kind = CynevanFormKind.Question;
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
            components = new System.ComponentModel.Container();
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Text = "QuestionForm";
        }
    }
}
