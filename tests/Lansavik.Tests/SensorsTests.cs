/*
 * Checks the Sensors collection's file round trip: Save writes every sensor, and Load fills an
 * empty list with equal values, including connector, fiber, coefficients and extended values. Load
 * of a missing or unreadable file throws Exception and leaves the list it was called on unchanged.
 */
using System;
using System.IO;
using Lansavik.Hardware;
using Xunit;

namespace Lansavik.Tests
{
    public class SensorsTests
    {
        [Fact]
        public void SaveThenLoadGivesTheSameSensors()
        {
            // Every property Save must write is given a non-default value, so a dropped field
            // shows up as a failed assert.
            Sensor sensor = new Sensor();
            sensor.SerialNumber = "S-001";
            sensor.Model = "FOP-M";
            sensor.ServicingDate = new DateTime(2020, 5, 4);
            sensor.Version = new Version(2, 2);
            sensor.Connector = new Connector("d", ConnectorMaterial.Metal, "SMA 905", Polishing.Flat, ConnectorType.SmartConnector1);
            sensor.Fiber = new Fiber(125, 62.5, "MM", IndexProfile.GradianIndex, FiberMaterial.Glass);
            sensor.Phenomenon = Phenomenon.Pressure;
            sensor.Unit = Unit.Bar;
            sensor.AlgorithmType = AlgorithmType.CoefV1;
            sensor.Coefficients = new[] { new Coefficient(1.5), new Coefficient(-2.25) };
            sensor.ExtendedValues = new[] { 3.0, 4.0 };
            // The second sensor has only a serial number, checking that a mostly default sensor
            // also survives Save and Load.
            Sensors sensors = new Sensors { sensor, new Sensor { SerialNumber = "S-002" } };
            // A GUID file name in the temp folder keeps runs apart; the finally block removes the
            // file even after a failed assert.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sen");
            try
            {
                sensors.Save(file);
                Sensors loaded = new Sensors();
                loaded.Load(file);

                // List order is kept: the bare sensor is still at index 1.
                Assert.Equal(2, loaded.Count);
                Assert.Equal("S-002", loaded[1].SerialNumber);
                Sensor back = loaded.FindSerialNumber("S-001");
                Assert.Equal("FOP-M", back.Model);
                Assert.Equal(sensor.ServicingDate, back.ServicingDate);
                Assert.Equal(new Version(2, 2), back.Version);
                // UseExtendedValues is never set above, yet it reads true after Load, alongside
                // the two extended values.
                Assert.True(back.UseExtendedValues);
                // Connector, Fiber and the coefficient arrays are compared with Assert.Equal;
                // since Load builds new objects, they must be equal by value.
                Assert.Equal(sensor.Connector, back.Connector);
                Assert.Equal(sensor.Fiber, back.Fiber);
                Assert.Equal(Phenomenon.Pressure, back.Phenomenon);
                Assert.Equal(Unit.Bar, back.Unit);
                Assert.Equal(AlgorithmType.CoefV1, back.AlgorithmType);
                Assert.Equal(sensor.Coefficients, back.Coefficients);
                Assert.Equal(sensor.ExtendedValues, back.ExtendedValues);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void LoadOfMissingOrCorruptFileThrowsAndKeepsTheList()
        {
            Sensors sensors = new Sensors { new Sensor { SerialNumber = "kept" } };
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sen");
            // Assert.Throws matches the exact type, so a missing file must raise a plain Exception
            // carrying this message.
            Exception missing = Assert.Throws<Exception>(() => sensors.Load(file));
            Assert.Equal("File does not exist.", missing.Message);
            try
            {
                File.WriteAllText(file, "not a sensor file");
                // Unreadable content also throws, and Assert.Single then checks that the sensor
                // added earlier is still the only one.
                Assert.Throws<Exception>(() => sensors.Load(file));
                Assert.Equal("kept", Assert.Single(sensors).SerialNumber);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
