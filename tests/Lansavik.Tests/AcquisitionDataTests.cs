/*
 * Tests check that AcquisitionData takes the mean and the n-1 standard deviation of its
 * measurements. They also check that it returns a copy in which invalid measurements are replaced
 * according to their status, and that it throws for input it cannot handle. Measurement numbers
 * count from 1, as the replacement of number 2 at index 1 shows.
 */
using System;
using System.Collections.Generic;
using Lansavik.Hardware;
using Xunit;

namespace Lansavik.Tests
{
    public class AcquisitionDataTests
    {
        private static AcquisitionData Data(params double[] values)
        {
            return new AcquisitionData { Measurements = new List<double>(values) };
        }

        [Fact]
        public void AverageDeviationAndReplacementOfInvalidMeasurements()
        {
            AcquisitionData data = Data(2, 4, 9, 5);
            Assert.Equal(5.0, data.Average, 12);
            // Mean 5; squared deviations 9 + 1 + 16 + 0 = 26, divided by n - 1 = 3.
            Assert.Equal(Math.Sqrt(26.0 / 3), data.StandardDeviation, 12);

            data.StatusAvailable = true;
            data.InvalidMeasurements.Add(new InvalidMeasurement { MeasurementNumber = 2, Status = AcquisitionDataStatus.Lost });
            data.InvalidMeasurements.Add(new InvalidMeasurement { MeasurementNumber = 3, Status = AcquisitionDataStatus.NoSignal });
            // Only Lost has a replacement, so measurement 3 (NoSignal) keeps its 9.
            List<double> replaced = data.ReplaceInvalidMeasurements(new Dictionary<AcquisitionDataStatus, double> { { AcquisitionDataStatus.Lost, -1 } });
            Assert.Equal(new[] { 2.0, -1, 9, 5 }, replaced);
            // The replacement works on a copy and leaves Measurements as it was.
            Assert.Equal(new[] { 2.0, 4, 9, 5 }, data.Measurements);
        }

        [Fact]
        public void AcquisitionDataRefusesWhatItCannotCompute()
        {
            // Assert.Throws matches the exact type, so these expect a plain Exception: no values
            // give no mean.
            Assert.Throws<Exception>(() => Data().Average);
            // One value leaves n - 1 = 0.
            Assert.Throws<Exception>(() => Data(1).StandardDeviation);

            Dictionary<AcquisitionDataStatus, double> lost = new Dictionary<AcquisitionDataStatus, double> { { AcquisitionDataStatus.Lost, 0 } };
            AcquisitionData data = Data(1, 2);
            // Replacement is refused while StatusAvailable is false.
            Assert.Throws<Exception>(() => data.ReplaceInvalidMeasurements(lost));

            data.StatusAvailable = true;
            // An empty map counts as missing and gives ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => data.ReplaceInvalidMeasurements(new Dictionary<AcquisitionDataStatus, double>()));
            data.InvalidMeasurements.Add(new InvalidMeasurement { MeasurementNumber = 3, Status = AcquisitionDataStatus.Lost });
            // Measurement 3 lies past the two values held.
            Assert.Throws<Exception>(() => data.ReplaceInvalidMeasurements(lost));
        }
    }
}
