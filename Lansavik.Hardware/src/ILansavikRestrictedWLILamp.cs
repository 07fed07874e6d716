/*
 * Sets and reads a WLILampState for each channel number.
 */
namespace Lansavik.Hardware
{
    public interface ILansavikRestrictedWLILamp
    {
        void SetLamp(int channelNumber, WLILampState state);

        WLILampState GetLamp(int channelNumber);
    }
}
