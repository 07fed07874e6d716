/*
 * Checks rules that the hardware model classes keep: setters that refuse bad values and keep the
 * old one, a capped lamp gain, equality that survives a binary copy, and value equality that
 * agrees with hash codes. Each test builds its own objects and shares no state with the others.
 */
using System;
using System.Collections.Generic;
using Lansavik.Hardware;
using Lansavik.Hardware.CodeConverter;
using Xunit;

namespace Lansavik.Tests
{
    public class HardwareRulesTests
    {
        [Fact]
        public void SettersRefuseBadValues()
        {
            // The constructor takes the cladding diameter before the core diameter, as the last
            // two asserts show: 125 ends up as cladding and 9 as core.
            Fiber fiber = new Fiber(125, 9, "SM", IndexProfile.StepIndex, FiberMaterial.Glass);
            Assert.Throws<ArgumentException>(() => fiber.CoreDiameter = 0);
            Assert.Throws<ArgumentException>(() => fiber.CladdingDiameter = -1);
            // A refused value leaves the previous one in place, so the constructor's values are
            // still there.
            Assert.Equal(9.0, fiber.CoreDiameter);
            Assert.Equal(125.0, fiber.CladdingDiameter);

            ModuleInformationBase module = new ModuleInformationBase();
            Assert.Throws<ArgumentOutOfRangeException>(() => module.FirmwareNumber = -1);
            Assert.Throws<ArgumentOutOfRangeException>(() => module.BiosNumber = -1);
            Assert.Throws<ArgumentOutOfRangeException>(() => module.Revision = -1);
            Assert.Throws<ArgumentOutOfRangeException>(() => module.Rate = -1);

            ChannelInformationBase channel = new ChannelInformationBase(1) { LowLevelOffsetUnitType = UnitType.Nanometer };
            // These two assignments must be dropped without an exception: the type stays Nanometer
            // and the unit then reads CavityNanometer.
            channel.LowLevelOffsetUnitType = UnitType.PhysicalUnitUser;
            channel.LowLevelOffsetUnit = Unit.Bar;
            Assert.Equal(UnitType.Nanometer, channel.LowLevelOffsetUnitType);
            Assert.Equal(Unit.CavityNanometer, channel.LowLevelOffsetUnit);
        }

        [Fact]
        public void LampGainIsCappedAndSurvivesBinaryRoundTrip()
        {
            WLILampState lamp = new WLILampState();
            // A new lamp reports 0xFFFF from GetGain, while SetGain(3000) stores the cap of 2047.
            Assert.Equal(0xFFFF, lamp.GetGain());
            lamp.SetGain(3000);
            Assert.Equal((ushort)2047, lamp.Gain);

            lamp.Gain = 0;
            // Equality must still hold after BinaryRoundTrip.Copy, both for a gain set to 0 and
            // for a freshly built state.
            Assert.Equal(lamp, BinaryRoundTrip.Copy(lamp));
            Assert.Equal(new WLILampState(), BinaryRoundTrip.Copy(new WLILampState()));
        }

        [Fact]
        public void EqualValuesLandOnOneKey()
        {
            Func<object>[] makes =
            {
                () => new BiosInformation { Version = new Version(6, 1), DocumentNumber = 100 },
                () => new BiosStatusInformation { Status = 8, FlashFirstFailAddress = 0x30000 },
                () => new Connector("ST", ConnectorMaterial.Ceramic, "FC/APC", Polishing.Apc, ConnectorType.Jumper),
                () => new ConnectorModelId("ST", ConnectorMaterial.Ceramic, "FC/APC", Polishing.Apc),
                () => new CalibrationPoint(100.5, 20),
                () => new Fiber(125, 9, null, IndexProfile.StepIndex, FiberMaterial.Glass),
                () => new MemoryInformation { Address = 16, Data = new ushort[] { 1, 2 } },
                () => new MemoryInformation(),
                () => new Calibration { Context = new CalibrationContext { Channel = 2, ModuleSerialNumber = "M-7" }, Baseline = new[] { 4, 5 }, CalibrationTable = new CalibrationTable { Calibration = new double[] { 1.5 } } },
            };
            // Each factory runs twice, giving two distinct instances with their own arrays. The
            // set keeps one element only if Equals compares contents, including null fields and
            // array items, and GetHashCode agrees with it.
            foreach (Func<object> make in makes)
                Assert.Single(new HashSet<object> { make(), make() });
        }

        [Fact]
        public void MemoryInformationWithoutDataPrintsAndRaisesAddress()
        {
            MemoryInformation memory = new MemoryInformation();
            // Without Data the text still prints and counts 0 points.
            Assert.Equal("Address:0, Data:0 points", memory.ToString());
            string changed = null;
            memory.PropertyChanged += (sender, e) => changed = e.PropertyName;
            memory.Address = 16;
            Assert.Equal("Address", changed);
        }
    }
}
