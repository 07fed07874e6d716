/*
 * Drives one module through a raw controller that sends its individual commands, mostly inside the
 * base class's syncController lock. Calibration reads copy per-channel data into Calibration
 * objects. Each single-channel calibration write rereads all channels, replaces one, and passes
 * them all to SetUnitCompleteCalibration. That method packs every channel into a fixed-size record
 * with a CRC, writes it in bios mode and reboots. Baselines come from raw measurements by a
 * formula chosen per channel technology and FPGA presence. Other members poll diagnostics and
 * sensor writes, chunk memory writes, and reassemble 8-row compressed blocks during image and CCD
 * readout.
 */
namespace Lansavik.Hardware.Fpi
{
    using System;
    using System.Text;
    using System.Collections.Generic;
    using System.Threading;
    using System.Diagnostics;
    using Communication;

    /// <summary>
    /// Lansavik implementation of the FPI-HS interrogation module.
    /// </summary>
    [Controller("FPI-HS")]
    public class FpiHsController : Controller, ILansavikRestrictedBios, ILansavikRestrictedCalibration, ISmartSensor, ILansavikRestrictedSecure, ILansavikRestrictedFPGA, ILansavikRestrictedFPGACalibration
    {
        #region Members

        /// <summary>The Fpi-Hs module.</summary>
        private FpiHsRawController pFpiHsModule;

        /// <summary>
        /// Image sensor state shared by StartCmosImageSensor and the readout methods. It is created
        /// in each constructor, so it is never null, and it is handed to the raw controller on
        /// start and on every row request. Its Scaled, Compression, row and column values steer the
        /// readout.
        /// </summary>
        private CmosImageSensorInfo pCISInfo;

        /// <summary>
        /// Cached CCD description, loaded from the module on the first read of CCDInfos and never
        /// reloaded. It stays null until then, and CCDStop and the row readers treat null as no CCD
        /// started. Its CCD_Info entries also carry each CCD's started flag, scaled flag and pixel
        /// data.
        /// </summary>
        private CCD_Infos pCCD_Infos;
        #endregion
        #region Constructor/Destructor/Other
        /// <summary>
        /// Initializes a new instance of the <see cref="FpiHsController"/> class by the provided
        /// protocol, address.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="address">The address.</param>
        public FpiHsController(ProtocolBase protocol, AddressBase address)
            : base(protocol, address)
        {
            // Created here rather than on start, so the image sensor methods always have an object
            // to read row and column counts from.
            pCISInfo = new CmosImageSensorInfo();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FpiHsController"/> class by the provided
        /// protocol, address, and information and internal information.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="address">The address.</param>
        /// <param name="newInformation">The module information.</param>
        /// <param name="newInternalInformation">The module internal information.</param>
        public FpiHsController(ProtocolBase protocol, AddressBase address, ModuleInformationBase newInformation, ModuleInternalInformation newInternalInformation)
            : base(protocol, address, newInformation, newInternalInformation)
        {
            pCISInfo = new CmosImageSensorInfo();
        }

        /// <summary>
        /// Gets the Fpi-Hs Raw controller.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="address">The address.</param>
        /// <returns>
        /// An instance of <see cref="RawController"/>.
        /// </returns>
        protected override RawController GetRawController(ProtocolBase protocol, AddressBase address)
        {
            // The raw controller is kept in pFpiHsModule as well as returned, because every method
            // of this class issues its commands through that field. The field stays null until
            // this override runs.
            pFpiHsModule = new FpiHsRawController(protocol, address);
            return pFpiHsModule;
        }
        #endregion

        #region Calibration
        /// <summary>
        /// Gets the baseline.
        /// </summary>
        /// <param name="channelNumber">The channel number.</param>
        /// <returns>
        /// Returns the baseline for the given channel.
        /// </returns>
        public override Calibration GetBaseline(int channelNumber)
        {
            // Channels are numbered from 1 to NumberOfChannels, so 0 is rejected. The number
            // becomes a zero-based index only where an array is addressed.
            if (channelNumber < 1 || channelNumber > information.NumberOfChannels)
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }
            Calibration calib = new Calibration();

            lock (syncController)
            {
                // Array Clone gives a shallow copy, so the caller can change the returned baseline
                // without touching the array the raw controller handed back.
                calib.Baseline = (int[])pFpiHsModule.GetBaselineConfig(channelNumber).Clone();
                // The optic calibration info supplies only the date and version of the context
                // here; the calibration table itself is not read.
                CalibrationInformation optCalibInfo = (CalibrationInformation)pFpiHsModule.FpiHsGetOpticCalibrationInfo(channelNumber).Clone();
                calib.Context = new CalibrationContext();
                calib.Context.Date = optCalibInfo.CalibrationDate;
                calib.Context.Version = (Version)optCalibInfo.Version.Clone();
                calib.Context.Channel = channelNumber;
                // The serial number comes from the cached module information, not from a fresh
                // hardware query.
                calib.Context.ModuleSerialNumber = information.SerialNumber;
            }
            return calib;
        }

        /// <summary>
        /// Chooses the baseline formula for one channel. GaAs channels use the max-normalised
        /// formula; every other technology uses the averaging formula with a gain picked by probing
        /// the FPGA. The measurements are rows of per-pixel readings, and baseLineLength fixes the
        /// size of the result whatever their lengths.
        /// </summary>
        protected override int[] CalculateBaseLine(int channelNumber, int[][] measurements, int baseLineLength)
        {
            if (channelNumber < 1 || channelNumber > information.NumberOfChannels)
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }
            int[] lBaseLine;
            lock (syncController)
            {
                // The technology is read from the per-channel entry of the module information, at
                // the zero-based index.
                TechnologyType lTechnologyType = information.Channels[channelNumber - 1].TechnologyType;
                if (lTechnologyType == TechnologyType.GAAS)
                {
                    lBaseLine = CalculateBaseLineGAAS(measurements, baseLineLength);
                }
                else
                {
                    // Modules with an FPGA use a gain of 25, older ones 23
                    try
                    {
                        // The returned information is ignored, because the call serves only as a
                        // probe. Any exception at all selects the gain of 23.
                        pFpiHsModule.FPGAGetInfo();
                        // Example: an average of 1000 at a pixel with gain 25 gives 2^25 / 1000 =
                        // 33554.
                        lBaseLine = CalculateBaseLine(measurements, baseLineLength, 25);
                    }
                    catch
                    {
                        // With the same average of 1000, gain 23 gives 2^23 / 1000 = 8388, a
                        // quarter of the FPGA value.
                        lBaseLine = CalculateBaseLine(measurements, baseLineLength, 23);
                    }
                }
            }
            return lBaseLine;
        }

        /// <summary>
        /// GaAs baseline. Per-pixel sums are scaled so the largest sum maps to 4000, then inverted
        /// against 2^23. Pixels past the end of a shorter measurement add nothing to the sum. A
        /// zero baseLineLength leaves lMax null, and lMax.Value throws.
        /// </summary>
        private int[] CalculateBaseLineGAAS(int[][] measurements, int baseLineLength)
        {
            int lNumberOfMeasurements = measurements.Length;
            int[] lSums = new int[baseLineLength];
            int[] lBaseLine = new int[baseLineLength];

            // Null until the first pixel is summed, so the first sum always becomes the running
            // maximum, even when it is zero or negative.
            int? lMax = null;

            // compute sums
            for (int i = 0; i < baseLineLength; i++)
            {
                int lSum = 0;
                for (int j = 0; j < lNumberOfMeasurements; j++)
                {
                    if (i < measurements[j].Length)
                    {
                        lSum += measurements[j][i];
                    }
                }

                if (lMax == null || lMax < lSum)
                {
                    lMax = lSum;
                }

                lSums[i] = lSum;
            }
            // compute gaas base line
            double lAlpha = (4000d / lMax.Value);
            // Example: sums of 1000 and 2000 give lMax 2000 and an alpha of 4000 / 2000 = 2. The
            // pixels then get 8388608 / 2000 = 4194 and 8388608 / 4000 = 2097. A positive largest
            // sum always lands at 2097.
            for (int i = 0; i < baseLineLength; i++)
            {
                int lValue = 0;

                // A pixel whose sum is zero gets 0 instead of a division. When every sum is zero,
                // lAlpha is infinite, but no division happens.
                if (lSums[i] != 0)
                {
                    lValue = (int)(Math.Pow(2, 23) / (lSums[i] * lAlpha));
                }
                // Clamps to the unsigned 16-bit range, because SetUnitCompleteCalibration stores
                // each baseline value as a UInt16.
                if (lValue > 65535)
                {
                    lValue = 65535;
                }
                if (lValue < 0)
                {
                    lValue = 0;
                }
                lBaseLine[i] = lValue;
            }
            return lBaseLine;
        }

