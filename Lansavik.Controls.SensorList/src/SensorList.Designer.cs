namespace Lansavik.Controls.SensorList
{
    partial class SensorList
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
            this.dgGages = new System.Windows.Forms.DataGridView();
            this.colSerialNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colModel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCalibrationDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMinCalibrationRange = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMaxCalibrationRange = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgGages)).BeginInit();
            this.SuspendLayout();
            // 
            // dgGages
            // 
            this.dgGages.AllowUserToAddRows = false;
            this.dgGages.AllowUserToDeleteRows = false;
            this.dgGages.AutoGenerateColumns = false;
            this.dgGages.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgGages.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSerialNumber,
            this.colModel,
            this.colCalibrationDate,
            this.colMinCalibrationRange,
            this.colMaxCalibrationRange});
            this.dgGages.Location = new System.Drawing.Point(12, 12);
            this.dgGages.MultiSelect = false;
            this.dgGages.Name = "dgGages";
            this.dgGages.ReadOnly = true;
            this.dgGages.RowHeadersVisible = false;
            this.dgGages.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgGages.Size = new System.Drawing.Size(560, 250);
            this.dgGages.TabIndex = 0;
            // 
            // colSerialNumber
            // 
            this.colSerialNumber.DataPropertyName = "SerialNumber";
            this.colSerialNumber.HeaderText = "Serial Number";
            this.colSerialNumber.Name = "colSerialNumber";
            // 
            // colModel
            // 
            this.colModel.DataPropertyName = "Model";
            this.colModel.HeaderText = "Model";
            this.colModel.Name = "colModel";
            // 
            // colCalibrationDate
            // 
            this.colCalibrationDate.DataPropertyName = "CalibrationDate";
            this.colCalibrationDate.DefaultCellStyle.Format = "d";
            this.colCalibrationDate.HeaderText = "Calibration Date";
            this.colCalibrationDate.Name = "colCalibrationDate";
            // 
            // colMinCalibrationRange
            // 
            this.colMinCalibrationRange.DataPropertyName = "MinCalibrationRange";
            this.colMinCalibrationRange.HeaderText = "Min Calibration Range";
            this.colMinCalibrationRange.Name = "colMinCalibrationRange";
            // 
            // colMaxCalibrationRange
            // 
            this.colMaxCalibrationRange.DataPropertyName = "MaxCalibrationRange";
            this.colMaxCalibrationRange.HeaderText = "Max Calibration Range";
            this.colMaxCalibrationRange.Name = "colMaxCalibrationRange";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(416, 275);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(497, 275);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // SensorList
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(584, 310);
            this.Controls.Add(this.dgGages);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SensorList";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sensor List";
            ((System.ComponentModel.ISupportInitialize)(this.dgGages)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgGages;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSerialNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn colModel;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCalibrationDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMinCalibrationRange;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMaxCalibrationRange;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
