/*
 * Checks the channel and module information types: setting MaxRate builds the divider and
 * acquisition-rate lists, and Rate and RateDividerIndex follow each other. It also checks that
 * module, channel, calibration and internal channel settings keep their values through
 * BinaryRoundTrip.Copy and Clone, and that their change notifications reach bindings. Each test
 * builds its objects in memory and asserts on them or on their copies, so the tests share no
 * state.
 */
using System;
using System.Windows.Forms;
using Lansavik.Hardware;
using Lansavik.Hardware.Fpi;
using Xunit;

namespace Lansavik.Tests
{
    public class ModuleInformationTests
    {
        [Fact]
        public void MaxRateBuildsDividersAndRatesAndIndexFollowsRate()
        {
            ChannelInformationBase channel = new ChannelInformationBase(1);
            channel.MaxRate = 1000;
            // With MaxRate 1000 the expected list runs from 1 up to 65000. Each expected rate is
            // MaxRate divided by its divider, so divider 4 gives 1000 / 4 = 250.
            uint[] dividers = { 1, 2, 4, 5, 8, 10, 16, 20, 25, 40, 50, 80, 100, 125, 200, 250, 400, 500, 1000,
                2000, 5000, 7500, 10000, 15000, 30000, 60000, 65000 };
            Assert.Equal(dividers, channel.RateDividerList);
            Assert.Equal(Array.ConvertAll(dividers, d => 1000.0 / d), channel.AcquisitionRateList);

            // A rate of 250 matches divider 4, which is at index 2.
            channel.Rate = 250;
            Assert.Equal(2u, channel.RateDividerIndex);
            // Index 3 selects divider 5, so Rate becomes 1000 / 5 = 200.
            channel.RateDividerIndex = 3;
            Assert.Equal(200.0, channel.Rate);
            // 300 matches no rate in the list (500 and 250 are its neighbours), and the index
            // falls back to 0.
            channel.Rate = 300;
            Assert.Equal(0u, channel.RateDividerIndex);

            // At MaxRate 10000 the list no longer starts at 1. Its first divider is 2, so the
            // fastest software rate is 10000 / 2 = 5000.
            channel.MaxRate = 10000;
            Assert.Equal(2u, channel.RateDividerList[0]);
            Assert.Equal(5000.0, channel.MaxSoftwareRate);
        }

        [Fact]
        public void ModuleInformationSurvivesBinaryRoundTrip()
        {
            // Number 3 is given only to the constructor and must come back as Number after the
            // copy.
            ChannelInformationBase channel = new ChannelInformationBase(3) { MaxRate = 1000, Rate = 500, Enabled = true, Unit = Unit.Celsius };
            channel.Sensor = new Sensor { SerialNumber = "S-9" };
            ModuleInformationBase module = new ModuleInformationBase
            {
                SerialNumber = "M-1", Model = "FPI-LS", InternalModel = "cfg", FirmwareNumber = 12, BiosNumber = 34,
                Revision = 5, Rate = 1000, ModuleOptionGroup = 2, ManufactureDate = new DateTime(2019, 1, 2),
                AcquisitionFrequenciesList = new[] { 1000.0, 500.0 }, Channels = new[] { channel },
            };
            // Versions is keyed by StandardNameVersion, and this entry must come back under the
            // same key.
            module.Versions.Add(ModuleInformationBase.StandardNameVersion.Firmware, new Version(3, 1, 4));

            ModuleInformationBase back = BinaryRoundTrip.Copy(module);
            Assert.Equal("M-1", back.SerialNumber);
            Assert.Equal("FPI-LS", back.Model);
            Assert.Equal("cfg", back.InternalModel);
            Assert.Equal(12, back.FirmwareNumber);
            Assert.Equal(34, back.BiosNumber);
            Assert.Equal(5, back.Revision);
            Assert.Equal(1000.0, back.Rate);
            Assert.Equal(2, back.ModuleOptionGroup);
            Assert.Equal(module.ManufactureDate, back.ManufactureDate);
            Assert.Equal(module.AcquisitionFrequenciesList, back.AcquisitionFrequenciesList);
            Assert.Equal(new Version(3, 1, 4), back.Versions[ModuleInformationBase.StandardNameVersion.Firmware]);
            ChannelInformationBase backChannel = Assert.Single(back.Channels);
            Assert.Equal(3, backChannel.Number);
            // The copied divider list must equal the one built from MaxRate 1000 on the source
            // channel.
            Assert.Equal(channel.RateDividerList, backChannel.RateDividerList);
            Assert.Equal(500.0, backChannel.Rate);
            Assert.True(backChannel.Enabled);
            Assert.Equal(Unit.Celsius, backChannel.Unit);
            Assert.Equal("S-9", backChannel.Sensor.SerialNumber);
        }

        [Fact]
        public void FpiChannelSettingsSurviveCopiesAndNotifyBindings()
        {
            CalibrationInformation calibration = new CalibrationInformation { Address = 12, Version = new Version(1, 4), FPGASignalCenter = 300, PixelToNmPixelOffset = 7, PixelToNmPointsPerPixel = 2.5 };
            string changed = null;
            // The handler keeps only the name of the last property raised, so the assert sees the
            // MaximumNumberOfCalibrationPoints change.
            calibration.PropertyChanged += (sender, e) => changed = e.PropertyName;
            calibration.MaximumNumberOfCalibrationPoints = 256;
            Assert.Equal("MaximumNumberOfCalibrationPoints", changed);
            CalibrationInformation calibrationBack = BinaryRoundTrip.Copy(calibration);
            Assert.Equal(12, calibrationBack.Address);
            Assert.Equal(256, calibrationBack.MaximumNumberOfCalibrationPoints);
            Assert.Equal(new Version(1, 4), calibrationBack.Version);
            // CalibrationDate is never set, so the copy must carry whatever value the object
            // already held.
            Assert.Equal(calibration.CalibrationDate, calibrationBack.CalibrationDate);
            Assert.Equal(300, calibrationBack.FPGASignalCenter);
            Assert.Equal(7, calibrationBack.PixelToNmPixelOffset);
            Assert.Equal(2.5, calibrationBack.PixelToNmPointsPerPixel);

            ChannelInternalConfiguration channel = new ChannelInternalConfiguration(2) { HasQFactor = true };
            channel.AnalogOutputInformation.MaxOutputLimit = 10;
            // Clone is checked apart from the binary copy, because the two copy the object by
            // different routes.
            Assert.True(((ChannelInternalConfiguration)channel.Clone()).HasQFactor);
            ChannelInternalConfiguration channelBack = BinaryRoundTrip.Copy(channel);
            Assert.True(channelBack.HasQFactor);
            Assert.Equal(10, channelBack.AnalogOutputInformation.MaxOutputLimit);

            // A BindingSource over a single object raises ListChanged only if that object reports
            // its property changes. Changing MinOutputLimit must therefore reach the binding.
            BindingSource bound = new BindingSource { DataSource = channel.AnalogOutputInformation };
            bool refreshed = false;
            bound.ListChanged += (sender, e) => refreshed = true;
            channel.AnalogOutputInformation.MinOutputLimit = 1;
            Assert.True(refreshed);
        }
    }
}
