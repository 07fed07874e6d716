namespace Lansavik.Applications.Evolution
{
    partial class frmMain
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
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuConfiguration = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSensorList = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAcquisition = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuStart = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuStop = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.tsbStart = new System.Windows.Forms.ToolStripButton();
            this.tsbStop = new System.Windows.Forms.ToolStripButton();
            this.tsSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.tsbOffset = new System.Windows.Forms.ToolStripButton();
            this.tsbNormal = new System.Windows.Forms.ToolStripButton();
            this.tsbChannelConfiguration = new System.Windows.Forms.ToolStripButton();
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.tabLeft = new System.Windows.Forms.TabControl();
            this.tabSystem = new System.Windows.Forms.TabPage();
            this.tabChannels = new System.Windows.Forms.TabPage();
            this.tabScheduler = new System.Windows.Forms.TabPage();
            this.ucSystemConfiguration = new Lansavik.Controls.SystemConfiguration.ucSystemConfiguration();
            this.channelConfiguration = new Lansavik.Controls.ChannelConfiguration.ChannelConfiguration();
            this.ucScheduler = new Lansavik.Controls.Scheduler.ucScheduler();
            this.splitRight = new System.Windows.Forms.SplitContainer();
            this.dgvMonitorChannels = new System.Windows.Forms.DataGridView();
            this.colRack = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colModule = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colChannel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOffset = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSensor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bsMonitorChannels = new System.Windows.Forms.BindingSource(this.components);
            this.evolutionChart = new Lansavik.Controls.EvolutionChart.EvolutionChart();
            this.pnlAcquisition = new System.Windows.Forms.Panel();
            this.lblComment = new System.Windows.Forms.Label();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.chkStatus = new System.Windows.Forms.CheckBox();
            this.tmrMonitor = new System.Windows.Forms.Timer(this.components);
            this.aboutBox = new Lansavik.Controls.AboutBox.AboutBox(this.components);
            this.mnuMain.SuspendLayout();
            this.tsMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.tabLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitRight)).BeginInit();
            this.splitRight.Panel1.SuspendLayout();
            this.splitRight.Panel2.SuspendLayout();
            this.splitRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMonitorChannels)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsMonitorChannels)).BeginInit();
            this.pnlAcquisition.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuMain
            // 
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuAcquisition,
            this.mnuHelp});
            this.mnuMain.Location = new System.Drawing.Point(0, 0);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.Size = new System.Drawing.Size(1000, 24);
            this.mnuMain.TabIndex = 0;
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuConfiguration,
            this.mnuSensorList,
            this.mnuSeparator,
            this.mnuExit});
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Text = "&File";
            // 
            // mnuConfiguration
            // 
            this.mnuConfiguration.Name = "mnuConfiguration";
            this.mnuConfiguration.Text = "&Configuration...";
            this.mnuConfiguration.Click += new System.EventHandler(this.mnuConfiguration_Click);
            // 
            // mnuSensorList
            // 
            this.mnuSensorList.Name = "mnuSensorList";
            this.mnuSensorList.Text = "&Sensor list...";
            this.mnuSensorList.Click += new System.EventHandler(this.mnuSensorList_Click);
            // 
            // mnuSeparator
            // 
            this.mnuSeparator.Name = "mnuSeparator";
            // 
            // mnuExit
            // 
            this.mnuExit.Name = "mnuExit";
            this.mnuExit.Text = "E&xit";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // mnuAcquisition
            // 
            this.mnuAcquisition.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuStart,
            this.mnuStop});
            this.mnuAcquisition.Name = "mnuAcquisition";
            this.mnuAcquisition.Text = "&Acquisition";
            // 
            // mnuStart
            // 
            this.mnuStart.Name = "mnuStart";
            this.mnuStart.Text = "&Start";
            this.mnuStart.Click += new System.EventHandler(this.tsbStart_Click);
            // 
            // mnuStop
            // 
            this.mnuStop.Name = "mnuStop";
            this.mnuStop.Text = "S&top";
            this.mnuStop.Enabled = false;
            this.mnuStop.Click += new System.EventHandler(this.tsbStop_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuAbout});
            this.mnuHelp.Name = "mnuHelp";
            this.mnuHelp.Text = "&Help";
            // 
            // mnuAbout
            // 
            this.mnuAbout.Image = global::Lansavik.Applications.Evolution.Properties.Resources.info1;
            this.mnuAbout.Name = "mnuAbout";
            this.mnuAbout.Text = "&About...";
            this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
            // 
            // tsMain
            // 
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbStart,
            this.tsbStop,
            this.tsSeparator,
            this.tsbOffset,
            this.tsbNormal,
            this.tsbChannelConfiguration});
            this.tsMain.Location = new System.Drawing.Point(0, 24);
            this.tsMain.Name = "tsMain";
            this.tsMain.Size = new System.Drawing.Size(1000, 25);
            this.tsMain.TabIndex = 1;
            // 
            // tsbStart
            // 
            this.tsbStart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbStart.Name = "tsbStart";
            this.tsbStart.Text = "Start acquisition";
            this.tsbStart.Click += new System.EventHandler(this.tsbStart_Click);
            // 
            // tsbStop
            // 
            this.tsbStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbStop.Name = "tsbStop";
            this.tsbStop.Text = "Stop acquisition";
            this.tsbStop.Enabled = false;
            this.tsbStop.Click += new System.EventHandler(this.tsbStop_Click);
            // 
            // tsSeparator
            // 
            this.tsSeparator.Name = "tsSeparator";
            // 
            // tsbOffset
            // 
            this.tsbOffset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.tsbOffset.Name = "tsbOffset";
            this.tsbOffset.Text = "Offset";
            this.tsbOffset.Click += new System.EventHandler(this.tsbOffset_Click);
            // 
            // tsbNormal
            // 
            this.tsbNormal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.tsbNormal.Name = "tsbNormal";
            this.tsbNormal.Text = "Normal";
            this.tsbNormal.Click += new System.EventHandler(this.tsbNormal_Click);
            // 
            // tsbChannelConfiguration
            // 
            this.tsbChannelConfiguration.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbChannelConfiguration.Name = "tsbChannelConfiguration";
            this.tsbChannelConfiguration.Text = "Channel configuration...";
            this.tsbChannelConfiguration.Click += new System.EventHandler(this.tsbChannelConfiguration_Click);
            // 
            // splitMain
            // 
            this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMain.Location = new System.Drawing.Point(0, 49);
            this.splitMain.Name = "splitMain";
            this.splitMain.Panel1.Controls.Add(this.tabLeft);
            this.splitMain.Panel2.Controls.Add(this.splitRight);
            this.splitMain.Size = new System.Drawing.Size(1000, 651);
            this.splitMain.SplitterDistance = 470;
            this.splitMain.TabIndex = 2;
            // 
            // tabLeft
            // 
            this.tabLeft.Controls.Add(this.tabSystem);
            this.tabLeft.Controls.Add(this.tabChannels);
            this.tabLeft.Controls.Add(this.tabScheduler);
            this.tabLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabLeft.Name = "tabLeft";
            this.tabLeft.SelectedIndex = 0;
            this.tabLeft.TabIndex = 0;
            // 
            // tabSystem
            // 
            this.tabSystem.Controls.Add(this.ucSystemConfiguration);
            this.tabSystem.Name = "tabSystem";
            this.tabSystem.Text = "System";
            this.tabSystem.UseVisualStyleBackColor = true;
            // 
            // ucSystemConfiguration
            // 
            this.ucSystemConfiguration.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucSystemConfiguration.Name = "ucSystemConfiguration";
            this.ucSystemConfiguration.TabIndex = 0;
            // 
            // tabChannels
            // 
            this.tabChannels.Controls.Add(this.channelConfiguration);
            this.tabChannels.Name = "tabChannels";
            this.tabChannels.Text = "Channels";
            this.tabChannels.UseVisualStyleBackColor = true;
            // 
            // channelConfiguration
            // 
            this.channelConfiguration.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelConfiguration.Name = "channelConfiguration";
            this.channelConfiguration.TabIndex = 0;
            // 
            // tabScheduler
            // 
            this.tabScheduler.Controls.Add(this.ucScheduler);
            this.tabScheduler.Name = "tabScheduler";
            this.tabScheduler.Text = "Scheduler";
            this.tabScheduler.UseVisualStyleBackColor = true;
            // 
            // ucScheduler
            // 
            this.ucScheduler.AutoScroll = true;
            this.ucScheduler.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucScheduler.Name = "ucScheduler";
            this.ucScheduler.TabIndex = 0;
            this.ucSystemConfiguration.SettingsChanged += new System.EventHandler(this.ucSystemConfiguration_SettingsChanged);
            this.channelConfiguration.ModuleNodeMouseDoubleClicked += new Lansavik.Controls.ChannelConfiguration.ChannelConfiguration.ModuleNodeMouseDoubleClickEvent(this.channelConfiguration_ModuleNodeMouseDoubleClicked);
            this.ucScheduler.StartJob += new Lansavik.Controls.Scheduler.StartEventEventHandler(this.ucScheduler_StartJob);
            this.ucScheduler.EndJob += new System.EventHandler(this.ucScheduler_EndJob);
            this.ucScheduler.ScheduleDone += new System.EventHandler(this.ucScheduler_EndJob);
            // 
            // splitRight
            // 
            this.splitRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitRight.Name = "splitRight";
            this.splitRight.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitRight.Panel1.Controls.Add(this.dgvMonitorChannels);
            this.splitRight.Panel1.Controls.Add(this.pnlAcquisition);
            this.splitRight.Panel2.Controls.Add(this.evolutionChart);
            this.splitRight.Size = new System.Drawing.Size(616, 651);
            this.splitRight.SplitterDistance = 260;
            this.splitRight.TabIndex = 0;
            // 
            // dgvMonitorChannels
            // 
            this.dgvMonitorChannels.AllowUserToAddRows = false;
            this.dgvMonitorChannels.AllowUserToDeleteRows = false;
            this.dgvMonitorChannels.AutoGenerateColumns = false;
            this.dgvMonitorChannels.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colRack,
            this.colModule,
            this.colChannel,
            this.colValue,
            this.colUnit,
            this.colOffset,
            this.colSensor});
            this.dgvMonitorChannels.DataSource = this.bsMonitorChannels;
            this.dgvMonitorChannels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvMonitorChannels.Name = "dgvMonitorChannels";
            this.dgvMonitorChannels.ReadOnly = true;
            this.dgvMonitorChannels.RowHeadersVisible = false;
            this.dgvMonitorChannels.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvMonitorChannels.TabIndex = 0;
            this.dgvMonitorChannels.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvMonitorChannels_CellFormatting);
            // 
            // colRack
            // 
            this.colRack.DataPropertyName = "RackName";
            this.colRack.HeaderText = "Chassis";
            this.colRack.Name = "colRack";
            this.colRack.Width = 80;
            // 
            // colModule
            // 
            this.colModule.DataPropertyName = "ModuleName";
            this.colModule.HeaderText = "Module";
            this.colModule.Name = "colModule";
            this.colModule.Width = 90;
            // 
            // colChannel
            // 
            this.colChannel.DataPropertyName = "ChannelNumber";
            this.colChannel.HeaderText = "Channel";
            this.colChannel.Name = "colChannel";
            this.colChannel.Width = 55;
            // 
            // colValue
            // 
            this.colValue.DataPropertyName = "CurrentValue";
            this.colValue.HeaderText = "Value";
            this.colValue.Name = "colValue";
            this.colValue.Width = 90;
            // 
            // colUnit
            // 
            this.colUnit.DataPropertyName = "Unit";
            this.colUnit.HeaderText = "Unit";
            this.colUnit.Name = "colUnit";
            this.colUnit.Width = 50;
            // 
            // colOffset
            // 
            this.colOffset.DataPropertyName = "Offset";
            this.colOffset.HeaderText = "Offset";
            this.colOffset.Name = "colOffset";
            this.colOffset.Width = 70;
            // 
            // colSensor
            // 
            this.colSensor.DataPropertyName = "SensorSerialNumber";
            this.colSensor.HeaderText = "Sensor";
            this.colSensor.Name = "colSensor";
            this.colSensor.Width = 90;
            // 
            // pnlAcquisition
            // 
            this.pnlAcquisition.Controls.Add(this.lblComment);
            this.pnlAcquisition.Controls.Add(this.txtComment);
            this.pnlAcquisition.Controls.Add(this.chkStatus);
            this.pnlAcquisition.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlAcquisition.Name = "pnlAcquisition";
            this.pnlAcquisition.Size = new System.Drawing.Size(616, 30);
            this.pnlAcquisition.TabIndex = 1;
            // 
            // lblComment
            // 
            this.lblComment.AutoSize = true;
            this.lblComment.Location = new System.Drawing.Point(3, 8);
            this.lblComment.Name = "lblComment";
            this.lblComment.Text = "Comment:";
            // 
            // txtComment
            // 
            this.txtComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtComment.Location = new System.Drawing.Point(70, 5);
            this.txtComment.Name = "txtComment";
            this.txtComment.Size = new System.Drawing.Size(420, 20);
            this.txtComment.TabIndex = 0;
            // 
            // chkStatus
            // 
            this.chkStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkStatus.AutoSize = true;
            this.chkStatus.Location = new System.Drawing.Point(500, 7);
            this.chkStatus.Name = "chkStatus";
            this.chkStatus.TabIndex = 1;
            this.chkStatus.Text = "Save status";
            // 
            // evolutionChart
            // 
            this.evolutionChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.evolutionChart.Name = "evolutionChart";
            this.evolutionChart.TabIndex = 0;
            // 
            // tmrMonitor
            // 
            this.tmrMonitor.Interval = 1000;
            this.tmrMonitor.Tick += new System.EventHandler(this.tmrMonitor_Tick);
            // 
            // aboutBox
            // 
            this.aboutBox.ProductCode = "{6B1F4E2A-3C5D-4E8F-9A7B-2D1C0E9F8A61}";
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1040, 700);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.mnuMain);
            this.Icon = global::Lansavik.Applications.Evolution.Properties.Resources.Normal;
            this.MainMenuStrip = this.mnuMain;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Lansavik Evolution";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
            this.splitMain.ResumeLayout(false);
            this.tabLeft.ResumeLayout(false);
            this.splitRight.Panel1.ResumeLayout(false);
            this.splitRight.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitRight)).EndInit();
            this.splitRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvMonitorChannels)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsMonitorChannels)).EndInit();
            this.pnlAcquisition.ResumeLayout(false);
            this.pnlAcquisition.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.ToolStripMenuItem mnuFile;
        private System.Windows.Forms.ToolStripMenuItem mnuConfiguration;
        private System.Windows.Forms.ToolStripMenuItem mnuSensorList;
        private System.Windows.Forms.ToolStripSeparator mnuSeparator;
        private System.Windows.Forms.ToolStripMenuItem mnuExit;
        private System.Windows.Forms.ToolStripMenuItem mnuAcquisition;
        private System.Windows.Forms.ToolStripMenuItem mnuStart;
        private System.Windows.Forms.ToolStripMenuItem mnuStop;
        private System.Windows.Forms.ToolStripMenuItem mnuHelp;
        private System.Windows.Forms.ToolStripMenuItem mnuAbout;
        private System.Windows.Forms.ToolStrip tsMain;
        private System.Windows.Forms.ToolStripButton tsbStart;
        private System.Windows.Forms.ToolStripButton tsbStop;
        private System.Windows.Forms.ToolStripSeparator tsSeparator;
        private System.Windows.Forms.ToolStripButton tsbOffset;
        private System.Windows.Forms.ToolStripButton tsbNormal;
        private System.Windows.Forms.ToolStripButton tsbChannelConfiguration;
        private System.Windows.Forms.SplitContainer splitMain;
        private System.Windows.Forms.TabControl tabLeft;
        private System.Windows.Forms.TabPage tabSystem;
        private System.Windows.Forms.TabPage tabChannels;
        private System.Windows.Forms.TabPage tabScheduler;
        private Lansavik.Controls.SystemConfiguration.ucSystemConfiguration ucSystemConfiguration;
        private Lansavik.Controls.ChannelConfiguration.ChannelConfiguration channelConfiguration;
        private Lansavik.Controls.Scheduler.ucScheduler ucScheduler;
        private System.Windows.Forms.SplitContainer splitRight;
        private System.Windows.Forms.DataGridView dgvMonitorChannels;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRack;
        private System.Windows.Forms.DataGridViewTextBoxColumn colModule;
        private System.Windows.Forms.DataGridViewTextBoxColumn colChannel;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUnit;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOffset;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSensor;
        private System.Windows.Forms.BindingSource bsMonitorChannels;
        private Lansavik.Controls.EvolutionChart.EvolutionChart evolutionChart;
        private System.Windows.Forms.Panel pnlAcquisition;
        private System.Windows.Forms.Label lblComment;
        private System.Windows.Forms.TextBox txtComment;
        private System.Windows.Forms.CheckBox chkStatus;
        private System.Windows.Forms.Timer tmrMonitor;
        private Lansavik.Controls.AboutBox.AboutBox aboutBox;
    }
}
