/*
 * Stores a calibration curve as a start offset, a spacing value and one double per evenly spaced
 * point, and converts between that compact form and an array of CalibrationPoint objects. The
 * CalibrationPoints setter derives Offset and PointPerPixel from the first two points and keeps
 * each point's Pixel. Its getter rebuilds the positions from those two numbers. Equality and
 * hashing look only at the stored array, while cloning and serialization carry all three fields.
 */
namespace Lansavik.Hardware
{
	using System;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	[Serializable]
	public class CalibrationTable : ICloneable, ISerializable
	{
		public const Int32 Schema = 1;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Int32 offset;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Double pointPerPixel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Double[] calibration;

		public CalibrationTable()
		{
			this.offset = 0;
			// NaN marks a table that has no spacing yet; the CalibrationPoints setter restores it
			// when given null.
			this.pointPerPixel = Double.NaN;
			this.calibration = null;
		}

		public CalibrationTable(CalibrationTable obj)
		{
			this.offset = obj.offset;
			this.pointPerPixel = obj.pointPerPixel;
			this.calibration  = this.DeepCopyCalibration(obj.calibration);
		}

		protected CalibrationTable(SerializationInfo info, StreamingContext context)
		{
			Int32 schema = info.GetInt32("schema");

			this.offset = info.GetInt32("offset");
			this.pointPerPixel = info.GetDouble("pointPerPixel");
			this.calibration = (Double[])info.GetValue("calibration", typeof(Double[]));
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("schema", CalibrationTable.Schema);
			info.AddValue("offset", this.offset);
			info.AddValue("pointPerPixel", this.pointPerPixel);
			info.AddValue("calibration", this.calibration);
		}

		private Double[] DeepCopyCalibration(Double[] source)
		{
			Double[] dest = new Double[source.GetUpperBound(0) + 1];
			for (Int32 i = 0; i <= source.GetUpperBound(0); i++)
			{
				dest[i] = source[i];
			}
			return dest;
		}

		public override Boolean Equals(Object obj)
		{
			Boolean equal = false;
			if ((obj != null) && (this.GetType() == obj.GetType()))
			{
				CalibrationTable rhs = (CalibrationTable)obj;

				equal = true;
				if ((this.calibration != null) && (rhs.calibration != null))
				{
					if (this.calibration.Length != rhs.calibration.Length)
					{
						equal = false;
					}
					else
					{
						// Double.Equals is used here, so two NaN entries compare equal, which the
						// == operator would not do.
						for (Int32 i = this.calibration.GetLowerBound(0); i <= this.calibration.GetUpperBound(0); i++)
						{
							if (!this.calibration[i].Equals(rhs.calibration[i]))
							{
								equal = false;
							}
						}
					}
				}
				else if (this.calibration != rhs.calibration)
				{
					equal = false;
				}
			}
			return equal;
		}

		/// <summary>
		/// Folds the values in order with a factor of 31, so the same values in another order
		/// usually hash differently. Offset and spacing are left out, which matches Equals.
		/// </summary>
		public override Int32 GetHashCode()
		{
			Int32 hash = 0;
			if (this.calibration != null)
				foreach (Double value in this.calibration)
					hash = hash * 31 + value.GetHashCode();
			return hash;
		}

		public override String ToString()
		{
			return ", Calibration:" + (this.calibration.GetUpperBound(0) + 1) + " points";
		}

		public CalibrationPoint[] CalibrationPoints
		{
			get
			{
				if (this.calibration == null)
				{
					return new CalibrationPoint[0];
				}
				if (this.calibration.Length == 0)
				{
					return new CalibrationPoint[0];
				}
				CalibrationPoint[] points = new CalibrationPoint[this.calibration.Length];
				for (int i = 0; i < this.calibration.Length; i++)
				{
					// Position is rebuilt from the offset and the spacing: with Offset 100 and
					// PointPerPixel 0.5, index 3 lands at 100 + 3 / 0.5 = 106.
					points[i] = new CalibrationPoint(this.Offset + i / this.PointPerPixel, this.calibration[i]);
				}
				return points;
			}

			set
			{
				if (value == null)
				{
					this.offset = 0;
					this.pointPerPixel = Double.NaN;
					this.calibration = null;
					return;
				}
				// At least two points are needed, because the spacing comes from the gap between
				// the first two.
				if (value.Length < 2)
				{
					throw new Exception("Invalid array");
				}
				// The offset is the first position truncated toward zero, so 100.7 becomes 100.
				this.Offset = (Int32)value[0].Position;
				// Positions 100 and 102 give a gap of 2 and so PointPerPixel 0.5. Positions after
				// the second are not read, so they are taken to follow the same gap. Equal first
				// positions make the gap zero and the spacing infinite.
				this.PointPerPixel = 1.0 / (value[1].Position - value[0].Position);
				this.calibration = new Double[value.Length];
				for (int i = 0; i < this.calibration.Length; i++)
				{
					this.calibration[i] = value[i].Pixel;
				}
			}
		}

		public Double[] Calibration
		{
			get { return this.calibration; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				this.calibration = value;
			}
		}

		public Int32 Offset
		{
			get { return this.offset; }
			set { this.offset = value; }
		}

		public Double PointPerPixel
		{
			get { return this.pointPerPixel; }
			set { this.pointPerPixel = value; }
		}

		#region ICloneable Members

		public Object Clone()
		{
			return new CalibrationTable(this);
		}

		#endregion
	}
}
