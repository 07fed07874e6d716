namespace Lansavik.Hardware.Fpi
{
    /// <summary>
    /// FPI-HS system settings: the fan regulation and the two external ADC calibration points.
    /// </summary>
    public class FpiHsModuleInternalInformation
    {
        public double FanOperatingTemperature { get; set; }
        public double FanProportional { get; set; }
        public double FanIntegral { get; set; }
        public double FanDerivative { get; set; }
        public ushort ExternalADCCountA { get; set; }
        public double ExternalADCVoltageA { get; set; }
        public ushort ExternalADCCountB { get; set; }
        public double ExternalADCVoltageB { get; set; }
    }
}
