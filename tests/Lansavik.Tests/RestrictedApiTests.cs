/*
 * Drives the FPI-HS controller by casting module.Controller to each restricted or configuration
 * interface in turn, then checks what the module's server sends back. Most tests write a value and
 * read it back. Some reach past the controller: module.Server forces a failure on the next
 * command, and module.Protocol reads raw frames. xUnit makes a new test class instance per test
 * and disposes it afterwards, so flash contents, calibration, secure mode and counters start fresh
 * in each test.
 */
using System;
using System.Linq;
using System.Text;
using FpiModule;
using Lansavik.Communication.Protocols;
using Lansavik.Hardware;
using Lansavik.Hardware.Fpi;
using Xunit;

namespace Lansavik.Tests
{
    /// <summary>
    /// The restricted and configuration calls of the FPI-HS controller, through its interfaces,
    /// against the stand-in module.
    /// </summary>
    public class RestrictedApiTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own module, because xUnit constructs the class once per
        /// test.
        /// </summary>
        private readonly StandInModule module = new StandInModule();

        public void Dispose()
        {
            // Runs after every test, so the module does not outlive the test that used it.
            module.Dispose();
        }

        [Fact]
        public void DiagnosesTheChannels()
        {
            Controller controller = module.Controller;
            // IDiagnostic returns text and is checked by substring. The same controller also
            // answers IWLIDiagnostic with an object.
            Assert.Contains("CCDTemperature: 35", ((IDiagnostic)controller).Diagnostic(1));
            // The result is cast to Diagnostic. For channel 2 with the flag set it reports its
            // channel and IsQFactor.
            Diagnostic diagnostic = (Diagnostic)((IWLIDiagnostic)controller).Diagnostic(2, true);
            Assert.Equal(2, diagnostic.ChannelNumber);
            Assert.True(diagnostic.IsQFactor);
            Assert.Equal(35, ((ITemperature)controller).GetTemperature(2));
            // The pressure is compared to three decimal places.
            Assert.Equal(101.3, ((IPressure)controller).GetPressure(), 3);
        }

        [Fact]
        public void SetsTheLampAndReadsTheWhiteLightSignal()
        {
            ILansavikRestrictedWLILamp lamp = module.Controller;
            WLILampState state = new WLILampState { Mode = LampMode.Manual, Pwm = 62.5, Economy = false, Gain = 100 };
            lamp.SetLamp(2, state);
            // The state read back for channel 2 must compare equal to the state written.
            Assert.Equal(state, lamp.GetLamp(2));

            ILansavikRestrictedWLISignal signal = module.Controller;
            int[] raw = signal.Raw(1);
            int[] preFilter = signal.PreFilter(1);
            Assert.Equal(raw.Length, preFilter.Length);
            // Raw values are used as they are, but the pre-filter values include negatives, so
            // they are not the raw signal itself.
            Assert.Contains(preFilter, v => v < 0);
            WLISignal complete = signal.Complete(1);
            double mean = complete.Raw.Average();
            // Each pre-filter value must be its raw value minus the mean of the raw signal, within
            // ±1. For example, raw 120 with a mean of 100 gives about 20.
            Assert.All(complete.Raw.Zip(complete.PreFilter, (r, p) => r - mean - p), difference => Assert.InRange(difference, -1, 1));
            Assert.Equal(Phenomenon.Pressure, complete.CurrentValue.Phenomenon);
            Assert.InRange(complete.CurrentValue.Value, 14, 15.5);
        }

