/*
 * Shows one acquisition channel for editing through data binding and writes it back to the
 * controller when the form closes. The constructor keeps the controller's channel object and a
 * clone of it. On load, RefreshInformation binds the controls through bsChannel, chains
 * bsAnalogOutput and bsSensor to it as child sources, re-reads the channel, and calls SelectUnit
 * to fill the unit list for the channel's phenomenon. The sensor buttons replace channel.Sensor,
 * may change the phenomenon and unit, and then call SelectUnit again. The acquisition-rate track
 * bar and scroll bar mirror each other, and a label shows the resulting frequency and period.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lansavik.Hardware;
using Lansavik.Controls.SensorConfiguration;

namespace Lansavik.Controls.Fpi
{
	/// <summary>
	/// Form used to assist acquisition channel configuration in an application.
	/// At form loading, channel informations are read on the controller.
	/// When the user clicks Close, changes are downloaded to the controller automatically and the form is closed.
	/// </summary>
	public partial class frmChannelConfiguration : Form
	{
		/// <summary>
		/// The object the bindings edit; RefreshInformation replaces it with a fresh read from the
		/// controller at the same index.
		/// </summary>
		private Lansavik.Hardware.Fpi.ChannelInformation channel;
		/// <summary>
		/// Snapshot taken before any edit. Close compares against it to detect phenomenon or unit
		/// changes, and it is written back if saving fails.
		/// </summary>
		private Lansavik.Hardware.Fpi.ChannelInformation channel_origin;
        /// <summary>
        /// Set from the analog output type; stays empty for any type other than Current or Voltage.
        /// </summary>
        private string analogOutputUnit = "";

		private Lansavik.Hardware.CodeConverter.Converter converter;
		private Lansavik.Hardware.Fpi.Controller controller;
		/// <summary>
		/// Placeholder source for bsUnit until SelectUnit swaps in the units of the current
		/// phenomenon.
		/// </summary>
		private List<KeyValuePair<Lansavik.Hardware.Unit, string>> unitList = new List<KeyValuePair<Unit, string>>();

		/// <summary>
		/// [Constructor] Create a form instance used to assist acquisition channel configuration in an application.
		/// </summary>
		/// <param name="controller">An initialized controller instance.</param>
		/// <param name="channelNumber">Acquisition channel number to configure on this controller.</param>
		public frmChannelConfiguration(Lansavik.Hardware.Fpi.Controller controller, int channelNumber)
		{
			converter = Lansavik.Hardware.CodeConverter.Converter.GetServer();

			InitializeComponent();

			this.controller = controller;
			// Channel numbers are one-based, so channel 3 reads element 2.
			this.channel = (Lansavik.Hardware.Fpi.ChannelInformation)controller.Information.Channels[channelNumber - 1];
			this.channel_origin = (Lansavik.Hardware.Fpi.ChannelInformation)channel.Clone();
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			try
			{
				// Pushes values still held in controls into the bound objects before the offset
				// checks read them.
				bsSensor.EndEdit();
				bsChannel.EndEdit();
				bsAnalogOutput.EndEdit();

				// A nonzero offset is reset to 0 when the phenomenon changed. When only the unit
				// changed, the controller is told the new unit and the offset it then reports is
				// copied. An unchanged unit keeps the offset as is.
				if (channel.Offset != 0)
				{
					if (channel_origin.Phenomenon != channel.Phenomenon)
					{
						// Different phenomenon
						channel.Offset = 0;
					}
					else
					{
						if (channel_origin.Unit != channel.Unit)
						{
							// Different unit
							((IController)controller).SetUnit(channel.Number, channel.Phenomenon, channel.Unit);
							channel.Offset = controller.Channels[channel.Number - 1].Offset;
						}
					}
				}

				// The whole information object is assigned in one step, so every edited field
				// reaches the controller together.
				controller.Channels[channel.Number - 1].Information = channel;
			}
			catch (Exception exception)
			{
				Error.frmError frm = new Error.frmError(new Exception("An error occured while setting channel information.", exception));
				frm.ShowDialog(this);

				// Restores the pre-edit snapshot so a failed save does not leave half-applied
				// values.
				controller.Channels[channel.Number - 1].Information = channel_origin;
			}
			finally
			{
				// Runs after either branch, so the form always closes, even after an error.
				this.Close();
			}
		}

		private void frmChannelConfiguration_Load(object sender, EventArgs e)
		{
			// Escape triggers the same save path as Close rather than discarding edits.
			CancelButton = btnClose;
			RefreshInformation();
		}

		private void RefreshInformation()
		{
			this.Text = "Configuration - Channel " + channel.Number.ToString();

			// Binding to the constructor's channel lets bindings be created against its properties
			// before the re-read instance is attached below (Mono cannot move from an empty typed
			// list to an instance while bsSensor and bsAnalogOutput hang on bsChannel).
			bsChannel.DataSource = channel;

			// Acquisition rate
			tbAcquisitionRate.DataBindings.Add("Value", bsChannel, "RateDividerIndex", true);
			// The designer's 0–65534 range is replaced by indexes into RateDividerList; a 16-entry
			// list gives 0 to 15.
			tbAcquisitionRate.Minimum = 0;
			tbAcquisitionRate.Maximum = channel.RateDividerList.Length - 1;
			tbAcquisitionRate.LargeChange = 1;

			hsbAcquisitionRate.Minimum = 0;
			hsbAcquisitionRate.Maximum = channel.RateDividerList.Length - 1;
			hsbAcquisitionRate.LargeChange = 1;

			// Called directly so the labels and scroll bar reflect the initial value even if
			// ValueChanged has not fired.
			tbAcquisitionRate_ValueChanged(null, null);

			// Filter
			cboLowPassFilter.DataSource = channel.LowPassList;
			cboLowPassFilter.DataBindings.Add("SelectedItem", bsChannel, "LowPass");
			cboLowPassFilter.Format += delegate(object cb, ListControlConvertEventArgs args)
			{
				// "#.###" drops the leading zero and trailing zeros, so 0.25 shows ".25" and 12.5
				// shows "12.5".
				args.Value = double.Parse(args.Value.ToString()).ToString("#.###");
			};

			// Unit
			bsUnit.DataSource = unitList;

			cboUnit.ValueMember = "Key";
			cboUnit.DisplayMember = "Value";
			// The combo shows each pair's Value and passes its Key, a Unit, to channel.Unit
			// through the SelectedValue binding.
			cboUnit.DataSource = bsUnit;
			cboUnit.DataBindings.Add("SelectedValue", bsChannel, "Unit");

			// Two separate Binding objects are needed because a Binding can belong to only one
			// control; each maps the Unit to its Name.
			Binding maxUnitNameBinding = new Binding("Text", bsChannel, "Unit", true);
			maxUnitNameBinding.Format += delegate(object sender, ConvertEventArgs cevent)
			{
				cevent.Value = converter.Data.Unit[(Unit)cevent.Value].Name;
			};
			lblMaxNumericalUnit.DataBindings.Add(maxUnitNameBinding);

			Binding minUnitNameBinding = new Binding("Text", bsChannel, "Unit", true);
			minUnitNameBinding.Format += delegate(object sender, ConvertEventArgs cevent)
			{
				cevent.Value = converter.Data.Unit[(Unit)cevent.Value].Name;
			};
			lblMinNumericalUnit.DataBindings.Add(minUnitNameBinding);

			// Analog output
            switch (channel.AnalogOutput.Type)
            {
                case AnalogOutputType.Current:
                    analogOutputUnit = "mA";
                    break;
                case AnalogOutputType.Voltage:
                    analogOutputUnit = "V";
                    break;
            }

			lblMaxAnalogUnit.Text = analogOutputUnit;
			lblMinAnalogUnit.Text = analogOutputUnit;

			// DataMember is set before DataSource, so bsAnalogOutput follows
			// bsChannel.Current.AnalogOutput.
			bsAnalogOutput.DataMember = "AnalogOutput";
			bsAnalogOutput.DataSource = bsChannel;
			lblRefreshRate.DataBindings.Add(new Binding("Text", bsAnalogOutput, "RefreshRate", true));

			Binding analogTypeBinding = new Binding("Text", bsAnalogOutput, "Type", true);
			analogTypeBinding.Format += delegate(object sender, ConvertEventArgs cevent)
			{
				switch ((AnalogOutputType)cevent.Value)
				{
					case AnalogOutputType.Current:
						cevent.Value = "Current";
						break;
					case AnalogOutputType.Voltage:
						cevent.Value = "Voltage";
						break;
					default:
						cevent.Value = "";
						break;
				}
			};
			lblAnalogOutputType.DataBindings.Add(analogTypeBinding);

			// This must stay the first binding on txtMinInput, and likewise for txtMaxInput,
			// because SelectUnit sets FormatString on DataBindings[0].
			txtMinInput.DataBindings.Add(new Binding("Text", bsAnalogOutput, "MinInput", true));
			txtMaxInput.DataBindings.Add(new Binding("Text", bsAnalogOutput, "MaxInput", true));

			Binding minAnalogOutputBinding = new Binding("Text", bsAnalogOutput, "MinOutput", true);
			// Parse and Format are paired so the text round-trips through double with one decimal
			// place.
			minAnalogOutputBinding.Parse += new ConvertEventHandler(ParseAnalogOutput);
			minAnalogOutputBinding.Format += new ConvertEventHandler(FormatAnalogOutput);
			txtMinOutput.DataBindings.Add(minAnalogOutputBinding);

			Binding maxAnalogOutputBinding = new Binding("Text", bsAnalogOutput, "MaxOutput", true);
			maxAnalogOutputBinding.Parse += new ConvertEventHandler(ParseAnalogOutput);
			maxAnalogOutputBinding.Format += new ConvertEventHandler(FormatAnalogOutput);
			txtMaxOutput.DataBindings.Add(maxAnalogOutputBinding);

			// Sensor panel
			bsSensor.DataMember = "Sensor";
			bsSensor.DataSource = bsChannel;
			lblSerialNumber.DataBindings.Add("Text", bsSensor, "SerialNumber");

			Binding phenomenonBinding = new Binding("Text", bsChannel, "Phenomenon", true);
			phenomenonBinding.Format += delegate(object sender, ConvertEventArgs cevent)
			{
				Phenomenon ph = (Phenomenon)cevent.Value;
				cevent.Value = converter.Data.Phenomenon[ph];
			};
			lblPhenomenom.DataBindings.Add(phenomenonBinding);

			// The checkbox is enabled only for an FpiHsController whose sensor phenomenon is
			// Pressure. It reads the sensor's phenomenon, whereas the label above shows the
			// channel's.
			Binding pressureAtmosphericCompensationBinding = new Binding("Enabled", bsSensor, "Phenomenon", true);
			pressureAtmosphericCompensationBinding.Format += delegate(object sender, ConvertEventArgs cevent)
			{
				Phenomenon ph = (Phenomenon)cevent.Value;

				if ((controller as Hardware.Fpi.FpiHsController) == null)
				{
					cevent.Value = false;
				}
				else
				{
					if (ph == Phenomenon.Pressure)
					{
						cevent.Value = true;
					}
					else
					{
						cevent.Value = false;
					}
				}
			};
			chkAtmosphericCompensation.DataBindings.Add(pressureAtmosphericCompensationBinding);
			chkAtmosphericCompensation.DataBindings.Add("Checked", bsChannel, "AtmosphericCompensation", true);

			// The channel field now points at the re-read instance, so later handlers and Close
			// work on it, while channel_origin remains the constructor's clone.
			channel = (Hardware.Fpi.ChannelInformation)controller.Information.Channels[channel.Number - 1];
			this.bsChannel.DataSource = this.channel;
			SelectUnit();
		}

		private void SelectUnit()
		{
			Lansavik.Hardware.Fpi.ChannelInformation ci = (Hardware.Fpi.ChannelInformation)this.bsChannel.Current;

			if (ci != null)
			{
				// Suspended so that swapping the unit list does not write an intermediate
				// selection into channel.Unit.
				this.bsChannel.SuspendBinding();

				List<KeyValuePair<Unit, Lansavik.Hardware.CodeConverter.UnitDescription>> unitsOfPhenomenon = new List<KeyValuePair<Unit, Lansavik.Hardware.CodeConverter.UnitDescription>>();

				// Builds the unit choices in the order the converter lists them for the
				// phenomenon.
				foreach (Unit unitOfPhenomenon in converter.Data.PhenomenonUnit[ci.Phenomenon])
				{
					KeyValuePair<Unit, Lansavik.Hardware.CodeConverter.UnitDescription> curKeyValue = new KeyValuePair<Unit, Lansavik.Hardware.CodeConverter.UnitDescription>(unitOfPhenomenon, converter.Data.Unit[unitOfPhenomenon]);

					unitsOfPhenomenon.Add(curKeyValue);
				}

				// Physical min/max texts use the display format of the channel's current unit.
				txtMaxInput.DataBindings[0].FormatString = converter.Data.Unit[ci.Unit].Format;
				txtMinInput.DataBindings[0].FormatString = converter.Data.Unit[ci.Unit].Format;
				this.bsUnit.DataSource = unitsOfPhenomenon;
				this.bsChannel.ResumeBinding();
				// Mono's ResumeBinding does not push the channel's unit back to the new list.
				cboUnit.DataBindings["SelectedValue"].ReadValue();
			}
		}

		private void cboUnit_SelectedValueChanged(object sender, EventArgs e)
		{
			// The binding is absent while RefreshInformation sets DataSource before adding it, so
			// early events are ignored.
			if (cboUnit.DataBindings["SelectedValue"] != null)
			{
				// Writes on every selection change, so channel.Unit is current without waiting for
				// validation.
				cboUnit.DataBindings["SelectedValue"].WriteValue();
			}
		}

		private void btnReadSmartSensor_Click(object sender, EventArgs e)
		{
			try
			{
				// Only structure versions 2.1 and 2.2 are read; any other version only shows a
				// warning.
				if (channel.Sensor.Version != new Version("2.1") && channel.Sensor.Version != new Version("2.2"))
				{
					MessageBox.Show("Smart sensor structure version " + channel.Sensor.Version.ToString() + " is not supported.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
				{
					// Exceptions from any of the calls below end up in the catch; values already
					// assigned to channel stay in place.
					ISmartSensor ei = controller as ISmartSensor;

					if (ei.Family(channel.Number) != SmartSensorFamilyCode.Unknown)
					{
						// Read values (counters, current values).
						ei.Reload(channel.Number);

						// Read sensor information.
						channel.Sensor = ei.GetInformation(channel.Number);

						// Phenomenon has changed
						if (channel.Sensor != null)
						{
							// A different phenomenon from the sensor replaces the channel's
							// phenomenon and unit.
							if (channel.Phenomenon != channel.Sensor.Phenomenon)
							{
								channel.Phenomenon = channel.Sensor.Phenomenon;
								channel.Unit = channel.Sensor.Unit;

								// Forcing phenomenon unit
								Hardware.CurrentValue cv = ((ILansavikRestrictedMonitoring)controller).GetCurrentValue(channel.Number, Lansavik.Hardware.UnitType.Physical);
								// The controller's live value has the final word: if its
								// phenomenon disagrees with the sensor's, its phenomenon and unit
								// are used.
								if (cv.Phenomenon != channel.Sensor.Phenomenon)
								{
									channel.Phenomenon = cv.Phenomenon;
									channel.Unit = cv.Unit;
								}
							}

							// Rebuilds the unit list for the phenomenon that may have just
							// changed.
							SelectUnit();
						}
					}
					else
					{
						MessageBox.Show("Smart sensor not detected.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}
			catch (Exception exception)
			{
				Error.frmError frm = new Error.frmError(exception);
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// Show information stored in current window.
		/// </summary>
		private void btnShowCurrent_Click(object sender, EventArgs e)
		{
			try
			{
				frmSensorConfiguration frm = new frmSensorConfiguration(channel.Sensor, false, false, false);
				frm.ShowDialog();
			}
			catch (Exception exception)
			{
				Error.frmError frm = new Error.frmError(exception);
				frm.ShowDialog();
			}
		}

		/// <summary>
		/// Show list of predefined sensors.
		/// </summary>
		private void btnSelect_Click(object sender, EventArgs e)
		{
			try
			{
				Lansavik.Controls.SensorList.SensorList frm = new Lansavik.Controls.SensorList.SensorList();
				DialogResult dlgResult = frm.ShowDialog("", false);

				// A cancelled dialog or an empty selection leaves the channel untouched.
				if ((dlgResult == System.Windows.Forms.DialogResult.OK) && (frm.SelectedSensor != null))
				{
					// Get sensor information.
					channel.Sensor = frm.SelectedSensor;

					// Phenomenon has changed
					if (channel.Phenomenon != channel.Sensor.Phenomenon)
					{
						channel.Phenomenon = channel.Sensor.Phenomenon;
						channel.Unit = channel.Sensor.Unit;
					}

					SelectUnit();
					// Mono's bindings show the new sensor and phenomenon only when told.
					bsChannel.ResetBindings(false);
				}
			}
			catch (Exception exception)
			{
				Error.frmError frm = new Error.frmError(exception);
				frm.ShowDialog();
			}

		}

		private void FormatAnalogOutput(object sender, ConvertEventArgs cevent)
		{
			// For example, 4 shows as "4.0" and 12.34 as "12.3".
			cevent.Value = ((double)cevent.Value).ToString("0.0");
		}

		private void ParseAnalogOutput(object sender, ConvertEventArgs cevent)
		{
			double analogOutputValue;
			// Unparsable text stores 0, since TryParse leaves the value at 0 on failure.
			double.TryParse((string)cevent.Value, out analogOutputValue);
			cevent.Value = analogOutputValue;
		}

		private void hsbAcquisitionRate_ValueChanged(object sender, EventArgs e)
		{
			// The inequality check stops the two ValueChanged handlers from calling each other
			// endlessly.
			if (hsbAcquisitionRate.Value != tbAcquisitionRate.Value)
			{
				tbAcquisitionRate.Value = hsbAcquisitionRate.Value;
				tbAcquisitionRate.Focus();
			}
		}

		private void tbAcquisitionRate_ValueChanged(object sender, EventArgs e)
		{
			if (hsbAcquisitionRate.Value != tbAcquisitionRate.Value)
			{
				hsbAcquisitionRate.Value = tbAcquisitionRate.Value;
			}

			double maxRate = channel.MaxRate;

			// Equals, unlike ==, treats NaN as equal to itself, so this test does detect an
			// unknown maximum rate.
			if (!maxRate.Equals(double.NaN))
			{
				uint rateDivider = channel.RateDividerList[tbAcquisitionRate.Value];
				// With MaxRate 1000 and divider 4, the delay is 4 ms and the event rate 250 Hz.
				double delay_ms = 1000 * rateDivider / channel.MaxRate;
                double eventRate = channel.MaxRate / rateDivider;

                this.lblAcquisitionRateFrequency.Text = eventRate.ToString("0.######") + " Hz";
				
                // The delay becomes ticks from DateTime's origin, so time-of-day formats can
                // render it.
                DateTime delay = new DateTime((long)(delay_ms * TimeSpan.TicksPerMillisecond));

				// "ffffff" gives the microseconds within the second; 4 ms gives "004000", and 4000
				// / 1000 shows "4 ms".
				if (delay_ms < 1000)
				{
					// Milliseconds
                    this.lblAcquisitionRateTime.Text = (double.Parse(delay.ToString("ffffff")) / 1000).ToString() + " ms";
				}
				else if (delay_ms < TimeSpan.TicksPerMinute / TimeSpan.TicksPerMillisecond)
				{
					// Seconds
                    this.lblAcquisitionRateTime.Text = delay.ToString("s.FFF") + " s";
				}
				else if (delay_ms < TimeSpan.TicksPerHour / TimeSpan.TicksPerMillisecond)
				{
					// Minutes / Seconds
                    this.lblAcquisitionRateTime.Text = delay.ToString("m:ss.FFF") + " min";
				}
				else if (delay_ms < TimeSpan.TicksPerDay / TimeSpan.TicksPerMillisecond)
				{
					// Hours / Minutes / Seconds
                    this.lblAcquisitionRateTime.Text = delay.ToString("H:mm:ss.FFF") + " hrs";
				}
				else
				{
					// More that 24h
					long hours = (long)(delay_ms) / 3600000;
                    this.lblAcquisitionRateTime.Text = hours.ToString() + ":" + delay.ToString("mm:ss.FFF") + " hrs";
				}
			}
			else
			{
				// Without a known maximum rate, neither frequency nor period can be computed, so
				// both labels are cleared.
				this.lblAcquisitionRateFrequency.Text = string.Empty;
				this.lblAcquisitionRateTime.Text = string.Empty;
			}
		}
	}
}
