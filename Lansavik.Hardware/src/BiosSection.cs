/*
 * Two sections, Software 0 and Calibration 1, passed to Erase and WriteToBios in
 * ILansavikRestrictedBios.
 */
namespace Lansavik.Hardware
{
    public enum BiosSection
    {
        Software,
        Calibration
    }
}
