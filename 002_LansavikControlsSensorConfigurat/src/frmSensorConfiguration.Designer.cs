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
            // frmSensorConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(555, 410);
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
    }
}
