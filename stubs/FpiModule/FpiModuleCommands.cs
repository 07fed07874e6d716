// STAND-IN: the application layer of the FpiModule stand-in, an FPI-HS module as the controller
// of 020 (FpiHsRawController, RawController, Controller) reads it. A request
// [count][command][params] is answered [count][command][status][data][remaining packets = 0].
// Status 0 = success; an error is status 1 then [errType][errId][u16 argument]
// (FpiHsRawController.CheckStatus). Encodings are those of OutputBuffer: big-endian, floats on
// 4 bytes, strings as a 1-byte length and Latin-1, Version 4 bytes, DateTime 7 bytes.
// Each channel carries a signal Level + Amplitude * sin(2 pi t / 20 s) plus a little noise; the
// offset of the channel is added to the values it reports.
// FPI-HR (hr): the probe's reply is short; an error is [status][text] (FpiHrRawController.CheckStatus,
// busy = status 14); the few layouts that differ branch on hr; GotoBios enters the BIOS text mode.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Lansavik.Communication;
using Lansavik.Hardware;
using Lansavik.Hardware.Fpi;

namespace FpiModule
{
    public partial class FpiModuleServer
    {
        /// <summary>Maximum acquisition rate of every channel, in Hz.</summary>
        public const float MaxRate = 1000f;

        const byte ProbeCommand = 0x21; // Controller.GetControllerType: a reply of 6+ bytes means FPI-HS
        const int MaxSamplesPerReply = 500; // more than 450 makes the controller read again at once
        const int BufferSeconds = 10; // samples not read within this time are lost (timestamp gap)
        static readonly float[] RateDivisors = { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000 };
        static readonly float[] LowPassDivisors = { 1, 2, 5, 10, 20, 50, 100 };

        static readonly byte[] Success = { 0 };
        static readonly byte[] Unsupported = { 1, 1, 4, 0, 0 }; // Protocol, Application_Layer_Command_Unknown
        static readonly byte[] BadArgument = { 1, 2, 7, 0, 0 }; // Argument, Invalid
        static readonly byte[] FunctionError = { 1, 3, 1, 0, 0 }; // Function, Error
        static readonly byte[] Busy = { 1, 3, 2, 0, 0 }; // Function, Busy: the controller's status 14 (pending)

        readonly object sync = new object();
        readonly ChannelState[] channels;
        readonly List<KeyValuePair<byte, byte[]>> injected = new List<KeyValuePair<byte, byte[]>>();
        readonly Random random = new Random();
        readonly Stopwatch clock = Stopwatch.StartNew();
        float systemDivisor = 1; // ClientConfigAcqSystem: rate = MaxRate / divisor
        int diagnosticChannel = 1; // StartSensorDiag

        #region Test hooks

        /// <summary>Number of channels (constructor argument, 2 by default).</summary>
        public int ChannelCount { get { return channels.Length; } }

        /// <summary>
        /// The next count replies to command carry an error instead of being executed:
        /// Function/Error, or with busy Function/Busy, which the controller reads as status 14
        /// (MessageStatus.CommandPending).
        /// </summary>
        public void FailNext(Command command, int count = 1, bool busy = false)
        {
            lock (sync)
                for (int i = 0; i < count; i++)
                    injected.Add(new KeyValuePair<byte, byte[]>((byte)command, busy ? Busy : FunctionError));
        }

        /// <summary>The next AcqData of the channel loses count samples: its timestamp jumps.</summary>
        public void SkipSamples(int channel, int count)
        {
            lock (sync)
                channels[channel - 1].Skip += count;
        }

        /// <summary>
        /// Signal detected on the channel (true by default). Without it, monitoring and
        /// acquisition give NaN and ClientConfigGageFacGet reports signalDetected false.
        /// </summary>
        public void SetSignal(int channel, bool detected)
        {
            lock (sync)
                channels[channel - 1].Signal = detected;
        }

        #endregion

