namespace Lansavik.Hardware
{
	using System;

	/// <summary>
	/// One pixel read from a CCD: its row, its column and its value.
	/// </summary>
	public class CCD_Pixel
	{
		private UInt16 row;
		private UInt16 column;
		private UInt16 value;

		public CCD_Pixel(UInt16 row, UInt16 column, UInt16 value)
		{
			this.row = row;
			this.column = column;
			this.value = value;
		}

		public UInt16 Row
		{
			get { return this.row; }
		}

		public UInt16 Column
		{
			get { return this.column; }
		}

		public UInt16 Value
		{
			get { return this.value; }
		}

		public override string ToString()
		{
			return this.row + "," + this.column + ":" + this.value;
		}
	}
}
