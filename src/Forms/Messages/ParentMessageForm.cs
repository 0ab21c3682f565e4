using System;
using System.Collections.Generic;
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

        #region Layout of forms built in code

        /// <summary>
        /// Controls added by the last LayoutMessage call, removed again by the next one.
        /// </summary>
        private readonly List<Control> _laidOutControls = new List<Control>();

        /// <summary>
        /// Lays out a message form built in code, without designer resources: the icon at the top
        /// left, the message wrapped to its right, the inputs stacked under the message at the same
        /// width, and the buttons right-aligned along the bottom in the order given. Enter answers
        /// the first OK/Yes button (else the first button); Esc answers the Cancel/No button, or a
        /// lone button. A second call replaces what the first one added. Example: a two-line
        /// message and one text box give a 464 px wide client area, the text box under the message
        /// and the buttons under the text box.
        /// </summary>
        protected void LayoutMessage(string message, Control[] inputs, params Button[] buttons)
        {
            const int margin = 12, textLeft = 72, textWidth = 380, buttonHeight = 25;
            SuspendLayout();
            foreach (var control in _laidOutControls)
            {
                Controls.Remove(control);
            }
            _laidOutControls.Clear();

            AutoScaleMode = AutoScaleMode.None;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            if (!Controls.Contains(pictureBox1))
            {
                Controls.Add(pictureBox1);
            }
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.SetBounds(margin, margin, 48, 48);

            // The leading "_" keeps the label out of the resize handler, which would change its
            // wrap width.
            var text = message ?? string.Empty;
            var label = new Label { Name = "_labelMessage", AutoSize = false, Text = text };
            int textHeight = TextRenderer.MeasureText(text, Font, new Size(textWidth, 0), TextFormatFlags.WordBreak).Height;
            label.SetBounds(textLeft, margin, textWidth, textHeight + 4);
            _laidOutControls.Add(label);

            int y = Math.Max(label.Bottom, pictureBox1.Bottom) + 10;
            foreach (var input in inputs)
            {
                input.SetBounds(textLeft, y, textWidth, input.Height);
                _laidOutControls.Add(input);
                y = input.Bottom + 6;
            }

            int x = textLeft + textWidth;
            for (int i = buttons.Length - 1; i >= 0; i--)
            {
                var button = buttons[i];
                int width = Math.Max(75, TextRenderer.MeasureText(button.Text, Font).Width + 20);
                x -= width;
                button.SetBounds(x, y + 4, width, buttonHeight);
                button.TabIndex = 100 + i;
                _laidOutControls.Add(button);
                x -= 6;
            }

            Button accept = null, cancel = buttons.Length == 1 ? buttons[0] : null;
            foreach (var button in buttons)
            {
                if (accept == null && (button.DialogResult == DialogResult.OK || button.DialogResult == DialogResult.Yes))
                    accept = button;
                if (button.DialogResult == DialogResult.Cancel || button.DialogResult == DialogResult.No)
                    cancel = button;
            }
            AcceptButton = accept ?? (buttons.Length > 0 ? buttons[0] : null);
            CancelButton = cancel;

            Controls.AddRange(_laidOutControls.ToArray());
            ClientSize = new Size(textLeft + textWidth + margin, buttons.Length > 0 ? y + 4 + buttonHeight + margin : y + margin - 6);
            InitializeAddinSpecificComponents();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Same as above for a message without inputs.
        /// </summary>
        protected void LayoutMessage(string message, params Button[] buttons)
        {
            LayoutMessage(message, new Control[0], buttons);
        }

        /// <summary>
        /// A button that closes the dialog with the given result (None keeps it open). Without a
        /// text, OK and Cancel get the OK and CANCEL resources, the other results their names.
        /// </summary>
        protected static Button MessageButton(DialogResult result, string text = null)
        {
            if (text == null)
            {
                switch (result)
                {
                    case DialogResult.OK: text = Resources.OK; break;
                    case DialogResult.Cancel: text = Resources.CANCEL; break;
                    case DialogResult.Yes: text = "&Yes"; break;
                    case DialogResult.No: text = "&No"; break;
                    default: text = result.ToString(); break;
                }
            }
            return new Button { Text = text, DialogResult = result, UseVisualStyleBackColor = true };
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
