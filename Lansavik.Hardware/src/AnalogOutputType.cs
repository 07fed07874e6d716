/*
 * COM-visible enum; Current and Voltage are implicitly 0 and 1, and Quadratic and Cubic are set to
 * 2 and 3.
 */
namespace Lansavik.Hardware
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum AnalogOutputType
    {
        Current,
        Voltage,
        Quadratic = 2,
        Cubic = 3
    }
}
