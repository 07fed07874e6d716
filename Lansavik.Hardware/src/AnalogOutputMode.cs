/*
 * COM-visible enum with two values: ManualScale is 0 and AutomaticScale is 1.
 */
namespace Lansavik.Hardware
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum AnalogOutputMode
    {
        ManualScale,
        AutomaticScale
    }
}
