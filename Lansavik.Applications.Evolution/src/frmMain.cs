using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Lansavik.Applications.Evolution.Properties;
using Lansavik.Calcul;
using Lansavik.Communication;
using Lansavik.Controls.ChannelConfiguration;
using Lansavik.Controls.Error;
using Lansavik.Controls.Fpi;
using Lansavik.Controls.Scheduler;
using Lansavik.Controls.SystemConfiguration;
using Lansavik.Hardware;
using Lansavik.Hardware.BusManager;
using Lansavik.Hardware.CodeConverter;
using Lansavik.Hardware.SystemConfiguration;

namespace Lansavik.Applications.Evolution
{
    /// <summary>
    /// The Evolution main window: the system configuration, the channels chosen for monitoring with
    /// their live values and chart, and the acquisitions, started by hand or by the scheduler.
    /// </summary>
    public partial class frmMain : Form
    {
        #region Members

        private Racks racks = new Racks();
        private MonitorChannels monitorChannels = new MonitorChannels();

        /// <summary>One per acquisition run; null when no acquisition runs.</summary>
        private SaveTextAcquisition saveAcquisition;

        /// <summary>Controllers whose acquisition events this window listens to.</summary>
        private readonly List<IAcquisitionController> acquisitionControllers = new List<IAcquisitionController>();

        /// <summary>Set once the chart has refused data for being full, and while it takes some.</summary>
        private bool chartFull;

        /// <summary>The calculated channel, when Settings.UseCalculChannel is set.</summary>
        private ICalculChannel calculChannel;

        #endregion

        public frmMain()
        {
            InitializeComponent();
            tsbOffset.Image = Resources.Offset.ToBitmap();
            tsbNormal.Image = Resources.Normal.ToBitmap();
            bsMonitorChannels.DataSource = monitorChannels;
        }

        /// <summary>
        /// The racks, ports and monitor channels are kept in this file between runs.
        /// </summary>
        internal static string ConfigurationFile
        {
            get { return Path.Combine(Application.LocalUserAppDataPath, "Configuration.dat"); }
        }

        #region Configuration

        private void frmMain_Load(object sender, EventArgs e)
        {
            MonitorChannels saved = null;
            try
            {
                saved = LoadConfiguration();
            }
            catch (Exception ex)
            {
                new frmError(new Exception("The saved configuration could not be loaded.", ex)).ShowDialog(this);
            }
            ucSystemConfiguration.Set_Configuration(racks);
            if (saved != null)
            {
                RestoreMonitorChannels(saved);
            }
            tmrMonitor.Start();
        }

        /// <summary>
        /// Reads the racks and ports saved by SaveConfiguration and opens the ports again, so that
        /// Set_Configuration finds the modules on them. Returns the saved monitor channels.
        /// </summary>
        private MonitorChannels LoadConfiguration()
        {
            if (!File.Exists(ConfigurationFile))
            {
                return null;
            }
            PortConfiguration[] ports;
            MonitorChannels saved;
            using (FileStream stream = File.OpenRead(ConfigurationFile))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                racks = (Racks)formatter.Deserialize(stream);
                ports = (PortConfiguration[])formatter.Deserialize(stream);
                saved = (MonitorChannels)formatter.Deserialize(stream);
            }
            List<Exception> errors = new List<Exception>();
            foreach (PortConfiguration port in ports)
            {
                try
                {
                    BusManager.GetServer().AddPort(port);
                    BusManager.GetServer().Enumerate(port);
                }
                catch (Exception ex)
                {
                    errors.Add(new Exception("Port " + port + " could not be opened.", ex));
                }
            }
            if (errors.Count > 0)
            {
                new frmError(new ListException("Some ports of the configuration could not be opened.", errors.ToArray())).ShowDialog(this);
            }
            return saved;
        }

