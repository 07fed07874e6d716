/*
 * COM-visible enum with Negative 0 and Positive 1, so the default is Negative.
 */
namespace Lansavik.Hardware
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum SignalPolarity
    {
        Negative,
        Positive
    }
}
