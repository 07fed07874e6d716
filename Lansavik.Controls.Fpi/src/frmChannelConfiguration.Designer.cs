namespace Lansavik.Controls.Fpi
{
	partial class frmChannelConfiguration
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmChannelConfiguration));
			this.btnClose = new System.Windows.Forms.Button();
			this.label6 = new System.Windows.Forms.Label();
			this.bsChannel = new System.Windows.Forms.BindingSource(this.components);
			this.bsUnit = new System.Windows.Forms.BindingSource(this.components);
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.chkAtmosphericCompensation = new System.Windows.Forms.CheckBox();
			this.label11 = new System.Windows.Forms.Label();
			this.cboUnit = new System.Windows.Forms.ComboBox();
			this.btnSelect = new System.Windows.Forms.Button();
			this.btnReadSmartSensor = new System.Windows.Forms.Button();
			this.btnShowCurrent = new System.Windows.Forms.Button();
			this.lblPhenomenom = new System.Windows.Forms.Label();
			this.lblSerialNumber = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.bsSensor = new System.Windows.Forms.BindingSource(this.components);
			this.bsAnalogOutput = new System.Windows.Forms.BindingSource(this.components);
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.lblMaxAnalogUnit = new System.Windows.Forms.Label();
			this.lblMaxNumericalUnit = new System.Windows.Forms.Label();
			this.lblMinNumericalUnit = new System.Windows.Forms.Label();
			this.lblMinAnalogUnit = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.txtMaxOutput = new System.Windows.Forms.TextBox();
			this.txtMaxInput = new System.Windows.Forms.TextBox();
			this.txtMinOutput = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtMinInput = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.lblAnalogOutputType = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.lblRefreshRate = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label15 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.cboLowPassFilter = new System.Windows.Forms.ComboBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.lblAcquisitionRateTime = new System.Windows.Forms.Label();
			this.lblAcquisitionRateFrequency = new System.Windows.Forms.Label();
			this.tbAcquisitionRate = new System.Windows.Forms.TrackBar();
			this.hsbAcquisitionRate = new System.Windows.Forms.HScrollBar();
			((System.ComponentModel.ISupportInitialize)(this.bsChannel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bsUnit)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.bsSensor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bsAnalogOutput)).BeginInit();
			this.groupBox3.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tbAcquisitionRate)).BeginInit();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point(637, 265);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 26);
			this.btnClose.TabIndex = 0;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(22, 56);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(76, 13);
			this.label6.TabIndex = 3;
			this.label6.Text = "Phenomenon :";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.chkAtmosphericCompensation);
			this.groupBox2.Controls.Add(this.label11);
			this.groupBox2.Controls.Add(this.cboUnit);
			this.groupBox2.Controls.Add(this.btnSelect);
			this.groupBox2.Controls.Add(this.btnReadSmartSensor);
			this.groupBox2.Controls.Add(this.btnShowCurrent);
			this.groupBox2.Controls.Add(this.lblPhenomenom);
			this.groupBox2.Controls.Add(this.lblSerialNumber);
			this.groupBox2.Controls.Add(this.label7);
			this.groupBox2.Controls.Add(this.label6);
			this.groupBox2.Location = new System.Drawing.Point(12, 109);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(342, 150);
			this.groupBox2.TabIndex = 3;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Sensor";
			// 
			// chkAtmosphericCompensation
			// 
			this.chkAtmosphericCompensation.AutoSize = true;
			this.chkAtmosphericCompensation.Enabled = false;
			this.chkAtmosphericCompensation.Location = new System.Drawing.Point(25, 117);
			this.chkAtmosphericCompensation.Name = "chkAtmosphericCompensation";
			this.chkAtmosphericCompensation.Size = new System.Drawing.Size(215, 17);
			this.chkAtmosphericCompensation.TabIndex = 7;
			this.chkAtmosphericCompensation.Text = "Atmospheric pressure self-compensation";
			this.chkAtmosphericCompensation.UseVisualStyleBackColor = true;
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(22, 88);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(32, 13);
			this.label11.TabIndex = 5;
			this.label11.Text = "Unit :";
			// 
			// cboUnit
			// 
			this.cboUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboUnit.FormattingEnabled = true;
			this.cboUnit.Location = new System.Drawing.Point(58, 83);
			this.cboUnit.Name = "cboUnit";
			this.cboUnit.Size = new System.Drawing.Size(107, 21);
			this.cboUnit.TabIndex = 5;
			this.cboUnit.SelectedValueChanged += new System.EventHandler(this.cboUnit_SelectedValueChanged);
			// 
			// btnSelect
			// 
			this.btnSelect.Location = new System.Drawing.Point(200, 83);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Size = new System.Drawing.Size(115, 23);
			this.btnSelect.TabIndex = 8;
			this.btnSelect.Text = "Select from list";
			this.btnSelect.UseVisualStyleBackColor = true;
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
			// 
			// btnReadSmartSensor
			// 
			this.btnReadSmartSensor.Location = new System.Drawing.Point(200, 53);
			this.btnReadSmartSensor.Name = "btnReadSmartSensor";
			this.btnReadSmartSensor.Size = new System.Drawing.Size(115, 23);
			this.btnReadSmartSensor.TabIndex = 7;
			this.btnReadSmartSensor.Text = "Read smart sensor";
			this.btnReadSmartSensor.UseVisualStyleBackColor = true;
			this.btnReadSmartSensor.Click += new System.EventHandler(this.btnReadSmartSensor_Click);
			// 
			// btnShowCurrent
			// 
			this.btnShowCurrent.Location = new System.Drawing.Point(200, 23);
			this.btnShowCurrent.Name = "btnShowCurrent";
			this.btnShowCurrent.Size = new System.Drawing.Size(115, 23);
			this.btnShowCurrent.TabIndex = 6;
			this.btnShowCurrent.Text = "Show current";
			this.btnShowCurrent.UseVisualStyleBackColor = true;
			this.btnShowCurrent.Click += new System.EventHandler(this.btnShowCurrent_Click);
			// 
			// lblPhenomenom
			// 
			this.lblPhenomenom.AutoSize = true;
			this.lblPhenomenom.Location = new System.Drawing.Point(104, 56);
			this.lblPhenomenom.Name = "lblPhenomenom";
			this.lblPhenomenom.Size = new System.Drawing.Size(41, 13);
			this.lblPhenomenom.TabIndex = 4;
			this.lblPhenomenom.Text = "label17";
			// 
			// lblSerialNumber
			// 
			this.lblSerialNumber.AutoSize = true;
			this.lblSerialNumber.Location = new System.Drawing.Point(103, 25);
			this.lblSerialNumber.Name = "lblSerialNumber";
			this.lblSerialNumber.Size = new System.Drawing.Size(41, 13);
			this.lblSerialNumber.TabIndex = 2;
			this.lblSerialNumber.Text = "label17";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(21, 25);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(77, 13);
			this.label7.TabIndex = 4;
			this.label7.Text = "Serial number :";
			// 
			// bsSensor
			// 
			this.bsSensor.DataMember = "Sensor";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.lblMaxAnalogUnit);
			this.groupBox3.Controls.Add(this.lblMaxNumericalUnit);
			this.groupBox3.Controls.Add(this.lblMinNumericalUnit);
			this.groupBox3.Controls.Add(this.lblMinAnalogUnit);
			this.groupBox3.Controls.Add(this.label5);
			this.groupBox3.Controls.Add(this.label4);
			this.groupBox3.Controls.Add(this.txtMaxOutput);
			this.groupBox3.Controls.Add(this.txtMaxInput);
			this.groupBox3.Controls.Add(this.txtMinOutput);
			this.groupBox3.Controls.Add(this.label3);
			this.groupBox3.Controls.Add(this.txtMinInput);
			this.groupBox3.Controls.Add(this.label2);
			this.groupBox3.Controls.Add(this.lblAnalogOutputType);
			this.groupBox3.Controls.Add(this.label17);
			this.groupBox3.Controls.Add(this.label9);
			this.groupBox3.Controls.Add(this.lblRefreshRate);
			this.groupBox3.Controls.Add(this.label8);
			this.groupBox3.Location = new System.Drawing.Point(370, 109);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(342, 150);
			this.groupBox3.TabIndex = 4;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Analog output";
			// 
			// lblMaxAnalogUnit
			// 
			this.lblMaxAnalogUnit.AutoSize = true;
			this.lblMaxAnalogUnit.Location = new System.Drawing.Point(287, 114);
			this.lblMaxAnalogUnit.Name = "lblMaxAnalogUnit";
			this.lblMaxAnalogUnit.Size = new System.Drawing.Size(35, 13);
			this.lblMaxAnalogUnit.TabIndex = 0;
			this.lblMaxAnalogUnit.Text = "label6";
			// 
			// lblMaxNumericalUnit
			// 
			this.lblMaxNumericalUnit.AutoSize = true;
			this.lblMaxNumericalUnit.Location = new System.Drawing.Point(287, 86);
			this.lblMaxNumericalUnit.Name = "lblMaxNumericalUnit";
			this.lblMaxNumericalUnit.Size = new System.Drawing.Size(35, 13);
			this.lblMaxNumericalUnit.TabIndex = 15;
			this.lblMaxNumericalUnit.Text = "label6";
			// 
			// lblMinNumericalUnit
			// 
			this.lblMinNumericalUnit.AutoSize = true;
			this.lblMinNumericalUnit.Location = new System.Drawing.Point(162, 86);
			this.lblMinNumericalUnit.Name = "lblMinNumericalUnit";
			this.lblMinNumericalUnit.Size = new System.Drawing.Size(35, 13);
			this.lblMinNumericalUnit.TabIndex = 8;
			this.lblMinNumericalUnit.Text = "label6";
			// 
			// lblMinAnalogUnit
			// 
			this.lblMinAnalogUnit.AutoSize = true;
			this.lblMinAnalogUnit.Location = new System.Drawing.Point(162, 114);
			this.lblMinAnalogUnit.Name = "lblMinAnalogUnit";
			this.lblMinAnalogUnit.Size = new System.Drawing.Size(41, 13);
			this.lblMinAnalogUnit.TabIndex = 12;
			this.lblMinAnalogUnit.Text = "label11";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(243, 67);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(27, 13);
			this.label5.TabIndex = 14;
			this.label5.Text = "Max";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(119, 67);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(24, 13);
			this.label4.TabIndex = 7;
			this.label4.Text = "Min";
			// 
			// txtMaxOutput
			// 
			this.txtMaxOutput.Location = new System.Drawing.Point(230, 110);
			this.txtMaxOutput.Name = "txtMaxOutput";
			this.txtMaxOutput.Size = new System.Drawing.Size(52, 20);
			this.txtMaxOutput.TabIndex = 5;
			this.txtMaxOutput.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txtMaxInput
			// 
			this.txtMaxInput.Location = new System.Drawing.Point(230, 83);
			this.txtMaxInput.Name = "txtMaxInput";
			this.txtMaxInput.Size = new System.Drawing.Size(52, 20);
			this.txtMaxInput.TabIndex = 4;
			this.txtMaxInput.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txtMinOutput
			// 
			this.txtMinOutput.Location = new System.Drawing.Point(105, 110);
			this.txtMinOutput.Name = "txtMinOutput";
			this.txtMinOutput.Size = new System.Drawing.Size(52, 20);
			this.txtMinOutput.TabIndex = 3;
			this.txtMinOutput.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 114);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(75, 13);
			this.label3.TabIndex = 10;
			this.label3.Text = "Analog value :";
			// 
			// txtMinInput
			// 
			this.txtMinInput.Location = new System.Drawing.Point(105, 83);
			this.txtMinInput.Name = "txtMinInput";
			this.txtMinInput.Size = new System.Drawing.Size(52, 20);
			this.txtMinInput.TabIndex = 2;
			this.txtMinInput.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 86);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(81, 13);
			this.label2.TabIndex = 5;
			this.label2.Text = "Physical value :";
			// 
			// lblAnalogOutputType
			// 
			this.lblAnalogOutputType.AutoSize = true;
			this.lblAnalogOutputType.Location = new System.Drawing.Point(46, 25);
			this.lblAnalogOutputType.Name = "lblAnalogOutputType";
			this.lblAnalogOutputType.Size = new System.Drawing.Size(41, 13);
			this.lblAnalogOutputType.TabIndex = 0;
			this.lblAnalogOutputType.Text = "label18";
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(12, 25);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(34, 13);
			this.label17.TabIndex = 0;
			this.label17.Text = "Type:";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(137, 47);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(20, 13);
			this.label9.TabIndex = 4;
			this.label9.Text = "Hz";
			// 
			// lblRefreshRate
			// 
			this.lblRefreshRate.Location = new System.Drawing.Point(87, 47);
			this.lblRefreshRate.Name = "lblRefreshRate";
			this.lblRefreshRate.Size = new System.Drawing.Size(44, 13);
			this.lblRefreshRate.TabIndex = 1;
			this.lblRefreshRate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(12, 47);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(71, 13);
			this.label8.TabIndex = 2;
			this.label8.Text = "Refresh rate :";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label15);
			this.groupBox1.Controls.Add(this.label13);
			this.groupBox1.Controls.Add(this.cboLowPassFilter);
			this.groupBox1.Location = new System.Drawing.Point(370, 6);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(342, 95);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Low pass filter";
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(180, 47);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(20, 13);
			this.label15.TabIndex = 2;
			this.label15.Text = "Hz";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(12, 47);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(63, 13);
			this.label13.TabIndex = 0;
			this.label13.Text = "Frequency :";
			// 
			// cboLowPassFilter
			// 
			this.cboLowPassFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboLowPassFilter.FormattingEnabled = true;
			this.cboLowPassFilter.Location = new System.Drawing.Point(105, 44);
			this.cboLowPassFilter.Name = "cboLowPassFilter";
			this.cboLowPassFilter.Size = new System.Drawing.Size(74, 21);
			this.cboLowPassFilter.TabIndex = 1;
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.lblAcquisitionRateTime);
			this.groupBox4.Controls.Add(this.lblAcquisitionRateFrequency);
			this.groupBox4.Controls.Add(this.tbAcquisitionRate);
			this.groupBox4.Controls.Add(this.hsbAcquisitionRate);
			this.groupBox4.Location = new System.Drawing.Point(12, 6);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(342, 95);
			this.groupBox4.TabIndex = 1;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Software acquisition rate";
			// 
			// lblAcquisitionRateTime
			// 
			this.lblAcquisitionRateTime.Location = new System.Drawing.Point(123, 70);
			this.lblAcquisitionRateTime.Name = "lblAcquisitionRateTime";
			this.lblAcquisitionRateTime.Size = new System.Drawing.Size(75, 13);
			this.lblAcquisitionRateTime.TabIndex = 3;
			this.lblAcquisitionRateTime.Text = "ms";
			this.lblAcquisitionRateTime.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblAcquisitionRateFrequency
			// 
			this.lblAcquisitionRateFrequency.Location = new System.Drawing.Point(123, 16);
			this.lblAcquisitionRateFrequency.Name = "lblAcquisitionRateFrequency";
			this.lblAcquisitionRateFrequency.Size = new System.Drawing.Size(75, 13);
			this.lblAcquisitionRateFrequency.TabIndex = 2;
			this.lblAcquisitionRateFrequency.Text = "Hz";
			this.lblAcquisitionRateFrequency.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// tbAcquisitionRate
			// 
			this.tbAcquisitionRate.LargeChange = 1024;
			this.tbAcquisitionRate.Location = new System.Drawing.Point(41, 26);
			this.tbAcquisitionRate.Maximum = 65534;
			this.tbAcquisitionRate.Name = "tbAcquisitionRate";
			this.tbAcquisitionRate.Size = new System.Drawing.Size(256, 45);
			this.tbAcquisitionRate.TabIndex = 1;
			this.tbAcquisitionRate.TickStyle = System.Windows.Forms.TickStyle.Both;
			this.tbAcquisitionRate.Value = 1;
			this.tbAcquisitionRate.ValueChanged += new System.EventHandler(this.tbAcquisitionRate_ValueChanged);
			// 
			// hsbAcquisitionRate
			// 
			this.hsbAcquisitionRate.LargeChange = 1024;
			this.hsbAcquisitionRate.Location = new System.Drawing.Point(24, 35);
			this.hsbAcquisitionRate.Maximum = 65534;
			this.hsbAcquisitionRate.Name = "hsbAcquisitionRate";
			this.hsbAcquisitionRate.Size = new System.Drawing.Size(291, 23);
			this.hsbAcquisitionRate.TabIndex = 0;
			this.hsbAcquisitionRate.Value = 1;
			this.hsbAcquisitionRate.ValueChanged += new System.EventHandler(this.hsbAcquisitionRate_ValueChanged);
			// 
			// frmChannelConfiguration
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(723, 299);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmChannelConfiguration";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Channel Configuration";
			this.Load += new System.EventHandler(this.frmChannelConfiguration_Load);
			((System.ComponentModel.ISupportInitialize)(this.bsChannel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bsUnit)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.bsSensor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bsAnalogOutput)).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.tbAcquisitionRate)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

        private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Label label6;
        private System.Windows.Forms.BindingSource bsChannel;
		private System.Windows.Forms.BindingSource bsUnit;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label lblSerialNumber;
		private System.Windows.Forms.BindingSource bsSensor;
		private System.Windows.Forms.Label lblPhenomenom;
		private System.Windows.Forms.BindingSource bsAnalogOutput;
		private System.Windows.Forms.Button btnShowCurrent;
		private System.Windows.Forms.Button btnSelect;
		private System.Windows.Forms.Button btnReadSmartSensor;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label lblAnalogOutputType;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label lblRefreshRate;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.ComboBox cboUnit;
		private System.Windows.Forms.Label lblMaxAnalogUnit;
		private System.Windows.Forms.Label lblMaxNumericalUnit;
		private System.Windows.Forms.Label lblMinNumericalUnit;
		private System.Windows.Forms.Label lblMinAnalogUnit;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtMaxOutput;
		private System.Windows.Forms.TextBox txtMaxInput;
		private System.Windows.Forms.TextBox txtMinOutput;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtMinInput;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox chkAtmosphericCompensation;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label13;
        private System.Windows.Forms.ComboBox cboLowPassFilter;
		private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label lblAcquisitionRateTime;
        private System.Windows.Forms.Label lblAcquisitionRateFrequency;
        internal System.Windows.Forms.TrackBar tbAcquisitionRate;
        private System.Windows.Forms.HScrollBar hsbAcquisitionRate;

	}
}
