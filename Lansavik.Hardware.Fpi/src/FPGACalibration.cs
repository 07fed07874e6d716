using System;

namespace Lansavik.Hardware.Fpi
{
    /// <summary>
    /// Lamp PWM limits of the FPGA, in PWM counts, filled field by field.
    /// </summary>
    public struct sProductionFpgaLampPwmConfig
    {
        public ushort Maximum;
        public ushort Minimum;
        public ushort No_Signal;
    }

    /// <summary>
    /// The FPGA's production calibration: signal timing, CMOS image sensor settings and lamp PWM
    /// limits.
    /// </summary>
    public class FPGACalibration
    {
        public bool HighSpeed { get; set; }
        public bool CalibPolarity { get; set; }
        public bool CalibSlope { get; set; }
        public ushort SignalPeriod { get; set; }
        public ushort ChannelWidth { get; set; }
        public ushort LightSetPoint { get; set; }
        public ushort CISScanRate { get; set; }
        public ushort CISGain { get; set; }
        public ushort CISRowDelay { get; set; }
        public ushort CISFrameDelay { get; set; }
        public ushort CISEndFrameDelay { get; set; }
        public ushort CISFineIntegrationTime { get; set; }
        public sProductionFpgaLampPwmConfig LampPwmConfig { get; set; }
    }
}