        byte[] HandleApplication(byte[] packet)
        {
            if (packet.Length < 2)
                return null;
            var request = new InputBuffer(packet);
            byte count = request.GetByte();
            byte command = request.GetByte();
            var data = new OutputBuffer(MaxPayload);
            byte[] status;
            lock (sync)
            {
                int i = injected.FindIndex(e => e.Key == command);
                if (i >= 0)
                {
                    status = injected[i].Value;
                    injected.RemoveAt(i);
                }
                else
                {
                    try { status = Execute(command, request, data) ? Success : Unsupported; }
                    catch (InvalidOperationException) { status = FunctionError; }
                    catch (Exception) { status = BadArgument; } // parameters missing or out of range
                }
            }
            var reply = new OutputBuffer(MaxPayload + 8);
            reply.AddValue(count);
            reply.AddValue(command);
            reply.AddValue(hr && status != Success ? HrStatus(status) : status);
            if (status == Success)
                reply.AddValue(data.GetBuffer(), data.GetSize());
            reply.AddValue((byte)0); // remaining packets
            return ToArray(reply);
        }

        // Writes the data of the reply (after the status); false = command not supported.
        // Setters read all their parameters before changing anything.
        bool Execute(byte command, InputBuffer q, OutputBuffer r)
        {
            // Channel commands start with the channel number, echoed first in the reply.
            ChannelState Channel()
            {
                byte number = q.GetByte();
                ChannelState found = channels[number - 1];
                r.AddValue(number);
                return found;
            }
            ChannelState ch;
            if (command == ProbeCommand)
            {
                if (!hr)
                    r.AddValue(new byte[] { 0, 0 });
                return true;
            }
            switch ((Command)command)
            {
                case Command.GotoBios when hr:
                    biosText = true;
                    break;
                case Command.FirmwareInfoGet: // also the controller's ping
                    r.AddValue((ushort)1); // firmware number (non-zero)
                    r.AddValue(new Version(1, 2, 0, 0));
                    break;
                case Command.ProdConfigSystemGet:
                    r.AddValue("FPIHS-STANDIN"); // internal model
                    r.AddValue(MarketingModel);
                    r.AddValue(SerialNumber);
                    r.AddValue((ushort)0); // option group
                    r.AddValue((ushort)1); // revision
                    r.AddValue(new Version(1, 0, 0, 0)); // hardware
                    r.AddValue(new DateTime(2020, 1, 15)); // manufactured
                    r.AddValue(new DateTime(2020, 1, 15)); // serviced
                    r.AddValue((byte)channels.Length);
                    break;
                case Command.ProdConfigNetGet:
                    r.AddValue(FactoryAddress); // default address
                    if (!hr)
                        r.AddValue((byte)0); // net mask
                    break;
                case Command.InfoAcqSystemGet:
                    r.AddValue(MaxRate);
                    AddList(r, RateDivisors);
                    break;
                case Command.ClientConfigAcqSystemGet:
                    r.AddValue(systemDivisor);
                    break;
                case Command.ClientConfigAcqSystemSet:
                    systemDivisor = Positive(q.GetFloat());
                    break;
                case Command.ProdConfigDisplayGet:
                    r.AddValue((byte)LedStyle.LargeLed);
                    break;
                case Command.SystemReset: // a restart: the acquisitions stop, the settings stay
                    foreach (ChannelState c in channels)
                        c.Acquiring = false;
                    break;
                case Command.SystemResetToDefault:
                case Command.SystemProdConfigReset:
                    systemDivisor = 1;
                    foreach (ChannelState c in channels)
                        c.SetDefaults();
                    break;
                case Command.ProdConfigChannelGet: // codes of Converter.xml
                    Channel();
                    r.AddValue(new byte[] { 2, 1, 1, (byte)TechnologyType.FPI }); // SmartConnector1, FC/APC, MM 62.5/125
                    break;
                case Command.InfoAcqChannelGet:
                    Channel();
                    AddList(r, LowPassDivisors);
                    break;
                case Command.ClientConfigAcqChannelGet:
                    ch = Channel();
                    r.AddValue(ch.Enabled);
                    r.AddValue(ch.LowPassDivisor); // low pass = MaxRate / divisor
                    if (!hr)
                        r.AddValue(ch.AtmosphericCompensation);
                    break;
                case Command.ClientConfigAcqChannelSet:
                {
                    ch = Channel();
                    bool enabled = q.GetBool();
                    float divisor = Positive(q.GetFloat());
                    ch.AtmosphericCompensation = !hr && q.GetBool();
                    ch.Enabled = enabled;
                    ch.LowPassDivisor = divisor;
                    break;
                }
                case Command.ProdConfigAnaOutGet:
                    Channel();
                    r.AddValue((byte)(hr ? AnalogOutputType.Quadratic : AnalogOutputType.Voltage));
                    foreach (float k in new float[] { 0, 1, 0, 0, 0, 10, 0 }) // 4 coefficients, min, max, special
                        r.AddValue(k);
                    break;
                case Command.InfoAnaOutGet:
                    Channel();
                    r.AddValue(100f); // refresh rate
                    break;
                case Command.ClientConfigAnaOutGet:
                    ch = Channel();
                    r.AddValue(ch.AnaOutEnabled);
                    r.AddValue(ch.AnaOutError);
                    r.AddValue(ch.AnaOutMode);
                    foreach (float k in ch.AnaOut)
                        r.AddValue(k);
                    break;
                case Command.ClientConfigAnaOutSet:
                {
                    // Mode 0 (ManualScale): scale, offset; 1 (AutomaticScale): max/min input, max/min output.
                    ch = Channel();
                    bool enabled = q.GetBool();
                    float error = q.GetFloat();
                    byte mode = q.GetByte();
                    if (mode > 1)
                        throw new ArgumentException("analog output mode");
                    ch.AnaOut = q.GetFloatArray(mode == 0 ? 2 : 4);
                    ch.AnaOutEnabled = enabled;
                    ch.AnaOutError = error;
                    ch.AnaOutMode = mode;
                    break;
                }
                case Command.ClientConfigPhysicalUnitSet:
                {
                    ch = Channel();
                    Phenomenon phenomenon = q.GetPhenomenon();
                    ch.Unit = q.GetUnit();
                    ch.Phenomenon = phenomenon;
                    break;
                }
                case Command.ClientConfigOffsetSet:
                {
                    // [channel][offset] or [channel][offset][low-level unit type][low-level offset]
                    ch = Channel();
                    float offset = q.GetFloat();
                    if (q.GetNumberOfRemainingBytes() > 0)
                    {
                        byte type = q.GetByte();
                        ch.LowOffset = q.GetFloat();
                        ch.LowOffsetType = type;
                    }
                    ch.Offset = offset;
                    break;
                }
                case Command.AcqMonitoringGet:
                {
                    ch = Channel();
                    float offset = AddPhenomenonAndUnit(r, ch, q.GetByte());
                    r.AddValue(Value(ch, clock.Elapsed.TotalSeconds) + offset);
                    r.AddValue(offset);
                    break;
                }
                case Command.ClientConfigGageFacGet:
                    ch = Channel();
                    r.AddValue(true); // smart sensor connector
                    r.AddValue(ch.Signal);
                    r.AddValue((byte)0); // reserved
                    r.AddValue(ch.Sensor);
                    break;
                case Command.SensorIdRead:
                    r.AddValue(Channel().Chip);
                    break;
                case Command.SensorIdWriteGet: // the write of SensorIdWriteStart is complete
                    Channel();
                    break;
                case Command.ClientConfigGageFacSet:
                case Command.SensorIdWriteStart:
                {
                    // Kept as sent (version and body, RawController.WriteSensor) and replayed by the Gets:
                    // the sensor's own memory (chip) by SensorIdRead, the channel's copy by ClientConfigGageFacGet.
                    ch = Channel();
                    byte[] sensor = q.GetRemainingBytes();
                    if (sensor.Length < 2 || sensor[0] != 2 || (sensor[1] != 1 && sensor[1] != 2))
                        throw new ArgumentException("sensor layout version");
                    if (command == (byte)Command.SensorIdWriteStart)
                        ch.Chip = sensor;
                    else
                        ch.Sensor = sensor;
                    break;
                }
                case Command.FamilyCodeGet:
                    Channel();
                    r.AddValue(true); // chip detected
                    r.AddValue((short)SmartSensorFamilyCode.Chip2431);
                    break;
                case Command.StartSensorDiag: // the diagnostic read next is this channel's
                    diagnosticChannel = Channel().Number;
                    break;
                case Command.AcqSensorDiag:
                    q.GetBool(); // Q factor
                    ch = channels[diagnosticChannel - 1];
                    r.AddValue((byte)ch.Number);
                    float[] diagnostic = { 35f, 50f, ch.Signal ? 2.5f : 0f, 0.8f, Value(ch, clock.Elapsed.TotalSeconds), 101.3f };
                    for (int k = 0; k < (hr ? 5 : 6); k++)
                        r.AddValue(diagnostic[k]); // CCD temperature, lamp PWM, signal (V), modulation, position, pressure (not HR)
                    if (!hr)
                        r.AddValue((ushort)100); // gain
                    break;
                case Command.CalibChannelGet:
                    Channel();
                    if (!hr)
                        r.AddValue((ushort)512); // FPGA signal center
                    r.AddValue(25f); // calibration temperature
                    AddList(r, new float[] { 0, 0, 0, 0, 0 }); // temperature compensation
                    r.AddValue(100f); // Q factor
                    break;
                case Command.AcqStart:
                {
                    // [channel][unit type][u16 rate divider][u32] -> [channel][phenomenon][unit][offset]
                    ch = Channel();
                    byte unitType = q.GetByte();
                    ushort divider = q.GetUShort();
                    q.GetUInt32();
                    ch.AcqOffset = AddPhenomenonAndUnit(r, ch, unitType);
                    r.AddValue(ch.AcqOffset);
                    ch.Rate = MaxRate / Math.Max(divider, (ushort)1);
                    ch.StartTime = clock.Elapsed.TotalSeconds;
                    ch.Sent = 0;
                    ch.Acquiring = true;
                    break;
                }
                case Command.AcqData:
                {
                    // [channel][u32 index of the first sample since AcqStart][samples due since the last AcqData]
                    ch = Channel();
                    if (!ch.Acquiring)
                        throw new InvalidOperationException("acquisition not started");
                    double now = clock.Elapsed.TotalSeconds;
                    long due = (long)((now - ch.StartTime) * ch.Rate);
                    ch.Sent = Math.Max(ch.Sent + ch.Skip, due - (long)(BufferSeconds * ch.Rate));
                    ch.Skip = 0;
                    r.AddValue((uint)ch.Sent);
                    for (; ch.Sent < due && r.GetSize() < 5 + 4 * MaxSamplesPerReply; ch.Sent++)
                        r.AddValue(Value(ch, ch.StartTime + ch.Sent / ch.Rate) + ch.AcqOffset);
                    break;
                }
                case Command.AcqStop:
                    Channel().Acquiring = false;
                    break;
                default:
                    return ExecuteRestricted(command, q, r) || ExecuteImages(command, q, r);
            }
            return Replay(command, r);
        }

