using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lansavik.Hardware;

namespace Lansavik.Controls.Fpi
{
	/// <summary>
	/// Form showing the information of a module: identification, versions and channels.
	/// The information is read on the controller when the form is created.
	/// </summary>
	public partial class frmInformation : Form
	{
		/// <summary>
		/// [Constructor] Create a form instance showing the information of a module.
		/// </summary>
		/// <param name="controller">An initialized controller instance (IController).</param>
		public frmInformation(object controller)
		{
			InitializeComponent();

			Lansavik.Hardware.CodeConverter.Converter converter = Lansavik.Hardware.CodeConverter.Converter.GetServer();
			ModuleInformationBase information = ((IController)controller).Information;

			this.Text = "Information - " + information.Model + " " + information.SerialNumber;
			lblSerialNumber.Text = information.SerialNumber;
			lblModel.Text = information.Model;
			lblManufactureDate.Text = information.ManufactureDate.ToShortDateString();
			lblRate.Text = information.Rate.ToString("0.######") + " Hz";

			foreach (KeyValuePair<string, Version> version in information.Versions)
			{
				lvVersions.Items.Add(new ListViewItem(new string[] { version.Key, version.Value.ToString() }));
			}

			foreach (ChannelInformationBase channel in information.Channels)
			{
				lvChannels.Items.Add(new ListViewItem(new string[] {
					channel.Number.ToString(),
					converter.Data.Phenomenon[channel.Phenomenon],
					converter.Data.Unit[channel.Unit].Name,
					channel.Rate.ToString("0.######") + " Hz",
					channel.LowPass.ToString("0.###") + " Hz",
					// A channel without a sensor shows an empty cell.
					channel.Sensor == null ? "" : channel.Sensor.SerialNumber }));
			}
		}
	}
}
