/*
 * Drives one module over a ProtocolBase link with a request/reply command set, and turns the
 * replies into module, channel, sensor, acquisition, lamp, bios and FPGA data. A command method
 * builds its parameters in an OutputBuffer and calls SendAndReceive. That method prefixes a packet
 * count and the command code, retries, checks the echo and merges multi-packet answers into one
 * status-plus-data array. The method then loads that array into the shared inputBuffer, calls
 * CheckStatus and reads fields in wire order. Rate and frequency conversions need maxRate, which
 * only GetInfoAcqSystem fills.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;

using Lansavik.Communication;
using Lansavik.Hardware.CodeConverter;
using Lansavik.Hardware.Fpi.Properties;
namespace Lansavik.Hardware.Fpi
{
	public abstract class RawController
	{
		/// <summary>
		/// Link used for every exchange. Its Port must be in Normal communication mode before a
		/// command goes out, and its Configuration.NumberOfRetry caps the attempts made for each
		/// reply packet in SendAndReceive.
		/// </summary>
		protected ProtocolBase protocol;
		/// <summary>
		/// Target handed to every protocol call. Replacing it through Address sends all later
		/// commands to another module without rebuilding the controller or its buffers.
		/// </summary>
		protected AddressBase address;
		/// <summary>
		/// Milliseconds that Reset keeps polling GetFirmwareInfo after the reset command before it
		/// gives up with a TimeoutException. ResetProduction and ResetToDefault use the Settings
		/// value instead.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		protected const int ResetTimeout = 5000;

		/// <summary>
		/// Module base rate taken from the InfoAcqSystemGet reply. Until GetInfoAcqSystem succeeds
		/// it stays NaN. Every rate, frequency and low-pass value here is this number divided by a
		/// divisor, so those conversions need that call first.
		/// </summary>
		protected double maxRate = double.NaN;

		/// <summary>
		/// Shared lookup tables from Converter.GetServer. They map wire bytes to connector type,
		/// connector model and fiber model when reading, and are searched in reverse with
		/// FindFirstKey when writing a sensor record.
		/// </summary>
		protected Converter code;

		/// <summary>
		/// Holds the reply being parsed. SendAndReceive loads each raw packet into it, and the
		/// command methods then reload it with the merged status-plus-data array and read fields in
		/// order. A reply must therefore be fully parsed before the next command on this instance
		/// replaces it.
		/// </summary>
		protected InputBuffer inputBuffer = new InputBuffer();
		/// <summary>
		/// Reset and refilled for every packet request with count, command and parameters. Its
		/// content is only meaningful during one exchange.
		/// </summary>
		protected OutputBuffer outputBuffer = new OutputBuffer();

		/// <summary>
		/// Upper bounds on identity strings, checked before module and sensor records are sent. The
		/// module serial number is also padded with spaces up to its bound.
		/// </summary>
		private struct Define
		{
			public const int MaxModuleSerialNumberLength = 8;
			public const int MaxModuleModelLength = 20;
			public const int MaxModuleInternalModelLength = 20;
			public const int MaxSensorModelLength = 10;
			public const int MaxSensorSerialNumberLength = 10;
		}

		/// <summary>
		/// Coefficient count kept for channel operating-temperature compensation. It is declared
		/// here for derived controllers.
		/// </summary>
		protected struct ChannelOperatingTemperatureCompensation
		{
			public const int NumberOfCoefficients = 5;
		}

		/// <summary>
		/// Packet counter shared by all requests on this instance. Interlocked.Increment advances
		/// it and only the low byte is sent, so an internal value of 256 goes out as 0.
		/// SendAndReceive compares the module's echo against that byte.
		/// </summary>
		private int packetCountController;

		protected abstract void SetChannelInformation(ChannelInformation channel);

		public abstract void SetClientConfigAcqChannel(ChannelInformation channel);

		public abstract ModuleInformation GetInformation(ModuleInformation information);

		public abstract ModuleInternalInformation GetInternalConfiguration(ModuleInformation moduleInformation);

		public abstract void SetInternalConfiguration(ModuleInformation newInformation, ModuleInternalInformation newInternalConfiguration);

		public abstract void SetInformation(ModuleInformation newInformation);

		/// <summary>
		/// Only stores the link and the target and fetches the converter tables. No exchange takes
		/// place, so maxRate is still NaN when the constructor returns.
		/// </summary>
		public RawController(ProtocolBase protocol, AddressBase address)
		{
			this.protocol = protocol;
			this.address = address;

			this.code = Converter.GetServer();
		}

		/// <summary>
		/// Sends messageOut through the protocol exactly as given and returns the reply from its
		/// first byte on. Unlike SendAndReceive, it makes one attempt and checks no count, command
		/// echo, status or packet chain. It rejects only an empty reply, and it still advances the
		/// shared packet counter.
		/// </summary>
		public byte[] DirectSendAndReceiveData(byte[] messageOut)
		{
			try
			{
				{
					this.outputBuffer.Reset();
					byte localCount = (byte)Interlocked.Increment(ref this.packetCountController);
					this.outputBuffer.AddValue(localCount);
					this.outputBuffer.AddValue(messageOut);
					// The port mode is checked before the exchange, and a refusal is reported as a
					// DirectSendAndReceiveData CommandException like any other failure here.
					if (protocol.Port.CommunicationMode != eCommunicationMode.Normal)
						throw new Exception("Cannot send command, port communication is not in Normal mode");
					{
						byte[] messageIn = protocol.SendAndReceive(address, messageOut, messageOut.Length);
						this.inputBuffer.SetBuffer(messageIn);
						if (messageIn.Length < 1)
							throw new MessageLengthException(LengthState.TooShort);
						return inputBuffer.GetRemainingBytes();
					}
				}
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.DirectSendAndReceiveData, ex);
			}
		}

		/// <summary>
		/// Writes the text to the link with no count, command code or reply. The port is cleared
		/// first, so any bytes still waiting from earlier exchanges are dropped. Nothing is read
		/// back and no status is checked.
		/// </summary>
		public void DirectSendMessage(string message)
		{
			// A local buffer is used, so the shared outputBuffer is not touched by this raw send.
			OutputBuffer local = new OutputBuffer();
			local.Reset();
			local.AddValue(message, false);
			this.protocol.Port.Clear();
			this.protocol.Send(local.GetBuffer(), 0, local.GetSize());
		}

		/// <summary>
		/// These overloads all end in the full SendAndReceive. Without parameters the request is
		/// only the count and the command code. Without a timeout the protocol's own receive
		/// timeout applies.
		/// </summary>
		protected byte[] SendAndReceive(Command command)
		{
			return SendAndReceive(command, (OutputBuffer)null);
		}

		protected byte[] SendAndReceive(Command command, int receiveTimeout)
		{
			return SendAndReceive(command, (OutputBuffer)null, receiveTimeout);
		}

		protected byte[] SendAndReceive(Command command, OutputBuffer parameters)
		{
			return SendAndReceive(command, parameters, null);
		}

		/// <summary>
		/// Sends a command and gathers the data of every packet of the answer.
		/// </summary>
		/// <returns>Status byte followed by the concatenated data.</returns>
		protected byte[] SendAndReceive(Command command, OutputBuffer parameters, int? receiveTimeout)
		{
			// result grows with each packet. result[0] is the status of the first packet, and the
			// data of every packet is appended after it in arrival order. concatenated is only the
			// scratch array used for each enlargement.
			byte[] concatenated = null;
			byte[] result = null;
			byte[] messageIn = null;
			byte localCount = 0;
			byte retry = 0;
			int dataLength = 0;
			int remainingPackets = 0;
			List<Exception> errors = null;

			// The outer loop runs once per reply packet. The same command and parameters are sent
			// again for each packet with a new count, until a reply's last byte is zero. Example:
			// data D1, D2, D3 arrive with trailing counts 2, 1, 0, and the result is [status, D1,
			// D2, D3].
			do
			{
				try
				{
					this.outputBuffer.Reset();
					// The count is drawn once per packet, before the retry loop. Every retry of
					// that packet therefore resends the same count byte, and the same echo is
					// expected.
					localCount = (byte)Interlocked.Increment(ref this.packetCountController);
					this.outputBuffer.AddValue(localCount);
					this.outputBuffer.AddValue((byte)command);
					if (parameters != null)
						this.outputBuffer.AddValue(parameters.GetBuffer(), parameters.GetSize());
				}
				catch (Exception ex)
				{
					// Failures while building the request are not retried; they leave the method
					// at once with this wrapper.
					throw new Exception("Build SendAndReceive Command.", ex);
				}

				// The retry counter restarts at zero for every packet. Each failure is stored with
				// its attempt number. The loop ends on the first reply that passes the count and
				// command checks, or after NumberOfRetry attempts.
				retry = 0;
				do
				{
					try
					{
						if (protocol.Port.CommunicationMode != eCommunicationMode.Normal)
							throw new Exception("Cannot send command, port communication is not in Normal mode");

						messageIn = null;
						// With a timeout given, the protocol overload that takes the receive
						// timeout is used. The request bytes are the same either way.
						if (!receiveTimeout.HasValue)
							messageIn = protocol.SendAndReceive(address, outputBuffer.GetBuffer(), outputBuffer.GetSize());
						else
							messageIn = protocol.SendAndReceive(address, outputBuffer.GetBuffer(), outputBuffer.GetSize(), receiveTimeout.Value);
						inputBuffer.SetBuffer(messageIn);

						// A reply shorter than two bytes cannot hold the echoed count and command.
						// This check and the two below throw into the catch, which counts the
						// attempt and sends the packet again.
						if (inputBuffer.Length < 2)
							throw new MessageLengthException(LengthState.TooShort);

						int countReceived = inputBuffer.GetByte();
						byte commandReceived = inputBuffer.GetByte();
						// A count other than the one just sent means the reply does not answer
						// this request. The attempt is recorded as failed, and the same count is
						// sent again.
						if (localCount != countReceived)
							throw new PacketCountException();
						if (commandReceived != (byte)command)
							throw new MessageCommandException(commandReceived);
					}
					catch (Exception ex)
					{
						// Clearing messageIn is what keeps the retry loop going, because the loop
						// stops early only on a non-null reply.
						messageIn = null;
						if (errors == null)
							errors = new List<Exception>();
						errors.Add(new Exception("Retry number " + retry.ToString(), ex));
						retry++;
					}
				}
				while (messageIn == null && retry < protocol.Configuration.NumberOfRetry);

				// Reaching the limit throws a ListException with one entry per failed attempt. A
				// success on the last allowed attempt leaves retry one below the limit and passes
				// this check.
				if (retry >= protocol.Configuration.NumberOfRetry)
					throw new ListException("SendAndReceive number of retry overstepped.", errors.ToArray());

				try
				{
					// After the count and command, the third byte is the module status. A fourth
					// byte must also exist, because the last byte of every packet is the
					// remaining-packet count.
					if (inputBuffer.Length < 3)
						throw new MessageLengthException(LengthState.TooShort);

					ModuleStatus moduleStatus = (ModuleStatus)inputBuffer.GetByte();
					// The first packet's status becomes result[0]. A later packet whose status
					// differs aborts the whole command, so a merged answer carries a single
					// status.
					if (result == null)
					{
						result = new byte[1];
						result[0] = (byte)moduleStatus;
					}
					else if ((byte)moduleStatus != result[0])
						throw new Exception("Inconsistent status received in multipaquet command. First status : " + ((ModuleStatus)result[0]).ToString() + ", New status : " + moduleStatus.ToString());

					if (inputBuffer.Length < 4)
						throw new MessageLengthException(LengthState.TooShort);

					// Data is everything between the status and the trailing packet count.
					// Example: a 10-byte reply read up to index 3 leaves 7 bytes, so 6 are data
					// and the last one is the count.
					dataLength = inputBuffer.GetNumberOfRemainingBytes() - 1;
					if (dataLength > 0)
					{
						// The array is reallocated for each packet, with the old content copied to
						// the front, so new data lands at the end. Example: result [S, a, b] plus
						// two new bytes c, d becomes [S, a, b, c, d]. A packet with no data leaves
						// result unchanged.
						concatenated = new byte[result.Length + dataLength];
						Buffer.BlockCopy(result, 0, concatenated, 0, result.Length);
						result = concatenated;
						Buffer.BlockCopy(inputBuffer.GetByteArray(dataLength), 0, result, result.Length - dataLength, dataLength);
					}
				}
				catch (Exception ex)
				{
					throw new Exception("SendAndReceive Recuperate data", ex);
				}

				// Read after the data, so this is the packet's final byte. Zero ends the outer
				// loop; any other value requests the next packet.
				remainingPackets = inputBuffer.GetByte();
			}
			while (remainingPackets != 0);

			// Callers load this array into inputBuffer. CheckStatus then reads result[0], and
			// their length checks count the status as the first byte. A reply with no data yields
			// a one-byte array.
			return result;
		}

		/// <summary>
		/// Retrieves communication address object.
		/// </summary>
		public AddressBase Address
		{
			get
			{
				return this.address;
			}
			set
			{
				this.address = value;
			}
		}


		/// <summary>
		/// Resets the client module.
		/// </summary>
		public virtual void Reset()
		{
			// Sends the reset and waits 200 ms. It then calls GetFirmwareInfo back to back until
			// one call succeeds. A failed call is repeated at once while fewer than ResetTimeout
			// milliseconds have passed since polling began; after that a TimeoutException is
			// thrown.
			this.ResetSystem();
			Thread.Sleep(200);
			//Checks under 5 seconds before the device is reseted
			ModuleInformation information = new ModuleInformation();
			bool tryAgain;
			Stopwatch StopTimerReset = new Stopwatch();
			StopTimerReset.Start();

			do
			{
				try
				{
					tryAgain = false;
					// One ModuleInformation is reused for every attempt. Only whether the call
					// succeeds matters here; the values it receives are discarded.
					this.GetFirmwareInfo(information);
				}
				catch (Exception)
				{
					tryAgain = true;
				}
				if ((tryAgain) && (StopTimerReset.ElapsedMilliseconds > ResetTimeout))
				{
					throw new TimeoutException("Timeout. Request always pending.");
				}
			} while (tryAgain);
		}

		/// <summary>
		/// Sends SystemReset and checks only the status byte of the answer. Waiting for the module
		/// to come back is left to Reset.
		/// </summary>
		private void ResetSystem()
		{
			try
			{
				byte[] messageIn = SendAndReceive(Command.SystemReset);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.SystemReset, ex);
			}
		}

		/// <summary>
		/// Resets module to production configuration.
		/// </summary>
		public void ResetProduction()
		{
			try
			{
				// Settings.Default.ResetTimeout is passed as the receive timeout, so the module
				// gets that long to answer this command instead of the protocol default.
				byte[] messageIn = SendAndReceive(Command.SystemProdConfigReset, Settings.Default.ResetTimeout);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.SystemProdConfigReset, ex);
			}
		}

		/// <summary>
		/// Resets module to strategic configuration.
		/// </summary>
		public void ResetToDefault()
		{
			try
			{

				Stopwatch onTimeHere = new Stopwatch();
				onTimeHere.Start();
				// Uses the same longer receive timeout from the settings as ResetProduction. Only
				// the status of the answer is checked.
				byte[] messageIn = SendAndReceive(Command.SystemResetToDefault, Settings.Default.ResetTimeout);
				onTimeHere.Stop();
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.SystemResetToDefault, ex);
			}
		}

		/// <summary>
		/// Set client module General informations
		/// </summary>
		protected void SetSystemInformation(ModuleInformation newInformation)
		{
			try
			{

				// Fields are written in this order: InternalModel, Model, SerialNumber, option
				// group, revision, hardware version, manufacture date, servicing date, channel
				// count. GetSystemInformation reads them back in the same order.
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();

				// Oversized strings are rejected before anything is sent. InternalModel and Model
				// may be up to 20 characters and go out at their own length, without padding.
				if (newInformation.InternalModel.Length > Define.MaxModuleInternalModelLength)
					throw new ArgumentOutOfRangeException("InternalModel", "size must under or equal to " + Define.MaxModuleInternalModelLength.ToString());
				parameters.AddValue(newInformation.InternalModel);

				if (newInformation.Model.Length > Define.MaxModuleModelLength)
					throw new ArgumentOutOfRangeException("Model", "size must under or equal to " + Define.MaxModuleModelLength.ToString());
				parameters.AddValue(newInformation.Model);

				if (newInformation.SerialNumber.Length > Define.MaxModuleSerialNumberLength)
					throw new ArgumentOutOfRangeException("SerialNumber", "size must under or equal to " + Define.MaxModuleSerialNumberLength.ToString());
				// Shorter serial numbers are padded with spaces to exactly 8 characters, so "AB12"
				// becomes "AB12" followed by four spaces. The caller's object keeps the padded
				// value.
				if (newInformation.SerialNumber.Length < Define.MaxModuleSerialNumberLength)
					newInformation.SerialNumber = newInformation.SerialNumber.PadRight(Define.MaxModuleSerialNumberLength, ' ');
				parameters.AddValue(newInformation.SerialNumber);


				parameters.AddValue((ushort)newInformation.ModuleOptionGroup);
				parameters.AddValue((ushort)newInformation.Revision);
				// Versions must already hold a "Hardware" entry. A missing key fails the command
				// as a ProdConfigSystemSet CommandException before anything is sent.
				parameters.AddValue(newInformation.Versions["Hardware"]);
				parameters.AddValue(newInformation.ManufactureDate);
				parameters.AddValue(newInformation.ServicingDate);
				// Only the number of channels is sent, taken from the array length; no channel
				// content goes with it.
				parameters.AddValue((byte)newInformation.Channels.Length);


				byte[] messageIn = SendAndReceive(Command.ProdConfigSystemSet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.ProdConfigSystemSet, ex);
			}
		}

		/// <summary>
		/// Get client module general informations.
		/// </summary>
		protected void GetSystemInformation(ModuleInformation newInformation)
		{
			try
			{

				byte[] messageIn = SendAndReceive(Command.ProdConfigSystemGet);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// Each length check runs as a string is read and counts one byte next to each
				// string's characters. Example: with strings of 6, 8 and 8 characters, the
				// complete reply must be exactly 27 + 22 = 49 bytes.
				if (inputBuffer.Length < 2)
					throw new MessageLengthException(LengthState.TooShort);
				newInformation.InternalModel = inputBuffer.GetString();
				if (messageIn.Length < 3 + newInformation.InternalModel.Length)
					throw new MessageLengthException(LengthState.TooShort);
				newInformation.Model = inputBuffer.GetString();
				if (messageIn.Length < 4 + newInformation.InternalModel.Length + newInformation.Model.Length)
					throw new MessageLengthException(LengthState.TooShort);
				newInformation.SerialNumber = inputBuffer.GetString();
				// 27 is the fixed part around the three strings. An exact match is required, so
				// trailing extra bytes also fail, although the exception says TooShort.
				if (messageIn.Length != 27 + (newInformation.InternalModel.Length + newInformation.Model.Length + newInformation.SerialNumber.Length))
					throw new MessageLengthException(LengthState.TooShort);
				newInformation.ModuleOptionGroup = inputBuffer.GetUShort();
				newInformation.Revision = inputBuffer.GetUShort();
				newInformation.Versions.Add("Hardware", this.inputBuffer.GetVersion());
				newInformation.ManufactureDate = inputBuffer.GetDateTime();
				newInformation.ServicingDate = inputBuffer.GetDateTime();

				// The last byte is the channel count. The array is only sized here, and this
				// method fills none of its entries.
				newInformation.Channels = new ChannelInformation[inputBuffer.GetByte()];
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.ProdConfigSystemGet, ex);
			}
		}

		/// <summary>
		/// Get client module led selection.
		/// </summary>
		protected void GetModuleLedSelection(ModuleInternalInformation newInternalConfiguration)
		{
			try
			{
				byte[] messageIn = SendAndReceive(Command.ProdConfigDisplayGet);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// Exactly two bytes are expected: status and the LED style byte.
				if (inputBuffer.Length != 2)
					throw new MessageLengthException(LengthState.Different);

				newInternalConfiguration.SelectedModuleLed = (LedStyle)inputBuffer.GetByte();
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.ProdConfigDisplayGet, ex);
			}
		}

		protected void SetModuleLedSelection(ModuleInternalInformation newInternalConfiguration)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)newInternalConfiguration.SelectedModuleLed);
				// The LED style goes out as one byte, and only the status of the answer is
				// checked.
				byte[] messageIn = SendAndReceive(Command.ProdConfigDisplaySet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.ProdConfigDisplaySet, ex);
			}
		}
		protected void SetDefaultNetworkAddress(ModuleInformation newInformation)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue(newInformation.DefaultNetworkAddress);
				// One validity byte follows the address, as ProdConfigNetGet reads it back.
				parameters.AddValue((byte)0); // Validity
				// Success is judged on the status alone; the address is not read back here.
				byte[] messageIn = SendAndReceive(Command.ProdConfigNetSet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.ProdConfigNetSet, ex);
			}
		}

		/// <summary>
		/// Gets embedded firmware informations.
		/// </summary>
		public void GetFirmwareInfo(ModuleInformation newInformation)
		{
			try
			{
				byte[] messageIn = SendAndReceive(Command.FirmwareInfoGet);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();
				// Seven bytes are expected: status, the two-byte firmware number and the embedded
				// version, which fills the rest. Reset and BiosReboot call this method only to see
				// whether the module answers.
				if (inputBuffer.Length != 7)
					throw new MessageLengthException(LengthState.Different);

				// BiosReboot keeps polling until this field is non-zero, so a firmware number of
				// zero counts as no answer there.
				newInformation.FirmwareNumber = inputBuffer.GetUShort();
				newInformation.Versions.Add("Embedded", inputBuffer.GetVersion());
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.FirmwareInfoGet, ex);
			}
		}
		protected void GetChannelInformation(ChannelInformation channel)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				// The channel number is the only parameter. The reply echoes it as its first data
				// byte, and a mismatch fails the query.
				parameters.AddValue((byte)channel.Number);
				byte[] messageIn = SendAndReceive(Command.ProdConfigChannelGet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// Checks if the message size is enough large for a valid message.
				// The data are 5 bytes or more.
				// |---------------------- Mandatory ----------------------|
				// | ChannelNumber | ConnectorType | ConnectorModel | FiberModel |
				//		1				1				1				1
				if (inputBuffer.Length < 5)
					throw new MessageLengthException(LengthState.Different);

				// Checks if the channel number received is the good.
				byte number = inputBuffer.GetByte();
				if (number != channel.Number)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");

				ConnectorType connectorType;
				// Each code byte is mapped through the converter tables. An unknown code fails the
				// whole query instead of leaving a default on the channel.
				if (!this.code.Data.ConnectorType.TryGetValue(inputBuffer.GetByte(), out connectorType))
					throw new Exception("Conversion of connector type was impossible.");

				ConnectorModelId connectorModel;
				if (this.code.Data.ConnectorModel.TryGetValue(inputBuffer.GetByte(), out connectorModel))
					channel.Connector = (Connector)connectorModel;
				else
					throw new Exception("Conversion of connector model was impossible.");

				// Type is set after the model assignment above, because that assignment replaces
				// channel.Connector along with anything set on the previous object.
				channel.Connector.Type = connectorType;

				FiberModelId fiberModel;
				if (this.code.Data.FiberModel.TryGetValue(inputBuffer.GetByte(), out fiberModel))
					channel.Fiber = (Fiber)fiberModel;
				else
					throw new Exception("Conversion of fiber model was impossible.");



				// Older firmware stops after the fibre model; a missing technology byte is read as
				// Unknown.
				if (inputBuffer.Length > 5)
					channel.TechnologyType = (TechnologyType)inputBuffer.GetByte();
				else
					channel.TechnologyType = TechnologyType.Unknown;

			}
			catch (Exception ex)
			{
				throw new CommandException(Command.ProdConfigChannelGet, ex);
			}
		}

		/// <summary>
		/// Gets information of ADC core.
		/// </summary>
		/// <exception cref="CommandException"></exception>
		protected void GetInfoAcqSystem(ModuleInformation newInformation)
		{
			try
			{
				byte[] messageIn = SendAndReceive(Command.InfoAcqSystemGet);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length < 6)
					throw new MessageLengthException(LengthState.TooShort);

				// maxRate is updated as soon as the float is read, even if the length check below
				// then fails.
				maxRate = inputBuffer.GetFloat();

				byte nbValue = inputBuffer.GetByte();
				// Six fixed bytes (status, float base rate, count) plus four per divisor. Example:
				// nbValue 3 needs exactly 18 bytes.
				if (messageIn.Length != 6 + (nbValue * 4))
					throw new MessageLengthException(LengthState.Different);

				double[] list = new double[nbValue];
				for (int ctr = 0; ctr < nbValue; ctr++)
					list[ctr] = maxRate / inputBuffer.GetFloat();
				newInformation.AcquisitionFrequenciesList = list;
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.InfoAcqSystemGet, ex);
			}
		}

		/// <summary>
		/// Set general aquisition settings.
		/// </summary>
		/// <param name="newInformation">Module information holding the acquisition rate.</param>
		/// <exception cref="CommandException"></exception>
		protected void SetClientConfigAcqSystem(ModuleInformation newInformation)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				// The divisor is maxRate / Rate, rounded away from zero, truncated to ushort and
				// sent as a float. Example: maxRate 1000 and Rate 300 give 3.33, which rounds to
				// 3. The module then runs at about 333.3, and GetClientConfigAcqSystem reports
				// that value, not 300.
				float divisor = (ushort)Math.Round(maxRate / newInformation.Rate, 0, MidpointRounding.AwayFromZero);
				parameters.AddValue(divisor);

				byte[] messageIn = SendAndReceive(Command.ClientConfigAcqSystemSet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.ClientConfigAcqSystemSet, ex);
			}
		}

		/// <summary>
		/// Get general aquisition settings.
		/// </summary>
		/// <exception cref="CommandException"></exception>
		protected void GetClientConfigAcqSystem(ModuleInformation newInformation)
		{
			try
			{
				byte[] messageIn = SendAndReceive(Command.ClientConfigAcqSystemGet);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// Five bytes are expected: status and the float divisor. The rate read back is
				// maxRate divided by it.
				if (inputBuffer.Length != 5)
					throw new MessageLengthException(LengthState.Different);

				float divisor = inputBuffer.GetFloat();
				newInformation.Rate = maxRate / divisor;
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.ClientConfigAcqSystemGet, ex);
			}
		}

		/// <summary>
		/// Get acquisition lowpass filter list.
		/// </summary>
		/// <param name="channel">Channel information.</param>
		/// <exception cref="CommandException"></exception>
		protected void GetInfoAcqChannel(ChannelInformation channel)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channel.Number);
				byte[] messageIn = SendAndReceive(Command.InfoAcqChannelGet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length < 3)
					throw new MessageLengthException(LengthState.TooShort);

				byte number = inputBuffer.GetByte();
				if (number != channel.Number)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");

				int nbValue = inputBuffer.GetByte();
				// Three fixed bytes (status, channel, count) plus four per divisor. Each low-pass
				// entry is maxRate divided by the divisor, so the list depends on GetInfoAcqSystem
				// having run.
				if (messageIn.Length != 3 + nbValue * 4)
					throw new MessageLengthException(LengthState.Different);

				double[] list = new double[nbValue];
				for (int ctr = 0; ctr < nbValue; ctr++)
					list[ctr] = maxRate / inputBuffer.GetFloat();
				channel.LowPassList = list;
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.InfoAcqChannelGet, "channel number: " + channel.Number.ToString(), ex);
			}
		}

		protected void GetInfoAnaOut(ChannelInformation channel)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channel.Number);
				byte[] messageIn = SendAndReceive(Command.InfoAnaOutGet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// Exactly six bytes are expected: status, channel and the float refresh rate.
				if (inputBuffer.Length != 6)
					throw new MessageLengthException(LengthState.TooShort);

				byte number = inputBuffer.GetByte();
				if (number != channel.Number)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");

				// The rate is written into channel.AnalogOutput, which must already exist on the
				// channel.
				channel.AnalogOutput.RefreshRate = inputBuffer.GetFloat();
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.InfoAnaOutGet, "channel number: " + channel.Number.ToString(), ex);
			}
		}

		public AnalogOutputInternalControl GetClientCtrlAnaOut(int channelNumber)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channelNumber);
				byte[] messageIn = SendAndReceive(Command.ClientCtrlAnaOutGet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// Eight bytes are expected: status, channel, mode, unit type and a float value.
				// The initializer below reads them in that order.
				if (inputBuffer.Length != 8)
					throw new MessageLengthException(LengthState.Different);

				byte number = inputBuffer.GetByte();
				if (number != channelNumber)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");

				return new AnalogOutputInternalControl()
				{
					Mode = (AnalogOutputInternalControl.AnalogOutputControlMode)inputBuffer.GetByte(),
					UnitType = (AnalogOutputInternalControl.AnalogOutputUnitType)inputBuffer.GetByte(),
					Value = inputBuffer.GetFloat()
				};
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.ClientCtrlAnaOutGet, "channel number: " + channelNumber.ToString(), ex);
			}
		}

		public void SetClientCtrlAnaOut(int channelNumber, AnalogOutputInternalControl analogOutput)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channelNumber);
				parameters.AddValue((byte)analogOutput.Mode);
				parameters.AddValue((byte)analogOutput.UnitType);
				// The value is narrowed to a float for the wire. The reply is only the status and
				// the echoed channel, as with most set commands here.
				parameters.AddValue((float)analogOutput.Value);

				byte[] messageIn = SendAndReceive(Command.ClientCtrlAnaOutSet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length != 2)
					throw new MessageLengthException(LengthState.Different);

				byte number = inputBuffer.GetByte();
				if (number != channelNumber)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.ClientCtrlAnaOutSet, "channel number: " + channelNumber.ToString(), ex);
			}
		}

		protected void GetClientConfigAnaOut(ChannelInformation channel)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channel.Number);
				byte[] messageIn = SendAndReceive(Command.ClientConfigAnaOutGet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// The common head is status, channel, enabled flag, float error value and mode
				// byte. The mode then fixes the total size: 16 bytes for manual scale (two floats)
				// and 24 for automatic scale (four floats).
				if (inputBuffer.Length < 7)
					throw new MessageLengthException(LengthState.TooShort);

				byte number = inputBuffer.GetByte();
				if (number != channel.Number)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");

				AnalogOutputInformation analogOutput = channel.AnalogOutput;

				analogOutput.Enabled = inputBuffer.GetBool();
				analogOutput.ErrorValue = inputBuffer.GetFloat();

				byte mode = inputBuffer.GetByte();
				switch ((AnalogOutputMode)mode)
				{
					case AnalogOutputMode.ManualScale:
						if (messageIn.Length != 16)
							throw new MessageLengthException(LengthState.Different);
						analogOutput.Mode = AnalogOutputMode.ManualScale;
						analogOutput.Scale = inputBuffer.GetFloat();
						analogOutput.Offset = inputBuffer.GetFloat();
						// Manual mode carries only scale and offset. The output bounds come from
						// the object's limits, and the input range is derived from them. Example:
						// Scale 2, Offset 1 and MaxOutputLimit 10 give MinInput 1 and MaxInput 2 ×
						// 10 + 1 = 21.
						analogOutput.MinOutput = analogOutput.MinOutputLimit;
						analogOutput.MaxOutput = analogOutput.MaxOutputLimit;
						analogOutput.MinInput = analogOutput.Offset;
						analogOutput.MaxInput = analogOutput.Scale * analogOutput.MaxOutput + analogOutput.Offset;
						break;
					case AnalogOutputMode.AutomaticScale:
						if (messageIn.Length != 24)
							throw new MessageLengthException(LengthState.Different);
						analogOutput.Mode = AnalogOutputMode.AutomaticScale;
						analogOutput.MaxInput = inputBuffer.GetFloat();
						analogOutput.MinInput = inputBuffer.GetFloat();
						analogOutput.MaxOutput = inputBuffer.GetFloat();
						analogOutput.MinOutput = inputBuffer.GetFloat();
						// Automatic mode carries the four bounds, and scale and offset are derived
						// from them. Example: inputs 0 to 100 and outputs 4 to 20 give Scale 0.16
						// and Offset 0.16 × 100 − 20 = −4. Equal input bounds would divide by
						// zero, so both values become NaN.
						if (analogOutput.MaxInput - analogOutput.MinInput != 0)
						{
							analogOutput.Scale = (analogOutput.MaxOutput - analogOutput.MinOutput) / (analogOutput.MaxInput - analogOutput.MinInput);
							analogOutput.Offset = analogOutput.Scale * analogOutput.MaxInput - analogOutput.MaxOutput;
						}
						else
						{
							analogOutput.Scale = Double.NaN;
							analogOutput.Offset = Double.NaN;
						}
						break;
					default:
						// Any mode byte other than the two scales fails the query, and the fields
						// already read stay on the object.
						throw new Exception("Analog output mode is corrupted.");
				}
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.ClientConfigAnaOutGet, "channel number: " + channel.Number.ToString(), ex);
			}
		}

		public void SetClientConfigAnaOut(ChannelInformation channel)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channel.Number);
				AnalogOutputInformation analogOutput = channel.AnalogOutput;
				parameters.AddValue(analogOutput.Enabled);
				parameters.AddValue((float)analogOutput.ErrorValue);
				parameters.AddValue((byte)analogOutput.Mode);
				// The layout mirrors GetClientConfigAnaOut. Automatic mode writes MaxInput,
				// MinInput, MaxOutput, MinOutput in read order, and any other mode sends nothing
				// after the mode byte.
				switch (analogOutput.Mode)
				{
					case AnalogOutputMode.AutomaticScale:
						parameters.AddValue((float)analogOutput.MaxInput);
						parameters.AddValue((float)analogOutput.MinInput);
						parameters.AddValue((float)analogOutput.MaxOutput);
						parameters.AddValue((float)analogOutput.MinOutput);
						break;
					case AnalogOutputMode.ManualScale:
						parameters.AddValue((float)analogOutput.Scale);
						parameters.AddValue((float)analogOutput.Offset);
						break;
				}

				byte[] messageIn = SendAndReceive(Command.ClientConfigAnaOutSet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length != 2)
					throw new MessageLengthException(LengthState.Different);

				byte number = inputBuffer.GetByte();
				if (number != channel.Number)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.ClientConfigAnaOutSet, "channel number: " + channel.Number.ToString(), ex);
			}
		}

		public SmartSensorFamilyCode GetSensorChipFamilyCode(int channel)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channel);
				byte[] messageIn = SendAndReceive(Command.FamilyCodeGet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// Five bytes are expected: status, channel, a detection flag and a two-byte family
				// code.
				if (inputBuffer.Length != 5)
					throw new MessageLengthException(LengthState.Different);

				byte number = inputBuffer.GetByte();
				if (number != channel)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");

				SmartSensorFamilyCode familyCode = SmartSensorFamilyCode.Unknown;

				if (inputBuffer.GetBool())
					familyCode = (SmartSensorFamilyCode)inputBuffer.GetShort();
				else
				{
					// When no chip is flagged, the code bytes are still consumed and the result is
					// Unknown. The sensor chip methods below treat Unknown as "no chip".
					inputBuffer.GetShort();
					familyCode = SmartSensorFamilyCode.Unknown;
				}

				return familyCode;

			}
			catch (Exception ex)
			{
				throw new CommandException(Command.FamilyCodeGet, ex);
			}
		}

		public void SetSensorChipInformation(int channel, Sensor sensor)
		{
			try
			{
				// Chip detection runs first as a separate exchange, so an absent chip fails before
				// the record is built. WriteSensor then sends nothing for sensor versions other
				// than 2.1 and 2.2.
				SmartSensorFamilyCode familyCode = this.GetSensorChipFamilyCode(channel);
				if (familyCode == SmartSensorFamilyCode.Unknown)
					throw new Exception("Sensor chip undetected.");

				this.WriteSensor(Command.SensorIdWriteStart, channel, sensor);

			}
			catch (Exception ex)
			{
				throw new CommandException(Command.SensorIdWriteStart, "channel number: " + channel.ToString(), ex);
			}
		}

		public void SensorChipInformationWritten(int channel)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channel);
				// Sends SensorIdWriteGet for the channel. The call succeeds when the status is Ok
				// and the channel is echoed; no other data is read.
				byte[] messageIn = SendAndReceive(Command.SensorIdWriteGet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length != 2)
					throw new MessageLengthException(LengthState.Different);

				byte number = inputBuffer.GetByte();
				if (number != channel)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.SensorIdWriteGet, ex);
			}
		}

		public Sensor GetSensorChipInformation(int channel)
		{
			try
			{
				SmartSensorFamilyCode familyCode = this.GetSensorChipFamilyCode(channel);
				if (familyCode == SmartSensorFamilyCode.Unknown)
					throw new Exception("Sensor chip undetected.");
				// Reads with SensorIdRead only after a chip is detected. ReadSensor then rejects
				// every version other than 2.1 and 2.2.
				return this.ReadSensor(Command.SensorIdRead, channel);
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.SensorIdRead, "channel number: " + channel.ToString(), ex);
			}
		}

		public void GetClientConfigGageFactor(ChannelInformation channel)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				// A new Sensor is filled and stored on the channel only at the end. Any failure
				// sets channel.Sensor to null instead.
				Sensor sensor = new Sensor();

				parameters.Reset();
				parameters.AddValue((byte)channel.Number);
				byte[] messageIn = SendAndReceive(Command.ClientConfigGageFacGet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// The fixed head has seven bytes: status, channel, connector flag, signal-detected
				// flag, a reserved byte, and the version's major and minor bytes.
				if (this.inputBuffer.Length < 7)
					throw new MessageLengthException(LengthState.TooShort);

				byte number = this.inputBuffer.GetByte();
				if (number != channel.Number)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");

				// A true flag marks a sensor connector, a false one a calibration connector.
				if (this.inputBuffer.GetBool())
					sensor.Connector.Type = ConnectorType.Sensor;
				else
					sensor.Connector.Type = ConnectorType.Calibration;

				channel.SignalDetected = this.inputBuffer.GetBool();
				this.inputBuffer.GetByte(); // Reserved
				// The two bytes are the major and minor version, so bytes 2 and 1 give version
				// 2.1.
				sensor.Version = new Version(this.inputBuffer.GetByte(), this.inputBuffer.GetByte());

				// Versions 2.1 and 2.2 carry a full record. Other versions get placeholder
				// identity fields below, and only 1.1 and 3.1 carry further data.
				if (sensor.Version == new Version("2.1") || sensor.Version == new Version("2.2"))
				{
					if (messageIn.Length < 8)
						throw new MessageLengthException(LengthState.TooShort);

					// The strings are checked as they arrive. Each check counts one byte next to
					// each string, as in GetSystemInformation.
					sensor.SerialNumber = this.inputBuffer.GetString();
					if (messageIn.Length < 9 + sensor.SerialNumber.Length)
						throw new MessageLengthException(LengthState.TooShort);

					sensor.Model = this.inputBuffer.GetString();
					if (messageIn.Length < 10 + sensor.SerialNumber.Length + sensor.Model.Length)
						throw new MessageLengthException(LengthState.TooShort);

					sensor.ServicingDate = this.inputBuffer.GetDateTime();
					this.inputBuffer.GetByte(); // Reserved

					ConnectorModelId connectorModel;
					if (this.code.Data.ConnectorModel.TryGetValue(this.inputBuffer.GetByte(), out connectorModel))
						sensor.Connector = (Connector) connectorModel;
					else
						throw new Exception("Conversion of connector model was impossible.");

					FiberModelId fiberModel;
					if (this.code.Data.FiberModel.TryGetValue(this.inputBuffer.GetByte(), out fiberModel))
						sensor.Fiber = (Fiber) fiberModel;
					else
						throw new Exception("Conversion of fiber model was impossible.");

					sensor.Phenomenon = this.inputBuffer.GetPhenomenon();
					sensor.Unit = this.inputBuffer.GetUnit();
					sensor.LowPassFilter = this.inputBuffer.GetFloat();
					sensor.MinCalibrationRange = this.inputBuffer.GetFloat();
					sensor.MaxCalibrationRange = this.inputBuffer.GetFloat();
					sensor.AlgorithmType = this.inputBuffer.GetAlgorithmType();

					int numCoefficient;
					// The algorithm type selects the tail layout. FullSpectrum, WSQ and
					// SpectrumRawPeak carry a coefficient list with center, polarity and window
					// origin. Temperature carries a single 32-bit word, and Unknown carries
					// nothing.
					switch (sensor.AlgorithmType)
					{
						case AlgorithmType.FullSpectrum:
							numCoefficient = this.inputBuffer.GetByte();
							// FullSpectrum and SpectrumRawPeak accept a reply at least this long.
							// WSQ requires exactly 55 plus both string lengths plus the
							// coefficient count.
							if (messageIn.Length < (55 + sensor.SerialNumber.Length + sensor.Model.Length + numCoefficient))
								throw new MessageLengthException(LengthState.Different);
							sensor.Coefficients = new Coefficient[numCoefficient];
							for (int ctr = 0; ctr < sensor.Coefficients.Length; ctr++)
							{
								sensor.Coefficients[ctr] = new Coefficient(this.inputBuffer.GetFloat());
							}
							sensor.Center = this.inputBuffer.GetUShort();
							// A true byte means positive polarity and false means negative, the
							// same mapping WriteSensor uses when encoding.
							if (this.inputBuffer.GetBool())
								sensor.SignalPolarity = SignalPolarity.Positive;
							else
								sensor.SignalPolarity = SignalPolarity.Negative;
							sensor.WindowOrigin = this.inputBuffer.GetUShort();
							break;
						case AlgorithmType.WSQ:
							numCoefficient = this.inputBuffer.GetByte();
							if (messageIn.Length != (55 + sensor.SerialNumber.Length + sensor.Model.Length + numCoefficient))
								throw new MessageLengthException(LengthState.Different);							
							sensor.Coefficients = new Coefficient[numCoefficient];
							for (int ctr = 0; ctr < sensor.Coefficients.Length; ctr++)
							{
								sensor.Coefficients[ctr] = new Coefficient(this.inputBuffer.GetFloat());
							}
							sensor.Center = this.inputBuffer.GetUShort();
							if (this.inputBuffer.GetBool())
								sensor.SignalPolarity = SignalPolarity.Positive;
							else
								sensor.SignalPolarity = SignalPolarity.Negative;
							sensor.WindowOrigin = this.inputBuffer.GetUShort();
							break;
						case AlgorithmType.Temperature:
							sensor.Coefficients = new Coefficient[1];
							sensor.Coefficients[0] = new Coefficient(this.inputBuffer.GetUInt32());
							break;
						case AlgorithmType.SpectrumRawPeak:
							// SpectrumRawPeak data is read only when the reply exceeds 34 bytes. A
							// shorter reply leaves coefficients, center, window origin and flags
							// unset.
							if (messageIn.Length > 34)
							{
								numCoefficient = this.inputBuffer.GetByte();
								if (messageIn.Length < (55 + sensor.SerialNumber.Length + sensor.Model.Length + numCoefficient))
									throw new MessageLengthException(LengthState.Different);
								sensor.Coefficients = new Coefficient[numCoefficient];
                                for (int ctr = 0; ctr < sensor.Coefficients.Length; ctr++)
								{
									sensor.Coefficients[ctr] = new Coefficient(this.inputBuffer.GetFloat());
								}
								sensor.Center = this.inputBuffer.GetUShort();
								if (this.inputBuffer.GetBool())
									sensor.SignalPolarity = SignalPolarity.Positive;
								else
									sensor.SignalPolarity = SignalPolarity.Negative;
								sensor.WindowOrigin = this.inputBuffer.GetUShort();

								// The flag word packs four fields: bits 0–1 bias toward cavity,
								// bits 4–5 bias intensity, bit 6 peak polarity and bit 15 loading
								// type. Example: 0x8052 gives 2, 1, 1 and 1.
								int flags = this.inputBuffer.GetUShort();
								sensor.BiasTowardCavity = (BiasTowardCavity)((flags >> 0) & 0x3);
								sensor.BiasIntensity = (BiasIntensity)((flags >> 4) & 0x3);
								sensor.PolarityPeakTowardCavity = (PolarityPeakTowardCavity)((flags >> 6) & 0x1);
								sensor.LoadingType = (LoadingType)((flags >> 15) & 0x1);

							}
							break;
						case AlgorithmType.Unknown:
							break;
						default:
							throw new Exception("Invalid algorithm type.");
					}

					// Extended values follow the algorithm data as a count byte and that many
					// floats. Whether they are read depends on the sensor's UseExtendedValues, not
					// on the reply length.
					if (sensor.UseExtendedValues == true)	//Just for extended OperatingTemperatureChange
					{
						int numExtValue = this.inputBuffer.GetByte();
						double[] values = new double[numExtValue];
						for (int ctr = 0; ctr < numExtValue; ctr++)
						{
							values[ctr] = this.inputBuffer.GetFloat();
						}

						sensor.ExtendedValues = values;
					}
				}
				else
				{
					// Records without 2.x identity fields get a placeholder serial and model, the
					// current time, an empty connector and fiber, no filter and the widest float
					// calibration range.
					sensor.SerialNumber = "XXXXXXXXXX";
					sensor.Model = "TBD";
					sensor.ServicingDate = DateTime.Now;
					sensor.Connector = new Connector();
					sensor.Fiber = new Fiber();
					sensor.LowPassFilter = 0;
					sensor.MaxCalibrationRange = float.MaxValue;
					sensor.MinCalibrationRange = float.MinValue;
					// A 1.1 record is always FullSpectrum gauge pressure in psi. It must be
					// exactly 28 bytes plus the coefficient count, so 5 coefficients need 33.
					if (sensor.Version == new Version("1.1"))
					{
						sensor.AlgorithmType = AlgorithmType.FullSpectrum;
						sensor.Phenomenon = Phenomenon.GaugePressure;
						sensor.Unit = Unit.Psi;
						int numCoefficient = this.inputBuffer.GetByte();
						if (messageIn.Length != (28 + numCoefficient))
							throw new MessageLengthException(LengthState.Different);
						sensor.Coefficients = new Coefficient[numCoefficient];
						for (int ctr = 0; ctr < sensor.Coefficients.Length; ctr++)
						{
							sensor.Coefficients[ctr] = new Coefficient(this.inputBuffer.GetFloat());
						}
						sensor.Center = this.inputBuffer.GetUShort();
						if (this.inputBuffer.GetBool())
							sensor.SignalPolarity = SignalPolarity.Positive;
						else
							sensor.SignalPolarity = SignalPolarity.Negative;
						sensor.WindowOrigin = this.inputBuffer.GetUShort();
					}
					else if (sensor.Version == new Version("3.1"))
					{
						sensor.AlgorithmType = AlgorithmType.Temperature;
						// The word is divided by 1000000 to get a group that picks phenomenon and
						// unit; 2345678 gives group 2, Pressure in psi. In group 0, a quotient of
						// 8 by 100000 (words 800000 to 899999) means differential pressure, and
						// any other word means temperature. Groups above 9 fall back to
						// temperature.
						uint algorithmWord = this.inputBuffer.GetUInt32();
						uint algorithmWordType = algorithmWord / 1000000;

						switch (algorithmWordType)
						{
							case 0:
								if ((algorithmWord / 100000) == 8)
								{
									sensor.Phenomenon = Phenomenon.DifferentialPressure;
									sensor.Unit = Unit.Psi;
								}
								else
								{
									sensor.Phenomenon = Phenomenon.Temperature;
									sensor.Unit = Unit.Celsius;
								}
								break;
							case 1:
								sensor.Phenomenon = Phenomenon.Constraint;
								sensor.Unit = Unit.MicroStrain;
								break;
							case 2:
								sensor.Phenomenon = Phenomenon.Pressure;
								sensor.Unit = Unit.Psi;
								break;
							case 3:
								sensor.Phenomenon = Phenomenon.ChemicalConcentration;
                                sensor.Unit = Unit.Brix;
								break;
							case 4:
								sensor.Phenomenon = Phenomenon.GaugePressure;
								sensor.Unit = Unit.Psi;
								break;
							case 5:
								sensor.Phenomenon = Phenomenon.Constraint;
								sensor.Unit = Unit.MicroStrain;
								break;
							case 6:
								sensor.Phenomenon = Phenomenon.Pressure;
								sensor.Unit = Unit.Psi;
								break;
							case 7:
								sensor.Phenomenon = Phenomenon.ChemicalConcentration;
                                sensor.Unit = Unit.Brix;
								break;
							case 8:
								sensor.Phenomenon = Phenomenon.Release;
								sensor.Unit = Unit.Pourcent;
								break;
							case 9:
								sensor.Phenomenon = Phenomenon.GaugePressure;
								sensor.Unit = Unit.Psi;
								break;
							default:
								sensor.Phenomenon = Phenomenon.Temperature;
								sensor.Unit = Unit.Celsius;
								break;
						}
					}
				}

				// The sensor is stored only once every field for its version has been read.
				channel.Sensor = sensor;
			}
			catch (Exception ex)
			{
				// On any failure the channel ends with no sensor rather than a partly filled one.
				channel.Sensor = null;
				throw new CommandException(Command.ClientConfigGageFacGet, "channel number: " + channel.Number.ToString(), ex);
			}
		}

		public void SetClientConfigGageFactor(ChannelInformation channel)
		{
			try
			{
				// WriteSensor wraps its own failures as CommandException, which is caught first
				// and wrapped in a plain Exception. Other failures become a ClientConfigGageFacSet
				// CommandException. Nothing is sent for sensor versions other than 2.1 and 2.2.
				this.WriteSensor(Command.ClientConfigGageFacSet, channel.Number, channel.Sensor);
			}
			catch (CommandException ex)
			{
				throw new Exception("Error setting sensor information", ex);
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.ClientConfigGageFacSet, "Error setting sensor information, channel number: " + channel.Number.ToString(), ex);
			}
		}

		/// <summary>
		/// Retrieves sensor information.
		/// </summary>
		private Sensor ReadSensor(Command command, int channelNumber)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				Sensor sensor = new Sensor();

				parameters.Reset();
				parameters.AddValue((byte)channelNumber);
				byte[] messageIn = this.SendAndReceive(command, parameters);
				this.inputBuffer.SetBuffer(messageIn);
				this.CheckStatus();

				// The head is at least four bytes: status, channel, and the version's major and
				// minor. Only the 2.1 and 2.2 layouts are accepted.
				if (this.inputBuffer.Length < 4)
					throw new MessageLengthException(LengthState.TooShort);

				byte number = this.inputBuffer.GetByte();
				if (number != channelNumber)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");

				sensor.Version = new Version(this.inputBuffer.GetByte(), this.inputBuffer.GetByte());

				if (sensor.Version != new Version("2.1") && sensor.Version != new Version("2.2"))
					throw new Exception("Version structure is not supported.");

				if (messageIn.Length < 3)
					throw new MessageLengthException(LengthState.TooShort);

				sensor.SerialNumber = this.inputBuffer.GetString();
				if (messageIn.Length < 4 + sensor.SerialNumber.Length)
					throw new MessageLengthException(LengthState.TooShort);

				sensor.Model = this.inputBuffer.GetString();
				// Thirty fixed bytes plus both strings must be present before the date, reserved
				// byte, codes, phenomenon, unit, three floats and algorithm type are read. After
				// the version, the layout matches the 2.x branch of GetClientConfigGageFactor.
				if (messageIn.Length < 30 + sensor.SerialNumber.Length + sensor.Model.Length)
					throw new MessageLengthException(LengthState.TooShort);

				sensor.ServicingDate = this.inputBuffer.GetDateTime();
				this.inputBuffer.GetByte(); // Reserved

				ConnectorModelId connectorModel;
				if (this.code.Data.ConnectorModel.TryGetValue(this.inputBuffer.GetByte(), out connectorModel))
					sensor.Connector = (Connector) connectorModel;
				else
					throw new Exception("Conversion of connector model was impossible.");

				FiberModelId fiberModel;
				if (this.code.Data.FiberModel.TryGetValue(this.inputBuffer.GetByte(), out fiberModel))
					sensor.Fiber = (Fiber) fiberModel;
				else
					throw new Exception("Conversion of fiber model was impossible.");

				sensor.Phenomenon = this.inputBuffer.GetPhenomenon();
				sensor.Unit = this.inputBuffer.GetUnit();
				sensor.LowPassFilter = this.inputBuffer.GetFloat();
				sensor.MinCalibrationRange = this.inputBuffer.GetFloat();
				sensor.MaxCalibrationRange = this.inputBuffer.GetFloat();
				sensor.AlgorithmType = this.inputBuffer.GetAlgorithmType();

				int numCoefficient;
				switch (sensor.AlgorithmType)
				{
					// Here an Unknown algorithm fails the read, whereas GetClientConfigGageFactor
					// accepts it with no tail data.
					case AlgorithmType.Unknown:
						throw new Exception("Unsupported algorithm type (Unknown type).");
					case AlgorithmType.FullSpectrum:
						numCoefficient = this.inputBuffer.GetByte();
						// The bound is 52, three less than in GetClientConfigGageFactor, because
						// this reply has no connector flag, signal flag or reserved byte before
						// the version.
						if (messageIn.Length < (52 + sensor.SerialNumber.Length + sensor.Model.Length + numCoefficient))
							throw new MessageLengthException(LengthState.Different);
						{
							sensor.Coefficients = new Coefficient[numCoefficient];
							for (int ctr = 0; ctr < sensor.Coefficients.Length; ctr++)
							{
								sensor.Coefficients[ctr] = new Coefficient(this.inputBuffer.GetFloat());
							}
						}
						sensor.Center = this.inputBuffer.GetUShort();
						if (this.inputBuffer.GetBool())
							sensor.SignalPolarity = SignalPolarity.Positive;
						else
							sensor.SignalPolarity = SignalPolarity.Negative;

						sensor.WindowOrigin = this.inputBuffer.GetUShort();
						break;
					case AlgorithmType.WSQ:
						numCoefficient = this.inputBuffer.GetByte();
						if (messageIn.Length != (52 + sensor.SerialNumber.Length + sensor.Model.Length + numCoefficient))
							throw new MessageLengthException(LengthState.Different);
						
						sensor.Coefficients = new Coefficient[numCoefficient];
						for (int ctr = 0; ctr < sensor.Coefficients.Length; ctr++)
						{
							sensor.Coefficients[ctr] = new Coefficient(this.inputBuffer.GetFloat());
						}
						sensor.Center = this.inputBuffer.GetUShort();
						if (this.inputBuffer.GetBool())
							sensor.SignalPolarity = SignalPolarity.Positive;
						else
							sensor.SignalPolarity = SignalPolarity.Negative;
						sensor.WindowOrigin = this.inputBuffer.GetUShort();
						break;
					case AlgorithmType.Temperature:
						sensor.Coefficients = new Coefficient[1];
						sensor.Coefficients[0] = new Coefficient(this.inputBuffer.GetUInt32());
						break;
					// As in the gage factor read, the SpectrumRawPeak fields are present only in
					// replies longer than 34 bytes.
					case AlgorithmType.SpectrumRawPeak:
						if (messageIn.Length > 34)
						{
							numCoefficient = this.inputBuffer.GetByte();
							if (messageIn.Length < (52 + sensor.SerialNumber.Length + sensor.Model.Length + numCoefficient))
								throw new MessageLengthException(LengthState.Different);
							{
								sensor.Coefficients = new Coefficient[numCoefficient];
								for (int ctr = 0; ctr < sensor.Coefficients.Length; ctr++)
								{
									sensor.Coefficients[ctr] = new Coefficient(this.inputBuffer.GetFloat());
								}
							}
							sensor.Center = this.inputBuffer.GetUShort();
							if (this.inputBuffer.GetBool())
								sensor.SignalPolarity = SignalPolarity.Positive;
							else
								sensor.SignalPolarity = SignalPolarity.Negative;

							sensor.WindowOrigin = this.inputBuffer.GetUShort();
							int flags = this.inputBuffer.GetUShort();
							sensor.BiasTowardCavity = (BiasTowardCavity)((flags >> 0) & 0x3);
							sensor.BiasIntensity = (BiasIntensity)((flags >> 4) & 0x3);
							sensor.PolarityPeakTowardCavity = (PolarityPeakTowardCavity)((flags >> 6) & 0x1);
							sensor.LoadingType = (LoadingType)((flags >> 15) & 0x1);

						}
						break;
					default:
						throw new Exception("Invalid algorithm type.");
				}

				// When the sensor uses extended values, a count byte and that many floats follow
				// the algorithm data; the reply length does not decide it.
				if (sensor.UseExtendedValues == true)
				{
					int numExtValue = this.inputBuffer.GetByte();
					double[] values = new double[numExtValue];
					for (int ctr = 0; ctr < numExtValue; ctr++)
					{
						values[ctr] = this.inputBuffer.GetFloat();
					}

					sensor.ExtendedValues = values;
				}

				return sensor;

			}
			catch (Exception ex)
			{
				throw new CommandException(command, "channel number: " + channelNumber.ToString(), ex);
			}
		}

		/// <summary>
		/// Programs a sensor OTP memory.
		/// </summary>
		private void WriteSensor(Command command, int channelNumber, Sensor sensor)
		{
			try
			{
				// Versions other than 2.1 and 2.2 return at once without sending anything, so
				// callers see a success with no write.
				if (sensor.Version != new Version("2.1") &&
					sensor.Version != new Version("2.2"))
					return;

				OutputBuffer parameters = new OutputBuffer();

				parameters.Reset();
				// The record uses the 2.x layout that ReadSensor parses, starting with the channel
				// and the version's major and minor bytes.
				parameters.AddValue((byte)channelNumber);
				parameters.AddValue((byte)sensor.Version.Major);
				parameters.AddValue((byte)sensor.Version.Minor);

				// Serial number and model are limited to 10 characters each and sent as given,
				// without padding.
				if (sensor.SerialNumber.Length > Define.MaxSensorSerialNumberLength)
					throw new Exception("Sensor serial number length is upper than " + Define.MaxSensorSerialNumberLength.ToString() + " characters.");
				parameters.AddValue(sensor.SerialNumber);

				if (sensor.Model.Length > Define.MaxSensorModelLength)
					throw new Exception("Sensor model length is upper than " + Define.MaxSensorModelLength.ToString() + " characters.");
				parameters.AddValue(sensor.Model);

				parameters.AddValue(sensor.ServicingDate);
				// This zero fills the reserved byte that the readers skip after the servicing
				// date.
				parameters.AddValue((byte)0);

				ConnectorModelId connectorModel = new ConnectorModelId(sensor.Connector);
				// Connector and fiber are turned back into wire codes by reverse lookup of the
				// first matching key in the converter tables.
				parameters.AddValue((byte)code.Data.ConnectorModel.FindFirstKey(connectorModel));

				FiberModelId fiberModel = new FiberModelId(sensor.Fiber);
				parameters.AddValue((byte)code.Data.FiberModel.FindFirstKey(fiberModel));

				parameters.AddValue(sensor.Phenomenon);
				parameters.AddValue(sensor.Unit);
				parameters.AddValue((float)sensor.LowPassFilter);
				parameters.AddValue((float)sensor.MinCalibrationRange);
				parameters.AddValue((float)sensor.MaxCalibrationRange);
				parameters.AddValue(sensor.AlgorithmType);

				switch (sensor.AlgorithmType)
				{
					case AlgorithmType.Unknown:
						throw new Exception("Invalid Algorithm type.");
					case AlgorithmType.FullSpectrum:
						parameters.AddValue((byte)sensor.Coefficients.Length);
						for (int ctr = 0; ctr < sensor.Coefficients.Length; ctr++)
						{
							parameters.AddValue((float)sensor.Coefficients[ctr].Value);
						}
						parameters.AddValue((ushort)sensor.Center);
						// Any polarity other than Negative is written as true, so a polarity
						// outside the two named values is stored as positive.
						switch (sensor.SignalPolarity)
						{
							case SignalPolarity.Negative:
								parameters.AddValue(false);
								break;
							case SignalPolarity.Positive:
								parameters.AddValue(true);
								break;
							default:
								parameters.AddValue(true);
								break;
						}
						parameters.AddValue(sensor.WindowOrigin);
						break;
					case AlgorithmType.WSQ:
						parameters.AddValue((byte)sensor.Coefficients.Length);
						for (int ctr = 0; ctr < sensor.Coefficients.Length; ctr++)
						{
							parameters.AddValue((float)sensor.Coefficients[ctr].Value);
						}
						parameters.AddValue((ushort)sensor.Center);
						switch (sensor.SignalPolarity)
						{
							case SignalPolarity.Negative:
								parameters.AddValue(false);
								break;
							case SignalPolarity.Positive:
								parameters.AddValue(true);
								break;
							default:
								parameters.AddValue(true);
								break;
						}
						parameters.AddValue(sensor.WindowOrigin);
						break;
					case AlgorithmType.Temperature:
						// The single Temperature coefficient is written as an unsigned 32-bit
						// word, the same form the readers load it from.
						parameters.AddValue((uint)sensor.Coefficients[0].Value);
						break;
					case AlgorithmType.SpectrumRawPeak:
						parameters.AddValue((byte)sensor.Coefficients.Length);
						for (int ctr = 0; ctr < sensor.Coefficients.Length; ctr++)
						{
							parameters.AddValue((float)sensor.Coefficients[ctr].Value);
						}
						parameters.AddValue((ushort)sensor.Center);
						switch (sensor.SignalPolarity)
						{
							case SignalPolarity.Negative:
								parameters.AddValue(false);
								break;
							case SignalPolarity.Positive:
								parameters.AddValue(true);
								break;
							default:
								parameters.AddValue(true);
								break;
						}
						parameters.AddValue(sensor.WindowOrigin);

						// The flags are packed exactly as the readers unpack them. Example: 2, 1,
						// 1, 1 give 2 + 16 + 64 + 32768 = 32850, which is 0x8052.
						int flags = 0;
						flags = (int)sensor.BiasTowardCavity;
						flags += (int)sensor.BiasIntensity << 4;
						flags += (int)sensor.PolarityPeakTowardCavity << 6;
						flags += (int)sensor.LoadingType << 15;
						parameters.AddValue((ushort)flags);
						break;
					default:
						throw new Exception("Invalid Algorithm type.");
				}

				// The count goes out as one byte and is followed by every extended value as a
				// float.
				if (sensor.UseExtendedValues == true)	//Just for the Extended OperatingTemperatureChange
				{
					parameters.AddValue((byte)sensor.ExtendedValues.Length);
					for (int ctr = 0; ctr < sensor.ExtendedValues.Length; ctr++)
					{
						parameters.AddValue((float)sensor.ExtendedValues[ctr]);
					}
				}
				byte[] messageIn = SendAndReceive(command, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// The reply must be exactly the status and the echoed channel.
				if (inputBuffer.Length != 2)
					throw new MessageLengthException(LengthState.Different);

				byte number = inputBuffer.GetByte();
				if (number != channelNumber)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");
			}
			catch (Exception ex)
			{
				throw new CommandException(command, "channel number: " + channelNumber.ToString(), ex);
			}
		}

		/// <summary>
		/// Gets converted channel value at target unit.
		/// </summary>
		/// <param name="channel">Channel number.</param>
		/// <param name="unitType">Unit type of target measurement.</param>
		/// <exception cref="CommandException"></exception>
		public CurrentValue GetCurrentValue(int channel, UnitType unitType)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channel);
				parameters.AddValue((byte)unitType);

				byte[] messageIn = SendAndReceive(Command.AcqMonitoringGet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// Twelve bytes are expected: status, channel, phenomenon, unit, and float value
				// and offset.
				if (inputBuffer.Length != 12)
					throw new MessageLengthException(LengthState.Different);

				CurrentValue value = new CurrentValue();

				// Retrieves current value
				byte number = inputBuffer.GetByte();
				if (number != channel)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");
				value.Phenomenon = inputBuffer.GetPhenomenon();
				value.Unit = inputBuffer.GetUnit();
				value.Value = inputBuffer.GetFloat();
				value.Offset = inputBuffer.GetFloat();
                // A null Exception marks the value as read successfully.
                value.Exception = null;

				return value;
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.AcqMonitoringGet, ex);
			}
		}

		/// <summary>
		/// Adjusts offset value of the measurement on Normal mode and Service mode.
		/// </summary>
		/// <param name="channelNumber">The number of the channel that will have the offset changed.</param>
		/// <param name="offset">Measurement offset value.</param>
		public void SetOffset(int channelNumber, double offset)
		{
			OutputBuffer parameters = new OutputBuffer();

			try
			{
				parameters.Reset();
				// This short form sends the channel and the high-level offset as a float. The
				// four-argument overload also falls back to it.
				parameters.AddValue((byte)channelNumber);
				parameters.AddValue((float)offset);

				byte[] messageIn = SendAndReceive(Command.ClientConfigOffsetSet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length != 2)
					throw new MessageLengthException(LengthState.Different);

				byte number = inputBuffer.GetByte();
				if (number != channelNumber)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.ClientConfigOffsetSet, ex);
			}
		}

		/// <summary>
		/// Adjusts offset value of the measurement on Normal mode and Service mode.
		/// </summary>
		/// <param name="channelNumber">The number of the channel that will have the offset changed.</param>
		/// <param name="offset">Measurement offset value (at high level).</param>
		/// <param name="lowLevelOffsetUnitType">Low level offset unit type (signal or client unit).</param>
		/// <param name="lowLevelOffset">Measurement offset value (at low level).</param>
		public void SetOffset(int channelNumber, double offset, UnitType lowLevelOffsetUnitType, double lowLevelOffset)
		{
			OutputBuffer parameters = new OutputBuffer();

			try
			{
				// Only Pixel, Nanometer and CompensatedNanometer add the low-level offset. Any
				// other unit type uses the short form, and lowLevelOffset is not sent.
				switch (lowLevelOffsetUnitType)
				{
					case UnitType.Pixel:
					case UnitType.Nanometer:
					case UnitType.CompensatedNanometer:
						break;
					default:
						this.SetOffset(channelNumber, offset);
						return;
				}

				parameters.Reset();
				parameters.AddValue((byte)channelNumber);
				parameters.AddValue((float)offset);
				// The long form appends the unit type byte and the low-level float after the same
				// channel and offset, under the same command code.
				parameters.AddValue((byte)lowLevelOffsetUnitType);
				parameters.AddValue((float)lowLevelOffset);

				byte[] messageIn = this.SendAndReceive(Command.ClientConfigOffsetSet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length != 2)
					throw new MessageLengthException(LengthState.Different);

				byte number = inputBuffer.GetByte();
				if (number != channelNumber)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.ClientConfigOffsetSet, ex);
			}
		}

		/// <summary>
		/// A set of the values of the physical unit and phenomenon for gage factor read from the sensor.
		/// </summary>
		public void SetUnit(int channelNumber, Phenomenon phenomenon, Unit unit)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channelNumber);
				parameters.AddValue(phenomenon);
				parameters.AddValue(unit);
				byte[] messageIn = SendAndReceive(Command.ClientConfigPhysicalUnitSet, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();
				if (inputBuffer.Length != 2)
					throw new MessageLengthException(LengthState.Different);

				byte number = inputBuffer.GetByte();
				if (number != channelNumber)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.ClientConfigPhysicalUnitSet, ex);
			}
		}

		/// <summary>
		/// Consists in performing a diagnostic of a single channel.
		/// 
		/// Clears alert bits corresponding to this channel status from the diagnostic word.
		/// Executes signal analysis.
		/// If no problem with the optical path is detected, sets the polarity of the optical path signal.
		/// For each of the channels, sets the lamp control default setting for PWM value and the lamp status.
		/// 
		/// The acquisition system must be stopped.
		/// </summary>
		/// <param name="channelNumber">Channel number.</param>
		public void StartChannelDiagnostic(int channelNumber)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channelNumber);
				byte[] messageIn = SendAndReceive(Command.StartSensorDiag, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();
				if (inputBuffer.Length != 2)
					throw new MessageLengthException(LengthState.Different);

				byte number = inputBuffer.GetByte();
				if (number != channelNumber)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.StartSensorDiag, ex);
			}
		}

		/// <summary>
		/// Sets WLI (white light interferometry channel) Lamp State.
		/// </summary>
		/// <param name="channel">Channel number.</param>
		public void SetLamp(int channel, WLILampState state)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();

				parameters.Reset();
				parameters.AddValue((byte)channel);
				parameters.AddValue((byte)state.Mode);
				parameters.AddValue((float)state.Pwm);
				parameters.AddValue(state.Economy);
				// A missing gain is sent as 48, so the request always carries a two-byte gain
				// field.
				if (state.Gain.HasValue)
					parameters.AddValue(state.Gain.Value);
				else
					parameters.AddValue((ushort)48);

				byte[] messageIn = SendAndReceive(Command.SetLampState, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length != 2)
					throw new MessageLengthException(LengthState.Different);

				byte number = inputBuffer.GetByte();
				if (number != channel)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.SetLampState, ex);
			}
		}

		/// <summary>
		/// Gets WLI (White light interferometry channel) Lamp State.
		/// </summary>
		/// <param name="channel">Channel number.</param>
		public WLILampState GetLamp(int channel)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channel);
				byte[] messageIn = SendAndReceive(Command.GetLampState, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// Eight bytes cover status, channel, mode, float PWM and the economy flag. A reply
				// of 10 or more bytes also carries a two-byte gain; otherwise Gain is null, and
				// SetLamp would then send 48.
				if (inputBuffer.Length < 8)
					throw new MessageLengthException(LengthState.Different);

				byte number = inputBuffer.GetByte();
				if (number != channel)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");

				WLILampState lampState = new WLILampState();
				lampState.Mode = (LampMode)inputBuffer.GetByte();
				lampState.Pwm = inputBuffer.GetFloat();
				lampState.Economy = inputBuffer.GetBool();

				if (inputBuffer.Length >= 10)
					lampState.Gain = inputBuffer.GetUShort();
				else
					lampState.Gain = null;

				return lampState;
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.GetLampState, ex);
			}
		}
		
		/// <summary>
		/// Gets Baseline configuration informations.
		/// </summary>
		/// <returns>Returns 1 dimension array: 0=thresholdValue (Integrity), 1=numberOfBlanks, 2=numberOfSamples, 3=useLightLevelCompensation.</returns>
		public int[] GetBaselineConfig(int channelNumber)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channelNumber);
				byte[] messageIn = SendAndReceive(Command.GetBaselineConfig, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length < 4)
					throw new MessageLengthException(LengthState.TooShort);

				byte number = inputBuffer.GetByte();
				if (channelNumber != number)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");

				int numberOfValues = inputBuffer.GetUShort();
				// Four fixed bytes plus two per value, so 4 values need at least 12 bytes. Here
				// extra bytes are tolerated, unlike the exact check of the raw signal read.
				if (messageIn.Length < 4 + (2 * numberOfValues))
					throw new MessageLengthException(LengthState.TooShort);

				ushort[] arrayShortValue = inputBuffer.GetUShortArray(numberOfValues);
				int[] arrayInt = new int[arrayShortValue.Length];

				for (int i = 0; i < arrayShortValue.Length; i++)
				{
					arrayInt[i] = arrayShortValue[i];
				}

				return arrayInt;
			}

			catch (Exception ex)
			{
				throw new CommandException(Command.GetBaselineConfig, ex);
			}
		}

		/// <summary>
		/// Sets a buffer by raw data.
		/// </summary>
		/// <remarks>
		/// The acquisition must use the same clock as the Intra process to be able to record all peaks.
		/// If you want to record peaks in Normal Mode, the InfoAcqUseSameClockAsIntraProc parameter must be true.
		/// </remarks>
		/// <param name="channelNumber">Channel number.</param>
		public void StartRawSignalAcquisition(int channelNumber)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channelNumber);
				byte[] messageIn = SendAndReceive(Command.StartRawSignalAcquisition, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();
				if (inputBuffer.Length != 2)
					throw new MessageLengthException(LengthState.Different);

				byte number = inputBuffer.GetByte();
				if (number != channelNumber)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.StartRawSignalAcquisition, ex);
			}
		}

		/// <summary>
		/// Gets raw signal value from buffer at service mode.
		/// </summary>
		/// <param name="channelNumber">Channel number.</param>
		/// <remarks>
		/// Gets up to 1500 datas.
		/// </remarks>
		public int[] GetRawSignalAcquisition(int channelNumber)
		{
			try
			{
				byte[] messageIn = SendAndReceive(Command.GetRawSignalAcquisition);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length < 4)
					throw new MessageLengthException(LengthState.TooShort);

				byte number = inputBuffer.GetByte();
				if (channelNumber != number)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");

				int numberOfValues = inputBuffer.GetUShort();
				// Four fixed bytes (status, channel, count) plus two per unsigned sample. Any
				// other size fails.
				if (messageIn.Length != 4 + (2 * numberOfValues))
					throw new MessageLengthException(LengthState.Different);

				ushort[] arrayShortValue = inputBuffer.GetUShortArray(numberOfValues);
				int[] arrayInt = new int[arrayShortValue.Length];

				for (int i = 0; i < arrayShortValue.Length; i++)
				{
					arrayInt[i] = arrayShortValue[i];
				}

				return arrayInt;
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.GetRawSignalAcquisition, ex);
			}
		}

		/// <summary>
		/// Sets a buffer by a squared signal.
		/// </summary>
		/// <remarks>
		/// The acquisition must use the same clock as the Intra process to be able to record all peaks.
		/// If you want to record peaks in Normal Mode, the InfoAcqUseSameClockAsIntraProc parameter must be true.
		/// </remarks>
		/// <param name="channelNumber">Channel number.</param>
		public void StartFilteredSignalAcquisition(int channelNumber)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channelNumber);
				byte[] messageIn = SendAndReceive(Command.StartFilteredSignalAcquisition, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length != 2)
					throw new MessageLengthException(LengthState.Different);

				byte number = inputBuffer.GetByte();
				if (number != channelNumber)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.StartFilteredSignalAcquisition, ex);
			}
		}

		/// <summary>
		/// Gets filtered signal value from buffer at service mode.
		/// </summary>
		/// <param name="channelNumber">Channel number.</param>
		/// <remarks>
		/// Gets up to 1500 datas.
		/// </remarks>
		public int[] GetFilteredSignalAcquisition(int channelNumber)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channelNumber);
				byte[] messageIn = SendAndReceive(Command.GetFilteredSignalAcquisition, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length < 4)
					throw new MessageLengthException(LengthState.TooShort);

				byte number = inputBuffer.GetByte();
				if (channelNumber != number)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");

				// Count and samples are signed 16-bit here, so negative filtered values keep their
				// sign when widened to int.
				short numberOfValues = inputBuffer.GetShort();
				if (messageIn.Length != 4 + (2 * numberOfValues))
					throw new MessageLengthException(LengthState.Different);

				short[] arrayShortValue = inputBuffer.GetShortArray(numberOfValues);
				int[] arrayInt = new int[arrayShortValue.Length];

				for (int i = 0; i < arrayShortValue.Length; i++)
				{
					arrayInt[i] = arrayShortValue[i];
				}

				return arrayInt;
			}

			catch (Exception ex)
			{
				throw new CommandException(Command.GetFilteredSignalAcquisition, ex);
			}
		}


		/// <summary>
		/// Sets a buffer by a squared signal.
		/// </summary>
		/// <remarks>
		/// The acquisition must use the same clock as the Intra process to be able to record all peaks.
		/// If you want to record peaks in Normal Mode, the InfoAcqUseSameClockAsIntraProc parameter must be true.
		/// </remarks>
		/// <param name="channelNumber">Channel number.</param>
		public void StartRawAndFilteredAcquisition(int channelNumber)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channelNumber);
				byte[] messageIn = SendAndReceive(Command.StartRawAndFilteredSignalAcquisition, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length != 2)
					throw new MessageLengthException(LengthState.Different);

				byte number = inputBuffer.GetByte();
				if (number != channelNumber)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.StartRawAndFilteredSignalAcquisition, ex);
			}
		}

		/// <summary>
		/// Gets raw signal value from buffer at service mode.
		/// </summary>
		/// <param name="channelNumber">Channel number.</param>
		/// <remarks>
		/// Gets up to 750 datas.
		/// </remarks>
		public WLISignal GetRawAndFilteredAcquisition(int channelNumber)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channelNumber);
				byte[] messageIn = SendAndReceive(Command.GetRawAndFilteredSignalAcquisition, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// Twelve fixed bytes: status, channel, raw count, pre-filter count, phenomenon,
				// unit and float value. With 100 raw and 50 pre-filter samples the reply must be
				// 12 + 200 + 100 = 312 bytes.
				if (inputBuffer.Length < 12)
					throw new MessageLengthException(LengthState.TooShort);

				byte number = inputBuffer.GetByte();
				if (channelNumber != number)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");

				WLISignal signal = new WLISignal();

				int numberOfRawValues = inputBuffer.GetUShort();
				if (messageIn.Length < 12 + (2 * numberOfRawValues))
					throw new MessageLengthException(LengthState.TooShort);

				ushort[] arrayRawShortValue = inputBuffer.GetUShortArray(numberOfRawValues);

				short numberOfPreFilterValues = inputBuffer.GetShort();
				if (messageIn.Length != (12 + (2 * numberOfRawValues) + (2 * numberOfPreFilterValues)))
					throw new MessageLengthException(LengthState.TooShort);

				short[] arrayPreFilterShortValue = inputBuffer.GetShortArray(numberOfPreFilterValues);

				signal.Raw = new int[arrayRawShortValue.Length];
				for (int i = 0; i < arrayRawShortValue.Length; i++)
				{
					signal.Raw[i] = arrayRawShortValue[i];
				}


				signal.PreFilter = new int[arrayPreFilterShortValue.Length];
				for (int i = 0; i < arrayPreFilterShortValue.Length; i++)
				{
					signal.PreFilter[i] = arrayPreFilterShortValue[i];
				}

				signal.CurrentValue = new CurrentValue();
				signal.CurrentValue.Phenomenon = inputBuffer.GetPhenomenon();
				signal.CurrentValue.Unit = inputBuffer.GetUnit();
				signal.CurrentValue.Value = inputBuffer.GetFloat();
				// This reply carries no offset, so the offset is set to 0.
				signal.CurrentValue.Offset = 0;

				return signal;
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.GetRawAndFilteredSignalAcquisition, ex);
			}
		}

		/// <summary>
		/// Starts the acquisition on the physical module at specified unit.
		/// </summary>
		/// <param name="channel">Channel information.</param>
		/// <param name="unitType">Unit type of the acquisition.</param>
		/// <exception cref="CommandException"></exception>
		/// <remarks>
		/// Note that this command is only available in 'normal' mode. The command must be sent
		/// at a specified interval depending on the desired rate.
		/// </remarks>
		public void StartAcquisition(ChannelInformation channel, UnitType unitType)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channel.Number);
				parameters.AddValue((byte)unitType);
				// The divisor is maxRate / channel.Rate rounded away from zero, so 1000 / 300
				// gives 3. A zero 32-bit field follows it.
				parameters.AddValue((ushort)Math.Round(maxRate / channel.Rate, 0, MidpointRounding.AwayFromZero));
				parameters.AddValue(0u);
				byte[] messageIn = SendAndReceive(Command.AcqStart, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// Eight bytes are expected: status, channel, phenomenon, unit and float offset.
				// The last three are copied back onto the channel.
				if (inputBuffer.Length != 8)
					throw new MessageLengthException(LengthState.Different);

				byte number = inputBuffer.GetByte();
				if (number != channel.Number)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");

				channel.Phenomenon = inputBuffer.GetPhenomenon();
				channel.Unit = inputBuffer.GetUnit();
				channel.Offset = inputBuffer.GetFloat();
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.AcqStart, ex);
			}
		}


		/// <summary>
		/// Starts the acquisition on the physical module on the photonic primary unit.
		/// </summary>
		/// <param name="channel">Channel information.</param>
		/// <exception cref="CommandException"></exception>
		/// <remarks>
		/// Note that this command is only available in 'normal' mode. The command must be sent
		/// at a specified interval depending on the desired rate.
		/// </remarks>
		public void StartAcquisition(ChannelInformation channel)
		{
			UnitType unitType;
			// The channel's current unit picks the acquisition unit type. MicroStrain maps to
			// Pixel, Picometer to Nanometer, Nanometer to CompensatedNanometer, and anything else
			// to the user physical unit.
			switch (channel.Unit)
			{
				case Unit.MicroStrain:
					unitType = UnitType.Pixel;
					break;
				case Unit.Picometer:
					unitType = UnitType.Nanometer;
					break;
				case Unit.Nanometer:
					unitType = UnitType.CompensatedNanometer;
					break;
				default:
					unitType = UnitType.PhysicalUnitUser;
					break;
			}
			this.StartAcquisition(channel, unitType);
		}


		/// <summary>
		/// Stops the acquisition on the physical module.
		/// </summary>
		/// <param name="channel">Channel information.</param>
		/// <exception cref="CommandException"></exception>
		public void StopAcquisition(ChannelInformation channel)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channel.Number);
				byte[] messageIn = SendAndReceive(Command.AcqStop, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length != 2)
					throw new MessageLengthException(LengthState.Different);

				byte number = inputBuffer.GetByte();
				if (number != channel.Number)
					throw new Exception("Channel number received - " + number.ToString() + " - was corrupted.");
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.AcqStop, ex);
			}
		}

		/// <summary>
		/// Gets the list of samples since the last acquisition data got.
		/// </summary>
		/// <param name="channelNumber">Channel number.</param>
		/// <exception cref="CommandException"></exception>
		/// <remarks>
		/// Note that this command is only available in 'normal' mode.
		/// </remarks>
		public AcquisitionRetreivedData GetAcquisitionData(int channelNumber)
		{
			AcquisitionRetreivedData acquisitionRetreivedData;
			byte[] messageIn = null;

			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue((byte)channelNumber);
				messageIn = SendAndReceive(Command.AcqData, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// Six fixed bytes: status, channel and a 32-bit timestamp. Float samples follow.
				if (inputBuffer.Length < 6)
					throw new MessageLengthException(LengthState.TooShort);

				acquisitionRetreivedData = new AcquisitionRetreivedData(inputBuffer.GetByte());
				acquisitionRetreivedData.TimeStamp = inputBuffer.GetUInt32();

				// Index is already past the header, so this is the size of the sample area. Length
				// 18 leaves 12 bytes, or 3 samples, while Length 19 would leave a remainder and
				// fail.
				int remainder = (inputBuffer.Length - inputBuffer.Index) % 4;

				if (remainder != 0)
					throw new MessageLengthException(LengthState.Different);

				acquisitionRetreivedData.Data = new List<double>((inputBuffer.Length - inputBuffer.Index) / 4);
				while (inputBuffer.Length - inputBuffer.Index >= 4)
					acquisitionRetreivedData.Data.Add(inputBuffer.GetFloat());

				if (inputBuffer.Length - inputBuffer.Index != 0)
					throw new MessageLengthException(LengthState.Different);

				return acquisitionRetreivedData;
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.AcqData, ex);
			}
		}

		/// <summary>
		/// Result of one acquisition data read: the echoed channel, the module timestamp and the
		/// samples in arrival order. ToString reads Data.Count, so it expects Data to be set, as
		/// GetAcquisitionData does.
		/// </summary>
		public class AcquisitionRetreivedData
		{
			private int channelNumber;
			private uint timeStamp;
			private List<double> data;

			public AcquisitionRetreivedData(int channelNumber)
			{
				this.channelNumber = channelNumber;
			}

			public int ChannelNumber
			{
				get { return this.channelNumber; }
			}

			public uint TimeStamp
			{
				get { return timeStamp; }
				set { timeStamp = value; }
			}

			public List<double> Data
			{
				get { return data; }
				set { data = value; }
			}

			public override string ToString()
			{
				return "Channel:" + ChannelNumber.ToString() + ", TimeStamp:" + this.TimeStamp.ToString() + ", DataCount:" + Data.Count.ToString();
			}
		}

		/// <summary>
		/// Verifies in first bytes of buffer the status of system.
		/// </summary>
		/// <exception cref="MessageLengthException"></exception>
		protected virtual void CheckStatus()
		{
			// Reads the status from the buffer's current position, which is the first byte right
			// after SetBuffer. It must therefore run before any field is read, and on Ok it leaves
			// the position on the first data byte.
			if (inputBuffer.Length < 1)
				throw new MessageLengthException(LengthState.TooShort);

			// Checks if there is no warning.
			ModuleStatus status = (ModuleStatus)inputBuffer.GetByte();
			// Any status other than Ok comes with a string describing the error, which is raised
			// as the exception message.
			if (status != ModuleStatus.Ok)
			{
				// A status other than Ok must come with a string, which becomes the exception
				// message along with the numeric status.
				if(inputBuffer.Length < 2)
					throw new MessageLengthException(LengthState.TooShort);
				string log = inputBuffer.GetString();
				throw new MessageCommandStatusException((int)status, log);
			}
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private ModuleStatus status;

		public ModuleStatus Status
		{
			get { return status; }
		}

		/// <summary>
		/// Puts module in bios mode.
		/// </summary>
		/// <exception cref="CommandException">The exception that is thrown when the command fails.</exception>
		public virtual void GotoBios()
		{
			try
			{
				byte[] messageIn = SendAndReceive(Command.GotoBios);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// Data received
				// - Status
				if (inputBuffer.Length != 1)
					throw new MessageLengthException(LengthState.Different);

				// After the request, the module is polled with BiosInfo every 50 ms until it
				// answers, for up to 30 seconds.
				BiosInformation biosInformation = null;

				Stopwatch timeStart = new Stopwatch();
				timeStart.Start();

				Thread.Sleep(50);
				do
				{
					try
					{
						biosInformation = this.BiosInfo();
					}
					catch (CommandException ex)
					{
						// A status error inside the CommandException means the module answered but
						// refused BiosInfo, so the bios request is sent again. If that resend
						// fails, the loop ends and GotoBios fails.
						if (ex.InnerException is MessageCommandStatusException)
						{
							messageIn = SendAndReceive(Command.GotoBios);
							inputBuffer.SetBuffer(messageIn);
							CheckStatus();

							// Data received
							// - Status
							if (inputBuffer.Length != 1)
								throw new MessageLengthException(LengthState.Different);
						}
						Thread.Sleep(50);
					}
					catch (Exception)
					{
						// Other failures, such as no answer at all, only wait before the next
						// poll.
						Thread.Sleep(50);
					}
					if (timeStart.ElapsedMilliseconds > 30000)
						throw new Exception("Timeout while going in bios mode.");
				}
				while (biosInformation == null);
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.GotoBios, ex);
			}
		}

		/// <summary>
		/// Retrieves bios informations.
		/// </summary>
		/// <returns>Structure of bios information.</returns>
		public virtual BiosInformation BiosInfo()
		{
			try
			{
				byte[] messageIn = SendAndReceive(Command.BiosInfo);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// Seven bytes are expected: status, the two-byte document number and the version.
				if (inputBuffer.Length != 7)
					throw new MessageLengthException(LengthState.Different);

				BiosInformation result = new BiosInformation();
				result.DocumentNumber = inputBuffer.GetUShort();
				result.Version = inputBuffer.GetVersion();

				return result;
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.BiosInfo, ex);
			}
		}

		/// <summary>
		/// Restarts in bios mode.
		/// </summary>
		public virtual void BiosReboot()
		{
			try
			{
				byte[] messageIn = SendAndReceive(Command.BiosReboot);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				ModuleInformation generalInformation = new ModuleInformation();

				Stopwatch timeStart = new Stopwatch();
				timeStart.Start();

				// Waits 600 ms, then probes GetFirmwareInfo, sleeping 100 ms after each failure.
				// It stops when FirmwareNumber is non-zero or after 30 seconds.
				Thread.Sleep(600);
				do
				{
					try
					{
						this.GetFirmwareInfo(generalInformation);
					}
					catch (Exception)
					{
						Thread.Sleep(100);
					}
					if (timeStart.ElapsedMilliseconds > 30000)
						throw new Exception("Timeout while rebooting bios.");
				}
				while (generalInformation.FirmwareNumber == 0);
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.BiosReboot, ex);
			}
		}

		/// <summary>
		/// Erases a specified section in flash.
		/// </summary>
		/// <param name="section">Flash section to erase.</param>
		public virtual void BiosErase(BiosSection section)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				// The section goes out as one byte, and only the status of the answer is checked.
				parameters.AddValue((byte)section);
				byte[] messageIn = SendAndReceive(Command.BiosErase, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.BiosErase, ex);
			}
		}

		/// <summary>
		/// Reads memory from embedded.
		/// </summary>
		/// <param name="address">Starts address of reading.</param>
		/// <param name="size">Size of the reading.</param>
		/// <returns>Structure of memory information.</returns>
		public MemoryInformation BiosRead(uint address, int size)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue(address);
				// The size goes out as a signed 16-bit value, and the reply must echo the start
				// address.
				parameters.AddValue((short)size);
				byte[] messageIn = SendAndReceive(Command.BiosRead, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length < 7)
					throw new MessageLengthException(LengthState.TooShort);

				uint resultAddress = inputBuffer.GetUInt32();
				if (address != resultAddress)
					throw new Exception("Address received - " + resultAddress.ToString() + " - was corrupted.");


				MemoryInformation result = new MemoryInformation();
				result.Address = resultAddress;
				int numberOfValues = inputBuffer.GetUShort();
				// Seven fixed bytes (status, address, count) plus two per word, so 8 words need at
				// least 23 bytes.
				if(messageIn.Length < 7 + (2*numberOfValues))
					throw new MessageLengthException(LengthState.TooShort);
				result.Data = inputBuffer.GetUShortArray(numberOfValues);

				return result;
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.BiosRead, ex);
			}
		}

		/// <summary>
		/// Writes a memory information in memory embedded.
		/// </summary>
		/// <param name="info">Memory information structure.</param>
		public virtual void BiosWrite(MemoryInformation info)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue(info.Address);
				// A 16-bit word count precedes the words. It is the array length cast to ushort,
				// followed by every word in order.
				parameters.AddValue((ushort)info.Data.Length);
				foreach (ushort value in info.Data)
				{
					parameters.AddValue(value);
				}
				byte[] messageIn = SendAndReceive(Command.BiosWrite, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.BiosWrite, ex);
			}
		}

		/// <summary>
		/// Retrieves information of Flashing process.
		/// </summary>
		/// <returns>BiosStatusInformation structure.</returns>
		public BiosStatusInformation BiosStatus()
		{
			try
			{
				byte[] messageIn = SendAndReceive(Command.BiosStatus);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// Eleven bytes are expected: status, a 16-bit status word, the 32-bit first
				// failing address, and the expected and actual 16-bit data.
				if (messageIn.Length != 11)
					throw new MessageLengthException(LengthState.Different);

				BiosStatusInformation result = new BiosStatusInformation();
				result.Status = inputBuffer.GetShort();
				result.FlashFirstFailAddress = inputBuffer.GetInt32();
				result.FlashExpectedData = inputBuffer.GetShort();
				result.FlashActualData = inputBuffer.GetShort();

				return result;
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.BiosStatus, ex);
			}
		}

		/// <summary>
		/// Retrieves module date time information.
		/// </summary>
		public DateTime GetDateTime()
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue(0);

				// The date is requested with the DirectSendAndReceiveData command code and a zero
				// int parameter, and the reply must hold status plus a 7-byte date.
				byte[] messageIn = this.SendAndReceive(Command.DirectSendAndReceiveData, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length != 8)
					throw new MessageLengthException(LengthState.Different);

				return inputBuffer.GetDateTime();
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.DirectSendAndReceiveData, ex);
			}
		}

		/// <summary>
		/// Sets module date time information.
		/// </summary>
		public void SetDateTime(DateTime date)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();
				parameters.AddValue(date);

				// The date goes out under the Echo command code, and the reply must be the status
				// byte alone.
				byte[] messageIn = this.SendAndReceive(Command.Echo, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length != 1)
					throw new MessageLengthException(LengthState.Different);
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.Echo, ex);
			}
		}

		public void SetFPGACalibration(FPGACalibration calibration)
		{
			try
			{
				OutputBuffer parameters = new OutputBuffer();
				parameters.Reset();

				// Bit 0 is HighSpeed, bit 1 CalibPolarity and bit 2 CalibSlope, so HighSpeed with
				// CalibSlope gives 5.
				byte bitfield = 0x00;

				if (calibration.HighSpeed)
					bitfield += 1;

				if (calibration.CalibPolarity)
					bitfield += 2;

				if (calibration.CalibSlope)
					bitfield += 4;

				// The order after the bitfield matches what GetFPGACalibration reads, ending with
				// the fine integration time.
				parameters.AddValue(bitfield);
				parameters.AddValue(calibration.SignalPeriod);
				parameters.AddValue(calibration.ChannelWidth);
				parameters.AddValue(calibration.LightSetPoint);
				parameters.AddValue(calibration.CISScanRate);
				parameters.AddValue(calibration.CISGain);
				parameters.AddValue(calibration.CISRowDelay);
				parameters.AddValue(calibration.CISFrameDelay);
				parameters.AddValue(calibration.CISEndFrameDelay);
				parameters.AddValue(calibration.LampPwmConfig.Maximum);
				parameters.AddValue(calibration.LampPwmConfig.Minimum);
				parameters.AddValue(calibration.LampPwmConfig.No_Signal);
				parameters.AddValue(calibration.CISFineIntegrationTime);

				byte[] messageIn = this.SendAndReceive(Command.SetFPGACalibration, parameters);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				if (inputBuffer.Length != 1)
					throw new MessageLengthException(LengthState.Different);
			}
			catch (Exception ex)
			{
				throw new CommandException(Command.SetFPGACalibration, ex);
			}
		}


		public FPGACalibration GetFPGACalibration()
		{
			try
			{
				sProductionFpgaLampPwmConfig pwmRanges;

				byte[] messageIn = this.SendAndReceive(Command.GetFPGACalibration);
				inputBuffer.SetBuffer(messageIn);
				CheckStatus();

				// Twenty-four bytes cover status, the bitfield and eleven 16-bit values. The
				// twelfth value, the fine integration time, is read only when the reply is longer.
				if (inputBuffer.Length < 24)
					throw new MessageLengthException(LengthState.Different);

				FPGACalibration calibration = new FPGACalibration();
				byte bitfield = inputBuffer.GetByte();

				calibration.HighSpeed = ((bitfield & 0x01) == 0x01);
				calibration.CalibPolarity = ((bitfield & 0x02) == 0x02);
				calibration.CalibSlope = ((bitfield & 0x04) == 0x04);

				calibration.SignalPeriod = inputBuffer.GetUShort();
				calibration.ChannelWidth = inputBuffer.GetUShort();
				calibration.LightSetPoint = inputBuffer.GetUShort();
				calibration.CISScanRate = inputBuffer.GetUShort();
				calibration.CISGain = inputBuffer.GetUShort();
				calibration.CISRowDelay = inputBuffer.GetUShort();
				calibration.CISFrameDelay = inputBuffer.GetUShort();
				calibration.CISEndFrameDelay = inputBuffer.GetUShort();
				pwmRanges.Maximum = inputBuffer.GetUShort();
				pwmRanges.Minimum = inputBuffer.GetUShort();
				pwmRanges.No_Signal = inputBuffer.GetUShort();
				if (inputBuffer.Length > 24)
				calibration.CISFineIntegrationTime = inputBuffer.GetUShort(); //some FPGA do not return this value
				// The three PWM limits are gathered in a local and assigned to LampPwmConfig as a
				// whole.
				calibration.LampPwmConfig = pwmRanges;
				

				return calibration;

			}
			catch (Exception ex)
			{
				throw new CommandException(Command.GetFPGACalibration, ex);
			}
		}

	}
}
