/*
 * Wraps one FPI unit reached through a protocol and address. CreateController probes the unit to
 * choose FpiHsController or FpiHrController; the constructor then reads the module information and
 * builds one Channel, one acquisition record, one current value and one monitoring flag per
 * channel. Device commands go through the RawController in module, mostly while holding
 * syncController, and acquisition buffers are guarded by syncAcquisition; where one lock is held
 * while taking the other, syncController is outermost. Starting an acquisition or monitoring
 * registers the channel with AcquisitionWorker or MonitoringWorker instances obtained per
 * protocol, and ReadAcquisitionData and ReadCurrentValue fill the buffers and current values that
 * Data and GetCurrentValue hand out. Channel numbers are 1-based and map to index channelNumber -
 * 1 in every per-channel array. The base versions of the BIOS, FPGA, CCD, clock and most
 * calibration members only throw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.ComponentModel;
using System.Threading;
using Lansavik.Communication;

namespace Lansavik.Hardware.Fpi
{
    /// <summary>
    /// FPI controller.
    /// </summary>
    public abstract class Controller : MarshalByRefObject, IController, 
        IMonitoringController, IAcquisitionController, IControllerConfiguration, 
        ILansavikRestrictedAcquisition, ILansavikRestrictedMonitoring, ILansavikRestrictedResetProduction, 
        ILansavikRestrictedBios, ILansavikRestrictedCalibration, ILansavikRestrictedCCD, ISmartSensor,
        IWLIDiagnostic, ILansavikRestrictedWLILamp, ILansavikRestrictedWLISignal, IDiagnostic,
        ITemperature, IPressure, IDisposable, ILansavikRestrictedFPGA, ILansavikRestrictedFPGACalibration
    {
        /// <summary>
        /// Sets the amount of time managed by timestamp lost data.
        /// </summary>
        public enum TimeStampControl
        {
            /// <summary>
            /// Manage time stamp lost data by Accepted.
            /// </summary>
            LostDataAccepted,
            /// <summary>
            /// Manage time stamp lost data by Substituted.
            /// </summary>
            LostDataSubstituted,
            /// <summary>
            /// Manage time stamp lost data by Refused.
            /// </summary>
            LostDataRefused
        }

        /// <summary>
        /// Timeout of request pending management.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected const int AcqRequestPendingTimeout = 1000;

        /// <summary>
        /// A hand to manage multithread calls.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected object syncController = new object();

        #region Fields
        /// <summary>
        /// Per-channel acquisition bookkeeping: whether reading is active, when it last started,
        /// whether invalid-sample records are kept, the sample buffer handed out by Data, and the
        /// device time stamp expected next. One instance per channel lives in
        /// acquisitionManagement. The class does no locking itself; callers mostly touch it under
        /// syncAcquisition.
        /// </summary>
        private class AcquisitionManagement
        {
            private bool activated;
            private DateTime? startedDate;
            private bool logStatus;
            private TimeSpan timeSpan;
            private AcquisitionData acquisitionData;
            private uint timeStamp;

            /// <summary>
            /// A new record starts inactive, without status logging, with no start date, expecting
            /// time stamp 0, and with TimeSpan at TimeSpan.MaxValue. AcquisitionData stays null
            /// until StartAcquisition creates a buffer, and readers such as NumberOfAvailableData
            /// and Data treat null as no data.
            /// </summary>
            public AcquisitionManagement()
            {
                activated = false;
                logStatus = false;
                timeSpan = TimeSpan.MaxValue;
                timeStamp = 0;
                startedDate = null;
            }

            public AcquisitionData AcquisitionData
            {
                get { return acquisitionData; }
                set { acquisitionData = value; }
            }
            public bool Activated
            {
                get { return activated; }
                set { activated = value; }
            }
            public bool LogStatus
            {
                get { return logStatus; }
                set { logStatus = value; }
            }
            public TimeSpan TimeSpan
            {
                get { return timeSpan; }
                set { timeSpan = value; }
            }
            /// <summary>
            /// Device time stamp of the next sample expected. ReadAcquisitionData compares it with
            /// the stamp of each retrieved block to count lost samples, resynchronises it to that
            /// stamp, then advances it by the block size.
            /// </summary>
            public uint TimeStamp
            {
                get { return timeStamp; }
                set { timeStamp = value; }
            }
            /// <summary>
            /// Set by StartAcquisition just after the device accepts the start; StopAcquisition
            /// does not clear it, so it keeps the last start time after the acquisition ends.
            /// </summary>
            public DateTime? StartedDate
            {
                get { return startedDate; }
                set { startedDate = value; }
            }
        }

        /// <summary>
        /// One Channel per device channel, indexed channelNumber - 1. It is replaced by
        /// InitializeController, ResetToDefault and IControllerConfiguration.SetInformation, each
        /// time built with syncController, the cached information and module.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Channel[] channels;
        /// <summary>
        /// Low-level link to the unit, created by the subclass through GetRawController; nearly
        /// every device command in this class goes through it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected RawController module;
        /// <summary>
        /// Cached module information. Its channel count sizes every per-channel array, and its
        /// Channels entries are changed in place by offset, rate, unit and sensor updates.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected ModuleInformation information;
        /// <summary>
        /// Cached internal configuration, read from the unit by the constructors unless one is
        /// supplied, and read again on each IControllerConfiguration.InternalInformation access.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected ModuleInternalInformation internalInformation;

        /// <summary>
        /// The protocol also selects the AcquisitionWorker and MonitoringWorker instances through
        /// GetInstance and supplies the retry count used when polling WLI signals.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected ProtocolBase protocol;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected AddressBase address;

        #region Acquisition
        /// <summary>
        /// Guards the per-channel acquisition buffers, flags and time stamps. When taken together
        /// with syncController, syncController is taken first.
        /// </summary>
        private object syncAcquisition = new object();

        /// <summary>
        /// One AcquisitionManagement per channel, indexed channelNumber - 1, recreated whenever
        /// InitializeController runs.
        /// </summary>
        private AcquisitionManagement[] acquisitionManagement;

        // Event
        protected event AcquisitionDataAvailableEventHandler acquisitionDataAvailableEvent;
        /// <summary>
        /// Raised by ReadAcquisitionData when a read fails; this event and
        /// acquisitionDataAvailableEvent get handlers added under syncController through the
        /// IAcquisitionController accessors.
        /// </summary>
        protected event AcquisitionErrorEventHandler acquisitionErrorEvent;

        // Number of double required to fired event
        protected Int32 numberOfPointsRequiredToFireEvent = 125;
        #endregion

        #region Monitoring
        /// <summary>
        /// Last value per channel, written by ReadAcquisitionData during acquisition and by
        /// ReadCurrentValue during monitoring. It is read under syncController and handed out as a
        /// clone; after a failure Value is NaN and Exception holds the error.
        /// </summary>
        private CurrentValue[] currentValues;
        /// <summary>
        /// True for each channel the caller asked to monitor. StopAcquisition reads it to hand a
        /// channel back to the MonitoringWorker when its acquisition ends.
        /// </summary>
        private Boolean[] monitoringChannels;
        /// <summary>
        /// Unit type in which ReadCurrentValue reads each monitored channel; the plain
        /// IMonitoringController.Start sets PhysicalUnitUser.
        /// </summary>
        private UnitType[] monitoringUnitType;
        /// <summary>
        /// Monitoring rate in Hz, default 1.0, kept within the application-settings bounds by the
        /// RefreshRate setter.
        /// </summary>
        private double monitoringRefreshRate = 1.0;
        #endregion

        /// <summary>
        /// Set by Dispose(bool) so a second call, including the one from the finalizer, does
        /// nothing.
        /// </summary>
        private Boolean disposed;

        #endregion

        #region protected Method

        /// <summary>
        /// Generate a raw controller object where the unit communicated with a protocol.
        /// </summary>
        /// <param name="protocol">Protocol to use</param>
        /// <param name="address">Address to communicate</param>
        /// <returns>Raw object of controller</returns>
        protected abstract RawController GetRawController(ProtocolBase protocol, AddressBase address);

        #endregion

        /// <summary>
        /// Get the diagnostic of a channel.
        /// </summary>
        /// <param name="channelNumber">The number of the channel.</param>
        /// <returns>The diagnostic of the channel.</returns>
        public abstract Diagnostic Diagnostic(int channelNumber);

        /// <summary>
        /// Get the diagnostic of a channel.
        /// </summary>
        /// <param name="channelNumber">The number of the channel.</param>
        /// <param name="QFactor">True to compute the quality factor.</param>
        /// <returns>The diagnostic of the channel.</returns>
        public abstract Diagnostic Diagnostic(int channelNumber, bool QFactor);

        #region Constructor & destructor
        /// <summary>
        /// Construct a controller from a protocol and an address and data communication.
        /// </summary>
        /// <param name="protocol">The protocol to communicate with the unit.</param>
        /// <param name="address">The address of the unit.</param>
        public Controller(ProtocolBase protocol, AddressBase address)
        {
            // Reads the module information from the unit, then builds channels and per-channel
            // state. It has to run before the next line, which needs both module and information.
            InitializeController(protocol, address, null);

            // On this path the internal configuration is always read from the unit.
            internalInformation = module.GetInternalConfiguration(information);
        }
        /// <summary>
        /// Construct a controller from a protocol, an address and some information for create channels of appropriate type.
        /// </summary>
        /// <param name="protocol">The protocol to communicate with the unit.</param>
        /// <param name="address">The address of the unit.</param>
        /// <param name="newInformation">The configuration information of the unit.</param>
        /// <param name="newInternalInformation">The internal configuration information of the unit.</param>
        public Controller(ProtocolBase protocol, AddressBase address, ModuleInformationBase newInformation, ModuleInternalInformation newInternalInformation)
        {
            // Uses the given information when it is not null and reads it from the unit otherwise;
            // an object that is not exactly ModuleInformation throws ArgumentException here.
            InitializeController(protocol, address, newInformation);

            // A null internal configuration is read from the unit; a given one is stored as
            // passed, without cloning.
            if (newInternalInformation == null)
            {
                internalInformation = module.GetInternalConfiguration(information);
            }
            else
            {
                internalInformation = newInternalInformation;
            }
        }

        /// <summary>
        /// The finalizer goes through Dispose(), which calls Dispose(true), so it also stops
        /// acquisitions and the workers. Any exception is swallowed, since an exception escaping a
        /// finalizer would end the process.
        /// </summary>
        ~Controller()
        {
            try
            {
                Dispose();
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Chooses the subclass from the unit's reply to a two-byte information query: a reply
        /// longer than five bytes selects FpiHsController, five bytes or fewer selects
        /// FpiHrController, and any exception during the exchange also falls back to
        /// FpiHrController. The result is a first guess only; CreateController tries the other type
        /// if construction fails.
        /// </summary>
        private static Type GetControllerType(ProtocolBase protocol, AddressBase address)
        {
            Type controllerType;
            try
            {
                // Information query
                byte[] messageOut = new byte[2] { 0x00, 0x21 };
                // Send Information query
                byte[] messageIn = protocol.SendAndReceive(address, messageOut, messageOut.Length);
                // Example: a 12-byte reply gives FpiHsController, a 5-byte or empty reply gives
                // FpiHrController.
                if (messageIn.Length > 5)
                {
                    controllerType = typeof(FpiHsController);
                }
                else
                {
                    controllerType = typeof(FpiHrController);
                }
            }
            catch
            {
                controllerType = typeof(FpiHrController);
            }
            return controllerType;
        }

        /// <summary>
        /// Create a controller from a protocole and an address.
        /// </summary>
        /// <param name="protocol">The protocol to communicate with the unit.</param>
        /// <param name="address">The address of the unit.</param>
        /// <returns>An instance of a controller</returns>
        public static Controller CreateController(ProtocolBase protocol, AddressBase address)
        {
            Type controllerType;

            Controller value = null;

            // The probed type is built first through reflection with the two-argument constructor.
            // If that throws, the other FPI type is tried with the same arguments; if the second
            // attempt also fails, the exception from the first attempt is thrown, so the caller
            // sees why the probed type failed rather than the fallback.
            controllerType = GetControllerType(protocol, address);
            Object[] parameters = new Object[2] { protocol, address };
            try
            {
                // Activator.CreateInstance wraps an exception thrown by a constructor in
                // TargetInvocationException, so a failure such as an unreachable unit reaches the
                // caller with the real cause as its InnerException.
                value = (Controller)Activator.CreateInstance(controllerType, parameters);
            }
            catch (Exception error)
            {
                if (controllerType == typeof(FpiHrController))
                {
                    try
                    {
                        value = (Controller)Activator.CreateInstance(typeof(FpiHsController), parameters);
                    }
                    catch
                    {
                        throw error;
                    }
                }
                else if (controllerType == typeof(FpiHsController))
                {
                    try
                    {
                        value = (Controller)Activator.CreateInstance(typeof(FpiHrController), parameters);
                    }
                    catch
                    {
                        throw error;
                    }
                }
                else
                {
                    throw error;
                }
            }

            return value;
        }

        /// <summary>
        /// Create a controller from a protocol, an address and some information and internal information.
        /// </summary>
        /// <param name="protocol">The protocol to communicate with the unit.</param>
        /// <param name="address">The address of the unit.</param>
        /// <param name="newInformation">The new configuration information of the unit.</param>
        /// <param name="newInternalInformation">The new configuration internal information of the unit.</param>
        /// <returns>An instance of a controller</returns>
        public static Controller CreateController(ProtocolBase protocol, AddressBase address, ModuleInformationBase newInformation, ModuleInternalInformation newInternalInformation)
        {
            Type controllerType;

            Controller value = null;

            // Same probe-and-fallback as the two-argument overload, passing the caller's
            // information and internal information to the four-argument constructors.
            controllerType = GetControllerType(protocol, address);
            Object[] parameters = new Object[4] { protocol, address, newInformation, newInternalInformation };
            try
            {
                value = (Controller)Activator.CreateInstance(controllerType, parameters);
            }
            catch (Exception error)
            {
                if (controllerType == typeof(FpiHrController))
                {
                    try
                    {
                        value = (Controller)Activator.CreateInstance(typeof(FpiHsController), parameters);
                    }
                    catch
                    {
                        throw error;
                    }
                }
                else if (controllerType == typeof(FpiHsController))
                {
                    try
                    {
                        value = (Controller)Activator.CreateInstance(typeof(FpiHrController), parameters);
                    }
                    catch
                    {
                        throw error;
                    }
                }
                else
                {
                    throw error;
                }
            }

            return value;
        }
        #region InitializeController
        /// <summary>
        /// Shared by both constructors and ResetProduction. It stores protocol and address, gets
        /// module from the subclass, takes information either from the unit or as a clone of the
        /// given ModuleInformation, builds one Channel per channel and then recreates every
        /// per-channel array. Running it again discards all buffered acquisition data, monitoring
        /// flags and current values.
        /// </summary>
        private void InitializeController(ProtocolBase protocol, AddressBase address, ModuleInformationBase newInformation)
        {
            this.protocol = protocol;
            this.address = address;

            if (newInformation == null)
            {
                // Information n'existe pas on va la chercher dans le boitier.    
                // Use the module information
                module = GetRawController(protocol, address);
                // Passing null asks the module for fresh information read from the unit.
                information = module.GetInformation(null);
                channels = new Channel[information.NumberOfChannels];
                for (int i = 0; i < information.NumberOfChannels; i++)
                {
                    channels[i] = new Channel(syncController, i, information, module);
                }
            }
            else
            {
                // Information existe, il faut verifier son type.
                if (newInformation.GetType() == typeof(ModuleInformation))
                {
                    // Only an exact ModuleInformation is accepted, since GetType is compared, so a
                    // subclass is rejected; the controller stores what Clone returns, not the
                    // caller's reference.
                    information = (ModuleInformation)newInformation.Clone();
                    // Use the provided information
                    module = GetRawController(protocol, address);
                    channels = new Channel[information.NumberOfChannels];
                    for (int i = 0; i < information.NumberOfChannels; i++)
                    {
                        channels[i] = new Channel(syncController, i, information, module);
                    }
                }
                else
                {
                    throw new ArgumentException("Parameter is not ModuleInformation type.", "newInformation");
                }
            }


            // Every per-channel array is sized from information.NumberOfChannels, so all of them
            // share the index channelNumber - 1.
            acquisitionManagement = new AcquisitionManagement[information.NumberOfChannels];
            currentValues = new CurrentValue[information.NumberOfChannels];
            monitoringChannels = new Boolean[information.NumberOfChannels];
            monitoringUnitType = new UnitType[information.NumberOfChannels];
            for (int i = 0; i < currentValues.Length; i++)
            {
                currentValues[i] = new CurrentValue();
                monitoringChannels[i] = false;
                acquisitionManagement[i] = new AcquisitionManagement();
                // Each channel starts with monitoring off in PhysicalUnitUser, an empty current
                // value and an acquisition record without buffer.
                monitoringUnitType[i] = UnitType.PhysicalUnitUser;
            }
        }
        #endregion

        #region IController Membres

        /// <summary>
        /// Gets a copy of the module information.
        /// </summary>
        /// <returns>Copy of the ModuleInformation.</returns>
        public ModuleInformation Information
        {
            get
            {
                ModuleInformation value;
                lock (syncController)
                {
                    // Offset, unit, phenomenon and gage factor are refreshed from the unit for
                    // every channel before cloning, so each read costs device calls per channel;
                    // the lock keeps those calls from interleaving with other commands.
                    RefreshChannels();
                    value = (ModuleInformation)information.Clone();
                }
                return value;
            }
        }

        /// <summary>
        /// Determine if the controller can be contacted.
        /// </summary>
        /// <returns>True if the controller was successfully pinged, false otherwise.</returns>
        public Boolean Ping()
        {
            lock (syncController)
            {
                try
                {
                    // Any successful firmware-info exchange counts as reachable. The scratch
                    // ModuleInformation is discarded, and any exception, whatever its cause, gives
                    // false.
                    module.GetFirmwareInfo(new ModuleInformation());
                }
                catch
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Reset the controller.
        /// </summary>
        public void Reset()
        {
            lock (syncController)
            {
                // Only the unit is reset; running acquisitions and the cached information are left
                // as they are, unlike ResetToDefault.
                module.Reset();
            }
        }

        /// <summary>
        /// Reset all parameter to customer initialisation.
        /// </summary>
        public void ResetToDefault()
        {
            lock (syncController)
            {
                // Acquisitions are stopped first, each failure ignored, then the unit is reset and
                // its information read again and the channels rebuilt, so the cached state matches
                // the defaults.
                StopAcquisitionAll();
                module.ResetToDefault();
                information = module.GetInformation(null);
                channels = new Channel[information.NumberOfChannels];
                for (int i = 0; i < information.NumberOfChannels; i++)
                {
                    channels[i] = new Channel(syncController, i, information, module);
                }
            }
        }

        #endregion

        #region IMonitoringController Membres

        /// <summary>
        /// Like IMonitoringController.Start, but with a caller-chosen unit type that
        /// ReadCurrentValue then uses. The flag and unit type are set before the channel is added
        /// to the MonitoringWorker, with no lock taken.
        /// </summary>
        void ILansavikRestrictedMonitoring.Start(int channelNumber, UnitType unitType)
        {
            MonitoringWorker monitoring = MonitoringWorker.GetInstance(protocol);
            monitoringChannels[channelNumber - 1] = true;
            monitoringUnitType[channelNumber - 1] = unitType;
            monitoring.Add(information.SerialNumber, channelNumber, this);
        }

        /// <summary>
        /// Reads the unit directly in the requested unit type under syncController, bypassing the
        /// cached currentValues and without needing monitoring to be running.
        /// </summary>
        CurrentValue ILansavikRestrictedMonitoring.GetCurrentValue(int channelNumber, UnitType unitType)
        {
            CurrentValue value;
            lock (syncController)
            {
                value = module.GetCurrentValue(channelNumber, unitType);
            }
            return value;
        }

        #endregion

        #region ILansavikRestrictedAcquisition Membres

        void ILansavikRestrictedAcquisition.Start(int channelNumber, bool logStatus, UnitType unitType)
        {
            StartAcquisition(channelNumber, logStatus, unitType);
        }
        void ILansavikRestrictedAcquisition.Start(int channelNumber, bool logStatus, UnitType unitType, int nbOfData)
        {
            // Blocks until nbOfData samples are buffered or the acquisition stops; see
            // AutoStopAcquisition.
            AutoStopAcquisition(channelNumber, logStatus, unitType, nbOfData);
        }

        #endregion

        #region ILansavikRestrictedResetProduction Membres

        void ILansavikRestrictedResetProduction.ResetProduction()
        {
            lock (syncController)
            {
                // The unit's production reset is followed by a full re-initialisation that
                // re-reads information and replaces module, channels and all per-channel state, so
                // any buffered acquisition data is lost; internalInformation is not read again
                // here.
                module.ResetProduction();
                InitializeController(protocol, address, null);
            }
        }

        #endregion

        #region ILansavikRestrictedWLILamp Membres

        void ILansavikRestrictedWLILamp.SetLamp(int channelNumber, WLILampState state)
        {
            // Lamp calls go straight to the module without taking syncController.
            module.SetLamp(channelNumber, state);
        }

        WLILampState ILansavikRestrictedWLILamp.GetLamp(int channelNumber)
        {
            return module.GetLamp(channelNumber);
        }

        #endregion

        #region ILansavikRestrictedWLISignal Membres

        /// <summary>
        /// Starts a raw signal capture on the unit, then polls until a non-empty array arrives. A
        /// failure whose InnerException is a MessageCommandStatusException with status
        /// CommandPending means the unit is still busy: within AcqRequestPendingTimeout of the
        /// start the loop polls again without counting a retry, after that a TimeoutException ends
        /// the call. Any other failure is recorded and counted, and reaching
        /// protocol.Configuration.NumberOfRetry counted failures throws a ListException holding all
        /// of them.
        /// </summary>
        int[] ILansavikRestrictedWLISignal.Raw(int channelNumber)
        {
            List<Exception> errors = null;
            int retry = 0;

            lock (syncController)
            {
                // Range check under the lock, before any command is sent; valid channels are 1 to
                // NumberOfChannels.
                if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
                {
                    throw new ArgumentOutOfRangeException("channelNumber");
                }
                module.StartRawSignalAcquisition(channelNumber);

                int[] data = new int[0];
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();
                // Example with NumberOfRetry = 3: two non-pending failures are recorded as Retry
                // number 0 and 1, the third makes retry 3 and throws a ListException with three
                // entries; pending replies in between do not advance retry.
                while (data.Length == 0)
                {
                    try
                    {
                        try
                        {
                            data = module.GetRawSignalAcquisition(channelNumber);
                        }
                        catch (Exception error)
                        {
                            // Only the inner exception is examined, so a status exception thrown
                            // directly instead of wrapped counts as an ordinary failure.
                            MessageCommandStatusException message = error.InnerException as MessageCommandStatusException;
                            if (message != null)
                            {
                                if (message.Status != MessageStatus.CommandPending)
                                {
                                    // A definite status other than pending is passed to the outer
                                    // handler, where it counts as one retry.
                                    throw message;
                                }
                                // The stopwatch runs from the start of the call, not from the
                                // first pending reply, and is not restarted after counted
                                // failures.
                                if (stopWatch.ElapsedMilliseconds > AcqRequestPendingTimeout)
                                {
                                    throw new TimeoutException("Timeout. Request always pending.");
                                }
                            }
                            else
                            {
                                throw error;
                            }
                        }
                    }
                    catch (TimeoutException error)
                    {
                        // TimeoutException is rethrown ahead of the general handler, so a pending
                        // timeout is never retried.
                        throw error;
                    }
                    catch (Exception error)
                    {
                        if (errors == null)
                        {
                            errors = new List<Exception>();
                        }
                        errors.Add(new Exception("Retry number " + retry.ToString(), error));
                        retry++;
                        if (retry >= protocol.Configuration.NumberOfRetry)
                        {
                            throw new ListException("Number of retry overstepped.", errors.ToArray());
                        }
                    }
                }
                return data;
            }
        }

        /// <summary>
        /// Same start-then-poll loop as Raw, for the filtered signal: pending replies are polled
        /// again until 1000 ms have passed, other failures are retried up to NumberOfRetry and then
        /// reported together in a ListException.
        /// </summary>
        int[] ILansavikRestrictedWLISignal.PreFilter(int channelNumber)
        {
            List<Exception> errors = null;
            int retry = 0;

            lock (syncController)
            {
                if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
                {
                    throw new ArgumentOutOfRangeException("channelNumber");
                }
                module.StartFilteredSignalAcquisition(channelNumber);

                int[] data = new int[0];
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();
                while (data.Length == 0)
                {
                    try
                    {
                        try
                        {
                            data = module.GetFilteredSignalAcquisition(channelNumber);
                        }
                        catch (Exception error)
                        {
                            MessageCommandStatusException message = error.InnerException as MessageCommandStatusException;
                            if (message != null)
                            {
                                if (message.Status != MessageStatus.CommandPending)
                                {
                                    throw message;
                                }
                                if (stopWatch.ElapsedMilliseconds > AcqRequestPendingTimeout)
                                {
                                    throw new TimeoutException("Timeout. Request always pending.");
                                }
                            }
                            else
                            {
                                throw error;
                            }
                        }
                    }
                    catch (TimeoutException error)
                    {
                        throw error;
                    }
                    catch (Exception error)
                    {
                        if (errors == null)
                        {
                            errors = new List<Exception>();
                        }
                        errors.Add(new Exception("Retry number " + retry.ToString(), error));
                        retry++;
                        if (retry >= protocol.Configuration.NumberOfRetry)
                        {
                            throw new ListException("Number of retry overstepped.", errors.ToArray());
                        }
                    }
                }
                return data;
            }
        }
                
        /// <summary>
        /// Same loop as Raw, but the result is a WLISignal and polling ends on the first non-null
        /// object rather than on a non-empty array.
        /// </summary>
        WLISignal ILansavikRestrictedWLISignal.Complete(int channelNumber)
        {
            List<Exception> errors = null;
            int retry = 0;

            lock (syncController)
            {
                if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
                {
                    throw new ArgumentOutOfRangeException("channelNumber");
                }
                module.StartRawAndFilteredAcquisition(channelNumber);

                WLISignal wliSignal = null;
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();
                while (wliSignal == null)
                {
                    try
                    {
                        try
                        {
                            wliSignal = module.GetRawAndFilteredAcquisition(channelNumber);
                        }
                        catch (Exception error)
                        {
                            MessageCommandStatusException message = error.InnerException as MessageCommandStatusException;
                            if (message != null)
                            {
                                if (message.Status != MessageStatus.CommandPending)
                                {
                                    throw message;
                                }
                                if (stopWatch.ElapsedMilliseconds > AcqRequestPendingTimeout)
                                {
                                    throw new TimeoutException("Timeout. Request always pending.");
                                }
                            }
                            else
                            {
                                throw error;
                            }
                        }
                    }
                    catch (TimeoutException error)
                    {
                        throw error;
                    }
                    catch (Exception error)
                    {
                        if (errors == null)
                        {
                            errors = new List<Exception>();
                        }
                        errors.Add(new Exception("Retry number " + retry.ToString(), error));
                        retry++;
                        if (retry >= protocol.Configuration.NumberOfRetry)
                        {
                            throw new ListException("Number of retry overstepped.", errors.ToArray());
                        }
                    }
                }
                return wliSignal;
            }
        }

        #endregion

        #region ILansavikRestrictedCalibration Membres

        /// <summary>
        /// Get the bios informations of unit.
        /// </summary>
        /// <returns>Information about Bios.</returns>
        public BiosInformation GetBiosInfo()
        {
            BiosInformation value = null;
            try
            {
                // Enters the BIOS, reads its information, records the BIOS version and document
                // number in the cached information, then reboots. Every exception is swallowed: if
                // GotoBios or Info fails the result is null and information is unchanged; if only
                // Reboot fails the information read is still returned. With the base members,
                // which throw NotImplementedException, the result is null.
                GotoBios();
                value = Info();
                // Modification des informations de version du module
                information.Versions.Remove("Bios");
                // The Bios entry is removed first so that Add does not meet an existing key.
                information.Versions.Add("Bios", value.Version);
                information.BiosNumber = value.DocumentNumber;
                Reboot();
            }
            catch { }
            return value;
        }

        /// <summary>
        /// Go to bios.
        /// </summary>
        public virtual void GotoBios()
        {
            // In this base class each BIOS member, like the FPGA, CCD, clock and most calibration
            // members below, throws NotImplementedException or Exception; a unit type supports one
            // only by overriding it.
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        /// <summary>
        /// Get information of bios.
        /// </summary>
        /// <returns>The bios information.</returns>
        public virtual BiosInformation Info()
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        /// <summary>
        /// Reboot the bios.
        /// </summary>
        public virtual void Reboot()
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        /// <summary>
        /// Erase one section of the Bios.
        /// </summary>
        /// <param name="section">The section to erase.</param>
        public virtual void Erase(BiosSection section)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        /// <summary>
        /// Read a memory adress.
        /// </summary>
        /// <param name="address">The start position to read.</param>
        /// <param name="size">The number of byte to read.</param>
        /// <returns>MemoryInformation object.</returns>
        public virtual MemoryInformation Read(uint address, int size)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        /// <summary>
        /// Write a memory adress.
        /// </summary>
        /// <param name="info">The memory information to write.</param>
        public virtual void Write(MemoryInformation info)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        public virtual BiosStatusInformation Status()
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        /// <summary>
        /// Write a section in the bios.
        /// </summary>
        /// <param name="section">The section to write.</param>
        /// <param name="fileName">The complete path with name of the file to use.</param>
        /// <returns>True is succeed else false</returns>
        public virtual bool WriteToBios(BiosSection section, string fileName)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        private event ProgressChangedEventHandler writeToBiosProgressChanged;
        /// <summary>
        /// Handlers are combined without a lock: each attempt builds the new delegate from a
        /// snapshot of the field, and CompareExchange installs it only if the field still holds
        /// that snapshot; otherwise another thread changed it in between and the loop starts again
        /// from the new value. Remove works the same way with Delegate.Remove.
        /// </summary>
        public virtual event ProgressChangedEventHandler WriteToBiosProgressChanged
        {
            add
            {
                ProgressChangedEventHandler initial;
                ProgressChangedEventHandler calculated;
                do
                {
                    initial = writeToBiosProgressChanged;
                    calculated = (ProgressChangedEventHandler)Delegate.Combine(initial, value);
                }
                while (initial != Interlocked.CompareExchange<ProgressChangedEventHandler>
                    (ref writeToBiosProgressChanged, calculated, initial));
            }
            remove
            {
                ProgressChangedEventHandler initial;
                ProgressChangedEventHandler calculated;
                do
                {
                    initial = writeToBiosProgressChanged;
                    calculated = (ProgressChangedEventHandler)Delegate.Remove(initial, value);
                }
                while (initial != Interlocked.CompareExchange<ProgressChangedEventHandler>
                    (ref writeToBiosProgressChanged, calculated, initial));
            }
        }
        /// <summary>
        /// Raises the progress event synchronously on the calling thread; with no handlers it does
        /// nothing.
        /// </summary>
        protected void OnWriteToBiosProgressChanged(ProgressChangedEventArgs e)
        {
            if (writeToBiosProgressChanged != null)
            {
                writeToBiosProgressChanged(this, e);
            }
        }

        /// <summary>
        /// Generate the baseline.
        /// </summary>
        /// <param name="channelNumber">The number of the channel.</param>
        public virtual Calibration GenerateBaseline(int channelNumber)
        {
            // Builds a new baseline for one channel: forces the lamp to manual mode with economy
            // off, waits for the signal to settle, takes 64 raw signals, converts them with
            // CalculateBaseLine to the length of the unit's current baseline, and wraps the result
            // in a new Calibration stamped with channel, serial number, current time and the
            // current baseline's version. The finally block sets the lamp to manual with economy
            // on for any valid channel, whatever state it had before and even when generation
            // fails.
            Calibration value;
            try   
            {
                // Generation of baseline.
                if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
                {
                    throw new ArgumentOutOfRangeException("channelNumber");
                }
                // Wicked the lamp in ON state
                WLILampState lSignalLed = module.GetLamp(channelNumber);
                // The current lamp state is read and only mode and economy are changed, so its
                // other settings stay as they were during generation.
                lSignalLed.Mode = LampMode.Manual;
                lSignalLed.Economy = false;
                module.SetLamp(channelNumber, lSignalLed);

                // WAIT FOR the lamp to stabilize
                List<double> bufferLastValue = new List<double>();

                bool lampStabilized = false;
                double max = Double.NaN;
                double min = Double.NaN;

                System.Diagnostics.Stopwatch stabilization = new Stopwatch();
                stabilization.Start();

                // Each pass waits 200 ms, reads a diagnostic and keeps the last five SignalVolt
                // values; once five are held, the lamp counts as settled when their spread is at
                // most 5, so the earliest success comes after about one second. Example: readings
                // 101, 103, 100, 104, 102 give max 104 and min 100, a spread of 4, so the loop
                // ends.
                do
                {
                    // On prend un diag toute les 200ms et on garde les 5 derniere valeurs pour verifier si la lampe est stabilisée: 
                    // Si signal[maxi] - signal[min] <= 5volt, alors considerée stabilisée

                    // If lamp not stabilized in 10 seconds, failures
                    if (stabilization.ElapsedMilliseconds > 10000)
                    {
                        // The 10 s limit is checked before each wait, so a failure is reported on
                        // the pass after the limit; the exception leaves through finally, which
                        // resets the lamp.
                        throw new Exception("Timeout while stabilizing lamp");
                    }
                    System.Threading.Thread.Sleep(200);

                    Diagnostic diag = Diagnostic(channelNumber);

                    // Ajout de la valeur courante dans le buffer
                    bufferLastValue.Add(diag.SignalVolt);
                    // The oldest value is dropped so the window stays at five readings.
                    if (bufferLastValue.Count > 5)
                    {
                        bufferLastValue.RemoveAt(0);
                    }

                    if (bufferLastValue.Count == 5)
                    {
                        // Max and min both start at the oldest value; a value above max cannot
                        // also be below min, so the else-if still finds both extremes in one pass.
                        max = bufferLastValue[0];
                        min = bufferLastValue[0];

                        foreach (double current in bufferLastValue)
                        {
                            if (current > max)
                            {
                                max = current;
                            }
                            else if (current < min)
                            {
                                min = current;
                            }
                        }

                        if ((max - min) <= 5)
                        {
                            lampStabilized = true;
                        }
                    }

                } while (!lampStabilized);

                // Baseline is ratio of signal from COF depending of wavelength.
                // Acquisition of signal delivered by COF.
                Calibration baselineCalibrationPosition = ((ILansavikRestrictedCalibration)this).GetBaseline(channelNumber);
                // The stored baseline is fetched only for its length and version; with the base
                // GetBaseline, which throws, generation fails here and the lamp is reset.
                int baselineLength = baselineCalibrationPosition.Baseline.Length;
                // Get 64 raw signals.
                int[][] rawData = new int[64][];
                // 64 sequential calls to Raw, each with its own polling and retry rules; one
                // failing call aborts the whole generation.
                for (int j = 0; j < 64; j++)
                {
                    rawData[j] = ((ILansavikRestrictedWLISignal)this).Raw(channelNumber);
                }
                // Treatment of baseline, per pixel, average every signals of the 64 raw signals. If overstep 65535, put it to this value, if lower than 0 put it to 0.
                int[] baseline = CalculateBaseLine(channelNumber, rawData, baselineLength);

                // Backup of baseline
                value = new Calibration();
                // Context is erase
                value.Context = new CalibrationContext();
                // The context is new, so only channel, serial number, date and version are set and
                // other fields keep what a new CalibrationContext holds.
                value.Context.Channel = channelNumber;
                value.Context.ModuleSerialNumber = information.SerialNumber;
                value.Context.Date = DateTime.Now;
                value.Context.Version = baselineCalibrationPosition.Context.Version;
                value.Baseline = baseline;
            }
            finally
            {
                // Restoration du comportement de la lampe
                if ((channelNumber >= 1) && (channelNumber <= information.NumberOfChannels))
                {
                    // A new WLILampState is built rather than the one read earlier, so the final
                    // state has manual mode and economy on, with every other field as a new
                    // WLILampState has it.
                    WLILampState lampState = new WLILampState();
                    lampState.Mode = LampMode.Manual;
                    lampState.Economy = true;
                    module.SetLamp(channelNumber, lampState);
                }
            }
            return value;
        }

        /// <summary>
        /// Generate the baseline.
        /// </summary>
        /// <param name="channelNumber">The number of the channel.</param>
        /// <param name="state">The lamp state to use.</param>
        public Calibration GenerateBaselineLampState(int channelNumber, WLILampState state)
        {
            // Same steps as GenerateBaseline, but the lamp is driven with the caller's state
            // instead of forced manual mode, and the finally block applies that same state again,
            // so the lamp ends in the caller's state whether generation succeeds or fails. Unlike
            // GenerateBaseline, it is not virtual.
            Calibration value;
            try
            {
                // Generation of baseline.
                if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
                {
                    throw new ArgumentOutOfRangeException("channelNumber");
                }
                // Wicked the lamp in the requested state
                module.SetLamp(channelNumber, state);

                // WAIT FOR the lamp to stabilize
                List<double> bufferLastValue = new List<double>();

                bool lampStabilized = false;
                double max = Double.NaN;
                double min = Double.NaN;

                System.Diagnostics.Stopwatch stabilization = new Stopwatch();
                stabilization.Start();

                // Same settling test as GenerateBaseline: a reading every 200 ms, a window of
                // five, a spread of at most 5, and a 10 s limit.
                do
                {
                    // On prend un diag toute les 200ms et on garde les 5 derniere valeurs pour verifier si la lampe est stabilisée: 
                    // Si signal[maxi] - signal[min] <= 5volt, alors considerée stabilisée

                    // If lamp not stabilized in 10 seconds, failures
                    if (stabilization.ElapsedMilliseconds > 10000)
                    {
                        throw new Exception("Timeout while stabilizing lamp");
                    }
                    System.Threading.Thread.Sleep(200);

                    Diagnostic diag = Diagnostic(channelNumber);

                    // Ajout de la valeur courante dans le buffer
                    bufferLastValue.Add(diag.SignalVolt);
                    if (bufferLastValue.Count > 5)
                    {
                        bufferLastValue.RemoveAt(0);
                    }

                    if (bufferLastValue.Count == 5)
                    {
                        max = bufferLastValue[0];
                        min = bufferLastValue[0];

                        foreach (double current in bufferLastValue)
                        {
                            if (current > max)
                            {
                                max = current;
                            }
                            else if (current < min)
                            {
                                min = current;
                            }
                        }

                        if ((max - min) <= 5)
                        {
                            lampStabilized = true;
                        }
                    }

                } while (!lampStabilized);

                // Baseline is ratio of signal from COF depending of wavelength.
                // Acquisition of signal delivered by COF.
                Calibration baselineCalibrationPosition = ((ILansavikRestrictedCalibration)this).GetBaseline(channelNumber);
                // Only the stored baseline's length and version are used; its values play no part
                // in the new baseline.
                int baselineLength = baselineCalibrationPosition.Baseline.Length;
                // Get 64 raw signals.
                int[][] rawData = new int[64][];
                for (int j = 0; j < 64; j++)
                {
                    rawData[j] = ((ILansavikRestrictedWLISignal)this).Raw(channelNumber);
                }
                // Treatment of baseline, per pixel, average every signals of the 64 raw signals.
                // If overstep 65535, put it to this value, if lower than zero put it to 0.
                int[] baseline = CalculateBaseLine(channelNumber, rawData, baselineLength);

                // Backup of baseline
                value = new Calibration();
                // Context is erase
                value.Context = new CalibrationContext();
                value.Context.Channel = channelNumber;
                value.Context.ModuleSerialNumber = information.SerialNumber;
                value.Context.Date = DateTime.Now;
                value.Context.Version = baselineCalibrationPosition.Context.Version;
                value.Baseline = baseline;
            }
            finally
            {
                // Restoration du comportement de la lampe
                if ((channelNumber >= 1) && (channelNumber <= information.NumberOfChannels))
                {
                    // Applied for any valid channel, including after a failure in the settling
                    // loop or in Raw.
                    module.SetLamp(channelNumber, state);
                }
            }
            return value;
        }

        /// <summary>
        /// Calculate the baseline from raw data distribution.
        /// </summary>
        /// <param name="channelNumber">The number of the channel.</param>
        /// <param name="measurements">Raw point distribution.</param>
        /// <param name="baseLineLength">The result lenght.</param>
        /// <returns>The baseline.</returns>
        protected virtual int[] CalculateBaseLine(int channelNumber, int[][] measurements, int baseLineLength)
        {
            // For each pixel it sums that pixel over all measurements, divides by the number of
            // measurements, and stores 2^25 divided by the average, truncated to int and clamped
            // to 0..65535. A measurement shorter than the pixel index adds nothing but still
            // counts in the divisor, and an average of 0 gives 0.
            int nbMeasurements = measurements.Length;
            int[] baseline = new int[baseLineLength];

            for (int i = 0; i < baseLineLength; i++)
            {
                int sum = 0;
                int bslValue = 0;
                // get a morphoSignal
                for (int j = 0; j < nbMeasurements; j++)
                {
                    // Skips measurements that are shorter than the requested baseline length.
                    if (i < measurements[j].Length)
                    {
                        sum += measurements[j][i];
                    }
                }
                // calculate the average and max valeu of bsl 
                double average = (double)sum / nbMeasurements;
                if (average != 0)
                {
                    // Examples: an average of 1024 gives 33554432 / 1024 = 32768; an average of
                    // 2000 gives 16777.216, stored as 16777; an average of 512 gives 65536,
                    // clamped to 65535; a negative average gives a negative value, clamped to 0.
                    bslValue = (int)(Math.Pow(2, 25) / average);
                }

                if (bslValue > 65535)
                {
                    bslValue = 65535;
                }
                if (bslValue < 0)
                {
                    bslValue = 0;
                }
                baseline[i] = bslValue;
            }
            return baseline;
        }
        
        /// <summary>
        /// Get the baseline for channelNumber.
        /// </summary>
        /// <param name="channelNumber">The number of the channel.</param>
        /// <returns>The baseline information and the current provenance.</returns>
        public virtual Calibration GetBaseline(int channelNumber)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        /// <summary>
        /// Set the baseline for the concern channel.
        /// </summary>
        /// <param name="calibration">Baseline information and current provenance/</param>
        public virtual void SetBaseline(Calibration calibration)
        {
            throw new System.Exception("The method or operation is not implemented for this type of unit.");
        }

        /// <summary>
        /// Get the calibration table for the channelNumber.
        /// </summary>
        /// <param name="channelNumber">The number of the channel to use.</param>
        /// <returns>Calibration information and current provenance</returns>
        public virtual Calibration GetCalibrationTable(int channelNumber)
        {
            throw new System.Exception("The method or operation is not implemented for this type of unit.");
        }

        /// <summary>
        /// Set the calibration table for the concern channel.
        /// </summary>
        /// <param name="calibration">Calibration information and current provenance</param>
        public virtual void SetCalibrationTable(Calibration calibration)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }
                
        /// <summary>
        /// Get the complete calibration of the channelNumber.
        /// </summary>
        /// <param name="channelNumber">The number of the channel to use.</param>
        /// <returns>Complete calibration information and current provenance</returns>
        public virtual Calibration GetChannelCompleteCalibration(int channelNumber)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        /// <summary>
        /// Set the complete calibration of the concern channel.
        /// </summary>
        /// <param name="calibration">Complete calibration information and current provenance</param>
        public virtual void SetChannelCompleteCalibration(Calibration calibration)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        /// <summary>
        /// Get all complete calibration.
        /// </summary>
        /// <returns>Complete calibration information and current provenance</returns>
        public virtual Calibration[] GetUnitCompleteCalibration()
        {
            // Calls the interface's per-channel method for channels 1 to N and stores what Clone
            // returns for each. The base per-channel method throws, so this base version fails
            // unless a subclass overrides that method.
            ILansavikRestrictedCalibration restrictedCalibration = this;
            Calibration[] value = new Calibration[information.NumberOfChannels];
            for (int i = 0; i < information.NumberOfChannels; i++)
            {
                value[i] = (Calibration)restrictedCalibration.GetChannelCompleteCalibration(i + 1).Clone();
            }
            return value;
        }
        /// <summary>
        /// Set all completecalibration.
        /// </summary>
        /// <param name="calib">Complete calibration information and current provenance</param>
        public virtual void SetUnitCompleteCalibration(Calibration[] calib)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");            
        }

        #endregion

        #region IAcquisitionController Membres

        bool IAcquisitionController.AcquisitionRunning(int channelNumber)
        {
            if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }
            // Requires both the channel's Activated flag and the AcquisitionWorker still listing
            // this serial number and channel; see AcquisitionStarted.
            return AcquisitionStarted(channelNumber);
        }
        
        DateTime? IAcquisitionController.StartedDate(int channelNumber)
        {
            if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }
            // Returns the last start time even after the acquisition has stopped, and null if the
            // channel was never started.
            return AcquisitionStartedDate(channelNumber);
        }
                
        void IAcquisitionController.Start(int channelNumber, bool logStatus)
        {
            if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }
            // The plain start always acquires in PhysicalUnitUser.
            StartAcquisition(channelNumber, logStatus, UnitType.PhysicalUnitUser);
        }

        void IAcquisitionController.Start(int channelNumber, bool logStatus, ref ModuleInformationBase moduleInformation)
        {
            // Starts first and then hands back a clone of the information, so the copy carries the
            // rate StartAcquisition wrote into it.
            IAcquisitionController acquisitionController = this;
            acquisitionController.Start(channelNumber, logStatus);
            moduleInformation = (ModuleInformationBase)information.Clone();
        }

        void IAcquisitionController.Start(int channelNumber, bool logStatus, ref ModuleInformationBase moduleInformation, int nbOfData)
        {
            IAcquisitionController acquisitionController = this;
            acquisitionController.Start(channelNumber, logStatus, nbOfData);
            moduleInformation = (ModuleInformationBase)information.Clone();
        }

        void IAcquisitionController.Start(int channelNumber, bool logStatus, int nbOfData)
        {
            // The range check happens inside AutoStopAcquisition.
            AutoStopAcquisition(channelNumber, logStatus, UnitType.PhysicalUnitUser, nbOfData);
        }

        int IAcquisitionController.NumberOfAvailableData(int channelNumber)
        {
            int value = 0;

            if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }

            lock (syncAcquisition)
            {
                // Counts samples buffered since the last Data call, lost-sample NaN placeholders
                // included; 0 before the first start.
                AcquisitionManagement acquisitionManagementContext = acquisitionManagement[channelNumber - 1];
                if (acquisitionManagementContext.AcquisitionData == null)
                {
                    value = 0;
                }
                else
                {
                    value = acquisitionManagementContext.AcquisitionData.Measurements.Count;
                }
            }
            return value;
        }

        List<AcquisitionData> IAcquisitionController.Data()
        {
            List<AcquisitionData> data = new List<AcquisitionData>();
            // Drains every channel's buffer in the order of information.Channels; a channel never
            // started contributes null.
            foreach (ChannelInformationBase current in information.Channels)
            {
                ChannelInformation channel = (ChannelInformation)current;
                data.Add(((IAcquisitionController)this).Data(channel.Number));
            }
            return data;
        }

        AcquisitionData IAcquisitionController.Data(int channelNumber)
        {
            AcquisitionData data = null;

            if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }

            lock (syncAcquisition)
            {
                // The channel's buffer is swapped for a fresh one under syncAcquisition and a
                // clone of the old one is returned, so samples read afterwards go to the new
                // buffer. A fresh buffer is created even if acquisition is not running.
                AcquisitionManagement acquisitionManagementContext = acquisitionManagement[channelNumber - 1];
                if (acquisitionManagementContext.AcquisitionData != null)
                {
                    data = (AcquisitionData)acquisitionManagementContext.AcquisitionData.Clone();
                }

                acquisitionManagementContext.AcquisitionData = new AcquisitionData();
                // Index carries the running sample count: a buffer with Index 0 and 250 samples
                // makes the next Index 250; with no previous buffer the result is null and the new
                // buffer starts at 0.
                acquisitionManagementContext.AcquisitionData.Index = (data == null) ? 0UL : data.Index + (ulong)data.Measurements.Count;
                acquisitionManagementContext.AcquisitionData.StatusAvailable = acquisitionManagementContext.LogStatus;
                acquisitionManagementContext.AcquisitionData.ChannelNumber = channelNumber;
                acquisitionManagementContext.AcquisitionData.SerialNumber = information.SerialNumber;
                acquisitionManagementContext.AcquisitionData.Phenomenon = information.Channels[channelNumber - 1].Phenomenon;
                acquisitionManagementContext.AcquisitionData.Unit = information.Channels[channelNumber - 1].Unit;
                acquisitionManagementContext.AcquisitionData.Rate = information.Channels[channelNumber - 1].Rate;
            }

            return data;
        }

        AcquisitionData IAcquisitionController.Data(int channelNumber, int numberOfPoints)
        {
            // The block handed out: the first numberOfPoints buffered measurements, taken out of the channel's buffer.
            AcquisitionData data = null;
            AcquisitionManagement acquisitionManagementContext = null;

            if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }

            if (numberOfPoints < 0)
            {
                throw new ArgumentOutOfRangeException("numberOfPoints", "Cannot get negative number of points.");
            }

            lock (syncAcquisition)
            {
                acquisitionManagementContext = acquisitionManagement[channelNumber - 1];

                // numberOfPoints may be from 0 to the buffered count; 0 returns a block with no
                // samples, and a channel without buffer returns null whatever the count.
                if ((acquisitionManagementContext.AcquisitionData != null) && (numberOfPoints > acquisitionManagementContext.AcquisitionData.Measurements.Count))
                {
                    throw new ArgumentOutOfRangeException("numberOfPoints", "Not enough acquisition points.");
                }

                if (acquisitionManagementContext.AcquisitionData != null)
                {
                    data = new AcquisitionData();

                    data.ChannelNumber = channelNumber;
                    data.SerialNumber = information.SerialNumber;
                    data.StatusAvailable = acquisitionManagementContext.LogStatus;
                    data.Phenomenon = information.Channels[channelNumber - 1].Phenomenon;
                    data.Unit = information.Channels[channelNumber - 1].Unit;
                    data.Rate = information.Channels[channelNumber - 1].Rate;

                    // Samples are moved from the front, so the rest keep their order and the next
                    // call continues where this one stopped.
                    data.Measurements.AddRange(acquisitionManagementContext.AcquisitionData.Measurements.GetRange(0, numberOfPoints));
                    acquisitionManagementContext.AcquisitionData.Measurements.RemoveRange(0, numberOfPoints);

                    if (acquisitionManagementContext.LogStatus)
                    {
                        // Invalid-sample records hold 1-based buffer positions and are added with
                        // increasing positions. Those within the taken range move to the returned
                        // block and the rest are shifted down. Example: records at 3 and 7 with
                        // numberOfPoints 5 move record 3 out and renumber 7 to 2.
                        while ((acquisitionManagementContext.AcquisitionData.InvalidMeasurements.Count > 0)
                            && (acquisitionManagementContext.AcquisitionData.InvalidMeasurements[0].MeasurementNumber <= numberOfPoints))
                        {
                            data.InvalidMeasurements.Add((InvalidMeasurement)acquisitionManagementContext.AcquisitionData.InvalidMeasurements[0].Clone());
                            acquisitionManagementContext.AcquisitionData.InvalidMeasurements.RemoveAt(0);
                        }
                        foreach (InvalidMeasurement current in acquisitionManagementContext.AcquisitionData.InvalidMeasurements)
                        {
                            current.MeasurementNumber -= numberOfPoints;
                        }
                    }
                }
            }
            return data;
        }

        int IAcquisitionController.NumberOfPointsRequiredToFireEvent
        {
            get
            {
                return numberOfPointsRequiredToFireEvent;
            }
            set
            {
                lock (syncAcquisition)
                {
                    // Values below 1 are refused. The threshold is compared with the buffered
                    // count after each block in ReadAcquisitionData, so with 125 the event fires
                    // on every block that leaves 125 or more samples buffered.
                    if (value < 1)
                    {
                        throw new ArgumentException("Value cannot be lower than 0.");
                    }
                    numberOfPointsRequiredToFireEvent = value;
                }
            }
        }

        /// <summary>
        /// Handlers run synchronously on the thread that called ReadAcquisitionData.
        /// </summary>
        private void OnAcquisitionDataAvailable(AcquisitionDataAvailableEventArgs e)
        {
            if (acquisitionDataAvailableEvent != null)
            {
                acquisitionDataAvailableEvent(this, e);
            }
        }

        private void OnAcquisitionError(AcquisitionErrorEventArgs e)
        {
            if (acquisitionErrorEvent != null)
            {
                acquisitionErrorEvent(this, e);
            }
        }

        event AcquisitionDataAvailableEventHandler IAcquisitionController.AcquisitionDataAvailable
        {
            add 
            {
                lock (syncController)
                {
                    acquisitionDataAvailableEvent += value;
                }
            }
            remove 
            { 
                acquisitionDataAvailableEvent -= value; 
            }
        }

        event AcquisitionErrorEventHandler IAcquisitionController.AcquisitionError
        {
            add 
            {
                lock (syncController)
                {
                    acquisitionErrorEvent += value;
                }
            }

            remove 
            { 
                acquisitionErrorEvent -= value; 
            }
        }
        #endregion

        #region ILansavikRestrictedAcquisition Window Method

        /// <summary>
        /// Fixed-size acquisition that blocks the caller: it refuses a channel already acquiring,
        /// starts it, polls every 10 ms until at least nbOfData samples are buffered or the
        /// acquisition is no longer running, stops it, and trims the buffer to nbOfData samples.
        /// The samples stay in the channel buffer for the caller to collect with Data. There is no
        /// time limit; the wait ends only through enough data or the acquisition stopping.
        /// </summary>
        private void AutoStopAcquisition(int channelNumber, bool logStatus, UnitType unitType, int nbOfData)
        {
            IAcquisitionController acquisition = this;

            if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }

            if (nbOfData < 1)
            {
                throw new ArgumentOutOfRangeException("nbOfData");
            }

            if (acquisition.AcquisitionRunning(channelNumber))
            {
                throw new Exception("Acquisition already started.");
            }

            StartAcquisition(channelNumber, logStatus, unitType);

            do
            {
                Thread.Sleep(10);
            }
            while ((acquisition.NumberOfAvailableData(channelNumber) < nbOfData) && acquisition.AcquisitionRunning(channelNumber));

            acquisition.Stop(channelNumber);

            lock (syncAcquisition)
            {
                AcquisitionData data = acquisitionManagement[channelNumber - 1].AcquisitionData;
                // Example: nbOfData 100 with 112 buffered gives an overstep of 12, so samples 101
                // to 112 are removed together with any invalid-sample records numbered above 100.
                // A negative overstep, when acquisition stopped early, leaves the shorter buffer
                // as it is.
                int overstep = data.Measurements.Count - nbOfData;

                if (overstep > 0)
                {
                    data.Measurements.RemoveRange(nbOfData, overstep);
                    if (logStatus)
                    {
                        // The i-- after RemoveAt keeps the loop on the element that moved into the
                        // removed slot.
                        for (int i = 0; i < data.InvalidMeasurements.Count; i++)
                        {
                            if (data.InvalidMeasurements[i].MeasurementNumber > nbOfData)
                            {
                                data.InvalidMeasurements.RemoveAt(i);
                                i--;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the Activated flag without a lock of its own; StartAcquisition calls it while
        /// holding syncAcquisition.
        /// </summary>
        private bool AcquisitionStarted(int channelNumber)
        {
            bool started = false;
            AcquisitionWorker worker = AcquisitionWorker.GetInstance(protocol);

            started = acquisitionManagement[channelNumber - 1].Activated;
            started = started && worker.OnAcquisition(information.SerialNumber, channelNumber);
            
            return started;
        }

        private DateTime? AcquisitionStartedDate(int channelNumber)
        {
            DateTime? acquisitionStartedDate = null;
            lock (syncAcquisition)
            {
                acquisitionStartedDate = acquisitionManagement[channelNumber - 1].StartedDate;
            }
            return acquisitionStartedDate;
        }

        void IAcquisitionController.Stop(int channelNumber)
        {
            if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }
            StopAcquisition(channelNumber);
        }
        void IAcquisitionController.StopAll()
        {
            // Stops every channel in turn, ignoring each failure.
            StopAcquisitionAll();
        }

        /// <summary>
        /// Pulls one block from the unit for an active channel and appends it to the channel
        /// buffer. Lost samples, seen as a gap between expected and received time stamp, are filled
        /// with NaN; with status logging each NaN, lost or received, gets an InvalidMeasurement
        /// holding its 1-based buffer position. The last sample becomes the current value, and the
        /// data-available event fires when the buffer holds at least the threshold. Returns false
        /// for an inactive channel or on any error.
        /// </summary>
        bool IAcquisitionController.ReadAcquisitionData(int channelNumber, out uint dataReceived, out uint dataLost)
        {
            int channelNb = channels.Length;
            dataReceived = 0;
            dataLost = 0;
            try
            {
                // Processing all event
                if (acquisitionManagement[channelNumber - 1].Activated)
                {
                    RawController.AcquisitionRetreivedData retreivedData = null;
                    lock (syncController)
                    {
                        retreivedData = module.GetAcquisitionData(channelNumber);
                        // dataReceived reports the block size even if the block is then refused
                        // for its channel number.
                        dataReceived = (uint)retreivedData.Data.Count;
                    }

                    // The channel reported by the unit is checked against the channel count and
                    // chooses the buffer, while events and error handling use the requested
                    // channelNumber.
                    if ((retreivedData.ChannelNumber < 1) || (retreivedData.ChannelNumber > channelNb))
                    {
                        throw new ArgumentOutOfRangeException("Channel number error.");
                    }

                    AcquisitionManagement acquisitionManagementContext;
                    lock (syncAcquisition)
                    {
                        acquisitionManagementContext = acquisitionManagement[retreivedData.ChannelNumber - 1];
                    }

                    // Check if we loosed somes measurements
                    if (acquisitionManagementContext.TimeStamp != retreivedData.TimeStamp)
                    {
                        uint nbOfLostData;
                        // Example: expected stamp 100 and received stamp 103 mean three lost
                        // samples, so three NaN placeholders go in before the block. A received
                        // stamp below the expected one counts as no loss; either way the expected
                        // stamp is resynchronised to the received one.
                        if (acquisitionManagementContext.TimeStamp > retreivedData.TimeStamp)
                        {
                            nbOfLostData = 0;
                        }
                        else
                        {
                            nbOfLostData = retreivedData.TimeStamp - acquisitionManagementContext.TimeStamp;
                        }
                        dataLost = nbOfLostData;

                        lock (syncAcquisition)
                        {
                            // increment capacity buffer
                            acquisitionManagementContext.AcquisitionData.Measurements.Capacity = acquisitionManagementContext.AcquisitionData.Measurements.Count + (int)nbOfLostData;
                            if (acquisitionManagementContext.LogStatus)
                            {
                                acquisitionManagementContext.AcquisitionData.InvalidMeasurements.Capacity = acquisitionManagementContext.AcquisitionData.InvalidMeasurements.Count + (int)nbOfLostData;
                            }
                            // The uint loop uses !=, so zero lost samples means no iterations.
                            for (uint timeStamp = 0; timeStamp != nbOfLostData; timeStamp++)
                            {
                                acquisitionManagementContext.AcquisitionData.Measurements.Add(double.NaN);
                                if (acquisitionManagementContext.LogStatus)
                                {
                                    InvalidMeasurement imeas = new InvalidMeasurement();
                                    // Count after Add is the 1-based position of the placeholder
                                    // just appended.
                                    imeas.MeasurementNumber = acquisitionManagementContext.AcquisitionData.Measurements.Count;
                                    imeas.Status = AcquisitionDataStatus.Lost;
                                    acquisitionManagementContext.AcquisitionData.InvalidMeasurements.Add(imeas);
                                }
                            }
                        }
                        // From here the expected stamp equals the block's stamp; adding the block
                        // size afterwards makes it the stamp expected on the next block.
                        acquisitionManagementContext.TimeStamp = retreivedData.TimeStamp;
                    }
                    lock (syncAcquisition)
                    {
                        // increment capacity buffer
                        acquisitionManagementContext.AcquisitionData.Measurements.Capacity = acquisitionManagementContext.AcquisitionData.Measurements.Count + retreivedData.Data.Count;
                    }
                    if (acquisitionManagementContext.LogStatus)
                    {
                        // Find the values not a number
                        List<double> invalidMeasurement = retreivedData.Data.FindAll(InvalidMeasurements);
                        // Check if they are invalid measurement
                        if (invalidMeasurement.Count > 0)
                        {
                            lock (syncAcquisition)
                            {
                                //capacity buffer invalid measurements
                                acquisitionManagementContext.AcquisitionData.InvalidMeasurements.Capacity = acquisitionManagementContext.AcquisitionData.InvalidMeasurements.Count + invalidMeasurement.Count;
                                // Transfer values to buffer
                                foreach (double value in retreivedData.Data)
                                {
                                    // Each NaN received from the unit is recorded with status
                                    // NoSignal, unlike gap placeholders, which get status Lost.
                                    acquisitionManagementContext.AcquisitionData.Measurements.Add(value);
                                    // Check if the value is valid
                                    if (double.IsNaN(value))
                                    {
                                        InvalidMeasurement imeas = new InvalidMeasurement();
                                        imeas.MeasurementNumber = acquisitionManagementContext.AcquisitionData.Measurements.Count;
                                        imeas.Status = AcquisitionDataStatus.NoSignal;
                                        acquisitionManagementContext.AcquisitionData.InvalidMeasurements.Add(imeas);
                                    }
                                }
                            }
                        }
                        else
                        {
                            lock (syncAcquisition)
                            {
                                // Transfer values to buffer
                                acquisitionManagementContext.AcquisitionData.Measurements.AddRange(retreivedData.Data);
                            }
                        }
                    }
                    else
                    {
                        lock (syncAcquisition)
                        {
                            // Transfer values to buffer
                            acquisitionManagementContext.AcquisitionData.Measurements.AddRange(retreivedData.Data);
                        }
                    }
                    // Increment time stamp
                    acquisitionManagementContext.TimeStamp += (uint)retreivedData.Data.Count;
                    // Update current value
                    lock (syncController)
                    {
                        // An empty block leaves the current value unchanged.
                        if (retreivedData.Data.Count > 0)
                        {
                            currentValues[retreivedData.ChannelNumber - 1].Value = retreivedData.Data[retreivedData.Data.Count - 1];
                            currentValues[retreivedData.ChannelNumber - 1].Exception = null;
                        }
                    }
                    // The event carries only serial number and channel; handlers fetch the samples
                    // with Data.
                    int numberOfPoints = acquisitionManagementContext.AcquisitionData.Measurements.Count;
                    if (numberOfPoints >= numberOfPointsRequiredToFireEvent)
                    {
                        AcquisitionDataAvailableEventArgs eventArgs = new AcquisitionDataAvailableEventArgs();
                        // Fill in event
                        eventArgs.ModuleSerialNumber = information.SerialNumber;
                        eventArgs.ChannelNumber = channelNumber;
                        // Execute event
                        OnAcquisitionDataAvailable(eventArgs);
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception error)
            {
                // Every exception in the method ends here, including the channel-number check and
                // exceptions from data-available handlers; the error event is raised before the
                // current value is set to NaN.
                AcquisitionErrorEventArgs eventArgs = new AcquisitionErrorEventArgs();
                // Fill in event
                eventArgs.ModuleSerialNumber = information.SerialNumber;
                eventArgs.ChannelNumber = channelNumber;
                eventArgs.Error = error;
                // Execute event
                OnAcquisitionError(eventArgs);
                lock (syncController)
                {
                    currentValues[channelNumber - 1].Value = double.NaN;
                    currentValues[channelNumber - 1].Exception = error;
                }
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Starts a channel on the unit unless it is already acquiring, in which case nothing is
        /// started but monitoring is still removed. Both locks are held while the buffer is
        /// prepared and the device started. On any failure the device acquisition is stopped, its
        /// errors ignored, and an Exception wrapping the cause is thrown with Activated left false;
        /// only after success is the channel marked active and registered with the
        /// AcquisitionWorker.
        /// </summary>
        private void StartAcquisition(int channelNumber, bool logStatus, UnitType unitType)
        {
            lock (syncController)
            {
                lock (syncAcquisition)
                {
                    if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
                    {
                        throw new ArgumentOutOfRangeException("channelNumber");
                    }
                    // Verifie si l'aquisition a pas déjà été démarrée. Si une est en cours actuellment, on ignore le démarrage.
                    if (!AcquisitionStarted(channelNumber))
                    {
                        try
                        {
                            AcquisitionManagement am = acquisitionManagement[channelNumber - 1];

                            // Set information object rate
                            information.Channels[channelNumber - 1].Rate = Channels[channelNumber - 1].Rate;

                            // New acquisition data buffer
                            am.AcquisitionData = new AcquisitionData();
                            am.AcquisitionData.ChannelNumber = channelNumber;
                            am.AcquisitionData.SerialNumber = information.SerialNumber;
                            am.AcquisitionData.StatusAvailable = logStatus;
                            am.AcquisitionData.Phenomenon = information.Channels[channelNumber - 1].Phenomenon;
                            am.AcquisitionData.Unit = information.Channels[channelNumber - 1].Unit;
                            am.AcquisitionData.Rate = information.Channels[channelNumber - 1].Rate;
                            // The expected stamp restarts at 0 for each acquisition, so a first
                            // block carrying a larger stamp is preceded by NaN placeholders for
                            // the gap.
                            am.TimeStamp = 0;

                            // Sauvegarde de la configuration de l'unité tel que définie par l'utilisateur.
                            ChannelInformation save = (ChannelInformation)information.Channels[channelNumber - 1].Clone();
                            // Update the ChannelInformation with Meas_Type information for wavelength
                            ChannelInformation channel = (ChannelInformation)information.Channels[channelNumber - 1];
                            // channel is the same object as information.Channels[channelNumber -
                            // 1], so these unit assignments change the cached information until
                            // the restore below.
                            switch (unitType)
                            {
                                case UnitType.Default:
                                    // AD count
                                    channel.Unit = Unit.ADC;
                                    break;
                                case UnitType.None:
                                    // mV
                                    channel.Unit = Unit.MilliVolt;
                                    break;
                                case UnitType.Physical:
                                    //Pm
                                    channel.Unit = Unit.Picometer;
                                    break;
                                // Unknown unit types fall through to PhysicalUnitUser and leave the
                                // channel unchanged.
                                default:
                                case UnitType.PhysicalUnitUser:
                                    // don't change
                                    break;
                            }

                            // StartAcquisition with the good information.
                            module.StartAcquisition(channel, unitType);
                            // The start time is taken only after the device has accepted the
                            // start.
                            am.StartedDate = DateTime.Now;

                            // Refreshing gage factor
                            module.GetClientConfigGageFactor((ChannelInformation)information.Channels[channelNumber - 1]);

                            // Check if sensorinformation is updated
                            if (information.Channels[channelNumber - 1].Sensor == null)
                            {
                                // A channel whose information has no sensor is treated as a failed
                                // start and goes through the catch, which stops the device
                                // acquisition.
                                throw new Exception("Bad sensor configuration.");
                            }

                            // Restauration des informations.
                            switch (unitType)
                            {
                                // For unit types other than PhysicalUnitUser, the saved copy is put back, so
                                // information keeps the user's unit after the temporary change.
                                case UnitType.Default:
                                    // AD count
                                    information.Channels[channelNumber - 1] = (ChannelInformation)save.Clone();
                                    break;
                                case UnitType.None:
                                    // mV
                                    information.Channels[channelNumber - 1] = (ChannelInformation)save.Clone();
                                    break;
                                case UnitType.Physical:
                                    //Pm
                                    information.Channels[channelNumber - 1] = (ChannelInformation)save.Clone();
                                    break;
                                default:
                                case UnitType.PhysicalUnitUser:
                                    break;
                            }
                        }
                        catch (Exception error)
                        {
                            try
                            {
                                // Uses information as it stands, which after a failure before the
                                // restore still holds the temporary unit.
                                module.StopAcquisition((ChannelInformation)information.Channels[channelNumber - 1]);
                            }
                            catch (Exception) { }
                            throw new Exception("StartAcquisition error.", error);
                        }
                        // Activate reading of the data from the unit.
                        acquisitionManagement[channelNumber - 1].Activated = true;
                        // LogStatus decides later whether ReadAcquisitionData keeps invalid-sample
                        // records; the buffer's StatusAvailable was set to the same value above.
                        acquisitionManagement[channelNumber - 1].LogStatus = logStatus;
                        // Start Acquisitionworker.
                        AcquisitionWorker worker = AcquisitionWorker.GetInstance(protocol);
                        // Registered with the buffer's rate, which came from the Channel object's
                        // rate above.
                        worker.Add(information.SerialNumber, channelNumber, acquisitionManagement[channelNumber - 1].AcquisitionData.Rate, this);

                    }
                }
            }
            // Stop monitoring
            MonitoringWorker monitoring = MonitoringWorker.GetInstance(protocol);
            // Runs outside the locks on every call, so a monitored channel is taken off the
            // MonitoringWorker while acquisition runs; StopAcquisition adds it back if its
            // monitoring flag is still set.
            monitoring.Remove(information.SerialNumber, channelNumber);
        }

        /// <summary>
        /// Deregisters and deactivates under syncAcquisition first so no further blocks are read,
        /// then stops the device under syncController, ignoring device errors. The buffer is kept
        /// for Data. If the channel's monitoring flag is set, it is handed back to the
        /// MonitoringWorker.
        /// </summary>
        private void StopAcquisition(int channelNumber)
        {
            if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }

            lock (syncAcquisition)
            {
                AcquisitionWorker acquisitionWorker = AcquisitionWorker.GetInstance(protocol);
                acquisitionWorker.Remove(information.SerialNumber, channelNumber);
                acquisitionManagement[channelNumber - 1].Activated = false;
            }
            // Stop The Acquisition
            lock (syncController)
            {
                try
                {
                    module.StopAcquisition((ChannelInformation)information.Channels[channelNumber - 1]);
                }
                catch { }
            }

            // restart monitoring, if monitoring was running
            if (monitoringChannels[channelNumber - 1])
            {
                // Start monitoring
                MonitoringWorker monitoring = MonitoringWorker.GetInstance(protocol);
                monitoring.Add(information.SerialNumber, channelNumber, this);
            }
        }

        /// <summary>
        /// Stop all acquisition already started.
        /// </summary>
        private void StopAcquisitionAll()
        {
            for (int i = 0; i < acquisitionManagement.Length; i++)
            {
                try
                {
                    StopAcquisition(i + 1);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Predicate for List.FindAll: true only for NaN, the marker the buffer uses for lost and
        /// invalid samples.
        /// </summary>
        private static bool InvalidMeasurements(double value)
        {
            if (double.IsNaN(value))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region IMonitoringController Window Method

        /// <summary>
        /// Sets the flag and unit type before registering, so the worker's reads already see them.
        /// Starting monitoring on a channel that is acquiring still registers it; ReadCurrentValue
        /// then skips the device read while Activated is true.
        /// </summary>
        void IMonitoringController.Start(int channelNumber)
        {
            MonitoringWorker monitoring = MonitoringWorker.GetInstance(protocol);
            monitoringChannels[channelNumber - 1] = true;
            monitoringUnitType[channelNumber - 1] = UnitType.PhysicalUnitUser;
            monitoring.Add(information.SerialNumber, channelNumber, this);
        }

        void IMonitoringController.Stop(int channelNumber)
        {
            MonitoringWorker monitoring = MonitoringWorker.GetInstance(protocol);
            // Clearing the flag also keeps StopAcquisition from restarting monitoring for this
            // channel later.
            monitoringChannels[channelNumber - 1] = false;
            monitoring.Remove(information.SerialNumber, channelNumber);
        }

        void IMonitoringController.StopAll()
        {
            for (int i = 0; i < monitoringChannels.Length; i++)
            {
                ((IMonitoringController)this).Stop(i + 1);
            }
        }

        CurrentValue IMonitoringController.GetCurrentValue(int channelNumber)
        {
            CurrentValue value;
            lock (syncController)
            {
                if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
                {
                    throw new ArgumentOutOfRangeException("channelNumber");
                }
                // Returns a clone of the cached value with no device call; it holds whatever the
                // last acquisition block or monitoring read left, NaN with an Exception after a
                // failure.
                value = (CurrentValue)currentValues[channelNumber - 1].Clone();
            }
            return value;
        }

        /// <summary>
        /// Refreshes the cached value from the unit only for a monitored channel that is not
        /// acquiring, in its monitoring unit type; in every other case it does nothing and returns
        /// true. The locks are taken in the same order as in StartAcquisition, so a start cannot
        /// slip between the Activated check and the read. A failure stores NaN and the exception
        /// and returns false.
        /// </summary>
        bool IMonitoringController.ReadCurrentValue(int channelNumber)
        {
            lock (syncController)
            {
                lock (syncAcquisition)
                {
                    // Processing diagnostic if no acquisition
                    // Do not go with Exception case if Monitoring only
                    try
                    {
                        if (monitoringChannels[channelNumber - 1] && !acquisitionManagement[channelNumber - 1].Activated)
                        {
                            // The whole CurrentValue object is replaced by the module's, not
                            // updated in place.
                            currentValues[channelNumber - 1] = module.GetCurrentValue(channelNumber, monitoringUnitType[channelNumber - 1]);
                        }
                    }
                    catch (Exception error)
                    {
                        currentValues[channelNumber - 1].Value = double.NaN;
                        currentValues[channelNumber - 1].Exception = error;
                        return false;
                    }
                }
                return true;
            }
        }

        bool IMonitoringController.MonitoringRunning(int channelNumber)
        {
            if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }
            // A monitored channel counts as running if either worker lists it, because
            // StartAcquisition moves a monitored channel from the MonitoringWorker to the
            // AcquisitionWorker. An unflagged channel is reported as not running without asking
            // the workers.
            if (monitoringChannels[channelNumber - 1])
            {
                if (!MonitoringWorker.GetInstance(protocol).OnMonitoring(information.SerialNumber, channelNumber))
                {
                    return AcquisitionWorker.GetInstance(protocol).OnAcquisition(information.SerialNumber, channelNumber);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get or set the refresh rate between two acquisition.
        /// </summary>
        double IMonitoringController.RefreshRate
        {
            get
            {
                double value;
                lock (syncController)
                {
                    value = monitoringRefreshRate;
                }
                return value;
            }
            set
            {
                // Check a correct value
                if ((value < Properties.Settings.Default.MinMonitoringRefreshRate) || (value > Properties.Settings.Default.MaxMonitoringRefreshRate))
                {
                    throw new ArgumentException("Monitoring refesh rate must be included between " + Properties.Settings.Default.MinMonitoringRefreshRate.ToString() + "Hz and " + Properties.Settings.Default.MaxMonitoringRefreshRate.ToString() + "Hz.");
                }
                // Update 
                lock (syncController)
                {
                    // Reached only for values within the inclusive bounds from the application
                    // settings; an out-of-range value leaves the current rate unchanged.
                    monitoringRefreshRate = value;
                }
            }
        }
        #endregion

        #region ILansavikRestrictedFPGA Members
        /// <summary>
        /// Read FPGA Block Memory in using a stack by size of 240 bytes.
        /// </summary>
        /// <param name="address">The address of memory to read from start address.</param>
        /// <param name="size">The number of byte to read.</param>
        /// <returns>An instance of FPGA (the received data in a stack).</returns>
        public virtual MemoryInformation FPGARead(uint address, int size)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        /// <summary>
        /// Write FPGA Block Memory in using a stack.
        /// </summary>
        /// <param name="info">An instance of FPGA (Information to send in a stack).</param>
        public virtual void FPGAWrite(MemoryInformation info)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        /// <summary>
        /// The CMOS image sensor members work only on a unit type that overrides them; here each
        /// one throws NotImplementedException.
        /// </summary>
        public virtual CmosImageSensorInfo StartCmosImageSensor(bool scale)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        public virtual int[,] GetCmosImageSensor(int row, int numberOfRows)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        public virtual int[,] GetCompleteCmosImageSensor()
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        public virtual void StopCmosImageSensor()
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        /// <summary>
        /// Give information about FPGA.
        /// </summary>
        /// <returns>Information about FPGA</returns>
        public virtual FPGAInfo FPGAGetInfo()
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        /// <summary>
        /// Reboot the FPGA
        /// </summary>
        public virtual void FPGAReboot()
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        /// <summary>
        /// Get the time of the unit.
        /// </summary>
        /// <returns>Date and time of the unit.</returns>
        public virtual DateTime GetDateTime()
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        /// <summary>
        /// Set the time of the unit.
        /// </summary>
        /// <param name="date">The date and time to set.</param>
        public virtual void SetDateTime(DateTime date)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }
        #endregion

        #region ILansavikRestrictedFPGACalibration
        public virtual FPGACalibration GetFPGACalibration()
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        public virtual void SetFPGACalibration(FPGACalibration calibration)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        #endregion ILansavikRestrictedFpgaCalibration

        #region ILansavikRestrictedCCD membres
        /// <summary>
        /// The CCD members follow the same rule: each throws here and works only where a unit type
        /// overrides it.
        /// </summary>
        public virtual CCD_Infos CCDInfos
        {
            get { throw new NotImplementedException("The method or operation is not implemented for this type of unit."); }
        }

        public virtual byte CCDCount
        {
            get { throw new NotImplementedException("The method or operation is not implemented for this type of unit."); }
        }

        public virtual CCD_Info CCDGetInfo(byte CCD_Id)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        public virtual CCD_Info CCDStart(byte CCD_Id, bool Scaled)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        public virtual void CCDStop(byte CCD_Id)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        public virtual List<CCD_Pixel> CCDGetRowData(byte CCD_Id, UInt16 Row_Index)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        public virtual List<CCD_Pixel> CCDGetAllRowData(byte CCD_Id)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }

        public virtual List<CCD_Pixel> CCDGetData(byte CCD_Id, UInt16 Row_Index_Start, UInt16 Row_Count, UInt16 Row_Increment, UInt16 Column_Index_Start, UInt16 Column_Count, UInt16 Column_Increment)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }
        #endregion ILansavikRestrictedCCD membres

        #region Helpers
        /// <summary>
        /// Converte an int in a byte array with first most significative bytes.
        /// </summary>
        /// <param name="value">Value to convert to the big endian</param>
        /// <returns>Big endian value</returns>
        protected Byte[] ConvertToBigEndianArray(Int32 value)
        {
            // BitConverter gives the bytes in host order, and the result swaps the two bytes
            // within each 16-bit half. On a little-endian host 0x11223344 comes out as 33 44 11
            // 22: each half most significant byte first, low half first.
            Byte[] temp = BitConverter.GetBytes(value);
            Byte[] bigEndian = new Byte[temp.GetLength(0)];
            bigEndian[0] = temp[1];
            bigEndian[1] = temp[0];
            bigEndian[2] = temp[3];
            bigEndian[3] = temp[2];
            return bigEndian;
        }

        /// <summary>
        /// Converte an float in a byte array with first most significative bytes.
        /// </summary>
        /// <param name="value">Value to convert to the big endian</param>
        /// <returns>Big endian value</returns>
        protected Byte[] ConvertToBigEndianArray(Single value)
        {
            // Same pairwise swap on the four bytes of the single-precision value; on a
            // little-endian host 1.0f, bytes 00 00 80 3F, becomes 00 00 3F 80.
            Byte[] temp = BitConverter.GetBytes(value);
            Byte[] bigEndian = new Byte[temp.GetLength(0)];
            bigEndian[0] = temp[1];
            bigEndian[1] = temp[0];
            bigEndian[2] = temp[3];
            bigEndian[3] = temp[2];
            return bigEndian;
        }

        protected Byte[] ConvertTo8BitBigEndianArray(UInt16 value)
        {
            // Returns the two bytes in host order unchanged, so on a little-endian host 0x1234
            // gives 34 12.
            Byte[] temp = BitConverter.GetBytes(value);
            return new Byte[] { temp[0], temp[1] };
        }

        protected Byte[] ConvertTo8BitBigEndianArray(Int32 value)
        {
            // Keeps only the first two bytes in host order; on a little-endian host these are the
            // low 16 bits, so 0x00011234 gives 34 12 and the upper half is dropped.
            Byte[] temp = BitConverter.GetBytes(value);
            return new Byte[] { temp[0], temp[1] };
        }

        protected Byte[] ConvertTo8BitBigEndianArray(Single value)
        {
            // Copies the four bytes in host order unchanged; on a little-endian host 1.0f gives 00
            // 00 80 3F.
            Byte[] temp = BitConverter.GetBytes(value);
            Byte[] lansavik8BitBigEndian = new Byte[temp.GetLength(0)];
            lansavik8BitBigEndian[0] = temp[0];
            lansavik8BitBigEndian[1] = temp[1];
            lansavik8BitBigEndian[2] = temp[2];
            lansavik8BitBigEndian[3] = temp[3];
            return lansavik8BitBigEndian;
        }
        /// <summary>
        /// Calcul CRC.
        /// </summary>
        /// <param name="data">Data</param>
        /// <param name="length">Length of data</param>
        /// <returns>CRC</returns>
        protected UInt16 CalculateCrc16(UInt16[] data, int length)
        {
            // Starts at 0xFFFF and folds the first length words through Crc16Byte in order; a
            // length of 0 returns 0xFFFF.
            UInt16 crc = 0xFFFF;
            UInt16 i = 0;
            while (length > 0)
            {
                crc = Crc16Byte(crc, data[i]);
                i++;
                length--;
            }
            return crc;
        }
        /// <summary>
        /// Calcul CRC.
        /// </summary>
        /// <param name="data">Data</param>
        /// <param name="length">Length of data</param>
        /// <returns>CRC</returns>
        protected UInt16 CalculateCrc16(Byte[] data, int length)
        {
            // Bitwise CRC-16 with initial value 0xFFFF and reflected polynomial 0xA001, taking
            // each byte least significant bit first, with no final XOR, as in the Modbus RTU
            // variant. Example: the single byte 0x01 gives 0x807E.
            UInt16 crc = 0xFFFF;
            UInt16 i = 0;
            while (length > 0)
            {
                crc ^= data[i];
                for (UInt16 bits = 8; bits > 0; bits--)
                {
                    if ((crc & 1) == 1)
                    {
                        crc = (ushort)((crc >> 1) ^ 0xA001);
                    }
                    else
                    {
                        crc = (ushort)(crc >> 1);
                    }
                }
                i++;
                length--;
            }
            return crc;
        }
        /// <summary>
        /// Calcul le CRC d'une donnée.
        /// </summary>
        /// <param name="crc">The current CRC.</param>
        /// <param name="data">The data to add.</param>
        /// <returns>The new CRC.</returns>
        private UInt16 Crc16Byte(UInt16 crc, UInt16 data)
        {
            // Same eight shift steps as the byte overload, applied after XOR-ing a whole 16-bit
            // word into the register; for values up to 0xFF it matches one byte step exactly.
            crc ^= data;
            for (UInt16 j = 8; j > 0; j--)
            {
                if ((crc & 1) == 1)
                {
                    crc = (ushort)((crc >> 1) ^ 0xA001);
                }
                else
                {
                    crc = (ushort)(crc >> 1);
                }
            }
            return crc;
        }

        /// <summary>
        /// Get the sensor serial number.
        /// </summary>
        public string SerialNumber
        {
            get 
            {
                string value;
                lock (syncController)
                {
                    value = information.SerialNumber;
                }
                return value;
            }
        }

        /// <summary>
        /// Get the model of the controller
        /// </summary>
        public string Model
        {
            get
            {
                string value;
                lock (syncController)
                {
                    value = information.Model;
                }
                return value;
            }
        }

        /// <summary>
        /// The adress of the controller.
        /// </summary>
        public AddressBase Address
        {
            get
            {
                AddressBase value;
                lock (syncController)
                {
                    value = address;
                }
                return value;
            }
            // The module's address is changed in the same lock, so later commands go to the new
            // address; protocol and the worker instances stay as they were.
            set
            {
                lock (syncController)
                {
                    address = value;
                    module.Address = address;
                }
            }
        }
        #endregion

        /// <summary>
        /// Get array of channel of the controller.
        /// </summary>
        public Channel[] Channels
        {
            // Returns the live array, not a copy; the field is replaced on reset or
            // reconfiguration, so an array kept by a caller keeps the old Channel objects.
            get { return channels; }
        }

        /// <summary>
        /// This function send a message out in the buffer buffer to the LANSAVIK component. 
        /// This message will be send witout any frame and change state in the Fpi that 
        /// you cannot use any more function of this SDK.
        /// </summary>
        /// <param name="messageOut">A table of bytes with the message that you want send.</param>
        /// <returns>The message that we receive event if we don't know the state of protocol.</returns>
        public byte[] DirectSendAndReceive(byte[] messageOut)
        {
            byte[] returnValue;
            lock (syncController)
            {
                // The raw exchange runs under syncController so it cannot interleave with framed
                // commands from other threads.
                returnValue = module.DirectSendAndReceiveData(messageOut);
            }
            return returnValue;
        }

        /// <summary>
        /// This function send a message out in the buffer buffer to the LANSAVIK component.
        /// This message will be send witout any frame and change state in the Fpi that 
        /// you cannot use any more function of this SDK.
        /// </summary>
        /// <param name="message">The message that we want to send.</param>
        public void DirectSendMessage(string message)
        {
            lock (syncController)
            {
                module.DirectSendMessage(message);
            }
        }

        /// <summary>
        /// This function serialize the error.
        /// </summary>
        /// <param name="error">The error to serialiaze.</param>
        /// <param name="message">The builder receiving the serialized error.</param>
        private void ListExceptionSerialize(Exception error, ref StringBuilder message)
        {
            // Depth-first: one line per message, then each listed exception of a ListException,
            // then the inner exception, so nested retry lists come out in order. The exact-type
            // check treats a subclass of ListException as a plain exception.
            message.Append(error.Message + Environment.NewLine);
            if (error.GetType() == typeof(ListException))
            {
                ListException listException = (ListException)error;
                foreach (Exception errorElement in listException.List)
                {
                    ListExceptionSerialize(errorElement, ref message);
                }
            }
            if (error.InnerException != null)
            {
                ListExceptionSerialize(error.InnerException, ref message);
            }
        }

        /// <summary>
        /// Refresh offset, unit, phenomenon and gage factor informations.
        /// </summary>
        private void RefreshChannels()
        {
            // For each channel it reads the current value in PhysicalUnitUser to copy offset, unit
            // and phenomenon into the cached information, then refreshes the gage factor. The rate
            // read before the two module calls is written back afterwards, so whatever they leave
            // in Rate is replaced by the previous value. Callers hold syncController.
            foreach (ChannelInformationBase currentBase in information.Channels)
            {
                ChannelInformation current = (ChannelInformation)currentBase;
                double rate = current.Rate;
                CurrentValue value = module.GetCurrentValue(current.Number, UnitType.PhysicalUnitUser);
                current.Offset = value.Offset;
                current.Unit = value.Unit;
                current.Phenomenon = value.Phenomenon;
                module.GetClientConfigGageFactor(current);
                current.Rate = rate;
            }
        }

        #region IController Membres

        /// <summary>
        /// Gets or sets the ModuleInformation value.
        /// </summary>
        ModuleInformationBase IController.Information
        {
            get
            {
                ModuleInformationBase value;
                lock (syncController)
                {
                    RefreshChannels();
                    value = (ModuleInformationBase)information.Clone();
                }
                return value;
            }
            set
            {
                lock (syncController)
                {
                    // The clone is sent to the unit first and stored only if that succeeds;
                    // channels and per-channel arrays are not rebuilt here, unlike
                    // IControllerConfiguration.SetInformation.
                    ModuleInformation moduleInformation = (ModuleInformation)value.Clone();
                    module.SetInformation(moduleInformation);
                    information = moduleInformation;
                }
            }
        }

        /// <summary>
        /// Set the offset in the concern channel. The offset in high (highest level of the sensor) or low level (electrically) unit.
        /// </summary>
        /// <param name="channelNumber">The concern channel.</param>
        /// <param name="offset">The value of the offset.</param>
        void IController.SetOffset(int channelNumber, double offset)
        {
            lock (syncController)
            {
                // The unit is updated first, so a failed device call leaves the cached offset
                // unchanged.
                module.SetOffset(channelNumber, offset);
                information.Channels[channelNumber - 1].Offset = offset;
            }
        }

        /// <summary>
        /// Set the offset in high and low level for concern channel.
        /// </summary>
        /// <param name="channelNumber">The channel number.</param>
        /// <param name="offset">The offset to set.</param>
        /// <param name="lowLevelOffsetUnitType">The low unit type.</param>
        /// <param name="lowLevelOffset">The low level offset to set..</param>
        void IController.SetOffset(int channelNumber, double offset, UnitType lowLevelOffsetUnitType, double lowLevelOffset)
        {
            lock (syncController)
            {
                switch (lowLevelOffsetUnitType)
                {
                    // For the PhysicalUnitUser and None low-level types, only the high offset is sent,
                    // and the stored low-level offset is left as it was.
                    case UnitType.PhysicalUnitUser:
                    case UnitType.None:
                        // Piezo offset problem, piezo sensors have to deal with low and high offsets.
                        // High offset calculationis depending from low value in HR but not in HS ...
                        // That's why in HR case this code won't call GetOffsetUnitType and will
                        // call set offset with only one param ... see #C-66
                        module.SetOffset(channelNumber, offset);
                        information.Channels[channelNumber - 1].Offset = offset;
                        break;
                    default:
                        // All three low-level values are cached only after the unit accepted them.
                        module.SetOffset(channelNumber, offset, lowLevelOffsetUnitType, lowLevelOffset);
                        information.Channels[channelNumber - 1].Offset = offset;
                        information.Channels[channelNumber - 1].LowLevelOffset = lowLevelOffset;
                        information.Channels[channelNumber - 1].LowLevelOffsetUnitType = lowLevelOffsetUnitType;
                        break;
                }
            }
        }

        void IController.SetUnit(int channelNumber, Phenomenon phenomenon, Unit unit)
        {
            lock (syncController)
            {
                // Only the unit is changed; the cached unit and phenomenon follow on the next
                // Information read through RefreshChannels.
                module.SetUnit(channelNumber, phenomenon, unit);
            }
        }
        #endregion

        #region IWLIDiagnostic Membres

        WLIDiagnosticBase IWLIDiagnostic.Diagnostic(int channelNumber)
        {
            // Range check before locking; Diagnostic is the subclass's implementation, called
            // under syncController.
            if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }

            WLIDiagnosticBase value;
            lock (syncController)
            {
                value = Diagnostic(channelNumber);
            }
            return value;
        }

        WLIDiagnosticBase IWLIDiagnostic.Diagnostic(int channelNumber, bool QFactor)
        {
            if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }

            WLIDiagnosticBase value;
            lock (syncController)
            {
                value = Diagnostic(channelNumber, QFactor);
            }
            return value;
        }

        #endregion

        #region IDiagnostic Membres

        string IDiagnostic.Diagnostic(int channelNumber)
        {
            IDiagnostic diagnostic = this;
            // Always without quality factor, going through the two-argument version for its range
            // check and locking.
            return diagnostic.Diagnostic(channelNumber, false).ToString();
        }

        string IDiagnostic.Diagnostic(int channelNumber, bool QFactor)
        {
            if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }

            string value;
            lock (syncController)
            {
                IWLIDiagnostic wliDiagnostic = this;
                value = wliDiagnostic.Diagnostic(channelNumber, QFactor).ToString();
            }
            return value;
        }

        #endregion

        #region ITemperature Membres

        double ITemperature.GetTemperature(int channelNumber)
        {
            if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }

            double value;
            lock (syncController)
            {
                // The temperature is the CCDTemperature of a full diagnostic, so each read costs
                // one diagnostic call.
                value = Diagnostic(channelNumber).CCDTemperature;
            }
            return value;
        }

        #endregion

        #region IPressure Membres

        double IPressure.GetPressure()
        {
            double value;
            lock (syncController)
            {
                // Uses the first channel's diagnostic; a unit with no channels fails on the index.
                value = Diagnostic(information.Channels[0].Number).Pressure;
            }
            return value;
        }

        #endregion

        #region ISmartSensor Membres

        public virtual SmartSensorFamilyCode Family(int channelNumber)
        {
            if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }
            SmartSensorFamilyCode value;
            lock (syncController)
            {
                // Range check before locking; the family code comes straight from the unit on each
                // call.
                value = module.GetSensorChipFamilyCode(channelNumber);
            }
            return value;
        }

        public virtual Sensor GetInformation(int channelNumber)
        {
            if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }
            Sensor value;
            lock (syncController)
            {
                value = module.GetSensorChipInformation(channelNumber);
            }
            return value;
        }

        public virtual void SetInformation(int channelNumber, Sensor sensor)
        {
            throw new NotImplementedException("The method or operation is not implemented for this type of unit.");
        }
        
        public virtual void Reload(int channelNumber)
        {
            if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }
            lock (syncController)
            {
                // Refresh sensor object
                ModuleInformation info = information;
                // info is the cached information itself, so the sensor is written into it
                // directly; the Information setter then sends a clone to the unit and replaces the
                // cache with that clone. The nested lock on the same object is allowed because
                // Monitor locks are reentrant.
                Sensor sensor = ((ISmartSensor)this).GetInformation(channelNumber);
                info.Channels[channelNumber - 1].Sensor = sensor;
                ((IController)this).Information = info;
            }
        }

        #endregion

        #region IControllerConfiguration Membres

        ModuleInformationBase IControllerConfiguration.Information
        {
            get
            {
                ModuleInformationBase value;
                lock (syncController)
                {
                    RefreshChannels();
                    // Refreshes channels, then lets the module complete the cached information and
                    // returns a clone of its result; the cache is not replaced by that result.
                    value = (ModuleInformationBase)module.GetInformation(information).Clone();
                }
                return value;
            }
        }

        object IControllerConfiguration.InternalInformation
        {
            get
            {
                object value;
                lock (syncController)
                {
                    // Read from the unit again on each access and cached before cloning.
                    internalInformation = module.GetInternalConfiguration(information);
                    value = internalInformation.Clone();
                }
                return value;
            }
        }

        /// <summary>
        /// Both types are checked before locking. The unit receives clones first, and only then are
        /// clones stored locally and the channels rebuilt from the stored copy. The parameter named
        /// information hides the field, hence this.information.
        /// </summary>
        void IControllerConfiguration.SetInformation(ModuleInformationBase information, object internalInformation)
        {
            // Check the classtype.
            if (!(information is ModuleInformation))
            {
                throw new ArgumentException("information");
            }
            if (!(internalInformation is ModuleInternalInformation))
            {
                throw new ArgumentException("internalInformation");
            }
            lock (syncController)
            {
                module.SetInternalConfiguration(
                    (ModuleInformation)information.Clone(),
                    (ModuleInternalInformation)((ModuleInternalInformation)internalInformation).Clone());
                this.information = (ModuleInformation)information.Clone();
                this.internalInformation = (ModuleInternalInformation)((ModuleInternalInformation)internalInformation).Clone();
                this.channels = new Channel[information.NumberOfChannels];
                for (int i = 0; i < information.NumberOfChannels; i++)
                {
                    channels[i] = new Channel(syncController, i, this.information, module);
                }
            }
        }

        /// <summary>
        /// Get analog output controle for sepcial channel.
        /// You can do a cast at the return parameter with common format
        /// 7a = FpiHsController.
        /// 7c = FpiHrController.
        /// </summary>
        /// <param name="channelNumber">The channel you want to use.</param>
        /// <returns>Get the internal structure of analog output control.</returns>
        object IControllerConfiguration.GetAnalogOutputControl(int channelNumber)
        {
            object value;
            lock (syncController)
            {
                if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
                {
                    throw new ArgumentOutOfRangeException("channelNumber");
                }
                // Range check inside the lock; the returned object is the module's own type, to be
                // cast by the caller.
                value = module.GetClientCtrlAnaOut(channelNumber);
            }
            return value;
        }

        /// <summary>
        /// Set analog output controle for sepcial channel.
        /// You can do a cast at the return parameter with common format
        /// 7a = FpiHsController.
        /// 7c = FpiHrController.
        /// </summary>
        /// <param name="channelNumber">The channel you want to use.</param>
        /// <param name="value">The analog output internal controle.</param>
        void IControllerConfiguration.SetAnalogOutputControl(int channelNumber, object value)
        {
            lock (syncController)
            {
                // The type check comes before the range check, so a bad object and a bad channel
                // together report the object.
                if (!(value is AnalogOutputInternalControl))
                {
                    throw new ArgumentException("AnalogOutputInternalControl cast error", "value");
                }
                if ((channelNumber < 1) || (channelNumber > information.NumberOfChannels))
                {
                    throw new ArgumentOutOfRangeException("channelNumber");
                }
                module.SetClientCtrlAnaOut(channelNumber, (AnalogOutputInternalControl)value);
            }
        }
        #endregion IControllerConfiguration Membres

        #region IDisposable Membres

        /// <summary>
        /// Dispose the ressources.
        /// </summary>
        public void Dispose()
        {
            // Calls Dispose(true) without suppressing finalization, so the finalizer later runs
            // Dispose() again and the disposed flag makes that call do nothing.
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Clear acquisition buffer
                    IAcquisitionController acquisitionController = this;
                    // Acquisitions and monitoring are stopped on the device only while the port is
                    // open; the worker instances for this protocol are stopped either way.
                    if (protocol.Port.IsOpen)
                    {
                        acquisitionController.StopAll();
                    }
                    AcquisitionWorker acquisitionWorker = AcquisitionWorker.GetInstance(protocol);
                    acquisitionWorker.Stop();

                    // Clear monitoring buffer
                    IMonitoringController monitoringController = this;
                    if (protocol.Port.IsOpen)
                    {
                        monitoringController.StopAll();
                    }
                    MonitoringWorker monitoringWorker = MonitoringWorker.GetInstance(protocol);
                    monitoringWorker.Stop();
                }
                // Set even when disposing is false, so the cleanup above runs at most once.
                disposed = true;
            }
        }
        #endregion IDisposable Membres
    }
}
