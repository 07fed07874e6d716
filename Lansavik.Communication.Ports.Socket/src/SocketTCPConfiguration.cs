/*
 * Holds the endpoint of an XPort TCP port together with an XPortDevice describing it, and passes
 * "address:port" to the base configuration as the name. Every constructor fills both the endpoint
 * and the device, either from each other or from the arguments, and Clone rebuilds a configuration
 * from the device. The reading and connect timeouts are not stored per instance; they are read
 * from and written to the application settings, so a change made through any instance is seen by
 * all of them. Serialization writes the endpoint and device under fixed keys that the protected
 * constructor reads back.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Net;

namespace Lansavik.Communication.Ports
{
    using Properties = Lansavik.Communication.Ports.Socket.Properties;

    [Serializable, PortType(typeof(SocketTCP))]
    public class SocketTCPConfiguration : PhysicalPortConfigurationBase, ISerializable
    {
        /// <summary>
        /// Written under "schema2" next to the base class data.
        /// </summary>
        public const int Schema = 1;
        private IPEndPoint pIpEndPoint;
        private XPortDevice pXPortDevice;

        public SocketTCPConfiguration()
            : base("127.0.0.1:10001")
        {
            // The default endpoint is the loopback address on port 10001, matching the name passed
            // to the base.
            this.pIpEndPoint = new IPEndPoint(IPAddress.Parse("127.0.0.1"), 10001);
            this.pXPortDevice = new XPortDevice(this.pIpEndPoint);
        }

        public SocketTCPConfiguration(String name)
            : base(name)
        {
            // Throws unless the name has the "address:port" form; the device is then built from
            // the parsed endpoint.
            if (!IPEndPointTryParse(name, out pIpEndPoint))
                throw new ArgumentException("name");
            this.pXPortDevice = new XPortDevice(this.pIpEndPoint);
        }

        public SocketTCPConfiguration(IPAddress address)
            : base(address.ToString() + ":10001")
        {
            // Port 10001 is assumed, as in XPortDevice's address-only constructor.
            pIpEndPoint = new IPEndPoint(address, 10001);
            this.pXPortDevice = new XPortDevice(this.pIpEndPoint);
        }

        public SocketTCPConfiguration(IPAddress address, Int32 port)
            : base(address.ToString() + ":" + port.ToString())
        {
            this.pIpEndPoint = new IPEndPoint(address, port);
            this.pXPortDevice = new XPortDevice(this.pIpEndPoint);
        }

        public SocketTCPConfiguration(IPEndPoint ipEndPoint)
            : base(ipEndPoint.Address.ToString() + ":" + ipEndPoint.Port.ToString())
        {
            // A new endpoint is built from the argument's parts, so later changes to the caller's
            // object do not reach this configuration.
            this.pIpEndPoint = new IPEndPoint(ipEndPoint.Address, ipEndPoint.Port);
            this.pXPortDevice = new XPortDevice(pIpEndPoint);
        }

        public SocketTCPConfiguration(XPortDevice xPortDevice)
            : base(xPortDevice.IPAddress.ToString() + ":" + xPortDevice.Port.ToString())
        {
            // The device is kept by reference, while the endpoint copies its address and port as
            // they are now; later edits to the device do not update the endpoint.
            this.pXPortDevice = xPortDevice;
            this.pIpEndPoint = new IPEndPoint(xPortDevice.IPAddress, xPortDevice.Port);
        }

        public XPortDevice XPortDevice
        {
            get { return this.pXPortDevice; }
        }

        public IPEndPoint IPEndPoint
        {
            get { return pIpEndPoint; }
        }

        public IPAddress Address
        {
            get { return pIpEndPoint.Address; }
        }

        public int Port
        {
            get { return pIpEndPoint.Port; }
        }

        public override object Clone()
        {
            // The clone takes its endpoint from the device's address and port rather than from
            // pIpEndPoint, and it shares the same XPortDevice instance.
            return new SocketTCPConfiguration(this.XPortDevice);
        }

        public override void SetDefaultTimeout()
        {
            try
            {
                // Reset restores every setting in this settings class to its default, not only the
                // two timeouts, and Save persists the result; any failure is ignored.
                Properties.Settings.Default.Reset();
                Properties.Settings.Default.Save();
            }
            catch { }
        }

        public override int ReadingTimeout
        {
            get
            {
                return Properties.Settings.Default.SocketPortReadingTimeout;
            }
            set
            {
                try
                {
                    // Saved at once. If Save fails the error is ignored, and the in-memory value
                    // stays changed.
                    Properties.Settings.Default.SocketPortReadingTimeout = value;
                    Properties.Settings.Default.Save();
                }
                catch { }
            }
        }

        public override int ConnectTimeout
        {
            get
            {
                // Open passes this value to WaitOne, so it is in milliseconds.
                return Properties.Settings.Default.SocketPortConnectTimeout;
            }
            set
            {
                try
                {
                    Properties.Settings.Default.SocketPortConnectTimeout = value;
                    Properties.Settings.Default.Save();
                }
                catch { }
            }
        }

        #region Serialization

        protected SocketTCPConfiguration(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int schema2 = info.GetInt32("schema2");

            // These keys must match those written in GetObjectData. The device's MAC address is
            // not restored because it is not serialized.
            pIpEndPoint = (IPEndPoint)info.GetValue("ipEndPoint", typeof(IPEndPoint));
            pXPortDevice = (XPortDevice)info.GetValue("xPortDevice", typeof(XPortDevice));
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("schema2", Schema);

            info.AddValue("ipEndPoint", pIpEndPoint);
            info.AddValue("xPortDevice", pXPortDevice);
        }

        public static bool IPEndPointTryParse(string value, out IPEndPoint endPoint)
        {
            endPoint = null;
            try
            {
                if (value.Contains(':') && IPAddress.TryParse(value.Substring(0, value.IndexOf(':')), out IPAddress ip) && int.TryParse(value.Substring(value.IndexOf(':') + 1, (value.Length - (value.IndexOf(':'))) - 1), out int port))
                {
                    endPoint = new IPEndPoint(ip, port);
                    return true;
                }
            }
            catch { }
            return false;
        }
        #endregion
    }
}
