using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Lansavik.Hardware.Fpi
{
	/// <summary>
	/// Per-channel settings identified by a channel number that is fixed once constructed. The
	/// sub-objects are never null after either constructor.
	/// </summary>
	[Serializable]
	public class ChannelInternalConfiguration : ICloneable, ISerializable, INotifyPropertyChanged
	{
		public const int Schema = 1;

		/// <summary>
		/// Number of analog output coefficients a module holds per channel.
		/// </summary>
		public const int AnaOutCoeffCount = 4;

		/// <summary>
		/// Most coefficients of the operating temperature compensation a module holds per channel.
		/// </summary>
		public const int OptCompCoeffCount = 5;
        #region Members

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AnalogOutputInternalControl analogOutputControl;    
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AnalogOutputInternalInformation analogOutputInformation;
        // Initial operating temperature compensation properties
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private OperatingTemperatureCompensation operatingTemperatureCompensation;
        // FPGA
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int fPGASignalCenter;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool hasQFactor;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private float qFactor;    
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int number;
        #endregion

        #region Constructors

        /// <summary>
        /// Construct a channel configuration for a channel identified by its number.
        /// </summary>
        /// <param name="number">The channel number.</param>
        public ChannelInternalConfiguration(int number)
		{
			this.number = number;
			// Parameters with invalid values, they need to be configured as part 
            // of the device
			this.fPGASignalCenter = 0;
			// Each sub-object is created fresh, so a new configuration shares no state with any
			// other.
			this.operatingTemperatureCompensation = new OperatingTemperatureCompensation();
			this.analogOutputControl = new AnalogOutputInternalControl();
			this.analogOutputInformation = new AnalogOutputInternalInformation();
            // Q Factor
            this.hasQFactor = false;	// API 1.1
            // 1 already satisfies the QFactor minimum of 0.001, even while HasQFactor is false.
            this.qFactor = 1; 		// API 1.1
    }

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="obj">The object tha will be copied</param>
		public ChannelInternalConfiguration(ChannelInternalConfiguration obj)
		{
		    this.number = obj.number;
			this.fPGASignalCenter = obj.FPGASignalCenter;	
			// Sub-objects are copied through their own Clone rather than by assigning the same
			// references.
			this.operatingTemperatureCompensation = (OperatingTemperatureCompensation)obj.operatingTemperatureCompensation.Clone();			
		    this.analogOutputControl = (AnalogOutputInternalControl)obj.analogOutputControl.Clone();
            this.analogOutputInformation = (AnalogOutputInternalInformation)obj.analogOutputInformation.Clone();			
			// Q Factor
			this.hasQFactor = obj.hasQFactor;
		    // Copied straight into the field, so the 0.001 minimum in the QFactor setter is not
		    // re-checked.
		    this.qFactor = obj.QFactor;
        }

        #endregion
        #region Deserialization Constructor

      /// <summary>
		/// Protected constructor that derializes a <see cref="ChannelInternalConfiguration"/> from its serializable data.
		/// </summary>
		/// <param name="info">Serialization container in which members are stored.</param>
		/// <param name="context">Serialization context.</param>
		protected ChannelInternalConfiguration(SerializationInfo info,StreamingContext context)
		{
			info.GetInt32("schema");
			// Members are in alphabetic order for convenience
			this.analogOutputControl = (AnalogOutputInternalControl)info.GetValue("analogOutputControl",typeof(AnalogOutputInternalControl));
			this.analogOutputInformation = (AnalogOutputInternalInformation)info.GetValue("analogOutputInformation",typeof(AnalogOutputInternalInformation));
			this.number = (int)info.GetValue("number",typeof(int));
			this.operatingTemperatureCompensation = (OperatingTemperatureCompensation)info.GetValue("operatingTemperatureCompensation",typeof(OperatingTemperatureCompensation));
			this.fPGASignalCenter = info.GetInt32("fPGASignalCenter");								
			// Streams that lack "hasQFactor" or "qFactor" fail here with SerializationException.
			this.hasQFactor = info.GetBoolean("hasQFactor");
			// Read directly into the field, so the 0.001 minimum is not enforced on deserialized
			// data.
			this.qFactor = info.GetSingle("qFactor");								
		}

        #endregion

        #region Serialization

		/// <summary>
		/// Object serialization from its serializable data.
		/// </summary>
		/// <param name="info">Serialization container.</param>
		/// <param name="context">Serialization context.</param>
		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        { 
			// These names are the stored format. Renaming one makes previously written streams
			// unreadable.
			info.AddValue("schema",ChannelInternalConfiguration.Schema);
            info.AddValue("analogOutputControl", this.analogOutputControl);
            info.AddValue("analogOutputInformation", this.analogOutputInformation);
            info.AddValue("number",this.number);
            info.AddValue("operatingTemperatureCompensation", this.operatingTemperatureCompensation);
            info.AddValue("fPGASignalCenter", this.fPGASignalCenter);
            info.AddValue("hasQFactor",this.hasQFactor);	
            info.AddValue("qFactor",this.qFactor);	
		}
			
        #endregion

  		#region Properties

        public AnalogOutputInternalControl AnalogOutputControl
		{
			get
			{
				return this.analogOutputControl;
			}
            set
            {
                if (this.analogOutputControl != value)
                {
                    this.analogOutputControl = value;
                    this.NotifyPropertyChange("AnalogOutputControl");
                }
            }
		}

        public AnalogOutputInternalInformation AnalogOutputInformation
		{
			get
			{
				return this.analogOutputInformation;
			}
            set
            {
                if (this.analogOutputInformation != value)
                {
                    this.analogOutputInformation = value;
                    this.NotifyPropertyChange("AnalogOutputInformation");
                }
            }
		}

        /// <summary>
        /// The number of the channel number identifiying this configuration object.
        /// </summary>
		public int Number
		{
			get
			{
				return this.number;
			}
		}			
		
		/// <summary>
		/// The FPGA signal center of this channel, this corresponds to
		/// the measured value when not other input is applied, 
        /// this measure is taken during the calibration process.
		/// </summary>
		public int FPGASignalCenter
		{
			get
			{
				return this.fPGASignalCenter;
			}
			// Unlike most setters in this class, this one, HasQFactor and QFactor raise no
			// PropertyChanged.
			set
			{
				this.fPGASignalCenter = value;
			}
		}			

		// Not used by the current API in Volts per Celsius degree, but in PixelsLut.
        public OperatingTemperatureCompensation OperatingTemperatureCompensation
		{
			get
			{
				return this.operatingTemperatureCompensation;
			}
            set
            {
                if (this.operatingTemperatureCompensation != value)
                {
                    this.operatingTemperatureCompensation = value;
                    this.NotifyPropertyChange("OperatingTemperatureCompensation");
                }
            }
		}

		/// <summary>
		/// Determines if this channel has a setting for Q factor 
		/// </summary>
		public bool HasQFactor
		{
			get 
			{ 
				return this.hasQFactor; }
			set 
			{  
				this.hasQFactor = value; 
			}
		}

		/// <summary>
		/// Gets or sets Q Factor value
		/// </summary>
		public float QFactor
		{
			get 
			{ 
				return this.qFactor; 
			}
			set 
			{ 
				// The bound is inclusive: 0.001f widens to about 0.00100000005 and passes. Zero,
				// negatives and NaN (which fails every comparison) throw.
				if(value >= 0.001)
				{
					this.qFactor = value; 
				}
				else
				{
					throw new ArgumentOutOfRangeException("QFactor", string.Format("Must be greater or equal to 0.001. Value : {0}", value));
				}
			}
		}

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Virtual so that a derived configuration can return a copy of its own type.
        /// </summary>
        public virtual object Clone()
        {
            return new ChannelInternalConfiguration(this);
        }
	
		#endregion
		
		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises PropertyChanged only when at least one handler is attached.
		/// </summary>
		protected void NotifyPropertyChange(string info)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this,new PropertyChangedEventArgs(info));
		}
		
    #endregion
  }
}
