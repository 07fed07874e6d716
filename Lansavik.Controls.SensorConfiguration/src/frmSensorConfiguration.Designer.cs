namespace Lansavik.Controls.SensorConfiguration
{
    partial class frmSensorConfiguration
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
            this.sensorConfiguration = new Lansavik.Controls.SensorConfiguration.SensorConfiguration();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // sensorConfiguration
            // 
            this.sensorConfiguration.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sensorConfiguration.Location = new System.Drawing.Point(0, 0);
            this.sensorConfiguration.Name = "sensorConfiguration";
            this.sensorConfiguration.Size = new System.Drawing.Size(555, 410);
            this.sensorConfiguration.TabIndex = 0;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(468, 413);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 26);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // frmSensorConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(555, 445);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.sensorConfiguration);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSensorConfiguration";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sensor Configuration";
            this.ResumeLayout(false);

        }

        #endregion

        private SensorConfiguration sensorConfiguration;
        private System.Windows.Forms.Button btnClose;
    }
}
