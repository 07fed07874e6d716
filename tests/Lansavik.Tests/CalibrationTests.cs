/*
 * Checks that a calibration table converts between its compact form (offset, points per pixel and
 * pixel values) and explicit position/pixel points. It also checks that a full calibration, or one
 * without a table, comes back equal from a binary copy, and that missing data is refused or resets
 * the table. Each test builds its objects directly, with no hardware.
 */
using System;
using Lansavik.Hardware;
using Xunit;

namespace Lansavik.Tests
{
    public class CalibrationTests
    {
        [Fact]
        public void TableExpandsToPointsAndCompressesFromPoints()
        {
            CalibrationTable table = new CalibrationTable();
            table.Offset = 100;
            table.PointPerPixel = 2;
            table.Calibration = new double[] { 10, 20, 30 };
            // Point i sits at Offset + i / PointPerPixel and carries Calibration[i] as its pixel,
            // so the third point is at 100 + 2 / 2 = 101.
            CalibrationPoint[] points = table.CalibrationPoints;
            Assert.Equal(new[] { 100.0, 100.5, 101.0 }, Array.ConvertAll(points, p => p.Position));
            Assert.Equal(new[] { 10.0, 20.0, 30.0 }, Array.ConvertAll(points, p => p.Pixel));

            // Going back, the first position becomes Offset, and the spacing of 0.25 gives
            // PointPerPixel = 1 / 0.25 = 4.
            table.CalibrationPoints = new[] { new CalibrationPoint(200, 5), new CalibrationPoint(200.25, 6), new CalibrationPoint(200.5, 7) };
            Assert.Equal(200, table.Offset);
            Assert.Equal(4.0, table.PointPerPixel);
            Assert.Equal(new[] { 5.0, 6.0, 7.0 }, table.Calibration);
        }

        [Fact]
        public void CalibrationSurvivesBinaryRoundTrip()
        {
            CalibrationContext context = new CalibrationContext { Channel = 2, Date = new DateTime(2021, 3, 1), Version = new Version(1, 4), ModuleSerialNumber = "M-7" };
            CalibrationTable table = new CalibrationTable { Offset = 300, PointPerPixel = 0.5, Calibration = new double[] { 1.5, 2.5 } };
            Calibration full = new Calibration { Context = context, Baseline = new[] { 4, 5, 6 }, CalibrationTable = table };

            Calibration back = BinaryRoundTrip.Copy(full);
            Assert.Equal(full, back);
            Assert.Equal(300, back.CalibrationTable.Offset);
            Assert.Equal(0.5, back.CalibrationTable.PointPerPixel);

            // Without a table, the copy keeps CalibrationTable null rather than creating an empty
            // one.
            Calibration baselineOnly = new Calibration { Context = context, Baseline = new[] { 9 } };
            Calibration baselineBack = BinaryRoundTrip.Copy(baselineOnly);
            Assert.Equal(baselineOnly, baselineBack);
            Assert.Null(baselineBack.CalibrationTable);
        }

        [Fact]
        public void TableAndCalibrationRefuseMissingData()
        {
            CalibrationTable table = new CalibrationTable { Offset = 5, PointPerPixel = 1, Calibration = new double[] { 1, 2 } };
            // A single point gives no spacing, so the setter throws and the earlier values stay.
            Assert.Throws<Exception>(() => table.CalibrationPoints = new[] { new CalibrationPoint(1, 1) });
            Assert.Equal(new double[] { 1, 2 }, table.Calibration);
            Assert.Throws<ArgumentNullException>(() => table.Calibration = null);

            // Null points, unlike a null Calibration, reset the table to offset 0 with a NaN
            // spacing.
            table.CalibrationPoints = null;
            Assert.Empty(table.CalibrationPoints);
            Assert.Equal(0, table.Offset);
            Assert.True(double.IsNaN(table.PointPerPixel));

            Calibration calibration = new Calibration();
            Assert.Throws<ArgumentNullException>(() => calibration.Context = null);
            Assert.Throws<ArgumentNullException>(() => calibration.Baseline = null);
            Assert.Throws<ArgumentNullException>(() => calibration.CalibrationTable = null);
        }
    }
}
