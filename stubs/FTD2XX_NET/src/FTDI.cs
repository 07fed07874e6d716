// Stand-in for the FTDI D2XX driver wrapper (FTD2XX_NET.dll), which no package registry serves.
// It holds only the members FTDIUSBPort calls. Its devices are the ones named in the Devices
// setting ("SERIAL=host:port;SERIAL2=host:port"): opening one connects a TcpClient to that
// endpoint, Write sends there, and Read returns what has arrived. With none named it lists none.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using FTD2XX_NET.Properties;

namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS { FT_OK, FT_INVALID_HANDLE, FT_DEVICE_NOT_FOUND, FT_DEVICE_NOT_OPENED, FT_IO_ERROR, FT_OTHER_ERROR }

        public class FT_DEVICE_INFO_NODE
        {
            /// <summary>
            /// Only the serial number is carried here; the FTD2XX_NET node also holds flags, type,
            /// ID, location and description.
            /// </summary>
            public string SerialNumber;
        }

        public class FT_EVENTS
        {
            public const uint FT_EVENT_RXCHAR = 1;
        }

        private TcpClient client;
        private string serial;
        private readonly List<byte> input = new List<byte>();
        private EventWaitHandle rxEvent;
        private uint readTimeout = 300;

        public bool IsOpen { get { return client != null; } }

        // Serial number and endpoint of each device named in the setting.
        private static string[][] Devices()
        {
            try
            {
                return Settings.Default.Devices.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(d => d.Trim().Split('=')).Where(d => d.Length == 2).ToArray();
            }
            catch { return new string[0][]; }
        }

        public FT_STATUS GetNumberOfDevices(ref uint devcount)
        {
            devcount = (uint)Devices().Length;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist)
        {
            string[][] devices = Devices();
            for (int i = 0; i < devicelist.Length && i < devices.Length; i++)
                devicelist[i] = new FT_DEVICE_INFO_NODE { SerialNumber = devices[i][0] };
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS OpenByIndex(uint index)
        {
            string[][] devices = Devices();
            return index < devices.Length ? Open(devices[index]) : FT_STATUS.FT_DEVICE_NOT_FOUND;
        }

        public FT_STATUS OpenBySerialNumber(string serialnumber)
        {
            string[] device = Devices().FirstOrDefault(d => d[0] == serialnumber);
            return device != null ? Open(device) : FT_STATUS.FT_DEVICE_NOT_FOUND;
        }

        private FT_STATUS Open(string[] device)
        {
            Close();
            try
            {
                int colon = device[1].LastIndexOf(':');
                TcpClient c = new TcpClient(device[1].Substring(0, colon), int.Parse(device[1].Substring(colon + 1)));
                client = c;
                serial = device[0];
                new Thread(() => ReadLoop(c)) { IsBackground = true, Name = "FTDI stand-in reader" }.Start();
                return FT_STATUS.FT_OK;
            }
            catch { return FT_STATUS.FT_DEVICE_NOT_OPENED; }
        }

        // Collects what arrives until the connection ends, and signals the event notification.
        private void ReadLoop(TcpClient c)
        {
            byte[] buffer = new byte[4096];
            try
            {
                int n;
                while ((n = c.GetStream().Read(buffer, 0, buffer.Length)) > 0)
                {
                    lock (input)
                    {
                        if (client != c) break;
                        input.AddRange(buffer.Take(n));
                        Monitor.PulseAll(input);
                    }
                    EventWaitHandle e = rxEvent;
                    if (e != null) e.Set();
                }
            }
            catch { }
        }

        public FT_STATUS Close()
        {
            if (client != null) client.Close();
            client = null;
            serial = null;
            lock (input) input.Clear();
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetCOMPort(ref string comportname)
        {
            // This always reports an empty name, while FTD2XX_NET gives the virtual COM port
            // assigned to the device, if any.
            comportname = "";
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS GetSerialNumber(out string serialnumber)
        {
            serialnumber = serial ?? "";
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS CyclePort()
        {
            return Close();
        }

        public FT_STATUS Write(byte[] dataBuffer, int numBytesToWrite, ref uint numBytesWritten)
        {
            numBytesWritten = 0;
            if (!IsOpen) return FT_STATUS.FT_INVALID_HANDLE;
            try { client.GetStream().Write(dataBuffer, 0, numBytesToWrite); }
            catch { return FT_STATUS.FT_IO_ERROR; }
            numBytesWritten = (uint)numBytesToWrite;
            return FT_STATUS.FT_OK;
        }

        // Waits up to the read timeout for numBytesToRead bytes, and returns what has arrived.
        public FT_STATUS Read(byte[] dataBuffer, uint numBytesToRead, ref uint numBytesRead)
        {
            numBytesRead = 0;
            if (!IsOpen) return FT_STATUS.FT_INVALID_HANDLE;
            DateTime end = DateTime.Now.AddMilliseconds(readTimeout);
            lock (input)
            {
                while (input.Count < numBytesToRead && DateTime.Now < end)
                    Monitor.Wait(input, end - DateTime.Now);
                int n = Math.Min(input.Count, (int)numBytesToRead);
                input.CopyTo(0, dataBuffer, 0, n);
                input.RemoveRange(0, n);
                numBytesRead = (uint)n;
            }
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetRxBytesAvailable(ref uint rxQueue)
        {
            lock (input) rxQueue = (uint)input.Count;
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_INVALID_HANDLE;
        }

        // Bit 1 purges the receive buffer; nothing is held back for sending.
        public FT_STATUS Purge(uint purgemask)
        {
            if ((purgemask & 1) != 0) lock (input) input.Clear();
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_INVALID_HANDLE;
        }

        /// <summary>
        /// This and the next two setters ignore their arguments and only check the handle, while
        /// FTD2XX_NET applies them to the device.
        /// </summary>
        public FT_STATUS SetBaudRate(uint BaudRate)
        {
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS SetDataCharacteristics(byte DataBits, byte StopBits, byte Parity)
        {
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS SetFlowControl(ushort FlowControl, byte Xon, byte Xoff)
        {
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS SetTimeouts(uint ReadTimeout, uint WriteTimeout)
        {
            // Only the read timeout is kept and WriteTimeout is ignored; FTD2XX_NET applies both
            // to the device.
            readTimeout = ReadTimeout;
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS SetEventNotification(uint eventmask, EventWaitHandle eventhandle)
        {
            rxEvent = (eventmask & FT_EVENTS.FT_EVENT_RXCHAR) != 0 ? eventhandle : null;
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_INVALID_HANDLE;
        }
    }
}
