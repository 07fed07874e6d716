namespace Lansavik.Hardware.Fpi
{
    /// <summary>
    /// A channel's diagnostic as the module reports it: CCD temperature, lamp PWM, signal level,
    /// modulation, position, pressure and gain, and the quality factor when one was asked for.
    /// </summary>
    public class Diagnostic : WLIDiagnosticBase
    {
        public Diagnostic(string moduleSerialNumber, int channelNumber, string model)
            : base(moduleSerialNumber, channelNumber, model)
        {
        }

        public double CCDTemperature { get; set; }
        public double LampPwm { get; set; }
        public double SignalVolt { get; set; }
        public double Modulation { get; set; }
        public double Position { get; set; }
        public double Pressure { get; set; }
        public int Gain { get; set; }
        public bool IsQFactor { get; set; }
        public double QFactor { get; set; }
    }
}
