/*
 * COM-visible setting where Disabled is 0, so an unset field reads as Disabled.
 */
namespace Lansavik.Hardware
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum BiasTowardCavity
    {
        Disabled,
        Low,
        High
    }
}
