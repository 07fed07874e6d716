/*
 * Drives a controller against a module server on loopback, reached through SocketTCP and
 * LansavikBinary as in normal use. StandInModule builds that chain, enumerates the bus and creates
 * the controller, and ControllerTests gets a fresh one per test and disposes it afterwards. Tests
 * use the controller through its monitoring, acquisition and smart-sensor interfaces. They make
 * the server fail, report busy or drop samples on demand, and poll with WaitUntil until the
 * background reading reacts. Channels are numbered from 1 in controller calls and from 0 in
 * Information.Channels.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using FpiModule;
using Lansavik.Communication;
using Lansavik.Communication.Ports;
using Lansavik.Communication.Protocols;
using Lansavik.Hardware;
using Lansavik.Hardware.Fpi;
using Xunit;

namespace Lansavik.Tests
{
    /// <summary>
    /// A stand-in module on loopback, reached as BusManager reaches it: LansavikBinary over
    /// SocketTCP, enumerated, with the controller from Controller.CreateController.
    /// </summary>
    public class StandInModule : IDisposable
    {
        public readonly FpiModuleServer Server;
        public readonly LansavikBinary Protocol;
        public Controller Controller;

        public StandInModule(bool hr = false)
        {
            // hr selects the FPI-HR model instead of FPI-HS.
            Server = new FpiModuleServer("FS000042", hr ? "FPI-HR" : "FPI-HS", 0, hr: hr) { UdpPort = 0 };
            Server.Start();
            SocketTCP port = new SocketTCP(new SocketTCPConfiguration(IPAddress.Parse("127.0.0.1"), Server.Port));
            port.Open();
            Protocol = new LansavikBinary(new LansavikBinaryConfiguration(), port);
            // Enumerate comes before Connect, which looks up the module's address by its serial
            // number.
            Protocol.Enumerate();
            Connect();
        }

        public void Connect()
        {
            // Connect can be called again after the controller is disposed, to read the module's
            // settings afresh.
            Controller = Controller.CreateController(Protocol, Protocol.GetAddress(Server.SerialNumber));
        }

        public void Dispose()
        {
            // Disposes in reverse order of creation: controller, then port, then server.
            Controller.Dispose();
            Protocol.Port.Close();
            Server.Dispose();
        }

        public static void WaitUntil(Func<bool> condition, int milliseconds = 5000)
        {
            // Polls every 20 ms and fails the test through Assert if the limit passes before the
            // condition holds.
            for (Stopwatch watch = Stopwatch.StartNew(); !condition(); Thread.Sleep(20))
                Assert.True(watch.ElapsedMilliseconds < milliseconds, "Timed out.");
        }
    }

    public class ControllerTests : IDisposable
    {
        private readonly StandInModule module = new StandInModule();

        public void Dispose()
        {
            module.Dispose();
        }

        [Fact]
        public void IdentifiesTheModule()
        {
            IController controller = module.Controller;
            // For an FPI-HS module the factory returns FpiHsController.
            Assert.IsType<FpiHsController>(controller);
            ModuleInformationBase information = controller.Information;
            Assert.Equal("FS000042", information.SerialNumber);
            Assert.Equal("FPI-HS", information.Model);
            Assert.Equal(new Version(1, 2, 0, 0), information.Versions["Embedded"]);
            Assert.Equal(2, information.Channels.Length);
            Assert.Equal((double)FpiModuleServer.MaxRate, information.Channels[0].MaxRate);
            // The current rate must be one of the rates the channel offers.
            Assert.Contains(information.Channels[0].Rate, information.Channels[0].AcquisitionRateList);
            Assert.True(controller.Ping());
        }

        [Fact]
        public void MonitorsTwoChannels()
        {
            IMonitoringController monitoring = module.Controller;
            monitoring.Start(1);
            monitoring.Start(2);
            // Values stay NaN until the first monitoring read, so the test waits for both
            // channels.
            StandInModule.WaitUntil(() => !double.IsNaN(monitoring.GetCurrentValue(1).Value) && !double.IsNaN(monitoring.GetCurrentValue(2).Value));
            double first = monitoring.GetCurrentValue(1).Value;
            // A changing value shows that reading goes on after the first sample.
            StandInModule.WaitUntil(() => monitoring.GetCurrentValue(1).Value != first);
            Assert.Equal(Phenomenon.Pressure, monitoring.GetCurrentValue(1).Phenomenon);
            Assert.Equal(Phenomenon.Temperature, monitoring.GetCurrentValue(2).Phenomenon);
            Assert.Null(monitoring.GetCurrentValue(2).Exception);
            monitoring.Stop(1);
            Assert.False(monitoring.MonitoringRunning(1));
            Assert.True(monitoring.MonitoringRunning(2));
        }

        [Fact]
        public void AcquiresWithoutLostPointsAndReportsModuleErrors()
        {
            IAcquisitionController acquisition = module.Controller;
            int available = 0, errors = 0;
            acquisition.AcquisitionDataAvailable += (sender, e) => Interlocked.Increment(ref available);
            // A subscriber that throws does not stop the reading.
            acquisition.AcquisitionError += (sender, e) => { Interlocked.Increment(ref errors); throw new InvalidOperationException(); };
            acquisition.Start(1, true);
            StandInModule.WaitUntil(() => available > 0);
            AcquisitionData first = acquisition.Data(1);
            StandInModule.WaitUntil(() => acquisition.NumberOfAvailableData(1) > 0);
            AcquisitionData second = acquisition.Data(1);
            // Data drains the buffer, so the next block starts where the previous one ended: an
            // index of 1000 with 250 values is followed by 1250.
            Assert.Equal(first.Index + (ulong)first.Measurements.Count, second.Index);
            Assert.DoesNotContain(first.Measurements.Concat(second.Measurements), double.IsNaN);

            // Makes the server fail its next AcqData request, which reaches the AcquisitionError
            // handler.
            module.Server.FailNext(Command.AcqData);
            StandInModule.WaitUntil(() => errors > 0);
            // Acquisition keeps running after the error and goes on delivering data.
            Assert.True(acquisition.AcquisitionRunning(1));
            acquisition.Data(1);
            StandInModule.WaitUntil(() => acquisition.NumberOfAvailableData(1) > 0);
            acquisition.Stop(1);
            Assert.False(acquisition.AcquisitionRunning(1));
        }

        [Fact]
        public void ChannelSettingsAreWrittenToTheModule()
        {
            IController controller = module.Controller;
            controller.SetOffset(1, 1.5);
            controller.SetUnit(2, Phenomenon.Temperature, Unit.Fahrenheit);
            ModuleInformationBase information = controller.Information;
            double lowPass = information.Channels[1].LowPassList.First(l => l != information.Channels[1].LowPass);
            // A quarter of the maximum rate and a different low-pass value make each change
            // visible when read back.
            information.Rate = FpiModuleServer.MaxRate / 4;
            information.Channels[1].LowPass = lowPass;
            AnalogOutputInformationBase output = information.Channels[0].AnalogOutput; // inputs 0-10 give 0-5 V
            output.Mode = AnalogOutputMode.AutomaticScale;
            output.MinInput = 0;
            output.MaxInput = 10;
            output.MinOutput = 0;
            output.MaxOutput = 5;
            // Assigning Information writes the changed settings to the module.
            controller.Information = information;

            module.Controller.Dispose();
            // A new controller rereads the module, so the checks below come from the module and
            // not from cached values.
            module.Connect();
            information = ((IController)module.Controller).Information;
            Assert.Equal(1.5, information.Channels[0].Offset);
            Assert.Equal(Unit.Fahrenheit, information.Channels[1].Unit);
            Assert.Equal(FpiModuleServer.MaxRate / 4, information.Rate);
            Assert.Equal(lowPass, information.Channels[1].LowPass);
            output = information.Channels[0].AnalogOutput;
            // Inputs 0-10 map to 0-5 V, so Scale = 5 / 10 = 0.5 and Offset = 0. Input 10 then
            // gives 0.5 × 10 - 0 = 5.
            Assert.Equal(0.5, output.Scale);
            Assert.Equal(0, output.Offset); // output = Scale * input - Offset
        }

        [Fact]
        public void ReadsTheSmartSensor()
        {
            ISmartSensor sensor = (ISmartSensor)module.Controller;
            Assert.Equal(SmartSensorFamilyCode.Chip2431, sensor.Family(1));
            Sensor information = sensor.GetInformation(1);
            // Channel 1 in the sensor calls is Channels[0] in Information.
            Assert.Equal(module.Controller.Information.Channels[0].Sensor.SerialNumber, information.SerialNumber);
            Assert.NotEmpty(information.Coefficients);
        }

        [Fact]
        public void ResetKeepsTheSettingsAndResetToDefaultDropsThem()
        {
            IController controller = module.Controller;
            controller.SetOffset(1, 2.5);
            // Reset keeps the offset written before it, while ResetToDefault returns it to 0.
            module.Controller.Reset();
            Assert.Equal(2.5, controller.Information.Channels[0].Offset);
            module.Controller.ResetToDefault();
            Assert.Equal(0, controller.Information.Channels[0].Offset);
        }

        [Fact]
        public void ModuleStatusesBecomeExceptionsOrArePolled()
        {
            module.Server.FailNext(Command.FamilyCodeGet);
            Exception error = Assert.ThrowsAny<Exception>(() => ((ISmartSensor)module.Controller).Family(1));
            // The module's failure status arrives wrapped as the inner exception, with status 1
            // and a message starting "Function".
            MessageCommandStatusException status = (MessageCommandStatusException)error.InnerException;
            Assert.Equal(1, status.Status);
            Assert.StartsWith("Function", status.Message);

            // The two busy replies are polled through until the diagnostic arrives, instead of
            // raising an error.
            module.Server.FailNext(Command.AcqSensorDiag, 2, busy: true);
            Assert.Equal(1, module.Controller.Diagnostic(1).ChannelNumber);
        }

        [Fact]
        public void ThreeFailedMonitoringReadsStopTheChannel()
        {
            IMonitoringController monitoring = module.Controller;
            monitoring.Start(1);
            // Three failed reads stop monitoring, and the last exception stays on the current
            // value.
            module.Server.FailNext(Command.AcqMonitoringGet, 3);
            StandInModule.WaitUntil(() => !monitoring.MonitoringRunning(1), 10000);
            Assert.NotNull(monitoring.GetCurrentValue(1).Exception);
        }

        [Fact]
        public void TimestampGapsBecomeLostMeasurements()
        {
            IAcquisitionController acquisition = module.Controller;
            acquisition.Start(1, true);
            StandInModule.WaitUntil(() => acquisition.NumberOfAvailableData(1) > 0);
            // Skipping 50 samples on channel 1 leaves a gap in the timestamps.
            module.Server.SkipSamples(1, 50);
            StandInModule.WaitUntil(() => acquisition.NumberOfAvailableData(1) > 200);
            AcquisitionData data = acquisition.Data(1);
            acquisition.Stop(1);
            // Each missing sample becomes a Lost entry and a NaN in Measurements, 50 of each.
            Assert.Equal(50, data.InvalidMeasurements.Count(m => m.Status == AcquisitionDataStatus.Lost));
            Assert.Equal(50, data.Measurements.Count(double.IsNaN));
        }
    }
}
