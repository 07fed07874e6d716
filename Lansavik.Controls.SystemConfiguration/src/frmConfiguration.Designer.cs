namespace Lansavik.Controls.SystemConfiguration
{
    partial class frmConfiguration
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmConfiguration));
            this.btnRemoveModule = new System.Windows.Forms.Button();
            this.btnAddModule = new System.Windows.Forms.Button();
            this.lblDetectedModules = new System.Windows.Forms.Label();
            this.btnDetectModules = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnMoveUpModule = new System.Windows.Forms.Button();
            this.btnMoveDownModule = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.trvSystem = new System.Windows.Forms.TreeView();
            this.btnAddRack = new System.Windows.Forms.Button();
            this.btnRemoveItem = new System.Windows.Forms.Button();
            this.btnAddPort = new System.Windows.Forms.Button();
            this.btnRemovePort = new System.Windows.Forms.Button();
            this.trvPort = new System.Windows.Forms.TreeView();
            this.lblSelectedModules = new System.Windows.Forms.Label();
            this.btnShowError = new System.Windows.Forms.Button();
            this.cboSerialPort = new DefaultComboBox();
            this.txtRackName = new DefaultTextBox();
            this.SuspendLayout();
            // 
            // btnRemoveModule
            // 
            this.btnRemoveModule.Location = new System.Drawing.Point(348, 116);
            this.btnRemoveModule.Name = "btnRemoveModule";
            this.btnRemoveModule.Size = new System.Drawing.Size(96, 23);
            this.btnRemoveModule.TabIndex = 8;
            this.btnRemoveModule.Text = "<- Remove";
            this.btnRemoveModule.UseVisualStyleBackColor = true;
            this.btnRemoveModule.Click += new System.EventHandler(this.btnRemoveModule_Click);
            // 
            // btnAddModule
            // 
            this.btnAddModule.Location = new System.Drawing.Point(348, 87);
            this.btnAddModule.Name = "btnAddModule";
            this.btnAddModule.Size = new System.Drawing.Size(96, 23);
            this.btnAddModule.TabIndex = 7;
            this.btnAddModule.Text = "Add ->";
            this.btnAddModule.UseVisualStyleBackColor = true;
            this.btnAddModule.Click += new System.EventHandler(this.btnAddModule_Click);
            // 
            // lblDetectedModules
            // 
            this.lblDetectedModules.AutoSize = true;
            this.lblDetectedModules.Location = new System.Drawing.Point(115, 19);
            this.lblDetectedModules.Name = "lblDetectedModules";
            this.lblDetectedModules.Size = new System.Drawing.Size(93, 13);
            this.lblDetectedModules.TabIndex = 5;
            this.lblDetectedModules.Text = "Detected modules";
            // 
            // btnDetectModules
            // 
            this.btnDetectModules.Location = new System.Drawing.Point(12, 123);
            this.btnDetectModules.Name = "btnDetectModules";
            this.btnDetectModules.Size = new System.Drawing.Size(96, 23);
            this.btnDetectModules.TabIndex = 4;
            this.btnDetectModules.Text = "Detect modules";
            this.btnDetectModules.UseVisualStyleBackColor = true;
            this.btnDetectModules.Visible = false;
            this.btnDetectModules.Click += new System.EventHandler(this.btnDetectModules_Click);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(680, 210);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(96, 23);
            this.btnOk.TabIndex = 18;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(578, 210);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(96, 23);
            this.btnApply.TabIndex = 17;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnMoveUpModule
            // 
            this.btnMoveUpModule.Location = new System.Drawing.Point(680, 116);
            this.btnMoveUpModule.Name = "btnMoveUpModule";
            this.btnMoveUpModule.Size = new System.Drawing.Size(96, 23);
            this.btnMoveUpModule.TabIndex = 14;
            this.btnMoveUpModule.Text = "Move up";
            this.btnMoveUpModule.UseVisualStyleBackColor = true;
            this.btnMoveUpModule.Click += new System.EventHandler(this.btnMoveUpModule_Click);
            // 
            // btnMoveDownModule
            // 
            this.btnMoveDownModule.Location = new System.Drawing.Point(680, 145);
            this.btnMoveDownModule.Name = "btnMoveDownModule";
            this.btnMoveDownModule.Size = new System.Drawing.Size(96, 23);
            this.btnMoveDownModule.TabIndex = 15;
            this.btnMoveDownModule.Text = "Move down";
            this.btnMoveDownModule.UseVisualStyleBackColor = true;
            this.btnMoveDownModule.Click += new System.EventHandler(this.btnMoveDownModule_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(86, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "List of serial port:";
            // 
            // trvSystem
            // 
            this.trvSystem.HideSelection = false;
            this.trvSystem.LabelEdit = true;
            this.trvSystem.Location = new System.Drawing.Point(450, 32);
            this.trvSystem.Name = "trvSystem";
            this.trvSystem.Size = new System.Drawing.Size(224, 165);
            this.trvSystem.TabIndex = 10;
            this.trvSystem.DoubleClick += new System.EventHandler(this.trvSystem_DoubleClick);
            this.trvSystem.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvSystem_AfterSelect);
            this.trvSystem.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.trvSystem_BeforeLabelEdit);
            // 
            // btnAddRack
            // 
            this.btnAddRack.Location = new System.Drawing.Point(680, 58);
            this.btnAddRack.Name = "btnAddRack";
            this.btnAddRack.Size = new System.Drawing.Size(96, 23);
            this.btnAddRack.TabIndex = 12;
            this.btnAddRack.Text = "Add chassis";
            this.btnAddRack.UseVisualStyleBackColor = true;
            this.btnAddRack.Click += new System.EventHandler(this.btnAddRack_Click);
            // 
            // btnRemoveItem
            // 
            this.btnRemoveItem.Location = new System.Drawing.Point(680, 87);
            this.btnRemoveItem.Name = "btnRemoveItem";
            this.btnRemoveItem.Size = new System.Drawing.Size(96, 23);
            this.btnRemoveItem.TabIndex = 13;
            this.btnRemoveItem.Text = "Remove";
            this.btnRemoveItem.UseVisualStyleBackColor = true;
            this.btnRemoveItem.Click += new System.EventHandler(this.btnRemoveItem_Click);
            // 
            // btnAddPort
            // 
            this.btnAddPort.Location = new System.Drawing.Point(12, 65);
            this.btnAddPort.Name = "btnAddPort";
            this.btnAddPort.Size = new System.Drawing.Size(96, 23);
            this.btnAddPort.TabIndex = 2;
            this.btnAddPort.Text = "Add port";
            this.btnAddPort.UseVisualStyleBackColor = true;
            this.btnAddPort.Click += new System.EventHandler(this.btnAddPort_Click);
            // 
            // btnRemovePort
            // 
            this.btnRemovePort.Location = new System.Drawing.Point(12, 94);
            this.btnRemovePort.Name = "btnRemovePort";
            this.btnRemovePort.Size = new System.Drawing.Size(96, 23);
            this.btnRemovePort.TabIndex = 3;
            this.btnRemovePort.Text = "Remove port";
            this.btnRemovePort.UseVisualStyleBackColor = true;
            this.btnRemovePort.Click += new System.EventHandler(this.btnRemovePort_Click);
            // 
            // trvPort
            // 
            this.trvPort.HideSelection = false;
            this.trvPort.Location = new System.Drawing.Point(118, 32);
            this.trvPort.Name = "trvPort";
            this.trvPort.Size = new System.Drawing.Size(224, 165);
            this.trvPort.TabIndex = 6;
            this.trvPort.DoubleClick += new System.EventHandler(this.trvPort_DoubleClick);
            // 
            // lblSelectedModules
            // 
            this.lblSelectedModules.AutoSize = true;
            this.lblSelectedModules.Location = new System.Drawing.Point(447, 19);
            this.lblSelectedModules.Name = "lblSelectedModules";
            this.lblSelectedModules.Size = new System.Drawing.Size(91, 13);
            this.lblSelectedModules.TabIndex = 9;
            this.lblSelectedModules.Text = "Selected modules";
            // 
            // btnShowError
            // 
            this.btnShowError.Enabled = false;
            this.btnShowError.Location = new System.Drawing.Point(680, 174);
            this.btnShowError.Name = "btnShowError";
            this.btnShowError.Size = new System.Drawing.Size(96, 23);
            this.btnShowError.TabIndex = 16;
            this.btnShowError.Text = "Show error";
            this.btnShowError.UseVisualStyleBackColor = true;
            this.btnShowError.Click += new System.EventHandler(this.btnShowError_Click);
            // 
            // cboSerialPort
            // 
            this.cboSerialPort.FormattingEnabled = true;
            this.cboSerialPort.Items.AddRange(new object[] {
            "rrrrsdfsdf",
            "sdfsdf",
            "sdfsdffff"});
            this.cboSerialPort.Location = new System.Drawing.Point(12, 38);
            this.cboSerialPort.Message = "Enter value";
            this.cboSerialPort.MessageBackColor = System.Drawing.Color.White;
            this.cboSerialPort.MessageForeColor = System.Drawing.Color.Gray;
            this.cboSerialPort.Name = "cboSerialPort";
            this.cboSerialPort.Size = new System.Drawing.Size(96, 21);
            this.cboSerialPort.TabIndex = 1;
            this.cboSerialPort.Text = "Enter value";
            // 
            // txtRackName
            // 
            this.txtRackName.BackColor = System.Drawing.Color.White;
            this.txtRackName.ForeColor = System.Drawing.Color.Gray;
            this.txtRackName.Location = new System.Drawing.Point(680, 32);
            this.txtRackName.Message = "Enter chassis name";
            this.txtRackName.MessageBackColor = System.Drawing.Color.White;
            this.txtRackName.MessageForeColor = System.Drawing.Color.Gray;
            this.txtRackName.Name = "txtRackName";
            this.txtRackName.Size = new System.Drawing.Size(96, 20);
            this.txtRackName.TabIndex = 11;
            this.txtRackName.Text = "Enter name";
            // 
            // frmConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnOk;
            this.ClientSize = new System.Drawing.Size(788, 243);
            this.Controls.Add(this.btnShowError);
            this.Controls.Add(this.cboSerialPort);
            this.Controls.Add(this.txtRackName);
            this.Controls.Add(this.lblSelectedModules);
            this.Controls.Add(this.trvPort);
            this.Controls.Add(this.btnRemovePort);
            this.Controls.Add(this.btnAddPort);
            this.Controls.Add(this.btnRemoveItem);
            this.Controls.Add(this.btnAddRack);
            this.Controls.Add(this.trvSystem);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnMoveDownModule);
            this.Controls.Add(this.btnMoveUpModule);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnRemoveModule);
            this.Controls.Add(this.btnAddModule);
            this.Controls.Add(this.lblDetectedModules);
            this.Controls.Add(this.btnDetectModules);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConfiguration";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "System configuration";
            this.Load += new System.EventHandler(this.frmConfiguration_Load);
            this.ResizeBegin += new System.EventHandler(this.frmConfiguration_ResizeBegin);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.frmConfiguration_MouseUp);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.frmConfiguration_Layout);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmConfiguration_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmConfiguration_MouseMove);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnRemoveModule;
        private System.Windows.Forms.Button btnAddModule;
        private System.Windows.Forms.Label lblDetectedModules;
        private System.Windows.Forms.Button btnDetectModules;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnMoveUpModule;
        private System.Windows.Forms.Button btnMoveDownModule;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TreeView trvSystem;
        private System.Windows.Forms.Button btnAddRack;
        private System.Windows.Forms.Button btnRemoveItem;
        private System.Windows.Forms.Button btnAddPort;
        private System.Windows.Forms.Button btnRemovePort;
        private System.Windows.Forms.TreeView trvPort;
        private System.Windows.Forms.Label lblSelectedModules;
        private DefaultTextBox txtRackName;
        private DefaultComboBox cboSerialPort;
        private System.Windows.Forms.Button btnShowError;
    }
}
