/*
 * Reads images through a StandInModule's controller, seen as ILansavikRestrictedFPGA for the CMOS
 * sensor and ILansavikRestrictedCCD for the CCD, and compares them with the frame that
 * module.Server produced last. Scaled reads must return each raw pixel shifted right by 4 bits,
 * unscaled reads the raw pixels, and JPEG-compressed reads values within 4 of the scaled ones.
 * xUnit builds a new ImagesTests for each test, so every test gets its own module and Dispose
 * closes it. FpiHrTests checks an FPI-HR module's identification, monitoring, acquisition, BIOS
 * update and error reporting. Failures injected with FailNext must surface as CommandException,
 * with the module's status inside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FpiModule;
using Lansavik.Communication;
using Lansavik.Communication.Ports;
using Lansavik.Communication.Protocols;
using Lansavik.Hardware;
using Lansavik.Hardware.Fpi;
using Xunit;

namespace Lansavik.Tests
{
    public class ImagesTests : IDisposable
    {
        /// <summary>
        /// Created again for each test with its class instance, so settings such as MaxImageBytes
        /// or JpegCompression never carry over from one test to the next.
        /// </summary>
        private readonly StandInModule module = new StandInModule();

        public void Dispose()
        {
            module.Dispose();
        }

        // The scaled pixels of the stand-in's last frame, row by row.
        private IEnumerable<int> Scaled(Func<int, int, bool> where = null)
        {
            // Rows come first in the array, so the loop yields pixels in the same row-major order
            // as Cast on the image read back.
            ushort[,] frame = module.Server.LastImage;
            for (int y = 0; y < frame.GetLength(0); y++)
                for (int x = 0; x < frame.GetLength(1); x++)
                    if (where == null || where(y, x))
                        yield return frame[y, x] >> 4;
        }

        // Decoded JPEG blocks keep six coefficients: close to the frame, not equal.
        private void AssertClose(IEnumerable<int> expected, IEnumerable<int> actual)
        {
            Assert.Equal(expected.Count(), actual.Count());
            // The largest difference between matching pixels must be at most 4; the count check
            // runs first because Zip would silently drop any extra items.
            Assert.InRange(expected.Zip(actual, (e, a) => Math.Abs(e - a)).Max(), 0, 4);
        }

        [Fact]
        public void ReadsTheCmosImageSensor()
        {
            // 64 rows split as seven reads of 9 rows and an eighth read of 1, so the last, short
            // read is exercised too.
            module.Server.MaxImageBytes = 9 * 128; // 9 scaled rows a read: 64 rows end with one alone
            ILansavikRestrictedFPGA sensor = module.Controller;
            // True asks for scaled pixels, which Scaled models as raw >> 4.
            CmosImageSensorInfo info = sensor.StartCmosImageSensor(true);
            Assert.False(info.Compression);
            int[,] image = sensor.GetCompleteCmosImageSensor();
            Assert.Equal(module.Server.LastImage.GetLength(1), image.GetLength(1));
            Assert.Equal(Scaled(), image.Cast<int>());
            // Start row 5 and count 10 select rows 5 to 14, matching the y >= 5 && y < 15 filter.
            Assert.Equal(Scaled((y, x) => y >= 5 && y < 15), sensor.GetCmosImageSensor(5, 10).Cast<int>());

            sensor.StartCmosImageSensor(false);
            // After a restart with false, pixels come back raw, so row 0 must equal the first
            // NumberOfColumns values of the raw frame.
            int[,] row = sensor.GetCmosImageSensor(0, 1);
            Assert.Equal(module.Server.LastImage.Cast<ushort>().Take(info.NumberOfColumns).Select(p => (int)p), row.Cast<int>());
            sensor.StopCmosImageSensor();
        }

        [Fact]
        public void ReadsTheCompressedCmosImageSensor()
        {
            module.Server.JpegCompression = true;
            ILansavikRestrictedFPGA sensor = module.Controller;
            CmosImageSensorInfo info = sensor.StartCmosImageSensor(true);
            Assert.True(info.Compression);
            int[,] image = sensor.GetCompleteCmosImageSensor();
            Assert.Equal(info.NumberOfColumns, image.GetLength(1));
            AssertClose(Scaled(), image.Cast<int>());
            // A partial read of rows 13 and 14 must equal exactly the same rows of the full
            // decoded image, not just come close to them.
            Assert.Equal(image.Cast<int>().Skip(13 * info.NumberOfColumns).Take(2 * info.NumberOfColumns), sensor.GetCmosImageSensor(13, 2).Cast<int>());
            sensor.StopCmosImageSensor();
        }

        [Fact]
        public void ReadsTheCcd()
        {
            ILansavikRestrictedCCD ccd = module.Controller;
            CCD_Info info = ccd.CCDGetInfo(1);
            Assert.False(info.JPG_Compression);
            ccd.CCDStart(1, true);
            Assert.Equal(Scaled(), ccd.CCDGetAllRowData(1).Select(p => (int)p.Value));
            Assert.Equal(Scaled((y, x) => y == 3), ccd.CCDGetRowData(1, 3).Select(p => (int)p.Value));
            // Rows start at 2, number 3 and step 4, giving rows 2, 6 and 10. Columns start at 10,
            // number 5 and step 7, giving 10, 17, 24, 31 and 38. That makes 3 × 5 = 15 pixels,
            // which the filter below selects as well.
            List<CCD_Pixel> some = ccd.CCDGetData(1, 2, 3, 4, 10, 5, 7);
            Assert.Equal(15, some.Count);
            Assert.Equal(Scaled((y, x) => y % 4 == 2 && y < 14 && x % 7 == 3 && x >= 10 && x < 45), some.Select(p => (int)p.Value));

            ccd.CCDStart(1, false);
            List<CCD_Pixel> row = ccd.CCDGetRowData(1, 0);
            Assert.Equal(module.Server.LastImage.Cast<ushort>().Take(info.Column_Count), row.Select(p => p.Value));
            ccd.CCDStop(1);
            // The object that CCDGetInfo returned earlier must report the stop.
            Assert.False(info.Started);
        }

        [Fact]
        public void ReadsTheCompressedCcd()
        {
            module.Server.JpegCompression = true;
            ILansavikRestrictedCCD ccd = module.Controller;
            CCD_Info info = ccd.CCDGetInfo(1);
            Assert.True(info.JPG_Compression);
            ccd.CCDStart(1, true);
            List<int> all = ccd.CCDGetAllRowData(1).Select(p => (int)p.Value).ToList();
            AssertClose(Scaled(), all);
            Assert.Equal(all.Skip(11 * info.Column_Count).Take(info.Column_Count), ccd.CCDGetRowData(1, 11).Select(p => (int)p.Value));
            // Row 9 only, columns 100 to 102: in the full image they start at 9 × Column_Count +
            // 100.
            Assert.Equal(all.Skip(9 * info.Column_Count + 100).Take(3), ccd.CCDGetData(1, 9, 1, 1, 100, 3, 1).Select(p => (int)p.Value));
            ccd.CCDStop(1);
            Assert.False(info.Started);
        }

        [Fact]
        public void ImageErrorsAreReported()
        {
            ILansavikRestrictedFPGA sensor = module.Controller;
            sensor.StartCmosImageSensor(true);
            sensor.StopCmosImageSensor();
            // A read after the sensor stopped is refused by the module, and its status comes back
            // wrapped in a CommandException.
            CommandException stopped = Assert.Throws<CommandException>(() => sensor.GetCmosImageSensor(0, 1));
            Assert.IsType<MessageCommandStatusException>(stopped.InnerException);

            ILansavikRestrictedCCD ccd = module.Controller;
            // The module has only CCD 1, so CCD 2 is refused before anything is sent.
            Assert.Throws<ArgumentOutOfRangeException>(() => ccd.CCDGetInfo(2));
            // A read before CCDStart fails with a message naming the missing start.
            Exception notStarted = Assert.ThrowsAny<Exception>(() => ccd.CCDGetRowData(1, 0));
            Assert.Contains("Start CCD", notStarted.Message);
            ccd.CCDStart(1, true);
            // The injected failure hits only the next CCDGet, so it is armed again before the
            // second read.
            module.Server.FailNext(Command.CCDGet);
            Assert.Throws<CommandException>(() => ccd.CCDGetAllRowData(1));
            module.Server.FailNext(Command.CCDGet);
            Assert.Throws<CommandException>(() => ccd.CCDGetData(1, 0, 2, 1, 0, 1, 1));
        }
    }

    public class FpiHrTests
    {
        [Fact]
        public void IdentifiesMonitorsAndAcquiresAnFpiHr()
        {
            // With hr: true the module presents itself as an FPI-HR, so the controller built for
            // it must be an FpiHrController with two channels.
            using (StandInModule module = new StandInModule(hr: true))
            {
                IController controller = module.Controller;
                Assert.IsType<FpiHrController>(controller);
                Assert.Equal("FPI-HR", controller.Information.Model);
                Assert.Equal(2, controller.Information.Channels.Length);

                IMonitoringController monitoring = module.Controller;
                // Channel 2 monitors temperature; its value reads NaN until the first sample
                // arrives.
                monitoring.Start(2);
                StandInModule.WaitUntil(() => !double.IsNaN(monitoring.GetCurrentValue(2).Value));
                Assert.Equal(Phenomenon.Temperature, monitoring.GetCurrentValue(2).Phenomenon);
                monitoring.Stop(2);

                IAcquisitionController acquisition = module.Controller;
                acquisition.Start(1, true);
                StandInModule.WaitUntil(() => acquisition.NumberOfAvailableData(1) > 0);
                // Every measurement of the acquired batch must be a number.
                Assert.DoesNotContain(acquisition.Data(1).Measurements, double.IsNaN);
                acquisition.Stop(1);
            }
        }

        // The BIOS text mode needs a port that can leave the binary mode: the USB one (SocketTCP
        // refuses any mode but Normal), here the FTDI stand-in relaying to the module.
        [Fact]
        public void UpdatesTheBiosInTextMode()
        {
            // The server's Port is read only after Start, once it is listening.
            using (FpiModuleServer server = new FpiModuleServer("FS000043", "FPI-HR", 0, hr: true) { UdpPort = 0 })
            {
                server.Start();
                // Settings.Default is shared across the process, so the FTDI device name is mapped
                // to the server's TCP address here and cleared again in the finally block.
                FTD2XX_NET.Properties.Settings.Default["Devices"] = "FT000001=127.0.0.1:" + server.Port;
                FTDIUSBPort port = new FTDIUSBPort(new FTDIUSBPortConfiguration("FT000001") { isUSB = true });
                try
                {
                    port.Open();
                    LansavikBinary protocol = new LansavikBinary(new LansavikBinaryConfiguration(), port);
                    // Enumerate must run before GetAddress can turn the serial number into a bus
                    // address.
                    protocol.Enumerate();
                    FpiHrRawController raw = new FpiHrRawController(protocol, protocol.GetAddress("FS000043"));
                    // GotoBios must come first; the BIOS info, erase, write and reboot calls that
                    // follow all work in that mode.
                    raw.GotoBios();
                    BiosInformation bios = raw.BiosInfo();
                    Assert.Equal(new Version(1, 2, 0), bios.Version);
                    Assert.Equal(4711, bios.DocumentNumber);
                    raw.BiosErase(BiosSection.Software);
                    // The line is an Intel HEX end-of-file record.
                    raw.BiosWrite(new MemoryInformation { Line = ":00000001FF\r\n" });
                    raw.BiosReboot(); // returns once the module answers frames again
                }
                finally
                {
                    port.Close();
                    FTD2XX_NET.Properties.Settings.Default["Devices"] = "";
                }
            }
        }

        [Fact]
        public void ModuleErrorsCarryTheirText()
        {
            using (StandInModule module = new StandInModule(hr: true))
            {
                // Only the next monitoring read fails, and it carries the module's status 3 and
                // the text "Error" into the inner MessageCommandStatusException.
                module.Server.FailNext(Command.AcqMonitoringGet);
                CommandException error = Assert.Throws<CommandException>(() => ((ILansavikRestrictedMonitoring)module.Controller).GetCurrentValue(1, UnitType.PhysicalUnitUser));
                MessageCommandStatusException status = (MessageCommandStatusException)error.InnerException;
                Assert.Equal(3, status.Status);
                Assert.Equal("Error", status.Message);
            }
        }
    }
}
