namespace RenmeRa.Forms
{
	partial class TaskPanel
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelUserInformation;
		private System.Windows.Forms.BindingSource logEventsBindingSource;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem blacklistContactToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem openContactToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openMailToolStripMenuItem;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button btnClearEvents;
		private System.Windows.Forms.DataGridView dataGridView1;
		private System.Windows.Forms.DataGridViewTextBoxColumn timeStampDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewImageColumn typeImageDataGridViewImageColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn ContactName;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelInformation;
		private System.Windows.Forms.PictureBox pictureBoxAlert;
		private System.Windows.Forms.LinkLabel lnkWarning;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskPanel));
			this.labelUserInformation = new System.Windows.Forms.Label();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.blacklistContactToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.openContactToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openMailToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.btnClearEvents = new System.Windows.Forms.Button();
			this.dataGridView1 = new System.Windows.Forms.DataGridView();
			this.timeStampDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.typeImageDataGridViewImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
			this.ContactName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.logEventsBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabelInformation = new System.Windows.Forms.ToolStripStatusLabel();
			this.pictureBoxAlert = new System.Windows.Forms.PictureBox();
			this.lnkWarning = new System.Windows.Forms.LinkLabel();
			this.contextMenuStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.logEventsBindingSource)).BeginInit();
			this.statusStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxAlert)).BeginInit();
			this.SuspendLayout();
			// 
			// labelUserInformation
			// 
			resources.ApplyResources(this.labelUserInformation, "labelUserInformation");
			this.labelUserInformation.BackColor = System.Drawing.Color.Transparent;
			this.labelUserInformation.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelUserInformation.Name = "labelUserInformation";
			this.toolTip1.SetToolTip(this.labelUserInformation, resources.GetString("labelUserInformation.ToolTip"));
			// 
			// contextMenuStrip1
			// 
			resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.blacklistContactToolStripMenuItem,
				this.toolStripMenuItem1,
				this.openContactToolStripMenuItem,
				this.openMailToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.toolTip1.SetToolTip(this.contextMenuStrip1, resources.GetString("contextMenuStrip1.ToolTip"));
			this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
			// 
			// blacklistContactToolStripMenuItem
			// 
			resources.ApplyResources(this.blacklistContactToolStripMenuItem, "blacklistContactToolStripMenuItem");
			this.blacklistContactToolStripMenuItem.Name = "blacklistContactToolStripMenuItem";
			this.blacklistContactToolStripMenuItem.Click += new System.EventHandler(this.OnContextMenuClickBlacklistContact);
			// 
			// toolStripMenuItem1
			// 
			resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			// 
			// openContactToolStripMenuItem
			// 
			resources.ApplyResources(this.openContactToolStripMenuItem, "openContactToolStripMenuItem");
			this.openContactToolStripMenuItem.Name = "openContactToolStripMenuItem";
			this.openContactToolStripMenuItem.Click += new System.EventHandler(this.OnContextMenuClickOpenContact);
			// 
			// openMailToolStripMenuItem
			// 
			resources.ApplyResources(this.openMailToolStripMenuItem, "openMailToolStripMenuItem");
			this.openMailToolStripMenuItem.Name = "openMailToolStripMenuItem";
			this.openMailToolStripMenuItem.Click += new System.EventHandler(this.OnClickOpenMail);
			// 
			// toolTip1
			// 
			this.toolTip1.IsBalloon = true;
			// 
			// btnClearEvents
			// 
			resources.ApplyResources(this.btnClearEvents, "btnClearEvents");
			this.btnClearEvents.Name = "btnClearEvents";
			this.toolTip1.SetToolTip(this.btnClearEvents, resources.GetString("btnClearEvents.ToolTip"));
			this.btnClearEvents.UseVisualStyleBackColor = true;
			this.btnClearEvents.Click += new System.EventHandler(this.OnClickClear);
			// 
			// dataGridView1
			// 
			resources.ApplyResources(this.dataGridView1, "dataGridView1");
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AutoGenerateColumns = false;
			this.dataGridView1.BackgroundColor = System.Drawing.Color.FromArgb(202, 219, 253);
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.timeStampDataGridViewTextBoxColumn,
				this.typeImageDataGridViewImageColumn,
				this.ContactName});
			this.dataGridView1.ContextMenuStrip = this.contextMenuStrip1;
			this.dataGridView1.DataSource = this.logEventsBindingSource;
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.ReadOnly = true;
			this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.RowTemplate.Height = 24;
			this.toolTip1.SetToolTip(this.dataGridView1, resources.GetString("dataGridView1.ToolTip"));
			this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellDoubleClick);
			this.dataGridView1.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.DataGridView_CellToolTipTextNeeded);
			// 
			// timeStampDataGridViewTextBoxColumn
			// 
			this.timeStampDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
			this.timeStampDataGridViewTextBoxColumn.DataPropertyName = "TimeStamp";
			resources.ApplyResources(this.timeStampDataGridViewTextBoxColumn, "timeStampDataGridViewTextBoxColumn");
			this.timeStampDataGridViewTextBoxColumn.Name = "timeStampDataGridViewTextBoxColumn";
			this.timeStampDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// typeImageDataGridViewImageColumn
			// 
			this.typeImageDataGridViewImageColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
			this.typeImageDataGridViewImageColumn.DataPropertyName = "TypeImage";
			resources.ApplyResources(this.typeImageDataGridViewImageColumn, "typeImageDataGridViewImageColumn");
			this.typeImageDataGridViewImageColumn.Name = "typeImageDataGridViewImageColumn";
			this.typeImageDataGridViewImageColumn.ReadOnly = true;
			// 
			// ContactName
			// 
			this.ContactName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ContactName.DataPropertyName = "ContactName";
			resources.ApplyResources(this.ContactName, "ContactName");
			this.ContactName.Name = "ContactName";
			this.ContactName.ReadOnly = true;
			// 
			// logEventsBindingSource
			// 
			this.logEventsBindingSource.DataSource = typeof(RenmeRa.Engine.EventLog.LogEventCollection);
			this.logEventsBindingSource.Sort = "";
			// 
			// statusStrip
			// 
			resources.ApplyResources(this.statusStrip, "statusStrip");
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripStatusLabelInformation});
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.SizingGrip = false;
			this.toolTip1.SetToolTip(this.statusStrip, resources.GetString("statusStrip.ToolTip"));
			// 
			// toolStripStatusLabelInformation
			// 
			resources.ApplyResources(this.toolStripStatusLabelInformation, "toolStripStatusLabelInformation");
			this.toolStripStatusLabelInformation.Image = RenmeRa.Properties.Resources.ajax_loader;
			this.toolStripStatusLabelInformation.Name = "toolStripStatusLabelInformation";
			this.toolStripStatusLabelInformation.Spring = true;
			// 
			// pictureBoxAlert
			// 
			resources.ApplyResources(this.pictureBoxAlert, "pictureBoxAlert");
			this.pictureBoxAlert.Image = RenmeRa.Properties.Resources.IconAlert16x16;
			this.pictureBoxAlert.Name = "pictureBoxAlert";
			this.pictureBoxAlert.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBoxAlert, resources.GetString("pictureBoxAlert.ToolTip"));
			// 
			// lnkWarning
			// 
			resources.ApplyResources(this.lnkWarning, "lnkWarning");
			this.lnkWarning.Name = "lnkWarning";
			this.lnkWarning.TabStop = true;
			this.toolTip1.SetToolTip(this.lnkWarning, resources.GetString("lnkWarning.ToolTip"));
			this.lnkWarning.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.WarningMessage_OnLinkClicked);
			// 
			// TaskPanel
			// 
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.lnkWarning);
			this.Controls.Add(this.pictureBoxAlert);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.btnClearEvents);
			this.Controls.Add(this.dataGridView1);
			this.Controls.Add(this.labelUserInformation);
			this.Name = "TaskPanel";
			this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.ADXCloseButtonClick += new AddinExpress.OL.ADXOlForm.ADXCloseButtonClickEventHandler(this.OnAdxCloseButtonClick);
			this.ADXBeforeFormShow += new AddinExpress.OL.ADXOlForm.BeforeFormShow_EventHandler(this.CynevanTaskPanelAdxBeforeFormShow);
			this.Shown += new System.EventHandler(this.CynevanTaskPanelShown);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.OnCynevanTaskPanelLayout);
			this.contextMenuStrip1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.logEventsBindingSource)).EndInit();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxAlert)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
