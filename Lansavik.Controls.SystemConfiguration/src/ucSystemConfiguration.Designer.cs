namespace Lansavik.Controls.SystemConfiguration
{
	partial class ucSystemConfiguration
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

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.Label lblSelectedModules;
			System.Windows.Forms.Label lblDetectedModules;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucSystemConfiguration));
			this.btnComError = new System.Windows.Forms.Button();
			this.btnApply = new System.Windows.Forms.Button();
			this.btnShowError = new System.Windows.Forms.Button();
			this.btnRemoveItem = new System.Windows.Forms.Button();
			this.btnAddRack = new System.Windows.Forms.Button();
			this.btnMoveDownModule = new System.Windows.Forms.Button();
			this.btnMoveUpModule = new System.Windows.Forms.Button();
			this.btnDetect = new System.Windows.Forms.Button();
			this.trvSystem = new System.Windows.Forms.TreeView();
			this.trvPort = new System.Windows.Forms.TreeView();
			this.btnRemoveModule = new System.Windows.Forms.Button();
			this.btnAddModule = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.txtRackName = new DefaultTextBox();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.tsBtnListPort = new System.Windows.Forms.ToolStripSplitButton();
			this.tsChkSerial = new System.Windows.Forms.ToolStripMenuItem();
			this.tsChkUSB = new System.Windows.Forms.ToolStripMenuItem();
			this.tsChkTCP = new System.Windows.Forms.ToolStripMenuItem();
			this.tsBtnRefresh = new System.Windows.Forms.ToolStripButton();
			this.tsCboPortList = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsBtnAddPort = new System.Windows.Forms.ToolStripButton();
			this.tsBtnRemovePort = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tslblTCPIP = new System.Windows.Forms.ToolStripLabel();
			this.toolStripIpAddressEditor1 = new ToolStripIpAddressEditor();
			this.toolStripNumber1 = new ToolStripNumber();
			this.tsBtnAddTCP = new System.Windows.Forms.ToolStripButton();
			lblSelectedModules = new System.Windows.Forms.Label();
			lblDetectedModules = new System.Windows.Forms.Label();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblSelectedModules
			// 
			lblSelectedModules.AutoSize = true;
			lblSelectedModules.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			lblSelectedModules.Location = new System.Drawing.Point(272, 10);
			lblSelectedModules.Name = "lblSelectedModules";
			lblSelectedModules.Size = new System.Drawing.Size(91, 13);
			lblSelectedModules.TabIndex = 20;
			lblSelectedModules.Text = "Selected modules";
			// 
			// lblDetectedModules
			// 
			lblDetectedModules.AutoSize = true;
			lblDetectedModules.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			lblDetectedModules.Location = new System.Drawing.Point(9, 10);
			lblDetectedModules.Name = "lblDetectedModules";
			lblDetectedModules.Size = new System.Drawing.Size(93, 13);
			lblDetectedModules.TabIndex = 14;
			lblDetectedModules.Text = "Detected modules";
			// 
			// btnComError
			// 
			this.btnComError.Enabled = false;
			this.btnComError.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnComError.Location = new System.Drawing.Point(155, 187);
			this.btnComError.Name = "btnComError";
			this.btnComError.Size = new System.Drawing.Size(82, 21);
			this.btnComError.TabIndex = 17;
			this.btnComError.Text = "Show error(s)";
			this.btnComError.UseVisualStyleBackColor = true;
			this.btnComError.Click += new System.EventHandler(this.btnComError_Click);
			// 
			// btnApply
			// 
			this.btnApply.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnApply.Location = new System.Drawing.Point(418, 187);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(82, 21);
			this.btnApply.TabIndex = 27;
			this.btnApply.Text = "Apply";
			this.btnApply.UseVisualStyleBackColor = true;
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnShowError
			// 
			this.btnShowError.Enabled = false;
			this.btnShowError.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnShowError.Location = new System.Drawing.Point(506, 160);
			this.btnShowError.Name = "btnShowError";
			this.btnShowError.Size = new System.Drawing.Size(82, 21);
			this.btnShowError.TabIndex = 26;
			this.btnShowError.Text = "Show error";
			this.btnShowError.UseVisualStyleBackColor = true;
			this.btnShowError.Click += new System.EventHandler(this.btnShowError_Click);
			// 
			// btnRemoveItem
			// 
			this.btnRemoveItem.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnRemoveItem.Location = new System.Drawing.Point(506, 79);
			this.btnRemoveItem.Name = "btnRemoveItem";
			this.btnRemoveItem.Size = new System.Drawing.Size(82, 21);
			this.btnRemoveItem.TabIndex = 23;
			this.btnRemoveItem.Text = "Remove";
			this.btnRemoveItem.UseVisualStyleBackColor = true;
			this.btnRemoveItem.Click += new System.EventHandler(this.btnRemoveItem_Click);
			// 
			// btnAddRack
			// 
			this.btnAddRack.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnAddRack.Location = new System.Drawing.Point(506, 52);
			this.btnAddRack.Name = "btnAddRack";
			this.btnAddRack.Size = new System.Drawing.Size(82, 21);
			this.btnAddRack.TabIndex = 22;
			this.btnAddRack.Text = "Add Chassis";
			this.btnAddRack.UseVisualStyleBackColor = true;
			this.btnAddRack.Click += new System.EventHandler(this.btnAddRack_Click);
			// 
			// btnMoveDownModule
			// 
			this.btnMoveDownModule.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnMoveDownModule.Location = new System.Drawing.Point(506, 133);
			this.btnMoveDownModule.Name = "btnMoveDownModule";
			this.btnMoveDownModule.Size = new System.Drawing.Size(82, 21);
			this.btnMoveDownModule.TabIndex = 25;
			this.btnMoveDownModule.Text = "Move down";
			this.btnMoveDownModule.UseVisualStyleBackColor = true;
			this.btnMoveDownModule.Click += new System.EventHandler(this.btnMoveDownModule_Click);
			// 
			// btnMoveUpModule
			// 
			this.btnMoveUpModule.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnMoveUpModule.Location = new System.Drawing.Point(506, 106);
			this.btnMoveUpModule.Name = "btnMoveUpModule";
			this.btnMoveUpModule.Size = new System.Drawing.Size(82, 21);
			this.btnMoveUpModule.TabIndex = 24;
			this.btnMoveUpModule.Text = "Move up";
			this.btnMoveUpModule.UseVisualStyleBackColor = true;
			this.btnMoveUpModule.Click += new System.EventHandler(this.btnMoveUpModule_Click);
			// 
			// btnDetect
			// 
			this.btnDetect.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnDetect.Location = new System.Drawing.Point(12, 187);
			this.btnDetect.Name = "btnDetect";
			this.btnDetect.Size = new System.Drawing.Size(82, 21);
			this.btnDetect.TabIndex = 16;
			this.btnDetect.Text = "Auto-Detect";
			this.btnDetect.UseVisualStyleBackColor = true;
			this.btnDetect.Click += new System.EventHandler(this.btnDetect_Click);
			// 
			// trvSystem
			// 
			this.trvSystem.HideSelection = false;
			this.trvSystem.LabelEdit = true;
			this.trvSystem.Location = new System.Drawing.Point(275, 26);
			this.trvSystem.Name = "trvSystem";
			this.trvSystem.Size = new System.Drawing.Size(225, 155);
			this.trvSystem.TabIndex = 21;
			this.trvSystem.DoubleClick += new System.EventHandler(this.trvSystem_DoubleClick);
			this.trvSystem.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvSystem_AfterSelect);
			this.trvSystem.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.trvSystem_BeforeLabelEdit);
			// 
			// trvPort
			// 
			this.trvPort.HideSelection = false;
			this.trvPort.Location = new System.Drawing.Point(12, 26);
			this.trvPort.Name = "trvPort";
			this.trvPort.Size = new System.Drawing.Size(225, 155);
			this.trvPort.TabIndex = 15;
			this.trvPort.DoubleClick += new System.EventHandler(this.trvPort_DoubleClick);
			// 
			// btnRemoveModule
			// 
			this.btnRemoveModule.Image = global::Lansavik.Controls.SystemConfiguration.Properties.Resources.DoubleLeftArrowHS;
			this.btnRemoveModule.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnRemoveModule.Location = new System.Drawing.Point(243, 106);
			this.btnRemoveModule.Name = "btnRemoveModule";
			this.btnRemoveModule.Size = new System.Drawing.Size(26, 26);
			this.btnRemoveModule.TabIndex = 19;
			this.btnRemoveModule.UseVisualStyleBackColor = true;
			this.btnRemoveModule.Click += new System.EventHandler(this.btnRemoveModule_Click);
			// 
			// btnAddModule
			// 
			this.btnAddModule.Image = global::Lansavik.Controls.SystemConfiguration.Properties.Resources.DoubleRightArrowHS;
			this.btnAddModule.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnAddModule.Location = new System.Drawing.Point(243, 74);
			this.btnAddModule.Name = "btnAddModule";
			this.btnAddModule.Size = new System.Drawing.Size(26, 26);
			this.btnAddModule.TabIndex = 18;
			this.btnAddModule.UseVisualStyleBackColor = true;
			this.btnAddModule.Click += new System.EventHandler(this.btnAddModule_Click);
			// 
			// toolStripContainer1
			// 
			this.toolStripContainer1.BottomToolStripPanelVisible = false;
			// 
			// toolStripContainer1.ContentPanel
			// 
			this.toolStripContainer1.ContentPanel.Controls.Add(this.trvPort);
			this.toolStripContainer1.ContentPanel.Controls.Add(lblDetectedModules);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.trvSystem);
			this.toolStripContainer1.ContentPanel.Controls.Add(lblSelectedModules);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.btnDetect);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.btnAddModule);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.btnRemoveModule);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.btnMoveUpModule);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.btnMoveDownModule);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.txtRackName);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.btnAddRack);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.btnComError);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.btnRemoveItem);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.btnApply);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.btnShowError);
			this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(600, 215);
			this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStripContainer1.LeftToolStripPanelVisible = false;
			this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
			this.toolStripContainer1.Name = "toolStripContainer1";
			this.toolStripContainer1.RightToolStripPanelVisible = false;
			this.toolStripContainer1.Size = new System.Drawing.Size(600, 240);
			this.toolStripContainer1.TabIndex = 37;
			this.toolStripContainer1.Text = "toolStripContainer1";
			// 
			// toolStripContainer1.TopToolStripPanel
			// 
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
			// 
			// txtRackName
			// 
			this.txtRackName.BackColor = System.Drawing.Color.White;
			this.txtRackName.ForeColor = System.Drawing.Color.Gray;
			this.txtRackName.Location = new System.Drawing.Point(506, 26);
			this.txtRackName.Message = "Enter chassis name";
			this.txtRackName.MessageBackColor = System.Drawing.Color.White;
			this.txtRackName.MessageForeColor = System.Drawing.Color.Gray;
			this.txtRackName.Name = "txtRackName";
			this.txtRackName.Size = new System.Drawing.Size(82, 20);
			this.txtRackName.TabIndex = 28;
			this.txtRackName.Text = "Enter name";
			// 
			// toolStrip1
			// 
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsBtnListPort,
			this.tsCboPortList,
			this.tsBtnRefresh,
			this.toolStripSeparator1,
			this.tsBtnAddPort,
			this.tsBtnRemovePort,
			this.toolStripSeparator2,
			this.tslblTCPIP,
			this.toolStripIpAddressEditor1,
			this.toolStripNumber1,
			this.tsBtnAddTCP});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(600, 25);
			this.toolStrip1.Stretch = true;
			this.toolStrip1.TabIndex = 0;
			// 
			// tsBtnListPort
			// 
			this.tsBtnListPort.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tsBtnListPort.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsChkSerial,
			this.tsChkUSB,
			this.tsChkTCP});
			this.tsBtnListPort.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnListPort.Image")));
			this.tsBtnListPort.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsBtnListPort.Name = "tsBtnListPort";
			this.tsBtnListPort.Size = new System.Drawing.Size(79, 22);
			this.tsBtnListPort.Text = "List of port:";
			// 
			// tsChkSerial
			// 
			this.tsChkSerial.Checked = true;
			this.tsChkSerial.CheckOnClick = true;
			this.tsChkSerial.CheckState = System.Windows.Forms.CheckState.Checked;
			this.tsChkSerial.Name = "tsChkSerial";
			this.tsChkSerial.Size = new System.Drawing.Size(118, 22);
			this.tsChkSerial.Text = "Serial";
			this.tsChkSerial.CheckedChanged += new System.EventHandler(this.Port_CheckedChanged);
			// 
			// tsChkUSB
			// 
			this.tsChkUSB.Checked = true;
			this.tsChkUSB.CheckOnClick = true;
			this.tsChkUSB.CheckState = System.Windows.Forms.CheckState.Checked;
			this.tsChkUSB.Name = "tsChkUSB";
			this.tsChkUSB.Size = new System.Drawing.Size(118, 22);
			this.tsChkUSB.Text = "USB";
			this.tsChkUSB.CheckedChanged += new System.EventHandler(this.Port_CheckedChanged);
			// 
			// tsChkTCP
			// 
			this.tsChkTCP.Checked = true;
			this.tsChkTCP.CheckOnClick = true;
			this.tsChkTCP.CheckState = System.Windows.Forms.CheckState.Checked;
			this.tsChkTCP.Name = "tsChkTCP";
			this.tsChkTCP.Size = new System.Drawing.Size(118, 22);
			this.tsChkTCP.Text = "TCP/IP";
			this.tsChkTCP.CheckedChanged += new System.EventHandler(this.Port_CheckedChanged);
			// 
			// tsBtnRefresh
			// 
			this.tsBtnRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnRefresh.Image = global::Lansavik.Controls.SystemConfiguration.Properties.Resources.Refresh;
			this.tsBtnRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsBtnRefresh.Name = "tsBtnRefresh";
			this.tsBtnRefresh.Size = new System.Drawing.Size(23, 22);
			this.tsBtnRefresh.Text = "Refresh port list";
			this.tsBtnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// tsCboPortList
			// 
			this.tsCboPortList.Name = "tsCboPortList";
			this.tsCboPortList.Size = new System.Drawing.Size(190, 25);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// tsBtnAddPort
			// 
			this.tsBtnAddPort.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnAddPort.Image = global::Lansavik.Controls.SystemConfiguration.Properties.Resources.Add;
			this.tsBtnAddPort.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsBtnAddPort.Name = "tsBtnAddPort";
			this.tsBtnAddPort.Size = new System.Drawing.Size(23, 22);
			this.tsBtnAddPort.Text = "Add port";
			this.tsBtnAddPort.Click += new System.EventHandler(this.btnAddPort_Click);
			// 
			// tsBtnRemovePort
			// 
			this.tsBtnRemovePort.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnRemovePort.Image = global::Lansavik.Controls.SystemConfiguration.Properties.Resources.Delete;
			this.tsBtnRemovePort.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsBtnRemovePort.Name = "tsBtnRemovePort";
			this.tsBtnRemovePort.Size = new System.Drawing.Size(23, 22);
			this.tsBtnRemovePort.Text = "Remove Port";
			this.tsBtnRemovePort.Click += new System.EventHandler(this.btnRemovePort_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// tslblTCPIP
			// 
			this.tslblTCPIP.Name = "tslblTCPIP";
			this.tslblTCPIP.Size = new System.Drawing.Size(44, 22);
			this.tslblTCPIP.Text = "TCP/IP:";
			// 
			// toolStripIpAddressEditor1
			// 
			this.toolStripIpAddressEditor1.BackColor = System.Drawing.SystemColors.Window;
			this.toolStripIpAddressEditor1.Name = "toolStripIpAddressEditor1";
			this.toolStripIpAddressEditor1.Size = new System.Drawing.Size(100, 22);
			this.toolStripIpAddressEditor1.Text = "0.0.0.0";
			this.toolStripIpAddressEditor1.Value = ((object)(0u));
			// 
			// toolStripNumber1
			// 
			this.toolStripNumber1.AutoSize = false;
			this.toolStripNumber1.Maximum = new decimal(new int[] {
			65535,
			0,
			0,
			0});
			this.toolStripNumber1.Minimum = new decimal(new int[] {
			0,
			0,
			0,
			0});
			this.toolStripNumber1.Name = "toolStripNumber1";
			this.toolStripNumber1.Size = new System.Drawing.Size(61, 21);
			this.toolStripNumber1.Text = "10001";
			this.toolStripNumber1.Value = new decimal(new int[] {
			10001,
			0,
			0,
			0});
			// 
			// tsBtnAddTCP
			// 
			this.tsBtnAddTCP.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnAddTCP.Image = global::Lansavik.Controls.SystemConfiguration.Properties.Resources.Add;
			this.tsBtnAddTCP.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsBtnAddTCP.Name = "tsBtnAddTCP";
			this.tsBtnAddTCP.Size = new System.Drawing.Size(23, 22);
			this.tsBtnAddTCP.Text = "Add TCP/IP port";
			this.tsBtnAddTCP.Click += new System.EventHandler(this.btnAddTCPIP_Click);
			// 
			// ucSystemConfiguration
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStripContainer1);
			this.Name = "ucSystemConfiguration";
			this.Size = new System.Drawing.Size(600, 240);
			this.Load += new System.EventHandler(this.ucSystemConfiguration_Load);
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.ContentPanel.PerformLayout();
			this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Button btnComError;
		private System.Windows.Forms.Button btnShowError;
		private System.Windows.Forms.Button btnRemoveItem;
		private System.Windows.Forms.Button btnAddRack;
		private System.Windows.Forms.Button btnMoveDownModule;
		private System.Windows.Forms.Button btnMoveUpModule;
		private System.Windows.Forms.Button btnRemoveModule;
		private System.Windows.Forms.Button btnAddModule;
		private System.Windows.Forms.Button btnDetect;
		private System.Windows.Forms.TreeView trvSystem;
		private System.Windows.Forms.TreeView trvPort;
		private DefaultTextBox txtRackName;
		public System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ToolStripContainer toolStripContainer1;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripComboBox tsCboPortList;
		private System.Windows.Forms.ToolStripButton tsBtnRefresh;
		private System.Windows.Forms.ToolStripButton tsBtnAddPort;
		private System.Windows.Forms.ToolStripButton tsBtnRemovePort;
		private System.Windows.Forms.ToolStripSplitButton tsBtnListPort;
		private System.Windows.Forms.ToolStripMenuItem tsChkSerial;
		private System.Windows.Forms.ToolStripMenuItem tsChkUSB;
		private System.Windows.Forms.ToolStripMenuItem tsChkTCP;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private ToolStripIpAddressEditor toolStripIpAddressEditor1;
		private ToolStripNumber toolStripNumber1;
		private System.Windows.Forms.ToolStripLabel tslblTCPIP;
		private System.Windows.Forms.ToolStripButton tsBtnAddTCP;
	}
}
