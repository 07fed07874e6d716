// STAND-IN, NOT THE REAL DEVICE: plays one FPI signal conditioner module (FPI-HS, or FPI-HR with
// hr) behind an XPort device server, on 127.0.0.1 only, for tests and for running the program
// without hardware.
// - TCP (default 10001): the LansavikBinary frames
//   [address][LansavikCommand][payload length, 2 bytes big-endian][payload][CRC-16/Modbus, low byte first].
// - UDP 30718: the XPort discovery (F6), firmware (F4), configuration (F8) and configuration write (FA).
// - Application packets (FpiModuleCommands.cs): an FPI-HS module with its channel settings,
//   monitoring and acquisition; the test hooks are there too. Images (FpiModuleImages.cs).
// - FPI-HR after GotoBios: the BIOS text mode, raw text outside frames, until [RS].
// Tests can run it in-process: new FpiModuleServer(serial, model, 0).Start(), then connect to Port.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Lansavik.Communication;

namespace FpiModule
{
    public partial class FpiModuleServer : IDisposable
    {
        public const int XPortUdpPort = 30718;
        public const byte FactoryAddress = 255;
        public const string XPortFirmware = "6.7.0.0"; // the reader parses exactly 7 ASCII characters

        const int MaxPayload = 4096;
        const int FrameSilenceMs = 200; // an incomplete frame is dropped after this much silence

        // LansavikCommand (008): the network-layer command of a frame.
        enum NetCommand : byte { Application = 0, GetSerialNumber = 1, SetAddress = 2, SetTokenRing = 3, ResetAddress = 5 }

        readonly int requestedPort;
        TcpListener listener;
        UdpClient udp;
        Thread tcpThread, udpThread;
        volatile bool running;
        volatile byte[] xportConfig;
        readonly bool hr;
        volatile bool biosText;

        public FpiModuleServer(string serialNumber, string marketingModel, int port, int channelCount = 2, bool hr = false)
        {
            this.hr = hr;
            SerialNumber = serialNumber;
            MarketingModel = marketingModel;
            requestedPort = port;
            channels = new ChannelState[channelCount];
            for (int i = 0; i < channelCount; i++)
                channels[i] = new ChannelState(i + 1);
        }

        public string SerialNumber { get; }
        public string MarketingModel { get; }
        /// <summary>The TCP port really bound (valid after Start).</summary>
        public int Port { get; private set; }
        /// <summary>UDP port of the XPort emulation; set before Start, 0 = none.</summary>
        public int UdpPort { get; set; } = XPortUdpPort;
        /// <summary>False when the UDP port could not be bound (TCP still works).</summary>
        public bool UdpListening { get; private set; }
        /// <summary>Current module address (255 = factory).</summary>
        public byte Address { get; private set; } = FactoryAddress;

        public void Start()
        {
            if (running)
                return;
            listener = new TcpListener(IPAddress.Loopback, requestedPort);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            xportConfig = NewXPortConfig(Port);
            running = true;
            tcpThread = StartThread(AcceptLoop, "FpiModule TCP");
            if (UdpPort > 0)
            {
                // Exclusive, or Mono on Linux lets a second instance bind the same port silently.
                var socket = new UdpClient(AddressFamily.InterNetwork) { ExclusiveAddressUse = true };
                try
                {
                    socket.Client.Bind(new IPEndPoint(IPAddress.Loopback, UdpPort));
                    udp = socket;
                    UdpListening = true;
                    udpThread = StartThread(UdpLoop, "FpiModule UDP");
                }
                catch (SocketException e)
                {
                    socket.Close();
                    Console.Error.WriteLine("FpiModule: UDP {0} not available ({1}); TCP only.", UdpPort, e.Message);
                }
            }
        }

        public void Stop()
        {
            if (!running)
                return;
            running = false;
            listener.Stop();
            if (udp != null)
                udp.Close();
            udp = null;
            UdpListening = false;
            foreach (Thread t in new[] { tcpThread, udpThread })
                if (t != null)
                    t.Join(2000);
        }

        public void Dispose()
        {
            Stop();
        }

        static Thread StartThread(ThreadStart body, string name)
        {
            var t = new Thread(body) { IsBackground = true, Name = name };
            t.Start();
            return t;
        }

        #region TCP: frames

