namespace Lansavik.Controls.SensorConfiguration
{
    partial class SensorConfiguration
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.lblTypeOfConnector = new System.Windows.Forms.Label();
            this.lblTypeOfFiber = new System.Windows.Forms.Label();
            this.lblMaxCalibrationRange = new System.Windows.Forms.Label();
            this.dgCoefficient = new System.Windows.Forms.DataGridView();
            this.Label = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cboAlgorithmType = new System.Windows.Forms.ComboBox();
            this.lblAlgorithm = new System.Windows.Forms.Label();
            this.cboUnit = new System.Windows.Forms.ComboBox();
            this.lblUnit = new System.Windows.Forms.Label();
            this.cboPhenomenon = new System.Windows.Forms.ComboBox();
            this.lblPhenomenon = new System.Windows.Forms.Label();
            this.bsUnit = new System.Windows.Forms.BindingSource(this.components);
            this.bsCoefficients = new System.Windows.Forms.BindingSource(this.components);
            this.txtModel = new System.Windows.Forms.TextBox();
            this.lblModel = new System.Windows.Forms.Label();
            this.lblMinCalibrationRange = new System.Windows.Forms.Label();
            this.lblLowPassFilterFrequency = new System.Windows.Forms.Label();
            this.txtDefaultLowPassFilter = new System.Windows.Forms.TextBox();
            this.lblHz = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.txtCenter = new System.Windows.Forms.TextBox();
            this.lblCenter = new System.Windows.Forms.Label();
            this.cboSignalPolarity = new System.Windows.Forms.ComboBox();
            this.txtWindowOrigin = new System.Windows.Forms.TextBox();
            this.lblSignalPolarity = new System.Windows.Forms.Label();
            this.lblWindowOrigin = new System.Windows.Forms.Label();
            this.txtSerialNumber = new System.Windows.Forms.TextBox();
            this.dtCalibrationDate = new System.Windows.Forms.DateTimePicker();
            this.btnRestore = new System.Windows.Forms.Button();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.btnApply = new System.Windows.Forms.Button();
            this.lblCalibrationDate = new System.Windows.Forms.Label();
            this.txtMaxCalibrationRange = new System.Windows.Forms.TextBox();
            this.cboConnectorType = new System.Windows.Forms.ComboBox();
            this.cboFiberType = new System.Windows.Forms.ComboBox();
            this.grpSensor = new System.Windows.Forms.GroupBox();
            this.grpSignalDetect = new System.Windows.Forms.GroupBox();
            this.cboBiasTowardCavity = new System.Windows.Forms.ComboBox();
            this.lblBiasTowardCavity = new System.Windows.Forms.Label();
            this.cboBiasIntensity = new System.Windows.Forms.ComboBox();
            this.lblBiasIntensity = new System.Windows.Forms.Label();
            this.cboPolarityPeakTowardCavity = new System.Windows.Forms.ComboBox();
            this.lblPolarityPeakTowardCavity = new System.Windows.Forms.Label();
            this.cboLoadType = new System.Windows.Forms.ComboBox();
            this.lblLoadType = new System.Windows.Forms.Label();
            this.chkUseExtended = new System.Windows.Forms.CheckBox();
            this.btnExtended = new System.Windows.Forms.Button();
            this.txtMinCalibrationRange = new System.Windows.Forms.TextBox();
            this.bsExtendedValues = new System.Windows.Forms.BindingSource(this.components);
            this.bsList = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dgCoefficient)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsUnit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsCoefficients)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.grpSensor.SuspendLayout();
            this.grpSignalDetect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsExtendedValues)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsList)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTypeOfConnector
            // 
            this.lblTypeOfConnector.AutoSize = true;
            this.lblTypeOfConnector.Location = new System.Drawing.Point(285, 53);
            this.lblTypeOfConnector.Name = "lblTypeOfConnector";
            this.lblTypeOfConnector.Size = new System.Drawing.Size(83, 13);
            this.lblTypeOfConnector.TabIndex = 7;
            this.lblTypeOfConnector.Text = "Connector Type";
            // 
            // lblTypeOfFiber
            // 
            this.lblTypeOfFiber.AutoSize = true;
            this.lblTypeOfFiber.Location = new System.Drawing.Point(310, 26);
            this.lblTypeOfFiber.Name = "lblTypeOfFiber";
            this.lblTypeOfFiber.Size = new System.Drawing.Size(57, 13);
            this.lblTypeOfFiber.TabIndex = 5;
            this.lblTypeOfFiber.Text = "Fiber Type";
            // 
            // lblMaxCalibrationRange
            // 
            this.lblMaxCalibrationRange.AutoSize = true;
            this.lblMaxCalibrationRange.Location = new System.Drawing.Point(406, 186);
            this.lblMaxCalibrationRange.Name = "lblMaxCalibrationRange";
            this.lblMaxCalibrationRange.Size = new System.Drawing.Size(114, 13);
            this.lblMaxCalibrationRange.TabIndex = 20;
            this.lblMaxCalibrationRange.Text = "Max Calibration Range";
            // 
            // dgCoefficient
            // 
            this.dgCoefficient.AllowUserToAddRows = false;
            this.dgCoefficient.AllowUserToDeleteRows = false;
            this.dgCoefficient.AllowUserToResizeColumns = false;
            this.dgCoefficient.AllowUserToResizeRows = false;
            this.dgCoefficient.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgCoefficient.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgCoefficient.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgCoefficient.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Label});
            this.dgCoefficient.Location = new System.Drawing.Point(19, 137);
            this.dgCoefficient.MultiSelect = false;
            this.dgCoefficient.Name = "dgCoefficient";
            this.dgCoefficient.RowHeadersVisible = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.dgCoefficient.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgCoefficient.Size = new System.Drawing.Size(204, 141);
            this.dgCoefficient.TabIndex = 8;
            this.dgCoefficient.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgCoefficient_CellFormatting);
            this.dgCoefficient.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgCoefficient_CellValidating);
            this.dgCoefficient.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dgCoefficient_DataBindingComplete);
            // 
            // Label
            // 
            this.Label.HeaderText = "Label";
            this.Label.Name = "Label";
            this.Label.ReadOnly = true;
            // 
            // cboAlgorithmType
            // 
            this.cboAlgorithmType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAlgorithmType.FormattingEnabled = true;
            this.cboAlgorithmType.Location = new System.Drawing.Point(95, 77);
            this.cboAlgorithmType.Name = "cboAlgorithmType";
            this.cboAlgorithmType.Size = new System.Drawing.Size(128, 21);
            this.cboAlgorithmType.TabIndex = 5;
            this.cboAlgorithmType.SelectedIndexChanged += new System.EventHandler(this.cboAlgorithmType_SelectedIndexChanged);
            // 
            // lblAlgorithm
            // 
            this.lblAlgorithm.AutoSize = true;
            this.lblAlgorithm.Location = new System.Drawing.Point(12, 80);
            this.lblAlgorithm.Name = "lblAlgorithm";
            this.lblAlgorithm.Size = new System.Drawing.Size(77, 13);
            this.lblAlgorithm.TabIndex = 4;
            this.lblAlgorithm.Text = "Algorithm Type";
            // 
            // cboUnit
            // 
            this.cboUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboUnit.FormattingEnabled = true;
            this.cboUnit.Location = new System.Drawing.Point(95, 48);
            this.cboUnit.Name = "cboUnit";
            this.cboUnit.Size = new System.Drawing.Size(128, 21);
            this.cboUnit.TabIndex = 3;
            // 
            // lblUnit
            // 
            this.lblUnit.AutoSize = true;
            this.lblUnit.Location = new System.Drawing.Point(57, 51);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(26, 13);
            this.lblUnit.TabIndex = 2;
            this.lblUnit.Text = "Unit";
            // 
            // cboPhenomenon
            // 
            this.cboPhenomenon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPhenomenon.FormattingEnabled = true;
            this.cboPhenomenon.Location = new System.Drawing.Point(95, 19);
            this.cboPhenomenon.Name = "cboPhenomenon";
            this.cboPhenomenon.Size = new System.Drawing.Size(128, 21);
            this.cboPhenomenon.TabIndex = 1;
            this.cboPhenomenon.SelectedIndexChanged += new System.EventHandler(this.cboPhenomenon_SelectedIndexChanged);
            // 
            // lblPhenomenon
            // 
            this.lblPhenomenon.AutoSize = true;
            this.lblPhenomenon.Location = new System.Drawing.Point(13, 26);
            this.lblPhenomenon.Name = "lblPhenomenon";
            this.lblPhenomenon.Size = new System.Drawing.Size(70, 13);
            this.lblPhenomenon.TabIndex = 0;
            this.lblPhenomenon.Text = "Phenomenon";
            // 
            // bsCoefficients
            // 
            this.bsCoefficients.AllowNew = false;
            // 
            // txtModel
            // 
            this.txtModel.Location = new System.Drawing.Point(92, 51);
            this.txtModel.MaxLength = 10;
            this.txtModel.Name = "txtModel";
            this.txtModel.Size = new System.Drawing.Size(169, 20);
            this.txtModel.TabIndex = 3;
            // 
            // lblModel
            // 
            this.lblModel.AutoSize = true;
            this.lblModel.Location = new System.Drawing.Point(50, 54);
            this.lblModel.Name = "lblModel";
            this.lblModel.Size = new System.Drawing.Size(36, 13);
            this.lblModel.TabIndex = 2;
            this.lblModel.Text = "Model";
            // 
            // lblMinCalibrationRange
            // 
            this.lblMinCalibrationRange.AutoSize = true;
            this.lblMinCalibrationRange.Location = new System.Drawing.Point(278, 186);
            this.lblMinCalibrationRange.Name = "lblMinCalibrationRange";
            this.lblMinCalibrationRange.Size = new System.Drawing.Size(111, 13);
            this.lblMinCalibrationRange.TabIndex = 18;
            this.lblMinCalibrationRange.Text = "Min Calibration Range";
            // 
            // lblLowPassFilterFrequency
            // 
            this.lblLowPassFilterFrequency.AutoSize = true;
            this.lblLowPassFilterFrequency.Location = new System.Drawing.Point(289, 159);
            this.lblLowPassFilterFrequency.Name = "lblLowPassFilterFrequency";
            this.lblLowPassFilterFrequency.Size = new System.Drawing.Size(78, 13);
            this.lblLowPassFilterFrequency.TabIndex = 15;
            this.lblLowPassFilterFrequency.Text = "Low Pass Filter";
            // 
            // txtDefaultLowPassFilter
            // 
            this.txtDefaultLowPassFilter.Location = new System.Drawing.Point(378, 156);
            this.txtDefaultLowPassFilter.Name = "txtDefaultLowPassFilter";
            this.txtDefaultLowPassFilter.Size = new System.Drawing.Size(134, 20);
            this.txtDefaultLowPassFilter.TabIndex = 16;
            this.txtDefaultLowPassFilter.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblHz
            // 
            this.lblHz.AutoSize = true;
            this.lblHz.Location = new System.Drawing.Point(512, 162);
            this.lblHz.Name = "lblHz";
            this.lblHz.Size = new System.Drawing.Size(20, 13);
            this.lblHz.TabIndex = 17;
            this.lblHz.Text = "Hz";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.dgCoefficient);
            this.groupBox4.Controls.Add(this.cboAlgorithmType);
            this.groupBox4.Controls.Add(this.lblAlgorithm);
            this.groupBox4.Controls.Add(this.cboUnit);
            this.groupBox4.Controls.Add(this.txtCenter);
            this.groupBox4.Controls.Add(this.lblUnit);
            this.groupBox4.Controls.Add(this.cboPhenomenon);
            this.groupBox4.Controls.Add(this.lblPhenomenon);
            this.groupBox4.Controls.Add(this.lblCenter);
            this.groupBox4.Location = new System.Drawing.Point(18, 77);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(243, 288);
            this.groupBox4.TabIndex = 4;
            this.groupBox4.TabStop = false;
            // 
            // txtCenter
            // 
            this.txtCenter.Location = new System.Drawing.Point(95, 106);
            this.txtCenter.Name = "txtCenter";
            this.txtCenter.Size = new System.Drawing.Size(128, 20);
            this.txtCenter.TabIndex = 7;
            this.txtCenter.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtCenter.Validating += new System.ComponentModel.CancelEventHandler(this.txtCenter_Validating);
            // 
            // lblCenter
            // 
            this.lblCenter.AutoSize = true;
            this.lblCenter.Location = new System.Drawing.Point(51, 109);
            this.lblCenter.Name = "lblCenter";
            this.lblCenter.Size = new System.Drawing.Size(38, 13);
            this.lblCenter.TabIndex = 6;
            this.lblCenter.Text = "Center";
            // 
            // cboSignalPolarity
            // 
            this.cboSignalPolarity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSignalPolarity.FormattingEnabled = true;
            this.cboSignalPolarity.Location = new System.Drawing.Point(378, 103);
            this.cboSignalPolarity.Name = "cboSignalPolarity";
            this.cboSignalPolarity.Size = new System.Drawing.Size(151, 21);
            this.cboSignalPolarity.TabIndex = 12;
            // 
            // txtWindowOrigin
            // 
            this.txtWindowOrigin.Location = new System.Drawing.Point(378, 130);
            this.txtWindowOrigin.Name = "txtWindowOrigin";
            this.txtWindowOrigin.Size = new System.Drawing.Size(151, 20);
            this.txtWindowOrigin.TabIndex = 23;
            this.txtWindowOrigin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblSignalPolarity
            // 
            this.lblSignalPolarity.AutoSize = true;
            this.lblSignalPolarity.Location = new System.Drawing.Point(294, 106);
            this.lblSignalPolarity.Name = "lblSignalPolarity";
            this.lblSignalPolarity.Size = new System.Drawing.Size(73, 13);
            this.lblSignalPolarity.TabIndex = 11;
            this.lblSignalPolarity.Text = "Signal Polarity";
            // 
            // lblWindowOrigin
            // 
            this.lblWindowOrigin.AutoSize = true;
            this.lblWindowOrigin.Location = new System.Drawing.Point(291, 133);
            this.lblWindowOrigin.Name = "lblWindowOrigin";
            this.lblWindowOrigin.Size = new System.Drawing.Size(76, 13);
            this.lblWindowOrigin.TabIndex = 22;
            this.lblWindowOrigin.Text = "Window Origin";
            // 
            // txtSerialNumber
            // 
            this.txtSerialNumber.Location = new System.Drawing.Point(92, 23);
            this.txtSerialNumber.MaxLength = 10;
            this.txtSerialNumber.Name = "txtSerialNumber";
            this.txtSerialNumber.Size = new System.Drawing.Size(169, 20);
            this.txtSerialNumber.TabIndex = 1;
            // 
            // dtCalibrationDate
            // 
            this.dtCalibrationDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtCalibrationDate.Location = new System.Drawing.Point(378, 77);
            this.dtCalibrationDate.Name = "dtCalibrationDate";
            this.dtCalibrationDate.Size = new System.Drawing.Size(151, 20);
            this.dtCalibrationDate.TabIndex = 10;
            // 
            // btnRestore
            // 
            this.btnRestore.Location = new System.Drawing.Point(385, 378);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new System.Drawing.Size(75, 23);
            this.btnRestore.TabIndex = 26;
            this.btnRestore.Text = "Restore";
            this.btnRestore.UseVisualStyleBackColor = true;
            this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
            // 
            // lblSerialNumber
            // 
            this.lblSerialNumber.AutoSize = true;
            this.lblSerialNumber.Location = new System.Drawing.Point(15, 26);
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.Size = new System.Drawing.Size(73, 13);
            this.lblSerialNumber.TabIndex = 0;
            this.lblSerialNumber.Text = "Serial Number";
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(471, 378);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 27;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // lblCalibrationDate
            // 
            this.lblCalibrationDate.AutoSize = true;
            this.lblCalibrationDate.Location = new System.Drawing.Point(285, 83);
            this.lblCalibrationDate.Name = "lblCalibrationDate";
            this.lblCalibrationDate.Size = new System.Drawing.Size(82, 13);
            this.lblCalibrationDate.TabIndex = 9;
            this.lblCalibrationDate.Text = "Calibration Date";
            // 
            // txtMaxCalibrationRange
            // 
            this.txtMaxCalibrationRange.Location = new System.Drawing.Point(409, 201);
            this.txtMaxCalibrationRange.Name = "txtMaxCalibrationRange";
            this.txtMaxCalibrationRange.Size = new System.Drawing.Size(120, 20);
            this.txtMaxCalibrationRange.TabIndex = 21;
            this.txtMaxCalibrationRange.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // cboConnectorType
            // 
            this.cboConnectorType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboConnectorType.FormattingEnabled = true;
            this.cboConnectorType.Location = new System.Drawing.Point(378, 50);
            this.cboConnectorType.Name = "cboConnectorType";
            this.cboConnectorType.Size = new System.Drawing.Size(151, 21);
            this.cboConnectorType.TabIndex = 8;
            // 
            // cboFiberType
            // 
            this.cboFiberType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFiberType.FormattingEnabled = true;
            this.cboFiberType.Location = new System.Drawing.Point(378, 23);
            this.cboFiberType.Name = "cboFiberType";
            this.cboFiberType.Size = new System.Drawing.Size(151, 21);
            this.cboFiberType.TabIndex = 6;
            // 
            // grpSensor
            // 
            this.grpSensor.Controls.Add(this.grpSignalDetect);
            this.grpSensor.Controls.Add(this.chkUseExtended);
            this.grpSensor.Controls.Add(this.btnExtended);
            this.grpSensor.Controls.Add(this.cboSignalPolarity);
            this.grpSensor.Controls.Add(this.txtWindowOrigin);
            this.grpSensor.Controls.Add(this.lblSignalPolarity);
            this.grpSensor.Controls.Add(this.lblWindowOrigin);
            this.grpSensor.Controls.Add(this.txtSerialNumber);
            this.grpSensor.Controls.Add(this.dtCalibrationDate);
            this.grpSensor.Controls.Add(this.btnRestore);
            this.grpSensor.Controls.Add(this.lblSerialNumber);
            this.grpSensor.Controls.Add(this.btnApply);
            this.grpSensor.Controls.Add(this.lblCalibrationDate);
            this.grpSensor.Controls.Add(this.txtMaxCalibrationRange);
            this.grpSensor.Controls.Add(this.cboConnectorType);
            this.grpSensor.Controls.Add(this.cboFiberType);
            this.grpSensor.Controls.Add(this.txtMinCalibrationRange);
            this.grpSensor.Controls.Add(this.groupBox4);
            this.grpSensor.Controls.Add(this.lblTypeOfConnector);
            this.grpSensor.Controls.Add(this.lblTypeOfFiber);
            this.grpSensor.Controls.Add(this.lblMaxCalibrationRange);
            this.grpSensor.Controls.Add(this.txtModel);
            this.grpSensor.Controls.Add(this.lblModel);
            this.grpSensor.Controls.Add(this.lblMinCalibrationRange);
            this.grpSensor.Controls.Add(this.lblLowPassFilterFrequency);
            this.grpSensor.Controls.Add(this.txtDefaultLowPassFilter);
            this.grpSensor.Controls.Add(this.lblHz);
            this.grpSensor.Location = new System.Drawing.Point(0, 0);
            this.grpSensor.Name = "grpSensor";
            this.grpSensor.Size = new System.Drawing.Size(552, 407);
            this.grpSensor.TabIndex = 0;
            this.grpSensor.TabStop = false;
            this.grpSensor.Text = "Sensor";
            // 
            // grpSignalDetect
            // 
            this.grpSignalDetect.Controls.Add(this.cboBiasTowardCavity);
            this.grpSignalDetect.Controls.Add(this.lblBiasTowardCavity);
            this.grpSignalDetect.Controls.Add(this.cboBiasIntensity);
            this.grpSignalDetect.Controls.Add(this.lblBiasIntensity);
            this.grpSignalDetect.Controls.Add(this.cboPolarityPeakTowardCavity);
            this.grpSignalDetect.Controls.Add(this.lblPolarityPeakTowardCavity);
            this.grpSignalDetect.Controls.Add(this.cboLoadType);
            this.grpSignalDetect.Controls.Add(this.lblLoadType);
            this.grpSignalDetect.Location = new System.Drawing.Point(269, 229);
            this.grpSignalDetect.Name = "grpSignalDetect";
            this.grpSignalDetect.Size = new System.Drawing.Size(274, 103);
            this.grpSignalDetect.TabIndex = 34;
            this.grpSignalDetect.TabStop = false;
            this.grpSignalDetect.Text = "Signal Detect";
            // 
            // cboBiasTowardCavity
            // 
            this.cboBiasTowardCavity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBiasTowardCavity.FormattingEnabled = true;
            this.cboBiasTowardCavity.Location = new System.Drawing.Point(9, 32);
            this.cboBiasTowardCavity.Name = "cboBiasTowardCavity";
            this.cboBiasTowardCavity.Size = new System.Drawing.Size(100, 21);
            this.cboBiasTowardCavity.TabIndex = 35;
            this.cboBiasTowardCavity.SelectedIndexChanged += new System.EventHandler(this.cboBiasTowardCavity_SelectedIndexChanged);
            // 
            // lblBiasTowardCavity
            // 
            this.lblBiasTowardCavity.AutoSize = true;
            this.lblBiasTowardCavity.Location = new System.Drawing.Point(9, 16);
            this.lblBiasTowardCavity.Name = "lblBiasTowardCavity";
            this.lblBiasTowardCavity.Size = new System.Drawing.Size(98, 13);
            this.lblBiasTowardCavity.TabIndex = 34;
            this.lblBiasTowardCavity.Text = "Bias Toward Cavity";
            // 
            // cboBiasIntensity
            // 
            this.cboBiasIntensity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBiasIntensity.FormattingEnabled = true;
            this.cboBiasIntensity.Location = new System.Drawing.Point(160, 32);
            this.cboBiasIntensity.Name = "cboBiasIntensity";
            this.cboBiasIntensity.Size = new System.Drawing.Size(100, 21);
            this.cboBiasIntensity.TabIndex = 39;
            // 
            // lblBiasIntensity
            // 
            this.lblBiasIntensity.AutoSize = true;
            this.lblBiasIntensity.Location = new System.Drawing.Point(160, 16);
            this.lblBiasIntensity.Name = "lblBiasIntensity";
            this.lblBiasIntensity.Size = new System.Drawing.Size(69, 13);
            this.lblBiasIntensity.TabIndex = 38;
            this.lblBiasIntensity.Text = "Bias Intensity";
            // 
            // cboPolarityPeakTowardCavity
            // 
            this.cboPolarityPeakTowardCavity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPolarityPeakTowardCavity.FormattingEnabled = true;
            this.cboPolarityPeakTowardCavity.Location = new System.Drawing.Point(9, 72);
            this.cboPolarityPeakTowardCavity.Name = "cboPolarityPeakTowardCavity";
            this.cboPolarityPeakTowardCavity.Size = new System.Drawing.Size(100, 21);
            this.cboPolarityPeakTowardCavity.TabIndex = 37;
            // 
            // lblPolarityPeakTowardCavity
            // 
            this.lblPolarityPeakTowardCavity.AutoSize = true;
            this.lblPolarityPeakTowardCavity.Location = new System.Drawing.Point(9, 56);
            this.lblPolarityPeakTowardCavity.Name = "lblPolarityPeakTowardCavity";
            this.lblPolarityPeakTowardCavity.Size = new System.Drawing.Size(140, 13);
            this.lblPolarityPeakTowardCavity.TabIndex = 36;
            this.lblPolarityPeakTowardCavity.Text = "Polarity Peak Toward Cavity";
            // 
            // cboLoadType
            // 
            this.cboLoadType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLoadType.FormattingEnabled = true;
            this.cboLoadType.Location = new System.Drawing.Point(160, 72);
            this.cboLoadType.Name = "cboLoadType";
            this.cboLoadType.Size = new System.Drawing.Size(100, 21);
            this.cboLoadType.TabIndex = 41;
            // 
            // lblLoadType
            // 
            this.lblLoadType.AutoSize = true;
            this.lblLoadType.Location = new System.Drawing.Point(160, 56);
            this.lblLoadType.Name = "lblLoadType";
            this.lblLoadType.Size = new System.Drawing.Size(58, 13);
            this.lblLoadType.TabIndex = 40;
            this.lblLoadType.Text = "Load Type";
            // 
            // chkUseExtended
            // 
            this.chkUseExtended.AutoSize = true;
            this.chkUseExtended.Location = new System.Drawing.Point(307, 346);
            this.chkUseExtended.Name = "chkUseExtended";
            this.chkUseExtended.Size = new System.Drawing.Size(126, 17);
            this.chkUseExtended.TabIndex = 24;
            this.chkUseExtended.Text = "Use extended values";
            this.chkUseExtended.UseVisualStyleBackColor = true;
            this.chkUseExtended.CheckedChanged += new System.EventHandler(this.chkUseExtended_CheckedChanged);
            // 
            // btnExtended
            // 
            this.btnExtended.Location = new System.Drawing.Point(432, 342);
            this.btnExtended.Name = "btnExtended";
            this.btnExtended.Size = new System.Drawing.Size(97, 23);
            this.btnExtended.TabIndex = 25;
            this.btnExtended.Text = "Extended values";
            this.btnExtended.UseVisualStyleBackColor = true;
            this.btnExtended.Click += new System.EventHandler(this.btnExtended_Click);
            // 
            // txtMinCalibrationRange
            // 
            this.txtMinCalibrationRange.Location = new System.Drawing.Point(278, 201);
            this.txtMinCalibrationRange.Name = "txtMinCalibrationRange";
            this.txtMinCalibrationRange.Size = new System.Drawing.Size(120, 20);
            this.txtMinCalibrationRange.TabIndex = 19;
            this.txtMinCalibrationRange.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // bsList
            // 
            this.bsList.DataSource = typeof(Lansavik.Hardware.Sensor);
            this.bsList.CurrentChanged += new System.EventHandler(this.bsList_CurrentChanged);
            // 
            // SensorConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpSensor);
            this.Name = "SensorConfiguration";
            this.Size = new System.Drawing.Size(555, 410);
            ((System.ComponentModel.ISupportInitialize)(this.dgCoefficient)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsUnit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsCoefficients)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.grpSensor.ResumeLayout(false);
            this.grpSensor.PerformLayout();
            this.grpSignalDetect.ResumeLayout(false);
            this.grpSignalDetect.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsExtendedValues)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblTypeOfConnector;
        private System.Windows.Forms.Label lblTypeOfFiber;
        private System.Windows.Forms.Label lblMaxCalibrationRange;
        private System.Windows.Forms.DataGridView dgCoefficient;
        private System.Windows.Forms.ComboBox cboAlgorithmType;
        private System.Windows.Forms.Label lblAlgorithm;
        private System.Windows.Forms.ComboBox cboUnit;
        private System.Windows.Forms.Label lblUnit;
        private System.Windows.Forms.ComboBox cboPhenomenon;
        private System.Windows.Forms.Label lblPhenomenon;

        private System.Windows.Forms.BindingSource bsUnit;
        private System.Windows.Forms.BindingSource bsList;
        private System.Windows.Forms.BindingSource bsCoefficients;

        private System.Windows.Forms.TextBox txtModel;
        private System.Windows.Forms.Label lblModel;
        private System.Windows.Forms.Label lblMinCalibrationRange;
        private System.Windows.Forms.Label lblLowPassFilterFrequency;
        private System.Windows.Forms.TextBox txtDefaultLowPassFilter;
        private System.Windows.Forms.Label lblHz;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.ComboBox cboSignalPolarity;
        private System.Windows.Forms.TextBox txtWindowOrigin;
        private System.Windows.Forms.TextBox txtCenter;
        private System.Windows.Forms.Label lblSignalPolarity;
        private System.Windows.Forms.Label lblWindowOrigin;
        private System.Windows.Forms.Label lblCenter;
        private System.Windows.Forms.TextBox txtSerialNumber;
        private System.Windows.Forms.DateTimePicker dtCalibrationDate;
        private System.Windows.Forms.Button btnRestore;
        private System.Windows.Forms.Label lblSerialNumber;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Label lblCalibrationDate;
        private System.Windows.Forms.TextBox txtMaxCalibrationRange;
        private System.Windows.Forms.ComboBox cboConnectorType;
        private System.Windows.Forms.ComboBox cboFiberType;
        private System.Windows.Forms.GroupBox grpSensor;
        private System.Windows.Forms.TextBox txtMinCalibrationRange;
        private System.Windows.Forms.DataGridViewTextBoxColumn Label;
        private System.Windows.Forms.Button btnExtended;
        private System.Windows.Forms.CheckBox chkUseExtended;
        private System.Windows.Forms.BindingSource bsExtendedValues;
        private System.Windows.Forms.GroupBox grpSignalDetect;
        private System.Windows.Forms.ComboBox cboLoadType;
        private System.Windows.Forms.Label lblLoadType;
        private System.Windows.Forms.ComboBox cboBiasIntensity;
        private System.Windows.Forms.Label lblBiasIntensity;
        private System.Windows.Forms.ComboBox cboPolarityPeakTowardCavity;
        private System.Windows.Forms.Label lblPolarityPeakTowardCavity;
        private System.Windows.Forms.ComboBox cboBiasTowardCavity;
        private System.Windows.Forms.Label lblBiasTowardCavity;
    }
}
