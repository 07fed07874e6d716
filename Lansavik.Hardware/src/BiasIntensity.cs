/*
 * COM-visible levels numbered by position, so High is 0 and Lowest is 3.
 */
namespace Lansavik.Hardware
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum BiasIntensity
    {
        High,
        Medium,
        Low,
        Lowest
    }
}
