// STAND-IN: the CMOS image sensor (StartCis, GetCis, StopCis) and the CCD (CCDInfo, CCDStart,
// CCDGet, CCDStop) of the FpiModule stand-in, as FpiHsRawController reads them. A sensor captures
// a frame of 12-bit pixels when it starts and when a read begins at row 0: a bright vertical band
// whose column follows channel 1's signal (no band without a signal). Scaled data is the pixel / 16
// on one byte, unscaled data the pixel on two bytes. With JpegCompression, scaled transfers send
// each 8x8 block as one DC byte (its mean level) and its AC coefficients 1..5 in zigzag order
// (signed bytes): the forward transform of Lansavik.Compression.Jpeg.IDCT. Sizes and row indexes
// then count blocks.
using System;
using Lansavik.Communication;
using Lansavik.Hardware;
using Lansavik.Hardware.Fpi;

namespace FpiModule
{
    public partial class FpiModuleServer
    {
        const int CisRows = 64, CisColumns = 128, CcdRows = 16, CcdColumns = 256; // multiples of 8
        static readonly int[,] ZigZag = { { 0, 0 }, { 0, 1 }, { 1, 0 }, { 2, 0 }, { 1, 1 }, { 0, 2 } }; // (row, column)

        bool cisStarted, cisScaled, ccdStarted, ccdScaled;
        ushort[,] cisImage, ccdImage;

        /// <summary>Scaled image transfers are JPEG-compressed (false by default).</summary>
        public bool JpegCompression { get; set; }

        /// <summary>Most data bytes of a GetCis that asks for 0 rows ("as many as fit"), 2048 by default.</summary>
        public int MaxImageBytes { get; set; } = 2048;

        /// <summary>The frame captured last by the CMOS image sensor or the CCD (12-bit pixels).</summary>
        public ushort[,] LastImage { get; private set; }

        // Writes the data of the reply (after the status); false = command not supported.
        bool ExecuteImages(byte command, InputBuffer q, OutputBuffer r)
        {
            // CCD commands start with the CCD id (one CCD), echoed first in the reply.
            void Ccd()
            {
                byte id = q.GetByte();
                if (id != 1)
                    throw new ArgumentOutOfRangeException("CCD id");
                r.AddValue(id);
            }
            bool blocks;
            switch ((Command)command)
            {
                case Command.StartCis: // [scaled] -> [u16 rows][u16 columns][compressed]
                    cisScaled = q.GetBool();
                    blocks = cisScaled && JpegCompression;
                    r.AddValue((ushort)(blocks ? CisRows / 8 : CisRows));
                    r.AddValue((ushort)(blocks ? CisColumns / 8 : CisColumns));
                    r.AddValue(blocks);
                    cisImage = Capture(CisRows, CisColumns);
                    cisStarted = true;
                    break;
                case Command.GetCis:
                {
                    // [u16 first row][u16 rows, 0 = as many as fit] -> [scaled][u16 rows][u16 values][values]
                    int first = q.GetUShort(), count = q.GetUShort();
                    if (!cisStarted)
                        throw new InvalidOperationException("CMOS image sensor not started");
                    blocks = cisScaled && JpegCompression;
                    int left = CisRows / (blocks ? 8 : 1) - first;
                    int rowBytes = blocks ? CisColumns * 6 / 8 : CisColumns * (cisScaled ? 1 : 2);
                    count = count == 0 ? Math.Min(left, MaxImageBytes / rowBytes) : count;
                    if (left <= 0 || count > left)
                        throw new ArgumentOutOfRangeException("row");
                    if (first == 0)
                        cisImage = Capture(CisRows, CisColumns);
                    r.AddValue(cisScaled);
                    r.AddValue((ushort)count);
                    r.AddValue((ushort)(blocks ? count * rowBytes : count * CisColumns));
                    AddRows(r, cisImage, first, count, cisScaled, blocks);
                    break;
                }
                case Command.StopCis:
                    cisStarted = false;
                    break;
                case Command.CCDInfo: // [compressed sizes] -> [CCD count][u16 rows][u16 columns]
                    blocks = q.GetBool() && JpegCompression;
                    r.AddValue((byte)1);
                    r.AddValue((ushort)(blocks ? CcdRows / 8 : CcdRows));
                    r.AddValue((ushort)(blocks ? CcdColumns / 8 : CcdColumns));
                    break;
                case Command.CCDStart: // [id][scaled] -> [id]
                    Ccd();
                    ccdScaled = q.GetBool();
                    ccdImage = Capture(CcdRows, CcdColumns);
                    ccdStarted = true;
                    break;
                case Command.CCDGet:
                {
                    // [id][u16 row] -> [id][scaled][u16 columns, or bytes when compressed][row]
                    Ccd();
                    int row = q.GetUShort();
                    if (!ccdStarted)
                        throw new InvalidOperationException("CCD not started");
                    blocks = ccdScaled && JpegCompression;
                    if (row >= CcdRows / (blocks ? 8 : 1))
                        throw new ArgumentOutOfRangeException("row");
                    if (row == 0)
                        ccdImage = Capture(CcdRows, CcdColumns);
                    r.AddValue(ccdScaled);
                    r.AddValue((ushort)(blocks ? CcdColumns * 6 / 8 : CcdColumns));
                    AddRows(r, ccdImage, row, 1, ccdScaled, blocks);
                    break;
                }
                case Command.CCDStop:
                    Ccd();
                    ccdStarted = false;
                    break;
                default:
                    return false;
            }
            return true;
        }

