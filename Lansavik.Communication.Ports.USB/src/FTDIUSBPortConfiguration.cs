/*
 * Holds the line settings of an FTDI USB port as the numeric codes that FTDIUSBPort passes to the
 * FTD2XX driver: baud rate, parity, stop bits and flow control. It also records whether the name
 * is a USB serial number or a COM port name. Static helpers turn System.IO.Ports enumerations into
 * those codes when a configuration is built from a SerialPortConfiguration. The timeouts are not
 * stored per instance but in the assembly's application settings. Cloning and ISerializable
 * persistence carry all four setting fields and isUSB, keyed by name.
 */
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Lansavik.Communication.Ports
{
    [Serializable]
    [PortType(typeof(FTDIUSBPort))]
    public class FTDIUSBPortConfiguration : PhysicalPortConfigurationBase, ISerializable
    {
        #region - Serialization -

        /// <summary>
        /// Version number written with each serialized configuration under the key schema2.
        /// </summary>
        public const int Schema = 1;

        #endregion - Serialization -
        
        #region - Properties -

        /// <summary>
        /// These fields hold raw driver codes that SetComm passes straight to the driver;
        /// GetParity, GetStopBits and GetHandshake show how System.IO.Ports values map to them.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private uint baudRate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte parity;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte stopBits;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ushort handshake;

        #endregion - File Scope -
        #region - Constructors -

        public FTDIUSBPortConfiguration()
            : base("COM1")
        {
            this.SetDefaultValues();
        }

        public FTDIUSBPortConfiguration(string name)
            : base(name)
        {
            this.SetDefaultValues();
            // Name is set again because SetDefaultValues overwrites it with COM1.
            this.Name = name;
        }

        public FTDIUSBPortConfiguration(string name, uint baudRate)
            : base(name)
        {
            this.SetDefaultValues();
            this.baudRate = baudRate;
            this.Name = name;
        }

        public FTDIUSBPortConfiguration(string name, uint baudRate, byte parity, byte stopBits)
            : base(name)
        {
            this.SetDefaultValues(); 
            this.baudRate = baudRate;
            this.Name = name;
            this.parity = parity;
            this.stopBits = stopBits;
        }

        /// <summary>
        /// Does not call SetDefaultValues; every setting is given here, and isUSB keeps the
        /// language default false. Assigning the field directly means a baud rate of 0 is not
        /// rejected as it would be by the BaudRate setter.
        /// </summary>
        public FTDIUSBPortConfiguration(string name, uint baudRate, byte parity, byte stopBits, ushort handshake)
            : base(name)
        {
            this.baudRate = baudRate;
            this.Name = name;
            this.parity = parity;
            this.stopBits = stopBits;
            this.handshake = handshake;
        }


        /// <summary>
        /// Copy constructor used by Clone and by the Bios mode of FTDIUSBPort; it copies every
        /// setting field, including isUSB.
        /// </summary>
        public FTDIUSBPortConfiguration(FTDIUSBPortConfiguration obj)
            : base(obj)
        {
            this.baudRate = obj.baudRate;
            this.parity = obj.parity;
            this.stopBits = obj.stopBits;
            this.handshake = obj.handshake;
            this.isUSB = obj.isUSB;
        }

        /// <summary>
        /// The baud rate is cast to uint and passes through the BaudRate setter, so 0 throws; isUSB
        /// stays false, so the port name is resolved as a COM port name.
        /// </summary>
        public FTDIUSBPortConfiguration(SerialPortConfiguration port):base(port.Name)
        {
            this.BaudRate = (uint)port.BaudRate;
            this.StopBits = FTDIUSBPortConfiguration.GetStopBits(port.StopBits);
            this.Parity = FTDIUSBPortConfiguration.GetParity(port.Parity);
            this.Handshake = FTDIUSBPortConfiguration.GetHandshake(port.Handshake);
        }
        #endregion - Constructors -


        /// <summary>
        /// The defaults are COM1, 921600 baud, parity code 0 (None), stop-bit code 0 (One) and no
        /// handshake; isUSB false means the name is looked up as a COM port.
        /// </summary>
        public void SetDefaultValues()
        {
            this.Name = "COM1";
            this.BaudRate = 921600;
            this.Parity = 0;
            this.StopBits = 0;
            this.Handshake = 0;
            this.isUSB = false;
        }

        /// <summary>
        /// Resets every property in the assembly's application settings, not only the timeouts, and
        /// saves them; any exception is discarded.
        /// </summary>
        public override void SetDefaultTimeout()
        {
            try
            {
                USB.Properties.Settings.Default.Reset();
                USB.Properties.Settings.Default.Save();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stored in the shared application settings, so every configuration instance reads and
        /// changes the same value; the setter saves at once and discards exceptions.
        /// </summary>
        public override int ReadingTimeout
        {
            get
            {
                return USB.Properties.Settings.Default.UsbPortReadingTimout;
            }
            set
            {
                try
                {
                    USB.Properties.Settings.Default.UsbPortReadingTimout = value;
                    USB.Properties.Settings.Default.Save();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Like ReadingTimeout, this is a single shared application setting that is saved on each
        /// set.
        /// </summary>
        public override int ConnectTimeout
        {
            get
            {
                return USB.Properties.Settings.Default.UsbPortConnectTimeout;
            }
            set
            {
                try
                {
                    USB.Properties.Settings.Default.UsbPortConnectTimeout = value;
                    USB.Properties.Settings.Default.Save();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// One gives 0 and Two gives 2; None and OnePointFive fall to the default 0, the same code
        /// as One.
        /// </summary>
        public static  byte GetStopBits(StopBits stopBits)
        {
          
            switch (stopBits)
            {
                case System.IO.Ports.StopBits.One:
                   return 0; 

                case System.IO.Ports.StopBits.Two:
                   return 2;

                default:
                    return 0;
                
            }
        }
        /// <summary>
        /// Gives the parity code passed to SetDataCharacteristics; for example, the Parity 1 that
        /// FTDIUSBPort sets in Bios mode corresponds to Odd here.
        /// </summary>
        public static byte GetParity(Parity parity)
        {

            switch (parity)
            {
                case System.IO.Ports.Parity.Even:
                    return 2;
                case System.IO.Ports.Parity.Mark:
                    return 3;
                case System.IO.Ports.Parity.None:
                    return 0;
                case System.IO.Ports.Parity.Odd:
                    return 1;
                case System.IO.Ports.Parity.Space:
                    return 4;
                default:
                    return 0;
                
            }
        }
        /// <summary>
        /// Values are FTD2XX flow-control flags: 0x0100 for RTS/CTS, 0x0200 for DTR/DSR, 0x0400 for
        /// XON/XOFF. RequestToSendXOnXOff therefore combines RTS/CTS and XON/XOFF.
        /// </summary>
        public static ushort GetHandshake(Handshake handshake)
        {

            switch (handshake)
            {
                case System.IO.Ports.Handshake.None:
                    return 0;

                case System.IO.Ports.Handshake.RequestToSend:
                    return 0x0100;

                case System.IO.Ports.Handshake.RequestToSendXOnXOff:
                    return 0x0500;

                case System.IO.Ports.Handshake.XOnXOff:
                    return 0x0400;

                default:
                    return 0;
                
            }
        }

        #region - Public Members -

        public uint BaudRate
        {
            get
            {
                return this.baudRate;
            }
            set
            {
                // The type is unsigned, so this check rejects only 0.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException();

                this.baudRate = value;
            }
        }

        public byte Parity
        {
            get
            {
                return this.parity;
            }
            set
            {
                this.parity = value;
            }
        }

        public byte StopBits
        {
            get
            {
                return this.stopBits;
            }
            set
            {
                this.stopBits = value;
            }
        }

        public ushort Handshake
        {
            get
            {
                return this.handshake;
            }
            set
            {
                this.handshake = value;
            }
        }

        /// <summary>
        /// True when Name holds a USB serial number; false when Name is a COM port name that
        /// FTDIUSBPort resolves by scanning the attached devices.
        /// </summary>
        public bool isUSB { get; set; }

        #endregion - Public -

        #region - IClonable Members -

        /// <summary>
        /// Built by the copy constructor, so changing the clone's settings does not touch this
        /// instance's fields.
        /// </summary>
        public override object Clone()
        {
            return new FTDIUSBPortConfiguration(this);
        }
        #endregion


        #region - ISerializable Members -

        /// <summary>
        /// Reads back the keys that GetObjectData writes, and the names must match exactly; data
        /// missing a key, such as isUSB, makes the matching Get call throw.
        /// </summary>
        protected FTDIUSBPortConfiguration(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            int schema2 = info.GetInt32("schema2");

            this.baudRate = info.GetUInt32("baudRate");
            this.parity = info.GetByte("parity");
            this.stopBits = info.GetByte("stopBits");
            this.handshake = info.GetUInt16("handshake");
            this.isUSB = info.GetBoolean("isUSB");
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("schema2", Schema);

            info.AddValue("baudRate", this.baudRate);
            info.AddValue("parity", this.parity);
            info.AddValue("stopBits", this.stopBits);
            info.AddValue("handshake", this.handshake);
            info.AddValue("isUSB", this.isUSB);
       
        }
        #endregion

    }
}
