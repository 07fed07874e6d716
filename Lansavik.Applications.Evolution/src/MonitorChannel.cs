namespace Lansavik.Applications.Evolution
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using Lansavik.Calcul;
    using Lansavik.Hardware;

    /// <summary>
    /// Class MonitorChannel
    /// </summary>
    [Serializable]
    public class MonitorChannel : INotifyPropertyChanged, ISerializable
    {
        /// <summary>
        /// Schema
        /// </summary>
        public const int Schema = 1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int channelNumber;

        /// <summary>
        /// controller
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IController controller;

        /// <summary>
        /// Current value of the channel.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double currentValue;

        /// <summary>
        /// module name
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string moduleName;

        /// <summary>
        /// sensor serial number
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string sensorSerialNumber;

        /// <summary>
        /// offset to the value of the channel.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double offset;

        /// <summary>
        /// rack name
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string rackName;

        /// <summary>
        /// Selection state of the channel.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool selected;

        /// <summary>
        /// Serial number of the channel's module.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string serialNumber;

        /// <summary>
        /// String format of the channel value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string stringFormat;

        /// <summary>
        /// Measurement unit of the channel value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string unit;

        /// <summary>
        /// The data rate of the sensor.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double rate;

        /// <summary>
        /// The low pass filter.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double lowPassFilter;

        /// <summary>
        /// Error state of the channel, used to change the display color on the monitor channel page.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool onError;

        /// <summary>
        /// True if channel is calculated
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isCalculatedChannel;

        /// <summary>
        /// Instance an ICalculChannel object 
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICalculChannel calculatedChannel;

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="serialNumber">Serial number.</param>
        /// <param name="channelNumber">Channel number.</param>
        public MonitorChannel(string serialNumber, int channelNumber)
        {
            // Module, rack, unit, format and sensor serial number stay null until set.
            this.serialNumber = serialNumber;
            this.channelNumber = channelNumber;
            // The offset starts at zero, so the value is unchanged until an offset is set.
            this.offset = 0;                        // HMS OFFSET DEFAULT
            this.selected = false;                  // Channel is not selected by default.
            // NaN marks the rate and filter as not yet known. Since NaN never equals itself, the
            // first assignment of any value, including NaN, raises a change.
            this.rate = Double.NaN;
            this.lowPassFilter = Double.NaN;
        }

        /// <summary>
        /// Gets or sets the channel number.
        /// </summary>
        /// <value>The channel number.</value>
        public int ChannelNumber
        {
            get
            {
                return this.channelNumber;
            }

            set
            {
                // Notifies only on a real change, so setting the same number twice raises nothing.
                if (channelNumber != value)
                {
                    this.channelNumber = value;
                    NotifyPropertyChanged("ChannelNumber");
                }
            }
        }

        /// <summary>
        /// Gets or sets the controller.
        /// </summary>
        /// <value>The controller.</value>
        public IController Controller
        {
            get
            {
                return this.controller;
            }
            set
            {
                // Compares references, so assigning the same controller instance again raises
                // nothing.
                if (controller != value)
                {
                    this.controller = value;
                    NotifyPropertyChanged("Controller");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the channel.
        /// </summary>
        /// <value>The value.</value>
        public double CurrentValue
        {
            get
            {
                return this.currentValue;
            }
            set
            {
                // If the stored value is NaN, every assignment raises CurrentValue, even another
                // NaN.
                if (this.currentValue != value)
                {
                    this.currentValue = value;
                    NotifyPropertyChanged("CurrentValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the module name.
        /// </summary>
        /// <value>The module name.</value>
        public string ModuleName
        {
            get
            {
                return this.moduleName;
            }

            set
            {
                if (moduleName != value)
                {
                    this.moduleName = value;
                    NotifyPropertyChanged("ModuleName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the sensor serial number.
        /// </summary>
        /// <value>The sensor serial number.</value>
        public string SensorSerialNumber
        {
            get
            {
                return this.sensorSerialNumber;
            }
            set
            {
                if (sensorSerialNumber != value)
                {
                    this.sensorSerialNumber = value;
                    NotifyPropertyChanged("SensorSerialNumber");
                }
            }
        }

        /// <summary>
        /// Gets or sets the offset of the channel.
        /// </summary>
        /// <value>The value.</value>
        public double Offset
        {
            get
            {
                return this.offset;
            }

            set
            {
                if (this.offset != value)
                {
                    this.offset = value;
                    NotifyPropertyChanged("Offset");
                    // Changing the offset does not touch the stored value, but CurrentValue is
                    // also raised so anything bound to it refreshes with the new offset.
                    NotifyPropertyChanged("CurrentValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the rack.
        /// </summary>
        /// <value>The name of the rack.</value>
        public string RackName
        {
            get
            {
                return this.rackName;
            }

            set
            {
                if (rackName != value)
                {
                    this.rackName = value;
                    NotifyPropertyChanged("RackName");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Lansavik.Applications.Evolution.MonitorChannel" /> is selected.
        /// </summary>
        /// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
        public bool Selected
        {
            get
            {
                return this.selected;
            }
            set
            {
                // Raises Selected only when the state flips.
                if (selected != value)
                {
                    this.selected = value;
                    NotifyPropertyChanged("Selected");
                }
            }
        }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>The serial number.</value>
        public string SerialNumber
        {
            get
            {
                return this.serialNumber;
            }
            set
            {
                if (serialNumber != value)
                {
                    this.serialNumber = value;
                    NotifyPropertyChanged("SerialNumber");
                }
            }
        }

        /// <summary>
        /// Gets or sets the string format to display the channel.
        /// </summary>
        /// <value>The string format.</value>
        public string StringFormat
        {
            get
            {
                return this.stringFormat;
            }
            set
            {
                if (stringFormat != value)
                {
                    this.stringFormat = value;
                    NotifyPropertyChanged("StringFormat");
                }
            }
        }

        /// <summary>
        /// Gets or sets the measurement unit.
        /// </summary>
        /// <value>The unit.</value>
        public string Unit
        {
            get
            {
                return this.unit;
            }
            set
            {
                if (unit != value)
                {
                    this.unit = value;
                    NotifyPropertyChanged("Unit");
                }
            }
        }

        /// <summary>
        /// Gets or sets the rate.
        /// </summary>
        /// <value>The rate.</value>
        public double Rate
        {
            get
            {
                return this.rate;
            }
            set
            {
                // If rate is NaN, this test is always true, so assigning NaN again still raises
                // Rate.
                if (rate != value)
                {
                    this.rate = value;
                    NotifyPropertyChanged("Rate");
                }
            }
        }

        /// <summary>
        /// Gets or sets the low pass filter.
        /// </summary>
        /// <value>The low pass filter.</value>
        public double LowPassFilter
        {
            get
            {
                return this.lowPassFilter;
            }
            set
            {
                if (lowPassFilter != value)
                {
                    this.lowPassFilter = value;
                    NotifyPropertyChanged("LowPassFilter");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [on error].
        /// </summary>
        /// <value><c>true</c> if [on error]; otherwise, <c>false</c>.</value>
        public bool OnError
        {
            get
            {
                return this.onError;
            }

            set
            {
                // Raises OnError only when the state flips, so repeated errors do not refresh the
                // display each time.
                if (onError != value)
                {
                    this.onError = value;
                    NotifyPropertyChanged("OnError");
                }
            }
        }

        /// <summary>
        /// Gets the current value of the calculted channel.
        /// </summary>
        /// <value>
        /// The current value of the calculted channel.
        /// </value>
        public double CalculatedValue
        {
            get
            {
                // NaN signals that no calculated value exists, either because the channel is not
                // calculated or because none is attached.
                if (!this.IsCalculatedChannel || this.CalculatedChannel == null)
                {
                    return double.NaN;
                }

                // Read through CalculatedChannel, so the flag check in its getter also applies
                // here.
                return this.CalculatedChannel.CurrentCalculValue;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is calculated channel].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is calculated channel]; otherwise, <c>false</c>.
        /// </value>
        public bool IsCalculatedChannel
        {
            get
            {
                return this.isCalculatedChannel;
            }
            set
            {
                if (this.isCalculatedChannel != value)
                {
                    // The flag is stored before notifying, so handlers see the new state. The
                    // calculated channel is cleared after the notification.
                    this.isCalculatedChannel = value;
                    this.NotifyPropertyChanged("IsCalculatedChannel");

                    // Clearing the flag drops any attached calculated channel. Setting it again
                    // does not restore one; CalculatedChannel must be assigned afresh.
                    if (!this.isCalculatedChannel)
                    {
                        this.calculatedChannel = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the calculated channel.
        /// </summary>
        /// <value>
        /// The calculated channel.
        /// </value>
        public ICalculChannel CalculatedChannel
        {
            get
            {
                // The getter also drops a channel that was stored while the flag was false, so the
                // flag must be set before the channel is assigned.
                if (!isCalculatedChannel)
                {
                    this.calculatedChannel = null;
                }

                return this.calculatedChannel;
            }

            set
            {
                // Stored whatever the flag, and without a change notification.
                this.calculatedChannel = value;
            }
        }

        /// <summary>
        /// Gets or sets the acquisition start date.
        /// </summary>
        /// <value>
        /// The acquisition start date.
        /// </value>
        public DateTime AcquisitionStartDate { get; set; }

        /// <summary>
        /// Gets or sets the acquisition index offset.
        /// </summary>
        /// <value>
        /// The acquisition index offset.
        /// </value>
        public ulong AcquisitionIndexOffset { get; set; }

        /// <summary>
        /// Gets the acquisition start date offset.
        /// </summary>
        /// <value>
        /// The acquisition start date offset.
        /// </value>
        public DateTime AcquisitionStartDateOffset
        {
            get
            {
                // Converts the sample index into elapsed time, since a tick is 100 ns (10,000,000
                // per second). For example, index 500 at a rate of 100 gives 5 s, so 50,000,000
                // ticks are added. The product is formed in ulong before the division by Rate,
                // which is a double.
                return this.AcquisitionStartDate.AddTicks((long)(this.AcquisitionIndexOffset * TimeSpan.TicksPerSecond / this.Rate));
            }
        }

        /// <summary>
        /// Notification when avalue has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public MonitorChannel(SerializationInfo info, StreamingContext context)
        {
            // The schema number must be present or reading throws, but its value is not otherwise
            // used, so every stream is read with the layout below.
            info.GetInt32("schema");

            // Each key must match the name used in GetObjectData, or the read throws when the
            // channel is loaded.
            this.channelNumber = info.GetInt32("channelNumber");
            this.currentValue = info.GetDouble("currentValue");
            this.moduleName = info.GetString("moduleName");
            this.offset = info.GetDouble("offset");
            this.rackName = info.GetString("rackName");
            this.selected = info.GetBoolean("selected");
            this.serialNumber = info.GetString("serialNumber");
            this.stringFormat = info.GetString("stringFormat");
            this.unit = info.GetString("unit");
            this.rate = info.GetDouble("rate");
            this.lowPassFilter = info.GetDouble("lowPassFilter");
            // The error state is written by GetObjectData but not read back, so a loaded channel
            // always starts out of error. The controller, sensor serial number, calculated channel
            // and acquisition fields are not in the stream and come back at their defaults.
            this.onError = false;
        }

        /// <summary>
        /// Serializes the specified info.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Keys written here are the ones the deserialization constructor reads. Renaming one
            // breaks loading of files saved before the change.
            info.AddValue("schema", Schema);
            info.AddValue("channelNumber", this.channelNumber);
            info.AddValue("currentValue", this.currentValue);
            info.AddValue("moduleName", this.moduleName);
            info.AddValue("offset", this.offset);
            info.AddValue("rackName", this.rackName);
            info.AddValue("selected", this.selected);
            info.AddValue("serialNumber", this.serialNumber);
            info.AddValue("stringFormat", this.stringFormat);
            info.AddValue("unit", this.unit);
            info.AddValue("rate", this.rate);
            info.AddValue("lowPassFilter", this.lowPassFilter);
            info.AddValue("onError", this.onError);
        }

        /// <summary>
        /// Notify the property changed.
        /// </summary>
        /// <param name="prop">The prop.</param>
        private void NotifyPropertyChanged(string prop)
        {
            // Nothing is raised when no handler is attached.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
    }
}
