/*
 * COM-visible enum with Unknown 0, StepIndex 1 and GradianIndex 2.
 */
namespace Lansavik.Hardware
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum IndexProfile
    {
        Unknown,
        StepIndex,
        GradianIndex
    }
}
