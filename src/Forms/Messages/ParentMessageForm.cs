using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RenmeRa.Forms.Messages;
using RenmeRa.Properties;

namespace RenmeRa.Forms.Messages
{
    /// <summary>
    /// Message form
    /// </summary>
    public class ParentMessageForm : ParentForm
    {
        //####Constructor####
        public ParentMessageForm() : this(CynevanFormKind.Message)
        {
        }

        /// <summary>
        /// Errors during construction are logged rather than thrown.
        /// </summary>
        public ParentMessageForm(CynevanFormKind kind)
        {
            try
            {
                InitializeComponent();
                Kind = kind;
            }
            catch (Exception ex)
            {
                Addin.LogActivityException(ex);
            }
        }

        #region Members

        private CynevanFormKind _kind;

        private IContainer components;
        private PictureBox pictureBox1;

        #endregion

        #region Accessors

        /// <summary>
        /// set the kind of image (message, warning, error)
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Talsato") , Description("Message, Warning or Error")]
        public CynevanFormKind Kind
        {
            get { return _kind; }
            set
            {
                _kind = value;
                // A kind not listed here keeps the current image. InitializeComponent starts with
                // the info icon.
                switch (Kind)
                {
                    case CynevanFormKind.Message:
                        pictureBox1.Image = Resources.Info_icon_48px;
                        break;
                    case CynevanFormKind.Warning:
                        pictureBox1.Image = Resources.Warning_icon_48px;
                        break;
                    case CynevanFormKind.Error:
                        pictureBox1.Image = Resources.Error_icon_48px;
                        break;
                    case CynevanFormKind.Question:
                        pictureBox1.Image = Resources.Question_icon_48px;
                        break;
                }
            }
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Stretches the labels to the right of the icon across the form, with a 10 px gap after
        /// the icon and 10 px before the right edge. Example: icon Right 58 and Width 400 give Left
        /// 68 and Width 322.
        /// </summary>
        private void ParentCynevanForm_Resize(object sender, EventArgs e)
        {
            try
            {
                // move label texts along with the resize...
                int labelLeft = pictureBox1.Right + 10;
                int labelWidth = Width - 10 - labelLeft;
                foreach (var x in Controls)
                {
                    var label = x as Label;
                    if (label != null)
                    {
                        // Labels named with a leading "_" keep their own layout. So do labels not
                        // starting right of the icon. Aligned labels start past the icon, so they
                        // are picked up again on every resize.
                        if (!label.Name.StartsWith("_") && label.Left > pictureBox1.Right)
                        {
                            label.Left = labelLeft;
                            label.Width = labelWidth;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Addin.LogActivityException(ex);
            }
        }

        #endregion

        #region Designer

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ParentMessageForm));
            this.pictureBox1 = new PictureBox();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Resources.Info_icon_48px;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // ParentMessageForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Name = "ParentMessageForm";
            this.Resize += new EventHandler(this.ParentCynevanForm_Resize);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
