namespace Lansavik.Compression.Jpeg
{
	using System;

	/// <summary>
	/// Decodes images sent as 8x8 blocks that keep only their first six DCT coefficients: one DC
	/// byte, the block's mean level, and five signed AC bytes in zigzag order.
	/// </summary>
	public static class IDCT
	{
		/// <summary>
		/// (row, column) of the AC coefficients 1 to 5 in zigzag order.
		/// </summary>
		private static readonly int[,] ZigZag = { { 0, 1 }, { 1, 0 }, { 2, 0 }, { 1, 1 }, { 0, 2 } };

		/// <summary>
		/// dc holds [block row, block column]; ac holds [block row, block column * 5 + k]. The
		/// result holds [row, column] with 8 rows and 8 columns per block, clamped to 0..255.
		/// </summary>
		public static int[,] ComputeIDCT(byte[,] dc, sbyte[,] ac)
		{
			int blockRows = dc.GetLength(0);
			int blockColumns = dc.GetLength(1);
			int[,] result = new int[blockRows * 8, blockColumns * 8];
			double[,] coefficients = new double[8, 8];
			for (int b = 0; b < blockRows; b++)
			{
				for (int k = 0; k < blockColumns; k++)
				{
					Array.Clear(coefficients, 0, coefficients.Length);
					// A flat block decodes to its DC byte: the orthonormal transform divides F(0,0) by 8.
					coefficients[0, 0] = dc[b, k] * 8.0;
					for (int z = 0; z < 5; z++)
					{
						coefficients[ZigZag[z, 0], ZigZag[z, 1]] = ac[b, k * 5 + z];
					}
					for (int y = 0; y < 8; y++)
					{
						for (int x = 0; x < 8; x++)
						{
							double sum = 0;
							for (int v = 0; v < 3; v++)
							{
								for (int u = 0; u < 3; u++)
								{
									sum += Scale(v) * Scale(u) * coefficients[v, u] *
										Math.Cos((2 * y + 1) * v * Math.PI / 16) * Math.Cos((2 * x + 1) * u * Math.PI / 16);
								}
							}
							result[b * 8 + y, k * 8 + x] = Math.Max(0, Math.Min(255, (int)Math.Round(sum / 4)));
						}
					}
				}
			}
			return result;
		}

		private static double Scale(int frequency)
		{
			return frequency == 0 ? 1 / Math.Sqrt(2) : 1;
		}
	}
}
