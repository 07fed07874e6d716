namespace Lansavik.Hardware.Fpi
{
	using System;
	using System.Security.Permissions;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using System.ComponentModel;

	#region Analog Output Internal Control
	/// <summary>
	/// Object responsible for storing settings of an Analog Output channel
	/// </summary>
	[Serializable]
	public class AnalogOutputInternalControl : ICloneable, ISerializable, INotifyPropertyChanged
	{
		/// <summary>
		/// Analog Output Control Mode; only Automatic Mode is compatible with FPI Coordinator
		/// </summary>
		public enum AnalogOutputControlMode 
		{
			/// <summary>
			/// Automatic Mode: Data Object is used for Control, Manual Mode: Data Object is only used as Preset
			/// </summary>
			Automatic, Manual
		};
		/// <summary>
		/// Unit Type of used Output Data Object; only DAC Count Mode is compatible with FPI Coordinator
		/// </summary>
		public enum AnalogOutputUnitType 
		{
			/// <summary>
			/// DAC Count Mode: Object will be handled as uint, Electric(V,mA) & Physical Phenomenon: will be handled as double
			/// </summary>
			DacCount, Electric, PhysicalPhenomenon, ErrorValue 
		};
		/// <summary>
		/// Schema Version
		/// </summary>
		public const int Schema = 1;
		#region Serialisation & Equals & (De)Constructor
		/// <summary>
		/// Default Constructor for AnalogOutputInternalControl
		/// </summary>
		public AnalogOutputInternalControl()
		{
			// Defaults are DacCount and Automatic; Value starts as NaN rather than 0.
			unitType = AnalogOutputUnitType.DacCount;
			mode = AnalogOutputControlMode.Automatic;
			value = double.NaN;
		}
		/// <summary>
		/// (Deep) Copy Constructor for an analog output control
		/// </summary>
		/// <param name="obj">analog output internal control to copy from</param>
		public AnalogOutputInternalControl(AnalogOutputInternalControl obj)
		{
			// Copies state only. PropertyChanged subscribers are not carried over, so the copy
			// starts with no listeners.
			unitType = obj.UnitType;
			mode = obj.Mode;
			value = obj.Value;
		}
		/// <summary>
		/// Deserialization Constructor for an analog output control
		/// </summary>
		/// <param name="info">info context</param>
		/// <param name="context">serialization context</param>
		protected AnalogOutputInternalControl(SerializationInfo info, StreamingContext context)
		{
			// The stored schema number is read but never compared with Schema, so any stored
			// version is accepted. The keys below must match the ones written in GetObjectData.
			info.GetInt32("schema");
			unitType = (AnalogOutputUnitType)info.GetValue("unitType", typeof(AnalogOutputUnitType));
			mode = (AnalogOutputControlMode)info.GetValue("mode", typeof(AnalogOutputControlMode));
			value = (double)info.GetValue("value", typeof(double));
		}
		/// <summary>
		/// Serialization function for an analog output control.
		/// </summary>
		/// <param name="info">info context</param>
		/// <param name="context">serialization context</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Values are stored by name, so their order here does not matter, but each key must
			// match the one read in the deserialization constructor.
			info.AddValue("schema", Schema);
			info.AddValue("unitType", unitType);
			info.AddValue("mode", mode);
			info.AddValue("value", value);
		}
		#endregion
		#region Properties
		/// <summary>
		/// Gets or sets the used unit type
		/// </summary>
		public AnalogOutputUnitType UnitType 
		{ 
			get { return unitType; }		
			set 
			{ 
				// Notifications are raised only on an actual change; Mode and Value follow the
				// same rule.
				if (unitType != value)
				{
					unitType = value;
					NotifyPropertyChange("UnitType");
				}
			} 
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private AnalogOutputUnitType unitType;
		/// <summary>
		/// Gets or sets the used control mode
		/// </summary>
		public AnalogOutputControlMode Mode 
		{ 
			get { return mode; }		
			set 
			{ 
				if (mode != value)
				{
					mode = value;
					NotifyPropertyChange("Mode");
				}
			} 
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private AnalogOutputControlMode mode;
		/// <summary>
		/// Gets or sets the value
		/// </summary>
		public double Value 											
		{ 
			get { return value; }		
			set 
			{ 
				// NaN never compares equal to itself, so assigning NaN while the value is already
				// NaN still raises the notification.
				if (this.value != value)
				{
					this.value = value;
					NotifyPropertyChange("Value");
				}
			} 
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double value;
		#endregion
		#region ObjectSupport
		/// <summary>
		/// ICloneable compliant copy function. This function performs a deep copy of the analog output control
		/// </summary>
		/// <returns>copy of the object</returns>
		public virtual object Clone()
		{
			// This always builds the base type, so a derived class must override Clone to get a
			// copy of its own type.
			return new AnalogOutputInternalControl(this);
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
			// Nothing is raised without subscribers. The name passed should equal the public
			// property name so bindings refresh.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(info));
		}
		#endregion
	}
	#endregion
}
