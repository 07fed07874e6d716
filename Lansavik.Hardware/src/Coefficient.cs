namespace Lansavik.Hardware
{
	using System;

	/// <summary>
	/// One coefficient of a sensor, analog output or compensation polynomial. Wrapped in a class
	/// so that a grid can bind to its Value.
	/// </summary>
	[Serializable]
	public class Coefficient : ICloneable
	{
		private double value;

		public Coefficient()
		{
			this.value = 0;
		}

		public Coefficient(double value)
		{
			this.value = value;
		}

		public double Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		public override bool Equals(object obj)
		{
			Coefficient rhs = obj as Coefficient;
			return rhs != null && this.GetType() == rhs.GetType() && this.value.Equals(rhs.value);
		}

		public override int GetHashCode()
		{
			return this.value.GetHashCode();
		}

		public override string ToString()
		{
			return this.value.ToString();
		}

		public object Clone()
		{
			return new Coefficient(this.value);
		}
	}
}
