using System;

namespace Lansavik.Hardware
{
    /// <summary>
    /// Monitoring contract for each channel: start, stop, query running state and read a
    /// CurrentValue, with one double RefreshRate.
    /// </summary>
    public interface IMonitoringController
    {
        CurrentValue GetCurrentValue(int channelNumber);

        void Start(int channelNumber);

        void Stop(int channelNumber);

        void StopAll();

        Boolean MonitoringRunning(int channelNumber);

        /// <summary>
        /// A single RefreshRate property covers the controller, not each channel.
        /// </summary>
        Double RefreshRate { get; set; }

        bool ReadCurrentValue(int channelNumber);
    }
}
