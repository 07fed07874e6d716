/*
 * Values are explicit and do not ascend in declaration order, so a member cannot be inferred from
 * its position.
 */
namespace Lansavik.Hardware
{
    public enum SmartSensorFamilyCode
    {
        Unknown = 0,
        Undetected = 1,
        Chip2430 = 20,
        Chip2431 = 45,
        Chip2433 = 35,
        Chip28EC20 = 67
    }
}