        void AcceptLoop()
        {
            while (running)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { if (running) Thread.Sleep(50); continue; }
                using (client)
                {
                    try { Serve(client.Client); }
                    catch (Exception e) when (running && (e is SocketException || e is ObjectDisposedException)) { }
                }
            }
        }

        // One client at a time; returns when it disconnects or the server stops.
        void Serve(Socket socket)
        {
            var received = new List<byte>();
            var chunk = new byte[4096];
            while (running)
            {
                if (!socket.Poll(FrameSilenceMs * 1000, SelectMode.SelectRead))
                {
                    received.Clear();
                    continue;
                }
                int n = socket.Receive(chunk);
                if (n == 0)
                    return;
                for (int i = 0; i < n; i++)
                    received.Add(chunk[i]);
                byte[] frame;
                while (!biosText && (frame = TakeFrame(received)) != null)
                {
                    byte[] reply = HandleFrame(frame);
                    if (reply != null)
                        socket.Send(reply);
                }
                string text = biosText ? HandleBiosText(received) : null;
                if (text != null)
                    socket.Send(Encoding.ASCII.GetBytes(text));
            }
        }

        // The FPI-HR BIOS text mode, as FpiHrRawController talks it: [BV] gives the version
        // (major.document.minor.build), [ZZ<section>] asks for C, which erases; the HEX lines that
        // follow are taken without reply; [RS] reboots into the frames.
        string HandleBiosText(List<byte> received)
        {
            string text = Encoding.ASCII.GetString(received.ToArray());
            received.Clear();
            if (text.Contains("[BV]"))
                return "1.4711.2.0\r\nDone\r\n";
            if (text.Contains("[ZZ"))
                return "Erase the section? Press C to continue\r\n";
            if (text == "C")
                return "Erasing... Done\r\nWaiting for HEX\r\n";
            if (text.Contains("[RS]"))
                biosText = false;
            return null;
        }

        // Removes the first complete frame from the buffer. A bad CRC or an impossible length
        // drops everything received so far (no reply).
        static byte[] TakeFrame(List<byte> received)
        {
            if (received.Count < 6)
                return null;
            int length = (received[2] << 8) | received[3];
            if (length > MaxPayload)
            {
                received.Clear();
                return null;
            }
            if (received.Count < length + 6)
                return null;
            byte[] frame = received.GetRange(0, length + 6).ToArray();
            received.RemoveRange(0, frame.Length);
            ushort crc = Crc16Modbus(frame, 0, frame.Length - 2);
            if (frame[frame.Length - 2] != (byte)crc || frame[frame.Length - 1] != (byte)(crc >> 8))
            {
                received.Clear();
                return null;
            }
            return frame;
        }

        byte[] HandleFrame(byte[] frame)
        {
            if (frame[0] != Address && frame[0] != FactoryAddress)
                return null;
            var payload = new byte[frame.Length - 6];
            Array.Copy(frame, 4, payload, 0, payload.Length);
            byte[] reply;
            switch ((NetCommand)frame[1])
            {
                case NetCommand.GetSerialNumber:
                    var o = new OutputBuffer();
                    o.AddValue(SerialNumber);
                    o.AddValue(MarketingModel);
                    reply = ToArray(o);
                    break;
                case NetCommand.SetAddress:
                    try
                    {
                        var i = new InputBuffer(payload);
                        if (i.GetString() != SerialNumber)
                            return null;
                        Address = i.GetByte();
                    }
                    catch (Exception) { return null; }
                    reply = new byte[0];
                    break;
                case NetCommand.ResetAddress:
                    Address = FactoryAddress;
                    reply = new byte[0];
                    break;
                case NetCommand.SetTokenRing: // not modelled: acknowledged
                    reply = new byte[0];
                    break;
                case NetCommand.Application:
                    reply = HandleApplication(payload);
                    break;
                default:
                    return null;
            }
            return reply == null ? null : BuildFrame(Address, frame[1], reply);
        }

        /// <summary>[address][command][length BE][payload][CRC-16/Modbus, low byte first].</summary>
        public static byte[] BuildFrame(byte address, byte command, byte[] payload)
        {
            var frame = new byte[payload.Length + 6];
            frame[0] = address;
            frame[1] = command;
            frame[2] = (byte)(payload.Length >> 8);
            frame[3] = (byte)payload.Length;
            Array.Copy(payload, 0, frame, 4, payload.Length);
            ushort crc = Crc16Modbus(frame, 0, frame.Length - 2);
            frame[frame.Length - 2] = (byte)crc;
            frame[frame.Length - 1] = (byte)(crc >> 8);
            return frame;
        }

