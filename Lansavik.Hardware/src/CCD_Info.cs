namespace Lansavik.Hardware
{
	using System;
	using System.Collections.Generic;
	using Lansavik.Compression.Jpeg;

	/// <summary>
	/// One CCD of a module: its size, its acquisition state and the data read from it. When the
	/// module compresses its images, Row_Count_JPG and Column_Count_JPG count 8x8 blocks, the
	/// blocks' coefficients are read into JPG_DC and JPG_AC and ComputeJPGData decodes them into
	/// Data.
	/// </summary>
	public class CCD_Info
	{
		private byte ccdId;
		private UInt16 rowCount;
		private UInt16 columnCount;
		private UInt16 rowCountJPG;
		private UInt16 columnCountJPG;
		private bool scaled;
		private bool started;
		private UInt16[,] data;
		private byte[,] jpgDC;
		private sbyte[,] jpgAC;

		public CCD_Info(byte ccdId, UInt16 rows, UInt16 columns)
		{
			this.ccdId = ccdId;
			this.rowCount = rows;
			this.columnCount = columns;
			this.ResetData();
		}

		public byte CCD_Id
		{
			get { return this.ccdId; }
		}

		public UInt16 Row_Count
		{
			get { return this.rowCount; }
		}

		public UInt16 Column_Count
		{
			get { return this.columnCount; }
		}

		public UInt16 Row_Count_JPG
		{
			get { return this.rowCountJPG; }
			set { this.rowCountJPG = value; }
		}

		public UInt16 Column_Count_JPG
		{
			get { return this.columnCountJPG; }
			set { this.columnCountJPG = value; }
		}

		public bool JPG_Compression
		{
			get { return this.rowCountJPG > 0 && this.columnCountJPG > 0; }
		}

		public bool Scaled
		{
			get { return this.scaled; }
			set { this.scaled = value; }
		}

		public bool Started
		{
			get { return this.started; }
			set { this.started = value; }
		}

		public UInt16[,] Data
		{
			get { return this.data; }
		}

		public byte[,] JPG_DC
		{
			get { return this.jpgDC; }
		}

		public sbyte[,] JPG_AC
		{
			get { return this.jpgAC; }
		}

		public void ResetData()
		{
			this.data = new UInt16[this.rowCount, this.columnCount];
			this.jpgDC = new byte[this.rowCountJPG, this.columnCountJPG];
			this.jpgAC = new sbyte[this.rowCountJPG, this.columnCountJPG * 5];
		}

		/// <summary>
		/// Decodes every block into Data.
		/// </summary>
		public void ComputeJPGData()
		{
			this.CopyDecoded(IDCT.ComputeIDCT(this.jpgDC, this.jpgAC), 0);
		}

		/// <summary>
		/// Decodes the block of 8 rows that holds the given row into Data.
		/// </summary>
		public void ComputeJPGData(int row)
		{
			int block = row / 8;
			byte[,] dc = new byte[1, this.columnCountJPG];
			sbyte[,] ac = new sbyte[1, this.columnCountJPG * 5];
			for (int c = 0; c < this.columnCountJPG * 5; c++)
			{
				if (c < this.columnCountJPG)
				{
					dc[0, c] = this.jpgDC[block, c];
				}
				ac[0, c] = this.jpgAC[block, c];
			}
			this.CopyDecoded(IDCT.ComputeIDCT(dc, ac), block * 8);
		}

		private void CopyDecoded(int[,] decoded, int firstRow)
		{
			for (int r = 0; r < decoded.GetLength(0) && firstRow + r < this.rowCount; r++)
			{
				for (int c = 0; c < decoded.GetLength(1) && c < this.columnCount; c++)
				{
					this.data[firstRow + r, c] = (UInt16)decoded[r, c];
				}
			}
		}

		public List<CCD_Pixel> GetRowPixels(UInt16 row)
		{
			return this.GetRowColumnPixels(row, 1, 1, 0, this.columnCount, 1);
		}

		public List<CCD_Pixel> Pixels
		{
			get { return this.GetRowColumnPixels(0, this.rowCount, 1, 0, this.columnCount, 1); }
		}

		/// <summary>
		/// The pixels of rowCount rows from rowStart, every rowInc rows, and of columnCount
		/// columns from columnStart, every columnInc columns, stopping at the CCD's edges.
		/// </summary>
		public List<CCD_Pixel> GetRowColumnPixels(UInt16 rowStart, UInt16 rowCount, UInt16 rowInc, UInt16 columnStart, UInt16 columnCount, UInt16 columnInc)
		{
			List<CCD_Pixel> pixels = new List<CCD_Pixel>();
			for (int r = 0, row = rowStart; r < rowCount && row < this.rowCount; r++, row += rowInc)
			{
				for (int c = 0, column = columnStart; c < columnCount && column < this.columnCount; c++, column += columnInc)
				{
					pixels.Add(new CCD_Pixel((UInt16)row, (UInt16)column, this.data[row, column]));
				}
			}
			return pixels;
		}
	}
}