        // A frame: a band across the columns (brighter in the middle rows) centred on a column that
        // follows channel 1's value now; only the dark level without a signal.
        ushort[,] Capture(int rows, int columns)
        {
            ChannelState ch = channels[0];
            double center = columns * (0.5 + 0.3 * (Value(ch, clock.Elapsed.TotalSeconds) - ch.Level) / ch.Amplitude);
            var image = new ushort[rows, columns];
            for (int y = 0; y < rows; y++)
                for (int x = 0; x < columns; x++)
                {
                    double band = double.IsNaN(center) ? 0 : Math.Exp(-Math.Pow((x - center) * 6 / columns, 2) / 2);
                    image[y, x] = (ushort)(400 + 2800 * band * (0.8 + 0.2 * Math.Sin(Math.PI * (y + 0.5) / rows)));
                }
            return LastImage = image;
        }

        // count rows of the image from first (rows of blocks when compressed).
        static void AddRows(OutputBuffer r, ushort[,] image, int first, int count, bool scaled, bool blocks)
        {
            for (int row = first; row < first + count; row++)
                if (blocks)
                    AddBlocks(r, image, row);
                else
                    for (int x = 0; x < image.GetLength(1); x++)
                        if (scaled)
                            r.AddValue((byte)(image[row, x] >> 4));
                        else
                            r.AddValue(image[row, x]);
        }

        // One row of 8x8 blocks of the scaled image: every block's DC byte, then every block's
        // AC 1..5. F(v,u) = C(v) C(u) / 4 * sum f(y,x) cos((2y+1)v pi/16) cos((2x+1)u pi/16), with
        // C(0) = 1/sqrt(2): F(0,0) / 8 is the block's mean.
        static void AddBlocks(OutputBuffer r, ushort[,] image, int blockRow)
        {
            int blocks = image.GetLength(1) / 8;
            var f = new double[blocks, 6];
            for (int k = 0; k < blocks; k++)
                for (int z = 0; z < 6; z++)
                {
                    int v = ZigZag[z, 0], u = ZigZag[z, 1];
                    for (int y = 0; y < 8; y++)
                        for (int x = 0; x < 8; x++)
                            f[k, z] += (image[blockRow * 8 + y, k * 8 + x] >> 4) *
                                Math.Cos((2 * y + 1) * v * Math.PI / 16) * Math.Cos((2 * x + 1) * u * Math.PI / 16);
                    f[k, z] *= (v == 0 ? Math.Sqrt(0.5) : 1) * (u == 0 ? Math.Sqrt(0.5) : 1) / 4;
                }
            for (int k = 0; k < blocks; k++)
                r.AddValue((byte)Math.Round(f[k, 0] / 8));
            for (int k = 0; k < blocks; k++)
                for (int z = 1; z < 6; z++)
                    r.AddValue((byte)(sbyte)Math.Max(-128, Math.Min(127, Math.Round(f[k, z]))));
        }
    }
}
