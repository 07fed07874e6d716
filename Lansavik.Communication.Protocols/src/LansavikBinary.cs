using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Lansavik.Hardware;

namespace Lansavik.Communication.Protocols
{
    /// <summary>
    /// The modules' binary protocol. Each frame, in both directions, is
    /// [address][LansavikCommand][payload length, 2 bytes big-endian][payload][CRC-16/Modbus, low
    /// byte first] with the CRC computed over every byte before it. A module answers frames sent
    /// to its own address or to the factory address 255, from its own address and with the same
    /// command. Application packets travel as the payload of LansavikCommand.Application.
    /// </summary>
    public class LansavikBinary : ProtocolBase
    {
        public const byte FactoryAddress = 255;

        public LansavikBinary(ProtocolConfigurationBase configuration, PhysicalPortBase port)
            : base(configuration, port)
        {
        }

        #region "  Methods  "

        public override byte[] SendAndReceive(AddressBase destination, byte[] message, int length)
        {
            return SendAndReceive(destination, message, length, port.Configuration.ReadingTimeout);
        }

        /// <summary>
        /// Sends the first length bytes of message as an application packet and returns the
        /// application reply. A failed exchange is tried again up to NumberOfRetry times in all;
        /// then a ListException holds every failure.
        /// </summary>
        public override byte[] SendAndReceive(AddressBase destination, byte[] message, int length, int receiveTimeout)
        {
            byte replyAddress;
            return Exchange(((LansavikBinaryAddress)destination).Address, LansavikCommand.Application, message, length, receiveTimeout, out replyAddress);
        }

        /// <summary>
        /// Asks the module at the factory address for its serial number and model. A port where
        /// nothing answers has no module.
        /// </summary>
        public override List<Module> Enumerate()
        {
            List<Module> modules = new List<Module>();
            try
            {
                modules.Add(GetModuleInformation(new LansavikBinaryAddress(FactoryAddress)));
            }
            catch (ListException)
            {
            }
            return modules;
        }

        /// <summary>
        /// Identifies the module at an address and records the address it answers from.
        /// </summary>
        public override Module GetModuleInformation(AddressBase moduleAddress)
        {
            byte replyAddress;
            InputBuffer reply = new InputBuffer(Exchange(((LansavikBinaryAddress)moduleAddress).Address, LansavikCommand.GetSerialNumber, new byte[0], 0, port.Configuration.ReadingTimeout, out replyAddress));
            Module module = new Module(reply.GetString(), reply.GetString());
            addresses[module.SerialNumber] = new LansavikBinaryAddress(replyAddress);
            return module;
        }

        public override void SetModuleAddress(string serialNumber, AddressBase newAddress)
        {
            OutputBuffer payload = new OutputBuffer();
            payload.AddValue(serialNumber);
            payload.AddValue(((LansavikBinaryAddress)newAddress).Address);
            byte replyAddress;
            Exchange(FactoryAddress, LansavikCommand.SetAddress, payload.GetBuffer(), payload.GetSize(), port.Configuration.ReadingTimeout, out replyAddress);
            addresses[serialNumber] = newAddress;
        }

        /// <summary>
        /// Gives the listed modules the addresses 1, 2, ... in the order of the list and returns
        /// them as they answer at their new address.
        /// </summary>
        public override List<Module> SetModulesAddresses(string[] serialNumberList)
        {
            List<Module> modules = new List<Module>();
            for (int i = 0; i < serialNumberList.Length; i++)
            {
                LansavikBinaryAddress address = new LansavikBinaryAddress((byte)(i + 1));
                SetModuleAddress(serialNumberList[i], address);
                modules.Add(GetModuleInformation(address));
            }
            return modules;
        }

        /// <summary>
        /// Sends raw bytes, outside any frame (the BIOS text mode).
        /// </summary>
        public override void Send(byte[] message, int offset, int count)
        {
            lock (syncProtocol)
            {
                port.Send(message, offset, count);
            }
        }

        /// <summary>
        /// Returns the raw bytes received so far, none when nothing has arrived.
        /// </summary>
        public override byte[] Receive()
        {
            lock (syncProtocol)
            {
                byte[] received = new byte[port.ReceivedBytes];
                int count = received.Length == 0 ? 0 : port.Receive(received, 0, received.Length);
                Array.Resize(ref received, count);
                return received;
            }
        }

        #endregion

        #region "  Frame  "

        /// <summary>
        /// One exchange at a time on the port: stale input is dropped, the frame sent, and the
        /// reply read until it is complete or timeout milliseconds have passed.
        /// </summary>
        private byte[] Exchange(byte address, LansavikCommand command, byte[] payload, int length, int timeout, out byte replyAddress)
        {
            List<Exception> errors = new List<Exception>();
            lock (syncProtocol)
            {
                for (int retry = 0; retry < Configuration.NumberOfRetry; retry++)
                {
                    try
                    {
                        Receive();
                        byte[] frame = new byte[length + 6];
                        frame[0] = address;
                        frame[1] = (byte)command;
                        frame[2] = (byte)(length >> 8);
                        frame[3] = (byte)length;
                        Array.Copy(payload, 0, frame, 4, length);
                        AddCrc(frame);
                        port.Send(frame, 0, frame.Length);
                        return ReadReply(address, command, timeout, out replyAddress);
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new Exception("Retry number " + retry.ToString(), ex));
                    }
                }
            }
            throw new ListException("SendAndReceive number of retry overstepped.", errors.ToArray());
        }

        private byte[] ReadReply(byte address, LansavikCommand command, int timeout, out byte replyAddress)
        {
            Stopwatch watch = Stopwatch.StartNew();
            byte[] header = ReadExactly(4, timeout, watch);
            int length = (header[2] << 8) | header[3];
            byte[] rest = ReadExactly(length + 2, timeout, watch);
            byte[] frame = new byte[length + 6];
            Array.Copy(header, frame, 4);
            Array.Copy(rest, 0, frame, 4, rest.Length);

            ushort crc = Crc16(frame, frame.Length - 2);
            if (frame[frame.Length - 2] != (byte)crc || frame[frame.Length - 1] != (byte)(crc >> 8))
                throw new Exception("Checksum error in received frame.");
            if (frame[1] != (byte)command)
                throw new MessageCommandException(frame[1]);
            if (address != FactoryAddress && frame[0] != address)
                throw new Exception("Reply received from address " + frame[0] + " instead of " + address + ".");

            replyAddress = frame[0];
            byte[] reply = new byte[length];
            Array.Copy(frame, 4, reply, 0, length);
            return reply;
        }

        private byte[] ReadExactly(int count, int timeout, Stopwatch watch)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                if (port.ReceivedBytes > 0)
                    read += port.Receive(buffer, read, Math.Min(count - read, port.ReceivedBytes));
                else if (watch.ElapsedMilliseconds > timeout)
                    throw new TimeoutException("No complete reply within " + timeout + " ms.");
                else
                    Thread.Sleep(1);
            }
            return buffer;
        }

        /// <summary>
        /// Writes the CRC of all the bytes before the last two into the last two, low byte first.
        /// </summary>
        private static void AddCrc(byte[] frame)
        {
            ushort crc = Crc16(frame, frame.Length - 2);
            frame[frame.Length - 2] = (byte)crc;
            frame[frame.Length - 1] = (byte)(crc >> 8);
        }

        /// <summary>
        /// CRC-16/Modbus: initial value 0xFFFF, reflected polynomial 0xA001.
        /// </summary>
        private static ushort Crc16(byte[] data, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
            }
            return crc;
        }

        #endregion
    }
}