        [Fact]
        public void GeneratesAndWritesTheCalibration()
        {
            ILansavikRestrictedCalibration calibration = module.Controller;
            Calibration generated = calibration.GenerateBaseline(1);
            int[] raw = ((ILansavikRestrictedWLISignal)module.Controller).Raw(1);
            // Every baseline value times its raw value, divided by 2^25 (33554432), must lie
            // between 0.75 and 1.33. For example, raw 8192 with baseline 4096 gives exactly 1.
            Assert.All(generated.Baseline.Zip(raw, (b, r) => b * (double)r / (1 << 25)), ratio => Assert.InRange(ratio, 0.75, 1.33));
            calibration.SetBaseline(generated);

            Calibration table = calibration.GetCalibrationTable(2);
            // Every calibration wavelength is shifted by 1 so the write can be seen when read
            // back.
            table.CalibrationTable.Calibration = table.CalibrationTable.Calibration.Select(nm => nm + 1).ToArray();
            table.Context.Date = new DateTime(2030, 3, 4, 5, 6, 7);
            calibration.SetCalibrationTable(table);

            // Entry 0 is compared with channel 1's baseline and entry 1 with channel 2's table, so
            // the array follows channel order.
            Calibration[] unit = calibration.GetUnitCompleteCalibration();
            Assert.Equal(generated.Baseline, unit[0].Baseline);
            Assert.Equal(table.CalibrationTable.Calibration, unit[1].CalibrationTable.Calibration);
            // The date set with channel 2's table is expected back through GetBaseline(2) as well.
            Assert.Equal(table.Context.Date, calibration.GetBaseline(2).Context.Date);
        }

        [Fact]
        public void ProgramsTheFlashInTheBios()
        {
            ILansavikRestrictedBios bios = module.Controller;
            // The flash calls below are made after GotoBios, and Reboot ends the sequence.
            bios.GotoBios();
            Assert.Equal(new Version(1, 3, 0, 0), bios.Info().Version);
            // 300 words are written, and reading them back takes a length of 600, two for each
            // word.
            ushort[] words = Enumerable.Range(0, 300).Select(i => (ushort)(i * 7)).ToArray();
            bios.Write(new MemoryInformation { Address = 0x100, Data = words });
            Assert.Equal(words, bios.Read(0x100, 600).Data);
            // After erasing the Software section, the written range reads as 0xFFFF and Status
            // reports Yes.
            bios.Erase(BiosSection.Software);
            Assert.Equal(BiosStatus.Yes, bios.Status().Status);
            Assert.All(bios.Read(0x100, 600).Data, w => Assert.Equal(0xFFFF, w));
            bios.Reboot();

            BiosInformation information = module.Controller.GetBiosInfo();
            // The version from GetBiosInfo must match the "Bios" entry the controller keeps in
            // Information.Versions.
            Assert.Equal(information.Version, ((IController)module.Controller).Information.Versions["Bios"]);
        }

        [Fact]
        public void ReadsAndWritesTheFpga()
        {
            ILansavikRestrictedFPGA fpga = module.Controller;
            ushort[] words = Enumerable.Range(1, 150).Select(i => (ushort)i).ToArray();
            fpga.FPGAWrite(new MemoryInformation { Address = 0x40, Data = words });
            // As with the flash, 150 words read back with a length of 300.
            Assert.Equal(words, fpga.FPGARead(0x40, 300).Data);
            Assert.Equal(new Version(1, 3, 0, 0), fpga.FPGAGetInfo().BiosVersion);
            fpga.FPGAReboot();
            // After FPGAReboot the range reads as zeros, unlike the 0xFFFF left by a flash erase.
            Assert.All(fpga.FPGARead(0x40, 300).Data, w => Assert.Equal(0, w));

            DateTime date = new DateTime(2031, 5, 6, 7, 8, 9);
            fpga.SetDateTime(date);
            // The module clock keeps running, so the time read back may be up to 5 seconds past
            // the time set.
            Assert.InRange(fpga.GetDateTime(), date, date.AddSeconds(5));

            ILansavikRestrictedFPGACalibration calibration = module.Controller;
            // The nested lamp PWM configuration is written together with the other fields, and
            // each is checked separately.
            calibration.SetFPGACalibration(new FPGACalibration { HighSpeed = true, SignalPeriod = 1234, CISFineIntegrationTime = 56, LampPwmConfig = new sProductionFpgaLampPwmConfig { No_Signal = 78 } });
            FPGACalibration read = calibration.GetFPGACalibration();
            Assert.True(read.HighSpeed);
            Assert.Equal(1234, read.SignalPeriod);
            Assert.Equal(56, read.CISFineIntegrationTime);
            Assert.Equal(78, read.LampPwmConfig.No_Signal);
        }