        // FPI-HR: [status][text]; the status is the error type, or 14 when busy.
        static byte[] HrStatus(byte[] status)
        {
            var o = new OutputBuffer();
            o.AddValue(status == Busy ? (byte)14 : status[1]);
            o.AddValue(status == Busy ? "Busy" : status == Unsupported ? "Unknown command" : status == BadArgument ? "Invalid argument" : "Error");
            return ToArray(o);
        }

        static void AddList(OutputBuffer r, float[] values)
        {
            r.AddValue((byte)values.Length);
            foreach (float v in values)
                r.AddValue(v);
        }

        static float Positive(float value)
        {
            if (!(value > 0))
                throw new ArgumentOutOfRangeException("value");
            return value;
        }

        // The phenomenon and unit of a unit type (UnitType on the wire); returns the offset of that
        // unit type: the client offset, or for the low levels (pixel, cavity nm, compensated
        // cavity nm) the low-level offset if it was set for that unit type.
        static float AddPhenomenonAndUnit(OutputBuffer r, ChannelState ch, byte unitType)
        {
            Unit[] lowUnits = { Unit.Pixel, Unit.CavityNanometer, 0, Unit.CompensatedCavityNanometer };
            bool low = unitType < lowUnits.Length && unitType != (byte)UnitType.PhysicalUnitUser;
            r.AddValue(low ? Phenomenon.Distance : ch.Phenomenon);
            r.AddValue(low ? lowUnits[unitType] : ch.Unit);
            return !low ? ch.Offset : ch.LowOffsetType == unitType ? ch.LowOffset : 0;
        }

