/*
 * Serializes values into a fixed-size byte array, in the byte order a module message needs. Each
 * AddValue overload writes at the current position and advances it. Multi-byte numbers go out most
 * significant byte first. Strings are converted to ISO-8859-1 and can carry a leading length byte.
 * GetBuffer and GetSize hand the result to the sender, and Reset rewinds the position so the array
 * can be reused for the next message.
 */
using System;
using System.Text;
using Lansavik.Hardware;

namespace Lansavik.Communication
{
    public class OutputBuffer
    {
        #region "  Variables  "

        /// <summary>
        /// Capacity used by the constructors to size the array, and the bound checked by
        /// AddValue(byte[], int).
        /// </summary>
        private int maxBufferSize;

        public int MaxBufferSize
        {
            get { return maxBufferSize; }
            // Only the recorded bound changes here; the array allocated by the constructor keeps
            // its length.
            set { maxBufferSize = value; }
        }

        private byte[] buffer;

        /// <summary>
        /// Next write position, which is also the number of bytes written since construction or the
        /// last Reset.
        /// </summary>
        private int index;

        #endregion
        #region "  Construction  "

        public OutputBuffer()
        {
            maxBufferSize = 1024;
            buffer = new byte[maxBufferSize];
        }

        public OutputBuffer(int MaxBufferSize)
        {
            maxBufferSize = MaxBufferSize;
            buffer = new byte[maxBufferSize];
        }

        #endregion

        [System.Diagnostics.DebuggerStepThrough]
        public byte[] GetBuffer()
        {
            // Returns the whole backing array, including stale bytes past GetSize, so callers must
            // read only the first GetSize bytes.
            return buffer;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public int GetSize()
        {
            return index;
        }

        public void Reset()
        {
            // Bytes are not cleared; later writes overwrite them from position zero.
            index = 0;
        }

        public void AddValue(byte value)
        {
            // There is no capacity check; writing past the end of the array throws
            // IndexOutOfRangeException.
            buffer[index++] = value;
        }

        public void AddValue(Phenomenon value)
        {
            AddValue((byte)value);
        }

        public void AddValue(Unit value)
        {
            AddValue((byte)value);
        }

        public void AddValue(AlgorithmType value)
        {
            AddValue((byte)value);
        }

        public void AddValue(bool value)
        {
            if (value == true)
                AddValue((byte)1);
            else
                AddValue((byte)0);
        }

        public void AddValue(short value)
        {
            byte[] array = BitConverter.GetBytes(value);
            // On a little-endian host BitConverter puts the low byte first, so swapping writes the
            // high byte first: 0x1234 goes out as 0x12, 0x34.
            buffer[index++] = array[1];
            buffer[index++] = array[0];
        }

        public void AddValue(ushort value)
        {
            byte[] array = BitConverter.GetBytes(value);
            buffer[index++] = array[1];
            buffer[index++] = array[0];
        }

        public void AddValue(float value)
        {
            byte[] array = BitConverter.GetBytes(value);
            // The IEEE 754 single-precision bits are written most significant byte first, four
            // bytes in total.
            buffer[index++] = array[3];
            buffer[index++] = array[2];
            buffer[index++] = array[1];
            buffer[index++] = array[0];
        }

        public void AddValue(double value)
        {
            byte[] array = BitConverter.GetBytes(value);
            // The eight bytes of the IEEE 754 double are reversed, so the sign and exponent byte
            // goes out first.
            buffer[index++] = array[7];
            buffer[index++] = array[6];
            buffer[index++] = array[5];
            buffer[index++] = array[4];
            buffer[index++] = array[3];
            buffer[index++] = array[2];
            buffer[index++] = array[1];
            buffer[index++] = array[0];
        }

        public void AddValue(int value)
        {
            byte[] array = BitConverter.GetBytes(value);
            // Four bytes, most significant first: 258 (0x00000102) goes out as 00 00 01 02.
            buffer[index++] = array[3];
            buffer[index++] = array[2];
            buffer[index++] = array[1];
            buffer[index++] = array[0];
        }

        public void AddValue(uint value)
        {
            byte[] array = BitConverter.GetBytes(value);
            buffer[index++] = array[3];
            buffer[index++] = array[2];
            buffer[index++] = array[1];
            buffer[index++] = array[0];
        }

        public void AddValue(Version value)
        {
            // Each component is cast to one byte, so values above 255 lose their high bits. An
            // unset Build or Revision (-1) becomes 0xFF in an unchecked context.
            buffer[index++] = (byte)value.Major;
            buffer[index++] = (byte)value.Minor;
            buffer[index++] = (byte)value.Build;
            buffer[index++] = (byte)value.Revision;
        }

        public void AddValue(DateTime value)
        {
            // Seven bytes: the year as two big-endian bytes, then one byte each for month, day,
            // hour, minute and second.
            AddValue((ushort)value.Year);
            AddValue((byte)value.Month);
            AddValue((byte)value.Day);
            AddValue((byte)value.Hour);
            AddValue((byte)value.Minute);
            AddValue((byte)value.Second);
        }

        public void AddValue(char value)
        {
            // Only the low 8 bits of the UTF-16 code unit are kept.
            buffer[index++] = (byte)value;
        }

        public void AddValue(string value)
        {
            AddValue(value, true);
        }

        public void AddValue(string value, bool addedLength)
        {
            // The limit is 255 characters so that the count fits the single length byte.
            if (value.Length > 255)
                throw new ArgumentOutOfRangeException("String length was upper than standard string protocol.");

            if (addedLength == true)
                buffer[index++] = (byte)value.Length;

            Encoding srcEnc = Encoding.Default;
            byte[] srcBytes = srcEnc.GetBytes(value);
            Encoding dstEnc = Encoding.GetEncoding("iso-8859-1");
            // Text is encoded with Encoding.Default and then converted to ISO-8859-1. Characters
            // the encodings cannot represent are replaced by their fallback character.
            byte[] dstBytes = Encoding.Convert(srcEnc, dstEnc, srcBytes);

            // There is no capacity check; if the bytes do not fit, Array.Copy throws
            // ArgumentException.
            Array.Copy(dstBytes, 0, buffer, index, dstBytes.Length);
            index += dstBytes.Length;
        }

        public void AddValue(byte[] value)
        {
            Array.Copy(value, 0, buffer, index, value.Length);
            index += value.Length;
        }

        public void AddValue(byte[] value, int length)
        {
            // This overload checks the source length and the buffer capacity before it copies
            // anything, so a failed call leaves the buffer and the position unchanged.
            if (length > value.Length)
                throw new Exception("Length longer than array.");
            if (index + length > MaxBufferSize)
                throw new Exception("Buffer not big enough.");

            Array.Copy(value, 0, buffer, index, length);
            index += length;
        }
    }
}
