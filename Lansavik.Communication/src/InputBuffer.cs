using System;
using System.Text;
using Lansavik.Hardware;

namespace Lansavik.Communication
{
    /// <summary>
    /// Reads a received message in the encoding OutputBuffer writes: multi-byte numbers most
    /// significant byte first, strings as a one-byte length and Latin-1 bytes. Each read moves
    /// Index on; reading past the end throws IndexOutOfRangeException.
    /// </summary>
    public class InputBuffer
    {
        #region "  Variables  "

        private byte[] buffer;

        private int index;

        #endregion
        #region "  Construction  "

        public InputBuffer()
        {
            SetBuffer(new byte[0]);
        }

        public InputBuffer(byte[] buffer)
        {
            SetBuffer(buffer);
        }

        #endregion

        /// <summary>
        /// Starts reading the given message from its first byte.
        /// </summary>
        public void SetBuffer(byte[] buffer)
        {
            this.buffer = buffer;
            index = 0;
        }

        /// <summary>
        /// Total length of the message, whatever has been read.
        /// </summary>
        public int Length
        {
            get { return buffer.Length; }
        }

        /// <summary>
        /// Position of the next byte to read.
        /// </summary>
        public int Index
        {
            get { return index; }
        }

        public int GetNumberOfRemainingBytes()
        {
            return buffer.Length - index;
        }

        public byte GetByte()
        {
            return buffer[index++];
        }

        public bool GetBool()
        {
            return GetByte() != 0;
        }

        public Phenomenon GetPhenomenon()
        {
            return (Phenomenon)GetByte();
        }

        public Unit GetUnit()
        {
            return (Unit)GetByte();
        }

        public AlgorithmType GetAlgorithmType()
        {
            return (AlgorithmType)GetByte();
        }

        public AnalogOutputType GetAnalogOutputType()
        {
            return (AnalogOutputType)GetByte();
        }

        /// <summary>
        /// Takes the next count bytes and turns them into little-endian order for BitConverter.
        /// </summary>
        private byte[] GetReversed(int count)
        {
            byte[] array = GetByteArray(count);
            Array.Reverse(array);
            return array;
        }

        public short GetShort()
        {
            return BitConverter.ToInt16(GetReversed(2), 0);
        }

        public ushort GetUShort()
        {
            return BitConverter.ToUInt16(GetReversed(2), 0);
        }

        public int GetInt32()
        {
            return BitConverter.ToInt32(GetReversed(4), 0);
        }

        public uint GetUInt32()
        {
            return BitConverter.ToUInt32(GetReversed(4), 0);
        }

        public ulong GetUInt64()
        {
            return BitConverter.ToUInt64(GetReversed(8), 0);
        }

        public float GetFloat()
        {
            return BitConverter.ToSingle(GetReversed(4), 0);
        }

        /// <summary>
        /// Reads four bytes Major, Minor, Build and Revision; 0xFF stands for an unset Build or
        /// Revision, as OutputBuffer writes -1.
        /// </summary>
        public Version GetVersion()
        {
            int major = GetByte();
            int minor = GetByte();
            int build = GetByte();
            int revision = GetByte();
            if (build == 0xFF)
                return new Version(major, minor);
            if (revision == 0xFF)
                return new Version(major, minor, build);
            return new Version(major, minor, build, revision);
        }

        /// <summary>
        /// Reads 7 bytes: a two-byte year, then month, day, hour, minute and second.
        /// </summary>
        public DateTime GetDateTime()
        {
            int year = GetUShort();
            return new DateTime(year, GetByte(), GetByte(), GetByte(), GetByte(), GetByte());
        }

        /// <summary>
        /// Reads a string preceded by its one-byte length.
        /// </summary>
        public string GetString()
        {
            return GetString(GetByte());
        }

        /// <summary>
        /// Reads length Latin-1 bytes as a string, with no length before them.
        /// </summary>
        public string GetString(int length)
        {
            string value = Encoding.GetEncoding("iso-8859-1").GetString(buffer, index, length);
            index += length;
            return value;
        }

        public byte[] GetByteArray(int count)
        {
            byte[] array = new byte[count];
            Array.Copy(buffer, index, array, 0, count);
            index += count;
            return array;
        }

        public byte[] GetRemainingBytes()
        {
            return GetByteArray(GetNumberOfRemainingBytes());
        }

        public short[] GetShortArray(int count)
        {
            short[] array = new short[count];
            for (int i = 0; i < count; i++)
                array[i] = GetShort();
            return array;
        }

        public ushort[] GetUShortArray(int count)
        {
            ushort[] array = new ushort[count];
            for (int i = 0; i < count; i++)
                array[i] = GetUShort();
            return array;
        }

        public float[] GetFloatArray(int count)
        {
            float[] array = new float[count];
            for (int i = 0; i < count; i++)
                array[i] = GetFloat();
            return array;
        }
    }
}
