/*
 * Finds XPort devices on the local network over UDP on a shared discovery port and caches them in
 * a static list. A discovery packet is broadcast to the address in the application settings, and
 * replies are collected until a receive times out. Each device is then queried in turn for its
 * firmware and its configuration, and its TCP port is read from the configuration. SocketTCP also
 * uses the packet constants and the timeout here to read and rewrite a device's configuration, so
 * changing them affects both.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Text;
using System.Net.NetworkInformation;
using System.Threading;
using System.Linq;

namespace Lansavik.Communication.Ports
{
    public abstract class XPortDetection
    {
        /// <summary>
        /// These are public and mutable, and the same fields govern the configuration exchange in
        /// SocketTCP.
        /// </summary>
        public static int AutoDiscoveryPort = 30718;
        public static int AutoDiscoveryTimeout = 1000;
        public static byte[] Discovery_Packet = new byte[] { 0x00, 0x00, 0x00, 0xf6 };
        public static byte[] Firmware_Packet = new byte[] { 0x00, 0x00, 0x00, 0xf4 };
        public static byte[] Configuration_Packet = new byte[] { 0x00, 0x00, 0x00, 0xf8 };

        /// <summary>
        /// Null until the first detection; each detection builds a new list and assigns it at the
        /// end.
        /// </summary>
        private static List<XPortDevice> pXPortDeviceList;

        public static void DetectXPortDevices()
        {
            List<XPortDevice> deviceList = new List<XPortDevice>();

            using (UdpClient comm = new UdpClient())
            {
                comm.EnableBroadcast = true;
                comm.Client.ReceiveTimeout = AutoDiscoveryTimeout;
                IPEndPoint broadcastEP = new IPEndPoint(IPAddress.Parse(Socket.Properties.Settings.Default.XPortBroadcastAddress), AutoDiscoveryPort);
                IPEndPoint remoteEP = new IPEndPoint(IPAddress.Any, AutoDiscoveryPort);
                byte[] DiscoveryTransmitResponse;
                XPortDevice device;
                try
                {
                    comm.Send(Discovery_Packet, Discovery_Packet.Length, broadcastEP);

                    // This loop has no exit of its own. It ends when Receive throws a
                    // SocketException after AutoDiscoveryTimeout ms with no datagram, which the
                    // catch below handles.
                    while (true)
                    {
                        DiscoveryTransmitResponse = comm.Receive(ref remoteEP);
                        if (DiscoveryTransmitResponse.Length > 3)
                        {
                            // Devices are matched by the text of the sender's address, so repeated
                            // replies from one device update a single entry.
                            device = deviceList.Where(x => x.IPAddress.ToString() == remoteEP.Address.ToString()).FirstOrDefault();
                            if (device == null)
                            {
                                device = new XPortDevice(remoteEP.Address);
                                deviceList.Add(device);
                            }
                            // Only a reply with 0xF7 in byte 3 and at least 30 bytes sets the ID
                            // (2 ASCII characters at byte 8) and the MAC (bytes 24 to 29). Devices
                            // whose ID is not "X5" are then dropped. Senders of other replies stay
                            // in the list with only their address and the default port 10001.
                            if (DiscoveryTransmitResponse[3] == 0xF7)
                            {
                                if (DiscoveryTransmitResponse.Length > 29)
                                {
                                    device.ID = Encoding.ASCII.GetString(DiscoveryTransmitResponse, 8, 2);

                                    byte[] macBytes = new byte[6];
                                    Buffer.BlockCopy(DiscoveryTransmitResponse, 24, macBytes, 0, 6);
                                    device.MacAddress = new PhysicalAddress(macBytes);

                                    if (device.ID != "X5")
                                        deviceList.Remove(device);
                                }
                            }
                        }
                        Thread.Sleep(10);
                    }
                }
                catch (SocketException) { }

                if (deviceList.Count > 0)
                {
                    foreach (XPortDevice x in deviceList)
                    {
                        // A timeout or socket error for one device abandons only that device's
                        // remaining queries, and the loop moves on.
                        try
                        {
                            // Replies are matched by the address they came from rather than
                            // assumed to come from x. A reply from an address not in the list
                            // skips the rest of that device's queries.
                            comm.Send(Firmware_Packet, Firmware_Packet.Length, new IPEndPoint(x.IPAddress, AutoDiscoveryPort));
                            byte[] FirmwareReply = comm.Receive(ref remoteEP);
                            // The firmware version is read from 7 ASCII characters starting at
                            // byte 16, in a reply of at least 24 bytes with 0xF5 in byte 3.
                            if (FirmwareReply.Length > 23)
                            {
                                device = deviceList.Where(d => d.IPAddress.ToString() == remoteEP.Address.ToString()).FirstOrDefault();
                                if (device == null)
                                    continue;
                                if (FirmwareReply[3] == 0xF5)
                                    device.Firmware = new Version(Encoding.ASCII.GetString(FirmwareReply, 16, 7));
                            }

                            comm.Send(Configuration_Packet, Configuration_Packet.Length, new IPEndPoint(x.IPAddress, AutoDiscoveryPort));
                            byte[] Configuration_Packet_Response = comm.Receive(ref remoteEP);
                            if (Configuration_Packet_Response.Length > 123)
                            {
                                device = deviceList.Where(d => d.IPAddress.ToString() == remoteEP.Address.ToString()).FirstOrDefault();
                                if (device == null)
                                    continue;
                                // The port is little-endian in bytes 24 and 25; for example, bytes
                                // 0x11 and 0x27 give 0x27 * 256 + 0x11 = 10001.
                                if (Configuration_Packet_Response[3] == 0xF9)
                                    device.Port = Configuration_Packet_Response[25] * 256 + Configuration_Packet_Response[24];
                            }
                        }
                        catch (SocketException) { }
                    }
                }
            }

            // Assigned even when empty, so XportDevicesList will not run detection again.
            pXPortDeviceList = deviceList;
        }

        public static List<XPortDevice> XportDevicesList
        {
            get
            {
                // Detection runs only on first access. Later reads return the cached list until
                // DetectXPortDevices is called again.
                if (pXPortDeviceList == null)
                    DetectXPortDevices();
                return pXPortDeviceList;
            }
        }
    }
}
