/*
 * COM-visible enum where High is 0, and so the default, and Low is 1.
 */
namespace Lansavik.Hardware
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum PolarityPeakTowardCavity
    {
        High,
        Low
    }
}
