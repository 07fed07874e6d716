/*
 * COM-visible enum where Dynamic is 0, and so the default, and Static is 1.
 */
namespace Lansavik.Hardware
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum LoadingType
    {
        Dynamic,
        Static
    }
}
