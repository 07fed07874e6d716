/*
 * COM-visible enum whose implicit values 0 to 3 run on without a gap into the explicit values
 * Jumper 4, Sensor 5 and Calibration 6.
 */
namespace Lansavik.Hardware
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ConnectorType
    {
        Unknown,
        StandardConnector,
        SmartConnector1,
        SmartConnector2,
        Jumper = 4,
        Sensor = 5,
        Calibration = 6
    }
}
