// STAND-IN: the restricted commands of the FpiModule stand-in, as FpiHsRawController and
// RawController send them (encodings of FpiModuleCommands.cs):
// - the BIOS: GotoBios enters it, BiosReboot leaves it and loads the calibration blocks written in
//   flash. Flash words (addresses count words) read 0xFFFF until written; Erase clears a section
//   (Software: words 0-0x7FFF, Calibration: 0x8000-0xFFFF). FPGA registers read 0 until written,
//   and again after FPGAReboot. Read sizes count bytes, two a word.
// - each channel's optic calibration (SensorReload, GetOpticCalibrationConfig, GetBaselineConfig)
//   and white light spectrum, captured by the Start: fringes that follow the channel's value;
//   the pre-filtered signal is the spectrum less its mean.
// - secure mode, the statistics (EEPROM erases and writes, uptime in seconds) and the clock
//   (the controller reads it with DirectSendAndReceiveData and sets it with Echo).
// - the production and client settings that a Set keeps as sent, replayed by its Get (Replay).
using System;
using System.Collections.Generic;
using System.Linq;
using Lansavik.Communication;
using Lansavik.Hardware;
using Lansavik.Hardware.Fpi;

namespace FpiModule
{
    public partial class FpiModuleServer
    {
        /// <summary>The password that unprotects the module (SetSystemProtected).</summary>
        public const string SecurePassword = "STANDIN";

        const int Pixels = 256; // spectrum and baseline
        const int MaxCalibrationPoints = 512; // 2 a pixel
        const uint SectionWords = 0x8000; // BiosSection n: words n * SectionWords and on
        const ushort BiosDocument = 300;
        static readonly Version BiosVersion = new Version(1, 3, 0, 0);

        // Each Set and the Get that replays what it kept.
        static readonly Dictionary<Command, Command> ReadBack = new Dictionary<Command, Command>
        {
            { Command.ProdConfigSystemSet, Command.ProdConfigSystemGet },
            { Command.ProdConfigNetSet, Command.ProdConfigNetGet },
            { Command.ProdConfigDisplaySet, Command.ProdConfigDisplayGet },
            { Command.SetFPGACalibration, Command.GetFPGACalibration },
            { Command.ProdConfigChannelSet, Command.ProdConfigChannelGet },
            { Command.ProdConfigAnaOutSet, Command.ProdConfigAnaOutGet },
            { Command.CalibChannelSet, Command.CalibChannelGet },
            { Command.ClientCtrlAnaOutSet, Command.ClientCtrlAnaOutGet },
            { Command.SetLampState, Command.GetLampState },
        };

        readonly Dictionary<int, byte[]> kept = new Dictionary<int, byte[]>(); // Get << 8 | channel (0: none)
        readonly Dictionary<uint, ushort> flash = new Dictionary<uint, ushort>(), fpga = new Dictionary<uint, ushort>();
        readonly Dictionary<int, OpticCalibration> optics = new Dictionary<int, OpticCalibration>();
        readonly ushort[] statistics = new ushort[7]; // [1] EEPROM erases, [2] EEPROM writes; the rest stay 0
        bool bios, secure;
        TimeSpan clockOffset;
        int spectrumChannel;
        double spectrumValue;
        ushort[] spectrum;

