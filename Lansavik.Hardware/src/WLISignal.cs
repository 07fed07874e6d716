namespace Lansavik.Hardware
{
	using System;

	/// <summary>
	/// The complete white-light interferometry signal of a channel: the raw and pre-filtered
	/// signals and the value computed from them.
	/// </summary>
	public class WLISignal
	{
		private Int32[] raw;
		private Int32[] preFilter;
		private CurrentValue currentValue;

		public WLISignal()
		{
		}

		public Int32[] Raw
		{
			get { return this.raw; }
			set { this.raw = value; }
		}

		public Int32[] PreFilter
		{
			get { return this.preFilter; }
			set { this.preFilter = value; }
		}

		public CurrentValue CurrentValue
		{
			get { return this.currentValue; }
			set { this.currentValue = value; }
		}
	}
}
