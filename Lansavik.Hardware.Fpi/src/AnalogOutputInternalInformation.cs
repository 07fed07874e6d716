namespace Lansavik.Hardware.Fpi
{
	using System;
	using System.Security.Permissions;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using System.ComponentModel;

	#region Analog Output Internal Information
	/// <summary>
	/// Object responsible for storing settings of an Analog Output channel
	/// </summary>
	[Serializable]
	public class AnalogOutputInternalInformation : ICloneable, ISerializable, INotifyPropertyChanged
	{
		/// <summary>
		/// Schema Version
		/// </summary>
		public const int Schema = 1;
		#region Serialisation & Equals & (De)Constructor
		/// <summary>
		/// Default Constructor for AnalogOutputInternalInformation
		/// </summary>
		public AnalogOutputInternalInformation()
		{
			// Four coefficients by default, each created up front so that no element is null.
			coefficients = new Coefficient[ChannelInternalConfiguration.AnaOutCoeffCount];
			for(int i = 0; i < coefficients.Length; i++)
			{
				coefficients[i] = new Coefficient();
			}
			// The default range is 0 to 5 with type Voltage; SpecialValue starts as NaN rather
			// than 0.
			maxOutputLimit = 5;
			minOutputLimit = 0;
			specialValue = double.NaN;
			type = AnalogOutputType.Voltage;
		}
		/// <summary>
		/// Copy Constructor for an analog output information
		/// </summary>
		/// <param name="obj">analog output internal information to copy from</param>
		public AnalogOutputInternalInformation(AnalogOutputInternalInformation obj)
		{
			// The new array takes the source's length. Array.Copy copies the elements, so if
			// Coefficient is a reference type, both objects share the same Coefficient instances.
			coefficients = new Coefficient[obj.coefficients.Length];
			Array.Copy(obj.coefficients, this.coefficients, this.coefficients.Length);
			maxOutputLimit = obj.maxOutputLimit;
			minOutputLimit = obj.minOutputLimit;
			specialValue = obj.specialValue;
			type = obj.type;
		}
		/// <summary>
		/// Deserialization Constructor for an analog output information
		/// </summary>
		/// <param name="info">info context</param>
		/// <param name="context">serialization context</param>
		protected AnalogOutputInternalInformation(SerializationInfo info, StreamingContext context)
		{
			info.GetInt32("schema");
			// The length is written as a short but read with GetInt32, which SerializationInfo
			// converts. One entry per index is expected; for example, a length of 4 reads
			// coefficient0 to coefficient3.
			int length = info.GetInt32("coefficientLength");
			coefficients = new Coefficient[length];
			for(int i = 0; i < length; i++)
				coefficients[i] = (Coefficient)info.GetValue("coefficient" + i.ToString(), typeof(Coefficient));
			maxOutputLimit = info.GetDouble("maxOutputLimit");
			minOutputLimit = info.GetDouble("minOutputLimit");
			specialValue = info.GetDouble("specialValue");
			type = (AnalogOutputType)info.GetValue("type", typeof(AnalogOutputType));
		}
		/// <summary>
		/// Serialization function for an analog output information.
		/// </summary>
		/// <param name="info">info context</param>
		/// <param name="context">serialization context</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("schema", Schema);
			info.AddValue("coefficientLength", (short)this.coefficients.Length);
			// Each coefficient is stored under its index (coefficient0, coefficient1 and so on).
			// These names must match the deserialization constructor.
			for (int i = 0; i < this.coefficients.Length; i++)
				info.AddValue("coefficient" + i.ToString(), this.coefficients[i]);
			info.AddValue("maxOutputLimit", maxOutputLimit);
			info.AddValue("minOutputLimit", minOutputLimit);
			info.AddValue("specialValue", specialValue);
			info.AddValue("type", type);
		}
		#endregion
		#region Properties
		/// <summary>
		/// Gets or sets the Linearization Coefficient
		/// </summary>
		public Coefficient[] Coefficients 
		{
			get { return coefficients; }
			set
			{
				// Arrays compare by reference. A different array with equal contents raises the
				// notification, while editing the current array's elements and assigning it again
				// raises nothing.
				if (!coefficients.Equals(value))
				{
					coefficients = value;
					NotifyPropertyChange("Coefficients");
				}
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Coefficient[] coefficients;
		/// <summary>
		/// Gets or sets the Maxmimum Outputlimit
		/// </summary>
		public double MaxOutputLimit 
		{ 
			get { return maxOutputLimit; }		
			set
			{ 
				if (maxOutputLimit != value)
				{
					maxOutputLimit = value;
					NotifyPropertyChange("MaxOutputLimit");
				}
			} 
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double maxOutputLimit;
		/// <summary>
		/// Gets or sets the Minmimum Outputlimit
		/// </summary>
		public double MinOutputLimit 
		{ 
			get { return minOutputLimit; }
			set
			{ 
				if (minOutputLimit != value)
				{
					minOutputLimit = value;
					NotifyPropertyChange("MinOutputLimit");
				}
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double minOutputLimit;
		/// <summary>
		/// Gets or sets the SpecialValue for Communicationerror
		/// </summary>
		public double SpecialValue 
		{ 
			get { return specialValue; }
			set
			{ 
				// NaN never equals itself, so reassigning NaN raises the notification again.
				if (specialValue != value)
				{
					specialValue = value;
					NotifyPropertyChange("SpecialValue");
				}
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double specialValue;
		/// <summary>
		/// Gets or sets the Type of OutputField
		/// </summary>
		public AnalogOutputType Type 
		{ 
			get { return type; }
			set
			{ 
				if (type != value)
				{
					type = value;
					NotifyPropertyChange("Type");
				}
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private AnalogOutputType type;
		#endregion
		#region ObjectSupport
		/// <summary>
		/// ICloneable compliant copy function. This function performs a copy of the analog output information
		/// </summary>
		/// <returns>copy of the object</returns>
		public virtual object Clone()
		{
			// This builds the base type, so a derived class must override Clone to copy its own
			// type.
			return new AnalogOutputInternalInformation(this);
		}
		#endregion
		#region INotifyPropertyChanged Member
		/// <summary>
		/// Eventhandler for Propertychange
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Function to call the PropertyChangedEvent
		/// </summary>
		/// <param name="info">name of the changed property</param>
		protected void NotifyPropertyChange(string info)
		{
			// Nothing is raised without subscribers. The name passed must be the public property
			// name for bindings to refresh.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(info));
		}
		#endregion
	}
	#endregion
}
