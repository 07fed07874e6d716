using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Lansavik.Hardware
{
	/// <summary>Class to store Bios Status information</summary>
	[Serializable()]
	public class BiosStatusInformation : ICloneable, ISerializable, INotifyPropertyChanged
	{
		/// <summary>A schema hint for serialization</summary>
		public const int Schema = 1;
		#region -- Public Properties ----------------------------------------------------------------------
		/// <summary>Private member to backup Status Property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Int16 status;
		/// <summary>Private member to backup FlashFirstFailAddress Property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Int32 flashFirstFailAddress;
		/// <summary>Private member to backup FlashExpectedData Property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Int16 flashExpectedData;
		/// <summary>Private member to backup FlashActualData Property</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Int16 flashActualData;
		/// <summary>Creates a new BiosStatusInformation Object using the default values</summary>
		public BiosStatusInformation()
		{
			status				= 0x0000;
			flashFirstFailAddress	= 0;
			flashExpectedData		= 0x0000;
			flashActualData		= 0x0000;
		}
		/// <summary>Copy constructor for Bios Status Information</summary>
		/// <param name="obj">Source object from which to copy</param>
		public BiosStatusInformation(BiosStatusInformation obj)
		{
			// All fields are value types, so the copy is independent of obj. PropertyChanged
			// subscribers are not copied. obj must not be null.
			status					= obj.status;
			flashFirstFailAddress	= obj.flashFirstFailAddress;
			flashExpectedData		= obj.flashExpectedData;
			flashActualData		= obj.flashActualData;
		}
		/// <summary>Deserialization constructor used by ISerializable</summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">StreamingContext</param>
		protected BiosStatusInformation(SerializationInfo info, StreamingContext context)
		{
			// Keys here must match GetObjectData one for one. The schema value is read and not
			// used.
			info.GetInt32("schema");
			status					= info.GetInt16("status");
			flashFirstFailAddress	= info.GetInt32("flashFirstFailAddress");
			flashExpectedData		= info.GetInt16("flashExpectedData");
			flashActualData		= info.GetInt16("flashActualData");
		}
		/// <summary>Called by formatter to serialize object</summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">StreamingContext</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The reader discards the value but still requires the "schema" key.
			info.AddValue("schema",					Schema);
			info.AddValue("status",					status);
			info.AddValue("flashFirstFailAddress",	flashFirstFailAddress);
			info.AddValue("flashExpectedData",		flashExpectedData);
			info.AddValue("flashActualData",		flashActualData);
		}
		/// <summary>Compares this Object to another BiosStatusInformation Object for equality</summary>
		/// <param name="obj">Object to compare to</param>
		/// <returns>True if the objects are equal.  False Otherwise.</returns>
		public override bool Equals(object obj)
		{
			bool ret = false;
			// An exact type match is required, so an instance of a derived class never equals a
			// base instance carrying the same values.
			if (obj != null && this.GetType() == obj.GetType())
			{
				BiosStatusInformation bsi = (BiosStatusInformation) obj;
				ret	 = true;
				// Equality needs all four fields to match. Any single difference leaves ret false.
				ret &= bsi.status.Equals(this.status);
				ret &= bsi.flashFirstFailAddress.Equals(this.flashFirstFailAddress);
				ret &= bsi.flashExpectedData.Equals(this.flashExpectedData);
				ret &= bsi.flashActualData.Equals(this.flashActualData);
			}
			return ret;
		}
		/// <summary>Combines the fields that Equals compares</summary>
		public override int GetHashCode() { return status.GetHashCode() ^ flashFirstFailAddress.GetHashCode() ^ flashExpectedData.GetHashCode() ^ flashActualData.GetHashCode();}

		/// <summary>
		/// Provides a nice ToString for this object
		/// </summary>
		/// <returns>Sample string "status:8000, flashFirstFailAddress:30000,
		/// flashExpectedData:3434, flashActualData:2332"</returns>
		public override string ToString()
		{
			// Values print in decimal, not hex. A fail address of 0x30000 prints as 196608, and a
			// 16-bit word 0xFFFF held in an Int16 prints as -1.
			return "status:" + status.ToString() + ", flashFirstFailAddress:" + flashFirstFailAddress.ToString()
				 + ", flashExpectedData:" + flashExpectedData.ToString() + ", flashActualData:" + flashActualData.ToString();
		}
		/// <summary>Gets or sets the Status field</summary>
		public Int16 Status
		{
			get { return status; }
			set
			{
				if (status != value)
				{
					status = value;
					NotifyPropertyChanged("Status");
				}
			}
		}
		/// <summary>Gets or sets the FlashFirstFailAddress field</summary>
		public Int32 FlashFirstFailAddress
		{
			get { return flashFirstFailAddress; }
			set
			{
				// Unlike the other setters, this one has no change check. It raises
				// PropertyChanged on every assignment, even when the value is the same.
				flashFirstFailAddress = value;
				NotifyPropertyChanged("FlashFirstFailAddress");
			}
		}
		/// <summary>Gets or sets the FlashExpectedData field</summary>
		public Int16 FlashExpectedData
		{
			get { return flashExpectedData; }
			set
			{
				if (flashExpectedData != value)
				{
					flashExpectedData = value;
					NotifyPropertyChanged("FlashExpectedData");
				}
			}
		}
		/// <summary>Gets or sets the FlashActualData field</summary>
		public Int16 FlashActualData
		{
			get { return flashActualData; }
			set
			{
				if (flashActualData != value)
				{
					flashActualData = value;
					NotifyPropertyChanged("FlashActualData");
				}
			}
		}
		#endregion
		#region -- ICloneable Interface -------------------------------------------------------------------
		/// <summary>Creates a copy of this object</summary>
		/// <returns>Cloned Bios Status Information</returns>
		public object Clone() { return new BiosStatusInformation(this); }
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
