/*
 * Drives one FTDI USB device through the FTD2XX driver as a physical port, and finds the device by
 * its USB serial number. Construction works out that serial number in one of two ways. It takes it
 * straight from the configured name, or it opens each attached device in turn, compares its COM
 * port name and closes it again. Open and the reopening Driver property apply the line settings
 * through SetComm. SetComm also ties the driver's received-character event to an auto-reset event
 * and restarts a background polling thread, which raises OnDataReceived whenever that event fires.
 * Close stops and joins that thread before closing the handle, and changing CommunicationMode
 * closes, reopens and reapplies the settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lansavik.Communication;
using System.Threading;
using FTD2XX_NET;

namespace Lansavik.Communication.Ports
{
    public class FTDIUSBPort : PhysicalPortBase
    {
        /// <summary>
        /// Driver wrapper owned by this port; the constructors, Open, Close, ResetDriver and the
        /// Driver property open and close it many times over the port's life.
        /// </summary>
        private FTDI ftdi;

        /// <summary>
        /// Polling thread created by StartPoolThread each time SetComm runs; it is null until the
        /// first successful configuration.
        /// </summary>
        private Thread pWorkerThread;
        /// <summary>
        /// Auto-reset event that the driver signals on received characters once SetComm registers
        /// it; PoolUSB waits on it.
        /// </summary>
        private EventWaitHandle pReceivedByte;
        /// <summary>
        /// Manual-reset event that ends PoolUSB when set; after Close it stays set until
        /// StartPoolThread resets it for the next thread.
        /// </summary>
        private ManualResetEvent pStopWorker;

        /// <summary>
        /// USB serial number that Open and Driver use to reach the device; if the COM-name scan
        /// finds no match, the first constructor leaves it null.
        /// </summary>
        private string serialNumber;
        /// <summary>
        /// Status of the most recent driver call; many calls overwrite it, so it reflects only the
        /// latest one.
        /// </summary>
        private FTDI.FT_STATUS ftStatus;

        public FTDIUSBPort(FTDIUSBPortConfiguration configuration)
            : base(configuration)
        {
            try
            {
                ftdi = new FTDI();

                this.pStopWorker = new ManualResetEvent(false);
                this.pReceivedByte = new EventWaitHandle(false, EventResetMode.AutoReset);

                // When isUSB is false the configured Name is a COM port name, so the serial number
                // has to be found by probing every attached device.
                if (!configuration.isUSB)
                {
                    // scan for anything

                    uint numDevs = 0;
                    ftStatus = ftdi.GetNumberOfDevices(ref numDevs);

                    // The array is sized from the count just read, so GetDeviceList fills one node
                    // per reported device and index i matches OpenByIndex(i).
                    FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTDI.FT_DEVICE_INFO_NODE[numDevs];
                    ftStatus = ftdi.GetDeviceList(ftdiDeviceList);

                    for (uint i = 0; i < numDevs; i++)
                    {
                        // Each device is opened only long enough to ask for its COM port name, and
                        // is closed again before the comparison.
                        ftStatus = ftdi.OpenByIndex(i);

                        if (ftStatus == FTDI.FT_STATUS.FT_OK)
                        {
                            string comPortOfDevice = "";
                            ftStatus = ftdi.GetCOMPort(ref comPortOfDevice);
                            ftStatus = ftdi.Close();

                            // Example: with Name COM3 and devices on COM5 and COM3, index 0
                            // returns COM5 and the loop continues; index 1 matches and its node's
                            // serial number is kept.
                            if (comPortOfDevice == configuration.Name)
                            {
                                // we found the port we are interested in
                                this.serialNumber = ftdiDeviceList[i].SerialNumber;
                                break;
                            }

                        }
                        else
                        {
                            ftStatus = ftdi.Close();
                        }

                    }

                }
                else
                {
                    // we just need the serial number
                    this.serialNumber = configuration.Name;

                    // This open and close only probe the device; in this constructor their status
                    // does not change the outcome.
                    ftStatus = ftdi.OpenBySerialNumber(this.serialNumber);
                    ftStatus = ftdi.Close();
                }



            }
            catch
            { 
            
            }
        }

        /// <summary>
        /// Takes the base configuration type so ports can be built generically, and rejects any
        /// other configuration type; unlike the constructor above, it throws when no device is
        /// found.
        /// </summary>
        public FTDIUSBPort(PhysicalPortConfigurationBase configuration)
            : base(configuration)
        {
            if (!(configuration is FTDIUSBPortConfiguration))
                throw new ArgumentException("configuration");

            FTDIUSBPortConfiguration conf = (FTDIUSBPortConfiguration)configuration;
            // Set only by a COM-name match or by a successful open by serial number; an exception
            // during probing also leaves it false and so ends in the exception below.
            bool wasFound = false;

            try
            {
                ftdi = new FTDI();

                this.pStopWorker = new ManualResetEvent(false);
                this.pReceivedByte = new EventWaitHandle(false, EventResetMode.AutoReset);

                if (!conf.isUSB)
                {
                    // scan for anything

                    uint numDevs = 0;
                    ftStatus = ftdi.GetNumberOfDevices(ref numDevs);

                    FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTDI.FT_DEVICE_INFO_NODE[numDevs];
                    ftStatus = ftdi.GetDeviceList(ftdiDeviceList);

                    for (uint i = 0; i < numDevs; i++)
                    {
                        ftStatus = ftdi.OpenByIndex(i);

                        if (ftStatus == FTDI.FT_STATUS.FT_OK)
                        {
                            string comPortOfDevice = "";
                            ftStatus = ftdi.GetCOMPort(ref comPortOfDevice);
                            ftStatus = ftdi.Close();

                            if (comPortOfDevice == configuration.Name)
                            {
                                // we found the port we are interested in
                                this.serialNumber = ftdiDeviceList[i].SerialNumber;
                                wasFound = true;
                                break;
                            }

                        }
                        else
                        {
                            ftStatus = ftdi.Close();
                        }

                    }

                }
                else
                {
                    // we just need the serial number
                    this.serialNumber = configuration.Name;

                    ftStatus = ftdi.OpenBySerialNumber(this.serialNumber);
                    // In serial-number mode the device counts as found only if it can actually be
                    // opened.
                    if (ftStatus == FTDI.FT_STATUS.FT_OK)
                    {
                        wasFound = true;
                    }
                    ftStatus = ftdi.Close();
                }



            }
            catch
            {

            }

            if (!wasFound)
                throw new Exception("Could not find I-Evo USB device");
        }

        /// <summary>
        /// The finalizer closes the device and stops the polling thread; it runs on the finalizer
        /// thread and blocks there until the worker exits. A port whose constructor failed before
        /// its driver and events were made has nothing to close.
        /// </summary>
        ~FTDIUSBPort()
        {
            if (this.pStopWorker != null)
                this.Close();
        }

        /// <summary>
        /// Lists serial numbers from the driver's device-info list without opening any device;
        /// blank serial numbers are skipped, and an exception returns whatever entries were
        /// gathered before it.
        /// </summary>
        public static List<string> SerialNumbers
        {
            get
            {
                uint numDevs = 0;

                List<string> response = new List<string>();

                try
                {
                    FTDI ftdi = new FTDI();
                    ftdi.GetNumberOfDevices(ref numDevs);

                    FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTDI.FT_DEVICE_INFO_NODE[numDevs];
                    ftdi.GetDeviceList(ftdiDeviceList);

                    for (uint i = 0; i < numDevs; i++)
                    {
                        if (!string.IsNullOrEmpty(ftdiDeviceList[i].SerialNumber))
                            response.Add(ftdiDeviceList[i].SerialNumber);
                    }
                }
                catch
                {

                }

                return response;
            }
        }


        /// <summary>
        /// Cycles the USB port and closes the handle without reopening it; the next Send, Receive,
        /// ReceivedBytes or Clear reopens it through Driver.
        /// </summary>
        public void ResetDriver()
        {
            ftdi.CyclePort();
            ftdi.Close();
        }

        #region IPhysicalPort Members


        public override bool IsOpen
        {
            get
            {
                try
                {
                    // An open handle is not enough: the device behind it must also report this
                    // port's serial number, and any exception counts as closed.
                    if(ftdi.IsOpen)
                    {
                        string serialNumber;
                        FTDI.FT_STATUS status = ftdi.GetSerialNumber(out serialNumber);

                        return (status == FTDI.FT_STATUS.FT_OK && serialNumber == this.serialNumber);
                    }

                }catch
                {
                    return false;
                }

                return false;
            }
        }

        public override void Open()
        {
            try
            {
                
                // A failed open throws nothing: no settings are applied, no polling thread starts,
                // and ftStatus keeps the failure status.
                ftStatus = ftdi.OpenBySerialNumber(serialNumber);    

                if (ftStatus == FTDI.FT_STATUS.FT_OK )
                {
                    SetComm((FTDIUSBPortConfiguration)this.Configuration);
                }

            }catch
            {
                throw;
            }
        }

        public override void Close()
        {
            // The worker is signalled and joined before the handle is closed, so PoolUSB has
            // exited before the device goes away.
            this.pStopWorker.Set();
            if (this.pWorkerThread != null)
                this.pWorkerThread.Join();

            ftStatus = ftdi.Close();
        }

        public override void Send(byte[] message, int offset, int count)
        {
            uint bytesWritten = 0;

            // The driver writes from the start of its array, so the bytes from offset are copied first.
            byte[] bytes = new byte[count];
            Array.Copy(message, offset, bytes, 0, count);
            // Driver first reopens and reconfigures the device if it is closed or if another
            // device is open; any status other than FT_OK after the write becomes an exception.
            ftStatus = Driver.Write(bytes, count, ref bytesWritten);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
                throw new Exception("Comm error : " + ftStatus);
        }

        public override int Receive(byte[] buffer, int offset, int count)
        {
            uint bytesRead = 0;

            // The driver reads into the start of its array, so the bytes are copied to offset;
            // bytesRead may be less than count when the 600 ms read timeout set in SetComm expires.
            byte[] bytes = new byte[count];
            // Example: with offset 4 and count 10, if three bytes arrive before the timeout,
            // bytes[0..2] go to buffer[4..6] and 3 is returned; the copy comes before the status
            // check.
            ftStatus = Driver.Read(bytes, (uint)count, ref bytesRead);
            Array.Copy(bytes, 0, buffer, offset, (int)bytesRead);

            if (ftStatus != FTDI.FT_STATUS.FT_OK)
                throw new Exception("Comm error : " + ftStatus);

            return (int)bytesRead;
        }

        public override int ReceivedBytes
        {
            get
            {
                uint bytesAvailable = 0;

                // Reads the size of the driver's receive queue; going through Driver can open the
                // device as a side effect.
                ftStatus = Driver.GetRxBytesAvailable(ref bytesAvailable);

                return (int)bytesAvailable;
            }
        }

        public override void Clear()
        {
            // 3 combines the driver's receive and transmit purge flags, so both queues are
            // emptied.
            ftStatus = Driver.Purge(3);
        }



        #endregion

        public override eCommunicationMode CommunicationMode
        {
            get
            {
                return base.CommunicationMode;
            }
            set
            {
                // Setting the current mode again returns here without reopening the device.
                if (base.CommunicationMode == value)
                    return;

                FTDIUSBPortConfiguration conf = (FTDIUSBPortConfiguration)this.Configuration;

                // Bios mode uses a copy of the configuration, so the saved settings keep their values
                // and a later reopen goes back to them.
                if (value == eCommunicationMode.Bios)
                {
                    conf = new FTDIUSBPortConfiguration((FTDIUSBPortConfiguration)this.Configuration);

                    conf.BaudRate = 115200;
                    conf.Handshake = 1024;
                    conf.Parity = 1;
                }
                // Open already applies the saved configuration, and the SetComm call after it then
                // overrides it; because of this order the Bios mode values are the ones that hold.
                this.Close();
                this.Open();
                SetComm(conf);
                Thread.Sleep(25);
                // The new mode is stored only after the close, reopen and reconfiguration, so an
                // exception thrown by Close or Open leaves the old mode in place.
                base.CommunicationMode = value;
            }
        }

        /// <summary>
        /// Returns the handle ready for I/O. It reopens by serial number when the handle is closed,
        /// or when the open device reports a different serial number. Every reopen reapplies the
        /// saved configuration, which restarts the polling thread, and a failed reopen throws.
        /// </summary>
        private FTDI Driver
        {
            get
            {

                string serialNumber = "";
                if (!ftdi.IsOpen)
                {
                    ftStatus = ftdi.OpenBySerialNumber(this.serialNumber);
                    if (ftStatus == FTDI.FT_STATUS.FT_OK)
                    {
                        SetComm((FTDIUSBPortConfiguration)this.Configuration);
                    }
                    else
                        throw new Exception("I-Evo " + this.serialNumber + " not found.");
                }
                else
                {
                    ftStatus = ftdi.GetSerialNumber(out serialNumber);
                    if (serialNumber != this.serialNumber)
                    {
                        ftStatus = ftdi.Close();
                        ftStatus = ftdi.OpenBySerialNumber(this.serialNumber);
                        if (ftStatus == FTDI.FT_STATUS.FT_OK)
                        {
                            SetComm((FTDIUSBPortConfiguration)this.Configuration);
                        }
                        else
                            throw new Exception("I-Evo " + this.serialNumber + " not found.");
                    }
                }
                return ftdi;

            }
        }

        /// <summary>
        /// Applies the settings in the fixed order below. These are the baud rate, 8 data bits with
        /// the configured stop bits and parity, the handshake flags, and a 600 ms read timeout. The
        /// second and third arguments to SetFlowControl are the XON and XOFF characters. It then
        /// registers pReceivedByte for received-character events and restarts the polling thread,
        /// so each open or reopen also replaces the worker.
        /// </summary>
        private void SetComm(FTDIUSBPortConfiguration configuration)
        {
            // VERY IMPORTANT: ALWAYS SET THE CONNECTION PARAMETERS in THIS ORDER!!!
                        
            // ------------------------------------------------------------------
            // 1) Set baud rate
            ftStatus = ftdi.SetBaudRate(configuration.BaudRate);
            // ------------------------------------------------------------------
            // 2) Set protocol
            ftStatus = ftdi.SetDataCharacteristics(8,
                                                configuration.StopBits,
                                                configuration.Parity);
          
            // ------------------------------------------------------------------
            // 3) Set handshake via USB
            ftStatus = ftdi.SetFlowControl(configuration.Handshake, 0x11, 0x13);
            // ------------------------------------------------------------------
            // 4) Set read time out
            ftStatus = ftdi.SetTimeouts(600, 0);
            // ------------------------------------------------------------------


            ftStatus = ftdi.SetEventNotification(FTDI.FT_EVENTS.FT_EVENT_RXCHAR, this.pReceivedByte);

            // Start the pool thread
            this.StartPoolThread();
           
        
        }


        private void StartPoolThread()
        {
            // Stop any previous thread...
            this.pStopWorker.Set();
            if (this.pWorkerThread != null)
                this.pWorkerThread.Join();

            // Start a new pool thread
            this.pWorkerThread = new Thread(this.PoolUSB);
            this.pWorkerThread.Name = "FTDI USB pooling";
            // A background thread does not keep the process alive if the port is never closed.
            this.pWorkerThread.IsBackground = true;

            // The reset comes after Join, when the old thread has already exited, and before
            // Start, so the new thread does not see a set stop event and quit at once.
            this.pStopWorker.Reset();

            // The stop event is passed as the thread argument and becomes index 0 of PoolUSB's
            // wait array.
            this.pWorkerThread.Start(this.pStopWorker);
        }



        /// <summary>
        /// Runs on the polling thread, so OnDataReceived handlers are invoked on that thread and
        /// not on the caller's.
        /// </summary>
        private void PoolUSB(object data)
        {

            WaitHandle[] handlers = 
            {
                (ManualResetEvent)data, this.pReceivedByte
            };

            // WaitAny returns 0 for the stop event, which ends the loop, and 1 for a
            // received-character signal. If both are set, the lower index, stop, wins. Because the
            // event auto-resets, several bytes arriving before the next wait produce only one
            // callback.
            while (WaitHandle.WaitAny(handlers) == 1)
            {
                this.OnDataReceived(null, null);
            }
        }

    }
}