        // Writes the data of the reply (after the status); false = command not supported.
        bool ExecuteRestricted(byte command, InputBuffer q, OutputBuffer r)
        {
            ChannelState Channel()
            {
                ChannelState found = channels[q.GetByte() - 1];
                r.AddValue((byte)found.Number);
                return found;
            }
            ChannelState ch;
            switch ((Command)command)
            {
                case Command.SetSystemProtected: // the password unprotects; any other text protects, refused
                    secure = q.GetString(q.GetNumberOfRemainingBytes()) != SecurePassword;
                    if (secure)
                        throw new ArgumentException("password");
                    break;
                case Command.GetSystemProtected:
                    r.AddValue(secure);
                    break;
                case Command.SystemStatisticsGet: // the counters, then the uptime low 32 bits first
                {
                    foreach (ushort count in statistics)
                        r.AddValue(count);
                    ulong uptime = (ulong)clock.Elapsed.TotalSeconds;
                    r.AddValue((uint)uptime);
                    r.AddValue((uint)(uptime >> 32));
                    break;
                }
                case Command.SystemStatisticsReset:
                    Array.Clear(statistics, 0, statistics.Length);
                    break;
                case Command.GotoBios:
                    bios = true;
                    break;
                case Command.BiosReboot:
                    bios = false;
                    LoadCalibrations();
                    break;
                case Command.BiosInfo:
                    InBios();
                    r.AddValue(BiosDocument);
                    r.AddValue(BiosVersion);
                    break;
                case Command.BiosStatus: // done
                    InBios();
                    r.AddValue(BiosStatus.Yes);
                    r.AddValue(0); // first failing address
                    r.AddValue((short)0); // expected word
                    r.AddValue((short)0); // actual word
                    break;
                case Command.BiosErase:
                {
                    InBios();
                    byte section = q.GetByte();
                    if (section > (byte)BiosSection.Calibration)
                        throw new ArgumentOutOfRangeException("section");
                    foreach (uint address in flash.Keys.Where(a => a / SectionWords == section).ToList())
                        flash.Remove(address);
                    statistics[1]++;
                    break;
                }
                case Command.BiosRead:
                    InBios();
                    ReadWords(flash, 0xFFFF, q, r);
                    break;
                case Command.BiosWrite:
                    InBios();
                    WriteWords(flash, q);
                    statistics[2]++;
                    break;
                case Command.FPGAGetAddress:
                    ReadWords(fpga, 0, q, r);
                    break;
                case Command.FPGASetAddress:
                    WriteWords(fpga, q);
                    break;
                case Command.FPGAInfo: // firmware number and version, BIOS number and version
                    r.AddValue((ushort)2);
                    r.AddValue(new Version(1, 1, 0, 0));
                    r.AddValue(BiosDocument);
                    r.AddValue(BiosVersion);
                    break;
                case Command.FPGAReboot:
                    fpga.Clear();
                    break;
                case Command.DirectSendAndReceiveData: // GetDateTime: [int 0] -> [date]
                    q.GetInt32();
                    r.AddValue(DateTime.Now + clockOffset);
                    break;
                case Command.Echo: // SetDateTime: [date]
                    clockOffset = q.GetDateTime() - DateTime.Now;
                    break;
                case Command.SensorReload: // the optic calibration information
                {
                    ch = Channel();
                    OpticCalibration optic = Optic(ch.Number);
                    r.AddValue((int)CalibrationAddress(ch.Number));
                    r.AddValue((ushort)MaxCalibrationPoints);
                    r.AddValue(new Version(1, 0, 0, 0)); // the version the controller writes
                    r.AddValue(optic.Date);
                    r.AddValue((ushort)512); // FPGA signal center
                    r.AddValue((ushort)optic.Offset);
                    r.AddValue(optic.PointsPerPixel);
                    break;
                }
                case Command.GetOpticCalibrationConfig: // [channel][u16 count][floats]
                {
                    float[] table = Optic(Channel().Number).Table;
                    r.AddValue((ushort)table.Length);
                    foreach (float point in table)
                        r.AddValue(point);
                    break;
                }
                case Command.GetBaselineConfig: // [channel][u16 count][words]
                {
                    ushort[] baseline = Optic(Channel().Number).Baseline;
                    r.AddValue((ushort)baseline.Length);
                    foreach (ushort point in baseline)
                        r.AddValue(point);
                    break;
                }
                case Command.StartRawSignalAcquisition:
                case Command.StartFilteredSignalAcquisition:
                case Command.StartRawAndFilteredSignalAcquisition:
                    ch = Channel();
                    spectrumChannel = ch.Number;
                    spectrumValue = Value(ch, clock.Elapsed.TotalSeconds);
                    spectrum = Spectrum(ch, spectrumValue);
                    break;
                case Command.GetRawSignalAcquisition: // no channel sent: the one captured
                case Command.GetFilteredSignalAcquisition:
                case Command.GetRawAndFilteredSignalAcquisition:
                {
                    // [channel][u16 count][raw], [channel][s16 count][pre-filtered], or both then
                    // [phenomenon][unit][value]
                    bool raw = command != (byte)Command.GetFilteredSignalAcquisition;
                    bool filtered = command != (byte)Command.GetRawSignalAcquisition;
                    if (spectrum == null || filtered && q.GetByte() != spectrumChannel)
                        throw new InvalidOperationException("no spectrum captured");
                    r.AddValue((byte)spectrumChannel);
                    if (raw)
                    {
                        r.AddValue((ushort)spectrum.Length);
                        foreach (ushort count in spectrum)
                            r.AddValue(count);
                    }
                    if (filtered)
                    {
                        double mean = spectrum.Average(count => count);
                        r.AddValue((short)spectrum.Length);
                        foreach (ushort count in spectrum)
                            r.AddValue((short)Math.Round(count - mean));
                    }
                    if (raw && filtered)
                    {
                        float offset = AddPhenomenonAndUnit(r, channels[spectrumChannel - 1], (byte)UnitType.PhysicalUnitUser);
                        r.AddValue((float)spectrumValue + offset);
                    }
                    break;
                }
                case Command.GetLampState: // until set: automatic, PWM 50, economy, gain 48
                    Channel();
                    r.AddValue((byte)LampMode.Automatic);
                    r.AddValue(50f);
                    r.AddValue(true);
                    r.AddValue((ushort)48);
                    break;
                case Command.ClientCtrlAnaOutGet: // until set: automatic, DAC count, 0
                    Channel();
                    r.AddValue(new byte[6]);
                    break;
                case Command.GetFPGACalibration: // until set: flags, 12 words, all 0
                    r.AddValue(new byte[25]);
                    break;
                case Command.ProdConfigSystemSet:
                case Command.ProdConfigNetSet:
                case Command.ProdConfigDisplaySet:
                case Command.SetFPGACalibration:
                    kept[(int)ReadBack[(Command)command] << 8] = q.GetRemainingBytes();
                    break;
                case Command.ProdConfigChannelSet:
                case Command.ProdConfigAnaOutSet:
                case Command.CalibChannelSet:
                case Command.ClientCtrlAnaOutSet:
                case Command.SetLampState: // [channel][setting] -> [channel]
                {
                    byte[] sent = q.GetRemainingBytes();
                    kept[(int)ReadBack[(Command)command] << 8 | channels[sent[0] - 1].Number] = sent;
                    r.AddValue(sent[0]);
                    break;
                }
                default:
                    return false;
            }
            return Replay(command, r);
        }

