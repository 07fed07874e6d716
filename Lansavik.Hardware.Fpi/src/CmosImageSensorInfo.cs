/*
 * Holds image grid dimensions and flags. While Compression is on, the row and column getters
 * report eight times the stored count.
 */
namespace Lansavik.Hardware.Fpi
{
    public class CmosImageSensorInfo
    {
        public bool Scaled
        {
            get;
            set;
        }

        private int pRowCount = 0;
        public int NumberOfRows
        {
            get
            {
                if (this.Compression)
                {
                    // Only the getter scales the count. With 60 stored rows and Compression on,
                    // this returns 480. Setting 480 stores 480 unchanged, so it would read back as
                    // 3840.
                    return this.pRowCount * 8;
                }
                else
                {
                    return this.pRowCount;
                }
            }
            set
            {
                this.pRowCount = value;
            }
        }

        private int pColCount = 0;
        public int NumberOfColumns
        {
            get
            {
                if(this.Compression)
                {
                    return this.pColCount * 8;
                }
                else
                {
                    return this.pColCount;
                }
            }
            set
            {
                this.pColCount = value;
            }
        }

        public bool Compression
        {
            get;
            set;
        }
    }
}
