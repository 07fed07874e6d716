using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;
using System.Xml.Serialization;

namespace Lansavik.Hardware
{
	/// <summary>Class to store information about a specific Bios</summary>
	[Serializable()]
	public class BiosInformation : ICloneable, ISerializable, INotifyPropertyChanged
	{
		/// <summary>A schema hint for serialization</summary>
		public const int Schema = 1;
		#region -- Public Properties ----------------------------------------------------------------------
		/// <summary>Private member to backup Version Property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Version	version;
		/// <summary>Private member to backup DocumentNumber Property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Int32 documentNumber;
		/// <summary>Creates a new BiosInformation Object using the default values</summary>
		public BiosInformation()
		{
			// new Version() is 0.0, so a default object prints "Version:0.0, DocumentNumber:0".
			version			= new Version();
			documentNumber	= 0;
		}
		/// <summary>Copy constructor for Bios Information</summary>
		/// <param name="obj">Source object from which to copy</param>
		public BiosInformation(BiosInformation obj)
		{
			// Gives the copy its own Version instance. obj must not be null.
			version			= (Version)obj.version.Clone();
			documentNumber	= obj.documentNumber;
		}
		/// <summary>Deserialization constructor used by ISerializable</summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">StreamingContext</param>
		protected BiosInformation(SerializationInfo info, StreamingContext context)
		{
			// Get Serializable Information
			info.GetInt32("schema");
			// Keys must match those written in GetObjectData. The schema value above is read and
			// ignored.
			version			= (Version)info.GetValue("version", typeof(Version));
			documentNumber	= info.GetInt32("documentNumber");
		}
		#endregion
		#region -- ISerializable Interface ----------------------------------------------------------------
		/// <summary>Called by formatter to serialize object</summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">StreamingContext</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("schema", Schema);					// Add Schema to Serializable Info
			info.AddValue("version", version);					// Add Version to SerializationInfo
			info.AddValue("documentNumber", documentNumber);	// Add Document Number to SerializationInfo
		}
		#endregion
		/// <summary>Compares this object to another Bios Information object</summary>
		/// <param name="obj">Object to Compare To</param>
		/// <returns>True if objects are the same.  False otherwise.</returns>
		public override bool Equals(object obj)
		{
			bool ret = false;
			// An exact type match is required, so a derived-class instance never equals a base
			// instance, even when the values match.
			if (obj != null && this.GetType() == obj.GetType())
			{
				BiosInformation bi = (BiosInformation) obj;
			
				ret		= true;
				ret	   &= bi.version.Equals(this.version);
				ret	   &= bi.documentNumber.Equals(this.documentNumber);
			}
			return ret;
		}
		/// <summary>Combines the fields that Equals compares</summary>
		public override int GetHashCode() { return (version == null ? 0 : version.GetHashCode()) ^ documentNumber.GetHashCode(); }
		/// <summary>
		/// Provides a nice ToString for this object
		/// </summary>
		/// <returns>For example "Version:6.1.1.3, DocumentNumber:100"</returns>
		public override string ToString()
		{
			return "Version:" + version.ToString() + ", DocumentNumber:" + documentNumber.ToString();
		}
		/// <summary>Gets or sets the Version field</summary>
		[XmlIgnore()]
		public Version Version
		{
			get { return version; }
			set
			{
				// Null is refused so that ToString, Equals and SerializableVersion can always call
				// into version.
				if (value == null) throw new ArgumentNullException();
				// Version overloads != to compare components. Assigning an equal Version held in a
				// different instance keeps the old instance and raises nothing.
				if (version != value)
				{
					version = value;
					NotifyPropertyChanged("Version");
				}
			}
		}
		/// <summary>Gets or sets the Version field for ease of XML serialization</summary>
		[XmlElement("Version")]
		public string SerializableVersion
		{
			get { return version.ToString(); }
			set
			{
				if(value == null) throw new ArgumentNullException();
				// This branch assigns without raising PropertyChanged.
				if(version == null) version = new Version(value);
				else
				{
					// The comparison is by text. Setting "1.2" while 1.2.0 is held counts as a
					// change, so the field is replaced and the event fires.
					if(version.ToString() != value)
					{
						// The Version constructor throws for text that is not two to four numeric
						// parts. In that case the previous version stays in place.
						version = new Version(value);
						// Raises "Version" rather than "SerializableVersion" because both
						// properties expose the same field.
						NotifyPropertyChanged("Version");
					}
				}
			}
		}
		/// <summary>Gets or sets the DocumentNumber field</summary>
		public Int32 DocumentNumber
		{
			get { return documentNumber; }
			set
			{
				if (documentNumber != value)
				{
					documentNumber = value;
					NotifyPropertyChanged("DocumentNumber");
				}
			}
		}
		#region -- ICloneable Interface -------------------------------------------------------------------
		/// <summary>Creates a copy of this object</summary>
		/// <returns>Cloned Bios Information</returns>
		public object Clone() { return new BiosInformation(this); }
		#endregion
		#region -- INotifyPropertyChanged Interface -------------------------------------------------------
		/// <summary>Event fires when ever a property of this class changes</summary>
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>Fires when every a property is changed</summary>
		/// <param name="prop">Name of the prop that is changing</param>
		private void NotifyPropertyChanged(string prop)
		{
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(prop));
		}
		#endregion
	}
}
