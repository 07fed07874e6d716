
/*
 * Restricted Start overloads that add a UnitType, and optionally an int nbOfData, to the channel
 * and logging flag.
 */
namespace Lansavik.Hardware
{
    public interface ILansavikRestrictedAcquisition
    {
        void Start(int channelNumber, bool logStatus, UnitType unitType);

        void Start(int channelNumber, bool logStatus, UnitType unitType, int nbOfData);
    }
}
