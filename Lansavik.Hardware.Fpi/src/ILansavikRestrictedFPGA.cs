/*
 * Declares the FPGA operations: memory reads and writes, CMOS image sensor capture, info, reboot
 * and clock access. A separate interface declares reading and writing the FPGA calibration.
 */
using System;

namespace Lansavik.Hardware.Fpi
{
    public interface ILansavikRestrictedFPGA
    {
        MemoryInformation FPGARead(uint address, int size);

        void FPGAWrite(MemoryInformation info);

        CmosImageSensorInfo StartCmosImageSensor(bool scale);

        int[,] GetCmosImageSensor(int row, int numberOfRows);

        int[,] GetCompleteCmosImageSensor();

        void StopCmosImageSensor();

        FPGAInfo FPGAGetInfo();

        void FPGAReboot();

        DateTime GetDateTime();

        void SetDateTime(DateTime date);
    }

    public interface ILansavikRestrictedFPGACalibration
    {
        FPGACalibration GetFPGACalibration();

        void SetFPGACalibration(FPGACalibration calibration);
    }
}
