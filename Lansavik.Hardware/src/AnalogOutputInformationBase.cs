using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Lansavik.Hardware
{
	/// <summary>Used to store a collection of Analog Output Parameters</summary>
	[Serializable()]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("FBDA4C57-78EE-46c1-8924-502DB13165BF")]
	[ComVisible(true)]
	public class AnalogOutputInformationBase : ICloneable, ISerializable, INotifyPropertyChanged
	{
		/// <summary>Schema hint for serialization</summary>
		public const int Schema = 1;
		#region -- Public Properties ----------------------------------------------------------------------
		/// <summary>Private member to backup Enabled property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool enabled;
		/// <summary>Private member to backup ErrorValue property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double errorValue;
		/// <summary>Private member to backup MaxInput property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double maxInput;
		/// <summary>Private member to backup MaxOutput property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double maxOutput;
		/// <summary>Private member to backup MaxOutputLimit property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double maxOutputLimit;
		/// <summary>Private member to backup MinInput property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double minInput;
		/// <summary>Private member to backup MinOutput property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double minOutput;
		/// <summary>Private member to backup MinOutputLimit property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double minOutputLimit;
		/// <summary>Private member to backup Mode property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private AnalogOutputMode mode;
		/// <summary>Private member to backup Offset property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double offset;
		/// <summary>Private member to backup RefreshRate property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double refreshRate;
		/// <summary>Private member to backup Scale property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double scale;
		/// <summary>Private member to backup Type property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private AnalogOutputType type;
		/// <summary>Private member to backup ZeroMode property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private AnalogOutputZeroMode zeroMode;
		/// <summary>Create Analog Output Information class with default values defined</summary>
		public AnalogOutputInformationBase()
		{
			enabled			= false;
			// NaN never compares equal, not even to itself. While ErrorValue, Offset, RefreshRate
			// or Scale holds NaN, assigning NaN again passes the != check and raises
			// PropertyChanged every time.
			errorValue		= Double.NaN;
			// MaxValue and MinValue leave the input, output and limit ranges open in both
			// directions. Double.MinValue is the most negative double, about -1.8e308, not the
			// smallest positive one.
			maxInput		= Double.MaxValue;
			maxOutput		= Double.MaxValue;
			maxOutputLimit	= Double.MaxValue;
			minInput		= Double.MinValue;
			minOutput		= Double.MinValue;
			minOutputLimit	= Double.MinValue;
			mode			= AnalogOutputMode.ManualScale;
			offset			= Double.NaN;
			refreshRate		= Double.NaN;
			scale			= Double.NaN;
			type			= AnalogOutputType.Voltage;
			zeroMode		= AnalogOutputZeroMode.Manual;
		}
		/// <summary>Default copy constructor</summary>
		/// <param name="obj">AnalogOutputInformationBase from which to copy values</param>
		public AnalogOutputInformationBase(AnalogOutputInformationBase obj)
		{
			// Every field is a value type, so the copy shares no state with obj. PropertyChanged
			// subscribers are not carried over. obj must not be null.
			enabled			= obj.enabled;
			errorValue		= obj.errorValue;
			maxInput		= obj.maxInput;
			maxOutput		= obj.maxOutput;
			maxOutputLimit	= obj.maxOutputLimit;
			minInput		= obj.minInput;
			minOutput		= obj.minOutput;
			minOutputLimit	= obj.minOutputLimit;
			mode			= obj.mode;
			offset			= obj.offset;
			refreshRate		= obj.refreshRate;
			scale			= obj.scale;
			type			= obj.type;
			zeroMode		= obj.zeroMode;
		}
		/// <summary>Serialization constructor used by ISerializable</summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">StreamingContext</param>
		protected AnalogOutputInformationBase(SerializationInfo info, StreamingContext context)
		{
			// The schema number is read and discarded. The entry must still be present, or
			// GetInt32 throws, but its value does not change how the fields below are read.
			info.GetInt32("schema");
			enabled			= info.GetBoolean("enabled");
			errorValue		= info.GetDouble("errorValue");
			maxInput		= info.GetDouble("maxInput");
			maxOutput		= info.GetDouble("maxOutput");
			maxOutputLimit	= info.GetDouble("maxOutputLimit");
			minInput		= info.GetDouble("minInput");
			minOutput		= info.GetDouble("minOutput");
			minOutputLimit	= info.GetDouble("minOutputLimit");
			mode			= (AnalogOutputMode)info.GetValue("mode", typeof(AnalogOutputMode));
			offset			= info.GetDouble("offset");
			refreshRate		= info.GetDouble("refreshRate");
			scale			= info.GetDouble("scale");
			type			= (AnalogOutputType)info.GetValue("type", typeof(AnalogOutputType));
			// The key is "zeroStatus", not "zeroMode". It must match the key written in
			// GetObjectData and in data already saved, so renaming the field or property must
			// leave this string unchanged.
			zeroMode		= (AnalogOutputZeroMode)info.GetValue("zeroStatus", typeof(AnalogOutputZeroMode));
		}
		/// <summary>Called to get the data that needs to be serialized</summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">StreamingContext</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Keys and value types here must mirror the serialization constructor one for one.
			// Enums are written as their enum type and read back with GetValue and a cast.
			info.AddValue("schema", Schema);
			info.AddValue("enabled", enabled);
			info.AddValue("errorValue", errorValue);
			info.AddValue("maxInput", maxInput);
			info.AddValue("maxOutput", maxOutput);
			info.AddValue("maxOutputLimit", maxOutputLimit);
			info.AddValue("minInput", minInput);
			info.AddValue("minOutput", minOutput);
			info.AddValue("minOutputLimit", minOutputLimit);
			info.AddValue("mode", mode);
			info.AddValue("offset", offset);
			info.AddValue("refreshRate", refreshRate);
			info.AddValue("scale", scale);
			info.AddValue("type", type);
			// Written under "zeroStatus" to pair with the serialization constructor, whatever the
			// field is called.
			info.AddValue("zeroStatus", zeroMode);
		}
		/// <summary>Gets or sets Enabled field</summary>
		public bool Enabled
		{
			get { return enabled; }
			set
			{
				// Setters raise PropertyChanged only when the stored value actually differs. For
				// doubles, 0.0 over -0.0 compares equal and raises nothing.
				if (enabled != value)
				{
					enabled = value;
					NotifyPropertyChange("Enabled");
				}
			}
		}
		/// <summary>Gets or sets ErrorValue field</summary>
		public double ErrorValue
		{
			get { return errorValue; }
			set
			{
				if (errorValue != value)
				{
					errorValue = value;
					NotifyPropertyChange("ErrorValue");
				}
			}
		}
		/// <summary>Gets or sets MaxInput field</summary>
		public double MaxInput
		{
			get { return maxInput; }
			set
			{
				if (maxInput != value)
				{
					maxInput = value;
					NotifyPropertyChange("MaxInput");
				}
			}
		}
		/// <summary>Gets or sets MaxOutput field</summary>
		public double MaxOutput
		{
			get { return maxOutput; }
			set
			{
				if (maxOutput != value)
				{
					maxOutput = value;
					NotifyPropertyChange("MaxOutput");
				}
			}
		}
		/// <summary>Gets or sets MaxOutputLimit field</summary>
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
		/// <summary>Gets or sets MinInput</summary>
		public double MinInput
		{
			get { return minInput; }
			set
			{
				if (minInput != value)
				{
					minInput = value;
					NotifyPropertyChange("MinInput");
				}
			}
		}
		/// <summary>Gets or sets MinOutput field</summary>
		public double MinOutput
		{
			get { return minOutput; }
			set
			{
				if (minOutput != value)
				{
					minOutput = value;
					NotifyPropertyChange("MinOutput");
				}
			}
		}
		/// <summary>Gets or sets MinOutputLimit field</summary>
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
		/// <summary>Gets or sets Mode field</summary>
		public AnalogOutputMode Mode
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
		/// <summary>Gets or sets Offset field</summary>
		public double Offset
		{
			get { return offset; }
			set
			{
				if (offset != value)
				{
					offset = value;
					NotifyPropertyChange("Offset");
				}
			}
		}
		/// <summary>Gets or sets RefreshRate field</summary>
		public double RefreshRate
		{
			get { return refreshRate; }
			set
			{
				if (refreshRate != value)
				{
					refreshRate = value;
					NotifyPropertyChange("RefreshRate");
				}
			}
		}
		/// <summary>Gets or sets Scale field</summary>
		public double Scale
		{
			get { return scale; }
			set
			{
				if (scale != value)
				{
					scale = value;
					NotifyPropertyChange("Scale");
				}
			}
		}
		/// <summary>Gets or sets Type field</summary>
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
		/// <summary>Gets or sets ZeroMode field</summary>
		public AnalogOutputZeroMode ZeroMode
		{
			get { return zeroMode; }
			set
			{
				if (zeroMode != value)
				{
					zeroMode = value;
					NotifyPropertyChange("ZeroMode");
				}
			}
		}
		#endregion
		#region -- ICloneable Interface -------------------------------------------------------------------
		/// <summary>Creates a copy of this object</summary>
		/// <returns>Cloned object</returns>
		public virtual object Clone() { return new AnalogOutputInformationBase(this); }
		#endregion
		#region -- INotifyPropertyChanged Interface -------------------------------------------------------
		/// <summary>Allows components to notify when a property is changed</summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
		#region -- NotifyPropertyChange -------------------------------------------------------------------
		/// <summary>Inheritable function that calls the INotifyPropertyChanged PropertyChanged event</summary>
		/// <param name="info">name of the property that changed</param>
		protected void NotifyPropertyChange(string info)
		{
			// With no subscribers nothing is raised. Listeners receive the given text as
			// PropertyName, so derived classes pass the property name rather than the field name.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(info));
		}
		#endregion
	}
}
