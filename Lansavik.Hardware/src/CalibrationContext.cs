/*
 * Identifies a calibration by channel, date, version and module serial number. Equality compares
 * all four, and Clone gives the copy its own Version.
 */
namespace Lansavik.Hardware
{
	using System;

	/// <summary>
	/// Identifies a calibration: the module and its channel (1-based), and the date and version
	/// of the calibration.
	/// </summary>
	[Serializable]
	public class CalibrationContext : ICloneable
	{
		private int channel;
		private DateTime date;
		private Version version;
		private string moduleSerialNumber;

		public CalibrationContext()
		{
			// The defaults are channel 0, a DateTime.MinValue date, version 0.0 and an empty
			// serial number.
			this.channel = 0;
			this.date = DateTime.MinValue;
			this.version = new Version();
			this.moduleSerialNumber = String.Empty;
		}

		public int Channel
		{
			get { return this.channel; }
			set { this.channel = value; }
		}

		public DateTime Date
		{
			get { return this.date; }
			set { this.date = value; }
		}

		public Version Version
		{
			get { return this.version; }
			set { this.version = value; }
		}

		public string ModuleSerialNumber
		{
			get { return this.moduleSerialNumber; }
			set { this.moduleSerialNumber = value; }
		}

		public override bool Equals(object obj)
		{
			CalibrationContext rhs = obj as CalibrationContext;
			// The types must match exactly, so a derived instance never equals a base one with the
			// same fields; Object.Equals handles a null version on either side.
			return rhs != null && this.GetType() == rhs.GetType() && this.channel == rhs.channel &&
				this.date == rhs.date && Object.Equals(this.version, rhs.version) &&
				this.moduleSerialNumber == rhs.moduleSerialNumber;
		}

		public override int GetHashCode()
		{
			// XOR of the four hashes, with null taken as 0, so contexts that Equals finds equal
			// hash alike.
			return this.channel.GetHashCode() ^ this.date.GetHashCode() ^ (this.version == null ? 0 : this.version.GetHashCode()) ^
				(this.moduleSerialNumber == null ? 0 : this.moduleSerialNumber.GetHashCode());
		}

		public object Clone()
		{
			CalibrationContext clone = (CalibrationContext)this.MemberwiseClone();
			// Version is a class, so it is cloned to avoid sharing it; the serial number string is
			// shared, as strings can't change.
			clone.version = this.version == null ? null : (Version)this.version.Clone();
			return clone;
		}
	}
}
