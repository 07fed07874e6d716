using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Diagnostics;

namespace Lansavik.Hardware
{
	/// <summary>
	/// A calibration point pairs a position with the pixel measured for it. Serialization goes
	/// through the protected constructor and GetObjectData, and equality compares both values.
	/// </summary>
	[Serializable]
	public class CalibrationPoint : ICloneable, ISerializable, INotifyPropertyChanged
	{		
		public const int Schema = 1;
		#region Members
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double position;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double pixel;	
		#endregion

		#region Constructors
		public CalibrationPoint()
		{
			// Both fields start at double.MaxValue rather than 0, so an unset point never equals a
			// real point at the origin.
			this.position = double.MaxValue;
			this.pixel = double.MaxValue;
		}

        /// <summary>
        /// Construct a calibration point with the position in nm and the pixel
        /// measured by the FPGA.
        /// </summary>
		public CalibrationPoint(double position, double pixel)
		{
			this.position = position;
			this.pixel = pixel;			
		}

		public CalibrationPoint(CalibrationPoint obj)
		{
			this.position = obj.position;
			this.pixel = obj.pixel;			
		}		
		#endregion

		#region Deserialization Constructor

		protected CalibrationPoint(SerializationInfo info, StreamingContext context)
		{
			// A stream without a "schema" entry fails here with SerializationException.
			info.GetInt32("schema");
			// Members are in alphabetic order for convenience
			this.pixel = (double)info.GetValue("pixel",typeof(double));
			this.position = (double)info.GetValue("position",typeof(double));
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
			// The entry names must match those read in the deserialization constructor.
			info.AddValue("schema",Schema);
			info.AddValue("pixel",this.pixel);
			info.AddValue("position",this.position);						
		}
		#endregion

		#region Equals, HashCode & ToString

		public override bool Equals(object obj)
		{
			bool isEqual = false;

			// Requires the exact same type, so an instance of a derived class never equals a base
			// instance.
			if(obj != null && this.GetType() == obj.GetType() )
			{
				CalibrationPoint cp = (CalibrationPoint)obj;
				isEqual = true;
				// double.Equals treats NaN as equal to NaN, unlike ==, so two points holding NaN
				// compare equal.
				isEqual &= cp.pixel.Equals(this.pixel);
				isEqual &= cp.position.Equals(this.position);
			}

			return isEqual;
		}

		public override int GetHashCode()
		{
			return this.pixel.GetHashCode() ^ this.position.GetHashCode();
		}

		public override string ToString()
		{
			// Numbers are formatted with the current culture, so the decimal separator varies by
			// machine.
			return "Pixel:" + this.pixel.ToString() + ", Position:" + this.position.ToString();
		}
		
		#endregion

		#region Properties

		public double Pixel
		{
            set
            {
                if (this.pixel != value)
                {
                    this.pixel = value;
                    this.NotifyPropertyChanged("Pixel");
                }
            }
			get
			{
				return this.pixel;
			}
		}

		public double Position
		{
            set
            {
				if (this.position != value)
                {
                    this.position = value;
                    this.NotifyPropertyChanged("Position");
                }
            }
			get
			{
				return this.position;
			}
		}

		#endregion

		#region ICloneable Members & PropertyChanged

		public object Clone()
		{
			return new CalibrationPoint(this);
		}

		public event PropertyChangedEventHandler PropertyChanged;
		
		private void NotifyPropertyChanged(string prop)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this,new PropertyChangedEventArgs(prop));
		}
		
		#endregion
	}
}