        float Value(ChannelState ch, double seconds)
        {
            if (!ch.Signal)
                return float.NaN;
            return (float)(ch.Level + ch.Amplitude * (Math.Sin(2 * Math.PI * seconds / 20) + 0.02 * (random.NextDouble() - 0.5)));
        }

        class ChannelState
        {
            public readonly int Number;
            public readonly double Level, Amplitude;
            public bool Signal = true;

            // Settings (SetDefaults)
            public Phenomenon Phenomenon;
            public Unit Unit;
            public float Offset, LowOffset;
            public byte LowOffsetType;
            public bool Enabled, AtmosphericCompensation;
            public float LowPassDivisor;
            public bool AnaOutEnabled;
            public float AnaOutError;
            public byte AnaOutMode;
            public float[] AnaOut;
            public byte[] Sensor; // layout version and body, as ClientConfigGageFacSet carries them
            public byte[] Chip; // the same in the sensor's own memory, which SetDefaults leaves

            // Acquisition
            public bool Acquiring;
            public float AcqOffset;
            public double Rate, StartTime;
            public long Sent, Skip;

            // Odd channels: a pressure sensor around 14.7 psi; even ones: a temperature sensor around 25 C.
            bool Pressure { get { return Number % 2 == 1; } }

            public ChannelState(int number)
            {
                Number = number;
                Level = Pressure ? 14.7 : 25;
                Amplitude = Pressure ? 0.5 : 2;
                SetDefaults();
                Chip = Sensor;
            }

