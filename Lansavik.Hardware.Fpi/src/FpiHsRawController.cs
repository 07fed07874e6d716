/*
 * Drives an FPI-HS module through a request/response protocol, covering system and channel
 * calibration, analog outputs, client acquisition settings, CCD and CMOS image readout, raw FPGA
 * memory, secure mode and statistics. Every command follows one path: arguments are written in
 * order into a fresh OutputBuffer, SendAndReceive sends them under a command code, and the reply
 * is loaded into the shared inputBuffer. CheckStatus then consumes the leading status byte and
 * throws on failure, and the method checks the reply length (counted with the status byte) before
 * reading fields in wire order. Each command overwrites inputBuffer, so a reply can be read only
 * until the next command is sent. GetInformation, GetInternalConfiguration,
 * SetInternalConfiguration and SetInformation chain many such commands in a fixed order. Reboots,
 * resets and GetInformation first unprotect the module with a password that is looked up once by
 * scanning neighbouring assemblies.
 */
#define AbsoluteFmin
#define Gain
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;

using Lansavik.Communication;
using Lansavik.Compression.Jpeg;
using Lansavik.Hardware.Fpi;
using Lansavik.Hardware.CodeConverter;
using System.Reflection;
using System.IO;

namespace Lansavik.Hardware.Fpi
{
	/// <summary>A raw implementation for the FPI-HS family.</summary>
	/// <remarks>This class use the raw data when it interacts with the FPI-HS Module.</remarks>
	public class FpiHsRawController : RawController
	{
		#region Private Enumerations

		/// <summary>
		/// Error category, read as the second reply byte when the status is not SUCCESS; values
		/// start at 1, so Protocol is 1, Argument 2 and Function 3.
		/// </summary>
		private enum eErrorType
		{
			Protocol = 0x01,
			Argument,
			Function
		}

		/// <summary>
		/// Detail code for a Protocol error; CheckStatus turns it into text only through ToString,
		/// so renaming a member changes the reported message.
		/// </summary>
		private enum eErrorTypeProtocol
		{
			Too_Long = 0x01,
			Checksum,
			Network_Layer_Command_Unknown,
			Application_Layer_Command_Unknown,
			Network_Layer_Command_Not_Supported,
			Application_Layer_Command_Not_Supported
		}

		/// <summary>
		/// Detail code for an Argument error; such a reply also carries a 16-bit argument number,
		/// which CheckStatus puts in the message.
		/// </summary>
		private enum eErrorTypeArgument
		{
			Underflow = 0x01,
			Overflow,
			Too_Short,
			Too_Long,
			Read_Only,
			Write_Only,
			Invalid
		}

		/// <summary>
		/// Detail code for a Function error; Busy makes CheckStatus report a pending command
		/// instead of a plain failure, and Custom sits apart at 0x80.
		/// </summary>
		private enum eErrorTypeFunction
		{
			Error = 0x01,
			Busy,
			Custom = 0x80
		}

		/// <summary>
		/// Value of the first reply byte; CheckStatus compares against SUCCESS (0) only, so any
		/// nonzero byte counts as a failure.
		/// </summary>
		private enum eErrorStatus
		{
			SUCCESS,
			FAILED
		}
		#endregion

		/// <summary>
		/// Cache for the password found by GetSecurePassword; once it is filled the assembly scan
		/// is skipped on later calls.
		/// </summary>
		private String pSecurePassword = "";

		/// <summary>Raw controller constructor.</summary>
		/// <exception cref="System.ArgumentNullException">Thown when a parameter is null.</exception>
		public FpiHsRawController(ProtocolBase protocol, AddressBase address) : base(protocol, address) { }

