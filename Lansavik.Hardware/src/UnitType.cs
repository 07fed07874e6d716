/*
 * Pixel through PhysicalUnitSensor take 0 to 4, and the explicit Default 5 continues without a
 * gap.
 */
namespace Lansavik.Hardware
{
    public enum UnitType
    {
        Pixel,
        Nanometer,
        PhysicalUnitUser,
        CompensatedNanometer,
        PhysicalUnitSensor,
        Default = 5,
        None = 6,
        Physical = 7
    }
}