        /// <summary>
        /// Averaging formula. Each pixel's sum is divided by the full measurement count, which
        /// includes measurements too short to reach that pixel. The result is 2^gain over that
        /// average, truncated toward zero. Example: three measurements where one stops early and
        /// the others read 1500 and 1500 give a sum of 3000 and an average of 1000. With gain 25
        /// that yields 33554.
        /// </summary>
        private int[] CalculateBaseLine(int[][] measurements, int baseLineLength, int gain)
        {
            int lNumberOfMeasurements = measurements.Length;
            int[] lBaseLine = new int[baseLineLength];
            for (int i = 0; i < baseLineLength; i++)
            {
                int lSum = 0;
                int lValue = 0;
                for (int j = 0; j < lNumberOfMeasurements; j++)
                {
                    if (i < measurements[j].Length)
                    {
                        lSum += measurements[j][i];
                    }
                }
                double lAverage = (double)lSum / lNumberOfMeasurements;
                // An average of zero, from all-zero readings, leaves the value at 0.
                if (lAverage != 0)
                {
                    // 2^gain / av
                    lValue = (int)(Math.Pow(2, gain) / lAverage);
                }
                // Example of clamping: an average of 500 with gain 25 gives 67108, which is cut to
                // 65535. A negative average gives a negative quotient, which is cut to 0.
                if (lValue > 65535)
                {
                    lValue = 65535;
                }
                if (lValue < 0)
                {
                    lValue = 0;
                }
                lBaseLine[i] = lValue;
            }
            return lBaseLine;
        }

        /// <summary>
        /// Downloads the baseline.
        /// </summary>
        /// <param name="calibration">The calibration.</param>
        public override void SetBaseline(Calibration calibration)
        {
            // The context is required because its Channel picks the slot to replace and it is
            // stored with the new data.
            if (calibration.Context == null)
            {
                throw new ArgumentNullException("No calibration context.");
            }
            if (calibration.Context.Channel < 1 || calibration.Context.Channel > information.NumberOfChannels)
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }

