/*
 * Wraps a TCP connection to an XPort device as a physical port. Open connects to the configured
 * address with a timeout and turns on keep-alive, and Send, Receive, ReceivedBytes and Clear act
 * directly on that connection. Before any connection exists, the constructors put the device into
 * Normal mode over UDP, using the discovery port and packets held in XPortDetection. Changing
 * CommunicationMode closes the connection, rewrites the device configuration the same way and then
 * reopens it. A background polling loop can watch the connection and raise the data-received
 * notification once incoming bytes stop growing.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Lansavik.Communication.Ports.Socket.Properties;

namespace Lansavik.Communication.Ports
{
    public class SocketTCP : PhysicalPortBase
    {
        /// <summary>
        /// Set only by StartPoolThread, and kept so that a later start can wait for the previous
        /// polling thread to end.
        /// </summary>
        private Thread pWorkerThread = null;
        /// <summary>
        /// Open replaces this with a fresh TcpClient each time, so the instance made in the
        /// constructors only stands in until the first Open. IsOpen, Send, Receive and the polling
        /// loop all read whichever client is current.
        /// </summary>
        private TcpClient pTcpClient = null;

        public SocketTCP(SocketTCPConfiguration configuration)
            : base(configuration)
        {
            pTcpClient = new TcpClient();

            // The UDP round trip to the device runs here, before any TCP connection. It can block
            // for up to AutoDiscoveryTimeout per receive, plus 5 seconds if the device had to be
            // rewritten. The success flag it returns is ignored, so a device that does not answer
            // still yields an instance.
            SetCommunicationMode(eCommunicationMode.Normal);
        }

        public SocketTCP(PhysicalPortConfigurationBase configuration)
            : base(configuration)
        {
            // Only the runtime type is checked here; the casts in Open and SetCommunicationMode
            // rely on it.
            if (!(configuration is SocketTCPConfiguration))
                throw new ArgumentException("configuration");

            pTcpClient = new TcpClient();

            SetCommunicationMode(eCommunicationMode.Normal);
        }

        #region Public methods

        public override bool IsOpen
        {
            get
            {
                // Connected reflects the outcome of the last socket operation rather than a live
                // probe.
                return pTcpClient != null && pTcpClient.Connected;
            }
        }

        public override void Open()
        {
            SocketTCPConfiguration socketConfig = (SocketTCPConfiguration)base.Configuration;
            pTcpClient = new TcpClient();
            // BeginConnect followed by a wait on its handle gives the connect a timeout, in
            // milliseconds, taken from ConnectTimeout.
            IAsyncResult asyncResult = pTcpClient.BeginConnect(socketConfig.Address, socketConfig.Port, null, null);
            bool success = asyncResult.AsyncWaitHandle.WaitOne(base.Configuration.ConnectTimeout, true);
            // Both checks are needed because the wait also completes when the attempt ends in an
            // error, and in that case Connected is false.
            if (!success || !pTcpClient.Connected)
            {
                // Closing the unconnected client before throwing leaves IsOpen false; the message
                // names the configured endpoint.
                pTcpClient.Close();
                throw new Exception(String.Format("Failed to connect to {0}", socketConfig.IPEndPoint.ToString()));
            }
            pTcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
        }

        public override void Close()
        {
            // The closed client is left in place rather than set to null; the next Open builds a
            // new one.
            if (pTcpClient != null)
                pTcpClient.Close();
        }

        public override void Send(byte[] message, int offset, int count)
        {
            // Needs a successful Open first, because GetStream throws on a client that is not
            // connected.
            NetworkStream networkStream = pTcpClient.GetStream();
            networkStream.Write(message, offset, count);
        }
        
        public override int Receive(byte[] buffer, int offset, int count)
        {
            // Blocks until data arrives and returns how many bytes were copied, at most count; 0
            // means the peer closed the connection.
            return pTcpClient.Client.Receive(buffer, offset, count, SocketFlags.None);
        }

        public override int ReceivedBytes
        {
            // Counts bytes already received by the socket but not yet read, so it can size a
            // Receive that will not block.
            get { return pTcpClient.Available; }
        }

        public override void Clear()
        {
            // Discards whatever is buffered at this moment in a single read; bytes that arrive
            // after Available is read stay queued.
            if (pTcpClient.Available > 0)
                pTcpClient.Client.Receive(new byte[pTcpClient.Available]);
        }

        public override eCommunicationMode CommunicationMode
        {
            get
            {
                return base.CommunicationMode;
            }
            set
            {
                // Setting the current mode again does nothing and leaves the connection untouched.
                if (base.CommunicationMode == value)
                    return;

                // Only Normal (the XPort in hex mode) is accepted here; any other value throws before the connection is
                // touched.
                if (value != eCommunicationMode.Normal)
                    throw new Exception("Can not change communication mode");

                // The device is reconfigured over UDP only while the TCP connection is closed. The
                // new mode is recorded only after a successful reopen, so a failure leaves the
                // port closed and the recorded mode unchanged.
                Close();
                if (SetCommunicationMode(value))
                {
                    Open();
                    base.CommunicationMode = value;
                }
                else
                    throw new Exception("Can not change communication mode");
            }
        }
        #endregion

        #region Private methods
        
        /// <summary>
        /// Reads the device configuration over UDP, adjusts it for the requested mode and writes it
        /// back only if it differs. Returns true when the device already matched or acknowledged
        /// the change.
        /// </summary>
        private bool SetCommunicationMode(eCommunicationMode commMode)
        {
            bool modeSet = false;
            bool hasChanges = false;
            UdpClient udpClient = new UdpClient();
            udpClient.EnableBroadcast = true;
            // Each Receive below waits at most this many milliseconds. A timeout throws, the catch
            // swallows it, and the method returns false.
            udpClient.Client.ReceiveTimeout = XPortDetection.AutoDiscoveryTimeout;
            IPEndPoint remoteEP = new IPEndPoint(IPAddress.Any, XPortDetection.AutoDiscoveryPort);

            try
            {
                udpClient.Send(XPortDetection.Configuration_Packet, XPortDetection.Configuration_Packet.Length, new IPEndPoint(((SocketTCPConfiguration)base.Configuration).Address, XPortDetection.AutoDiscoveryPort));
                var Configuration_Packet_Response = udpClient.Receive(ref remoteEP);
                // The reply must be at least 124 bytes long with 0xF9 in byte 3; anything else
                // leaves modeSet false.
                if (Configuration_Packet_Response.Length > 123 && Configuration_Packet_Response[3] == 0xF9)
                {
                    // The received block is reused as the outgoing write request, with byte 3
                    // changed to 0xFA and bytes 20 to 22 set for the mode.
                    Configuration_Packet_Response[3] = 0xFA;

                    // Bios gets one fixed triple, and every other mode, Normal included, gets the
                    // default triple. hasChanges records whether any of the three bytes differed
                    // beforehand.
                    switch (commMode)
                    {
                        case eCommunicationMode.Bios:
                            if (Configuration_Packet_Response[20] != 0x5f || Configuration_Packet_Response[21] != 0x08 || Configuration_Packet_Response[22] != 0x01)
                                hasChanges = true;
                            Configuration_Packet_Response[20] = 0x5f;
                            Configuration_Packet_Response[21] = 0x08;
                            Configuration_Packet_Response[22] = 0x01;
                            break;

                        default:
                            if (Configuration_Packet_Response[20] != 0x4f || Configuration_Packet_Response[21] != 0x0c || Configuration_Packet_Response[22] != 0x00)
                                hasChanges = true;
                            Configuration_Packet_Response[20] = 0x4f;
                            Configuration_Packet_Response[21] = 0x0c;
                            Configuration_Packet_Response[22] = 0x00;
                            break;
                    }

                    // When nothing differed, no write is sent and the mode counts as already set.
                    if (hasChanges)
                    {
                        udpClient.Send(Configuration_Packet_Response, Configuration_Packet_Response.Length, new IPEndPoint(((SocketTCPConfiguration)base.Configuration).Address, XPortDetection.AutoDiscoveryPort));

                        Configuration_Packet_Response = udpClient.Receive(ref remoteEP);
                        // Success needs a reply with 0xFB in byte 3. The 5-second sleep that
                        // follows gives the device time before the caller reopens TCP.
                        if (Configuration_Packet_Response.Length > 3 && Configuration_Packet_Response[3] == 0xFB)
                        {
                            Thread.Sleep(5000);
                            modeSet = true;
                        }
                    }
                    else
                        modeSet = true;
                }
            }
            catch { }
            // Reached on every path, since the catch swallows all exceptions.
            udpClient.Close();

            return modeSet;
        }

        #endregion

        #region Pool
        
        /// <summary>
        /// Join waits for the previous polling loop, which ends only once the client is no longer
        /// connected, so a call made while connected blocks here.
        /// </summary>
        private void StartPoolThread()
        {
            if (pWorkerThread != null)
                pWorkerThread.Join();

            pWorkerThread = new Thread(new ThreadStart(PoolTCP));
            pWorkerThread.Name = "Socket TCP pooling";
            pWorkerThread.IsBackground = true;
            pWorkerThread.Start();
        }

        /// <summary>
        /// Polls every 25 ms. When bytes are pending, it spins until Available stops changing
        /// between two reads, so a message that arrives in pieces triggers one notification after
        /// it settles.
        /// </summary>
        private void PoolTCP()
        {
            int lastReceivedBytesCount = 0;

            do
            {
                try
                {
                    // Example: with 10 bytes pending and the counter at 0, the first pass records
                    // 10 and yields. If Available is still 10 the spin stops; if it has grown to
                    // 16, the spin runs once more.
                    if (pTcpClient.Available > 0)
                        while (lastReceivedBytesCount != pTcpClient.Available)
                        {
                            lastReceivedBytesCount = pTcpClient.Available;
                            Thread.Sleep(0);
                        }

                    // The notification carries null arguments. Exceptions from the handler or from
                    // the client are swallowed and polling continues.
                    if (pTcpClient.Available > 0)
                        base.OnDataReceived(null, null);
                }
                catch { }

                // The condition is tested after the body, so one poll runs even without a
                // connection. The thread ends once Connected turns false or the client is null.
                Thread.Sleep(25);
            } while (pTcpClient != null && pTcpClient.Connected);
        }

        #endregion
    }
}
