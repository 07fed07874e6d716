/*
 * Backed explicitly by int, with Automatic 0 and Manual 1.
 */
namespace Lansavik.Hardware
{
    public enum LampMode : int
    {
        Automatic = 0,
        Manual = 1
    }
}
