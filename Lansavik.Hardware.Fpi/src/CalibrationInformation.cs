/*
 * Holds one device's calibration record: address, maximum number of calibration points, version,
 * calibration date, FPGA signal center, and the pixel-to-nm offset and points per pixel. Every
 * property setter except the version ones raises PropertyChanged only when the new value differs
 * from the stored one. Binary serialization goes through GetObjectData and the protected
 * constructor, which must use matching entry names. XML serialization writes the version through
 * the string property SerializableVersion. Clone and the copy constructor produce an independent
 * copy.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Diagnostics;

namespace Lansavik.Hardware.Fpi
{
	[Serializable]
	public class CalibrationInformation : ICloneable, INotifyPropertyChanged, ISerializable
	{
		/// <summary>
		/// Written as the "schema" entry by GetObjectData; the deserialization constructor reads it
		/// but ignores the value.
		/// </summary>
		public const int Schema = 1;
		#region Members
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int address;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int maximumNumberOfCalibrationPoints;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Version version;		 
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime calibrationDate;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int fPGASignalCenter;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int pixelToNmPixelOffset;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double pixelToNmPointsPerPixel;
		#endregion		

		#region	Constructors
		public CalibrationInformation()
		{	
			// Intialize the members
			this.address = 0;
			this.maximumNumberOfCalibrationPoints = 0;
			this.version = new Version("0.0.0.0"); // null version for starters...
			this.calibrationDate = DateTime.Now;
			this.fPGASignalCenter = 0; // to be adjusted
            this.pixelToNmPixelOffset = 0; // to be adjusted
            // NaN marks the ratio as not yet set. Because NaN != NaN is true, assigning NaN again
            // in the setter still raises PropertyChanged.
            this.pixelToNmPointsPerPixel = Double.NaN; // to be adjusted
		}
		
		/// <summary>
		/// Copies field values only; the PropertyChanged event is not copied, so the new object
		/// starts with no subscribers. A null obj throws NullReferenceException.
		/// </summary>
		public CalibrationInformation(CalibrationInformation obj)
		{
			// Do a copy
			this.address = obj.address;
            this.maximumNumberOfCalibrationPoints = obj.maximumNumberOfCalibrationPoints;
            this.version = (Version)obj.version.Clone();
            this.calibrationDate = obj.calibrationDate;
			this.fPGASignalCenter = obj.fPGASignalCenter;
            this.pixelToNmPixelOffset = obj.pixelToNmPixelOffset;
            this.pixelToNmPointsPerPixel = obj.pixelToNmPointsPerPixel;
		}
		#endregion
		
		#region  Properties
		public int Address
		{
            set
            {
                // Same guard as in the other setters: an equal value causes no assignment and no
                // notification.
                if (this.address != value)
                {
                    this.address = value;
                    this.NotifyPropertyChange("Address");
                }
            }
			get
			{
				return this.address;
			}
		}
	
		public int MaximumNumberOfCalibrationPoints
		{
            set
            {
                if (this.maximumNumberOfCalibrationPoints != value)
                {
                    this.maximumNumberOfCalibrationPoints = value;
                    this.NotifyPropertyChange("MaximumNumberOfCalibrationPoints");
                }
            }
			get
			{
				return this.maximumNumberOfCalibrationPoints;
			}
		}

		[XmlIgnore]
		public Version Version
		{
            set
            {
                // Rejecting null keeps the field usable by SerializableVersion's getter and by the
                // copy constructor.
                if (value == null)
                    throw new ArgumentNullException();

                // System.Version overloads != to compare components, so assigning an equal but
                // distinct instance is ignored.
                if (version != value)
                {
                    version = value;
                    this.NotifyPropertyChange("Version");
                }
            }
			get
			{
				return version;
			}
		}

        /// <summary>
        /// XmlSerializer reads and writes the version through this string, as an element named
        /// "Version".
        /// </summary>
        [XmlElement("Version")]
		public string SerializableVersion
		{
            set
            {
                if (value == null)
                    throw new ArgumentNullException();                

                // If the field is null, the parsed value is stored without raising
                // PropertyChanged.
                if (this.version == null) // if it was never set...
                {
                    this.version = new Version(value);
                    return;
                }
                else if (this.version.ToString() != value)
                {
                    this.version = new Version(value);
                    this.NotifyPropertyChange("Version");
                }
            }
			get
			{
                return this.version.ToString();
			}
		}

		public DateTime CalibrationDate
		{
            set
            {
                if (this.calibrationDate != value)
                {
                    this.calibrationDate = value;
                    this.NotifyPropertyChange("CalibrationDate");
                }
            }
			get
			{
				return this.calibrationDate;
			}
		}

        /// <summary>
        /// The FPGA signal center of this channel, this corresponds to
        /// the measured value when not other input is applied, 
        /// this measure is taken during the calibration process.
        /// </summary>
		public int FPGASignalCenter
		{
            set
            {
                if (this.fPGASignalCenter != value)
                {
                    this.fPGASignalCenter = value;
                    this.NotifyPropertyChange("FPGASignalCenter");
                }
            }
			get
			{
				return this.fPGASignalCenter;
			}
		}

        public int PixelToNmPixelOffset
        {
            set
            {
                if (this.pixelToNmPixelOffset != value)
                {
                    this.pixelToNmPixelOffset = value;
                    this.NotifyPropertyChange("PixelToNmPixelOffset");
                }
            }
            get
            {
                return this.pixelToNmPixelOffset;
            }
        }

        public double PixelToNmPointsPerPixel
        {
            set
            {
                if (this.pixelToNmPointsPerPixel != value)
                {
                    this.pixelToNmPointsPerPixel = value;
                    this.NotifyPropertyChange("PixelToNmPointsPerPixel");
                }
            }
            get
            {
                return this.pixelToNmPointsPerPixel;
            }
        }

		#endregion
		
		#region Deserialization Constructor

		/// <summary>
		/// Entries are looked up by name, so their order does not matter; a missing entry makes
		/// SerializationInfo throw.
		/// </summary>
		protected CalibrationInformation(SerializationInfo info, StreamingContext context)
		{
			info.GetInt32("schema");
			this.address = info.GetInt32("address");
			// The "size" entry holds the maximum number of calibration points, matching what
			// GetObjectData writes.
			this.maximumNumberOfCalibrationPoints = info.GetInt32("size");
			this.version = (Version)info.GetValue("version",typeof(Version));
			this.calibrationDate = info.GetDateTime("calibrationDate");
			this.fPGASignalCenter = info.GetInt32("fPGASignalCenter");
			this.pixelToNmPixelOffset = info.GetInt32("pixelToNmPixelOffset");
			this.pixelToNmPointsPerPixel = info.GetDouble("pixelToNmPointsPerPixel");
		}

		#endregion
		
		#region Serialization.		
		/// <summary>
		/// Object serialization into its serializable data.
		/// </summary>
		/// <param name="info">Serialization container.</param>
		/// <param name="context">Serialization context.</param>
		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
		public void GetObjectData(SerializationInfo info,StreamingContext context)
		{
			// Each name written here must match the one read by the deserialization constructor,
			// or the value cannot be restored.
			info.AddValue("schema",CalibrationInformation.Schema);
			info.AddValue("address", this.address);
			info.AddValue("size", this.maximumNumberOfCalibrationPoints);
			// Stored as an object graph; it is read back with GetValue as typeof(Version).
			info.AddValue("version", this.version);
			info.AddValue("calibrationDate", this.calibrationDate);
			info.AddValue("fPGASignalCenter", this.fPGASignalCenter);
			info.AddValue("pixelToNmPixelOffset", this.pixelToNmPixelOffset);
			info.AddValue("pixelToNmPointsPerPixel", this.pixelToNmPointsPerPixel);
		}
		#endregion

		#region ICloneable Members

		public object Clone()
		{
			// Delegates to the copy constructor, so the clone has no PropertyChanged subscribers.
			return new CalibrationInformation(this);
		}

		#endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChange(string info)
        {
            // The event is null when no handler is attached, so this check avoids a
            // NullReferenceException.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this,new PropertyChangedEventArgs(info));
        }

        #endregion
    }
}