        // A Get replies what its Set kept, if it did: [channel][setting] or [setting].
        bool Replay(byte command, OutputBuffer r)
        {
            byte[] value;
            if (kept.TryGetValue(command << 8 | (r.GetSize() > 0 ? r.GetBuffer()[0] : 0), out value) || kept.TryGetValue(command << 8, out value))
            {
                r.Reset();
                r.AddValue(value);
            }
            return true;
        }

        void InBios()
        {
            if (!bios)
                throw new InvalidOperationException("not in the BIOS");
        }

        // [u32 address][s16 size in bytes] -> [u32 address][u16 count][words]; blank: not written.
        static void ReadWords(Dictionary<uint, ushort> memory, ushort blank, InputBuffer q, OutputBuffer r)
        {
            uint address = q.GetUInt32();
            int count = q.GetShort() / 2;
            r.AddValue(address);
            r.AddValue((ushort)count);
            for (uint i = 0; i < count; i++)
                r.AddValue(Word(memory, address + i, blank));
        }

        // [u32 address][u16 count][words]
        static void WriteWords(Dictionary<uint, ushort> memory, InputBuffer q)
        {
            uint address = q.GetUInt32();
            ushort[] words = q.GetUShortArray(q.GetUShort());
            for (uint i = 0; i < words.Length; i++)
                memory[address + i] = words[i];
        }

        static ushort Word(Dictionary<uint, ushort> memory, uint address, ushort blank)
        {
            ushort word;
            return memory.TryGetValue(address, out word) ? word : blank;
        }

        static uint CalibrationAddress(int channel)
        {
            return SectionWords * (uint)BiosSection.Calibration + (uint)(channel - 1) * 0x800;
        }

        // Leaving the BIOS, the firmware loads each channel's calibration block found in flash, as
        // FpiHsController.SetUnitCompleteCalibration writes it (word layout): version 4 words, date
        // 6 words, the pixel offset, points per pixel and point count on 32 bits (low word first),
        // MaxCalibrationPoints points (floats, low word first), the baseline count and its words.
        void LoadCalibrations()
        {
            ushort W(uint a) => Word(flash, a, 0xFFFF);
            uint Long(uint a) => W(a) | (uint)W(a + 1) << 16;
            float Float(uint a) => BitConverter.ToSingle(BitConverter.GetBytes(Long(a)), 0);
            foreach (ChannelState ch in channels)
            {
                uint a = CalibrationAddress(ch.Number);
                if (!flash.ContainsKey(a))
                    continue;
                OpticCalibration optic = Optic(ch.Number);
                optic.Date = new DateTime(W(a + 4), W(a + 5), W(a + 6), W(a + 7), W(a + 8), W(a + 9));
                optic.Offset = (int)Long(a + 10);
                optic.PointsPerPixel = Float(a + 12);
                optic.Table = new float[Long(a + 14)];
                for (uint i = 0; i < optic.Table.Length; i++)
                    optic.Table[i] = Float(a + 16 + 2 * i);
                a += 16 + 2 * MaxCalibrationPoints;
                optic.Baseline = new ushort[W(a)];
                for (uint i = 0; i < optic.Baseline.Length; i++)
                    optic.Baseline[i] = W(a + 1 + i);
            }
        }

        OpticCalibration Optic(int channel)
        {
            OpticCalibration optic;
            if (!optics.TryGetValue(channel, out optic))
                optics[channel] = optic = new OpticCalibration();
            return optic;
        }

        // The white light on the Pixels pixels: fringes around a pixel that follows the value;
        // dark without a signal.
        static ushort[] Spectrum(ChannelState ch, double value)
        {
            double place = Pixels / 2 + 4 * (value - ch.Level) / ch.Amplitude;
            var counts = new ushort[Pixels];
            for (int i = 0; i < Pixels; i++)
                counts[i] = double.IsNaN(value) ? (ushort)0 : (ushort)(2000 + 1000 * Math.Cos((i - place) / 4));
            return counts;
        }

        // A channel's optic calibration: pixel to nm table and baseline.
        class OpticCalibration
        {
            public DateTime Date = new DateTime(2020, 1, 15);
            public int Offset;
            public float PointsPerPixel = 2;
            public float[] Table = Enumerable.Range(0, MaxCalibrationPoints).Select(i => 1500 + i / 5f).ToArray();
            public ushort[] Baseline = Enumerable.Repeat((ushort)16384, Pixels).ToArray();
        }
    }
}
