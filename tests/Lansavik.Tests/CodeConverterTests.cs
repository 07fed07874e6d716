/*
 * Checks the lookup tables served by Converter.GetServer(), where numeric codes map to connector,
 * fiber and unit descriptions. The Id wrappers map a description back to its first code. Unknown
 * codes and unknown models are checked for the result each lookup gives on failure.
 */
using System.Collections.Generic;
using Lansavik.Hardware;
using Lansavik.Hardware.CodeConverter;
using Xunit;

namespace Lansavik.Tests
{
    public class CodeConverterTests
    {
        [Fact]
        public void ConverterTurnsCodesIntoConnectorFiberAndUnitAndBack()
        {
            ConvertedData data = Converter.GetServer().Data;

            ConnectorModelId connectorId;
            Assert.True(data.ConnectorModel.TryGetValue(1, out connectorId));
            // The cast turns the looked-up Id into the full Connector description whose fields are
            // compared below.
            Connector connector = (Connector)connectorId;
            Assert.Equal("FC/APC", connector.Model);
            Assert.Equal(ConnectorMaterial.Ceramic, connector.Material);
            Assert.Equal(Polishing.Apc, connector.Polishing);
            Assert.Equal(ConnectorType.Jumper, connector.Type);
            // FindFirstKey searches by value, so an Id rebuilt from the same Connector leads back
            // to code 1.
            Assert.Equal(1, data.ConnectorModel.FindFirstKey(new ConnectorModelId(connector)));

            FiberModelId fiberId;
            Assert.True(data.FiberModel.TryGetValue(3, out fiberId));
            Fiber fiber = (Fiber)fiberId;
            Assert.Equal(9.0, fiber.CoreDiameter);
            Assert.Equal(125.0, fiber.CladdingDiameter);
            Assert.Equal(IndexProfile.StepIndex, fiber.IndexProfile);
            Assert.Equal(FiberMaterial.Glass, fiber.Material);
            Assert.Equal(3, data.FiberModel.FindFirstKey(new FiberModelId(fiber)));

            Assert.Equal("kPa", data.Unit[Unit.KiloPascal].Name);
            Assert.Equal("0.000", data.Unit[Unit.KiloPascal].Format);
            Assert.Equal("°C", data.Unit[Unit.Celsius].Name);
        }

        [Fact]
        public void UnknownCodesAndModelsFindNothing()
        {
            ConvertedData data = Converter.GetServer().Data;
            ConnectorModelId connectorId;
            Assert.False(data.ConnectorModel.TryGetValue(99, out connectorId));
            // The unit table is indexed directly, so a missing entry throws instead of returning
            // false as TryGetValue does.
            Assert.Throws<KeyNotFoundException>(() => data.Unit[(Unit)47]);

            Fiber unknown = new Fiber(7, 3, "none", IndexProfile.StepIndex, FiberMaterial.Plastic);
            // A model that has no code yields 0 rather than throwing.
            Assert.Equal(0, data.FiberModel.FindFirstKey(new FiberModelId(unknown)));
            Connector other = new Connector("x", ConnectorMaterial.Plastic, "y", Polishing.Spc, ConnectorType.Jumper);
            Assert.Equal(0, data.ConnectorModel.FindFirstKey(new ConnectorModelId(other)));
        }
    }
}
