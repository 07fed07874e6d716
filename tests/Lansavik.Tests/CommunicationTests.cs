/*
 * Exercises each physical port type and the LansavikBinary protocol against an FpiModuleServer on
 * loopback, plus a scripted port for the protocol's error paths. xUnit builds a new class instance
 * per test, so each test starts its own server in the constructor and stops it in Dispose. The
 * TCP, USB and serial tests share AskSerialNumber, which sends one raw frame and reads the serial
 * number out of the reply. The protocol tests go through Enumerate and SendAndReceive instead.
 * ScriptedPort answers with whatever its Reply function makes of each sent frame, which lets
 * ProtocolErrorTests corrupt or withhold replies.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using FpiModule;
using Lansavik.Communication;
using Lansavik.Communication.Ports;
using Lansavik.Communication.Protocols;
using Lansavik.Hardware;
using Xunit;

namespace Lansavik.Tests
{
    public class CommunicationTests : IDisposable
    {
        private readonly FpiModuleServer module = new FpiModuleServer("FS000042", "FPI-HS", 0);

        /// <summary>
        /// A static constructor runs once before any instance is made, so the setting is in place
        /// before the first detection.
        /// </summary>
        static CommunicationTests()
        {
            // Discovery goes to this machine only.
            Lansavik.Communication.Ports.Socket.Properties.Settings.Default["XPortBroadcastAddress"] = "127.0.0.1";
        }

        public CommunicationTests()
        {
            module.Start();
        }

        public void Dispose()
        {
            module.Dispose();
        }

        private SocketTCP OpenTcp()
        {
            SocketTCP port = new SocketTCP(new SocketTCPConfiguration(IPAddress.Parse("127.0.0.1"), module.Port));
            port.Open();
            return port;
        }

        /// <summary>
        /// Sends a GetSerialNumber frame through the port and returns the reply frame's bytes.
        /// </summary>
        private static string AskSerialNumber(PhysicalPortBase port)
        {
            // The frame carries an empty payload and goes to address 255.
            byte[] frame = FpiModuleServer.BuildFrame(255, 1, new byte[0]);
            port.Send(frame, 0, frame.Length);
            byte[] reply = new byte[64];
            int read = 0;
            // Replies may arrive in pieces, so the loop keeps reading, capped by the space left in
            // the buffer, until 22 bytes are in or 3 seconds pass.
            for (Stopwatch watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < 3000 && read < 22; Thread.Sleep(10))
                if (port.ReceivedBytes > 0) read += port.Receive(reply, read, Math.Min(port.ReceivedBytes, reply.Length - read));
            // The eight ASCII characters at offsets 5 to 12 hold the serial number, here
            // "FS000042".
            return System.Text.Encoding.ASCII.GetString(reply, 5, 8);
        }

        [Fact]
        public void XPortDetectionFindsTheStandIn()
        {
            XPortDetection.DetectXPortDevices();
            // Single fails if the loopback device is missing or listed twice.
            XPortDevice device = XPortDetection.XportDevicesList.Single(d => d.IPAddress.ToString() == "127.0.0.1");
            Assert.Equal(module.Port, device.Port);
            Assert.Equal(new Version(FpiModuleServer.XPortFirmware), device.Firmware);

            // A 0xF7 reply too short to hold the MAC address at 24-29 keeps the device, without its ID.
            byte[] reply = new byte[26];
            reply[3] = 0xF7;
            // The server is stopped so that the only discovery answer is the hand-built one sent
            // from the thread below.
            module.Stop();
            using (UdpClient peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, XPortDetection.AutoDiscoveryPort)))
            {
                // The thread waits for the discovery request, then sends the short reply back to
                // whichever endpoint sent that request.
                new Thread(() => { IPEndPoint from = null; peer.Receive(ref from); peer.Send(reply, reply.Length, from); }).Start();
                XPortDetection.DetectXPortDevices();
            }
            // Single also shows that each detection rebuilds the list instead of adding to the
            // devices found before.
            Assert.Null(XPortDetection.XportDevicesList.Single().ID);
        }

        [Fact]
        public void TcpPortExchangesBytes()
        {
            SocketTCP port = OpenTcp();
            Assert.True(port.IsOpen);
            Assert.Equal("FS000042", AskSerialNumber(port));

            // Clear discards a reply already received.
            byte[] frame = FpiModuleServer.BuildFrame(255, 1, new byte[0]);
            port.Send(frame, 0, frame.Length);
            // Waits until the reply is buffered, so that Clear has something to discard.
            for (Stopwatch watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < 3000 && port.ReceivedBytes < 22; Thread.Sleep(10)) { }
            port.Clear();
            Assert.Equal(0, port.ReceivedBytes);
            port.Close();
        }

        [Fact]
        public void UsbPortListsTheStubDeviceAndExchangesBytes()
        {
            // Each entry pairs a serial number with a host:port, here the local server, and
            // FTDIUSBPort lists and opens it as a device.
            FTD2XX_NET.Properties.Settings.Default["Devices"] = "FT000001=127.0.0.1:" + module.Port;
            try
            {
                Assert.Equal(new[] { "FT000001" }, FTDIUSBPort.SerialNumbers);
                FTDIUSBPort port = new FTDIUSBPort(new FTDIUSBPortConfiguration("FT000001") { isUSB = true });
                port.Open();
                Assert.Equal("FS000042", AskSerialNumber(port));
                port.Close();
                // A port whose constructor failed (fields left null) is finalized without throwing;
                // the test host swallows a finalizer's exception, so the finalizer is called here.
                object refused = FormatterServices.GetUninitializedObject(typeof(FTDIUSBPort));
                typeof(FTDIUSBPort).GetMethod("Finalize", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(refused, null);
                // RTS with XON/XOFF asks for both flow controls.
                Assert.Equal(0x0500, new FTDIUSBPortConfiguration(new SerialPortConfiguration("COM3", 115200, System.IO.Ports.Parity.None, System.IO.Ports.StopBits.One, System.IO.Ports.Handshake.RequestToSendXOnXOff)).Handshake);
            }
            finally
            {
                // Cleared in finally, so later tests see no device even after a failed assertion.
                FTD2XX_NET.Properties.Settings.Default["Devices"] = "";
            }
        }

        [Fact]
        public void SerialPortOnAPtyExchangesBytes()
        {
            string tty = Path.Combine(Path.GetTempPath(), "ttyLansavik" + module.Port);
            // socat makes a pseudo-terminal linked at the temp path and relays it to the server's
            // TCP port, so SerialPort reaches the module through a tty.
            Process socat = Process.Start("socat", "pty,link=" + tty + ",raw,echo=0 tcp:127.0.0.1:" + module.Port);
            try
            {
                // The link appears asynchronously, so the loop waits up to 100 × 50 ms = 5 s for
                // it.
                for (int i = 0; i < 100 && !File.Exists(tty); i++) Thread.Sleep(50);
                SerialPort port = new SerialPort(new SerialPortConfiguration(tty, 115200));
                port.Open();
                Assert.Equal("FS000042", AskSerialNumber(port));
                port.Close();
            }
            finally
            {
                // socat keeps relaying until it is killed, so it is killed whether or not the test
                // passes.
                socat.Kill();
            }
        }

        [Fact]
        public void ProtocolEnumeratesTheModuleAndExchangesApplicationPackets()
        {
            LansavikBinary protocol = new LansavikBinary(new LansavikBinaryConfiguration(), OpenTcp());
            // GetAddress below resolves the serial number of the module found here.
            Module found = protocol.Enumerate().Single();
            Assert.Equal("FS000042", found.SerialNumber);
            Assert.Equal("FPI-HS", found.MarketingModel);

            // The reply begins with the request's first byte 7 and then 0x27, followed by the
            // firmware information.
            byte[] reply = protocol.SendAndReceive(protocol.GetAddress("FS000042"), new byte[] { 7, (byte)GenericModuleCommand.FirmwareInfoGet }, 2);
            Assert.Equal(new byte[] { 7, 0x27, 0, 0, 1, 1, 2, 0, 0, 0 }, reply);

            // Assigning addresses updates both the protocol's mapping and the server, which now
            // answers at address 1.
            protocol.SetModulesAddresses(new[] { "FS000042" });
            Assert.Equal(new LansavikBinaryAddress(1), protocol.GetAddress("FS000042"));
            Assert.Equal(1, module.Address);
            protocol.Port.Close();
        }

        [Fact]
        public void PortConfigurationsSurviveSerialization()
        {
            PhysicalPortConfigurationBase[] ports =
            {
                new SerialPortConfiguration("COM3", 115200),
                new SocketTCPConfiguration(IPAddress.Parse("127.0.0.1"), 10001),
                new FTDIUSBPortConfiguration("FT000001", 115200),
            };
            foreach (PhysicalPortConfigurationBase port in ports)
            {
                PortConfiguration configuration = new PortConfiguration(port, new LansavikBinaryConfiguration { NumberOfRetry = 5 });
                Assert.Equal(configuration, BinaryRoundTrip.Copy(configuration));
                // Equality covers the protocol settings too, since only NumberOfRetry differs
                // here.
                Assert.NotEqual(configuration, new PortConfiguration(port, new LansavikBinaryConfiguration()));
            }
        }
    }

    /// <summary>
    /// A port whose replies the test writes, counting the frames sent to it.
    /// </summary>
    internal class ScriptedPort : PhysicalPortBase
    {
        /// <summary>
        /// Maps each sent frame to the bytes Receive will hand out. The default returns nothing, so
        /// the protocol sees no reply.
        /// </summary>
        public Func<byte[], byte[]> Reply = frame => new byte[0];
        /// <summary>
        /// Counts Send calls, that is, the attempts the protocol makes.
        /// </summary>
        public int Sent;
        private readonly Queue<byte> input = new Queue<byte>();

        public ScriptedPort(int readingTimeout) : base(new Configuration { ReadingTimeout = readingTimeout }) { }

        public override bool IsOpen { get { return true; } }
        public override void Open() { }
        public override void Close() { }
        public override void Clear() { }
        public override int ReceivedBytes { get { return input.Count; } }

        public override void Send(byte[] message, int offset, int count)
        {
            Sent++;
            // Only the count bytes from offset reach Reply, and the whole reply is queued at once.
            foreach (byte b in Reply(message.Skip(offset).Take(count).ToArray())) input.Enqueue(b);
        }

        public override int Receive(byte[] buffer, int offset, int count)
        {
            int read = 0;
            // Returns fewer than count bytes, possibly 0, once the queue runs out.
            for (; read < count && input.Count > 0; read++) buffer[offset + read] = input.Dequeue();
            return read;
        }

        private class Configuration : PhysicalPortConfigurationBase
        {
            public Configuration() : base("scripted") { }
            public override void SetDefaultTimeout() { }
            public override object Clone() { return MemberwiseClone(); }
        }
    }

    public class ProtocolErrorTests
    {
        private static byte[] FirmwareReply(byte[] request)
        {
            // Echoes request bytes 4 and 5 at the head of a ten-byte payload, framed by the
            // server's own builder.
            return FpiModuleServer.BuildFrame(255, 0, new byte[] { request[4], request[5], 0, 0, 1, 1, 2, 0, 0, 0 });
        }

        [Fact]
        public void BadChecksumOrLengthIsRetriedThenFails()
        {
            // The first fault flips the last byte and the second lowers byte 3 by 2. The protocol
            // rejects both replies.
            Func<byte[], byte[]>[] faults =
            {
                request => { byte[] reply = FirmwareReply(request); reply[reply.Length - 1] ^= 0xFF; return reply; },
                request => { byte[] reply = FirmwareReply(request); reply[3] -= 2; return reply; },
            };
            foreach (Func<byte[], byte[]> fault in faults)
            {
                ScriptedPort port = new ScriptedPort(100) { Reply = fault };
                LansavikBinary protocol = new LansavikBinary(new LansavikBinaryConfiguration { NumberOfRetry = 2 }, port);
                ListException error = Assert.Throws<ListException>(() => protocol.SendAndReceive(new LansavikBinaryAddress(255), new byte[] { 1, 0x27 }, 2));
                // With NumberOfRetry 2, the request is sent twice and the ListException holds one
                // error per attempt.
                Assert.Equal(2, port.Sent);
                Assert.Equal(2, error.List.Length);
            }

            ScriptedPort good = new ScriptedPort(100) { Reply = FirmwareReply };
            // The unaltered reply passes on the first try and yields the ten payload bytes.
            Assert.Equal(10, new LansavikBinary(new LansavikBinaryConfiguration(), good).SendAndReceive(new LansavikBinaryAddress(255), new byte[] { 1, 0x27 }, 2).Length);
        }

        [Fact]
        public void NoReplyFailsAfterTheReadingTimeout()
        {
            ScriptedPort port = new ScriptedPort(200);
            LansavikBinary protocol = new LansavikBinary(new LansavikBinaryConfiguration { NumberOfRetry = 2 }, port);
            Stopwatch watch = Stopwatch.StartNew();
            ListException error = Assert.Throws<ListException>(() => protocol.SendAndReceive(new LansavikBinaryAddress(255), new byte[] { 1, 0x27 }, 2));
            // Two attempts of 200 ms each take at least 400 ms. The 3000 only bounds a stall.
            Assert.InRange(watch.ElapsedMilliseconds, 400, 3000);
            Assert.IsType<TimeoutException>(error.List[0].InnerException);
            // A port that never answers enumerates no modules.
            Assert.Empty(protocol.Enumerate());
        }
    }
}
