using System;

namespace Lansavik.Communication.Ports
{
    //This class provides an implementation of the Serial Port
    public class SerialPort : PhysicalPortBase, IDisposable
    {
        //Fields
        private System.IO.Ports.SerialPort serialPort;
        
        //Constructors
        public SerialPort(SerialPortConfiguration configuration)
            : base(configuration)
        {
            // The data bits are always 8, since the configuration has no field for them.
            serialPort = new System.IO.Ports.SerialPort(configuration.Name, configuration.BaudRate, configuration.Parity, 8, configuration.StopBits);
            serialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(base.OnDataReceived);
        }

        public SerialPort(PhysicalPortConfigurationBase configuration)
            : base(configuration)
        {
            // Any other configuration type is rejected because the serial settings below need the
            // concrete type.
            if (!(configuration is SerialPortConfiguration)) { throw new ArgumentException("configuration"); }
            SerialPortConfiguration srlPort = (SerialPortConfiguration)configuration;
            serialPort = new System.IO.Ports.SerialPort(srlPort.Name, srlPort.BaudRate, srlPort.Parity, 8, srlPort.StopBits);
            serialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(base.OnDataReceived);
        }
        
        /// <summary>
        /// This wraps the given instance rather than copying it, so the wrapper's Dispose also
        /// disposes it.
        /// </summary>
        public SerialPort(System.IO.Ports.SerialPort MySerialPort)
            :base(new SerialPortConfiguration(MySerialPort.PortName, MySerialPort.BaudRate, MySerialPort.Parity, MySerialPort.StopBits))
        {
            serialPort = MySerialPort;
            serialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(base.OnDataReceived);
        }

        // Implements abstract methods
        public override bool IsOpen
        {
            get { return serialPort.IsOpen; }
        }
        
        public override void Open()
        {
            if (serialPort.IsOpen) { return; }
            
            // Open the serial port
            try
            {
                serialPort.Open();
                // The matching ReRegisterForFinalize in Dispose undoes this suppression on the
                // base stream.
                GC.SuppressFinalize(serialPort.BaseStream); // workaround for .NET bug
            }
            catch
            {
                throw;
            }
        }

        public override void Close()
        {
            // Close is retried every 100 ms until the port reports closed. Any exception ends the
            // loop, so this method never throws.
            while (serialPort.IsOpen)
            {
                try
                {
                    serialPort.Close();
                    System.Threading.Thread.Sleep(100);
                }
                catch (Exception)
                {
                    // Either the port was not open or some kind of Exception
                    break;
                }
            }
        }

        public override void Send(byte[] message, int offset, int count)
        {
            try
            {
                serialPort.Write(message, offset, count);
            }
            catch (System.UnauthorizedAccessException)
            {
                throw;
            }
            catch (System.IO.IOException)
            {
                // The port is reopened before the IOException is rethrown, so the caller still
                // sees the failure but can retry on a live port. If Close or Open throws here,
                // that exception replaces the IOException.
                Close();
                Open();
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override int Receive(byte[] buffer, int offset, int count)
        {
            int nBytes = 0;

            /* It is recommended that an application has an event handler for 
             * the DataReceived event to receive data in the buffer. Otherwise, 
             * you have to periodically check the BytesToRead property to see 
             * whether there is any data in the receive buffer that you need to Read*/
            try
            {
                // This returns the number of bytes actually read, which may be fewer than count.
                nBytes = serialPort.Read(buffer, offset, count);
            }
            catch (UnauthorizedAccessException)
            {
                throw;
            }
            catch(Exception)
            {
                throw;
            }

            return nBytes;
        }

        public override int ReceivedBytes
        {
            get
            {
                int bytes = 0;
                try
                {
                    // When BytesToRead throws, for example on a closed port, the property reports
                    // 0.
                    bytes = serialPort.BytesToRead;
                }
                catch{}
                return bytes;
            }
        }

        public override void Clear()
        {
            // Both the pending input and the pending output are dropped.
            serialPort.DiscardInBuffer();
            serialPort.DiscardOutBuffer();
        }

        #region Specifics of Serial port
        /// <summary>
        /// Operation Mode: Normal or Bios.
        /// </summary>
        public override eCommunicationMode CommunicationMode
        {
            get
            {
                return base.CommunicationMode;
            }
            set
            {
                // Setting the current mode again returns early without touching the port.
                if (base.CommunicationMode == value) { return; }

                // Outside Bios mode this is the snapshot that was stored in base.Configuration on
                // entering Bios mode, so leaving it restores the earlier baud rate, parity and
                // handshake.
                SerialPortConfiguration config = (SerialPortConfiguration)(base.Configuration);
                // Secret Hack !
                if (value == eCommunicationMode.Bios)// change to Bios
                {
                    //Make a copy of the configuration
                    base.Configuration = new SerialPortConfiguration(
                        this.serialPort.PortName, 
                        this.serialPort.BaudRate, 
                        this.serialPort.Parity, 
                        this.serialPort.StopBits);

                    config = new SerialPortConfiguration((SerialPortConfiguration)(base.Configuration));
                    // The stop bits are never changed by a mode switch; only baud rate, parity and
                    // handshake are applied below.
                    config.BaudRate = 115200;
                    config.Handshake = System.IO.Ports.Handshake.XOnXOff;
                    config.Parity = System.IO.Ports.Parity.Odd;
                }

                // Re-open the serial port to force reconnection
                bool isOpen = serialPort.IsOpen;
                // The settings are applied while the port is closed, and the port is reopened only
                // if it was open before.
                if (isOpen)
                {
                    this.Close();
                }

                //Set new settings
                serialPort.BaudRate = config.BaudRate;
                serialPort.Parity = config.Parity;
                serialPort.Handshake = config.Handshake;

                if (isOpen)
                {
                    this.Open();
                }

                // The new mode is recorded only after this 25 ms pause and after the port is
                // reopened.
                System.Threading.Thread.Sleep(25);
                base.CommunicationMode = value;
            }
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
        }

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                // If disposing is true, dispose all managed 
                // and unmanaged resources.
                if (serialPort.Container != null && serialPort.Container.Components != null)
                {
                    serialPort.Container.Dispose();
                }
            }

            // Dispose unmanaged resources.
            try
            {
                // This lets the base stream's finalizer run again after Open suppressed it.
                // BaseStream throws when the port is closed, so any failure here is ignored.
                System.GC.ReRegisterForFinalize(serialPort.BaseStream);
            }
            catch { }

            // This also disposes a port instance handed in through the wrapping constructor.
            serialPort.Dispose();
        }
        #endregion
    }
}
