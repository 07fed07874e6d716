
/*
 * Restricted monitoring start and current-value read, each taking a UnitType.
 */
namespace Lansavik.Hardware
{
    public interface ILansavikRestrictedMonitoring
    {
        void Start(int channelNumber, UnitType unitType);

        CurrentValue GetCurrentValue(int channelNumber, UnitType unitType);
    }
}
