using System.ComponentModel;
using System.Windows.Forms;
using RenmeRa.Engine.EventLog;

namespace RenmeRa.Forms
{
   partial class LogEventForm
{
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private IContainer components = null;
      private Label lblLogEvent;
      private GroupBox groupBox1;
      private DataGridView dataGridView1;
      private Button btnClose;
      private Button btnShowMail;
      private Button btnShowContact;
      private BindingSource cynevanLogEventBindingSource;
      private PictureBox ebcPictureBox;
      private Button btnReport;
      private ToolTip toolTip1;
      private Button applyBtn;
      private DataGridViewTextBoxColumn detailtColumn;
      private DataGridViewTextBoxColumn valueColumn;

		#region Methods

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose( bool disposing )
      {
         if( disposing && (components != null) )
         {
            components.Dispose();
         }
         base.Dispose( disposing );
      }

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogEventForm));
         this.lblLogEvent = new System.Windows.Forms.Label();
         this.groupBox1 = new System.Windows.Forms.GroupBox();
         this.applyBtn = new System.Windows.Forms.Button();
         this.btnReport = new System.Windows.Forms.Button();
         this.dataGridView1 = new System.Windows.Forms.DataGridView();
         this.detailtColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.valueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.btnClose = new System.Windows.Forms.Button();
         this.btnShowMail = new System.Windows.Forms.Button();
         this.btnShowContact = new System.Windows.Forms.Button();
         this.ebcPictureBox = new System.Windows.Forms.PictureBox();
         this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
         this.cynevanLogEventBindingSource = new System.Windows.Forms.BindingSource(this.components);
         this.groupBox1.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.ebcPictureBox)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.cynevanLogEventBindingSource)).BeginInit();
         this.SuspendLayout();
         // 
         // lblLogEvent
         // 
         resources.ApplyResources(this.lblLogEvent, "lblLogEvent");
         this.lblLogEvent.Name = "lblLogEvent";
         // 
         // groupBox1
         // 
         this.groupBox1.Controls.Add(this.applyBtn);
         this.groupBox1.Controls.Add(this.btnReport);
         this.groupBox1.Controls.Add(this.dataGridView1);
         resources.ApplyResources(this.groupBox1, "groupBox1");
         this.groupBox1.Name = "groupBox1";
         this.groupBox1.TabStop = false;
         // 
         // applyBtn
         // 
         resources.ApplyResources(this.applyBtn, "applyBtn");
         this.applyBtn.Name = "applyBtn";
         this.toolTip1.SetToolTip(this.applyBtn, resources.GetString("applyBtn.ToolTip"));
         this.applyBtn.UseVisualStyleBackColor = true;
         this.applyBtn.Click += new System.EventHandler(this.BtnApply_OnClick);
         // 
         // btnReport
         // 
         resources.ApplyResources(this.btnReport, "btnReport");
         this.btnReport.Name = "btnReport";
         this.toolTip1.SetToolTip(this.btnReport, resources.GetString("btnReport.ToolTip"));
         this.btnReport.UseVisualStyleBackColor = true;
         this.btnReport.Click += new System.EventHandler(this.BtnReport_OnClick);
         // 
         // dataGridView1
         // 
         this.dataGridView1.AllowUserToAddRows = false;
         this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
         this.dataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
         this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
         this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.detailtColumn,
            this.valueColumn});
         resources.ApplyResources(this.dataGridView1, "dataGridView1");
         this.dataGridView1.MultiSelect = false;
         this.dataGridView1.Name = "dataGridView1";
         this.dataGridView1.RowHeadersVisible = false;
         this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
         this.toolTip1.SetToolTip(this.dataGridView1, resources.GetString("dataGridView1.ToolTip"));
         // 
         // detailtColumn
         // 
         this.detailtColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
         resources.ApplyResources(this.detailtColumn, "detailtColumn");
         this.detailtColumn.Name = "detailtColumn";
         // 
         // valueColumn
         // 
         this.valueColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
         resources.ApplyResources(this.valueColumn, "valueColumn");
         this.valueColumn.Name = "valueColumn";
         // 
         // btnClose
         // 
         resources.ApplyResources(this.btnClose, "btnClose");
         this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.btnClose.Name = "btnClose";
         this.btnClose.UseVisualStyleBackColor = true;
         this.btnClose.Click += new System.EventHandler(this.BtnClose_OnClick);
         // 
         // btnShowMail
         // 
         resources.ApplyResources(this.btnShowMail, "btnShowMail");
         this.btnShowMail.Name = "btnShowMail";
         this.btnShowMail.UseVisualStyleBackColor = true;
         this.btnShowMail.Click += new System.EventHandler(this.BtnShowMail_OnClick);
         // 
         // btnShowContact
         // 
         resources.ApplyResources(this.btnShowContact, "btnShowContact");
         this.btnShowContact.Name = "btnShowContact";
         this.btnShowContact.UseVisualStyleBackColor = true;
         this.btnShowContact.Click += new System.EventHandler(this.BtnShowContact_OnClick);
         // 
         // ebcPictureBox
         // 
         resources.ApplyResources(this.ebcPictureBox, "ebcPictureBox");
         this.ebcPictureBox.Name = "ebcPictureBox";
         this.ebcPictureBox.TabStop = false;
         // 
         // cynevanLogEventBindingSource
         // 
         this.cynevanLogEventBindingSource.DataSource = typeof(RenmeRa.Engine.EventLog.LogEvent);
         // 
         // LogEventForm
         // 
         this.AcceptButton = this.btnClose;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.ebcPictureBox);
         this.Controls.Add(this.btnShowContact);
         this.Controls.Add(this.btnShowMail);
         this.Controls.Add(this.btnClose);
         this.Controls.Add(this.groupBox1);
         this.Controls.Add(this.lblLogEvent);
         this.Name = "LogEventForm";
         this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CynevanLogEventForm_FormClosed);
         this.groupBox1.ResumeLayout(false);
         this.groupBox1.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.ebcPictureBox)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.cynevanLogEventBindingSource)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      #endregion
}
}
