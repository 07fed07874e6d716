/*
 * Starts the real program on a configuration file written before each test, with one chassis
 * holding an FPI-HS module reached over TCP at a local FpiModuleServer, then drives the main
 * window from the test thread. Calls that touch controls go through Invoke on the window, and
 * private controls and handlers are reached by reflection through UI.Field and GetMethod. The
 * constructor writes the file and opens the program; Dispose closes it, resets the shared settings
 * and the bus manager's ports, and removes the server, the file and the data folder.
 * frmMain.ConfigurationFile, Settings.Default and the BusManager server are process-wide, so each
 * test must leave them as it found them. SumOfChannels is the calculation loaded by name through
 * the settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using FpiModule;
using Lansavik.Applications.Evolution;
using Lansavik.Applications.Evolution.Properties;
using Lansavik.Calcul;
using Lansavik.Communication;
using Lansavik.Communication.Ports;
using Lansavik.Communication.Protocols;
using Lansavik.Controls.Fpi;
using Lansavik.Controls.Scheduler;
using Lansavik.Controls.SensorList;
using Lansavik.Hardware;
using Lansavik.Hardware.BusManager;
using Lansavik.Hardware.Fpi;
using Lansavik.Hardware.SystemConfiguration;
using Xunit;
using ChartControl = Lansavik.Controls.Chart.Chart;

namespace Lansavik.Tests
{
    /// <summary>
    /// The main window as Program starts it, on a saved configuration of one chassis holding the
    /// stand-in module on its TCP port.
    /// </summary>
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// Serial FS000077 and model FPI-HS must match the Module written into the configuration,
        /// so the program finds the module on this server.
        /// </summary>
        private readonly FpiModuleServer server = new FpiModuleServer("FS000077", "FPI-HS", 0) { UdpPort = 0 };
        /// <summary>
        /// A fresh folder name per test, so Directory.GetDirectories(dataDirectory).Single() only
        /// ever sees this test's run folder.
        /// </summary>
        private readonly string dataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "LansavikTests-" + Guid.NewGuid().ToString("N"));
        private Thread main;
        private frmMain window;

        public MainWindowTests()
        {
            server.Start();
            // Only the folder name goes into the setting; the tests expect the program to create
            // its run folders inside dataDirectory.
            Settings.Default["MyDocumentsDataDirectoryName"] = Path.GetFileName(dataDirectory);
            Rack rack = new Rack { Name = "Chassis 1" };
            rack.Modules.Add(new Module("FS000077", "FPI-HS"));
            PortConfiguration port = new PortConfiguration(new SocketTCPConfiguration(IPAddress.Parse("127.0.0.1"), server.Port), new LansavikBinaryConfiguration());
            // Three objects are written one after another: the racks, an array of port
            // configurations, then an empty MonitorChannels list, so no channel is ticked at
            // start.
            using (FileStream stream = File.Create(frmMain.ConfigurationFile))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, new Racks { rack });
                formatter.Serialize(stream, new[] { port });
                formatter.Serialize(stream, new MonitorChannels());
            }
            Open();
        }

        public void Dispose()
        {
            // The thread may already have ended if a test closed the program itself.
            if (main.IsAlive)
            {
                Close();
            }
            // Reset because CalculatedChannelGetsTheAcquiredData turns it on and the setting
            // outlives the test.
            Settings.Default["UseCalculChannel"] = false;
            // Ports are removed after the program has closed and before the server goes away, so
            // the next test starts with no port open.
            BusManager.GetServer().RemoveAllPorts();
            server.Dispose();
            File.Delete(frmMain.ConfigurationFile);
            if (Directory.Exists(dataDirectory))
            {
                Directory.Delete(dataDirectory, true);
            }
        }

        private void Open()
        {
            // Clears ports left by an earlier run so the program opens the port from the
            // configuration itself.
            BusManager.GetServer().RemoveAllPorts();
            main = UI.StartProgram();
            // Only a window that is not disposed is taken, so after a reopen the window of the
            // earlier run is skipped.
            window = UI.WaitFor<frmMain>(f => !f.IsDisposed);
        }

        private void Close()
        {
            UI.Close(window);
            // The program thread must leave Main within 10 seconds of the window closing.
            Assert.True(main.Join(10000));
        }

        private T Field<T>(string name)
        {
            return UI.Field<T>(window, name);
        }

        private void OnWindow(Action action)
        {
            window.Invoke(action);
        }

        private TreeNode ChannelNode(int channel)
        {
            // The tree runs rack, then module, then channels, and channels are numbered from 1:
            // channel 2 is at index 1.
            return Field<Lansavik.Controls.ChannelConfiguration.ChannelConfiguration>("channelConfiguration").Nodes[0].Nodes[0].Nodes[channel - 1];
        }

        private void Tick(params int[] channels)
        {
            OnWindow(() =>
            {
                // Each channel node's Tag holds its number; the listed channels get checked and
                // all others unchecked, so Tick() with no numbers unchecks every channel.
                foreach (TreeNode node in ChannelNode(1).Parent.Nodes)
                    node.Checked = channels.Contains((int)node.Tag);
            });
            // Calculated channels are left out of the count, since the window adds one of its own
            // when calculation is on.
            StandInModule.WaitUntil(() => UI.Get(window, () => MonitorChannels.Count(c => !c.IsCalculatedChannel)) == channels.Length);
        }

        private MonitorChannels MonitorChannels
        {
            get { return Field<MonitorChannels>("monitorChannels"); }
        }

        private int ChartSeries
        {
            // Reads the series count of the chart inside the evolution chart control, on the
            // window's thread.
            get { return UI.Get(window, () => UI.Field<ChartControl>(Field<Control>("evolutionChart"), "chart1").SerieListGet().Count); }
        }

        [Fact]
        public void ConfigurationIsKeptAcrossRuns()
        {
            // Channel 2 with offset 0.5 must come back after closing and reopening, which reads
            // the file the close wrote.
            Tick(2);
            OnWindow(() => MonitorChannels[0].Offset = 0.5);
            Close();
            Open();
            Racks racks = Field<Racks>("racks");
            Assert.Equal("Chassis 1", racks[0].Name);
            // Ping shows the reopened module's controller reaches the server again.
            Assert.True(((IController)racks[0].Modules[0].Controller).Ping());
            MonitorChannel channel = UI.Get(window, () => MonitorChannels.Single());
            Assert.Equal(2, channel.ChannelNumber);
            Assert.Equal(0.5, channel.Offset);
        }

        [Fact]
        public void TickedChannelsBecomeMonitorChannelsAndSeries()
        {
            Tick(1, 2);
            Assert.Equal(new[] { 1, 2 }, MonitorChannels.Select(c => c.ChannelNumber));
            Assert.Equal(2, ChartSeries);
            // The configured unit of the first channel must read "psi".
            Assert.Equal("psi", MonitorChannels[0].Unit);
            Tick();
            Assert.Equal(0, ChartSeries);
        }

        [Fact]
        public void LiveValuesChangeAndErrorsShow()
        {
            Tick(1, 2);
            DataGridView grid = Field<DataGridView>("dgvMonitorChannels");
            // Empty until the grid shows both rows, then the formatted value of the first row.
            Func<string> text = () => UI.Get(window, () => grid.Rows.Count == 2 ? grid.Rows[0].Cells["colValue"].FormattedValue.ToString() : "");
            StandInModule.WaitUntil(() => text() != "NaN" && text() != "");
            string first = text();
            // Waiting for a second, different text shows that values keep updating rather than
            // stopping at the first one.
            StandInModule.WaitUntil(() => text() != first);
            // The decimal count comes from the format: a format of "0.000" would give 3 and the
            // pattern ^-?\d+\.\d{3}$.
            int decimals = MonitorChannels[0].StringFormat.Split('.')[1].Length;
            Assert.Matches(@"^-?\d+\.\d{" + decimals + "}$", text());

            // The next 100 monitoring reads fail, long enough for the second channel to be flagged
            // within 15 seconds.
            server.FailNext(Command.AcqMonitoringGet, 100);
            StandInModule.WaitUntil(() => UI.Get(window, () => MonitorChannels[1].OnError), 15000);
            DataGridViewCellFormattingEventArgs formatting = new DataGridViewCellFormattingEventArgs(0, 1, "", typeof(string), new DataGridViewCellStyle());
            // Calls the private CellFormatting handler directly for column 0 of row 1, the flagged
            // channel, and checks it colours the text red.
            OnWindow(() => typeof(frmMain).GetMethod("dgvMonitorChannels_CellFormatting", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(window, new object[] { grid, formatting }));
            Assert.Equal(System.Drawing.Color.Red, formatting.CellStyle.ForeColor);
        }

        [Fact]
        public void OffsetThenNormal()
        {
            Tick(1);
            // Offset takes the current value, so the test waits until that value is a number.
            StandInModule.WaitUntil(() => !double.IsNaN(UI.Get(window, () => MonitorChannels[0].CurrentValue)));
            OnWindow(() => Field<ToolStripButton>("tsbOffset").PerformClick());
            MonitorChannel channel = MonitorChannels[0];
            Assert.NotEqual(0, channel.Offset);
            // The offset must be exactly the value read at the time of the click; Normal then sets
            // it back to 0.
            Assert.Equal(channel.CurrentValue, channel.Offset);
            OnWindow(() => Field<ToolStripButton>("tsbNormal").PerformClick());
            Assert.Equal(0, channel.Offset);
        }

        [Fact]
        public void ModuleInformationAndChannelConfigurationOpenFromTheTree()
        {
            // BeginInvoke is used because the handler opens frmInformation as a dialog; Invoke
            // would wait for that dialog to close, while the test needs to close it. The sender is
            // null and the module is taken from the first channel's parent node.
            window.BeginInvoke(new Action(() => typeof(frmMain).GetMethod("channelConfiguration_ModuleNodeMouseDoubleClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(window, new object[] { null, new Lansavik.Controls.ChannelConfiguration.ChannelConfiguration.ModuleNodeMouseDoubleClickEventArgs { Module = (Module)ChannelNode(1).Parent.Tag } })));
            UI.Close(UI.WaitFor<frmInformation>());

            // The channel configuration button works on the selected node, so channel 2 is
            // selected first.
            OnWindow(() => UI.Field<TreeView>(Field<Control>("channelConfiguration"), "trvSystem").SelectedNode = ChannelNode(2));
            // BeginInvoke again, since the button opens frmChannelConfiguration as a dialog.
            window.BeginInvoke(new Action(() => Field<ToolStripButton>("tsbChannelConfiguration").PerformClick()));
            UI.Close(UI.WaitFor<frmChannelConfiguration>());
        }

        [Fact]
        public void ModuleWhoseInformationFailsIsShownInRed()
        {
            using (StandInModule stand = new StandInModule())
            {
                // With its port closed the controller cannot answer, so reading the module's
                // information fails.
                stand.Protocol.Port.Close();
                Module module = new Module("FS000042", "") { Controller = stand.Controller };
                Rack rack = new Rack { Name = "Chassis 2" };
                rack.Modules.Add(module);
                Lansavik.Controls.ChannelConfiguration.ChannelConfiguration tree = Field<Lansavik.Controls.ChannelConfiguration.ChannelConfiguration>("channelConfiguration");
                // Giving the tree new racks reads each module's information; the failure must be
                // stored in module.Error and turn the module node red.
                OnWindow(() => tree.Racks = new Racks { rack });
                Assert.NotNull(module.Error);
                Assert.Equal(System.Drawing.Color.Red, UI.Get(window, () => tree.Nodes[0].Nodes[0].ForeColor));
            }
        }

        [Fact]
        public void ShippedSensorsAreWrittenToTheChannel()
        {
            Tick(1);
            foreach (string serial in new[] { "P-1001", "T-2001", "S-3001" })
            {
                OnWindow(() => UI.Field<TreeView>(Field<Control>("channelConfiguration"), "trvSystem").SelectedNode = ChannelNode(1));
                window.BeginInvoke(new Action(() => Field<ToolStripButton>("tsbChannelConfiguration").PerformClick()));
                // Each pass reopens the dialog on channel 1 and picks another sensor from the
                // list, so three different sensors are written in turn.
                frmChannelConfiguration dialog = UI.WaitFor<frmChannelConfiguration>();
                dialog.BeginInvoke(new Action(UI.Field<Button>(dialog, "btnSelect").PerformClick));
                SensorList list = UI.WaitFor<SensorList>();
                list.Invoke(new Action(() =>
                {
                    DataGridView gages = UI.Field<DataGridView>(list, "dgGages");
                    // Selects the row whose bound Gage has the wanted serial number; Single fails
                    // if the list does not hold it exactly once.
                    gages.CurrentCell = gages.Rows.Cast<DataGridViewRow>().Single(r => ((Gage)r.DataBoundItem).SerialNumber == serial).Cells[0];
                    UI.Field<Button>(list, "btnOK").PerformClick();
                }));
                // The Sensor box shows the chosen sensor once the list has closed.
                string phenomenon = Lansavik.Hardware.CodeConverter.Converter.GetServer().Data.Phenomenon[list.SelectedSensor.Phenomenon];
                StandInModule.WaitUntil(() => UI.Get(dialog, () => UI.Field<Label>(dialog, "lblSerialNumber").Text == serial && UI.Field<Label>(dialog, "lblPhenomenom").Text == phenomenon));
                dialog.BeginInvoke(new Action(UI.Field<Button>(dialog, "btnClose").PerformClick));
                // The wait ends either when the grid shows the new sensor or when an error dialog
                // opens, so an error is reported by the next assert instead of a timeout.
                StandInModule.WaitUntil(() => UI.Get(window, () => serial.Equals(Field<DataGridView>("dgvMonitorChannels").Rows[0].Cells["colSensor"].FormattedValue)) || Application.OpenForms.OfType<Lansavik.Controls.Error.frmError>().Any());
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is Lansavik.Controls.Error.frmError);
            }
        }

        [Fact]
        public void SensorListMenuShowsTheChosenListReadOnly()
        {
            // SensorList.xml is looked for in the folder of the assembly that holds SensorList.
            string path = Path.Combine(Path.GetDirectoryName(new Uri(typeof(SensorList).Assembly.EscapedCodeBase).LocalPath), "SensorList.xml");
            Action<string> choose = file =>
            {
                window.BeginInvoke(new Action(() => Field<ToolStripMenuItem>("mnuSensorList").PerformClick()));
                UI.ChooseFile(file);
            };
            choose(path);
            SensorList list = UI.WaitFor<SensorList>();
            Assert.Equal(new[] { "P-1001", "T-2001", "S-3001" }, UI.Get(list, () => UI.Field<DataGridView>(list, "dgGages").Rows.Cast<DataGridViewRow>().Select(r => ((Gage)r.DataBoundItem).SerialNumber).ToArray()));
            // Opened from the menu the list is only for viewing: OK stays disabled.
            Assert.False(UI.Get(list, () => UI.Field<Button>(list, "btnOK").Enabled));
            UI.Close(list);
            // The chosen file's path is remembered in the settings.
            Assert.Equal(path, Settings.Default.SensorListPath);

            // The configuration file is not a sensor list, so an error dialog opens and the
            // remembered path must stay as it was.
            choose(frmMain.ConfigurationFile);
            UI.Close(UI.WaitFor<Lansavik.Controls.Error.frmError>());
            Assert.Equal(path, Settings.Default.SensorListPath);
        }

        /// <summary>
        /// The lines of a channel's file that hold a saved point: date, time and value.
        /// </summary>
        private static IEnumerable<string> DataLines(IEnumerable<string> lines)
        {
            // Data lines start with a yyyy-MM-dd date and a tab; header lines such as SerialNumber
            // followed by a tab do not match.
            return lines.Where(l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^\d{4}-\d\d-\d\d\t"));
        }

        /// <summary>
        /// Starts an acquisition from the tool strip and stops it once each channel has saved
        /// points; returns the run's folder.
        /// </summary>
        private string Acquire(int[] channels, Func<bool> until)
        {
            Tick(channels);
            OnWindow(() => Field<ToolStripButton>("tsbStart").PerformClick());
            StandInModule.WaitUntil(until, 15000);
            OnWindow(() => Field<ToolStripButton>("tsbStop").PerformClick());
            OnWindow(() => Field<ToolStripButton>("tsbStop").PerformClick());
            // Exactly one run folder must exist, since the data folder is new for each test.
            return Directory.GetDirectories(dataDirectory).Single();
        }

        [Fact]
        public void AcquisitionGoesToTheChartAndTheFiles()
        {
            // Waits until each channel has stored at least 500 points.
            string run = Acquire(new[] { 1, 2 }, () => UI.Get(window, () => MonitorChannels.All(c => c.AcquisitionIndexOffset >= 500)));
            ChartControl chart = UI.Field<ChartControl>(Field<Control>("evolutionChart"), "chart1");
            foreach (MonitorChannel channel in MonitorChannels)
            {
                // Each channel has its own file, named from the module serial and the channel
                // number, for example FS000077-1.txt.
                string[] lines = File.ReadAllLines(Path.Combine(run, "FS000077-" + channel.ChannelNumber + ".txt"));
                Assert.Contains("SerialNumber\tFS000077", lines);
                Assert.Contains("Id\t" + channel.ChannelNumber, lines);
                string[] data = DataLines(lines).ToArray();
                // Every acquired point must have been written: the data line count equals the
                // channel's AcquisitionIndexOffset.
                Assert.Equal((int)channel.AcquisitionIndexOffset, data.Length);
                Assert.All(data, l => double.Parse(l.Split('\t')[2]));
                // Consecutive points are one period apart across the data batches.
                string format = "yyyy-MM-dd\tHH:mm:ss" + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "ffffff";
                DateTime[] times = data.Select(l => DateTime.ParseExact(l.Substring(0, l.LastIndexOf('\t')), format, null)).ToArray();
                // Each step must be exactly one period: with a rate of 100, every gap is 10 ms,
                // even where one data batch ends and the next begins.
                Assert.All(times.Skip(1).Zip(times, (next, previous) => next - previous), step => Assert.Equal(TimeSpan.FromSeconds(1 / channel.Rate), step));
            }
            Assert.Equal(2, chart.SerieListGet().Count);
            Assert.True(File.Exists(Path.Combine(run, "Acquisition.txt")));
        }

        [Fact]
        public void LostSignalDuringAcquisitionIsLogged()
        {
            string run = Acquire(new[] { 1 }, () =>
            {
                // Once the first points are stored, each poll makes the next data read fail, so
                // the signal keeps getting lost.
                if (UI.Get(window, () => MonitorChannels[0].AcquisitionIndexOffset) > 0)
                    server.FailNext(Command.AcqData, 1);
                // Waits for both the module's log file and the channel's error flag.
                return File.Exists(Path.Combine(dataDirectory, Directory.GetDirectories(dataDirectory).Single(), "FS000077-Log.txt")) && UI.Get(window, () => MonitorChannels[0].OnError);
            });
            Assert.NotEmpty(File.ReadAllLines(Path.Combine(run, "FS000077-Log.txt")));
        }

        private void Schedule(bool delay, bool infinite)
        {
            ucScheduler scheduler = Field<ucScheduler>("ucScheduler");
            OnWindow(() =>
            {
                cScheduler schedule = scheduler.Scheduler;
                schedule.Delay = delay;
                // Two minutes ahead, so a delayed run cannot start during the test; the one-second
                // finite duration lets a run that starts at once end quickly.
                schedule.StartDate = DateTime.Now.AddMinutes(2);
                schedule.Infinite = infinite;
                schedule.Repeat = false;
                schedule.FiniteDuration = TimeSpan.FromSeconds(1);
                // The edited schedule is assigned back to the control.
                scheduler.Scheduler = schedule;
            });
        }

        [Fact]
        public void StartAcquisitionRunsTheScheduleOfTheTab()
        {
            Tick(1, 2);
            ucScheduler scheduler = Field<ucScheduler>("ucScheduler");
            Schedule(true, true);
            OnWindow(() => Field<ToolStripMenuItem>("mnuStart").PerformClick());
            Thread.Sleep(1500);
            // With a delay the scheduler runs and Stop is enabled, but nothing is being saved yet.
            Assert.True(UI.Get(window, () => scheduler.Running && Field<ToolStripButton>("tsbStop").Enabled && Field<SaveTextAcquisition>("saveAcquisition") == null));
            OnWindow(() => Field<ToolStripButton>("tsbStop").PerformClick());
            Assert.False(UI.Get(window, () => scheduler.Running || Field<ToolStripButton>("tsbStop").Enabled));
            // A run stopped before it began creates no data folder.
            Assert.False(Directory.Exists(dataDirectory));

            // A finite run acquires both channels together while the window goes on answering.
            Schedule(false, false);
            OnWindow(() => Field<ToolStripButton>("tsbStart").PerformClick());
            // Without a delay saving starts at once.
            Assert.True(UI.Get(window, () => Field<SaveTextAcquisition>("saveAcquisition") != null));
            // The finite run must end by itself: saving stops, the scheduler is idle and Start is
            // enabled again.
            StandInModule.WaitUntil(() => UI.Get(window, () => Field<SaveTextAcquisition>("saveAcquisition") == null && MonitorChannels[0].AcquisitionIndexOffset > 0 && !scheduler.Running && Field<ToolStripButton>("tsbStart").Enabled), 15000);
            string run = Directory.GetDirectories(dataDirectory).Single();
            DateTime[] first = new[] { 1, 2 }.Select(n => DateTime.Parse(DataLines(File.ReadLines(Path.Combine(run, "FS000077-" + n + ".txt"))).First().Split('\t')[1])).ToArray();
            // The first times of both channels lie within half a second, so the channels start
            // together.
            Assert.True(Math.Abs((first[1] - first[0]).TotalSeconds) < 0.5);
        }

        [Fact]
        public void FullChartStopsTheAcquisitionOnce()
        {
            ChartControl chart = UI.Field<ChartControl>(Field<Control>("evolutionChart"), "chart1");
            // Lowers the chart's private point limit to 300 so it fills within a short run.
            typeof(ChartControl).GetField("MaxPoints", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(chart, 300);
            Tick(1, 2);
            OnWindow(() => Field<ToolStripButton>("tsbStart").PerformClick());
            Form message = UI.WaitFor<Form>(f => f.GetType().Name == "MessageBoxForm");
            Thread.Sleep(1500);
            // After a further 1.5 seconds there is still one message box, so a full chart is
            // reported only once.
            Assert.Single(Application.OpenForms.OfType<Form>(), f => f.GetType().Name == "MessageBoxForm");
            UI.Close(message);
            StandInModule.WaitUntil(() => UI.Get(window, () => Field<SaveTextAcquisition>("saveAcquisition") == null && !Field<ucScheduler>("ucScheduler").Running));
            Thread.Sleep(500);
            Assert.DoesNotContain(Application.OpenForms.OfType<Form>(), f => f.GetType().Name == "MessageBoxForm");
            // Once the message is closed the run ends, no new box opens, and every channel's
            // acquisition has stopped on the module.
            Assert.All(MonitorChannels, c => Assert.False(((IAcquisitionController)c.Controller).AcquisitionRunning(c.ChannelNumber)));
        }

        [Fact]
        public void ChannelsOfARunningAcquisitionStayAndOneThatLeavesStops()
        {
            Tick(1, 2);
            IAcquisitionController controller = (IAcquisitionController)MonitorChannels[0].Controller;
            OnWindow(() => Field<ToolStripButton>("tsbStart").PerformClick());
            // The channel tree is disabled while acquiring; the test unchecks a node in code to
            // act as a configuration change.
            Assert.False(UI.Get(window, () => Field<Control>("channelConfiguration").Enabled));
            // A channel leaves as when a changed system configuration drops it.
            OnWindow(() => ChannelNode(2).Checked = false);
            StandInModule.WaitUntil(() => UI.Get(window, () => MonitorChannels.Count) == 1);
            // Channel 1 keeps acquiring while the channel that left is stopped.
            Assert.True(controller.AcquisitionRunning(1));
            Assert.False(controller.AcquisitionRunning(2));
            OnWindow(() => Field<ToolStripButton>("tsbStop").PerformClick());
            Assert.False(controller.AcquisitionRunning(1));
            // Stopping enables the tree again.
            Assert.True(UI.Get(window, () => Field<Control>("channelConfiguration").Enabled));
        }

        [Fact]
        public void CalculatedChannelGetsTheAcquiredData()
        {
            Settings.Default["UseCalculChannel"] = true;
            // The calculation class is chosen by its assembly-qualified name, so the program
            // builds a SumOfChannels.
            Settings.Default["CalculChannelType"] = typeof(SumOfChannels).AssemblyQualifiedName;
            Tick(1, 2);
            MonitorChannel calculated = UI.Get(window, () => MonitorChannels.Single(c => c.IsCalculatedChannel));
            // Two channel series plus one for the calculated channel.
            Assert.Equal(3, ChartSeries);
            Acquire(new[] { 1, 2 }, () => UI.Get(window, () => !double.IsNaN(calculated.CurrentValue)));
            // The calculated channel takes its module name from CalculName.
            Assert.Equal("Sum", calculated.ModuleName);
        }
    }

    /// <summary>
    /// A calculation handed in through Settings.CalculChannelType: the sum of the last values of
    /// its channels.
    /// </summary>
    public class SumOfChannels : ICalculChannel
    {
        /// <summary>
        /// The last value of each channel, keyed by serial number joined with channel number, for
        /// example "FS000077" and 1 give "FS0000771".
        /// </summary>
        private readonly Dictionary<string, double> last = new Dictionary<string, double>();
        public string CalculName { get { return "Sum"; } }
        public int NbrOfChannelsRequiredForCalculation { get { return CalculationChannels.Count; } }
        /// <summary>
        /// Ready once every channel added to the calculation has delivered a value.
        /// </summary>
        public bool IsReadyForCalculation { get { return last.Count == CalculationChannels.Count; } }
        public List<CalculChannelData> CalculationChannels { get; } = new List<CalculChannelData>();
        public void AddToCalcul(CalculChannelData channelData) { CalculationChannels.Add(channelData); }
        public void RemoveFromCalcul(CalculChannelData channelData) { CalculationChannels.Remove(channelData); }
        public bool IsUnitSpecific { get { return false; } }
        public Unit CalculSpecificUnit { get { return Unit.Unknown; } }
        /// <summary>
        /// For example, last values 2.5 and 1.0 give 3.5; before every channel has a value the
        /// result is NaN.
        /// </summary>
        public double CurrentCalculValue { get { return IsReadyForCalculation ? last.Values.Sum() : double.NaN; } }
        public void ResetCalcul() { last.Clear(); }
        public AcquisitionData CalculatedData { get; private set; }

        public bool AddData(AcquisitionData data)
        {
            // Keeps only the last measurement of the batch; LINQ's Last throws on a batch with no
            // measurements.
            last[data.SerialNumber + data.ChannelNumber] = data.Measurements.Last();
            // Each call replaces the result with a one-value batch at the incoming rate; it holds
            // NaN until every channel has reported.
            CalculatedData = new AcquisitionData { Rate = data.Rate };
            CalculatedData.Measurements.Add(CurrentCalculValue);
            return IsReadyForCalculation;
        }
    }
}
