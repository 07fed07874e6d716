/*
 * Describes one XPort device, whether found by detection or named in a configuration, by its
 * address, TCP port, ID, firmware, MAC and an optional display name. The address-only constructor
 * assumes port 10001, and the parameterless one leaves every property at its default.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;

namespace Lansavik.Communication.Ports
{
    [Serializable]
    public class XPortDevice
    {
        public XPortDevice() { }

        public XPortDevice(IPAddress ipAddress)
        {
            this.IPAddress = ipAddress;
            this.Port = 10001;
        }

        public XPortDevice(IPEndPoint ipEndPoint)
        {
            this.IPAddress = ipEndPoint.Address;
            this.Port = ipEndPoint.Port;
        }

        public String Name { get; set; }

        public Int32 Port { get; set; }

        public String ID { get; set; }

        public Version Firmware { get; set; }

        public IPAddress IPAddress { get; set; }

        // PhysicalAddress is not serializable; the MAC is shown only, so it is not kept.
        [field: NonSerialized]
        public PhysicalAddress MacAddress { get; set; }

        public override string ToString()
        {
            // Name takes precedence when set. Otherwise the result is the address, followed by " -
            // " and the MAC when one is known, for example after detection.
            if (String.IsNullOrEmpty(this.Name))
                return MacAddress == null ? IPAddress.ToString() : IPAddress.ToString() + " - " + MacAddress.ToString();
            else
                return Name;
        }
    }
}
