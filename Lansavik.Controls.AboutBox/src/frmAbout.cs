using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using Lansavik.Controls.AboutBox.Properties;

namespace Lansavik.Controls.AboutBox
{
	public class frmAbout : System.Windows.Forms.Form
	{
		private IContainer components;
		private LinkLabel lblWebSite;
		private Button btnClose;
		private Label lblApplicationName;
		private Label lblApplicationVersion;
		private Label lblCopyright;
		private Label lblAllRight;

		private string productCode = String.Empty;
		private string applicationPath = String.Empty;
		/// <summary>
		/// frmAbout_Load overwrites this with the timestamp read from the file, so the date passed
		/// in is not what gets displayed.
		/// </summary>
		private DateTime applicationBuildDate = new DateTime();
		#region WindowsFormDesigner

		public frmAbout(string productCode, string applicationPath, DateTime applicationBuildDate)
		{
			this.productCode = productCode ;
			this.applicationPath = applicationPath;
			this.applicationBuildDate = applicationBuildDate ;
			InitializeComponent();

			//Always has same display
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAbout));

            resources.ApplyResources(lblCopyright, "lblCopyright", new System.Globalization.CultureInfo("en"));
            resources.ApplyResources(lblAllRight, "lblAllRight", new System.Globalization.CultureInfo("en"));
            resources.ApplyResources(lblWebSite, "lblWebSite", new System.Globalization.CultureInfo("en"));
            resources.ApplyResources(btnClose, "btnClose", new System.Globalization.CultureInfo("en"));
            resources.ApplyResources(lblApplicationName, "lblApplicationName", new System.Globalization.CultureInfo("en"));
            resources.ApplyResources(lblApplicationVersion, "lblApplicationVersion", new System.Globalization.CultureInfo("en"));

