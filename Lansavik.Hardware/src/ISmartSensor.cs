/*
 * Smart sensor access for each channel: read the family code and Sensor information, reload it, or
 * write new information.
 */
namespace Lansavik.Hardware
{
    public interface ISmartSensor
    {
        SmartSensorFamilyCode Family(int channelNumber);

        Sensor GetInformation(int channelNumber);

        void Reload(int channelNumber);

        void SetInformation(int channelNumber, Sensor sensor);
    }
}
