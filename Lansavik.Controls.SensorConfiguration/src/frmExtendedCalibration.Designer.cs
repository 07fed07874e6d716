namespace Lansavik.Controls.SensorConfiguration
{
    partial class frmExtendedCalibration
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
            this.dgValues = new System.Windows.Forms.DataGridView();
            this.colIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bsValues = new System.Windows.Forms.BindingSource(this.components);
            this.lblCenter = new System.Windows.Forms.Label();
            this.txtCenter = new System.Windows.Forms.TextBox();
            this.btnImportPolynomial = new System.Windows.Forms.Button();
            this.btnImportNeuralNetwork = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.dlgPolynomialFile = new System.Windows.Forms.OpenFileDialog();
            this.dlgNeuralNetworkFolder = new System.Windows.Forms.FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)(this.dgValues)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsValues)).BeginInit();
            this.SuspendLayout();
            // 
            // dgValues
            // 
            this.dgValues.AllowUserToAddRows = false;
            this.dgValues.AllowUserToDeleteRows = false;
            this.dgValues.AutoGenerateColumns = false;
            this.dgValues.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgValues.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colIndex,
            this.colValue});
            this.dgValues.DataSource = this.bsValues;
            this.dgValues.Location = new System.Drawing.Point(12, 12);
            this.dgValues.Name = "dgValues";
            this.dgValues.RowHeadersVisible = false;
            this.dgValues.Size = new System.Drawing.Size(336, 290);
            this.dgValues.TabIndex = 0;
            // 
            // colIndex
            // 
            this.colIndex.DataPropertyName = "Index";
            this.colIndex.FillWeight = 30F;
            this.colIndex.HeaderText = "Index";
            this.colIndex.Name = "colIndex";
            this.colIndex.ReadOnly = true;
            // 
            // colValue
            // 
            this.colValue.DataPropertyName = "Value";
            this.colValue.HeaderText = "Value";
            this.colValue.Name = "colValue";
            // 
            // lblCenter
            // 
            this.lblCenter.AutoSize = true;
            this.lblCenter.Location = new System.Drawing.Point(12, 317);
            this.lblCenter.Name = "lblCenter";
            this.lblCenter.Size = new System.Drawing.Size(92, 13);
            this.lblCenter.TabIndex = 1;
            this.lblCenter.Text = "Polynomial Center";
            // 
            // txtCenter
            // 
            this.txtCenter.Location = new System.Drawing.Point(120, 314);
            this.txtCenter.Name = "txtCenter";
            this.txtCenter.Size = new System.Drawing.Size(128, 20);
            this.txtCenter.TabIndex = 2;
            this.txtCenter.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // btnImportPolynomial
            // 
            this.btnImportPolynomial.Location = new System.Drawing.Point(12, 343);
            this.btnImportPolynomial.Name = "btnImportPolynomial";
            this.btnImportPolynomial.Size = new System.Drawing.Size(160, 23);
            this.btnImportPolynomial.TabIndex = 3;
            this.btnImportPolynomial.Text = "Import Polynomial...";
            this.btnImportPolynomial.UseVisualStyleBackColor = true;
            this.btnImportPolynomial.Click += new System.EventHandler(this.btnImportPolynomial_Click);
            // 
            // btnImportNeuralNetwork
            // 
            this.btnImportNeuralNetwork.Location = new System.Drawing.Point(188, 343);
            this.btnImportNeuralNetwork.Name = "btnImportNeuralNetwork";
            this.btnImportNeuralNetwork.Size = new System.Drawing.Size(160, 23);
            this.btnImportNeuralNetwork.TabIndex = 4;
            this.btnImportNeuralNetwork.Text = "Import Neural Network...";
            this.btnImportNeuralNetwork.UseVisualStyleBackColor = true;
            this.btnImportNeuralNetwork.Click += new System.EventHandler(this.btnImportNeuralNetwork_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(192, 380);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(273, 380);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // dlgPolynomialFile
            // 
            this.dlgPolynomialFile.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
            this.dlgPolynomialFile.Title = "Polynomial Calibration File";
            // 
            // dlgNeuralNetworkFolder
            // 
            this.dlgNeuralNetworkFolder.Description = "Folder of the neural network files";
            this.dlgNeuralNetworkFolder.ShowNewFolderButton = false;
            // 
            // frmExtendedCalibration
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(360, 415);
            this.Controls.Add(this.dgValues);
            this.Controls.Add(this.lblCenter);
            this.Controls.Add(this.txtCenter);
            this.Controls.Add(this.btnImportPolynomial);
            this.Controls.Add(this.btnImportNeuralNetwork);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmExtendedCalibration";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Extended Values";
            ((System.ComponentModel.ISupportInitialize)(this.dgValues)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsValues)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView dgValues;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValue;
        private System.Windows.Forms.BindingSource bsValues;
        private System.Windows.Forms.Label lblCenter;
        private System.Windows.Forms.TextBox txtCenter;
        private System.Windows.Forms.Button btnImportPolynomial;
        private System.Windows.Forms.Button btnImportNeuralNetwork;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.OpenFileDialog dlgPolynomialFile;
        private System.Windows.Forms.FolderBrowserDialog dlgNeuralNetworkFolder;
    }
}