            resources.ApplyResources(this, "$this", new System.Globalization.CultureInfo("en"));
		}

		public frmAbout(string productCode, string applicationPath, DateTime applicationBuildDate, bool useCulture)
		{
			this.productCode = productCode ;
			this.applicationPath = applicationPath;
			this.applicationBuildDate = applicationBuildDate ;
			InitializeComponent();

			//Display with current culture or English.
			if (!useCulture)
			{
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAbout));

                resources.ApplyResources(lblCopyright, "lblCopyright", new System.Globalization.CultureInfo("en"));
                resources.ApplyResources(lblAllRight, "lblAllRight", new System.Globalization.CultureInfo("en"));
                resources.ApplyResources(lblWebSite, "lblWebSite", new System.Globalization.CultureInfo("en"));
                resources.ApplyResources(btnClose, "btnClose", new System.Globalization.CultureInfo("en"));
                resources.ApplyResources(lblApplicationName, "lblApplicationName", new System.Globalization.CultureInfo("en"));
                resources.ApplyResources(lblApplicationVersion, "lblApplicationVersion", new System.Globalization.CultureInfo("en"));

                resources.ApplyResources(this, "$this", new System.Globalization.CultureInfo("en"));
			}
		}

		#endregion
		
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void frmAbout_Load(object sender, System.EventArgs e)
		{
			string strApplicationName = String.Empty;
			string strApplicationVersion = String.Empty;

			// Registry.GetValue returns null when the uninstall key or the named value is absent,
			// which leads into the fallback below.
			if(productCode != String.Empty)
			{
				strApplicationName = (String)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + productCode, "DisplayName", null);
				strApplicationVersion = (String)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + productCode, "DisplayVersion", null);
			}
			// Only the name is tested: if DisplayName exists but DisplayVersion does not, the
			// version stays null and the label reads just "Version ".
			if (strApplicationName == null) 
			{
				strApplicationName = Application.ProductName ;
				strApplicationVersion = Application.ProductVersion ;
			}

			applicationBuildDate = RetrieveLinkerTimestamp();

			lblApplicationName.Text = strApplicationName;
			lblApplicationVersion.Text = "Version " + strApplicationVersion;
			// Uses the already localized text of lblAllRight, so it depends on the resources
			// applied in the constructor.
			lblCopyright.Text = "© " + applicationBuildDate.Year.ToString() + " LANSAVIK Technologies Inc. - " + lblAllRight.Text + "." ; 

			//Force color
			lblApplicationName.ForeColor = System.Drawing.Color.FromArgb(0,74,141);
			lblApplicationVersion.ForeColor = System.Drawing.Color.FromArgb(0,74,141);
			lblCopyright.ForeColor = System.Drawing.Color.FromArgb(0,74,141);
			lblWebSite.LinkColor = System.Drawing.Color.FromArgb(0,74,141);

		}

		private void lblWebSite_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.lansavik.example");
			lblWebSite.LinkVisited = true ;
		}

		/// <summary>
		/// Reads the first 2048 bytes of the assembly file and follows the PE format: the 32-bit
		/// value at offset 60 gives the PE header offset, and 8 bytes past it (after the signature,
		/// machine and section count fields) lies the linker timestamp in seconds since the Unix
		/// epoch.
		/// </summary>
		private DateTime RetrieveLinkerTimestamp() 
		{
			string filePath = System.Reflection.Assembly.GetCallingAssembly().Location ;
			byte[] b = new byte[2048];
			Stream s = null;
			try 
			{
				s = new FileStream(filePath, FileMode.Open, FileAccess.Read);
				s.Read(b, 0, 2048);
			}
			finally 
			{
				if (s != null) s.Close();
			}
			int i = BitConverter.ToInt32(b, 60);
			int secondsSince1970 = BitConverter.ToInt32(b, i + 8);
			DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0) ;
			dt = dt.AddSeconds( secondsSince1970 ) ;
			// Only the whole hours of the local UTC offset are added; an offset of +5:30 shifts
			// the time by 5 hours, not 5.5.
			dt = dt.AddHours( TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours ) ;
			return dt;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Applies culture resources to each control and sets colors, the background image and a
		/// fixed dialog border; btnClose is also the CancelButton with DialogResult Cancel, so
		/// pressing Escape closes the dialog too.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAbout));
            this.lblWebSite = new System.Windows.Forms.LinkLabel();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblApplicationName = new System.Windows.Forms.Label();
            this.lblApplicationVersion = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.lblAllRight = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblWebSite
            // 
            this.lblWebSite.AccessibleDescription = null;
            this.lblWebSite.AccessibleName = null;
            resources.ApplyResources(this.lblWebSite, "lblWebSite");
            this.lblWebSite.BackColor = System.Drawing.Color.Transparent;
            this.lblWebSite.ForeColor = System.Drawing.Color.Blue;
            this.lblWebSite.Name = "lblWebSite";
            this.lblWebSite.TabStop = true;
            this.lblWebSite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblWebSite_LinkClicked);
            // 
            // btnClose
            // 
            this.btnClose.AccessibleDescription = null;
            this.btnClose.AccessibleName = null;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.BackgroundImage = null;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Font = null;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblApplicationName
            // 
            this.lblApplicationName.AccessibleDescription = null;
            this.lblApplicationName.AccessibleName = null;
            resources.ApplyResources(this.lblApplicationName, "lblApplicationName");
            this.lblApplicationName.BackColor = System.Drawing.Color.Transparent;
            this.lblApplicationName.ForeColor = System.Drawing.Color.Blue;
            this.lblApplicationName.Name = "lblApplicationName";
            // 
            // lblApplicationVersion
            // 
            this.lblApplicationVersion.AccessibleDescription = null;
            this.lblApplicationVersion.AccessibleName = null;
            resources.ApplyResources(this.lblApplicationVersion, "lblApplicationVersion");
            this.lblApplicationVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblApplicationVersion.ForeColor = System.Drawing.Color.Blue;
            this.lblApplicationVersion.Name = "lblApplicationVersion";
            // 
            // lblCopyright
            // 
            this.lblCopyright.AccessibleDescription = null;
            this.lblCopyright.AccessibleName = null;
            resources.ApplyResources(this.lblCopyright, "lblCopyright");
            this.lblCopyright.BackColor = System.Drawing.Color.Transparent;
            this.lblCopyright.ForeColor = System.Drawing.Color.Blue;
            this.lblCopyright.Name = "lblCopyright";
            // 
            // lblAllRight
            // 
            this.lblAllRight.AccessibleDescription = null;
            this.lblAllRight.AccessibleName = null;
            resources.ApplyResources(this.lblAllRight, "lblAllRight");
            this.lblAllRight.BackColor = System.Drawing.Color.Transparent;
            this.lblAllRight.ForeColor = System.Drawing.Color.Blue;
            this.lblAllRight.Name = "lblAllRight";
            // 
            // frmAbout
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = global::Lansavik.Controls.AboutBox.Properties.Resources.AboutBox;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.lblAllRight);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.lblApplicationVersion);
            this.Controls.Add(this.lblApplicationName);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblWebSite);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAbout";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmAbout_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	}
}
