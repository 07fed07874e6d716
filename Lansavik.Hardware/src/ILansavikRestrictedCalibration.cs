/*
 * Get and set pairs for the baseline, calibration table and complete calibration of each channel,
 * plus an array form for the whole unit.
 */
namespace Lansavik.Hardware
{
    public interface ILansavikRestrictedCalibration
    {
        Calibration GenerateBaseline(int channelNumber);

        Calibration GetBaseline(int channelNumber);

        /// <summary>
        /// The setters take only a Calibration, with no channel number as the getters have.
        /// </summary>
        void SetBaseline(Calibration calibration);

        Calibration GetCalibrationTable(int channelNumber);

        void SetCalibrationTable(Calibration calibration);

        Calibration GetChannelCompleteCalibration(int channelNumber);

        void SetChannelCompleteCalibration(Calibration calibration);

        Calibration[] GetUnitCompleteCalibration();

        void SetUnitCompleteCalibration(Calibration[] calib);
    }
}
