/*
 * Wraps an about dialog as a designer component: callers set the product code, application path
 * and build date through properties, then call Show, which builds a modal form from those values
 * and disposes it once the user closes it.
 */
using System;
using Microsoft.Win32;

namespace Lansavik.Controls.AboutBox
{
	public class AboutBox : System.ComponentModel.Component
	{		
		private System.ComponentModel.IContainer components = null;
		
		public string ProductCode
		{
			get{return productCode;}
			set{this.productCode = value;}
		}

		private string productCode;

		public string ApplicationPath
		{
			get{return applicationPath;}
			set{this.applicationPath = value;}
		}

		private string applicationPath;

		public DateTime ApplicationBuildDate
		{
			get{return applicationBuildDate;}
			set{this.applicationBuildDate = value;}
		}

		private DateTime applicationBuildDate;

		public AboutBox()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Adding itself to the container lets the container dispose this component along with its
		/// other members.
		/// </summary>
		public AboutBox(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		public void Show()
		{
			// ShowDialog blocks until the form closes, and a form shown modally is not disposed on
			// close, so it is disposed here.
			frmAbout frm = new frmAbout(productCode, applicationPath, applicationBuildDate);											   
			frm.ShowDialog();
			frm.Dispose();
		}

		public void Show(bool useCulture)
		{
			// With useCulture false the dialog shows English text; with true it keeps the
			// resources of the current UI culture.
			frmAbout frm = new frmAbout(productCode, applicationPath, applicationBuildDate, useCulture);											   
			frm.ShowDialog();
			frm.Dispose();
		}
				 
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
