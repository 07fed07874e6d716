/*
 * Holds one calibration record made of a context, an integer baseline and a CalibrationTable, and
 * gives it value equality, hashing, deep cloning and custom serialization. The default constructor
 * leaves all three parts null, and the property setters fill them in. The setters refuse null, so
 * a part cannot be cleared through them. GetObjectData and the serialization constructor write and
 * read the same keys, so a key renamed in one must be renamed in the other.
 */
namespace Lansavik.Hardware
{
	using System;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	[Serializable]
	public class Calibration : ICloneable, ISerializable
	{
		public const Int32 Schema = 1;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CalibrationContext context;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Int32[] baseline;
		private CalibrationTable calibrationTable;

		public Calibration()
		{
			this.context = null;
			this.baseline = null;
			this.calibrationTable = null;
		}

		/// <summary>
		/// Requires every part of obj to be set. The context and table are cloned and the baseline
		/// is copied into a new array, so the new instance shares no array with obj.
		/// </summary>
		public Calibration(Calibration obj)
		{
			this.context   = (CalibrationContext)obj.context.Clone();
			this.baseline  = this.DeepCopyBaseline(obj.baseline);
			this.calibrationTable = (CalibrationTable)obj.calibrationTable.Clone();
		}

		protected Calibration(SerializationInfo info, StreamingContext context)
		{
			Int32 schema = info.GetInt32("schema");

			this.context  = (CalibrationContext)info.GetValue("context", typeof(CalibrationContext));
			this.baseline = (Int32[])info.GetValue("baseline", typeof(Int32[]));
			this.calibrationTable = (CalibrationTable)info.GetValue("calibrationTable", typeof(CalibrationTable));
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("schema", Calibration.Schema);
			info.AddValue("context", this.context);
			info.AddValue("baseline", this.baseline);
			info.AddValue("calibrationTable", this.calibrationTable);
		}

		/// <summary>
		/// Copies element by element into a new array sized from the upper bound. A three-element
		/// source has upper bound 2, which gives length 3; an empty source has upper bound -1,
		/// which gives length 0 and no loop passes.
		/// </summary>
		private Int32[] DeepCopyBaseline(Int32[] source)
		{
			Int32[] dest = new Int32[source.GetUpperBound(0) + 1];
			for (Int32 i = 0; i <= source.GetUpperBound(0); i++)
			{
				dest[i] = source[i];
			}
			return dest;
		}

		/// <summary>
		/// Two instances are equal when their runtime types match, their contexts are equal, their
		/// baselines hold the same values in the same order and their tables are equal. Two null
		/// baselines or two null tables count as equal, but one null against one set does not.
		/// </summary>
		public override Boolean Equals(Object obj)
		{
			Boolean equal = false;
			if ((obj != null) && (this.GetType() == obj.GetType()))
			{
				Calibration rhs = (Calibration)obj;

				equal = true;
				equal &= this.context.Equals(rhs.context);
				if ((this.baseline != null) && (rhs.baseline != null))
				{
					if (this.baseline.Length != rhs.baseline.Length)
					{
						equal = false;
					}
					else
					{
						for (Int32 i = this.baseline.GetLowerBound(0); i <= this.baseline.GetUpperBound(0); i++)
						{
							if (!this.baseline[i].Equals(rhs.baseline[i]))
							{
								equal = false;
							}
						}
					}
				}
				else if (this.baseline != rhs.baseline)
				{
					equal = false;
				}
				if ((this.calibrationTable != null) && (rhs.calibrationTable != null))
				{
					equal &= this.calibrationTable.Equals(rhs.calibrationTable);
				}
				else if (this.calibrationTable != rhs.calibrationTable)
				{
					equal = false;
				}
			}
			return equal;
		}

		/// <summary>
		/// Combines the context, the baseline's length and the table, so equal instances hash alike.
		/// </summary>
		public override Int32 GetHashCode()
		{
			return (this.context == null ? 0 : this.context.GetHashCode()) ^ (this.baseline == null ? 0 : this.baseline.Length) ^
				(this.calibrationTable == null ? 0 : this.calibrationTable.GetHashCode());
		}

		/// <summary>
		/// Needs all three parts set, because it reads context fields, the baseline length and the
		/// table's array length directly.
		/// </summary>
		public override String ToString()
		{
			return "moduleSerialNumber:" + this.context.ModuleSerialNumber +
			       ", channel:" + this.context.Channel +
			       ", version:" + this.context.Version +
			       ", date:" + this.context.Date +
			       ", baseline points:" + this.baseline.Length +
			       ", calibration table points:" + this.calibrationTable.Calibration.Length;
		}

		public CalibrationContext Context
		{
			get { return this.context; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				this.context = value;
			}
		}

		public Int32[] Baseline
		{
			get { return this.baseline; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				this.baseline = value;
			}
		}

		public CalibrationTable CalibrationTable
		{
			get { return this.calibrationTable; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				this.calibrationTable = value;
			}
		}

		#region ICloneable Members

		public Object Clone()
		{
			return new Calibration(this);
		}

		#endregion
	}
}