        [Fact]
        public void SecuresCountsAndResetsTheProduction()
        {
            FpiHsController controller = (FpiHsController)module.Controller;
            ILansavikRestrictedSecure secure = controller;
            // Only FpiModuleServer.SecurePassword changes the mode. The wrong password below
            // throws CommandException and leaves the mode on.
            secure.SetSecureMode(false, FpiModuleServer.SecurePassword);
            Assert.False(secure.GetSecureMode());
            secure.SetSecureMode(true, FpiModuleServer.SecurePassword);
            Assert.True(secure.GetSecureMode());
            Assert.Throws<CommandException>(() => secure.SetSecureMode(false, "wrong"));
            Assert.True(secure.GetSecureMode());

            controller.GotoBios();
            // 200 words at 128 words per EEPROM write need two writes (128 + 72), which is the
            // Error1 value checked below.
            controller.Write(new MemoryInformation { Address = 0, Data = new ushort[200] });
            controller.Reboot();
            SystemStatistics statistics = controller.GetSystemStatistics();
            Assert.Equal(2, statistics.Error1); // the third counter: EEPROM writes, 128 words each
            Assert.InRange(statistics.State, 0UL, 3600UL); // the uptime in seconds
            controller.ResetSystemStatistics();
            // ResetSystemStatistics brings the counter back to 0.
            Assert.Equal(0, controller.GetSystemStatistics().Error1);

            ((IController)controller).SetOffset(1, 4.5);
            ((ILansavikRestrictedResetProduction)controller).ResetProduction();
            // Channels[0] is channel 1, and ResetProduction returns its 4.5 offset to 0.
            Assert.Equal(0, ((IController)controller).Information.Channels[0].Offset);
        }

        [Fact]
        public void MonitorsAndAcquiresInAUnitType()
        {
            ((IController)module.Controller).SetOffset(1, 0, UnitType.Pixel, 1000);
            ILansavikRestrictedMonitoring restricted = module.Controller;
            // Asking in UnitType.Pixel returns a value whose Unit is Pixel.
            Assert.Equal(Unit.Pixel, restricted.GetCurrentValue(1, UnitType.Pixel).Unit);
            restricted.Start(1, UnitType.Pixel);
            IMonitoringController monitoring = module.Controller;
            // Once monitoring has started, the value must soon exceed 1000, the figure passed to
            // SetOffset above. WaitUntil polls until then.
            StandInModule.WaitUntil(() => monitoring.GetCurrentValue(1).Value > 1000);

            ((ILansavikRestrictedAcquisition)module.Controller).Start(1, false, UnitType.Pixel, 50);
            // Start with a count of 50 gives exactly 50 measurements, all between 1000 and 1020.
            AcquisitionData data = ((IAcquisitionController)module.Controller).Data(1);
            Assert.Equal(50, data.Measurements.Count);
            Assert.All(data.Measurements, m => Assert.InRange(m, 1000, 1020));
        }