		/// <summary>Configure the system.</summary>
		/// <param name="info">System configuration.</param>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		public void FpiHsSetSystem(FpiHsModuleInternalInformation info)
		{
			// Sends the fan control parameters as four floats, followed by the two external ADC
			// count/voltage pairs, in the order FpiHsGetSystem reads them back.
			try
			{
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue((float)info.FanOperatingTemperature);
				command.AddValue((float)info.FanProportional);
				command.AddValue((float)info.FanIntegral);
				command.AddValue((float)info.FanDerivative);
				command.AddValue(info.ExternalADCCountA);
				command.AddValue((float)info.ExternalADCVoltageA);
				command.AddValue(info.ExternalADCCountB);
				command.AddValue((float)info.ExternalADCVoltageB);

				Byte[] response = SendAndReceive(Command.FpiHsSetSystem, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// The reply must hold only the status byte.
				if (inputBuffer.Length != 1) throw new MessageLengthException(LengthState.TooLong);
			}
			catch (Exception e)
			{
				throw new CommandException(Command.FpiHsSetSystem, e);
			}
		}

		/// <summary>Get the system configuration.</summary>
		/// <returns>System configuration of the module.</returns>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		public FpiHsModuleInternalInformation FpiHsGetSystem()
		{
			// Any exception, whether from transport, status or length, is rewrapped as a
			// CommandException that names the command.
			try
			{
				Byte[] response = SendAndReceive(Command.CalibSystemGet);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// 29 bytes are the status byte, four fan floats (16), then count A (2), voltage A
				// (4), count B (2) and voltage B (4).
				if (inputBuffer.Length < 29) throw new MessageLengthException(LengthState.TooShort);
				// The initializer calls the buffer getters in textual order, which must match the
				// order the module writes the fields.
				return new FpiHsModuleInternalInformation
				{
					FanOperatingTemperature = inputBuffer.GetFloat(),
					FanProportional = inputBuffer.GetFloat(),
					FanIntegral = inputBuffer.GetFloat(),
					FanDerivative = inputBuffer.GetFloat(),
					ExternalADCCountA = inputBuffer.GetUShort(),
					ExternalADCVoltageA = inputBuffer.GetFloat(),
					ExternalADCCountB = inputBuffer.GetUShort(),
					ExternalADCVoltageB = inputBuffer.GetFloat()
				};
			}
			catch (Exception e)
			{
				throw new CommandException(Command.CalibSystemGet, e);
			}
		}

		/// <summary>Gets configuration of the laser.</summary>
		/// <param name="channel">Port configuration, where the setting will be retrieved.</param>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		private void FpiHsGetChannelConfiguration(ChannelInternalConfiguration channel)
		{
			// Fills the passed channel object in place: signal center, temperature compensation,
			// coefficients and an optional Q factor.
			try
			{
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue((byte)channel.Number);
				Byte[] response = SendAndReceive(Command.CalibChannelGet, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// The 9-byte minimum covers status, channel number, the 16-bit signal center, the
				// 4-byte calibration temperature and the coefficient count byte.
				if (inputBuffer.Length < 9) throw new MessageLengthException(LengthState.TooShort);
				Byte answerChannelNumber = inputBuffer.GetByte();
				// The channel number sent is echoed back, and a mismatch is treated as a corrupted
				// reply.
				if (answerChannelNumber != channel.Number) throw new Exception("Channel number received - " + answerChannelNumber + " - was corrupted.");
				channel.FPGASignalCenter = inputBuffer.GetUShort();
				channel.OperatingTemperatureCompensation.CalibrationTemperature = inputBuffer.GetFloat();
				Byte coefficientCount = inputBuffer.GetByte();
				// With the count read, the reply must also hold count floats; for example, 3
				// coefficients need 9 + 12 = 21 bytes.
				if (response.Length < 9 + coefficientCount * 4) throw new MessageLengthException(LengthState.TooLong);
				// The coefficient array is replaced with one of exactly the received count, so any
				// earlier coefficients on the channel are discarded.
				channel.OperatingTemperatureCompensation.Coefficients = new Coefficient[coefficientCount];
				for (Int32 i = 0; i < channel.OperatingTemperatureCompensation.Coefficients.Length; ++i)
				{
					channel.OperatingTemperatureCompensation.Coefficients[i] = new Coefficient();
					channel.OperatingTemperatureCompensation.Coefficients[i].Value = inputBuffer.GetFloat();
				}

				// Backward compatibility in case QFactor is not present.
				if (response.Length >= 9 + coefficientCount * 4 + 4)
				{
					channel.QFactor = inputBuffer.GetFloat();
					channel.HasQFactor = true;
				}
				else
					channel.HasQFactor = false;

			} catch (Exception e)
			{
				// The channel number is added to the exception text so failures can be traced to a
				// channel.
				throw new CommandException(Command.CalibChannelGet, "channel number: " + channel.Number, e);
			}
		}

		/// <summary>Sets configuration of the laser.</summary>
		/// <param name="channel">Port configuration we will look for the setting.</param>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		private void FpiHsSetChannelConfiguration(ChannelInternalConfiguration channel)
		{
			// The payload mirrors the get reply: channel byte, 16-bit signal center, calibration
			// temperature, coefficient count byte, the coefficients, then the Q factor.
			try
			{
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue((byte)channel.Number);
				command.AddValue((ushort)channel.FPGASignalCenter);
				command.AddValue((float)channel.OperatingTemperatureCompensation.CalibrationTemperature);
				// No more than OptCompCoeffCount coefficients are sent, because the count goes
				// out as one byte and the module accepts only that many.
				if (channel.OperatingTemperatureCompensation.Coefficients.Length > ChannelInternalConfiguration.OptCompCoeffCount)
					throw new ArgumentException("The maximum number of coefficients for operating temperature compensation is " + ChannelInternalConfiguration.OptCompCoeffCount + ".", "portConfiguration");
				// The count byte precedes the coefficients so the module knows how many floats
				// follow.
				command.AddValue((byte)channel.OperatingTemperatureCompensation.Coefficients.Length);
				foreach (Coefficient coefficient in channel.OperatingTemperatureCompensation.Coefficients)
					command.AddValue((float)coefficient.Value);
				// The Q factor is always appended, even when HasQFactor is false.
				command.AddValue(channel.QFactor);

				Byte[] response = SendAndReceive(Command.CalibChannelSet, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// A good reply is the status byte followed by the echoed channel number.
				if (inputBuffer.Length != 2) throw new MessageLengthException(LengthState.TooLong);
				Byte answerChannelNumber = inputBuffer.GetByte();
				if (answerChannelNumber != channel.Number) throw new Exception("Channel number received - " + answerChannelNumber + " - was corrupted.");
			}
			catch (Exception e)
			{
				throw new CommandException(Command.CalibChannelSet, "channel number: " + channel.Number, e);
			}
		}

		/// <summary>Gets analog output information.</summary>
		/// <param name="channelNumber">Channel number.</param>
		/// <returns>Analog output information.</returns>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		public AnalogOutputInternalInformation FpiHsGetProdConfigAnaOut(Int32 channelNumber)
		{
			// The result object is created before the try block, but it is only returned on
			// success; every failure path throws.
			AnalogOutputInternalInformation info = new AnalogOutputInternalInformation();
			try
			{
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue((byte)channelNumber);
				Byte[] response = SendAndReceive(Command.ProdConfigAnaOutGet, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// 3 bytes are the minimum for status, channel number and the analog output type
				// byte.
				if (inputBuffer.Length < 3) throw new MessageLengthException(LengthState.TooShort);
				Byte answerChannelNumber = inputBuffer.GetByte();
				if (answerChannelNumber != channelNumber) throw new Exception("Channel number received - " + answerChannelNumber + " - was corrupted.");
				info.Type = inputBuffer.GetAnalogOutputType();
				// A type byte that does not match a defined AnalogOutputType member is rejected
				// before any further fields are read.
				if (!typeof(AnalogOutputType).IsEnumDefined(info.Type)) throw new Exception("Analog output type was corrupted.");
				// The reply size is fixed: 3 header bytes, AnaOutCoeffCount coefficients of 4
				// bytes, then three more floats for the minimum, maximum and special value.
				if (response.Length != 3 + 4 * ChannelInternalConfiguration.AnaOutCoeffCount + 4 + 4 + 4) throw new MessageLengthException(LengthState.TooLong);
				// Each coefficient slot gets its own Coefficient instance before the values are
				// assigned.
				info.Coefficients = new Coefficient[ChannelInternalConfiguration.AnaOutCoeffCount];
				for (Int32 i = 0; i < ChannelInternalConfiguration.AnaOutCoeffCount; ++i)
					info.Coefficients[i] = new Coefficient();
				// Exactly four coefficients are read, matching AnaOutCoeffCount.
				info.Coefficients[0].Value = inputBuffer.GetFloat();
				info.Coefficients[1].Value = inputBuffer.GetFloat();
				info.Coefficients[2].Value = inputBuffer.GetFloat();
				info.Coefficients[3].Value = inputBuffer.GetFloat();
				// The three limits follow the coefficients in this order: minimum, maximum,
				// special value.
				info.MinOutputLimit = inputBuffer.GetFloat();
				info.MaxOutputLimit = inputBuffer.GetFloat();
				info.SpecialValue = inputBuffer.GetFloat();
				return info;
			}
			catch (Exception e)
			{
				throw new CommandException(Command.ProdConfigAnaOutGet, "channel number: " + channelNumber, e);
			}
		}

		/// <summary>Sets analog output information.</summary>
		/// <param name="channelNumber">Channel number.</param>
		/// <param name="analogOutput">Analog output information.</param>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		public void FpiHsSetProdConfigAnaOut(Int32 channelNumber, AnalogOutputInternalInformation analogOutput)
		{
			// The payload has no coefficient count, only the channel number, the type byte and
			// every coefficient in array order, followed by the three limit floats, so the array
			// length alone sets the message size.
			try
			{
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue((byte)channelNumber);
				// An undefined type is rejected before anything is sent.
				if (!typeof(AnalogOutputType).IsEnumDefined(analogOutput.Type)) throw new Exception("Analog output type was corrupted.");
				command.AddValue((byte)analogOutput.Type);
				foreach (Coefficient coeff in analogOutput.Coefficients)
					command.AddValue((float)coeff.Value);
				command.AddValue((float)analogOutput.MinOutputLimit);
				command.AddValue((float)analogOutput.MaxOutputLimit);
				command.AddValue((float)analogOutput.SpecialValue);

				Byte[] response = SendAndReceive(Command.ProdConfigAnaOutSet, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// The reply must be the status byte followed by the echoed channel number.
				if (inputBuffer.Length != 2) throw new MessageLengthException(LengthState.TooLong);
				Byte actualChannelNumber = inputBuffer.GetByte();
				if (actualChannelNumber != channelNumber) throw new Exception("Channel number received - " + actualChannelNumber + " - was corrupted.");
			}
			catch (Exception e)
			{
				throw new CommandException(Command.ProdConfigAnaOutSet, "channel number: " + channelNumber, e);
			}
		}

		/// <summary>Gets the main optic_calibration information.</summary>
		/// <param name="channelNumber">Channel number.</param>
		/// <returns>The optics calibration information.</returns>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		public CalibrationInformation FpiHsGetOpticCalibrationInfo(int channelNumber)
		{
			// The command code used here is SensorReload; the reply carries the calibration header
			// fields for the requested channel.
			try
			{
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue((byte)channelNumber);
				Byte[] response = SendAndReceive(Command.SensorReload, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// The reply size is fixed at 27 bytes, and any other length is rejected before
				// fields are read.
				if (inputBuffer.Length != 27) throw new MessageLengthException(LengthState.TooLong);
				CalibrationInformation info = new CalibrationInformation();
				Byte answerChannelNumber = inputBuffer.GetByte();
				if (answerChannelNumber != channelNumber) throw new Exception("Channel number received - " + answerChannelNumber + " - was corrupted.");
				// From here the fields are read in wire order: address, maximum point count,
				// version, calibration date, signal center and the pixel-to-nanometre offset and
				// step.
				info.Address = inputBuffer.GetInt32();
				info.MaximumNumberOfCalibrationPoints = inputBuffer.GetUShort();
				info.Version = inputBuffer.GetVersion();
				info.CalibrationDate = inputBuffer.GetDateTime();
				info.FPGASignalCenter = inputBuffer.GetUShort();
				info.PixelToNmPixelOffset = inputBuffer.GetUShort();
				info.PixelToNmPointsPerPixel = inputBuffer.GetFloat();
				return info;
			}
			catch (Exception e)
			{
				throw new CommandException(Command.SensorReload, "channel number: " + channelNumber, e);
			}
		}

		/// <summary>Gets the main optic_calibration configuration coefficients.</summary>
		/// <returns>The optics calibration coefficients.</returns>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		public Double[] FpiHsGetOpticCalibrationConfig(int channelNumber)
		{
			// Returns the channel's calibration coefficients widened from the 4-byte floats on the
			// wire to doubles.
			try
			{
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue((byte)channelNumber);
				Byte[] response = SendAndReceive(Command.GetOpticCalibrationConfig, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// The 4-byte header is status, channel number and a 16-bit coefficient count.
				if (inputBuffer.Length < 4) throw new MessageLengthException(LengthState.TooShort);
				Byte answerChannelNumber = inputBuffer.GetByte();
				if (answerChannelNumber != channelNumber) throw new Exception("Channel number received - " + answerChannelNumber + " - was corrupted.");
				Int32 coefficientCount = inputBuffer.GetUShort();
				// The total must match the count exactly; for example, 5 coefficients require 4 +
				// 20 = 24 bytes.
				if (response.Length != 4 + coefficientCount * 4) throw new MessageLengthException(LengthState.TooLong);
				Single[] buffer = inputBuffer.GetFloatArray(coefficientCount);
				// The double array has the same length as the float array, and each value is
				// copied one by one.
				Double[] coeffs = new Double[buffer.GetUpperBound(0) + 1];
				for (int i = 0; i <= buffer.GetUpperBound(0); i++)
					coeffs[i] = buffer[i];
				return coeffs;
			}
			catch (Exception e)
			{
				throw new CommandException(Command.GetOpticCalibrationConfig, "channel number: " + channelNumber, e);
			}
		}

		/// <summary>Read the system diagnostic.</summary>
		/// <param name="info">Module information.</param>
		/// <param name="channelNumber">Channel number.</param>
		/// <param name="QFactor">Request the Q factor.</param>
		/// <returns>Read system diagnostic</returns>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		public Diagnostic FpiHsGetChannelDiagnostic(ModuleInformation info, Int32 channelNumber, bool QFactor)
		{
			// Only the Q factor flag is sent; the channel number is not part of the request and is
			// checked only against the reply.
			try
			{
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue(QFactor);
				Byte[] response = SendAndReceive(Command.AcqSensorDiag, command);

				inputBuffer.SetBuffer(response);
				CheckStatus();
				// 26 bytes are status, channel number and six floats for CCD temperature, lamp
				// PWM, signal voltage, modulation, position and pressure.
				if (inputBuffer.Length < 26) throw new MessageLengthException(LengthState.TooLong);
				Byte answerChannelNumber = inputBuffer.GetByte();
				if (channelNumber != answerChannelNumber) throw new Exception("Channel number received - " + answerChannelNumber + " - was corrupted.");
				// The diagnostic takes the module serial number and the caller's channel number,
				// with a fixed family label.
				Diagnostic diag = new Diagnostic(info.SerialNumber, channelNumber, "FPI-HS");
				diag.CCDTemperature = inputBuffer.GetFloat();
				diag.LampPwm = inputBuffer.GetFloat();
				diag.SignalVolt = inputBuffer.GetFloat();
				diag.Modulation = inputBuffer.GetFloat();
				diag.Position = inputBuffer.GetFloat();
				diag.Pressure = inputBuffer.GetFloat();

				//Try to read new attribute "Gain"
				if(inputBuffer.Length >= 28)
				{
					diag.Gain = inputBuffer.GetUShort();
				}
				return diag;
			}
			catch (Exception e)
			{
				throw new CommandException(Command.AcqSensorDiag, e);
			}
		}


		/// <summary>Gets configuration of the client memory.</summary>
		/// <param name="channel">Port configuration, where the setting will be retrieved.</param>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		private void FpiHsGetClientConfigAcqChannel(ChannelInformation channel)
		{
			// Reads the channel's client acquisition settings and converts the module's rate
			// divisor into a low-pass value in place.
			try
			{
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue((byte)channel.Number);
				Byte[] response = SendAndReceive(Command.ClientConfigAcqChannelGet, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// 8 bytes are status, channel number, enabled flag, the 4-byte divisor and the
				// atmospheric compensation flag.
				if (inputBuffer.Length != 8) throw new MessageLengthException(LengthState.TooLong);
				Byte answerChannelNumber = inputBuffer.GetByte();
				if (answerChannelNumber != channel.Number) throw new Exception("Channel number received - " + answerChannelNumber + " - was corrupted.");
				channel.Enabled = inputBuffer.GetBool();
				// The module stores a divisor of maxRate, and the low-pass value is recovered as
				// maxRate divided by it; for example, a maxRate of 1000 and a divisor of 10 give a
				// LowPass of 100.
				channel.LowPass = maxRate / inputBuffer.GetFloat();
				// maxRate is a value held by the base controller; it must already be set, which
				// GetInformation arranges by calling GetInfoAcqSystem first.
				channel.MaxRate = maxRate;
				// Rate is set to the channel's maximum software rate, not to a value read from the
				// module.
				channel.Rate = channel.MaxSoftwareRate;
				channel.AtmosphericCompensation = inputBuffer.GetBool();
			}
			catch (Exception e)
			{
				throw new CommandException(Command.ClientConfigAcqChannelGet, "channel number: " + channel.Number, e);
			}
		}

		/// <summary>Reads the default network IPv4 address.</summary>
		/// <param name="newInformation">Module information to fill.</param>
		private void FpiHsGetDefaultNetworkAddress(ModuleInformation newInformation)
		{
			// The reply is status, default address byte and net mask byte.
			try
			{
				Byte[] response = SendAndReceive(Command.ProdConfigNetGet);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				if (inputBuffer.Length != 1 + 1 + 1) throw new MessageLengthException(LengthState.TooLong);
				newInformation.DefaultNetworkAddress = inputBuffer.GetByte();
				// The net mask address is read and ignored.
				inputBuffer.GetByte();
			}
			catch (Exception e)
			{
				throw new CommandException(Command.ProdConfigNetGet, e);
			}
		}

		/// <summary>Configure client memory.</summary>
		/// <param name="channel">Channel configuration.</param>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		public void FpiHsSetClientConfigAcqChannel(ChannelInformation channel)
		{
			// Writes the same fields the get reads back, converting LowPass into a divisor of
			// maxRate, so a LowPass of 100 with a maxRate of 1000 sends 10.
			try
			{
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue((byte)channel.Number);
				command.AddValue(channel.Enabled);
				command.AddValue((float)(maxRate / channel.LowPass));
				command.AddValue(channel.AtmosphericCompensation);
				Byte[] response = SendAndReceive(Command.ClientConfigAcqChannelSet, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// The reply must be the status byte followed by the echoed channel number.
				if (inputBuffer.Length != 2) throw new MessageLengthException(LengthState.TooLong);
				Byte channelNumber = inputBuffer.GetByte();
				if (channelNumber != channel.Number) throw new Exception("Channel number received - " + channelNumber + " - was corrupted.");
			}
			catch (Exception e)
			{
				throw new CommandException(Command.ClientConfigAcqChannelSet, "channel number: " + channel.Number, e);
			}
		}

		/// <summary>Sets analog output information.</summary>
		/// <param name="channel">Channel configuration.</param>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		private void FpiHsSetProdConfigAnaOut(ChannelInternalConfiguration channel)
		{
			// Same wire format as the public overload, with the data taken from the channel's
			// AnalogOutputInformation; SetInternalConfiguration uses this form.
			try
			{
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue((byte)channel.Number);
				AnalogOutputInternalInformation analogOutput = channel.AnalogOutputInformation;
				if (!typeof(AnalogOutputType).IsEnumDefined(analogOutput.Type)) throw new Exception("Analog output type was corrupted.");
				command.AddValue((byte)analogOutput.Type);
				foreach (Coefficient coeff in analogOutput.Coefficients)
					command.AddValue((float)coeff.Value);
				command.AddValue((float)analogOutput.MinOutputLimit);
				command.AddValue((float)analogOutput.MaxOutputLimit);
				command.AddValue((float)analogOutput.SpecialValue);

				Byte[] response = SendAndReceive(Command.ProdConfigAnaOutSet, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				if (inputBuffer.Length != 2) throw new MessageLengthException(LengthState.TooLong);
				Byte answerchannelNumber = inputBuffer.GetByte();
				if (answerchannelNumber != channel.Number) throw new Exception("Channel number received - " + answerchannelNumber + " - was corrupted.");
			}
			catch (Exception e)
			{
				throw new CommandException(Command.ProdConfigAnaOutSet, "channel number: " + channel.Number, e);
			}
		}

		/// <summary>Get the system's status, protected or not.</summary>
		/// <returns>True if protected, false otherwise.</returns>
		public Boolean GetSecureMode()
		{
			// Any failure, including a transport error or an error status, is swallowed, so this
			// returns false both for an unprotected module and for a failed request.
			Boolean secure = false;
			try
			{ 	
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				Byte[] response = SendAndReceive(Command.GetSystemProtected, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// The flag is the byte right after the status; the reply length is not checked.
				secure = inputBuffer.GetBool();
			}
			catch
			{
			}

			return secure;			
		}

		/// <summary>Configure the system to protect or unprotect.</summary>
		/// <param name="secureMode">Set the system to unprotected/protected mode.</param>
		/// <param name="password">Password to protect the system.</param>		
		/// <returns>False if the request failed or the module refused the password.</returns>
		public Boolean SetSecureMode(Boolean secureMode, string password)
		{
			// Returns false when anything throws, and true otherwise.
			try
			{
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				// When protecting, a fixed string literal is sent in place of the password
				// argument; only the unprotect request carries the caller's password.
				if (secureMode)
					command.AddValue("XXXX", false);
				else
					command.AddValue(password, false);

				Byte[] response = SendAndReceive(Command.SetSystemProtected, command);
				inputBuffer.SetBuffer(response);
				// The status is checked only when unprotecting, so a protect request that gets a
				// failing status reply still returns true.
				if (!secureMode)
					CheckStatus();
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}


		/// <summary>Looks for the assembly providing restricted security methods and gets the secure password from it.</summary>
		/// <returns>The secure password if the assembly was found, a default password otherwise.</returns>
		private String GetSecurePassword()
		{
			// Returns the cached password when one has been found; a failed lookup is not cached,
			// so the scan repeats on every call.
			if (!String.IsNullOrEmpty(pSecurePassword))
				return pSecurePassword;

			Assembly assembly;
			// The folder of this assembly is searched; the escaped code base is turned into a
			// local path first so paths with spaces or special characters resolve.
			String path = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
			// Every DLL in this assembly's folder is loaded and each of its types is checked for
			// the security attribute.
			if (Directory.Exists(path))
			{
				String[] files = Directory.GetFiles(path, "*.dll");
				foreach (String file in files)
				{
					try
					{
						// Errors from loading a file, enumerating its types or creating and
						// casting the provider are caught per file, so such a file is skipped and
						// the scan moves on.
						assembly = Assembly.LoadFrom(file);
						foreach (Type type in assembly.GetTypes())
						{
							// Is the current type marked with a [LansavikSecurity()] attribute? 
							foreach (LansavikSecurityAttribute securityAttribute in (LansavikSecurityAttribute[])type.GetCustomAttributes(typeof(LansavikSecurityAttribute), true))
							{
								// Is it the security provider for the FPI family? 
								if (securityAttribute.Name == "FPI")
								{
									// The first type marked with a security attribute named "FPI"
									// supplies the password; that type must implement
									// ILansavikRestrictedSecurity and have a public parameterless
									// constructor.
									pSecurePassword = ((ILansavikRestrictedSecurity)Activator.CreateInstance(type)).GetSecurePassword();
									return pSecurePassword;
								}
									
							}
						}
					}
					catch (Exception)
					{
					}
				}
			}

			// When no provider is found, a fixed literal is returned and the cache stays empty.
			return "XXXX";
		}

		/// <summary>
		/// Builds the CCD list from two CCDInfo requests: the first (flag false) gives each CCD's
		/// plain row and column counts, and the second (flag true) gives its JPEG dimensions.
		/// </summary>
		public CCD_Infos CCDGetInfos()
		{
			try
			{
				CCD_Infos infos;

				// Read
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue(false);
				Byte[] response = SendAndReceive(Command.CCDInfo, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// The first byte after the status is the CCD count, and the CCD_Infos object is
				// sized from it.
				infos = new CCD_Infos(inputBuffer.GetByte()); // CCD_count;
				// 2 + 4 per CCD covers status, the count byte and a 16-bit row count and column
				// count for each CCD.
				if (inputBuffer.Length < 2 + (infos.CCD_Count * 4)) throw new MessageLengthException(LengthState.TooLong);

				for (Byte a = 0; a < infos.CCD_Count; a++)
				{
					UInt16 rows = inputBuffer.GetUShort();			// Rows
					UInt16 columns = inputBuffer.GetUShort();		// Columns
					// CCD identifiers are numbered from 1, while the collection index starts at 0.
					infos[a] = new CCD_Info((Byte)(a + 1), rows, columns);
				}

				// Verify JPG_Ccompression
				command = new OutputBuffer();
				command.Reset();
				command.AddValue(true);
				response = SendAndReceive(Command.CCDInfo, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				if (inputBuffer.Length < 2 + (infos.CCD_Count * 4)) throw new MessageLengthException(LengthState.TooLong);

				// The JPEG entry count comes from this second reply and indexes the same CCD list
				// as the first.
				Byte numberCCD_JPG = inputBuffer.GetByte();
				for (Byte a = 0; a < numberCCD_JPG; a++)
				{
					UInt16 rows = inputBuffer.GetUShort();			// Rows
					UInt16 columns = inputBuffer.GetUShort();		// Columns

					// JPEG dimensions are stored only when they differ from the plain ones, and
					// the CCD's data is then reset; equal dimensions leave that entry unchanged.
					if (infos[a].Row_Count != rows ||
						infos[a].Column_Count != columns)
					{
						infos[a].Row_Count_JPG = rows;
						infos[a].Column_Count_JPG = columns;
						infos[a].ResetData();
					}
				}

				return infos;
			}
			catch (Exception e)
			{
				throw new CommandException(Command.CCDInfo, e);
			}
		}


		/// <summary>
		/// Sends the CCD id and its Scaled flag; CCDGetRowData later checks that the rows come back
		/// with the same scaling.
		/// </summary>
		public void CCDStart(CCD_Info info)
		{
			try
			{
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue(info.CCD_Id);
				command.AddValue(info.Scaled);
				Byte[] response = SendAndReceive(Command.CCDStart, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// The reply must be status plus the echoed CCD id.
				if (inputBuffer.Length != 2) throw new MessageLengthException(LengthState.TooLong);

				Byte answerCcdId = inputBuffer.GetByte();
				if (info.CCD_Id != answerCcdId) throw new Exception("CCD Id received - " + answerCcdId + " - was corrupted.");

				// The stored image data is cleared before the CCD is marked as started.
				info.ResetData();
				info.Started = true;
			}
			catch (Exception e)
			{
				throw new CommandException(Command.CCDStart, e);
			}
		}



		/// <summary>
		/// The reply must be status plus the echoed CCD id; on success the CCD is marked stopped.
		/// </summary>
		public void CCDStop(CCD_Info info)
		{
			try
			{
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue(info.CCD_Id);
				Byte[] response = SendAndReceive(Command.CCDStop, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				if (inputBuffer.Length != 2) throw new MessageLengthException(LengthState.TooLong);

				Byte answerCcdId = inputBuffer.GetByte();
				if (info.CCD_Id != answerCcdId) throw new Exception("CCD Id received - " + answerCcdId + " - was corrupted.");

				info.Started = false;
			}
			catch (Exception e)
			{
				throw new CommandException(Command.CCDStop, e);
			}
		}

		/// <summary>
		/// Fetches one row of CCD data into info, either as pixel values in Data or as JPEG DC/AC
		/// coefficients.
		/// </summary>
		public void CCDGetRowData(CCD_Info info, UInt16 row_Index)
		{
			try
			{
				UInt16 row_write_index;
				OutputBuffer command = new OutputBuffer();
				command.Reset();

	            // With JPEG compression the module is asked for a block row, one per 8 image rows;
	            // for example, row 17 requests block row 2, and so do rows 16 to 23.
	            row_write_index = row_Index;
				if (info.JPG_Compression)
					row_write_index = (UInt16)(row_Index / 8);

				command.AddValue(info.CCD_Id);
				command.AddValue(row_write_index);
				Byte[] response = SendAndReceive(Command.CCDGet, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// The header is status, CCD id, scaled flag and a 16-bit column count, 5 bytes in
				// all.
				if (inputBuffer.Length < 2 + 2 + 1) throw new MessageLengthException(LengthState.TooShort);

				Byte answerCcdId = inputBuffer.GetByte();
				if (info.CCD_Id != answerCcdId) throw new Exception("CCD Id received - " + answerCcdId + " - was corrupted.");
				Boolean answerScaled = inputBuffer.GetBool();
				// A reply whose scaling differs from the Scaled flag sent by CCDStart is rejected.
				if (info.Scaled != answerScaled) throw new Exception("Scale received - " + answerScaled + " - was corrupted.");
				UInt16 answerColumnCount = inputBuffer.GetUShort();

				if (info.JPG_Compression == false &&
					info.Column_Count != answerColumnCount) 
					throw new Exception("Column count received - " + answerColumnCount + " - was corrupted.");

				// For JPEG rows the count must be 6 bytes per block column, 1 DC byte and 5 AC
				// bytes; for example, 10 block columns give 60.
				if (info.JPG_Compression == true &&
					(info.Column_Count_JPG * 6) != answerColumnCount)
					throw new Exception("Column count received - " + answerColumnCount + " - was corrupted.");

				//Unscale
				if (answerScaled)
				{
					// Scaled data is one byte per counted column after the 5-byte header.
					if (inputBuffer.Length != 2 + 2 + 1 + answerColumnCount) throw new MessageLengthException(LengthState.TooLong);

					if (info.JPG_Compression == false)
					{
						for (UInt16 a = 0; a < answerColumnCount; a++)
							info.Data[row_Index, a] = inputBuffer.GetByte();
					}
					else
					{
						if (answerColumnCount != info.Column_Count_JPG * 6) throw new MessageLengthException(LengthState.TooLong);

						// The first Column_Count_JPG bytes are the DC values, and the remaining
						// five per block column are AC values reinterpreted as signed bytes, all
						// stored under the block row index.
						for (UInt16 a = 0; a < info.Column_Count_JPG; a++)
							info.JPG_DC[row_write_index, a] = inputBuffer.GetByte();

						for (UInt16 a = 0; a < info.Column_Count_JPG * 5; a++)
							info.JPG_AC[row_write_index, a] = (SByte)inputBuffer.GetByte();
					}
				}
				else
				{
					// Unscaled replies come in two sizes: two bytes per column, or one byte per
					// column.
					if (inputBuffer.Length != 2 + 2 + 1 + (answerColumnCount*2) &&
						inputBuffer.Length != 2 + 2 + 1 + answerColumnCount)
						throw new MessageLengthException(LengthState.TooLong);

					for (UInt16 a = 0; a < answerColumnCount; a++)
					{
						// The per-column branch depends only on the total length; with 2 bytes per
						// column the 16-bit value is stored as is.
						if(inputBuffer.Length == 2 + 2 + 1 + (answerColumnCount*2))
						{
							info.Data[row_Index, a] = inputBuffer.GetUShort();
						} else 
						{
							// The one-byte form is multiplied by 16 to put it on the same scale;
							// for example, 200 becomes 3200.
							info.Data[row_Index, a] = (UInt16)(inputBuffer.GetByte() * 16);
						}
					}
				}

				// A successful read also marks the CCD as started.
				info.Started = true;
			}
			catch (Exception e)
			{
				throw new CommandException(Command.CCDGet, e);
			}
		}
		/// <summary>Starts Grating Reflectivity</summary>
		public void StartCmosImageSensor(CmosImageSensorInfo info)
		{
			// Sends the Scaled flag, then stores the image size the module reports and whether its
			// data will be compressed.
			try
			{
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue(info.Scaled);
				Byte[] response = SendAndReceive(Command.StartCis, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// At least 5 bytes are required: status plus 16-bit row and column counts.
				if (inputBuffer.Length < 2 + 2 + 1) throw new MessageLengthException(LengthState.TooLong);

				info.NumberOfRows = inputBuffer.GetUShort();
				info.NumberOfColumns = inputBuffer.GetUShort();

				// A sixth byte, when present, is the compression flag; without it Compression
				// keeps its previous value.
				if (inputBuffer.Length >= 6)
				{
					info.Compression = inputBuffer.GetBool();
				}

			}
			catch (Exception e)
			{
				throw new CommandException(Command.StartCis, e);
			}
		}


		/// <summary>Continuous acquisition of reflectivity of grating with angle of beam variable.</summary>
		/// <param name="startRow">Start position of the starting row.</param>
		/// <param name="numberOfRows">Number of rows returned. Max 256.</param>
		/// <returns>Vector with number of rows versus number of columns</returns>
		public Int32[,] GetCmosImageSensor(Int32 startRow, Int32 numberOfRows, CmosImageSensorInfo CISInfo)
		{
			// Returns rows by columns as integers, rebuilt from raw, scaled or JPEG-compressed
			// data; NumberOfColumns and Compression must already be set by StartCmosImageSensor.
			try
			{
				// With compression the start row is sent in blocks of 8 rows; for example, row 20
				// is sent as 2.
				UInt16 startRowDiv = (UInt16)startRow;
				if (CISInfo.Compression)
					startRowDiv = (UInt16)(startRow / 8);
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue(startRowDiv);
				command.AddValue((UInt16)numberOfRows);
				Byte[] response = SendAndReceive(Command.GetCis, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// The header is status, scale flag, 16-bit row count and 16-bit byte count, 6
				// bytes in all.
				if (inputBuffer.Length < 2 + 2 + 1 + 1) throw new MessageLengthException(LengthState.TooShort);

				if (CISInfo.Scaled != inputBuffer.GetBool()) throw new Exception("Invalid received scale.");
				Int32 answerNumberOfRows = inputBuffer.GetUShort();
				// Passing 0 rows accepts whatever row count the module returns; any other request
				// must match exactly.
				if (numberOfRows != 0 && numberOfRows != answerNumberOfRows) throw new Exception("Received " + answerNumberOfRows + " rows when " + numberOfRows + " rows where expected.");

				Int32[] buffer;
				UInt16 answerNumberOfBytes = inputBuffer.GetUShort();
				if (CISInfo.Scaled)
				{
					if (inputBuffer.Length != 2 + 2 + 1 + 1 + answerNumberOfBytes) throw new MessageLengthException(LengthState.TooLong);
					Byte[] read = inputBuffer.GetByteArray(answerNumberOfBytes);

					if (CISInfo.Compression)
					{
						// Compressed data is three quarters of a byte per pixel: per row, one DC
						// byte for each 8 columns and five AC bytes for each 8 columns; for 64
						// columns that is 8 + 40 = 48 bytes per row.
						if (read.Length != answerNumberOfRows * CISInfo.NumberOfColumns * 0.75f) throw new Exception("Invalid number of rows or columns.");

						Byte[,] dcValues              = new Byte[answerNumberOfRows, (Int32)(CISInfo.NumberOfColumns * 0.125f)];
						SByte[,] acValues             = new SByte[answerNumberOfRows, (Int32)(CISInfo.NumberOfColumns * 0.625f)];

						Int32 readIndex               = 0;
						// Each row's DC bytes come first and its AC bytes follow, and readIndex
						// moves through all rows in sequence.
						for (Int32 a = 0; a < answerNumberOfRows; a++)
						{
							for (UInt16 c = 0; c < (CISInfo.NumberOfColumns * 0.125f); c++)
							{
								dcValues[a, c] = read[readIndex++];
							}

							for (UInt16 c = 0; c < (CISInfo.NumberOfColumns * 0.625f); c++)
							{
								acValues[a, c] = (SByte)read[readIndex++];
							}
						}

						// The compressed path returns the inverse DCT result directly, skipping
						// the row-by-column size check and reshaping done below.
						return IDCT.ComputeIDCT(dcValues, acValues);
					}
					else
					{
						// Scaled, uncompressed data is one byte per pixel, widened to Int32
						// unchanged.
						buffer = new Int32[read.Length];
						for (Int32 a = 0; a < read.Length; a++)
							buffer[a] = read[a];
					}
				}
				else
				{
					// Unscaled data holds answerNumberOfBytes values of either 2 bytes or 1 byte
					// each, and the total length tells which.
					if (inputBuffer.Length != 2 + 2 + 1 + 1 + (answerNumberOfBytes * 2) &&
						inputBuffer.Length != 2 + 2 + 1 + 1 + answerNumberOfBytes)
						throw new MessageLengthException(LengthState.TooLong);

					if (inputBuffer.Length == 2 + 2 + 1 + 1 + (answerNumberOfBytes * 2))
					{
						UInt16[] read = inputBuffer.GetUShortArray(answerNumberOfBytes);
						buffer = new Int32[read.Length];
						for (Int32 a = 0; a < read.Length; a++)
							buffer[a] = read[a];
					}
					else
					{
						//Older Version, less resolution
						Byte[] read = inputBuffer.GetByteArray(answerNumberOfBytes);
						buffer = new Int32[read.Length];
						for (Int32 a = 0; a < read.Length; a++)
							buffer[a] = read[a] * 16;
					}
				}

				// The flat buffer must hold exactly rows times columns values before it is
				// reshaped.
				if (buffer.Length != answerNumberOfRows * CISInfo.NumberOfColumns) throw new Exception("Invalid number of rows or columns.");

				Int32[,] result = new Int32[answerNumberOfRows, CISInfo.NumberOfColumns];
				// The reshape is row-major; with 4 columns, buffer index 9 lands at result[2, 1].
				for (Int32 a = 0; a < answerNumberOfRows; a++)
					for (Int32 c = 0; c < CISInfo.NumberOfColumns; c++)
						result[a, c] = buffer[a * CISInfo.NumberOfColumns + c];
				return result;
			}
			catch (Exception e)
			{
				throw new CommandException(Command.GetCis, e);
			}
		}


		/// <summary> Stop rapid acquisition mode.</summary>
		public void StopCmosImageSensor()
		{
			try
			{
				// The reply must be the status byte alone.
				Byte[] response = SendAndReceive(Command.StopCis);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				if (inputBuffer.Length != 1) throw new MessageLengthException(LengthState.TooLong);
			}
			catch (Exception e)
			{
				throw new CommandException(Command.StopCis, e);
			}
		}

		/// <summary>Read the rawmemory.</summary>
		/// <param name="address">Adress to read.</param>
		/// <param name="size">Number of bytes to read.</param>
		/// <returns>Memory information.</returns>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		public MemoryInformation FPGARead(UInt32 address, Int32 size)
		{
			// Reads size 16-bit words starting at address; the size is sent as a 16-bit value
			// after the 32-bit address.
			try
			{
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue(address);
				command.AddValue((Int16)size);
				Byte[] response = SendAndReceive(Command.FPGAGetAddress, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// The 7-byte header is status, the echoed 32-bit address and a 16-bit value count.
				if (inputBuffer.Length < 4 + 2 + 1) throw new MessageLengthException(LengthState.TooShort);
				UInt32 answerAddress = inputBuffer.GetUInt32();
				if (address != answerAddress) throw new Exception("Address received - " + answerAddress + " - was corrupted.");
				MemoryInformation memory = new MemoryInformation();
				memory.Address = answerAddress;
				Int32 numberOfValues = inputBuffer.GetUShort();
				// The count read from the reply, not the requested size, decides how many words
				// are read; for example, 3 words need at least 13 bytes.
				if (response.Length < 4 + 2 + 1 + (numberOfValues * 2)) throw new MessageLengthException(LengthState.TooShort);
				memory.Data = inputBuffer.GetUShortArray(numberOfValues);
				return memory;
			}
			catch (Exception e)
			{
				throw new CommandException(Command.FPGAGetAddress, e);
			}
		}

		/// <summary>Write the raw memory.</summary>
		/// <param name="info">Memory information</param>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		public void FPGAWrite(MemoryInformation info)
		{
			try
			{
				// Sends the address, a 16-bit word count, then each word; only the status byte of
				// the reply is checked.
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue(info.Address);
				command.AddValue((ushort)info.Data.Length);
				foreach (UInt16 data in info.Data)
					command.AddValue(data);
				Byte[] response = SendAndReceive(Command.FPGASetAddress, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
			}
			catch (Exception e)
			{
				throw new CommandException(Command.FPGASetAddress, e);
			}
		}

		/// <summary>Gets the FPGA and flash firmware memory information.</summary>
		/// <returns>FPGA information.</returns>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		public FPGAInfo FPGAGetInfo()
		{
			// The reply length alone decides which of three layouts is parsed; any other length is
			// rejected.
			FPGAInfo info = new FPGAInfo();
			try
			{
				Byte[] response = SendAndReceive(Command.FPGAInfo);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				if (inputBuffer.Length == 2)
				{
					Byte version = inputBuffer.GetByte();
					// A 2-byte reply packs the version into one byte, with the major number in the
					// high nibble and the minor in the low; for example, 0x23 gives 2.3.
					info.FirmwareVersion = new Version(version >> 4, version & 0x0F);
				}
				else if (inputBuffer.Length == 7)
				{
					// A 7-byte reply is a 16-bit firmware number followed by a 4-byte version.
					info.FirmwareNumber = inputBuffer.GetUShort();
					info.FirmwareVersion = inputBuffer.GetVersion();
				}
				else if (inputBuffer.Length == 13)
				{
					// A 13-byte reply adds a BIOS number and version after the firmware pair.
					info.FirmwareNumber = inputBuffer.GetUShort();
					info.FirmwareVersion = inputBuffer.GetVersion();
					info.BiosNumber = inputBuffer.GetUShort();
					info.BiosVersion = inputBuffer.GetVersion();
				}
				else throw new MessageLengthException(LengthState.TooLong);
				return info;
			}
			catch (Exception e)
			{
				throw new CommandException(Command.FPGAInfo, e);
			}
		}

		/// <summary>Reboot the FPGA on flash firmware.</summary>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		public void FPGAReboot()
		{
			try
			{
				// Once the reboot is acknowledged the module is unprotected again; the result of
				// SetSecureMode is ignored, so a rejected password does not make this method fail.
				Byte[] response = SendAndReceive(Command.FPGAReboot);
				inputBuffer.SetBuffer(response);
				CheckStatus();

				// Bios reset cause the module to reset secure mode - set it mode to unprotecte after bios reboot
				SetSecureMode(false, GetSecurePassword());
			}
			catch (Exception e)
			{
				throw new CommandException(Command.FPGAReboot, e);
			}
		}
		#region RawController Implementation
		/// <summary>Configure the system client memory with current module.</summary>
		/// <param name="channel">Channel information to be set.</param>
		public override void SetClientConfigAcqChannel(ChannelInformation channel)
		{
			// FpiHsSetClientConfigAcqChannel does the work.
			FpiHsSetClientConfigAcqChannel(channel);
		}

		/// <summary>Read the current configuration from the module.</summary>
		/// <param name="information">Module information where firmware and boot informations are read. NULL to skip.</param>
		/// <returns>Module information.</returns>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		public override ModuleInformation GetInformation(ModuleInformation information)
		{
			// Builds a fresh ModuleInformation; the passed object supplies only the BIOS entry and
			// per-channel rates, and its rates may be lowered in place.
			ModuleInformation newInformation = new ModuleInformation();
			String assemblyPath = Assembly.GetExecutingAssembly().EscapedCodeBase;
			assemblyPath = new System.Uri(assemblyPath).LocalPath;
			// The controller version is the file version of this assembly, located through its
			// code base.
			Version assemblyVersion = new Version(FileVersionInfo.GetVersionInfo(assemblyPath).FileVersion);
			newInformation.Versions.Add("Controller", assemblyVersion);
			Version biosVersion;
			// The BIOS version and number are copied from the caller's object because they are not
			// read from the module here.
			if (information != null && information.Versions.TryGetValue("Bios", out biosVersion))
			{
				newInformation.Versions.Add("Bios", biosVersion);
				newInformation.BiosNumber = information.BiosNumber; // No command available to read bios number.
			}

			// The module is unprotected before any configuration is read.
			SetSecureMode(false, GetSecurePassword());
			GetFirmwareInfo(newInformation);
			Version embVersion = newInformation.Versions["Embedded"];
			GetSystemInformation(newInformation);
			FpiHsGetDefaultNetworkAddress(newInformation);
			// GetInfoAcqSystem runs before the channel loop because the client acquisition reads
			// divide by maxRate.
			GetInfoAcqSystem(newInformation);
			GetClientConfigAcqSystem(newInformation);

			// Channel numbers are 1-based, while the array index i is 0-based.
			for (Int32 i = 0; i < newInformation.Channels.Length; ++i)
			{
				ChannelInformation channel = new ChannelInformation(i + 1);
				GetChannelInformation(channel);
				if (information != null)
				{
					// The caller's rate is lowered to the channel's maximum software rate, writing
					// back into the caller's object, and then copied to the new channel.
					if (channel.MaxSoftwareRate < information.Channels[channel.Number - 1].Rate)
						information.Channels[channel.Number - 1].Rate = channel.MaxSoftwareRate;
					channel.Rate = information.Channels[channel.Number - 1].Rate;
				}
				GetInfoAcqChannel(channel);
				FpiHsGetClientConfigAcqChannel(channel);
				// Only the limits and type of the production analog output are copied onto the
				// channel.
				AnalogOutputInternalInformation analogInfo = FpiHsGetProdConfigAnaOut(channel.Number);
				channel.AnalogOutput.MaxOutputLimit = analogInfo.MaxOutputLimit;
				channel.AnalogOutput.MinOutputLimit = analogInfo.MinOutputLimit;
				channel.AnalogOutput.Type = analogInfo.Type;
				GetInfoAnaOut(channel);
				GetClientConfigAnaOut(channel);
				CurrentValue value = GetCurrentValue(channel.Number, UnitType.PhysicalUnitUser);
				channel.Offset = value.Offset;
				// When the module reports an unknown phenomenon or unit, the module is set to
				// distance in nanometres and the channel records the same, so a read can change
				// module state.
				if (value.Phenomenon == Phenomenon.Unknown || value.Unit == Unit.Unknown)
				{
					SetUnit(channel.Number, Phenomenon.Distance, Unit.Nanometer);
					channel.Phenomenon = Phenomenon.Distance;
					channel.Unit = Unit.Nanometer;
				}
			else
			{
				channel.Phenomenon = value.Phenomenon;
				channel.Unit = value.Unit;
			}
				// The low-level offset is taken from the first unit type with a nonzero offset,
				// checking compensated nanometres, then nanometres, then pixels; if all are zero
				// it ends as a zero pixel offset.
				value = GetCurrentValue(channel.Number, UnitType.CompensatedNanometer);
				channel.LowLevelOffsetUnitType = UnitType.CompensatedNanometer;
				if (value.Offset == 0)
				{
					value = GetCurrentValue(channel.Number, UnitType.Nanometer);
					channel.LowLevelOffsetUnitType = UnitType.Nanometer;
				}
				if (value.Offset == 0)
				{
					value = GetCurrentValue(channel.Number, UnitType.Pixel);
					channel.LowLevelOffsetUnitType = UnitType.Pixel;
				}
				channel.LowLevelOffset = value.Offset;
				// Any failure reading the gauge factor leaves the channel without a sensor instead
				// of failing the whole read.
				try
				{
					GetClientConfigGageFactor(channel);
				}
				catch (Exception)
				{
					channel.Sensor = null;
				}
				newInformation.Channels[i] = channel;
			}
			
			return newInformation;
		}

		/// <summary>Read the current configuration from the module.</summary>
		/// <returns>Internal module information.</returns>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		public override ModuleInternalInformation GetInternalConfiguration(ModuleInformation moduleInformation)
		{
			// Reads the production-level configuration for every channel, reading the module
			// information first when none is given.
			ModuleInternalInformation internalInformation = new ModuleInternalInformation();
			if (moduleInformation == null)
				moduleInformation = GetInformation(null);
			internalInformation.Channels = new ChannelInternalConfiguration[moduleInformation.Channels.GetLength(0)];
			GetModuleLedSelection(internalInformation);
			for (Int32 i = moduleInformation.Channels.GetLowerBound(0); i <= moduleInformation.Channels.GetUpperBound(0); i++)
			{
				// Each internal channel is numbered i + 1 and gets its analog output before the
				// calibration settings are read into it.
				ChannelInternalConfiguration internalChannel = new ChannelInternalConfiguration(i + 1);
				internalChannel.AnalogOutputInformation = FpiHsGetProdConfigAnaOut(i + 1);
				FpiHsGetChannelConfiguration(internalChannel);
				internalInformation.Channels[i] = internalChannel;
			}
			
			return internalInformation;
		}

		/// <summary>Configure the module with new configuration.</summary>
		/// <param name="newInformation">New system information.</param>
		/// <param name="newInternalConfiguration">New internal information.</param>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		public override void SetInternalConfiguration(ModuleInformation newInformation, ModuleInternalInformation newInternalConfiguration)
		{
			// Both arrays must describe the same channels, index by index.
			if (newInformation.Channels.Length != newInternalConfiguration.Channels.Length)
				throw new ArgumentException("Channel array different between newInformation and newInternalInformation.");
			ModuleInformation oldInformation = new ModuleInformation();
			// The current system information is read first so a change in channel count can be
			// detected after writing the new one.
			GetSystemInformation(oldInformation);
			SetSystemInformation(newInformation);
			SetDefaultNetworkAddress(newInformation);
			if (oldInformation.NumberOfChannels != newInformation.NumberOfChannels)
				Reset();
			GetInfoAcqSystem(newInformation);
			// System and channel rates are set to the limit from GetInfoAcqSystem.
			newInformation.Rate = maxRate;
			for (Int32 i = 0; i < newInformation.Channels.Length; ++i)
			{
				GetInfoAcqChannel((ChannelInformation)newInformation.Channels[i]);
				newInformation.Channels[i].MaxRate = maxRate;
				newInformation.Channels[i].Rate = newInformation.Channels[i].MaxSoftwareRate;	// Secure the rate is within the limit
				// A low-pass value not offered by the module is replaced by the largest allowed
				// value.
				if (!newInformation.Channels[i].LowPassList.Contains(newInformation.Channels[i].LowPass))
					newInformation.Channels[i].LowPass = newInformation.Channels[i].LowPassList.Max();	// Secure the low pass is within the limit
			}
			SetClientConfigAcqSystem(newInformation);
			SetModuleLedSelection(newInternalConfiguration);

			// Per channel, client settings, unit, offset and optional gauge factor are written
			// before the production analog output and the calibration settings.
			for (Int32 i = 0; i < newInternalConfiguration.Channels.Length; ++i)
			{
				ChannelInformation channel = (ChannelInformation)newInformation.Channels[i];
				SetChannelInformation(channel);
				FpiHsSetClientConfigAcqChannel(channel);
				SetClientConfigAnaOut(channel);
				SetUnit(channel.Number, channel.Phenomenon, channel.Unit);
				SetOffset(channel.Number, channel.Offset, channel.LowLevelOffsetUnitType, channel.LowLevelOffset);
				if (channel.Sensor != null)
					SetClientConfigGageFactor(channel);
				FpiHsSetProdConfigAnaOut(newInternalConfiguration.Channels[i]);
				FpiHsSetChannelConfiguration(newInternalConfiguration.Channels[i]);
			}
		}

		/// <summary>Configure the module with new configuration.</summary>
		/// <param name="newInformation">New system information.</param>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		public override void SetInformation(ModuleInformation newInformation)
		{
			// GetInfoAcqSystem refreshes the module limits before the system settings are written.
			GetInfoAcqSystem(newInformation);
			SetClientConfigAcqSystem(newInformation);

			// Only client-level settings are written here; production data and calibration are
			// left untouched, and the channel array elements must be ChannelInformation.
			foreach (ChannelInformationBase newChannel in newInformation.Channels)
			{
				ChannelInformation channel = (ChannelInformation)newChannel;
				FpiHsSetClientConfigAcqChannel(channel);
				SetClientConfigAnaOut(channel);
				SetUnit(channel.Number, channel.Phenomenon, channel.Unit);
				SetOffset(channel.Number, channel.Offset, channel.LowLevelOffsetUnitType, channel.LowLevelOffset);
				if (channel.Sensor != null)
					SetClientConfigGageFactor(channel);
			}
		}

		#endregion
		#region Protected Methods

		/// <summary>Analyses the response for error code. If an error occurred will throw an exception.</summary>
		/// <exception cref="MessageCommandStatusException">Thrown when status of the response shows a failed call.</exception>
		/// <exception cref="MessageLengthException">Thrown when the response length was unexpected.</exception>
		protected override void CheckStatus()
		{
			// Consumes the status byte and, when it shows a failure, the error fields, leaving the
			// read position at the first data field on success.
			if (inputBuffer.Length < 1) throw new MessageLengthException(LengthState.TooShort);
			Int32 status = inputBuffer.GetByte();
			if (status != (int)eErrorStatus.SUCCESS)
			{
				// A failure reply needs at least 5 bytes: status, error type, error id and two
				// more bytes, which the Argument case reads as a 16-bit argument number.
				if (inputBuffer.Length < 5) throw new MessageLengthException(LengthState.TooShort);
				// An error type outside the enum still converts, and its message is then just the
				// number.
				eErrorType errorType = (eErrorType)inputBuffer.GetByte();
				String errorMessage = errorType.ToString();
				Byte errorId = inputBuffer.GetByte();
				switch (errorType)
				{
					case eErrorType.Function:
						errorMessage += " - " + ((eErrorTypeFunction)errorId).ToString();
						// If the module is busy, the status is CommandPending so that the caller asks again
						if (errorId == (byte)eErrorTypeFunction.Busy)
							status = MessageStatus.CommandPending;
						break;
					case eErrorType.Protocol:
						errorMessage += " - " + ((eErrorTypeProtocol)errorId).ToString();
						break;
					case eErrorType.Argument:
						// For example, type 2 and id 2 with argument 3 give the message "Argument
						// #3 - Overflow".
						UInt16 argumentNumber = inputBuffer.GetUShort();
						errorMessage += " #" + argumentNumber + " - ";
						errorMessage += ((eErrorTypeArgument)errorId).ToString();
						break;
				}
				// The raw status byte is passed on, unless a Busy error replaced it.
				throw new MessageCommandStatusException(status, errorMessage);
			}
		}

		/// <summary>Configure a channel.</summary>
		/// <param name="channel">Channel configuration.</param>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		protected override void SetChannelInformation(ChannelInformation channel)
		{
			// Writes the channel's connector and fiber descriptions as code bytes looked up
			// through the shared code tables, followed by the technology type.
			try
			{
				OutputBuffer command = new OutputBuffer();
				command.Reset();
				command.AddValue((byte)channel.Number);
				command.AddValue((byte)code.Data.ConnectorType.FindFirstKey(channel.Connector.Type));
				// The connector model is matched on description, material, model and polishing
				// together, and the fiber model on its five properties.
				var connectorModelId = new Lansavik.Hardware.CodeConverter.ConnectorModelId(
					channel.Connector.Description,
					channel.Connector.Material,
					channel.Connector.Model,
					channel.Connector.Polishing);
				command.AddValue((byte)code.Data.ConnectorModel.FindFirstKey(connectorModelId));
				var fiberModelId = new Lansavik.Hardware.CodeConverter.FiberModelId(
				channel.Fiber.CladdingDiameter,
				channel.Fiber.CoreDiameter,
				channel.Fiber.Description,
				channel.Fiber.IndexProfile,
				channel.Fiber.Material);
				command.AddValue((byte)code.Data.FiberModel.FindFirstKey(fiberModelId));
				command.AddValue((byte)channel.TechnologyType);
				Byte[] response = SendAndReceive(Command.ProdConfigChannelSet, command);
				inputBuffer.SetBuffer(response);
				CheckStatus();
				// The reply must be status plus the echoed channel number.
				if (inputBuffer.Length != 2) throw new MessageLengthException(LengthState.TooLong);
				Byte channelNumber = inputBuffer.GetByte();
				if (channelNumber != channel.Number) throw new Exception("Channel number received - " + channelNumber + " - was corrupted.");
			}
			catch (Exception e)
			{
				throw new CommandException(Command.ProdConfigChannelSet, e);
			}
		}

		#endregion

		/// <summary>
		/// After the base BIOS reboot the module is unprotected again, in the same way as
		/// FPGAReboot.
		/// </summary>
		public override void BiosReboot()
		{
			base.BiosReboot();

			// Bios reset cause the module to reset secure mode - set it mode to unprotecte after bios reboot
			SetSecureMode(false, GetSecurePassword());
		}
		/// <summary>Reboots the FPGA on flash firmware and reset the channels and other configuration parameters.</summary>
		/// <exception cref="CommandException">Thrown when an error occurs during the communication.</exception>
		public override void Reset()
		{
			// After the base reset the module is unprotected again, with the SetSecureMode result
			// ignored.
			base.Reset();

			// Bios reset cause the module to reset secure mode - set it mode to unprotecte after bios reboot
			SetSecureMode(false, GetSecurePassword());
		}

		/// <summary>
		/// Reads seven 16-bit counters and a 64-bit uptime from the module.
		/// </summary>
		public SystemStatistics GetSystemStatistics()
		{
			try
			{
				var bytes = SendAndReceive(Command.SystemStatisticsGet);
				inputBuffer.SetBuffer(bytes);
				CheckStatus();

				// The minimum length is the status byte, seven 16-bit counters and an 8-byte
				// uptime, 23 bytes in all.
				if (inputBuffer.Length < 1 + 2 + 2 + 2 + 2 + 2 + 2 + 2 + 8) throw new MessageLengthException(LengthState.TooShort);
				var controllerResetsCount = inputBuffer.GetUShort();
				var eepromEraseCount = inputBuffer.GetUShort();
				var eepromWriteCount = inputBuffer.GetUShort();
				var packetsRejectedByToInternConfigurationCount = inputBuffer.GetUShort();
				var fmincountOutsideLimitCount = inputBuffer.GetUShort();
				var fminPeakLowCount = inputBuffer.GetUShort();
				var fminPeakHighCount = inputBuffer.GetUShort();
				var uptime = inputBuffer.GetUInt64();

				// The two 32-bit halves of the uptime are swapped; for example,
				// 0x00000001_00000002 becomes 0x00000002_00000001.
				var bUptime = BitConverter.GetBytes(uptime);
				byte[] bUptimeConverted = { bUptime[4], bUptime[5], bUptime[6], bUptime[7], bUptime[0], bUptime[1], bUptime[2], bUptime[3] };

				var uptimeConverted = BitConverter.ToUInt64(bUptimeConverted, 0);

				return new SystemStatistics(controllerResetsCount, eepromEraseCount, eepromWriteCount, packetsRejectedByToInternConfigurationCount, fmincountOutsideLimitCount, fminPeakLowCount, fminPeakHighCount, uptimeConverted);
			}
			catch (Exception e)
			{
				throw new CommandException(Command.SystemStatisticsGet, e);
			}
		}

		public void ResetSystemStatistics()
		{
			try
			{
				var bytes = SendAndReceive(Command.SystemStatisticsReset);
				inputBuffer.SetBuffer(bytes);
				CheckStatus();

				// After the counters are cleared, this class's Reset runs, which resets the module
				// and unprotects it again.
				this.Reset();
			}
			catch (Exception e)
			{
				throw new CommandException(Command.SystemStatisticsReset, e);
			}
		}
	}
}
