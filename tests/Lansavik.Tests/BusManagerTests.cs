/*
 * Tests drive the BusManager against an FpiModuleServer on loopback TCP, covering enumeration,
 * controller creation and replacement, port removal, errors from a silent or unknown module, and
 * re-adding a port. Two tests open WinForms dialogs through the UI helper on a StandInModule
 * controller instead. Each test starts its own server in the constructor and builds the port from
 * it. Dispose removes every port from the bus manager before it disposes the server.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using FpiModule;
using Lansavik.Communication;
using Lansavik.Communication.Ports;
using Lansavik.Communication.Protocols;
using Lansavik.Controls.Fpi;
using Lansavik.Hardware;
using Lansavik.Hardware.BusManager;
using Lansavik.Hardware.Fpi;
using Xunit;

namespace Lansavik.Tests
{
    public class BusManagerTests : IDisposable
    {
        private readonly FpiModuleServer server = new FpiModuleServer("FS000042", "FPI-HS", 0) { UdpPort = 0 };
        private readonly BusManager bus = BusManager.GetServer();
        private readonly PortConfiguration port;

        public BusManagerTests()
        {
            server.Start();
            // server.Port is read only after Start.
            port = new PortConfiguration(new SocketTCPConfiguration(IPAddress.Loopback, server.Port), new LansavikBinaryConfiguration());
        }

        public void Dispose()
        {
            bus.RemoveAllPorts();
            server.Dispose();
        }

        [Fact]
        public void BusManagerGivesTheEnumeratedModuleAControllerAndRemovesItsPort()
        {
            bus.AddPort(port);
            bus.Enumerate(port);
            // Assert.Single expects exactly one module, with the serial the server was built with.
            Module module = Assert.Single(bus.GetModules(port));
            Assert.Equal("FS000042", module.SerialNumber);

            bus.CreateController(module);
            Assert.Null(module.Error);
            IController controller = (IController)module.Controller;
            Assert.Equal("FS000042", controller.Information.SerialNumber);
            // FindPort gives back the port the module was enumerated on.
            Assert.Equal(port, bus.FindPort(module));

            // Asked again, the bus manager disposes the module's controller and gives it a new one.
            ((IMonitoringController)controller).Start(1);
            bus.CreateController(module);
            Assert.NotSame(controller, module.Controller);
            // The old controller no longer monitors channel 1.
            Assert.False(((IMonitoringController)controller).MonitoringRunning(1));
            controller = (IController)module.Controller;
            Assert.True(controller.Ping());

            bus.RemovePort(port);
            // Once its port is removed, the controller created on it can no longer ping.
            Assert.False(controller.Ping());
            Assert.Empty(bus.Ports);
        }

        [Fact]
        public void InformationDialogShowsTheModuleAndItsChannels()
        {
            using (StandInModule stand = new StandInModule())
            {
                Module module = new Module("FS000042", "FPI-HS") { Controller = stand.Controller };
                UI.Start(() => bus.CreateDialog(module).ShowDialog());
                frmInformation form = UI.WaitFor<frmInformation>();
                Label serial = UI.Field<Label>(form, "lblSerialNumber");
                ListView channels = UI.Field<ListView>(form, "lvChannels");
                Assert.Equal("FS000042", UI.Get(form, () => serial.Text));
                Assert.Equal(new[] { "1 Pressure", "2 Temperature" }, UI.Get(form, () => channels.Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text + " " + i.SubItems[1].Text).ToArray()));
                UI.Close(form);
            }
        }

        [Fact]
        public void ChannelDialogWritesRateLowPassAndUnitWhenItCloses()
        {
            using (StandInModule stand = new StandInModule())
            {
                Controller controller = stand.Controller;
                // The dialog takes channel 2 by number; the asserts below reach it as index 1.
                UI.Start(() => new frmChannelConfiguration(controller, 2).ShowDialog());
                frmChannelConfiguration form = UI.WaitFor<frmChannelConfiguration>();
                TrackBar rate = UI.Field<TrackBar>(form, "tbAcquisitionRate");
                ComboBox lowPass = UI.Field<ComboBox>(form, "cboLowPassFilter");
                ComboBox unit = UI.Field<ComboBox>(form, "cboUnit");
                Button close = UI.Field<Button>(form, "btnClose");
                Assert.Equal(Unit.Celsius, UI.Get(form, () => unit.SelectedValue));
                int newRateIndex = 0;
                double newLowPass = 0;
                form.Invoke(new Action(() =>
                {
                    rate.Focus();
                    // Each control is set to another index than the one shown (1 if at 0, else 0),
                    // so a change always has to be written.
                    rate.Value = newRateIndex = rate.Value == 0 ? 1 : 0;
                    lowPass.Focus();
                    lowPass.SelectedIndex = lowPass.SelectedIndex == 0 ? 1 : 0;
                    newLowPass = (double)lowPass.SelectedItem;
                    unit.Focus();
                    unit.SelectedValue = Unit.Fahrenheit;
                    close.Focus();
                    close.PerformClick();
                }));
                // Waits until the dialog has closed, since the close click is what writes the
                // settings.
                StandInModule.WaitUntil(() => !Application.OpenForms.Cast<Form>().Contains(form));
                // The expected rate is the channel's maximum rate divided by the divider at the
                // chosen index, e.g. 100 / 2 = 50.
                double newRate = controller.Information.Channels[1].MaxRate / controller.Channels[1].RateDividerList[newRateIndex];
                Assert.Equal(newRate, controller.Channels[1].Rate);

                // Reconnecting reads the channel again from the module, so the asserts check what
                // was written rather than a cached value.
                stand.Controller.Dispose();
                stand.Connect();
                ChannelInformationBase channel = ((IController)stand.Controller).Information.Channels[1];
                Assert.Equal(newLowPass, channel.LowPass);
                Assert.Equal(Unit.Fahrenheit, channel.Unit);
            }
        }

        [Fact]
        public void ModuleThatDoesNotAnswerGetsAnError()
        {
            bus.AddPort(port);
            bus.Enumerate(port);
            Module module = bus.GetModules(port)[0];
            // The server stops between enumeration and controller creation.
            server.Stop();
            bus.CreateController(module);
            Assert.Null(module.Controller);
            Assert.Equal("Impossible to create controller with module.", module.Error.Message);
            // The failure is wrapped: a fixed message with the cause kept as the inner exception.
            Assert.NotNull(module.Error.InnerException);

            // A serial that was never enumerated on any port.
            Module unknown = new Module("FS999999", "FPI-HS");
            bus.CreateController(unknown);
            Assert.Equal("Module not detected.", unknown.Error.Message);
        }

        [Fact]
        public void PortAlreadyRegisteredIsAcceptedOnlyWithTheSameSettings()
        {
            bus.AddPort(port);
            // An equal clone is accepted without adding a second entry.
            bus.AddPort((PortConfiguration)port.Clone());
            Assert.Single(bus.Ports);

            // The same physical port with another retry count is refused, and the registered port
            // stays.
            PortConfiguration otherProtocol = new PortConfiguration(port.PhysicalPort, new LansavikBinaryConfiguration { NumberOfRetry = 5 });
            Assert.Throws<ArgumentException>(() => bus.AddPort(otherProtocol));
            Assert.Single(bus.Ports);
        }
    }
}