        [Fact]
        public void WritesTheModuleConfigurationAndSendsDirectly()
        {
            IControllerConfiguration configuration = module.Controller;
            // Information and InternalInformation are cast to their concrete types so their fields
            // can be edited before writing.
            ModuleInformation information = (ModuleInformation)configuration.Information;
            ModuleInternalInformation internalInformation = (ModuleInternalInformation)configuration.InternalInformation;
            information.Revision = 7;
            internalInformation.Channels[1].QFactor = 42;
            internalInformation.Channels[1].AnalogOutputInformation.MaxOutputLimit = 5;
            // Both objects are written in one call, then read again from the properties to show
            // that the module kept them.
            configuration.SetInformation(information, internalInformation);
            Assert.Equal(7, configuration.Information.Revision);
            internalInformation = (ModuleInternalInformation)configuration.InternalInformation;
            Assert.Equal(42, internalInformation.Channels[1].QFactor);
            Assert.Equal(5, internalInformation.Channels[1].AnalogOutputInformation.MaxOutputLimit);

            configuration.SetAnalogOutputControl(2, new AnalogOutputInternalControl { Mode = AnalogOutputInternalControl.AnalogOutputControlMode.Manual, UnitType = AnalogOutputInternalControl.AnalogOutputUnitType.Electric, Value = 2.5 });
            AnalogOutputInternalControl control = (AnalogOutputInternalControl)configuration.GetAnalogOutputControl(2);
            Assert.Equal(AnalogOutputInternalControl.AnalogOutputControlMode.Manual, control.Mode);
            Assert.Equal(AnalogOutputInternalControl.AnalogOutputUnitType.Electric, control.UnitType);
            Assert.Equal(2.5, control.Value);

            // An application packet as is, and a frame sent as text outside any frame.
            Assert.Equal(new byte[] { 9, (byte)Command.FirmwareInfoGet, 0, 0, 1, 1, 2, 0, 0, 0 }, module.Controller.DirectSendAndReceive(new byte[] { 9, (byte)Command.FirmwareInfoGet }));
            // Latin-1 maps each byte 0–255 to one character, so frame bytes survive the trip
            // through a string and back.
            Encoding latin1 = Encoding.GetEncoding("iso-8859-1");
            // The frame is built for LansavikBinary.FactoryAddress with an empty payload and sent
            // as plain text.
            module.Controller.DirectSendMessage(latin1.GetString(FpiModuleServer.BuildFrame(LansavikBinary.FactoryAddress, 1, new byte[0])));
            string reply = "";
            // The reply may arrive in pieces, so each Receive is appended until the module's
            // serial number appears.
            StandInModule.WaitUntil(() => (reply += latin1.GetString(module.Protocol.Receive())).Contains(module.Server.SerialNumber));
        }

        [Fact]
        public void WritesTheSmartSensorAndReloadsIt()
        {
            ISmartSensor smartSensor = module.Controller;
            Sensor sensor = smartSensor.GetInformation(1);
            sensor.SerialNumber = "SN-NEW";
            smartSensor.SetInformation(1, sensor);
            Assert.Equal("SN-NEW", smartSensor.GetInformation(1).SerialNumber);
            // The sensor was written to the module, but the controller's cached Information still
            // holds the old serial until Reload.
            Assert.NotEqual("SN-NEW", ((IController)module.Controller).Information.Channels[0].Sensor.SerialNumber);
            smartSensor.Reload(1);
            Assert.Equal("SN-NEW", ((IController)module.Controller).Information.Channels[0].Sensor.SerialNumber);
        }

        [Fact]
        public void ModuleErrorsAndBiosTimeoutsAreReported()
        {
            // Channel 3 is refused. The module's error comes back wrapped in CommandException,
            // with an inner message starting "Argument".
            CommandException error = Assert.Throws<CommandException>(() => ((ILansavikRestrictedWLILamp)module.Controller).SetLamp(3, new WLILampState()));
            Assert.StartsWith("Argument", error.InnerException.Message);

            ILansavikRestrictedBios bios = module.Controller;
            bios.GotoBios();
            // FailNext on Command.BiosStatus with busy set makes the following Erase end in an
            // exception whose message starts with "Timeout".
            module.Server.FailNext(Command.BiosStatus, 1000, busy: true);
            Exception timeout = Assert.Throws<Exception>(() => bios.Erase(BiosSection.Calibration));
            Assert.StartsWith("Timeout", timeout.Message);
        }
    }
}
