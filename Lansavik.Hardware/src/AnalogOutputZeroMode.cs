/*
 * COM-visible enum where Manual is 0, which makes it the default, and Nulling is 1.
 */
namespace Lansavik.Hardware
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum AnalogOutputZeroMode
    {
        Manual,
        Nulling
    }
}