        public static ushort Crc16Modbus(byte[] data, int offset, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        static byte[] ToArray(OutputBuffer o)
        {
            var bytes = new byte[o.GetSize()];
            Array.Copy(o.GetBuffer(), bytes, bytes.Length);
            return bytes;
        }

        #endregion

        #region UDP: XPort device server

        void UdpLoop()
        {
            UdpClient socket = udp;
            while (running)
            {
                try
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] reply = HandleXPort(socket.Receive(ref from));
                    if (reply != null)
                        socket.Send(reply, reply.Length, from);
                }
                catch (Exception) { if (!running) return; } // e.g. ICMP port unreachable of a previous send
            }
        }

        byte[] HandleXPort(byte[] q)
        {
            if (q.Length < 4 || q[0] != 0 || q[1] != 0 || q[2] != 0)
                return null;
            byte[] r;
            switch (q[3])
            {
                case 0xF6: // discovery: ID "X5" at 8-9, MAC at 24-29
                    r = XPortReply(30, 0xF7);
                    Encoding.ASCII.GetBytes("X5").CopyTo(r, 8);
                    new byte[] { 0x00, 0x20, 0x4A, 0x00, 0x00, 0x01 }.CopyTo(r, 24);
                    return r;
                case 0xF4: // firmware: ASCII version at 16-22
                    r = XPortReply(30, 0xF5);
                    Encoding.ASCII.GetBytes(XPortFirmware).CopyTo(r, 16);
                    return r;
                case 0xF8: // configuration record
                    return (byte[])xportConfig.Clone();
                case 0xFA: // configuration write: kept as the record
                    if (q.Length > 123)
                    {
                        r = (byte[])q.Clone();
                        r[3] = 0xF9;
                        xportConfig = r;
                    }
                    return XPortReply(4, 0xFB);
                default:
                    return null;
            }
        }

        static byte[] XPortReply(int length, byte code)
        {
            var r = new byte[length];
            r[3] = code;
            return r;
        }

        // Bytes 20-22 = 4F 0C 00 (hex mode), 24-25 = TCP port, little-endian.
        static byte[] NewXPortConfig(int tcpPort)
        {
            byte[] r = XPortReply(128, 0xF9);
            r[20] = 0x4F;
            r[21] = 0x0C;
            r[22] = 0x00;
            r[24] = (byte)tcpPort;
            r[25] = (byte)(tcpPort >> 8);
            return r;
        }

        #endregion
    }

    static class Program
    {
        const string Usage = "usage: FpiModule.exe [--serial FS000001] [--model FPI-HS] [--port 10001] [--hr]   (port 0 = any free port; --hr: an FPI-HR module)";

        static int Main(string[] args)
        {
            string serial = "FS000001", model = null;
            int port = 10001;
            bool hr = false;
            for (int i = 0; i < args.Length; i += 2)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                if (args[i] == "--hr")
                {
                    hr = true;
                    i--;
                }
                else if (value != null && args[i] == "--serial")
                    serial = value;
                else if (value != null && args[i] == "--model")
                    model = value;
                else if (value == null || args[i] != "--port" || !int.TryParse(value, out port) || port < 0 || port > 65535)
                {
                    Console.Error.WriteLine(Usage);
                    return 2;
                }
            }

            model = model ?? (hr ? "FPI-HR" : "FPI-HS");
            using (var server = new FpiModuleServer(serial, model, port, hr: hr))
            {
                try { server.Start(); }
                catch (SocketException e)
                {
                    Console.Error.WriteLine("FpiModule: cannot listen on TCP {0}: {1}", port, e.Message);
                    return 1;
                }
                Console.WriteLine("FpiModule {0} ({1}) listening on 127.0.0.1 TCP {2}, UDP {3}", serial, model, server.Port,
                    server.UdpListening ? server.UdpPort.ToString() : "none");

                // Enter or Ctrl-C stops it; with stdin at end of file (/dev/null) it runs until killed.
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                var input = new Thread(() => { if (Console.In.ReadLine() != null) stop.Set(); }) { IsBackground = true };
                input.Start();
                stop.WaitOne();
            }
            return 0;
        }
    }
}