            // SetUnitCompleteCalibration rewrites the whole calibration section. So this reads
            // every channel, replaces only this channel's baseline and context, and writes them
            // all back. The other channels keep the tables and baselines just read.
            lock (syncController)
            {
                ILansavikRestrictedCalibration restrictedCalibration = this;
                Calibration[] calibrations = restrictedCalibration.GetUnitCompleteCalibration();
                // Channel numbers are 1-based, so channel 2 is stored in element 1.
                calibrations[calibration.Context.Channel - 1].Context = calibration.Context;
                calibrations[calibration.Context.Channel - 1].Baseline = calibration.Baseline;
                // All channels go back in one call, so the other channels carry whatever
                // GetUnitCompleteCalibration returned moments earlier.
                restrictedCalibration.SetUnitCompleteCalibration(calibrations);
            }
        }
        /// <summary>
        /// Gets the optic setting calibration table.
        /// </summary>
        /// <param name="channelNumber">The channel number.</param>
        /// <returns>
        /// Returns the optic setting.
        /// </returns>
        public override Calibration GetCalibrationTable(int channelNumber)
        {
            // Builds a Calibration with a context and a table but no baseline;
            // GetChannelCompleteCalibration also adds the baseline.
            Calibration calib = new Calibration();
            // read the information
            lock (syncController)
            {
                // calibration
                CalibrationInformation optCalibInfo = (CalibrationInformation)pFpiHsModule.FpiHsGetOpticCalibrationInfo(channelNumber).Clone();

                calib.Context = new CalibrationContext();
                calib.Context.Channel = channelNumber;
                calib.Context.ModuleSerialNumber = information.SerialNumber;
                calib.Context.Date = optCalibInfo.CalibrationDate;
                calib.Context.Version = (Version)optCalibInfo.Version.Clone();

                calib.CalibrationTable = new CalibrationTable();
                // PointPerPixel and Offset come from the optic calibration info, while the points
                // themselves come from a separate config read.
                calib.CalibrationTable.PointPerPixel = optCalibInfo.PixelToNmPointsPerPixel;
                calib.CalibrationTable.Offset = optCalibInfo.PixelToNmPixelOffset;
                // Cloned so the caller owns the returned array.
                calib.CalibrationTable.Calibration = (double[])(pFpiHsModule.FpiHsGetOpticCalibrationConfig(channelNumber).Clone());
            }

            return calib;
        }

        /// <summary>
        /// Sets the optic setting calibration table.
        /// </summary>
        /// <param name="calibration">The calibration.</param>
        public override void SetCalibrationTable(Calibration calibration)
        {
            // Only the table and context are checked here. The stored baseline is reused, and
            // SetUnitCompleteCalibration applies the length limits.
            if (calibration.CalibrationTable == null)
            {
                throw new ArgumentNullException("No calibration data to download.");
            }
            if (calibration.Context == null)
            {
                throw new ArgumentNullException("No calibration context.");
            }
            if (calibration.Context.Channel < 1 || calibration.Context.Channel > information.NumberOfChannels)
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }
            lock (syncController)
            {
                ILansavikRestrictedCalibration restrictedCalibration = this;
                // Same read-modify-write as SetBaseline, but it replaces the table and context and
                // keeps the stored baseline.
                Calibration[] calibrations = restrictedCalibration.GetUnitCompleteCalibration();
                calibrations[calibration.Context.Channel - 1].Context = calibration.Context;
                calibrations[calibration.Context.Channel - 1].CalibrationTable = calibration.CalibrationTable;

                restrictedCalibration.SetUnitCompleteCalibration(calibrations);
            }
        }

        /// <summary>
        /// Gets the channel complete calibration.
        /// </summary>
        /// <param name="channelNumber">The channel number.</param>
        /// <returns>
        /// Returns a calibration object that contains all the calibration information for the given
        /// channel.
        /// </returns>
        public override Calibration GetChannelCompleteCalibration(int channelNumber)
        {
            Calibration calib = new Calibration();
            if (channelNumber < 1 || channelNumber > information.NumberOfChannels)
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }

            // Reads the info, table and baseline in one locked section, so no other controller
            // call on this object can reach the module between the three reads.
            lock (syncController)
            {
                // calibration
                CalibrationInformation optCalibInfo = (CalibrationInformation)pFpiHsModule.FpiHsGetOpticCalibrationInfo(channelNumber).Clone();

                calib.Context = new CalibrationContext();
                calib.Context.Channel = channelNumber;
                calib.Context.ModuleSerialNumber = information.SerialNumber;
                calib.Context.Date = optCalibInfo.CalibrationDate;
                calib.Context.Version = (Version)optCalibInfo.Version.Clone();

                calib.CalibrationTable = new CalibrationTable();
                calib.CalibrationTable.PointPerPixel = optCalibInfo.PixelToNmPointsPerPixel;
                calib.CalibrationTable.Offset = optCalibInfo.PixelToNmPixelOffset;
                calib.CalibrationTable.Calibration = (double[])(pFpiHsModule.FpiHsGetOpticCalibrationConfig(channelNumber).Clone());
                calib.Baseline = (int[])pFpiHsModule.GetBaselineConfig(channelNumber).Clone();
            }
            return calib;
        }

        /// <summary>
        /// Sets the channel complete calibration.
        /// </summary>
        /// <param name="calibration">The calibration.</param>
        public override void SetChannelCompleteCalibration(Calibration calibration)
        {
            // All three parts must be present, because each one replaces the stored value for the
            // channel.
            if (calibration.CalibrationTable == null)
            {
                throw new ArgumentNullException("No calibration data to download.");
            }
            if (calibration.Context == null)
            {
                throw new ArgumentNullException("No calibration context.");
            }
            if (calibration.Baseline == null)
            {
                throw new ArgumentNullException("No baseline data to download");
            }
            if (calibration.Context.Channel < 1 || calibration.Context.Channel > information.NumberOfChannels)
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }

            lock (syncController)
            {
                ILansavikRestrictedCalibration restrictedCalibration = this;
                Calibration[] calibrations = restrictedCalibration.GetUnitCompleteCalibration();
                // The three parts of the given channel are overwritten; the other channels are
                // passed back as they were read.
                calibrations[calibration.Context.Channel - 1].Context = calibration.Context;
                calibrations[calibration.Context.Channel - 1].CalibrationTable = calibration.CalibrationTable;
                calibrations[calibration.Context.Channel - 1].Baseline = calibration.Baseline;

                restrictedCalibration.SetUnitCompleteCalibration(calibrations);
            }
        }

        /// <summary>
        /// Sets the unit complete calibration.
        /// </summary>
        /// <param name="calib">The calibration.</param>
        public override void SetUnitCompleteCalibration(Calibration[] calib)
        {
            // True selects the layout built from 16-bit fields; false selects the byte-packed
            // layout used when the firmware number is 239.
            bool lDataAligned = false;
            // Set to 1 when the record has an odd byte count. The byte-packed layout then gets one
            // padding byte after the CRC.
            int lExtraByteLength = 0;
            try
            {
                // The current per-channel calibration info gives each channel's point capacity,
                // points per pixel and record address. All later checks and sizes depend on it.
                CalibrationInformation[] lCalibrationInfos = new CalibrationInformation[information.NumberOfChannels];
                for (int i = 0; i < information.NumberOfChannels; i++)
                {
                    lCalibrationInfos[i] = (CalibrationInformation)(pFpiHsModule.FpiHsGetOpticCalibrationInfo(i + 1).Clone());
                }
                // Any exception from here on, including these argument checks, is caught below.
                // The caller receives it as the inner exception of a general error, after a reboot
                // attempt.
                if (calib == null)
                {
                    throw new ArgumentNullException("No calibration data to download.");
                }
                // Exactly one calibration per channel is needed, in channel order.
                if (calib.Length != information.NumberOfChannels)
                {
                    throw new ArgumentNullException("No calibration present for all channels.");
                }
                for (int i = 0; i < information.NumberOfChannels; i++)
                {
                    if (calib[i].Baseline == null)
                    {
                        throw new ArgumentNullException("No baseline for channel " + (i + 1) + ".");
                    }
                    // Baseline capacity is the calibration capacity divided by points per pixel.
                    // For example, 2048 points at 2 points per pixel allow at most 1024 baseline
                    // values.
                    if (calib[i].Baseline.Length > ((lCalibrationInfos[i].MaximumNumberOfCalibrationPoints) / (lCalibrationInfos[i].PixelToNmPointsPerPixel)))
                    {
                        throw new Exception("Invalid baseline for channel " + (i + 1) + String.Format(". Baseline too long, max number of data expected : {0}", lCalibrationInfos[i].MaximumNumberOfCalibrationPoints / 2));
                    }
                    if (calib[i].CalibrationTable == null)
                    {
                        throw new ArgumentNullException("No calibration for channel " + (i + 1) + ".");
                    }
                    // A table longer than the capacity would not fit in the fixed-size record
                    // built below.
                    if (calib[i].CalibrationTable.Calibration.Length > lCalibrationInfos[i].MaximumNumberOfCalibrationPoints)
                    {
                        throw new ArgumentException("Invalid calibration for channel " + (i + 1) + ". Calibration must have a maximum of " + lCalibrationInfos[i].MaximumNumberOfCalibrationPoints + " points.");
                    }
                }
                lock (syncController)
                {
                    ILansavikRestrictedBios restrictedBios = this;
                    // The order matters: enter bios mode, erase the calibration section, write
                    // each channel's record, then reboot to leave bios mode.
                    restrictedBios.GotoBios();
                    // Erase returns only after the module reports the erase finished, or it
                    // throws; either way no record is written before that.
                    restrictedBios.Erase(Lansavik.Hardware.BiosSection.Calibration);
                    for (int i = 0; i < information.NumberOfChannels; i++)
                    {
                        MemoryInformation info = new MemoryInformation();
                        Calibration calibration = calib[i];

                        // Firmware 239 uses the byte-packed layout; every other firmware number
                        // uses the layout built from 16-bit fields.
                        lDataAligned = (information.FirmwareNumber != 239);

                        int lNbOfBytesToWrite;
                        if (lDataAligned)
                        {
                            // max number of calib points * 4 (point size) + max number of calib points * 2 (baseline) + 4 * 4 (optic info) + 10 * 2 (calib info)
                            lNbOfBytesToWrite = (lCalibrationInfos[i].MaximumNumberOfCalibrationPoints * 4) + (lCalibrationInfos[i].MaximumNumberOfCalibrationPoints * 2) + (4 * 4) + (10 * 2);
                        }
                        else
                        {
                            // max number of calib points * 4 (point size) + max number of calib points * 2 (baseline) + 28 (header)
                            lNbOfBytesToWrite = (lCalibrationInfos[i].MaximumNumberOfCalibrationPoints * 4) + (lCalibrationInfos[i].MaximumNumberOfCalibrationPoints * 2) + 28;
                        }
                        // Example: a capacity of 1024 points gives 1024*4 + 1024*2 + 16 + 20 =
                        // 6180 bytes in the aligned layout and 6172 in the packed one. Both are
                        // even, so no extra byte is added.
                        if (lNbOfBytesToWrite % 2 != 0)
                        {
                            lExtraByteLength = 1;
                        }

                        OutputBuffer lBuffer = new OutputBuffer(lNbOfBytesToWrite + lExtraByteLength);
                        if (lDataAligned)
                        {
                            // The aligned layout starts with four 16-bit fields, 1 then three
                            // zeros. Six 16-bit date fields follow, from year to second, making
                            // the 20 bytes counted as calibration info.
                            lBuffer.AddValue((UInt16)1);
                            lBuffer.AddValue((UInt16)0);
                            lBuffer.AddValue((UInt16)0);
                            lBuffer.AddValue((UInt16)0);
                            lBuffer.AddValue((UInt16)calibration.Context.Date.Year);
                            lBuffer.AddValue((UInt16)calibration.Context.Date.Month);
                            lBuffer.AddValue((UInt16)calibration.Context.Date.Day);
                            lBuffer.AddValue((UInt16)calibration.Context.Date.Hour);
                            lBuffer.AddValue((UInt16)calibration.Context.Date.Minute);
                            lBuffer.AddValue((UInt16)calibration.Context.Date.Second);
                            // Offset, points per pixel as a float and the table length follow in
                            // big-endian form. Then come the table points, each narrowed from
                            // double to float.
                            lBuffer.AddValue(ConvertToBigEndianArray(calibration.CalibrationTable.Offset));
                            lBuffer.AddValue(ConvertToBigEndianArray((float)calibration.CalibrationTable.PointPerPixel));
                            lBuffer.AddValue(ConvertToBigEndianArray(calibration.CalibrationTable.Calibration.Length));
                            foreach (double lCalibPoint in calibration.CalibrationTable.Calibration)
                            {
                                float lValue = (float)lCalibPoint;
                                lBuffer.AddValue(ConvertToBigEndianArray(lValue));
                            }
                            // The table is padded with zero floats up to the capacity, so every
                            // record has the same size whatever the table length. For example,
                            // 1000 points with a capacity of 1024 add 24 zeros.
                            for (int j = 0; j < lCalibrationInfos[i].MaximumNumberOfCalibrationPoints - (calibration.CalibrationTable.Calibration.Length); j++)
                            {
                                lBuffer.AddValue((float)0);
                            }
                            // The baseline follows as a 16-bit count and its values, each cast to
                            // UInt16. Zero words then pad it up to half the capacity.
                            lBuffer.AddValue((UInt16)calibration.Baseline.Length);
                            foreach (int lBaseLinePoint in calibration.Baseline)
                            {
                                UInt16 lValue = (UInt16)lBaseLinePoint;
                                lBuffer.AddValue(lValue);
                            }
                            // Example: a capacity of 1024 allows 512 baseline words, so a
                            // 480-value baseline gets 32 zero words.
                            for (int j = 0; j < ((lCalibrationInfos[i].MaximumNumberOfCalibrationPoints) / 2) - (calibration.Baseline.Length); j++)
                            {
                                lBuffer.AddValue((UInt16)0);
                            }
                        }
                        else
                        {
                            // The packed layout starts with four single bytes, 1, 0, 0, 0, then
                            // the year through the 8-bit big-endian converter. Month, day, hour,
                            // minute and second follow as bytes, with zero bytes and words placed
                            // between the numeric fields.
                            lBuffer.AddValue((byte)1);
                            lBuffer.AddValue((byte)0);
                            lBuffer.AddValue((byte)0);
                            lBuffer.AddValue((byte)0);
                            lBuffer.AddValue(ConvertTo8BitBigEndianArray(calibration.Context.Date.Year));
                            lBuffer.AddValue((byte)calibration.Context.Date.Month);
                            lBuffer.AddValue((byte)calibration.Context.Date.Day);
                            lBuffer.AddValue((byte)calibration.Context.Date.Hour);
                            lBuffer.AddValue((byte)calibration.Context.Date.Minute);
                            lBuffer.AddValue((byte)calibration.Context.Date.Second);
                            lBuffer.AddValue((byte)0);
                            lBuffer.AddValue(ConvertTo8BitBigEndianArray(calibration.CalibrationTable.Offset));
                            lBuffer.AddValue((UInt16)0);
                            lBuffer.AddValue(ConvertTo8BitBigEndianArray((float)calibration.CalibrationTable.PointPerPixel));
                            lBuffer.AddValue(ConvertTo8BitBigEndianArray(calibration.CalibrationTable.Calibration.Length));
                            lBuffer.AddValue((UInt16)0);
                            // Points, padding and baseline follow the same order and padding rule
                            // as in the aligned layout, but each value goes through the 8-bit
                            // big-endian converter.
                            foreach (double lCalibPoint in calibration.CalibrationTable.Calibration)
                            {
                                float lValue = (float)lCalibPoint;
                                lBuffer.AddValue(ConvertTo8BitBigEndianArray(lValue));
                            }
                            for (int j = 0; j < lCalibrationInfos[i].MaximumNumberOfCalibrationPoints - (calibration.CalibrationTable.Calibration.Length); j++)
                            {
                                lBuffer.AddValue((float)0);
                            }
                            lBuffer.AddValue(ConvertTo8BitBigEndianArray(calibration.Baseline.Length));
                            foreach (int lBaseLinePoint in calibration.Baseline)
                            {
                                UInt16 lValue = (UInt16)lBaseLinePoint;
                                lBuffer.AddValue(ConvertTo8BitBigEndianArray(lValue));
                            }
                            for (int j = 0; j < ((lCalibrationInfos[i].MaximumNumberOfCalibrationPoints) / 2) - (calibration.Baseline.Length); j++)
                            {
                                lBuffer.AddValue((UInt16)0);
                            }
                        }

                        // Snapshot of the record before the CRC is appended, used to read it as
                        // 16-bit words for older firmware.
                        InputBuffer lInputBuffer = new InputBuffer(lBuffer.GetBuffer());

                        UInt16 lCrc;
                        // Firmware 221 and above get CalculateCrc16 over the record's bytes. Older
                        // firmware gets it over the record read as 16-bit words, half as many as
                        // the bytes.
                        if (information.FirmwareNumber >= 221)
                        {
                            lCrc = CalculateCrc16(lBuffer.GetBuffer(), lBuffer.GetSize());
                        }
                        else
                        {
                            UInt16[] lData = lInputBuffer.GetUShortArray(lBuffer.GetSize() / 2);
                            lCrc = CalculateCrc16(lData, lData.Length);
                        }
                        // The aligned layout appends the CRC as the bytes BitConverter gives, in
                        // the machine's byte order. The packed layout passes it to AddValue as a
                        // UInt16, then adds the pad byte if one was counted.
                        if (lDataAligned)
                        {
                            lBuffer.AddValue(BitConverter.GetBytes(lCrc));
                        }
                        else
                        {
                            lBuffer.AddValue(lCrc);
                            if (lExtraByteLength == 1)
                            {
                                lBuffer.AddValue((byte)0);
                            }
                        }

                        // The finished record, CRC included, is reread as 16-bit words because
                        // bios writes take word arrays. Write then splits it into pieces of at
                        // most 128 words.
                        lInputBuffer = new InputBuffer(lBuffer.GetBuffer());
                        // Each channel's record goes to the address held in that channel's
                        // calibration info.
                        info.Address = (uint)lCalibrationInfos[i].Address;
                        info.Data = lInputBuffer.GetUShortArray(lBuffer.GetSize() / 2);
                        restrictedBios.Write(info);
                    }
                    // The reboot happens here only after every channel is written. An exception in
                    // any channel skips it and reaches the catch block, which reboots instead.
                    pFpiHsModule.BiosReboot();
                }
            }
            catch (Exception e)
            {
                // Try to reboot anyway.
                try
                {
                    // The reboot is tried whatever failed, even a check that ran before bios mode
                    // was entered.
                    lock (syncController)
                    {
                        pFpiHsModule.BiosReboot();
                    }
                }
                catch (Exception)
                {
                    // If the reboot also fails, the message warns that the module may still be in
                    // bios mode. The original exception, not the reboot failure, becomes the inner
                    // exception.
                    throw new Exception("Error downloading calibration. The module is still probably in bios mode.", e);
                }
                throw new Exception("Error downloading calibration.", e);
            }
        }

        #endregion

        #region Controller implementation

        /// <summary>
        /// Gets the diagnostic.
        /// </summary>
        /// <param name="channelNumber">The channel number.</param>
        /// <returns>
        /// Returns information of the given channel number.
        /// </returns>
        public override Diagnostic Diagnostic(int channelNumber)
        {
            // The one-argument form always asks for readings in nm rather than Q factor.
            return this.Diagnostic(channelNumber, false);
        }

        /// <summary>
        /// Gets the diagnostic.
        /// </summary>
        /// <param name="channelNumber">The channel number.</param>
        /// <param name="QFactor">The mode. If true, returns readings in Q Factor, otherwise in nm.</param>
        /// <returns>
        /// Returns information of the given channel number.
        /// </returns>
        public override Diagnostic Diagnostic(int channelNumber, bool QFactor)
        {
            if (channelNumber < 1 || channelNumber > information.NumberOfChannels)
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }
            // Created only on the first counted failure; pending answers never add to it.
            List<Exception> lExceptions = null;
            int lTryCount = 0;
            lock (syncController)
            {
                // The diagnostic is started once; the loop below only polls for its result and
                // never restarts it.
                pFpiHsModule.StartChannelDiagnostic(channelNumber);

                Diagnostic diag = null;
                Stopwatch sw = new Stopwatch();
                sw.Start();
                // Loops until a diagnostic is read. A CommandPending status keeps polling, with no
                // pause, until AcqRequestPendingTimeout milliseconds have passed since the start,
                // and it does not count as a retry. Any other failure counts as one. Reaching
                // protocol.Configuration.NumberOfRetry failures throws a ListException holding all
                // of them.
                while (diag == null)
                {
                    try
                    {
                        try
                        {
                            diag = pFpiHsModule.FpiHsGetChannelDiagnostic(information, channelNumber, QFactor);
                            // IsQFactor is set only when Q factor was asked for and the channel's
                            // internal information says it has one. The channel's QFactor value is
                            // copied whatever the mode.
                            if (QFactor && internalInformation.Channels[channelNumber - 1].HasQFactor)
                            {
                                diag.IsQFactor = true;
                            }
                            diag.QFactor = internalInformation.Channels[channelNumber - 1].QFactor;
                        }
                        catch (Exception e)
                        {
                            // Only a status error wrapped as the inner exception is inspected. A
                            // status exception thrown directly is treated like any other failure.
                            MessageCommandStatusException ex = e.InnerException as MessageCommandStatusException;
                            if (ex != null)
                            {
                                // A status other than CommandPending is rethrown, and the outer
                                // handler then counts it as a retry.
                                if (ex.Status != MessageStatus.CommandPending)
                                {
                                    throw ex;
                                }
                                else
                                {
                                    if (sw.ElapsedMilliseconds > AcqRequestPendingTimeout)
                                    {
                                        // Thrown inside the inner catch, it reaches the
                                        // TimeoutException handler below, which lets it out
                                        // without counting it.
                                        throw new TimeoutException("Timeout. Request always pending.");
                                    }
                                    // This continue goes straight to the next poll of the while
                                    // loop.
                                    continue;
                                }
                            }
                            else
                            {
                                throw e;
                            }
                        }
                    }
                    catch (TimeoutException te)
                    {
                        throw te;
                    }
                    catch (Exception e)
                    {
                        if (lExceptions == null)
                        {
                            lExceptions = new List<Exception>();
                        }
                        // Example: with NumberOfRetry 3, the third counted failure brings
                        // lTryCount to 3. That throws a ListException listing retries 0, 1 and 2.
                        lExceptions.Add(new Exception("Retry number " + lTryCount, e));
                        lTryCount++;
                        if (lTryCount >= protocol.Configuration.NumberOfRetry)
                        {
                            throw new ListException("Number of retry overstepped.", lExceptions.ToArray());
                        }
                    }
                }
                return diag;
            }
        }

        /// <summary>
        /// Sets the device sensor chip information.
        /// </summary>
        /// <param name="channelNumber">The channel number.</param>
        /// <param name="sensor">The sensor.</param>
        public override void SetInformation(int channelNumber, Sensor sensor)
        {
            if (channelNumber < 1 || channelNumber > information.NumberOfChannels)
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }
            bool written = false;
            int lTryCount = 0;
            List<Exception> lExceptions = null;
            lock (syncController)
            {
                // The write is sent once; the loop below only checks whether it has completed.
                pFpiHsModule.SetSensorChipInformation(channelNumber, sensor);
                // wait 2.3 seconds. its prescribed value
                Thread.Sleep(2300);

                Stopwatch sw = new Stopwatch();
                sw.Start();
                // Each failed check is counted and followed by a 100 ms pause, as is a successful
                // one. With NumberOfRetry 5, the fifth failure throws before its pause. That comes
                // about 2.3 s plus four 100 ms pauses and the check times after the write.
                while (!written)
                {
                    try
                    {
                        // Returns normally once the module confirms the write. Any exception,
                        // whether the write is unfinished or failed, is handled the same way.
                        pFpiHsModule.SensorChipInformationWritten(channelNumber);
                        written = true;
                    }
                    catch (Exception e)
                    {
                        if (lExceptions == null)
                        {
                            lExceptions = new List<Exception>();
                        }
                        lExceptions.Add(new Exception("Retry number " + lTryCount, e));
                        lTryCount += 1;
                        if (lTryCount >= protocol.Configuration.NumberOfRetry)
                        {
                            throw new ListException("Number of retry overstepped.", lExceptions.ToArray());
                        }
                    }
                    Thread.Sleep(100);
                }
            }
        }
        #endregion

        #region ILansavikRestrictedBios impl

        /// <summary>
        /// Sets the module in bios mode.
        /// </summary>
        public override void GotoBios()
        {
            // The bios members forward to the raw controller inside syncController, so their
            // exchanges cannot interleave with other locked commands on this object.
            lock (syncController)
            {
                pFpiHsModule.GotoBios();
            }
        }

        /// <summary>
        /// Gets the bios information.
        /// </summary>
        /// <returns>
        /// The bios' <see cref="BiosInformation"/> parameters.
        /// </returns>
        public override BiosInformation Info()
        {
            lock (syncController)
            {
                return pFpiHsModule.BiosInfo();
            }
        }
        /// <summary>
        /// Reboots the bios.
        /// </summary>
        public override void Reboot()
        {
            lock (syncController)
            {
                pFpiHsModule.BiosReboot();
            }
        }

        /// <summary>
        /// Erases the specified <see cref="BiosSection"/> section.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <exception cref="System.Exception">
        /// Timeout while erasing bios section + section
        /// or
        /// Bios status error + status
        /// </exception>
        public override void Erase(BiosSection section)
        {
            lock (syncController)
            {
                // Sends the erase, then waits 2 s before the first status poll. The 30 s limit is
                // measured from before that wait.
                pFpiHsModule.BiosErase(section);
                BiosStatusInformation status = null;
                Stopwatch sw = new Stopwatch();
                sw.Start();
                Thread.Sleep(2000);
                // Polls until a status is read: a failed poll sleeps 100 ms and tries again, and a
                // successful one ends the loop. The timeout check runs after each poll, so a
                // status read after 30 s still throws.
                do
                {
                    try
                    {
                        status = pFpiHsModule.BiosStatus();
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(100);
                    }
                    if (sw.ElapsedMilliseconds > 30000)
                    {
                        throw new Exception("Timeout while erasing bios section " + section);
                    }
                }
                while (status == null);

                // Any status other than BiosStatus.Yes means the erase did not succeed, and the
                // status goes into the message.
                if (status.Status != BiosStatus.Yes)
                {
                    throw new Exception("Bios status error " + status);
                }
            }
        }

        /// <summary>
        /// Reads the data at address.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="size">The size in bytes.</param>
        /// <returns>
        /// The data at the given address.
        /// </returns>
        public override MemoryInformation Read(uint address, int size)
        {
            lock (syncController)
            {
                return pFpiHsModule.BiosRead(address, size);
            }
        }

        /// <summary>
        /// Writes the data of <see cref="MemoryInformation"/> to the provided address.
        /// </summary>
        /// <param name="info">The <see cref="MemoryInformation"/> object.</param>
        public override void Write(MemoryInformation info)
        {
            // Data over 128 words is sent as consecutive pieces of at most 128 words. Each piece
            // goes to the start address plus the number of words already sent. For example, 300
            // words at address A go as 128 at A, 128 at A+128 and 44 at A+256.
            if (info.Data.Length > 128)
            {
                MemoryInformation lMemInfo = new MemoryInformation();
                int n = 0;
                int sendDataSize = 0;
                do
                {
                    lMemInfo.Address = info.Address + (UInt32)n;
                    if (info.Data.Length - n > 128)
                    {
                        sendDataSize = 128;
                    }
                    else
                    {
                        sendDataSize = info.Data.Length - n;
                    }

                    // Each piece gets a fresh array, but the same MemoryInformation object is
                    // reused for every piece.
                    lMemInfo.Data = new UInt16[sendDataSize];
                    for (int j = 0; j < sendDataSize; j++)
                    {
                        lMemInfo.Data[j] = info.Data[j + n];
                    }
                    // The lock is taken per piece, so another caller may send a command between
                    // two pieces of one write.
                    lock (syncController)
                    {
                        pFpiHsModule.BiosWrite(lMemInfo);
                    }
                    n += lMemInfo.Data.Length;
                }
                while (info.Data.Length - n > 0);
                return;
            }
            // 128 words or fewer go in a single call.
            lock (syncController)
            {
                pFpiHsModule.BiosWrite(info);
            }
        }

        /// <summary>
        /// Get bios status.
        /// </summary>
        /// <returns>
        /// Returns the bios status.
        /// <see cref="BiosStatus"/>
        /// </returns>
        public override BiosStatusInformation Status()
        {
            BiosStatusInformation lReturnValue;
            lock (syncController)
            {
                lReturnValue = pFpiHsModule.BiosStatus();
            }
            return lReturnValue;
        }
        #endregion

        #region FPGA impl
        /// <summary>
        /// Reads the specified address.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="size">The size.</param>
        /// <returns>The FPGA data available at the given address.</returns>
        public override MemoryInformation FPGARead(uint address, int size)
        {
            lock (syncController)
            {
                return pFpiHsModule.FPGARead(address, size);
            }
        }

        /// <summary>
        /// Writes the specified information.
        /// </summary>
        /// <param name="info">The memory info.</param>
        public override void FPGAWrite(MemoryInformation info)
        {
            // Same chunking as Write, but with pieces of at most 100 words. For example, 250 words
            // at A go as 100 at A, 100 at A+100 and 50 at A+200.
            if (info.Data.Length > 100)
            {
                MemoryInformation lMemInfo = new MemoryInformation();
                int n = 0;
                int sendDataSize = 0;
                do
                {
                    lMemInfo.Address = info.Address + (UInt32)n;
                    if (info.Data.Length - n > 100)
                    {
                        sendDataSize = 100;
                    }
                    else
                    {
                        sendDataSize = info.Data.Length - n;
                    }

                    lMemInfo.Data = new UInt16[sendDataSize];
                    for (int j = 0; j < sendDataSize; j++)
                    {
                        lMemInfo.Data[j] = info.Data[j + n];
                    }
                    lock (syncController)
                    {
                        pFpiHsModule.FPGAWrite(lMemInfo);
                    }
                    n += lMemInfo.Data.Length;
                }
                while (info.Data.Length - n > 0);
                return;
            }
            lock (syncController)
            {
                pFpiHsModule.FPGAWrite(info);
            }
        }
        #region Cmos Image Sensor

        /// <summary>
        /// Starts the CMOS image sensor.
        /// </summary>
        /// <returns>The CMOS image sensor information.</returns>
        public override CmosImageSensorInfo StartCmosImageSensor(bool scale)
        {
            CmosImageSensorInfo lReturnValue;
            lock (syncController)
            {
                // Scaled is stored on the shared pCISInfo before the start. The same object is
                // returned as the raw start left it, and later readout calls read its row, column
                // and compression values.
                pCISInfo.Scaled = scale;
                pFpiHsModule.StartCmosImageSensor(pCISInfo);
                lReturnValue = pCISInfo;
            }
            return lReturnValue;
        }

        /// <summary>
        /// Gets the CMOS image sensor.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="numberOfRows">The number of rows.</param>
        /// <returns>The pixel values of the requested rows.</returns>
        public override int[,] GetCmosImageSensor(int row, int numberOfRows)
        {
            // Row indices run from 0 to NumberOfRows - 1, and the requested span must end within
            // the image. A count of 0 passes the second check for any valid row.
            if (row < 0 || row > pCISInfo.NumberOfRows - 1)
            {
                throw new Exception("Invalid row index.");
            }
            if (row + numberOfRows > pCISInfo.NumberOfRows)
            {
                throw new Exception("Invalid number of rows.");
            }
            int[,] lReturnData;
            // Counts 0 and 1 make a single request; a count of 0 means as many rows as that
            // request returns.
            if (numberOfRows < 2)
            {
                lock (syncController)
                {
                    int[,] lData = pFpiHsModule.GetCmosImageSensor(row, numberOfRows, pCISInfo);
                    // With compression, the code treats the first returned row as the multiple of
                    // 8 at or below row, and skips row % 8 rows. Example: row 13 with count 0 and
                    // an 8-row answer gives lStart 5 and returns rows 13, 14 and 15.
                    if (pCISInfo.Compression)
                    {
                        int lStart = row % 8;

                        // The result height is the requested count, or for count 0 the rows left
                        // in the answer after the skip.
                        int[,] lReturnLine = new int[numberOfRows == 0 ? lData.GetLength(0) - lStart : numberOfRows, pCISInfo.NumberOfColumns];
                        for (int i = lStart; i < lData.GetLength(0); i++)
                        {
                            // Stops once the result is full, which for a count of 1 is after the
                            // first copied row.
                            if (lReturnLine.GetLength(0) <= i - lStart)
                            {
                                break;
                            }
                            for (int j = 0; j < pCISInfo.NumberOfColumns; j++)
                            {
                                lReturnLine[i - lStart, j] = lData[i, j];
                            }
                        }
                        lReturnData = lReturnLine;
                    }
                    else
                    {
                        // Without compression, the raw rows are returned as they came, with no
                        // copying.
                        return lData;
                    }
                }
            }
            else
            {
                // Two or more rows are built from repeated requests, each starting at the next row
                // still missing.
                lReturnData = new int[numberOfRows, pCISInfo.NumberOfColumns];
                lock (syncController)
                {
                    int n = 0;
                    int start = 0;
                    do
                    {
                        // A count of 0 asks for whatever one request returns. With compression,
                        // the rows before row + n in its block are skipped.
                        int[,] linedata = pFpiHsModule.GetCmosImageSensor(row + n, 0, pCISInfo);
                        start = 0;
                        if (pCISInfo.Compression)
                        {
                            start = (row + n) % 8;
                        }
                        // Example: row 13, 10 rows, compression, 8 rows per answer. The first
                        // request skips 5 and fills result rows 0 to 2 from image rows 13 to 15,
                        // so n becomes 3. The second starts at 16 with no skip and fills rows 3 to
                        // 9 before the result is full. n then becomes 11, which ends the loop.
                        for (int i = start; i < linedata.GetLength(0); i++)
                        {
                            if (numberOfRows <= n + i - start)
                            {
                                break;
                            }
                            for (int j = 0; j < pCISInfo.NumberOfColumns; j++)
                            {
                                lReturnData[n + i - start, j] = linedata[i, j];
                            }
                        }
                        // n counts every row of the answer after the skip, so it may pass
                        // numberOfRows on the last request, which ends the loop.
                        n += linedata.GetLength(0) - start;
                    }
                    while (n < numberOfRows);
                    return lReturnData;
                }
            }
            // Reached only from the compressed single-request path; the other paths return inside
            // their locks.
            return lReturnData;
        }

        /// <summary>
        /// Gets the complete CMOS image sensor.
        /// </summary>
        /// <returns>The pixel values of all rows.</returns>
        public override int[,] GetCompleteCmosImageSensor()
        {
            // Reads the whole image by calling GetCmosImageSensor with count 0 from row 0. Each
            // answer is appended, and n moves on by the number of rows it returned.
            int[,] lTotalData = new int[pCISInfo.NumberOfRows, pCISInfo.NumberOfColumns];
            // Holding syncController across every request keeps other locked commands out between
            // blocks. The nested lock inside GetCmosImageSensor is allowed because the same thread
            // already holds it.
            lock (syncController)
            {
                int n = 0;
                do
                {
                    int[,] data = GetCmosImageSensor(n, 0);
                    for (int i = 0; i < data.GetLength(0); i++)
                    {
                        for (int j = 0; j < pCISInfo.NumberOfColumns; j++)
                        {
                            lTotalData[n + i, j] = data[i, j];
                        }
                    }
                    n += data.GetLength(0);
                }
                while (n < pCISInfo.NumberOfRows);
            }
            return lTotalData;
        }

        /// <summary>
        /// Stops the CMOS image sensor.
        /// </summary>
        public override void StopCmosImageSensor()
        {
            lock (syncController)
            {
                pFpiHsModule.StopCmosImageSensor();
            }
        }
        #endregion

        /// <summary>
        /// Gets the FPGA information.
        /// </summary>
        /// <returns>The FPGA information.</returns>
        public override FPGAInfo FPGAGetInfo()
        {
            FPGAInfo lReturnValue;
            lock (syncController)
            {
                // The raw call behind this is the same one CalculateBaseLine uses as a probe to
                // pick its gain.
                lReturnValue = pFpiHsModule.FPGAGetInfo();
            }
            return lReturnValue;
        }

        /// <summary>
        /// Reboots the FPGA.
        /// </summary>
        public override void FPGAReboot()
        {
            lock (syncController)
            {
                pFpiHsModule.FPGAReboot();
            }
        }
        #endregion

        #region FpiHs impl

        /// <summary>
        /// Gets the FPI-HS prod system.
        /// </summary>
        /// <returns>The FPI-HS prod system.</returns>
        public FpiHsModuleInternalInformation FpiHsGetSystem()
        {
            lock (syncController)
            {
                return pFpiHsModule.FpiHsGetSystem();
            }
        }

        /// <summary>
        /// Sets the FPI-HS prod system.
        /// </summary>
        /// <param name="information">The module internal information.</param>
        public void FpiHsSetSystem(FpiHsModuleInternalInformation information)
        {
            lock (syncController)
            {
                // Here information is the parameter, which hides the field of the same name for
                // the whole method.
                pFpiHsModule.FpiHsSetSystem(information);
            }
        }

        /// <summary>
        /// Gets the date time of the module.
        /// </summary>
        /// <returns>The date time of the module.</returns>
        public override DateTime GetDateTime()
        {
            lock (syncController)
            {
                return pFpiHsModule.GetDateTime();
            }
        }

        /// <summary>
        /// Sets the date time of the module.
        /// </summary>
        /// <param name="date">The date time to set.</param>
        public override void SetDateTime(DateTime date)
        {
            lock (syncController)
            {
                // The date is sent as given; no conversion between local and universal time is
                // made here.
                pFpiHsModule.SetDateTime(date);
            }
        }

        /// <summary>
        /// Gets the analog output configuration for the given channel.
        /// </summary>
        /// <param name="channelNumber">The channel number.</param>
        /// <returns>The analog output configuration.</returns>
        public AnalogOutputInternalInformation FpiHsGetAnalogOutConfig(int channelNumber)
        {
            if (channelNumber < 1 || channelNumber > information.NumberOfChannels)
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }
            lock (syncController)
            {
                return pFpiHsModule.FpiHsGetProdConfigAnaOut(channelNumber);
            }
        }

        /// <summary>
        /// Sets the FPI-HS prod analog output configuration.
        /// </summary>
        /// <param name="channelNumber">The channel number.</param>
        /// <param name="info">The analog out information.</param>
        public void FpiHsSetAnalogOutConfig(int channelNumber, AnalogOutputInternalInformation info)
        {
            if (channelNumber < 1 || channelNumber > information.NumberOfChannels)
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }
            lock (syncController)
            {
                pFpiHsModule.FpiHsSetProdConfigAnaOut(channelNumber, info);
            }
        }
        #endregion

        #region FPGA Calibration
        /// <summary>
        /// Gets the FPGA Calbration.
        /// </summary>
        /// <returns>
        /// FPGA Calibration information.
        /// </returns>
        public override FPGACalibration GetFPGACalibration()
        {
            lock (syncController)
            {
                return pFpiHsModule.GetFPGACalibration();
            }
        }

        /// <summary>
        /// Sets the FPGA calibration value.
        /// </summary>
        /// <param name="calibration">The FPGA calibration information.</param>
        public override void SetFPGACalibration(FPGACalibration calibration)
        {
            lock (syncController)
            {
                // Forwarded under the lock as is; unlike the optic calibration, no bios mode or
                // reboot is involved here.
                pFpiHsModule.SetFPGACalibration(calibration);
            }
        }
        #endregion


        /// <summary>
        /// Gets information on CCDs available in the module.
        /// </summary>
        public override CCD_Infos CCDInfos
        {
            get 
            {
                // Loaded from the module once and kept, so later reads never query the list again.
                if (pCCD_Infos == null)
                {
                    pCCD_Infos = pFpiHsModule.CCDGetInfos();
                }

                return pCCD_Infos;
            }
        }
        
        /// <summary>
        /// Number of CCDs.
        /// </summary>
        public override byte CCDCount
        {
            // Reading the count loads the CCD information on first use, so the range checks that
            // call it may query the module.
            get { return this.CCDInfos.CCD_Count; }
        }
      
        /// <summary>
        /// Gets information of the specified CCD.
        /// </summary>
        /// <param name="CCD_Id">CCD Id (>= 1).</param>
        /// <returns>CCD Info.</returns>
        public override CCD_Info CCDGetInfo(byte CCD_Id)
        {
            // CCD ids start at 1 and map to the zero-based entry id - 1.
            if (CCD_Id < 1 || CCD_Id > this.CCDCount)
            {
                throw new ArgumentOutOfRangeException("CCD_Id");
            }

            return this.CCDInfos[CCD_Id - 1];
        }

        /// <summary>
        /// Starts spectrum acquisition of the specified CCD id.
        /// </summary>
        /// <param name="CCD_Id">CCD id.</param>
        /// <param name="Scaled">Scaled flag.</param>
        /// <returns>CCD Info.</returns>
        public override CCD_Info CCDStart(byte CCD_Id, bool Scaled)
        {
            if (CCD_Id < 1 || CCD_Id > this.CCDCount)
            {
                throw new ArgumentOutOfRangeException("CCD_Id");
            }

            // Starting a CCD that is already running with the same Scaled flag returns its entry
            // without restarting it. A different flag stops it first so it can restart with the
            // new setting.
            if (this.CCDInfos[CCD_Id - 1].Started)
            { 
                if (this.CCDInfos[CCD_Id - 1].Scaled == Scaled)
                {
                    return this.CCDInfos[CCD_Id - 1];
                }
                else
                {
                    // Must restart the ccd with new scaled setting
                    pFpiHsModule.CCDStop(this.CCDInfos[CCD_Id - 1]);
                }
            }

            // Reset data before setup a ccd
            this.CCDInfos[CCD_Id - 1].ResetData();
            // Specify the scaled option before start
            this.CCDInfos[CCD_Id - 1].Scaled = Scaled;

            // Only the start command itself runs under the lock; the checks and reset before it
            // work on the cached entry.
            lock (syncController)
            {
                pFpiHsModule.CCDStart(this.CCDInfos[CCD_Id - 1]);
            }

            // The returned entry is the cached object, shared with all later calls for this CCD.
            return this.CCDInfos[CCD_Id - 1];
        }

        /// <summary>
        /// Stops spectrum acquisition of the specified CCD id.
        /// </summary>
        /// <param name="CCD_Id">CCD id.</param>
        public override void CCDStop(byte CCD_Id)
        {
            // With the CCD information never loaded, no CCD can have been started. Stopping is
            // then skipped silently instead of querying the module.
            if (pCCD_Infos == null)
            {
                return;
            }

            if (CCD_Id < 1 || CCD_Id > this.CCDCount)
            {
                throw new ArgumentOutOfRangeException("CCD_Id");
            }

            lock (syncController)
            {
                // A stop is sent only for a CCD whose entry says it is started.
                if (this.CCDInfos[CCD_Id - 1].Started)
                {
                    pFpiHsModule.CCDStop(this.CCDInfos[CCD_Id - 1]);
                }
            }
        }

        /// <summary>
        /// Returns captured pixels from the specified CCD at the specified row index.
        /// </summary>
        /// <param name="CCD_Id">CCD id.</param>
        /// <param name="Row_Index">Row index.</param>
        /// <returns>List of captured pixels.</returns>
        public override List<CCD_Pixel> CCDGetRowData(byte CCD_Id, ushort Row_Index)
        {
            // Readout needs the cached information and a started CCD; both missing cases give the
            // same start-first error.
            if (pCCD_Infos == null)
            {
                throw new Exception(String.Format("Start CCD # {0} first", CCD_Id));
            }

            if (CCD_Id < 1 || CCD_Id > this.CCDCount)
            {
                throw new ArgumentOutOfRangeException("CCD_Id");
            }

            // Row_Index is zero-based and must be below the CCD's Row_Count.
            if (Row_Index >= this.CCDInfos[CCD_Id - 1].Row_Count)
            {
                throw new ArgumentOutOfRangeException("Row_Index");
            }

            if (!this.CCDInfos[CCD_Id - 1].Started)
            {
                throw new Exception(String.Format("Start CCD # {0} first", CCD_Id));
            }

            lock (syncController)
            {
                // The raw call stores the fetched row in the CCD's entry. The pixels are read back
                // from that entry below, after the lock is released.
                pFpiHsModule.CCDGetRowData(this.CCDInfos[CCD_Id - 1], Row_Index);
            }
            
            // With JPG compression, the stored data for this row is decompressed before its pixels
            // are taken.
            if (this.CCDInfos[CCD_Id - 1].JPG_Compression)
            {
                this.CCDInfos[CCD_Id - 1].ComputeJPGData(Row_Index);
            }

            return this.CCDInfos[CCD_Id - 1].GetRowPixels(Row_Index);
        }

        /// <summary>
        /// Returns captured pixels from the specified CCD.
        /// </summary>
        /// <param name="CCD_Id">CCD Id.</param>
        /// <returns>List of captured pixels.</returns>
        public override List<CCD_Pixel> CCDGetAllRowData(byte CCD_Id)
        {
            if (pCCD_Infos == null)
            {
                throw new Exception(String.Format("Start CCD # {0} first", CCD_Id));
            }

            if (CCD_Id < 1 || CCD_Id > CCDCount)
            {
                throw new ArgumentOutOfRangeException("CCD_Id");
            }

            if (!CCDInfos[CCD_Id - 1].Started)
            {
                throw new Exception(String.Format("Start CCD # {0} first", CCD_Id));
            }

            if (!CCDInfos[CCD_Id - 1].JPG_Compression)
            { 
                // Without compression, every row from 0 to Row_Count - 1 is fetched, taking the
                // lock once per row.
                for (ushort index = 0; index < CCDInfos[CCD_Id - 1].Row_Count; index++)
                {
                    lock (syncController)
                    {
                        pFpiHsModule.CCDGetRowData(this.CCDInfos[CCD_Id - 1], index);
                    }
                }
            }
            else
            {
                // With JPG compression one request fetches an 8-row block, so only every
                // eighth row index is requested.
                for (ushort index = 0; index < CCDInfos[CCD_Id - 1].Row_Count_JPG; index++)
                {
                    lock (syncController)
                    {
                        pFpiHsModule.CCDGetRowData(this.CCDInfos[CCD_Id - 1], (ushort)(index * 8));
                    }
                }
            }

            // Decompression runs once, after all blocks are stored, and then the entry's whole
            // pixel list is returned.
            if (this.CCDInfos[CCD_Id - 1].JPG_Compression)
            {
                // JPG decompression allways after
                this.CCDInfos[CCD_Id - 1].ComputeJPGData();
            }

            return CCDInfos[CCD_Id - 1].Pixels;
        }

        /// <summary>
        /// Returns captured pixels from the specified CCD.
        /// </summary>
        /// <param name="CCD_Id">CCD Id.</param>
        /// <param name="Row_Index_Start">Row index start.</param>
        /// <param name="Row_Count">Number of rows to read.</param>
        /// <param name="Row_Increment">Increment between each row to read.</param>
        /// <param name="Column_Index_Start">Column index start.</param>
        /// <param name="Column_Count">Number of columns to read.</param>
        /// <param name="Column_Increment">Increment between each column to read.</param>
        /// <returns>List of captured pixels.</returns>
        public override List<CCD_Pixel> CCDGetData(byte CCD_Id, ushort Row_Index_Start, ushort Row_Count, ushort Row_Increment, ushort Column_Index_Start, ushort Column_Count, ushort Column_Increment)
        {
            // lRow_Index is the offset from Row_Index_Start of the row being read; it grows by
            // Row_Increment on each pass.
            ushort lRow_Index;
            ushort lRow_Read_Count = 0;
            // Block number of the last JPG block fetched. It is -1 until the first fetch, so each
            // 8-row block is fetched once.
            short lRow_Last_JPG = -1;
            // Start rows of the fetched blocks, in fetch order, kept for decompression after the
            // loop.
            List<int> lRows_Computed = new List<int>();

            if (pCCD_Infos == null)
            {
                throw new Exception(String.Format("Start CCD # {0} first", CCD_Id));
            }

            if (CCD_Id < 1 || CCD_Id > CCDCount)
            {
                throw new ArgumentOutOfRangeException("CCD_Id");
            }

            if (!CCDInfos[CCD_Id - 1].Started)
            {
                throw new Exception(String.Format("Start CCD # {0} first", CCD_Id));
            }

            // Zero counts and increments are rejected; a zero increment would read the same row on
            // every pass.
            if (Row_Count < 1)
            {
                throw new ArgumentOutOfRangeException("Row_Count");
            }

            if (Column_Count < 1)
            {
                throw new ArgumentOutOfRangeException("Column_Count");
            }

            if (Row_Increment < 1)
            {
                throw new ArgumentOutOfRangeException("Row_Increment");
            }

            if (Column_Increment < 1)
            {
                throw new ArgumentOutOfRangeException("Column_Increment");
            }
            
            lRow_Index = 0;

            // Reads up to Row_Count rows at Row_Index_Start, Row_Index_Start + Row_Increment and
            // so on. It stops early at the first row at or past the CCD's Row_Count.
            for (lRow_Read_Count = 0; lRow_Read_Count < Row_Count; lRow_Read_Count++)
            {
                if ((ushort)(Row_Index_Start + lRow_Index) >= CCDInfos[CCD_Id - 1].Row_Count)
                {
                    break;
                }

                lock (syncController)
                {
                    if (!CCDInfos[CCD_Id - 1].JPG_Compression)
                    {
                        pFpiHsModule.CCDGetRowData(this.CCDInfos[CCD_Id - 1], (ushort)(Row_Index_Start + lRow_Index));
                    }
                    else
                    {
                        /*
                         * Each 8 lines are JPG encoded so if lRow_Last_JPG != current lRow / 8
                         * then the current line belongs to the new 8 lines block so we have to
                         * recompute the new 8 lines block.
                         */
                        if (lRow_Last_JPG != (short)((Row_Index_Start + lRow_Index) / 8))
                        {
                            // Rows rise with each pass, so the block number never goes back, and
                            // comparing with the last block is enough. Example: start 5, increment
                            // 2, count 4 reads rows 5, 7, 9 and 11 in blocks 0, 0, 1, 1. Fetches
                            // happen at rows 5 and 9, recording starts 0 and 8.
                            pFpiHsModule.CCDGetRowData(this.CCDInfos[CCD_Id - 1], (ushort)(Row_Index_Start + lRow_Index));
                            lRow_Last_JPG = (short)((Row_Index_Start + lRow_Index) / 8);
                            lRows_Computed.Add(lRow_Last_JPG * 8);
                        }
                    }
                }

                lRow_Index += Row_Increment;
            }

            if (CCDInfos[CCD_Id - 1].JPG_Compression)
            {
                // JPG decompression on blocks only
                foreach (int lRow in lRows_Computed)
                {
                    // Each recorded block is decompressed from its start row.
                    CCDInfos[CCD_Id - 1].ComputeJPGData((short)lRow);            
                }
            }

            // Pixel selection, including the column range and increment, is left to the CCD entry,
            // which gets the original arguments.
            return CCDInfos[CCD_Id - 1].GetRowColumnPixels(Row_Index_Start, Row_Count, Row_Increment, Column_Index_Start, Column_Count, Column_Increment);
        }


        #region ILansavikRestrictedSecure Members

        /// <summary>
        /// Gets the secure mode of the module.
        /// </summary>
        /// <returns>
        /// The secure mode.
        /// </returns>
        bool ILansavikRestrictedSecure.GetSecureMode()
        {
            // Any failure while reading the mode is swallowed and reported as not secure.
            bool lSecure = false;
            try
            {
                lSecure = pFpiHsModule.GetSecureMode();
            }
            catch { }
            return lSecure;
        }

        /// <summary>
        /// Sets the secure mode of the module.
        /// </summary>
        /// <param name="secureMode">The secure mode.</param>
        /// <param name="password">the password</param>
        void ILansavikRestrictedSecure.SetSecureMode(bool secureMode, string password)
        {
            // A false result from the module becomes a CommandException for the SetSystemProtected
            // command.
            if (!pFpiHsModule.SetSecureMode(secureMode, password))
            {
                throw new CommandException(Command.SetSystemProtected);
            }
        }
        #endregion

        #region System Statistics

        /// <summary>
        /// Read the system statistics of the module.
        /// </summary>
        /// <returns>The system statistics information.</returns>
        public SystemStatistics GetSystemStatistics()
        {
            // Returns the statistics object from the raw controller as is.
            return pFpiHsModule.GetSystemStatistics();
        }

        /// <summary>
        /// Reset the statistics of the module.
        /// </summary>
        public void ResetSystemStatistics()
        {
            // Nothing is cached in this class, so the next GetSystemStatistics call asks the
            // module again.
            pFpiHsModule.ResetSystemStatistics();
        }


        #endregion
    }

}
