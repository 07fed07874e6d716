namespace Lansavik.Hardware
{
	using System;

	/// <summary>
	/// The last value read on a channel, with its offset, phenomenon and unit, or the exception
	/// that the reading raised.
	/// </summary>
	[Serializable]
	public class CurrentValue : ICloneable
	{
		private double value;
		private double offset;
		private Phenomenon phenomenon;
		private Unit unit;
		private Exception exception;

		public CurrentValue()
		{
			this.value = Double.NaN;
			this.offset = 0;
			this.phenomenon = Phenomenon.Unknown;
			this.unit = Unit.Unknown;
			this.exception = null;
		}

		public double Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		public double Offset
		{
			get { return this.offset; }
			set { this.offset = value; }
		}

		public Phenomenon Phenomenon
		{
			get { return this.phenomenon; }
			set { this.phenomenon = value; }
		}

		public Unit Unit
		{
			get { return this.unit; }
			set { this.unit = value; }
		}

		public Exception Exception
		{
			get { return this.exception; }
			set { this.exception = value; }
		}

		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}
}
