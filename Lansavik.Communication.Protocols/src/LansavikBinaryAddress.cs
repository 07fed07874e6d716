/*
 * Wraps a one-byte module address for the AddressBase contract, with equality, hashing and display
 * all taken from that byte alone.
 */
using System;

namespace Lansavik.Communication.Protocols
{
    /// <summary>
    /// The one-byte address of a module on a LansavikBinary bus; 255 is the factory address.
    /// </summary>
    [Serializable]
    public class LansavikBinaryAddress : AddressBase
    {
        private byte address;

        public LansavikBinaryAddress(byte address)
        {
            this.address = address;
        }

        public byte Address
        {
            get { return address; }
        }

        public override bool Equals(object obj)
        {
            LansavikBinaryAddress rhs = obj as LansavikBinaryAddress;
            // A null or a different address type gives false; otherwise only the byte is compared.
            return rhs != null && rhs.address == address;
        }

        public override int GetHashCode()
        {
            // The byte widens to 0..255, so distinct addresses never share a hash.
            return address;
        }

        public override string ToString()
        {
            return address.ToString();
        }
    }
}
