/*
 * Keeps the series shown on the wrapped chart in step with a set of selected acquisition channels,
 * and forwards measurements and run-state commands to it. Each series is identified by a module
 * serial number stored as its name plus a channel number, and FindSerie is the lookup every other
 * method relies on. A series is described either from the controller's module information or, for
 * calculated channels, from a supplied rate with an empty unit. UpdateSeries reconciles the chart
 * with a new channel list, reusing AddSerie and ModifySerie. AddData then routes each measurement
 * batch to the series matching its serial and channel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lansavik.Hardware;
using Lansavik.Hardware.SystemConfiguration;
using Lansavik.Hardware.CodeConverter;
using Lansavik.Controls.Chart;

namespace Lansavik.Controls.EvolutionChart
{
    public partial class EvolutionChart : UserControl
    {
        public EvolutionChart()
        {
            // Creates the child chart and docks it to fill this control, so chart1 is usable once
            // the constructor returns.
            InitializeComponent();
        }
        #region Methods

        /// <summary>
        /// Does a linear scan and returns the first series whose name equals the serial number and
        /// whose channel number matches, or null if none does, so each pair is expected to appear
        /// at most once.
        /// </summary>
        private Chart.Chart.cChartSerieInfo FindSerie(string serialNumber, int channelNumber)
        {
            List<Chart.Chart.cChartSerieInfo> series = chart1.SerieListGet();
            foreach (var item in series)
            {
                if (item.Name == serialNumber && item.Channel_Number == channelNumber)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Describes a hardware channel from the module information, using its serial number as the
        /// series name and taking the rate and unit from that channel's entry.
        /// </summary>
        private Chart.Chart.cChartSerieInfo BuildChartSerieInfo(int channelNumber, ModuleInformationBase info)
        {
            if (info == null)
            {
                throw new NullReferenceException("No ModuleInformationBase found in SelectedChannel.Module.Controller");
            }
            Chart.Chart.cChartSerieInfo chartSerieInfo = new Chart.Chart.cChartSerieInfo();
            chartSerieInfo.Channel_Number = channelNumber;
            chartSerieInfo.Name = info.SerialNumber;
            // Channel numbers are 1-based while the Channels list is 0-based, so channel 3 reads
            // Channels[2]; a number of 0 or above the list size throws.
            chartSerieInfo.Frequency = info.Channels[channelNumber - 1].Rate;
            // The channel holds a unit key, which is resolved to a display name through the
            // converter server's unit table.
            chartSerieInfo.Unit = Converter.GetServer().Data.Unit[info.Channels[channelNumber - 1].Unit].Name;
            return chartSerieInfo;
        }

        /// <summary>
        /// Builds a series description from explicit values; calculated channels use it with an
        /// empty unit.
        /// </summary>
        private Chart.Chart.cChartSerieInfo BuildChartSerieInfo(int channelNumber, string name, double frequency, string unit)
        {
            Chart.Chart.cChartSerieInfo chartSerieInfo = new Chart.Chart.cChartSerieInfo();
            chartSerieInfo.Channel_Number = channelNumber;
            chartSerieInfo.Name =name;
            chartSerieInfo.Frequency = frequency;
            chartSerieInfo.Unit = unit;
            return chartSerieInfo;
        }

        /// <summary>
        /// Throws if a series for this serial and channel already exists, so a caller unsure of the
        /// chart's contents should use UpdateSeries instead.
        /// </summary>
        public void AddSerie(SelectedChannel channel)
        {
            Chart.Chart.cChartSerieInfo cachedSerie = FindSerie(channel.Module.SerialNumber, channel.ChannelNumber);
            if (cachedSerie != null)
            {
                throw new Exception("Error adding graph serie, the serie already exists.");
            }
            Chart.Chart.cChartSerieInfo chartSerieInfo;
            if (!channel.IsCalculatedChannel)
            {
                chartSerieInfo = BuildChartSerieInfo(channel.ChannelNumber, ((IController)channel.Module.Controller).Information);
            }
            else
            {
                // A calculated channel uses its own rate when it has one, and otherwise falls back
                // to the rate of the hardware channel with the same number.
                if (channel.CalculatedRate != null)
                {
                    chartSerieInfo = BuildChartSerieInfo(channel.ChannelNumber, channel.Module.SerialNumber, (double)channel.CalculatedRate, "");
                }
                else
                {
                    chartSerieInfo = BuildChartSerieInfo(channel.ChannelNumber, channel.Module.SerialNumber, ((IController)channel.Module.Controller).Information.Channels[channel.ChannelNumber - 1].Rate, "");
                }
            }
            chart1.SerieAdd(chartSerieInfo);
        }

        /// <summary>
        /// Throws both when no series matches and when the chart reports that removal at the found
        /// index failed.
        /// </summary>
        public void RemoveSerie(SelectedChannel channel)
        {
            Chart.Chart.cChartSerieInfo cachedSerie = FindSerie(channel.Module.SerialNumber, channel.ChannelNumber);
            if (cachedSerie == null)
            {
                throw new Exception("Error removing graph serie, the serie does not exists.");
            }
            int serieIndex = chart1.SerieIndex(cachedSerie);
            if (!chart1.SerieRemoveAt(serieIndex))
            {
                throw new Exception("Error removing graph serie.");
            }
        }

        /// <summary>
        /// Rebuilds the description exactly as AddSerie does and replaces the existing series at
        /// its current index, keeping its position.
        /// </summary>
        public void ModifySerie(SelectedChannel channel)
        {
            Chart.Chart.cChartSerieInfo cachedSerie = FindSerie(channel.Module.SerialNumber, channel.ChannelNumber);
            if (cachedSerie == null)
            {
                throw new Exception("Error modifying graph serie, the serie does not exists.");
            }
            int serieIndex = chart1.SerieIndex(cachedSerie);
            Chart.Chart.cChartSerieInfo chartSerieInfo;
            if (!channel.IsCalculatedChannel)
            {
                chartSerieInfo = BuildChartSerieInfo(channel.ChannelNumber, ((IController)channel.Module.Controller).Information);
            }
            else 
            {
                // The null-coalescing operator expresses the same rate fallback that AddSerie
                // spells out with an if/else.
                chartSerieInfo = BuildChartSerieInfo(channel.ChannelNumber, channel.Module.SerialNumber, channel.CalculatedRate ?? ((IController)channel.Module.Controller).Information.Channels[channel.ChannelNumber - 1].Rate, "");
            }
            if (!chart1.SerieModify(serieIndex, chartSerieInfo))
            {
                throw new Exception("Error modifying graph serie.");
            }
        }

        /// <summary>
        /// Updates the channel’s series on graph.
        /// </summary>
        /// <param name="channels">The new selected channels.</param>
        public void UpdateSeries(List<SelectedChannel> channels)
        {
            // Works in three phases: drop series for channels no longer selected; if none were
            // dropped, check whether every selected channel already matches its series; and only
            // if something differs, add or modify every channel. For example, if the chart holds
            // (A,1) and (A,2) and the list is [(A,1)], (A,2) is removed and (A,1) is then
            // modified. If the chart is empty and the list is [(B,3)], the check finds no series
            // and (B,3) is added.
            bool hasToReset = false;
            List<Chart.Chart.cChartSerieInfo> series = chart1.SerieListGet();
            List<Chart.Chart.cChartSerieInfo> removeSeries = new List<Chart.Chart.cChartSerieInfo>();
            // Removals are collected first and applied after the scan, so the list being
            // enumerated is not changed during the loop.
            if (series.Count != 0)
            {
                bool exist;
                foreach (var serie in series)
                {
                    exist = false;
                    foreach (var channel in channels)
                    {
                        if (channel.Module.SerialNumber == serie.Name && channel.ChannelNumber == serie.Channel_Number)
                        {
                            exist = true;
                            break;
                        }
                    }
                    if (!exist)
                    {
                        removeSeries.Add(serie);
                    }
                }

                // Any removal forces the full pass, so the comparison phase below is skipped.
                if (removeSeries.Count > 0)
                {
                    hasToReset = true;
                    foreach (var item in removeSeries)
                    {
                        int index = chart1.SerieIndex(item);
                        if (index == -1)
                        {
                            throw new Exception("Error removing graph serie, the serie does not exists.");
                        }
                        if (!chart1.SerieRemoveAt(index))
                        {
                            throw new Exception("Error removing graph serie.");
                        }
                    }
                }
            }

            // Breaks at the first channel without a series or with changed properties, since the
            // full pass handles all channels anyway.
            if (!hasToReset)
            {
                foreach (var channel in channels)
                {
                    Chart.Chart.cChartSerieInfo cachedSerie = FindSerie(channel.Module.SerialNumber, channel.ChannelNumber);
                    int index = chart1.SerieIndex(cachedSerie);
                    if (index == -1)
                    {
                        hasToReset = true;
                        break;
                    }
                    try
                    {
                        Chart.Chart.cChartSerieInfo updatedSerie;
                        if (!channel.IsCalculatedChannel)
                        {
                            updatedSerie = BuildChartSerieInfo(channel.ChannelNumber, ((IController)channel.Module.Controller).Information);
                        }
                        else
                        {
                            updatedSerie = BuildChartSerieInfo(channel.ChannelNumber, channel.Module.SerialNumber, channel.CalculatedRate ?? ((IController)channel.Module.Controller).Information.Channels[channel.ChannelNumber - 1].Rate, "");
                        }
                        // The full pass runs when any of name, channel number, frequency, period
                        // or unit differs from what the chart holds.
                        if (updatedSerie.Name != cachedSerie.Name || updatedSerie.Channel_Number != cachedSerie.Channel_Number ||
                            updatedSerie.Frequency != cachedSerie.Frequency || updatedSerie.Period != cachedSerie.Period ||
                            updatedSerie.Unit != cachedSerie.Unit)
                        {
                            hasToReset = true;
                            break;
                        }
                    }
                    catch
                    {
                        // If the new description cannot be built, for example because the
                        // controller information is missing, the old series is dropped and the
                        // loop goes on with the next channel.
                        chart1.SerieRemoveAt(index);
                    }
                }
            }

            // Every channel is checked again here, because earlier phases may have removed series;
            // missing ones are added and the rest are rewritten even if they are unchanged.
            if (hasToReset)
            {
                foreach (var channel in channels)
                {
                    Chart.Chart.cChartSerieInfo cachedSerie = FindSerie(channel.Module.SerialNumber, channel.ChannelNumber);
                    int index = chart1.SerieIndex(cachedSerie);
                    if (index == -1)
                    {
                        AddSerie(channel);
                    }
                    else
                    {
                        ModifySerie(channel);
                    }
                }
            }
        }

        /// <summary>
        /// Stops at the first channel that throws, leaving the series added before it on the chart.
        /// </summary>
        public void AddSeries(List<SelectedChannel> channels)
        {
            foreach (var channel in channels)
            {
                AddSerie(channel);
            }
        }

        /// <summary>
        /// Stops at the first channel that has no series, leaving the series removed before it off
        /// the chart.
        /// </summary>
        public void RemoveSeries(List<SelectedChannel> channels)
        {
            foreach (var channel in channels)
            {
                RemoveSerie(channel);
            }
        }

        /// <summary>
        /// Returns false when the chart rejects the values, and shows a message only when the
        /// rejection comes from reaching the chart's maximum time.
        /// </summary>
        public bool AddData(AcquisitionData data)
        {
            Chart.Chart.cChartSerieInfo serie = FindSerie(data.SerialNumber, data.ChannelNumber);
            if (serie == null)
            {
                throw new Exception("Error adding data to graph serie, the serie does not exists.");
            }
            int index = chart1.SerieIndex(serie);
            if (!chart1.ValueAdd(index, data.Measurements))
            {
                if (chart1.IsMaxTime)
                {
                    MessageBox.Show("Maximum Data Reached, Acquisition will be stopped", "Graph", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                return false;
            }
            return true;
        }

        #endregion

        #region public properties
        /// <summary>
        /// True only in the stopped state, so a paused chart reports false.
        /// </summary>
        public bool IsStop { get { return chart1.GetState == Chart.Chart.eChartState.STATE_STOPPED; } }
        public TimeSpan Duration { get { return chart1.Duration; } set { chart1.Duration = value; } }
        public Chart.Chart.eDisplayMode DisplayMode { get { return chart1.DisplayMode; } set { chart1.DisplayMode = value; } }
        #endregion

        /// <summary>
        /// Removes all series, so AddSerie or UpdateSeries must run again before AddData can find
        /// any series.
        /// </summary>
        public void ClearSeries()
        {
            chart1.SerieClearAll();
        }

        public void ClearData()
        {
            chart1.ValueClearAll();
        }

        /// <summary>
        /// Start, Stop and Pause only set the chart's state; series and data are left as they are.
        /// </summary>
        public void Stop()
        {
            chart1.State(Chart.Chart.eChartState.STATE_STOPPED);
        }
        public void Start()
        {
            chart1.State(Chart.Chart.eChartState.STATE_RUNNING);
        }

        public void Pause()
        {
            chart1.State(Chart.Chart.eChartState.STATE_PAUSED);
        }

        /// <summary>
        /// Passes the redraw request to the chart.
        /// </summary>
        public void RefreshChart()
        {
            chart1.RefreshChart();
        }
    }
}
