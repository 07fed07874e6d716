namespace Lansavik.Hardware
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Runtime.InteropServices;
	using System.Runtime.Serialization;
	using System.Security.Permissions;


	/// <summary>
	/// Resumes general module information.
	/// </summary>
	[Serializable]
	public class ModuleInformationBase : ICloneable, ISerializable, INotifyPropertyChanged, ILabViewModuleInformationBase
	{
		/// <summary>
		/// Standard version names
		/// </summary>
		public struct StandardNameVersion
		{
			/// <summary>
			/// These strings are the keys stored in Versions and saved with it, so renaming one
			/// means entries saved under the old key will not match the new name.
			/// </summary>
			public const string Controller = "Controller";
			public const string Firmware = "Embedded";
			public const string Hardware = "Hardware";
			public const string Optical = "Optic";
			public const string Mecanic = "Mecanic";
			public const string Bios = "Bios";
		}

		/// <summary>
		/// Deserialization Constructor.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ModuleInformationBase
		(
			SerializationInfo info,
			StreamingContext context
		)
		{
			int schema = info.GetInt32 ("schema");

			// Each key and type written by GetObjectData must be read back with the same key and
			// matching type. For example, firmwareNumber and biosNumber are written as UInt16, so
			// they are read with GetUInt16.
			acquisitionFrequenciesList = (double[]) info.GetValue ("acquisitionFrequenciesList", typeof (double[]));
			channels = (ChannelInformationBase[]) info.GetValue ("channels", typeof (ChannelInformationBase[]));
			firmwareNumber = info.GetUInt16 ("firmwareNumber");
			internalModel = info.GetString ("internalModel");
			manufactureDate = info.GetDateTime ("manufactureDate");
			model = info.GetString ("model");
			moduleOptionGroup = info.GetInt16 ("moduleOptionGroup");
			rate = info.GetDouble ("rate");
			revision = info.GetInt32 ("revision");
			serialNumber = info.GetString ("serialNumber");
			servicingDate = info.GetDateTime ("servicingDate");
			versions = (SerializableDictionary<string, Version>) info.GetValue("versions", typeof (SerializableDictionary<string, Version>));
			biosNumber = info.GetUInt16 ("biosNumber");
		}

		/// <summary>
		/// Implements the <see cref="ISerializable.GetObjectData(SerializationInfo, StreamingContext)"/> method.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		[SecurityPermission (SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData
		(
			SerializationInfo info,
			StreamingContext context
		)
		{
			info.AddValue ("schema", Schema);

			info.AddValue ("acquisitionFrequenciesList", acquisitionFrequenciesList);
			info.AddValue ("channels", channels);
			// The UInt16 cast must stay in step with the GetUInt16 read in the deserialization
			// constructor; changing one without the other breaks restoring.
			info.AddValue ("firmwareNumber", (UInt16) FirmwareNumber);
			info.AddValue ("internalModel", internalModel);
			info.AddValue ("manufactureDate", manufactureDate);
			info.AddValue ("model", model);
			info.AddValue ("moduleOptionGroup", moduleOptionGroup);
			info.AddValue ("rate", rate);
			info.AddValue ("revision", revision);
			info.AddValue ("serialNumber", serialNumber);
			info.AddValue ("servicingDate", servicingDate);
			info.AddValue ("versions", versions);
			info.AddValue ("biosNumber", (UInt16) BiosNumber);
		}


		/// <summary>
		/// Schema version of the object.
		/// </summary>
		public const int Schema = 1;


		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		double[] acquisitionFrequenciesList;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		protected ChannelInformationBase[]	channels;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		int firmwareNumber;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		string internalModel;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		DateTime manufactureDate;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		string model;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		int moduleOptionGroup;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		double rate;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		int revision;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		string serialNumber;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		DateTime servicingDate = DateTime.MinValue;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		SerializableDictionary<string,Version> versions;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		int biosNumber;


		/// <summary>
		/// Base constructor.
		/// </summary>
		public ModuleInformationBase ()
		{
			// Arrays and strings start empty rather than null, so NumberOfChannels, ToString and
			// the copy constructor work on a fresh object. Rate stays NaN until a value is
			// assigned.
			acquisitionFrequenciesList = new double[0];
			channels = new ChannelInformationBase[0];
			firmwareNumber = 0;
			internalModel = String.Empty;
			manufactureDate = DateTime.MinValue;
			model = String.Empty;
			moduleOptionGroup = 0;
			rate = Double.NaN;
			revision = 0;
			serialNumber = String.Empty;
			servicingDate = DateTime.MinValue;
			versions = new SerializableDictionary<string, Version>();
			biosNumber = 0;
		}


		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="obj">The reference.</param>
		public ModuleInformationBase(ModuleInformationBase obj)
		{
			// The frequency array is duplicated, so editing the copy's array leaves the source
			// untouched.
			acquisitionFrequenciesList = (double[]) obj.acquisitionFrequenciesList.Clone();
			// Only the channel array is new; both objects share the same ChannelInformationBase
			// instances.
			channels = new ChannelInformationBase[obj.channels.Length];
			Array.Copy (obj.channels, channels, obj.channels.Length);
			firmwareNumber = obj.firmwareNumber;
			internalModel = obj.internalModel;
			manufactureDate = obj.manufactureDate;
			model = obj.model;
			moduleOptionGroup = obj.moduleOptionGroup;
			rate = obj.rate;
			revision = obj.revision;
			serialNumber = obj.serialNumber;
			servicingDate = obj.servicingDate;
			// The dictionary is new, so adding or removing keys on one object does not affect the
			// other.
			versions = new SerializableDictionary<string, Version>(obj.versions);
			biosNumber = obj.biosNumber;
		}

		
		/// <summary>
		/// Gets or sets the list of frequencies that the device supports,
		/// in order to set a rate to acquire the data.
		/// </summary>
		public double[] AcquisitionFrequenciesList
		{
			[DebuggerStepThrough]
			get { return acquisitionFrequenciesList; }
			[DebuggerStepThrough]
			set
			{
				// Arrays are compared by reference, so changing elements of the current array
				// raises no event, and reassigning that same array raises none either.
				if (acquisitionFrequenciesList != value)
				{
					acquisitionFrequenciesList = value;
					NotifyPropertyChange ("AcquisitionFrequenciesList");
				}
			}
		}
		
		/// <summary>
		/// Gets the collection of <see cref="ChannelInformationBase"/> associated to the device.
		/// </summary>
		[ComVisible (false)]
		public ChannelInformationBase[]	Channels
		{
			get { return channels; }
			set
			{
				if (channels != value)
				{
					channels = value;
					NotifyPropertyChange ("Channels");
				}
			}
		}

		/// <summary>
		/// Gets or sets the string that describes the internal state of the device.
		/// </summary>
		public string InternalModel	
		{
			get { return internalModel; }
			set
			{
				if (internalModel != value)
				{
					internalModel = value;
					NotifyPropertyChange ("InternalModel");
				}
			}
		}

		/// <summary>
		/// Gets or sets the string that describes the internal state of the device.
		/// This property is the same thing that <see cref="InternalModel"/>, but it has
		/// been added for legacy compatibility issues.
		/// </summary>
		public string Config
		{
			// Goes through InternalModel, so listeners receive "InternalModel", never "Config".
			get { return InternalModel; }
			set { InternalModel = value; }
		}

		/// <summary>
		/// Gets or sets the date that the device was manufactured.
		/// </summary>
		public DateTime	ManufactureDate
		{
			[DebuggerStepThrough]
			get { return manufactureDate; }
			[DebuggerStepThrough]
			set
			{
				if (manufactureDate != value)
				{
					manufactureDate = value;
					NotifyPropertyChange ("ManufactureDate");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the firmware number of the device.
		/// </summary>
		public int FirmwareNumber
		{
			[DebuggerStepThrough]
			get { return firmwareNumber; }
			[DebuggerStepThrough]
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException();
				if (firmwareNumber != value)
				{
					firmwareNumber = value;
					NotifyPropertyChange ("FirmwareNumber");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the model of the device.
		/// </summary>
		public string Model
		{
			[DebuggerStepThrough]
			get { return model; }
			[DebuggerStepThrough]
			set
			{
				if (model != value)
				{
					model = value;
					NotifyPropertyChange ("Model");
				}
			}
		}

		/// <summary>
		/// Gets the number of channels the device has.
		/// </summary>
		public int NumberOfChannels
		{
			// Throws if Channels has been set to null.
			[DebuggerStepThrough]
			get { return channels.Length; }
		}

		/// <summary>
		/// Gets or sets the module options the device have.
		/// </summary>
		public int ModuleOptionGroup
		{
			[DebuggerStepThrough]
			get { return moduleOptionGroup; }
			[DebuggerStepThrough]
			set
			{
				if (moduleOptionGroup != value)
				{
					moduleOptionGroup = value;
					NotifyPropertyChange ("ModuleOptionGroup");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the frequency that the device uses to acquire data.
		/// </summary>
		public double Rate
		{
			get { return rate; }
			set
			{
				// Zero is accepted. NaN passes this check, and since NaN != NaN is true, assigning
				// NaN raises Rate on every call.
				if (value < 0)
					throw new ArgumentOutOfRangeException();
				if (rate != value)
				{
					rate = value;
					NotifyPropertyChange ("Rate");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the revision number of the device
		/// </summary>
		public int Revision
		{
			[DebuggerStepThrough]
			get { return revision; }
			[DebuggerStepThrough]
			set
			{
				// Zero is accepted; only negative revisions are rejected.
				if (value < 0)
					throw new ArgumentOutOfRangeException();
				if (revision != value)
				{
					revision = value;
					NotifyPropertyChange ("Revision");
				}
			}
		}

		/// <summary>
		/// Gets or sets the serial number of the device.
		/// </summary>
		public string SerialNumber
		{
			[DebuggerStepThrough]
			get { return serialNumber; }
			[DebuggerStepThrough]
			set
			{
				if (serialNumber != value)
				{
					serialNumber = value;
					NotifyPropertyChange ("SerialNumber");
				}
			}
		}

		/// <summary>
		/// Gets or sets the date when the device was serviced.
		/// </summary>
		public DateTime ServicingDate
		{
			[DebuggerStepThrough]
			get { return servicingDate; }
			[DebuggerStepThrough]
			set
			{
				if (servicingDate != value)
				{
					servicingDate = value;
					NotifyPropertyChange ("ServicingDate");
				}
			}
		}

		/// <summary>
		/// Version dictionary, that stores all the version readed from the module.
		/// </summary>
		public SerializableDictionary<string, Version> Versions
		{
			[DebuggerStepThrough]
			get { return versions; }
			[DebuggerStepThrough]
			set
			{
				if (versions != value)
				{
					versions = value;
					NotifyPropertyChange ("Versions");
				}
			}
		}

		/// <summary>
		/// BIOS Number
		/// </summary>
		public int BiosNumber
		{
			[DebuggerStepThrough]
			get { return biosNumber; }
			[DebuggerStepThrough]
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException();
				if (biosNumber != value)
				{
					biosNumber = value;
					NotifyPropertyChange ("BiosNumber");
				}
			}
		}

		#region Overrides	
		/// <summary>
		/// Returns this object as a string.
		/// </summary>
		/// <returns>A string</returns>
		public override string ToString()
		{
			// servicingDate is MinValue until set, so the output then shows that date.
			// base.ToString adds the type name.
			return
				"ModuleInformation: " +
				"SerialNumber=" + serialNumber +
				", Model=" + model +
				",CalibrationDate=" + servicingDate.ToShortDateString () +
				",NumberOfChannel=" + channels.Length.ToString () +
				" - Base: " + base.ToString ();
		}

		/// <summary>
		/// Always builds a ModuleInformationBase, so a derived class has to override this to keep
		/// its own type in the copy.
		/// </summary>
		[DebuggerStepThrough]
		public virtual object Clone ()
		{
			return new ModuleInformationBase (this);
		}

		#endregion

		#region INotifyPropertyChanged Members
		/// <summary>
		/// Property changed Event
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Internal method to call PropertyChanged event
		/// </summary>
		/// <param name="info">Name of the changed property.</param>
		protected void NotifyPropertyChange (string info)
		{
			// With no subscribers, nothing is raised.
			if (PropertyChanged != null)
				PropertyChanged (this, new PropertyChangedEventArgs (info));
		}

		#endregion

		#region ILabViewModuleInformationBase Members

		/// <summary>
		/// The result for a key that is not present depends on the SerializableDictionary indexer.
		/// Keys listed by GetVersionKeys are present when they are read.
		/// </summary>
		Version ILabViewModuleInformationBase.GetVersion (string key)
		{
			return versions[key];
		}

		string[] ILabViewModuleInformationBase.GetVersionKeys ()
		{
			// Copied into a fixed array so the caller gets a snapshot rather than the live key
			// collection; an empty dictionary gives an empty array.
			string []keys = new string [versions.Keys.Count];

			versions.Keys.CopyTo (keys, 0);

			return keys;
		}

		#endregion
	}
}
