/*
 * Drives the sensor dialogs through their own controls and checks what they give back. The
 * configuration dialog's Apply raises SensorChanged with the edited sensor, and the dialog keeps
 * that sensor after closing; with all three flags false it shows the sensor read-only. The
 * extended-calibration dialog imports a polynomial file and a neural-network folder into one flat
 * value list. An Equation written without a Version reads back null, and the sensor list turns the
 * selected grid row into a Sensor. Each dialog's controls are touched only through Invoke,
 * BeginInvoke or UI.Get, and the Thread that UI.Start returns is joined with a ten-second limit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lansavik.Controls.SensorConfiguration;
using Lansavik.Controls.SensorList;
using Lansavik.Hardware;
using Xunit;

namespace Lansavik.Tests
{
    public class SensorDialogsTests
    {
        /// <summary>
        /// Each call builds a new sensor, so the second dialog starts from "P-1001"/"FOP-M" and not
        /// from the first dialog's applied edits.
        /// </summary>
        private static Sensor PressureSensor()
        {
            return new Sensor { SerialNumber = "P-1001", Model = "FOP-M", Phenomenon = Phenomenon.Pressure, Unit = Unit.KiloPascal };
        }

        [Fact]
        public void SensorConfigurationAppliesEditsAndDialogShowsSensorReadOnly()
        {
            // Captured so its Sensor can still be read after the dialog has closed and its thread
            // has ended.
            frmSensorConfiguration edited = null;
            Thread thread = UI.Start(() => { edited = new frmSensorConfiguration(PressureSensor(), true, false, true); edited.ShowDialog(); });
            frmSensorConfiguration form = UI.WaitFor<frmSensorConfiguration>();
            SensorConfiguration control = UI.Field<SensorConfiguration>(form, "sensorConfiguration");
            TextBox model = UI.Field<TextBox>(control, "txtModel");
            ComboBox unit = UI.Field<ComboBox>(control, "cboUnit");
            Button apply = UI.Field<Button>(control, "btnApply");
            Sensor applied = null;
            // All edits and the click run in one Invoke on the dialog's thread. The SensorChanged
            // handler is attached there before Apply, so applied is already set when Invoke
            // returns, which the asserts below rely on.
            form.Invoke(new Action(() =>
            {
                control.SensorChanged += (sender, e) => applied = e.Sensor;
                // Focus moves to each field before it changes and to Apply before the click, in
                // the order a user would follow.
                model.Focus();
                model.Text = "FOP-X";
                unit.Focus();
                unit.SelectedValue = Unit.Bar;
                apply.Focus();
                apply.PerformClick();
            }));
            Assert.Equal("FOP-X", applied.Model);
            Assert.Equal(Unit.Bar, applied.Unit);
            UI.Close(form);
            // Join returns false if the dialog's thread is still running after ten seconds, so the
            // test fails instead of hanging.
            Assert.True(thread.Join(10000));
            // The dialog's Sensor still holds the applied model after ShowDialog has returned.
            Assert.Equal("FOP-X", edited.Sensor.Model);

            // The channel dialog shows the current sensor this way.
            UI.Start(() => new frmSensorConfiguration(PressureSensor(), false, false, false).ShowDialog());
            // The filter skips the first dialog object so the wait cannot settle on it.
            form = UI.WaitFor<frmSensorConfiguration>(f => f != edited);
            control = UI.Field<SensorConfiguration>(form, "sensorConfiguration");
            TextBox serial = UI.Field<TextBox>(control, "txtSerialNumber");
            apply = UI.Field<Button>(control, "btnApply");
            // With all flags false the serial number is still shown, but its box and Apply are
            // both disabled, so nothing can be edited.
            Assert.Equal("P-1001", UI.Get(form, () => serial.Text));
            Assert.False(UI.Get(form, () => serial.Enabled));
            Assert.False(UI.Get(form, () => apply.Enabled));
            // The dialog's own Close button ends it here, checking that this button closes the
            // modal form.
            form.Invoke(new Action(UI.Field<Button>(form, "btnClose").PerformClick));
            // The test ends only once the form has left Application.OpenForms, so a later wait
            // cannot find it.
            StandInModule.WaitUntil(() => !Application.OpenForms.Cast<Form>().Contains(form));
        }

        [Fact]
        public void ExtendedCalibrationImportsPolynomialFileAndNeuralNetworkFolder()
        {
            // A GUID-named temp folder keeps runs apart; the finally block deletes it with all
            // eight files.
            string folder = Path.Combine(Path.GetTempPath(), "extended-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            string polynomial = Path.Combine(folder, "polynomial.csv");
            // The first row has a sixth value, and the second row uses commas as decimal
            // separators. The asserts expect 20, 1.5 … 4.5, 30, 1.6 … 4.6, with that sixth value
            // 100 taken as the polynomial center rather than as a coefficient.
            File.WriteAllText(polynomial, "20;1.5;2.5;3.5;4.5;100\n30;1,6;2,6;3,6;4,6\n");
            File.WriteAllText(Path.Combine(folder, "NbrNeurones.csv"), "2\n");
            File.WriteAllText(Path.Combine(folder, "IB.csv"), "0.1\n0.2\n");
            File.WriteAllText(Path.Combine(folder, "IW.csv"), "1;2\n3;4\n");
            File.WriteAllText(Path.Combine(folder, "LB.csv"), "0.5\n");
            File.WriteAllText(Path.Combine(folder, "LW.csv"), "0.7;0.8\n");
            // Two input ranges given as rows; in the expected list they come column by column: -1,
            // -2, then 1, 2.
            File.WriteAllText(Path.Combine(folder, "MinRangeIn.csv"), "-1;1\n-2;2\n");
            File.WriteAllText(Path.Combine(folder, "MinRangeOut.csv"), "-3;3\n");
            try
            {
                DialogResult result = DialogResult.None;
                Thread thread = UI.Start(() =>
                {
                    frmExtendedCalibration dialog = new frmExtendedCalibration(false);
                    // Starts from the single value 9 with center 0, so the asserts show that the
                    // imports replace both the list and the center.
                    dialog.SetExtendedValues(new List<double> { 9 }, 0);
                    result = dialog.ShowDialog();
                });
                frmExtendedCalibration form = UI.WaitFor<frmExtendedCalibration>();

                // BeginInvoke, not Invoke: the click opens a modal file window, and Invoke would
                // wait for it to close while the test thread is the one that must close it.
                form.BeginInvoke(new Action(UI.Field<Button>(form, "btnImportPolynomial").PerformClick));
                // Picks the window whose type is named DialogForm and whose owner is an
                // OpenFileDialog, which tells it apart from the folder window opened later.
                Form files = UI.WaitFor<Form>(f => f.GetType().Name == "DialogForm" && UI.Field<CommonDialog>(f, "owner") is OpenFileDialog);
                files.Invoke(new Action(() =>
                {
                    FileDialog fileDialog = UI.Field<FileDialog>(files, "owner");
                    UI.Field<ComboBox>(fileDialog, "fileNameComboBox").Text = polynomial;
                    UI.Field<Button>(fileDialog, "openSaveButton").PerformClick();
                }));
                // Half a second lets the import finish on the dialog's thread after the file
                // window closes; nothing else here waits for it.
                Thread.Sleep(500);
                Assert.Equal(new double[] { 20, 1.5, 2.5, 3.5, 4.5, 30, 1.6, 2.6, 3.6, 4.6 }, UI.Get(form, () => form.GetExtendedValues()));
                // 100 is the sixth field of the polynomial file's first row.
                Assert.Equal(100, UI.Get(form, () => form.GetPolynomialCenter()));

                form.BeginInvoke(new Action(UI.Field<Button>(form, "btnImportNeuralNetwork").PerformClick));
                Form folders = UI.WaitFor<Form>(f => f.GetType().Name == "DialogForm" && UI.Field<CommonDialog>(f, "owner") is FolderBrowserDialog);
                folders.Invoke(new Action(() =>
                {
                    FolderBrowserDialog folderDialog = UI.Field<FolderBrowserDialog>(folders, "owner");
                    folderDialog.SelectedPath = folder;
                    UI.Field<Button>(folderDialog, "okButton").PerformClick();
                }));
                Thread.Sleep(500);
                // Invoke is enough here, since OK closes the dialog instead of opening another
                // window.
                form.Invoke(new Action(UI.Field<Button>(form, "btnOK").PerformClick));
                Assert.True(thread.Join(10000));
                // Traced from the folder: neuron 1 takes IB 0.1, LW 0.7 and IW row 1;2, and neuron
                // 2 takes 0.2, 0.8 and 3;4. MinRangeOut -3, 3 follows the four input-range values.
                Assert.Equal(DialogResult.OK, result);
                // Count, LB, MinRangeIn, MinRangeOut, then IB, LW, IW1, IW2 of each neuron.
                Assert.Equal(new double[] { 2, 0.5, -1, -2, 1, 2, -3, 3, 0.1, 0.7, 1, 2, 0.2, 0.8, 3, 4 }, form.GetExtendedValues());
                // The neural-network import replaced the value list but kept the center from the
                // polynomial import.
                Assert.Equal(100, form.GetPolynomialCenter());
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void EquationWithoutVersionIsWrittenAndReadBack()
        {
            // An in-memory XmlSerializer round trip. Only Type, Unit and Coefficients are set, so
            // Version is left unset on write and is expected null on read.
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Equation));
            StringWriter text = new StringWriter();
            serializer.Serialize(text, new Equation { Type = 3, Unit = "Bar", Coefficients = new[] { 1.5 } });
            Equation back = (Equation)serializer.Deserialize(new StringReader(text.ToString()));
            Assert.Null(back.Version);
            Assert.Equal("Bar", back.Unit);
        }

        [Fact]
        public void SensorListReturnsSelectedGageAsSensor()
        {
            SensorList list = null;
            DialogResult result = DialogResult.None;
            // ShowDialog gets an empty string and false. The grid must already hold at least two
            // rows, because row index 1 is selected below.
            Thread thread = UI.Start(() => { list = new SensorList(); result = list.ShowDialog("", false); });
            SensorList form = UI.WaitFor<SensorList>();
            DataGridView gages = UI.Field<DataGridView>(form, "dgGages");
            form.Invoke(new Action(() =>
            {
                // Setting CurrentCell on row 1 picks the second gage, which OK turns into
                // SelectedSensor.
                gages.CurrentCell = gages.Rows[1].Cells[0];
                UI.Field<Button>(form, "btnOK").PerformClick();
            }));
            Assert.True(thread.Join(10000));

            Assert.Equal(DialogResult.OK, result);
            Sensor sensor = list.SelectedSensor;
            Assert.Equal("T-2001", sensor.SerialNumber);
            Assert.Equal(Phenomenon.Temperature, sensor.Phenomenon);
            Assert.Equal(Unit.Celsius, sensor.Unit);
            Assert.Equal(AlgorithmType.Temperature, sensor.AlgorithmType);
            // The coefficients come back as a single entry whose Value is 2001.
            Assert.Equal(new double[] { 2001 }, sensor.Coefficients.Select(c => c.Value));
            Assert.Equal("FC/UPC", sensor.Connector.Model);
        }
    }
}
