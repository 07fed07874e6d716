/*
 * Talks to an FPI-HR module over the inherited protocol. Each command method packs a request into
 * an OutputBuffer, calls SendAndReceive with a Command code and loads the reply into the shared
 * inputBuffer, where CheckStatus consumes and validates the leading status byte; the method then
 * checks the reply length and the echoed channel number, reads fields in wire order, and wraps any
 * failure in a CommandException. GetInformation, GetInternalConfiguration,
 * SetInternalConfiguration and SetInformation chain these commands with base-class ones to read or
 * write a whole module. A separate BIOS path switches the port to Bios mode and exchanges text
 * strings: GotoBios must run first, since it records the module in pModule and sets pInBios, which
 * BiosInfo, BiosErase and BiosWrite require and which BiosReboot clears once the firmware answers
 * again. Every reply overwrites the single inputBuffer, so a reply must be fully read before the
 * next command is sent.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Linq;
using Lansavik.Communication;
using System.Windows.Forms;
using Lansavik.Hardware.CodeConverter;

namespace Lansavik.Hardware.Fpi
{
    /// <summary>
    /// Controlador de base FPI-HR.
    /// </summary>
    public class FpiHrRawController : RawController
    {
        #region Fields
        /// <summary>
        /// Módulo da conexão atual.
        /// </summary>
        private Lansavik.Communication.Module pModule;
        /// <summary>
        /// Módulo se encontra em bios.
        /// </summary>
        bool pInBios = false;
        #endregion Fields

        /// <summary>
        /// Cria uma instancia da classe e herda RawController.
        /// </summary>
        /// <param name="protocol">Protocolo de comunicação.</param>
        /// <param name="address">Endereço do módulo.</param>
        public FpiHrRawController(ProtocolBase protocol, AddressBase address)
            : base(protocol, address)
        {
        }

        #region Commands
        #region Diagnostic
        /// <summary>
        /// Método de comando para consultar dados de diagnóstico.
        /// </summary>
        /// <param name="info">Informação do módulo.</param>
        /// <param name="channelNumber">Número do canal.</param>
        /// <returns>Instância da classe Diagnostic.</returns>
        public Diagnostic FpiHrGetChannelDiagnostic(ModuleInformation info, int channelNumber, bool QFactor)
        {
            // Requests diagnostics for one channel, sending the QFactor flag as the only request
            // value; any failure, including a length or channel mismatch, is rethrown as a
            // CommandException tagged AcqSensorDiag so callers see which command failed.
            try
            {
                OutputBuffer value = new OutputBuffer();
                value.Reset();
                value.AddValue(QFactor);
                byte[] data = SendAndReceive(Command.AcqSensorDiag, value);
                
                inputBuffer.SetBuffer(data);
                CheckStatus();
                // The reply must be exactly 22 bytes: 1 status byte (already consumed by
                // CheckStatus), 1 channel byte and five 4-byte floats, 1 + 1 + 5 × 4 = 22.
                if (inputBuffer.Length != 22)
                {
                    throw new MessageLengthException(LengthState.Different);
                }
                // The module echoes the channel number; a different value means the reply does not
                // match this request, so parsing stops here rather than filling a Diagnostic with
                // another channel's data.
                byte channelReceive = inputBuffer.GetByte();
                if (channelNumber != channelReceive)
                {
                    throw new Exception("Channel number received - " + channelReceive.ToString() + " - was corrupted.");
                }
                // Object initializers run in written order, so the five GetFloat calls read CCD
                // temperature, lamp PWM, signal voltage, modulation and position in that wire
                // order; reordering these lines would swap values. The reply has no pressure
                // field, so Pressure is set to NaN.
                return new Diagnostic(info.SerialNumber, channelNumber, "FPI-HR")
                {
                    CCDTemperature = inputBuffer.GetFloat(),
                    LampPwm = inputBuffer.GetFloat(),
                    SignalVolt = inputBuffer.GetFloat(),
                    Modulation = inputBuffer.GetFloat(),
                    Position = inputBuffer.GetFloat(),
                    Pressure = double.NaN,
                };
            }
            catch (Exception ex)
            {
                throw new CommandException(Command.AcqSensorDiag, ex);
            }
        }
        #endregion Diagnostic

        #region Client configuration
		#region Channel configuration
        /// <summary>
        /// Método de comando para consultar as configurações lógicas do canal.
        /// </summary>
        /// <param name="channel">Instância da classe canal.</param>
        private void FpiHrGetClientConfigAcqChannel(ChannelInformation channel)
        {
            // Reads a channel's enabled flag and low-pass divisor from the module and derives the
            // channel's rate fields from them; the result depends on this.maxRate holding the
            // module's maximum rate at the time of the call.
            try
            {
                OutputBuffer value = new OutputBuffer();
                value.Reset();
                value.AddValue((byte)channel.Number);
                byte[] data = SendAndReceive(Command.ClientConfigAcqChannelGet, value);
                inputBuffer.SetBuffer(data);
                CheckStatus();
                // Exactly 7 bytes: status, channel and a 4-byte float divisor take 6, which leaves
                // 1 byte for the enabled flag.
                if (inputBuffer.Length != 7)
                {
                    throw new MessageLengthException(LengthState.Different);
                }
                byte channelReceive = inputBuffer.GetByte();
                if (channelReceive != channel.Number)
                {
                    throw new Exception("Channel number received - " + channelReceive.ToString() + " - was corrupted.");
                }
                channel.Enabled = inputBuffer.GetBool();
                // The module stores a divisor, not a frequency: LowPass = maxRate / divisor, so
                // with maxRate 1000 and a received 10 the channel gets LowPass 100.
                // FpiHrSetClientConfigAcqChannel applies the inverse. This is floating-point
                // division, so a received 0 yields infinity or NaN instead of throwing.
                channel.LowPass = this.maxRate / inputBuffer.GetFloat();
                channel.MaxRate = maxRate;
                // Rate is not read from the module here; it is set to the channel's
                // MaxSoftwareRate, and atmospheric compensation is always reported off.
                channel.Rate = channel.MaxSoftwareRate;
                channel.AtmosphericCompensation = false;
            }
            catch (Exception ex)
            {
                // The channel number is added to the error context because this command runs once
                // per channel inside the GetInformation loop.
                throw new CommandException(Command.ClientConfigAcqChannelGet, "channel number: " + channel.Number.ToString(), ex);
            }
        }
        /// <summary>
        /// Método de comando para capturar o endereço padrão.
        /// </summary>
        /// <param name="newInformation">Informações do módulo.</param>
        private void FpiHrGetDefaultNetworkAddress(ModuleInformation newInformation)
        {
            // Reads the module's default network address; the reply must be exactly 2 bytes, the
            // status byte and a single address byte.
            try
            {
                byte[] data = SendAndReceive(Command.ProdConfigNetGet);
                inputBuffer.SetBuffer(data);
                CheckStatus();
                if (inputBuffer.Length != 2)
                {
                    throw new MessageLengthException(LengthState.Different);
                }

                newInformation.DefaultNetworkAddress = inputBuffer.GetByte();
            }
            catch (Exception ex)
            {
                throw new CommandException(Command.ProdConfigNetGet, ex);
            }
        } 
        #endregion Channel configuration
		#region Channel configuration
        /// <summary>
        /// Método de comando para capturar as configurações de calibração do sistema óptico.
        /// </summary>
        /// <param name="channelNumber">Número do canal.</param>
        /// <returns>Retorna uma instancia da classe Calibration.</returns>
        public Calibration FpiHrGetOpticCalibrationConfig(int channelNumber)
        {
            // Reads the optical calibration table for one channel and stamps it with the channel,
            // the version and date the module reports, and the module serial number obtained
            // through an extra GetSystemInformation round trip at the end.
            try
            {
                OutputBuffer value = new OutputBuffer();
                Calibration opticCalibration = new Calibration();
                value.Reset();
                value.AddValue((byte)channelNumber);
                byte[] data = SendAndReceive(Command.GetOpticCalibrationConfig, value);
                inputBuffer.SetBuffer(data);
                CheckStatus();
                // 21 bytes is the length of a reply with an empty table: status, channel, version,
                // date, a 2-byte offset, a 4-byte points-per-pixel float and a 2-byte table
                // length. The table itself is checked once its length is known.
                if (inputBuffer.Length < 21)
                {
                    throw new MessageLengthException(LengthState.TooShort);
                }
                byte channelReceive = inputBuffer.GetByte();
                if (channelNumber != channelReceive)
                {
                    throw new Exception("Channel number received - " + channelReceive.ToString() + " - was corrupted.");
                }
                opticCalibration.Context = new CalibrationContext();
                opticCalibration.Context.Channel = channelNumber;
                opticCalibration.Context.Version = this.inputBuffer.GetVersion();
                opticCalibration.Context.Date = this.inputBuffer.GetDateTime();
                opticCalibration.CalibrationTable = new CalibrationTable();
                opticCalibration.CalibrationTable.Offset = inputBuffer.GetShort();
                opticCalibration.CalibrationTable.PointPerPixel = inputBuffer.GetFloat();
                // The table length is an unsigned 16-bit count of 4-byte floats, so the full reply
                // must be at least 21 + 4 × count bytes; for a count of 100 that is 421 bytes. The
                // check uses data.Length, the raw reply including the status byte.
                int tableLength = inputBuffer.GetUShort();
                if (data.Length < (21 + tableLength * 4))
                {
                    throw new MessageLengthException(LengthState.TooShort);
                }
                float[] tableData = this.inputBuffer.GetFloatArray(tableLength);
                opticCalibration.CalibrationTable.Calibration = new double[tableLength];
                // Each float is widened to double and stored in a new array owned by the
                // calibration table.
                for (int y = 0; y < tableLength; ++y)
                {
                    opticCalibration.CalibrationTable.Calibration[y] = tableData[y];
                }
                // GetSystemInformation runs another command through the shared inputBuffer, so it
                // must stay after all reads of this reply.
                ModuleInformation module = new ModuleInformation();
                this.GetSystemInformation(module);
                opticCalibration.Context.ModuleSerialNumber = module.SerialNumber;
                return opticCalibration;
            }
            catch (Exception ex)
            {
                throw new CommandException(Command.GetOpticCalibrationConfig, ex);
            }
        }
        /// <summary>
        /// Método de comando para consultar as configurações do canal de saída analógica.
        /// </summary>
        /// <param name="channel">Número do canal.</param>
        /// <returns>Retorna uma instancia da classe AnalogOutputInternalInformation.</returns>
        private AnalogOutputInternalInformation FpiHrGetProdConfigAnaOut(int channel)
        {
            // Reads a channel's analog output configuration; the reply layout depends on the
            // output type byte, so the total length can only be checked after that byte is read.
            // result is created outside the try and returned after it.
            AnalogOutputInternalInformation result = new AnalogOutputInternalInformation();
            try
            {
                OutputBuffer value = new OutputBuffer();
                value.Reset();
                value.AddValue((byte)channel);

                byte[] data = SendAndReceive(Command.ProdConfigAnaOutGet, value);
                inputBuffer.SetBuffer(data);
                CheckStatus();
                // 3 bytes is the minimum needed to reach the type byte: status, channel and type.
                if (inputBuffer.Length < 3)
                {
                    throw new MessageLengthException(LengthState.TooShort);
                }
                byte channelReceive = inputBuffer.GetByte();
                if (channelReceive != channel)
                {
                    throw new Exception("Channel number received - " + channelReceive.ToString() + " - was corrupted.");
                }
                result.Type = inputBuffer.GetAnalogOutputType();
                #region AOT - Analog Output Type
                switch (result.Type)
                {
                    case AnalogOutputType.Quadratic:
                        // Quadratic replies are 31 bytes: status, channel and type (3) plus seven
                        // floats (4 coefficients, min and max limit, special value), 3 + 7 × 4 =
                        // 31.
                        if (data.Length != 31)
                        {
                            throw new MessageLengthException(LengthState.Different);
                        }

                        // Exactly four coefficients are read below, which with the byte counts
                        // above assumes ChannelInternalConfiguration.AnaOutCoeffCount is at least
                        // 4.
                        result.Coefficients = new Coefficient[ChannelInternalConfiguration.AnaOutCoeffCount];
                        for (int i = 0; i < ChannelInternalConfiguration.AnaOutCoeffCount; i++)
                        {
                            result.Coefficients[i] = new Coefficient();
                        }

                        result.Coefficients[0].Value = inputBuffer.GetFloat();
                        result.Coefficients[1].Value = inputBuffer.GetFloat();
                        result.Coefficients[2].Value = inputBuffer.GetFloat();
                        result.Coefficients[3].Value = inputBuffer.GetFloat();
                        result.MinOutputLimit = inputBuffer.GetFloat();
                        result.MaxOutputLimit =  inputBuffer.GetFloat();
                        result.SpecialValue = inputBuffer.GetFloat();
                        break;
                    case AnalogOutputType.Cubic:
                        // Cubic replies carry no special value: 3 + 6 × 4 = 27 bytes, and
                        // SpecialValue is set to NaN.
                        if (data.Length != 27)
                        {
                            throw new MessageLengthException(LengthState.Different);
                        }

                        result.Coefficients = new Coefficient[ChannelInternalConfiguration.AnaOutCoeffCount];
                        for (int i = 0; i < ChannelInternalConfiguration.AnaOutCoeffCount; i++)
                        {
                            result.Coefficients[i] = new Coefficient();
                        }
                        result.Coefficients[0].Value = inputBuffer.GetFloat();
                        result.Coefficients[1].Value = inputBuffer.GetFloat();
                        result.Coefficients[2].Value = inputBuffer.GetFloat();
                        result.Coefficients[3].Value = inputBuffer.GetFloat();
                        result.MinOutputLimit = inputBuffer.GetFloat();
                        result.MaxOutputLimit = inputBuffer.GetFloat();
                        result.SpecialValue = double.NaN;
                        break;
                    default:
                        // Any other type byte has no known layout and is treated as corrupted
                        // data; the exception is wrapped below like the other failures.
                        throw new Exception("Analog output type was corrupted.");
                }
                #endregion AOT - Analog Output Type
            }
            catch (Exception ex)
            {
                throw new CommandException(Command.ProdConfigAnaOutGet, "channel number: " + channel.ToString(), ex);
            }
            return result;
        }
        #endregion Channel configuration
        #region Channel configuration
        /// <summary>
        /// Método de comando para alterar as configurações lógicas do canal.
        /// </summary>
        /// <param name="channel">Instância da classe canal.</param>
        public void FpiHrSetClientConfigAcqChannel(ChannelInformation channel)
        {
            // Writes a channel's enabled flag and low-pass divisor; the divisor is maxRate /
            // LowPass, the inverse of the read in FpiHrGetClientConfigAcqChannel, so with maxRate
            // 1000 and LowPass 100 it sends 10.0f.
            try
            {

                OutputBuffer value = new OutputBuffer();
                value.Reset();
                value.AddValue((byte)channel.Number);
                value.AddValue(channel.Enabled);
                value.AddValue((float)(this.maxRate / channel.LowPass));

                byte[] data = SendAndReceive(Command.ClientConfigAcqChannelSet, value);
                inputBuffer.SetBuffer(data);
                CheckStatus();
                // A successful write is acknowledged with only the status byte and the echoed
                // channel, 2 bytes in all; each Set command method in this class checks this same
                // acknowledgement shape.
                if (inputBuffer.Length != 2)
                {
                    throw new MessageLengthException(LengthState.Different);
                }
                byte channelReceive = inputBuffer.GetByte();
                if (channelReceive != channel.Number)
                {
                    throw new Exception("Channel number received - " + channelReceive.ToString() + " - was corrupted.");
                }
            }
            catch (Exception ex)
            {
                throw new CommandException(Command.ClientConfigAcqChannelSet, "channel number: " + channel.Number.ToString(), ex);
            }
        }
        /// <summary>
        /// Método de comando para alterar as configurações do canal de saída analógica.
        /// </summary>
        /// <param name="channel">Instância da classe ChannelInternalConfiguration.</param>
        private void FpiHrSetProdConfigAnaOut(ChannelInternalConfiguration channel)
        {
            // Writes a channel's analog output configuration in the layout
            // FpiHrGetProdConfigAnaOut reads: channel, type byte, each coefficient as a float, min
            // and max limits, and for Quadratic only the special value. Every coefficient in the
            // array is sent, so the count on the wire follows Coefficients.Length.
            try
            {
                OutputBuffer value = new OutputBuffer();
                value.Reset();
                value.AddValue((byte)channel.Number);
                AnalogOutputInternalInformation output = channel.AnalogOutputInformation;
                value.AddValue((byte)output.Type);
                switch (output.Type)
                {
                    case AnalogOutputType.Quadratic:
                        foreach (Coefficient coefficient in output.Coefficients)
                        {
                            value.AddValue((float)coefficient.Value);
                        }
                        value.AddValue((float)output.MinOutputLimit);
                        value.AddValue((float)output.MaxOutputLimit);
                        value.AddValue((float)output.SpecialValue);
                        break;
                    case AnalogOutputType.Cubic:
                        foreach (Coefficient coefficient in output.Coefficients)
                        {
                            value.AddValue((float)coefficient.Value);
                        }
                        value.AddValue((float)output.MinOutputLimit);
                        value.AddValue((float)output.MaxOutputLimit);
                        break;
                    default:
                        // An unknown type is rejected before anything is sent, so the module never
                        // receives a payload without a known layout.
                        throw new Exception("Analog output type was corrupted.");
                }

                byte[] data = SendAndReceive(Command.ProdConfigAnaOutSet, value);
                inputBuffer.SetBuffer(data);
                CheckStatus();
                if (inputBuffer.Length != 2)
                {
                    throw new MessageLengthException(LengthState.Different);
                }
                byte channelReceive = inputBuffer.GetByte();
                if (channelReceive != channel.Number)
                {
                    throw new Exception("Channel number received - " + channelReceive.ToString() + " - was corrupted.");
                }
            }
            catch (Exception ex)
            {
                throw new CommandException(Command.ProdConfigAnaOutSet, "channel number: " + channel.Number.ToString(), ex);
            }
        }

        /// <summary>
        /// Reads the operating temperature compensation for one channel and, when present, the Q
        /// factor: the reply is status, channel, a float calibration temperature, a coefficient
        /// count byte, that many floats, then an optional float Q factor.
        /// </summary>
        private void FpiHrGetChannelConfiguration(ChannelInternalConfiguration channel)
        {
            try
            {
                OutputBuffer value = new OutputBuffer();
                value.Reset();
                value.AddValue((byte)channel.Number);
                byte[] data = SendAndReceive(Command.CalibChannelGet, value);
                inputBuffer.SetBuffer(data);
                CheckStatus();
                // 7 bytes covers the fixed part with zero coefficients: 1 + 1 + 4 + 1.
                if (inputBuffer.Length < 7)
                {
                    throw new MessageLengthException(LengthState.TooShort);
                }
                byte channelNumber = inputBuffer.GetByte();
                if (channelNumber != channel.Number)
                {
                    throw new Exception("Channel number received - " + channelNumber.ToString() + " - was corrupted.");
                }
                channel.OperatingTemperatureCompensation.CalibrationTemperature = this.inputBuffer.GetFloat();
                int coefficientNumber = inputBuffer.GetByte();
                // With n coefficients at least 7 + 4n bytes are needed; for n = 3 that is 19.
                if (data.Length < (7 + coefficientNumber * 4))
                {
                    throw new MessageLengthException(LengthState.Different);
                }
                channel.OperatingTemperatureCompensation.Coefficients = new Coefficient[coefficientNumber];
                for (int i = 0; i < channel.OperatingTemperatureCompensation.Coefficients.Length; i++)
                {
                    channel.OperatingTemperatureCompensation.Coefficients[i] = new Coefficient();
                    channel.OperatingTemperatureCompensation.Coefficients[i].Value = inputBuffer.GetFloat();
                }
                // The Q factor is optional and read only if four more bytes follow the
                // coefficients: for n = 3 a 23-byte reply sets HasQFactor and a 19-byte reply
                // clears it.
                if (data.Length >= (11 + coefficientNumber * 4))
                {
                    channel.QFactor = this.inputBuffer.GetFloat();
                    channel.HasQFactor = true;
                }
                else
                {
                    channel.HasQFactor = false;
                }
            }
            catch (Exception ex)
            {
                throw new CommandException(Command.CalibChannelGet, "channel number: " + channel.Number.ToString(), ex);
            }
        }
        /// <summary>
        /// Método de comando para alterar as configurações de calibração do canal óptico.
        /// </summary>
        /// <param name="channel">instância da classe ChannelInternalConfiguration.</param>
        private void FpiHrSetChannelConfiguration(ChannelInternalConfiguration channel)
        {
            // Writes the compensation data in the order FpiHrGetChannelConfiguration reads it:
            // channel, calibration temperature, coefficient count byte, the coefficients, then the
            // Q factor.
            try
            {
                OutputBuffer value = new OutputBuffer();
                value.Reset();
                value.AddValue((byte)channel.Number);
                value.AddValue((float)channel.OperatingTemperatureCompensation.CalibrationTemperature);
                // The coefficient count travels in one byte and is capped at
                // ChannelInternalConfiguration.OptCompCoeffCount; a longer array is rejected
                // before any bytes are sent.
                if (channel.OperatingTemperatureCompensation.Coefficients.Length > ChannelInternalConfiguration.OptCompCoeffCount)
                {
                    throw new ArgumentException("The maximum number of coefficients for operating temperature compensation is " + ChannelInternalConfiguration.OptCompCoeffCount + ".", "portConfiguration");
                }
                value.AddValue((byte)channel.OperatingTemperatureCompensation.Coefficients.Length);
                foreach (Coefficient operatingCompensationCoefficient in channel.OperatingTemperatureCompensation.Coefficients)
                {
                    value.AddValue((float)operatingCompensationCoefficient.Value);
                }
                value.AddValue(channel.QFactor);
                byte[] data = SendAndReceive(Command.CalibChannelSet, value);
                inputBuffer.SetBuffer(data);
                CheckStatus();
                if (inputBuffer.Length != 2)
                {
                    throw new MessageLengthException(LengthState.Different);
                }
                byte channelReceive = inputBuffer.GetByte();
                if (channelReceive != channel.Number)
                {
                    throw new Exception("Channel number received - " + channelReceive.ToString() + " - was corrupted.");
                }
            }
            catch (Exception ex)
            {
                throw new CommandException(Command.CalibChannelSet, "channel number: " + channel.Number.ToString(), ex);
            }
        }
        #endregion Channel configuration
		#region Sensor configuration
        /// <summary>
        /// Método de comando para recarregar o sensor do canal.
        /// </summary>
        /// <param name="channel">Número da porta.</param>
        public void ReloadSensor(int channel)
        {
            // Asks the module to reload the sensor on one channel and only checks the 2-byte
            // acknowledgement with the echoed channel; nothing about the sensor is read back.
            try
            {
                OutputBuffer value = new OutputBuffer();
                value.Reset();
                value.AddValue((byte)channel);
                byte[] data = SendAndReceive(Command.SensorReload, value);
                
                inputBuffer.SetBuffer(data);
                CheckStatus();
                if (inputBuffer.Length != 2)
                {
                    throw new MessageLengthException(LengthState.Different);
                }
                byte channelReceive = inputBuffer.GetByte();
                if (channelReceive != channel )
                {
                    throw new Exception("Channel number received - " + channelReceive + " - was corrupted.");
                }
            }
            catch (Exception ex)
            {
                throw new CommandException(Command.SensorReload, ex);
            }
        }
        /// <summary>
        /// Método de comando para alterar as configurações lógicas do canal.
        /// </summary>
        /// <param name="channel">Instância da classe canal.</param>
        public override void SetClientConfigAcqChannel(ChannelInformation channel)
        {
            // The base-class entry point for writing a channel's acquisition settings is routed to
            // the FPI-HR version, which encodes the low-pass value as a divisor of maxRate.
            FpiHrSetClientConfigAcqChannel(channel);

        }
        /// <summary>
        /// Método para adquirir as informações de um FPI-HR. Herda a classe base.
        /// </summary>
        /// <param name="information">Instância da classe ModuleInformation.</param>
        /// <returns>Retorna uma instancia da classe ModuleInformation.</returns>
        public override ModuleInformation GetInformation(ModuleInformation information)
        {
            // Builds a fresh ModuleInformation from the module; the argument only supplies the
            // BIOS version and per-channel rates, and its Channels entries may be lowered in place
            // when a rate exceeds the module's limit.
            ModuleInformation result = new ModuleInformation();
            // The controller version is the file version of the assembly holding this class, found
            // by turning its escaped code-base URI into a local file path.
            string path = Assembly.GetExecutingAssembly().EscapedCodeBase;
            Uri uri = new Uri(path);
            path = uri.LocalPath;
            Version controllerVersion = new Version(FileVersionInfo.GetVersionInfo(path).FileVersion);
            result.Versions.Add("Controller", controllerVersion);

            Version biosVersion;
            // The BIOS version and number are not queried here; they are copied from the caller's
            // information when it has a Bios entry, and left out otherwise.
            if ((information != null) && (information.Versions.TryGetValue("Bios", out biosVersion)))
            {
                result.Versions.Add("Bios", biosVersion);
                result.BiosNumber = information.BiosNumber;
            }
            // GetFirmwareInfo must fill an Embedded version entry, or the indexer on the next line
            // throws; firmware below 0.4 is rejected, so 0.3 fails and 0.4 passes.
            GetFirmwareInfo(result);
            Version embeddedVersion = result.Versions["Embedded"];
            if (embeddedVersion < new Version(0, 4))
            {
                throw new Exception("Firmware version " + embeddedVersion + " not supported.");
            }
            // Module-wide settings are read before the per-channel loop, which creates one
            // ChannelInformation per slot of result.Channels, numbering them from 1.
            GetSystemInformation(result);
            FpiHrGetDefaultNetworkAddress(result);
            GetInfoAcqSystem(result);
            GetClientConfigAcqSystem(result);

            for (int y = 0; y < result.Channels.Length; y++)
            {
                ChannelInformation channel = new ChannelInformation(y + 1);
                GetChannelInformation(channel);
                if (information != null)
                {
                    // A rate taken over from the caller is clamped to MaxSoftwareRate, and the
                    // clamp is also written back into the caller's object; for example a requested
                    // 500 with a limit of 200 becomes 200 in both. The caller's Channels array
                    // must be at least as long as the module's.
                    if (channel.MaxSoftwareRate < information.Channels[channel.Number - 1].Rate)
                    {
                        information.Channels[channel.Number - 1].Rate = channel.MaxSoftwareRate;
                    }
                    channel.Rate = information.Channels[channel.Number - 1].Rate;
                }
               
                GetInfoAcqChannel(channel);
                // This call also sets MaxRate and sets Rate to MaxSoftwareRate, replacing the rate
                // assigned above.
                FpiHrGetClientConfigAcqChannel(channel);
                // Only the type and output limits are copied from the production analog output
                // configuration; coefficients are not kept in ChannelInformation and are returned
                // by GetInternalConfiguration instead.
                AnalogOutputInternalInformation _analogOutput = FpiHrGetProdConfigAnaOut(channel.Number);
				channel.AnalogOutput.MaxOutputLimit = _analogOutput.MaxOutputLimit;
                channel.AnalogOutput.MinOutputLimit = _analogOutput.MinOutputLimit;
                channel.AnalogOutput.Type=_analogOutput.Type;
				GetInfoAnaOut(channel);
				GetClientConfigAnaOut(channel);
                // The current value read in user physical units supplies the channel's offset,
                // phenomenon and unit.
                CurrentValue currentValue = GetCurrentValue(channel.Number, UnitType.PhysicalUnitUser);
                channel.Offset = currentValue.Offset;
                // If the module reports an unknown phenomenon or unit, the channel is written to
                // the module as temperature in Celsius and reported that way, so the result never
                // carries an unknown unit.
                if ((currentValue.Phenomenon == Phenomenon.Unknown) || (currentValue.Unit == Unit.Unknown))
                {
                    this.SetUnit(channel.Number, Phenomenon.Temperature, Unit.Celsius);
                    channel.Phenomenon = Phenomenon.Temperature;
                    channel.Unit = Unit.Celsius;
                }
                else
                {
                    channel.Phenomenon = currentValue.Phenomenon;
                    channel.Unit = currentValue.Unit;
                }
                // A failed gage factor read does not stop the read: the channel is returned with
                // Sensor set to null, and SetInformation and SetInternalConfiguration then skip
                // writing a gage factor for it.
                try
                {
                    GetClientConfigGageFactor(channel);
                }
                catch (Exception)
                {
                    channel.Sensor = null;
                }
                result.Channels[y] = channel;
            }
            return result;
        }
        /// <summary>
        /// Método para adquirir as configurações de calibração do módulo. Herda a classe base.
        /// </summary>
        /// <param name="moduleInformation">Instância da classe ModuleInformation.</param>
        /// <returns>Retorna uma instância da classe ModuleInternalInformation.</returns>
        public override ModuleInternalInformation GetInternalConfiguration(ModuleInformation moduleInformation)
        {
            // Reads calibration-level settings for every channel; with a null argument a full
            // GetInformation(null) runs first, only to learn the channel count.
            ModuleInternalInformation result = new ModuleInternalInformation();
            if (moduleInformation == null)
            {
                moduleInformation = this.GetInformation(null);
            }
            result.Channels = new ChannelInternalConfiguration[moduleInformation.Channels.GetLength(0)];
            GetModuleLedSelection(result);
            #region Canais
            // Channels are numbered from 1 on the wire, so array slot i maps to channel i + 1; the
            // analog output configuration is read before the compensation data, and
            // FPGASignalCenter is set to 0 rather than read.
            for (int i = moduleInformation.Channels.GetLowerBound(0); i <= moduleInformation.Channels.GetUpperBound(0); i++)
            {
                ChannelInternalConfiguration internalChannel = new ChannelInternalConfiguration(i + 1);
                internalChannel.AnalogOutputInformation = this.FpiHrGetProdConfigAnaOut(i + 1);
                FpiHrGetChannelConfiguration(internalChannel);
                internalChannel.FPGASignalCenter = 0;
                result.Channels[i] = internalChannel;
            }
            #endregion Canais
            return result;
        }
        /// <summary>
        /// Método para gravar as configurações de calibração do módulo. Herda a classe base.
        /// </summary>
        /// <param name="newInformation">Instância da classe ModuleInformation.</param>
        /// <param name="newInternalConfiguration">Instância da classe ModuleInternalInformation.</param>
        public override void SetInternalConfiguration(ModuleInformation newInformation, ModuleInternalInformation newInternalConfiguration)
        {
            // Both configurations are applied channel by channel with the same index, so their
            // arrays must have the same length.
            if (newInformation.Channels.Length !=
                newInternalConfiguration.Channels.Length)
            {
                throw new ArgumentException(
                    "Channel array different between newInformation and newInternalInformation.");
            }

            // The current system information is read before SetSystemInformation overwrites it, so
            // the old and new channel counts can be compared; a change triggers Reset before
            // further settings are written.
            ModuleInformation controllerInformation = new ModuleInformation();
            GetSystemInformation(controllerInformation);
            SetSystemInformation(newInformation);
            SetDefaultNetworkAddress(newInformation);
            if (controllerInformation.NumberOfChannels != newInformation.NumberOfChannels)
            {
                this.Reset();
            }
            
            GetInfoAcqSystem(newInformation);
            #region TaxaAquisição
            // newInformation is changed in place: its module rate becomes maxRate, each channel's
            // MaxRate and Rate are reset, and a LowPass missing from LowPassList is replaced by
            // the largest entry; with a list of 10, 50 and 100 and a LowPass of 75, 100 is
            // written.
            newInformation.Rate = this.maxRate;
            for (int i = 0; i < newInformation.Channels.Length; i++)
            {
                GetInfoAcqChannel((ChannelInformation)newInformation.Channels[i]);
                newInformation.Channels[i].MaxRate = this.maxRate;
                newInformation.Channels[i].Rate = newInformation.Channels[i].MaxSoftwareRate;
            
                if (!newInformation.Channels[i].LowPassList.Contains(newInformation.Channels[i].LowPass))
                {
                    newInformation.Channels[i].LowPass = newInformation.Channels[i].LowPassList.Max(); 
                }
            }
            #endregion TaxaAquisição
            // Per channel, acquisition and client settings are written before the production
            // analog output and compensation data, and the gage factor is written only when a
            // sensor is set.
            SetClientConfigAcqSystem(newInformation);
            SetModuleLedSelection(newInternalConfiguration);
            for (int portNumber = 0; portNumber < newInternalConfiguration.Channels.Length; portNumber++)
            {
                ChannelInformation newChannel = (ChannelInformation)newInformation.Channels[portNumber];
                SetChannelInformation(newChannel);
                FpiHrSetClientConfigAcqChannel(newChannel);
                SetClientConfigAnaOut(newChannel);
                SetUnit(newChannel.Number, newChannel.Phenomenon, newChannel.Unit);
                SetOffset(newChannel.Number, newChannel.Offset);
                if (newChannel.Sensor != null)
                {
                    SetClientConfigGageFactor(newChannel );
                }
                FpiHrSetProdConfigAnaOut(newInternalConfiguration.Channels[portNumber]);
                FpiHrSetChannelConfiguration(newInternalConfiguration.Channels[portNumber]);
            }
        }
        /// <summary>
        /// Método para gravar as configurações lógicas. Herda a classe base.
        /// </summary>
        public override void SetInformation(ModuleInformation newInformation)
        {
            // Writes only user-level settings for each channel and leaves production and
            // calibration data as they are; unlike SetInternalConfiguration it does not reset
            // rates or LowPass values before writing them.
            GetInfoAcqSystem( newInformation);
            SetClientConfigAcqSystem(newInformation);
            foreach (ChannelInformation newChannel in newInformation.Channels)
            {
                FpiHrSetClientConfigAcqChannel(newChannel);
                SetClientConfigAnaOut(newChannel);
                SetUnit(newChannel.Number, newChannel.Phenomenon, newChannel.Unit);
                SetOffset(newChannel.Number, newChannel.Offset);
                if (newChannel.Sensor != null)
                {
                    SetClientConfigGageFactor(newChannel);
                }
            }
        }
        
		#endregion Client configuration
		#endregion Client configuration
        #region Configuration IO
		/// <summary>
        /// Método de leitura da saudação. Herda a classe base.
        /// </summary>
        protected override void CheckStatus()
        {
            // Every reply starts with a status byte, which this reads and thereby consumes, so the
            // caller's next GetByte returns the echoed channel; an empty reply is rejected
            // outright.
            if (inputBuffer.Length < 1)
            {
                throw new MessageLengthException(LengthState.TooShort);
            }
            string text;
            int status = inputBuffer.GetByte();
            if (status != (byte)ModuleStatus.Ok)
            {
                // A non-Ok status must be followed by a message string, so at least 2 bytes are
                // required.
                if (inputBuffer.Length < 2)
                {
                    throw new MessageLengthException(LengthState.TooShort);
                }
                // Known status codes are prefixed with their ModuleStatus name; unknown ones show
                // only the module's text. Either way the code travels in
                // MessageCommandStatusException, which the calling command wraps in a
                // CommandException.
                if (!String.IsNullOrEmpty(Enum.GetName(typeof(ModuleStatus), status)))
                {
                    text = Enum.GetName(typeof(ModuleStatus), status) + " " + inputBuffer.GetString();
                }
                else
                {
                    text = inputBuffer.GetString();
                }
                throw new MessageCommandStatusException(status, text);
            }
        }
        /// <summary>
        /// Método para gravar as configurações de aquisição do canal óptico. Herda a classe base.
        /// </summary>
        /// <param name="channel">Instância da classee ChannelInformation.</param>
        protected override void SetChannelInformation(ChannelInformation channel)
        {
            // Writes a channel's connector and fiber description as three one-byte keys looked up
            // by value in the code.Data tables: connector type, connector model and fiber model.
            // Each model is matched by a composite id built from all of its descriptive fields.
            try
            {
                OutputBuffer value = new OutputBuffer();
                value.Reset();
                value.AddValue((byte)channel.Number);

                value.AddValue((byte)code.Data.ConnectorType.FindFirstKey(channel.Connector.Type));
                ConnectorModelId conMod = new ConnectorModelId(channel.Connector.Description,
                        channel.Connector.Material, channel.Connector.Model, channel.Connector.Polishing);
                value.AddValue((byte)code.Data.ConnectorModel.FindFirstKey(conMod));
                FiberModelId fibMod = new FiberModelId(channel.Fiber.CladdingDiameter,
                    channel.Fiber.CoreDiameter, channel.Fiber.Description,
                    channel.Fiber.IndexProfile, channel.Fiber.Material);
                value.AddValue((byte)code.Data.FiberModel.FindFirstKey(fibMod));
                byte[] data = SendAndReceive(Command.ProdConfigChannelSet, value);
                inputBuffer.SetBuffer(data);
                CheckStatus();
                if (inputBuffer.Length != 2)
                {
                    throw new MessageLengthException(LengthState.Different);
                }
                byte channelReceive = inputBuffer.GetByte();
                if (channelReceive != channel.Number)
                {
                    throw new Exception("Channel number received - " + channelReceive.ToString() + " - was corrupted.");
                }
            }
            catch (Exception ex)
            {
                throw new CommandException(Command.ProdConfigChannelSet, ex);
            }
        }
        #endregion Configuration IO
        #endregion Commands
        #region Bios
        /// <summary>
        /// Switches the module into its BIOS, doing nothing while pInBios is already set. The
        /// module record is fetched from the protocol first so BiosReboot can later reassign the
        /// address by serial number; the reply is only the 1-byte status, and after success pInBios
        /// is set and the method pauses one second before returning.
        /// </summary>
        public override void GotoBios()
        {
            try
            {
                if (this.pInBios) return;
                this.pModule = protocol.GetModuleInformation(this.address);
                byte[] data = SendAndReceive(Command.GotoBios);
                inputBuffer.SetBuffer(data);
                CheckStatus();
                if (inputBuffer.Length != 1)
                {
                    throw new MessageLengthException(LengthState.Different);
                }
                this.pInBios = true;
                System.Threading.Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                throw new CommandException(Command.GotoBios, ex);
            }
        }
        /// <summary>
        /// Queries the BIOS version with a text command and waits up to 2 seconds for Done; if it
        /// does not arrive, an empty BiosInformation is returned instead of an error.
        /// </summary>
        public override BiosInformation BiosInfo()
        {
            String answer = "";
            try
            {
                if (!this.pInBios) throw new Exception("Goto Bios first.");
                protocol.Port.CommunicationMode = eCommunicationMode.Bios;
                this.SendMessage("[BV]");
                BiosInformation bios = new BiosInformation();
                if (this.WaitForMessage("Done", 2000, ref answer))
                {
                    //11.2.47078\r\n Done
                    String[] ver = answer.Split();
                    if (ver.Length > 0)
                    {
                        ver = ver[0].Split(new char[]{'.'});
                        if (ver.Length > 3)
                        {
                            bios.DocumentNumber = Int32.Parse(ver[1]);
                            bios.Version = new Version(Int32.Parse(ver[0]), Int32.Parse(ver[2]), Int32.Parse(ver[3]));
                        }
                    }
                }
                return bios;
            }
            catch (Exception ex)
            {
                throw new CommandException(Command.BiosInfo, ex);
            }
            finally
            {
                // Whatever happens, the port is put back in normal mode so later commands use
                // normal mode.
                protocol.Port.CommunicationMode = eCommunicationMode.Normal;
            }
        }
        /// <summary>
        /// Erases one BIOS section, choosing the request string by section; any section other than
        /// Software takes the second string. C is sent even if the prompt never arrived, and the
        /// erase only counts as confirmed when both the 10-second prompt wait and the 35-second
        /// wait succeed.
        /// </summary>
        public override void BiosErase(BiosSection section)
        {
            String answer = "";
            try
            {
                if (!this.pInBios) throw new Exception("Goto Bios first.");
                protocol.Port.CommunicationMode = eCommunicationMode.Bios;
                if (section == BiosSection.Software)
                {
                    this.SendMessage("[ZZ4660]");
                }
                else
                {
                    this.SendMessage("[ZZ17185]");
                }
                bool status = this.WaitForMessage("Press C to continue", 10000, ref answer);
                this.SendMessage("C");
                status &= this.WaitForMessage("Waiting for HEX", 35000, ref answer);
                // answer holds only the text from the last wait, since WaitForMessage clears it at
                // the start of each call.
                if (!status) throw new Exception("Erase not confirmed by the module: " + answer);
            }
            catch (Exception ex)
            {
                throw new CommandException(Command.BiosErase, ex);
            }
            finally
            {
                protocol.Port.CommunicationMode = eCommunicationMode.Normal;
            }
        }
        /// <summary>
        /// Sends one memory line and waits 25 ms without reading any reply; with no finally block
        /// here, the port stays in Bios mode afterwards.
        /// </summary>
        public override void BiosWrite(MemoryInformation info)
        {
            try
            {
                if (!this.pInBios) throw new Exception("Goto Bios first.");
                protocol.Port.CommunicationMode = eCommunicationMode.Bios;
                this.SendMessage(info.Line);
                System.Threading.Thread.Sleep(25);
            }
            catch (Exception ex)
            {
                throw new CommandException(Command.BiosWrite, ex);
            }
        }
        /// <summary>
        /// Restarts the module out of its BIOS and blocks until the firmware answers; it returns at
        /// once when pInBios is not set. An Error reply within 1 second of the restart request
        /// becomes an exception whose text runs from Error up to the next carriage return, followed
        /// by Corrupted.
        /// </summary>
        public override void BiosReboot()
        {
            String answer = "";
            try
            {
                if (!this.pInBios) return;
                protocol.Port.CommunicationMode = eCommunicationMode.Bios;
                System.Threading.Thread.Sleep(500);
                this.SendMessage("[RS]");
                if (this.WaitForMessage("Error", 1000, ref answer))
                {
                    throw new Exception(String.Format("{0} Corrupted", answer.Substring(answer.IndexOf("Error"), answer.IndexOf('\r', answer.IndexOf("Error")) - answer.IndexOf("Error")).Replace("\r\n","")));
                }
                // The loop repeats while FirmwareNumber is 0, that is until GetFirmwareInfo
                // reports a nonzero number.
                ModuleInformation newInformation = new ModuleInformation();
                Stopwatch timer = new Stopwatch();
                timer.Start();
                do
                {
                    
                    try
                    {
                        // Each attempt returns to normal mode and reassigns this.address to the
                        // serial number saved by GotoBios before asking for firmware info; a
                        // failed attempt switches back to Bios mode and sends the restart request
                        // again, still watching for an Error reply.
                        protocol.Port.CommunicationMode = eCommunicationMode.Normal;
						protocol.SetModuleAddress(this.pModule.SerialNumber, this.address);
                        System.Threading.Thread.Sleep(500);
                        this.GetFirmwareInfo(newInformation);
                    }
                    catch (Exception)
                    {
                        protocol.Port.CommunicationMode = eCommunicationMode.Bios;
                        System.Threading.Thread.Sleep(500);
                        this.SendMessage("[RS]");
                        if (this.WaitForMessage("Error", 1000, ref answer))
                        {
                            throw new Exception(String.Format("{0} Corrupted", answer.Substring(answer.IndexOf("Error"), answer.IndexOf('\r', answer.IndexOf("Error")) - answer.IndexOf("Error")).Replace("\r\n", "")));
                        }

                    }
                    // The 30-second limit is checked only after an attempt finishes, so the total
                    // time can pass 30 seconds by up to one attempt.
                    if (timer.ElapsedMilliseconds > 30000)
                    {
                        throw new Exception("Timeout while rebooting bios.");
                    }
                }
                while (newInformation.FirmwareNumber == 0);
                // pInBios is cleared only after the firmware has answered, so a timeout or error
                // leaves the controller marked as in BIOS.
                this.pInBios = false;
            }
            catch (Exception ex)
            {
                throw new CommandException(Command.BiosReboot, ex);
            }
            finally
            {
                protocol.Port.CommunicationMode = eCommunicationMode.Normal;
            }
        }
        /// <summary>
        /// Polls the protocol for up to timeout milliseconds, appending each received chunk to one
        /// growing buffer and decoding the whole text again each time, so a search string split
        /// across chunks is still found. On timeout it returns false with answer holding everything
        /// received; inputBuffer is overwritten with that data.
        /// </summary>
        public bool WaitForMessage(String searchMessage, int timeout, ref String answer)
        {
            Stopwatch timer = new Stopwatch();
            timer.Start();
            answer = "";
            OutputBuffer receive = new OutputBuffer();
            while (timer.ElapsedMilliseconds < timeout)
            {
                byte[] data = this.protocol.Receive();
                if (data.Length > 0)
                {
                    receive.AddValue(data);
                    this.inputBuffer.SetBuffer(receive.GetBuffer());
                    answer = this.inputBuffer.GetString(receive.GetSize());
                }
                // The search runs even on polls where no new data arrived.
                if (answer.Contains(searchMessage))
                {
                    return true;
                }
                // Between polls it sleeps 15 ms and pumps the Windows Forms message queue, so a UI
                // thread calling this keeps processing events during long waits such as the
                // 35-second erase.
                System.Threading.Thread.Sleep(15);
                Application.DoEvents();
                Application.RaiseIdle(null);
            }
            return false;
        }
        /// <summary>
        /// Encodes the text into a new buffer, clears the port, and sends the buffer from offset 0
        /// for its full size; no reply is read here, which is left to WaitForMessage.
        /// </summary>
        public void SendMessage(String message)
        {
            OutputBuffer send = new OutputBuffer();
            send.Reset();
            send.AddValue(message, false);
            protocol.Port.Clear();
            protocol.Send(send.GetBuffer(), 0, send.GetSize());
        }
        #endregion Bios
    }
}