        private void SaveConfiguration()
        {
            using (FileStream stream = File.Create(ConfigurationFile))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, racks);
                formatter.Serialize(stream, BusManager.GetServer().Ports);
                formatter.Serialize(stream, monitorChannels);
            }
        }

        /// <summary>
        /// Ticks the channels that were monitored when the configuration was saved, with their
        /// offsets.
        /// </summary>
        private void RestoreMonitorChannels(MonitorChannels saved)
        {
            foreach (TreeNode rackNode in channelConfiguration.Nodes)
            {
                foreach (TreeNode moduleNode in rackNode.Nodes)
                {
                    foreach (TreeNode channelNode in moduleNode.Nodes)
                    {
                        channelNode.Checked = saved.FindChannel(((Module)moduleNode.Tag).SerialNumber, (int)channelNode.Tag) != null;
                    }
                }
            }
            UpdateMonitorChannels();
            foreach (MonitorChannel channel in monitorChannels)
            {
                MonitorChannel old = saved.FindChannel(channel.SerialNumber, channel.ChannelNumber);
                if (old != null)
                {
                    channel.Offset = old.Offset;
                }
            }
        }

        private void ucSystemConfiguration_SettingsChanged(object sender, EventArgs e)
        {
            ucSystemConfiguration.Get_Configuration(out racks);
            channelConfiguration.Racks = racks;
            UpdateMonitorChannels();
        }

        private void mnuConfiguration_Click(object sender, EventArgs e)
        {
            frmConfiguration frm = new frmConfiguration(racks);
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                ucSystemConfiguration.Set_Configuration(frm.Configuration);
            }
        }

        private void mnuSensorList_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.FileName = Settings.Default.SensorListPath;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    new Lansavik.Controls.SensorList.SensorList().ShowDialog(dialog.FileName, true);
                    Settings.Default.SensorListPath = dialog.FileName;
                    Settings.Default.Save();
                }
                catch (Exception ex)
                {
                    new frmError(ex).ShowDialog(this);
                }
            }
        }

        #endregion

        #region Monitoring

        /// <summary>
        /// Makes the monitor channels and the chart series follow the ticked channels: a new tick
        /// starts its channel's monitoring, a removed one stops it, and its acquisition if one runs.
        /// </summary>
        private void UpdateMonitorChannels()
        {
            List<SelectedChannel> selected = channelConfiguration.SelectedChannels;
            foreach (MonitorChannel channel in monitorChannels.Where(c => !c.IsCalculatedChannel && !selected.Any(s => s.Module.SerialNumber == c.SerialNumber && s.ChannelNumber == c.ChannelNumber)).ToList())
            {
                try
                {
                    if (saveAcquisition != null)
                    {
                        StopAcquisition(channel);
                    }
                    ((IMonitoringController)channel.Controller).Stop(channel.ChannelNumber);
                }
                catch (Exception)
                {
                    // The module may already be gone; the channel goes all the same.
                }
                monitorChannels.Remove(channel);
            }
            foreach (SelectedChannel channel in selected)
            {
                MonitorChannel monitorChannel = monitorChannels.FindChannel(channel.Module.SerialNumber, channel.ChannelNumber);
                if (monitorChannel == null)
                {
                    monitorChannels.Add(channel.Rack, channel.Module, channel.ChannelNumber);
                    monitorChannel = monitorChannels[monitorChannels.Count - 1];
                }
                monitorChannel.Controller = (IController)channel.Module.Controller;
                UpdateMonitorChannel(monitorChannel);
                ((IMonitoringController)monitorChannel.Controller).Start(channel.ChannelNumber);
            }
            UpdateCalculatedChannel(selected);
            evolutionChart.UpdateSeries(selected);
            bsMonitorChannels.ResetBindings(false);
        }

        /// <summary>
        /// Takes the channel's unit, format, rate, low pass and sensor from its module.
        /// </summary>
        private static void UpdateMonitorChannel(MonitorChannel monitorChannel)
        {
            ChannelInformationBase information = monitorChannel.Controller.Information.Channels[monitorChannel.ChannelNumber - 1];
            UnitDescription unit = Converter.GetServer().Data.Unit[information.Unit];
            monitorChannel.Unit = unit.Name;
            monitorChannel.StringFormat = unit.Format;
            monitorChannel.Rate = information.Rate;
            monitorChannel.LowPassFilter = information.LowPass;
            monitorChannel.SensorSerialNumber = information.Sensor != null ? information.Sensor.SerialNumber : null;
        }

        private void tmrMonitor_Tick(object sender, EventArgs e)
        {
            UpdateMonitorChannelsIfTicksChanged();
            foreach (MonitorChannel channel in monitorChannels)
            {
                if (channel.IsCalculatedChannel)
                {
                    channel.CurrentValue = channel.CalculatedValue;
                    continue;
                }
                try
                {
                    CurrentValue value = ((IMonitoringController)channel.Controller).GetCurrentValue(channel.ChannelNumber);
                    channel.CurrentValue = value.Value;
                    channel.OnError = value.Exception != null || !((IMonitoringController)channel.Controller).MonitoringRunning(channel.ChannelNumber);
                }
                catch (Exception)
                {
                    channel.OnError = true;
                }
            }
            dgvMonitorChannels.Invalidate();
        }

        /// <summary>
        /// The channel tree raises no event of its own when a channel is ticked, so the ticks are
        /// compared with the monitor channels on each tick of the monitoring timer.
        /// </summary>
        private void UpdateMonitorChannelsIfTicksChanged()
        {
            List<SelectedChannel> selected = channelConfiguration.SelectedChannels;
            if (selected.Count != monitorChannels.Count(c => !c.IsCalculatedChannel) || selected.Any(s => monitorChannels.FindChannel(s.Module.SerialNumber, s.ChannelNumber) == null))
            {
                UpdateMonitorChannels();
            }
        }

        private void dgvMonitorChannels_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= monitorChannels.Count)
            {
                return;
            }
            MonitorChannel channel = monitorChannels[e.RowIndex];
            if (e.ColumnIndex == colValue.Index)
            {
                e.Value = (channel.CurrentValue - channel.Offset).ToString(channel.StringFormat);
                e.FormattingApplied = true;
            }
            e.CellStyle.ForeColor = channel.OnError ? Color.Red : dgvMonitorChannels.DefaultCellStyle.ForeColor;
        }

        private MonitorChannel SelectedMonitorChannel
        {
            get { return bsMonitorChannels.Current as MonitorChannel; }
        }

        private void tsbOffset_Click(object sender, EventArgs e)
        {
            if (SelectedMonitorChannel != null)
            {
                SelectedMonitorChannel.Offset = SelectedMonitorChannel.CurrentValue;
            }
        }

        private void tsbNormal_Click(object sender, EventArgs e)
        {
            if (SelectedMonitorChannel != null)
            {
                SelectedMonitorChannel.Offset = 0;
            }
        }

        private void channelConfiguration_ModuleNodeMouseDoubleClicked(object sender, EventArgs e)
        {
            try
            {
                BusManager.GetServer().CreateDialog(((ChannelConfiguration.ModuleNodeMouseDoubleClickEventArgs)e).Module).ShowDialog(this);
            }
            catch (Exception ex)
            {
                new frmError(ex).ShowDialog(this);
            }
        }

        /// <summary>
        /// Opens the channel configuration of the channel selected in the tree; its monitor
        /// channel then takes the new settings.
        /// </summary>
        private void tsbChannelConfiguration_Click(object sender, EventArgs e)
        {
            TreeNode node = channelConfiguration.GetSelectedNode();
            if (node == null || node.Level != 2)
            {
                return;
            }
            try
            {
                Module module = (Module)node.Parent.Tag;
                new frmChannelConfiguration((Lansavik.Hardware.Fpi.Controller)module.Controller, (int)node.Tag).ShowDialog(this);
                MonitorChannel monitorChannel = monitorChannels.FindChannel(module.SerialNumber, (int)node.Tag);
                if (monitorChannel != null)
                {
                    UpdateMonitorChannel(monitorChannel);
                    evolutionChart.UpdateSeries(channelConfiguration.SelectedChannels);
                }
            }
            catch (Exception ex)
            {
                new frmError(ex).ShowDialog(this);
            }
        }

        #endregion

        #region Acquisition

        /// <summary>
        /// Starts an acquisition on every monitor channel together into a new folder of text
        /// files; the schedule ends it.
        /// </summary>
        private void StartAcquisition()
        {
            if (saveAcquisition != null || monitorChannels.Count == 0)
            {
                return;
            }
            saveAcquisition = new SaveTextAcquisition();
            saveAcquisition.Init(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Settings.Default.MyDocumentsDataDirectoryName), txtComment.Text, chkStatus.Checked);
            evolutionChart.ClearData();
            evolutionChart.Start();
            chartFull = false;
            if (calculChannel != null)
            {
                calculChannel.ResetCalcul();
            }
            foreach (MonitorChannel channel in monitorChannels.Where(c => !c.IsCalculatedChannel))
            {
                IAcquisitionController controller = (IAcquisitionController)channel.Controller;
                if (!acquisitionControllers.Contains(controller))
                {
                    controller.AcquisitionDataAvailable += AcquisitionDataAvailable;
                    controller.AcquisitionError += AcquisitionError;
                    acquisitionControllers.Add(controller);
                }
                ModuleInformationBase information = channel.Controller.Information;
                controller.Start(channel.ChannelNumber, chkStatus.Checked, ref information);
                channel.AcquisitionStartDate = controller.StartedDate(channel.ChannelNumber) ?? DateTime.Now;
                channel.AcquisitionIndexOffset = 0;
                channel.OnError = false;
                saveAcquisition.AddChannel(channel.ChannelNumber, information, channel.StringFormat);
            }
            UpdateAcquisitionButtons();
        }

        /// <summary>
        /// Stops the acquisition of every monitor channel and closes its files; harmless when no
        /// acquisition runs.
        /// </summary>
        private void StopAcquisition()
        {
            if (saveAcquisition == null)
            {
                return;
            }
            foreach (MonitorChannel channel in monitorChannels.Where(c => !c.IsCalculatedChannel))
            {
                try
                {
                    StopAcquisition(channel);
                }
                catch (Exception)
                {
                    // A module that fails here has already reported its error.
                }
            }
            saveAcquisition.Close();
            saveAcquisition = null;
            evolutionChart.Stop();
            UpdateAcquisitionButtons();
        }

        private void StopAcquisition(MonitorChannel channel)
        {
            ((IAcquisitionController)channel.Controller).Stop(channel.ChannelNumber);
            SaveAvailableData(channel);
        }

        /// <summary>
        /// Raised on the acquisition worker's thread: the data are read and shown on the UI
        /// thread.
        /// </summary>
        private void AcquisitionDataAvailable(object sender, AcquisitionDataAvailableEventArgs e)
        {
            BeginInvoke(new Action(() =>
            {
                MonitorChannel channel = monitorChannels.FindChannel(e.ModuleSerialNumber, e.ChannelNumber);
                if (channel != null && saveAcquisition != null && !SaveAvailableData(channel))
                {
                    // The chart is full: the acquisition stops as Stop acquisition stops it.
                    ucScheduler.Stop();
                }
            }));
        }

        /// <summary>
        /// Saves the data the channel's controller holds and adds them to the chart; false when
        /// the chart has just refused them for being full.
        /// </summary>
        private bool SaveAvailableData(MonitorChannel channel)
        {
            AcquisitionData data = ((IAcquisitionController)channel.Controller).Data(channel.ChannelNumber);
            if (data.Measurements.Count == 0)
            {
                return true;
            }
            // SaveData places the data by their own Index from the start of the run.
            saveAcquisition.SaveData(data, channel.AcquisitionStartDate);
            channel.AcquisitionIndexOffset += (ulong)data.Measurements.Count;
            bool added = AddToChart(data);
            MonitorChannel calculated = monitorChannels.FirstOrDefault(c => c.IsCalculatedChannel);
            if (calculated != null && calculChannel.AddData(data))
            {
                // The calculation's data go to the chart series of its monitor channel.
                AcquisitionData result = calculChannel.CalculatedData;
                result.SerialNumber = calculated.SerialNumber;
                result.ChannelNumber = calculated.ChannelNumber;
                added &= AddToChart(result);
            }
            return added;
        }

        /// <summary>
        /// A full chart tells so in a message box, whose loop lets further data events run: the
        /// chart is left alone from the first call on, and again once it has refused data, until
        /// the next acquisition.
        /// </summary>
        private bool AddToChart(AcquisitionData data)
        {
            if (chartFull)
            {
                return true;
            }
            chartFull = true;
            chartFull = !evolutionChart.AddData(data);
            return !chartFull;
        }

        private void AcquisitionError(object sender, AcquisitionErrorEventArgs e)
        {
            BeginInvoke(new Action(() =>
            {
                if (saveAcquisition != null && Settings.Default.AcquisitionErrorLog)
                {
                    saveAcquisition.SaveAcqError(e.ModuleSerialNumber, "Channel " + e.ChannelNumber + ": " + e.Error.Message);
                }
                MonitorChannel channel = monitorChannels.FindChannel(e.ModuleSerialNumber, e.ChannelNumber);
                if (channel != null)
                {
                    channel.OnError = true;
                }
            }));
        }

        /// <summary>
        /// The channels of a running acquisition stay as they were when it started.
        /// </summary>
        private void UpdateAcquisitionButtons()
        {
            tsbStart.Enabled = mnuStart.Enabled = !ucScheduler.Running;
            tsbStop.Enabled = mnuStop.Enabled = ucScheduler.Running;
            channelConfiguration.Enabled = saveAcquisition == null;
        }

        /// <summary>
        /// Runs the schedule set on the Scheduler tab, which starts and ends the acquisitions.
        /// </summary>
        private void tsbStart_Click(object sender, EventArgs e)
        {
            try
            {
                ucScheduler.Run();
            }
            catch (Exception ex)
            {
                ucScheduler.Stop();
                new frmError(ex).ShowDialog(this);
            }
            UpdateAcquisitionButtons();
        }

        /// <summary>
        /// Stops the schedule; its ScheduleDone stops the acquisition.
        /// </summary>
        private void tsbStop_Click(object sender, EventArgs e)
        {
            ucScheduler.Stop();
        }

        private void ucScheduler_StartJob(object sender, StartEventArgs e)
        {
            try
            {
                StartAcquisition();
            }
            catch (Exception ex)
            {
                StopAcquisition();
                new frmError(ex).ShowDialog(this);
            }
        }

        private void ucScheduler_EndJob(object sender, EventArgs e)
        {
            StopAcquisition();
            UpdateAcquisitionButtons();
        }

        /// <summary>
        /// With Settings.UseCalculChannel, the calculation named by Settings.CalculChannelType is
        /// fed the data of the monitored channels and shown as one more monitor channel.
        /// </summary>
        private void UpdateCalculatedChannel(List<SelectedChannel> selected)
        {
            MonitorChannel monitorChannel = monitorChannels.FirstOrDefault(c => c.IsCalculatedChannel);
            if (!Settings.Default.UseCalculChannel || selected.Count == 0)
            {
                monitorChannels.Remove(monitorChannel);
                return;
            }
            if (calculChannel == null)
            {
                calculChannel = (ICalculChannel)Activator.CreateInstance(Type.GetType(Settings.Default.CalculChannelType, true));
            }
            foreach (CalculChannelData data in calculChannel.CalculationChannels.ToList())
            {
                calculChannel.RemoveFromCalcul(data);
            }
            foreach (SelectedChannel channel in selected)
            {
                calculChannel.AddToCalcul(new CalculChannelData { SerialNumber = channel.Module.SerialNumber, ChannelNumber = channel.ChannelNumber, Index = calculChannel.CalculationChannels.Count });
            }
            SelectedChannel first = selected[0];
            if (monitorChannel == null)
            {
                monitorChannel = new MonitorChannel(first.Module.SerialNumber, 0);
                monitorChannel.IsCalculatedChannel = true;
                monitorChannel.CalculatedChannel = calculChannel;
                monitorChannel.ModuleName = calculChannel.CalculName;
                monitorChannel.StringFormat = "0.000";
                monitorChannel.Unit = calculChannel.IsUnitSpecific ? Converter.GetServer().Data.Unit[calculChannel.CalculSpecificUnit].Name : "";
                monitorChannels.Add(monitorChannel);
            }
            selected.Add(new SelectedChannel { Rack = first.Rack, Module = first.Module, ChannelNumber = 0, IsCalculatedChannel = true, CalculatedRate = monitorChannels[0].Rate });
        }

        #endregion

        private void mnuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void mnuAbout_Click(object sender, EventArgs e)
        {
            aboutBox.ApplicationPath = Application.ExecutablePath;
            aboutBox.Show();
        }

        /// <summary>
        /// Stops the scheduler, the acquisition and the monitoring, and keeps the configuration
        /// unless a fatal error ends the application.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            tmrMonitor.Stop();
            ucScheduler.Stop();
            StopAcquisition();
            foreach (MonitorChannel channel in monitorChannels.Where(c => !c.IsCalculatedChannel))
            {
                try
                {
                    ((IMonitoringController)channel.Controller).Stop(channel.ChannelNumber);
                }
                catch (Exception)
                {
                    // Closing goes on whatever the module answers.
                }
            }
            if (!Program.FatalErrorArrivedApplicationExit)
            {
                try
                {
                    SaveConfiguration();
                }
                catch (Exception ex)
                {
                    new frmError(new Exception("The configuration could not be saved.", ex)).ShowDialog(this);
                }
            }
            BusManager.GetServer().Close();
        }
    }
}
