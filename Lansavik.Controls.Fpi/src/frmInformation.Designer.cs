namespace Lansavik.Controls.Fpi
{
	partial class frmInformation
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
			this.label1 = new System.Windows.Forms.Label();
			this.lblSerialNumber = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lblModel = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lblManufactureDate = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.lblRate = new System.Windows.Forms.Label();
			this.lvVersions = new System.Windows.Forms.ListView();
			this.chName = new System.Windows.Forms.ColumnHeader();
			this.chVersion = new System.Windows.Forms.ColumnHeader();
			this.lvChannels = new System.Windows.Forms.ListView();
			this.chChannel = new System.Windows.Forms.ColumnHeader();
			this.chPhenomenon = new System.Windows.Forms.ColumnHeader();
			this.chUnit = new System.Windows.Forms.ColumnHeader();
			this.chRate = new System.Windows.Forms.ColumnHeader();
			this.chLowPass = new System.Windows.Forms.ColumnHeader();
			this.chSensor = new System.Windows.Forms.ColumnHeader();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(79, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Serial number :";
			// 
			// lblSerialNumber
			// 
			this.lblSerialNumber.AutoSize = true;
			this.lblSerialNumber.Location = new System.Drawing.Point(120, 15);
			this.lblSerialNumber.Name = "lblSerialNumber";
			this.lblSerialNumber.Size = new System.Drawing.Size(0, 13);
			this.lblSerialNumber.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 37);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(42, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Model :";
			// 
			// lblModel
			// 
			this.lblModel.AutoSize = true;
			this.lblModel.Location = new System.Drawing.Point(120, 37);
			this.lblModel.Name = "lblModel";
			this.lblModel.Size = new System.Drawing.Size(0, 13);
			this.lblModel.TabIndex = 3;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 59);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(98, 13);
			this.label3.TabIndex = 4;
			this.label3.Text = "Manufacture date :";
			// 
			// lblManufactureDate
			// 
			this.lblManufactureDate.AutoSize = true;
			this.lblManufactureDate.Location = new System.Drawing.Point(120, 59);
			this.lblManufactureDate.Name = "lblManufactureDate";
			this.lblManufactureDate.Size = new System.Drawing.Size(0, 13);
			this.lblManufactureDate.TabIndex = 5;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(12, 81);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(36, 13);
			this.label4.TabIndex = 6;
			this.label4.Text = "Rate :";
			// 
			// lblRate
			// 
			this.lblRate.AutoSize = true;
			this.lblRate.Location = new System.Drawing.Point(120, 81);
			this.lblRate.Name = "lblRate";
			this.lblRate.Size = new System.Drawing.Size(0, 13);
			this.lblRate.TabIndex = 7;
			// 
			// lvVersions
			// 
			this.lvVersions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.chName,
			this.chVersion});
			this.lvVersions.FullRowSelect = true;
			this.lvVersions.Location = new System.Drawing.Point(270, 12);
			this.lvVersions.Name = "lvVersions";
			this.lvVersions.Size = new System.Drawing.Size(242, 88);
			this.lvVersions.TabIndex = 8;
			this.lvVersions.UseCompatibleStateImageBehavior = false;
			this.lvVersions.View = System.Windows.Forms.View.Details;
			// 
			// chName
			// 
			this.chName.Text = "Name";
			this.chName.Width = 110;
			// 
			// chVersion
			// 
			this.chVersion.Text = "Version";
			this.chVersion.Width = 110;
			// 
			// lvChannels
			// 
			this.lvChannels.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.chChannel,
			this.chPhenomenon,
			this.chUnit,
			this.chRate,
			this.chLowPass,
			this.chSensor});
			this.lvChannels.FullRowSelect = true;
			this.lvChannels.Location = new System.Drawing.Point(12, 110);
			this.lvChannels.Name = "lvChannels";
			this.lvChannels.Size = new System.Drawing.Size(500, 170);
			this.lvChannels.TabIndex = 9;
			this.lvChannels.UseCompatibleStateImageBehavior = false;
			this.lvChannels.View = System.Windows.Forms.View.Details;
			// 
			// chChannel
			// 
			this.chChannel.Text = "Channel";
			this.chChannel.Width = 65;
			// 
			// chPhenomenon
			// 
			this.chPhenomenon.Text = "Phenomenon";
			this.chPhenomenon.Width = 90;
			// 
			// chUnit
			// 
			this.chUnit.Text = "Unit";
			this.chUnit.Width = 70;
			// 
			// chRate
			// 
			this.chRate.Text = "Rate";
			this.chRate.Width = 80;
			// 
			// chLowPass
			// 
			this.chLowPass.Text = "Low pass";
			this.chLowPass.Width = 75;
			// 
			// chSensor
			// 
			this.chSensor.Text = "Sensor";
			this.chSensor.Width = 90;
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point(437, 290);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 26);
			this.btnClose.TabIndex = 10;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			// 
			// frmInformation
			// 
			this.AcceptButton = this.btnClose;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(524, 328);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.lvChannels);
			this.Controls.Add(this.lvVersions);
			this.Controls.Add(this.lblRate);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.lblManufactureDate);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lblModel);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lblSerialNumber);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmInformation";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Information";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblSerialNumber;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblModel;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblManufactureDate;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lblRate;
		private System.Windows.Forms.ListView lvVersions;
		private System.Windows.Forms.ColumnHeader chName;
		private System.Windows.Forms.ColumnHeader chVersion;
		private System.Windows.Forms.ListView lvChannels;
		private System.Windows.Forms.ColumnHeader chChannel;
		private System.Windows.Forms.ColumnHeader chPhenomenon;
		private System.Windows.Forms.ColumnHeader chUnit;
		private System.Windows.Forms.ColumnHeader chRate;
		private System.Windows.Forms.ColumnHeader chLowPass;
		private System.Windows.Forms.ColumnHeader chSensor;
		private System.Windows.Forms.Button btnClose;
	}
}