            public void SetDefaults()
            {
                Phenomenon = Pressure ? Phenomenon.Pressure : Phenomenon.Temperature;
                Unit = Pressure ? Unit.Psi : Unit.Celsius;
                Offset = LowOffset = 0;
                LowOffsetType = (byte)UnitType.CompensatedNanometer;
                Enabled = true;
                AtmosphericCompensation = false;
                LowPassDivisor = 1;
                AnaOutEnabled = false;
                AnaOutError = 0;
                AnaOutMode = (byte)AnalogOutputMode.ManualScale;
                AnaOut = new float[] { 1, 0 }; // scale, offset
                Sensor = DefaultSensor();
                Acquiring = false;
            }

            // Layout 2.1, FullSpectrum, as RawController.GetClientConfigGageFactor reads it.
            byte[] DefaultSensor()
            {
                var o = new OutputBuffer();
                o.AddValue((byte)2);
                o.AddValue((byte)1);
                o.AddValue("SN" + Number.ToString("D6")); // serial, at most 10
                o.AddValue(Pressure ? "FOP-M" : "FOT-L"); // model, at most 10
                o.AddValue(new DateTime(2020, 1, 15)); // servicing date
                o.AddValue(new byte[] { 0, 1, 1 }); // reserved, connector model FC/APC, fiber model MM 62.5/125
                o.AddValue(Phenomenon);
                o.AddValue(Unit);
                o.AddValue(100f); // low-pass filter
                o.AddValue(Pressure ? 0f : -40f); // calibration range
                o.AddValue(Pressure ? 50f : 250f);
                o.AddValue(AlgorithmType.FullSpectrum);
                AddList(o, new float[] { 0, 1, 0, 0, 0, 0 }); // the controller's length check wants 5 or more
                o.AddValue((ushort)512); // center
                o.AddValue(true); // positive polarity
                o.AddValue((ushort)0); // window origin
                return ToArray(o);
            }
        }
    }
}
