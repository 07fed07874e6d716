using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Lansavik.Controls.SensorConfiguration
{
    /// <summary>
    /// Dialog showing the extended values of a sensor, which a polynomial calibration file or a
    /// folder of neural network files can replace
    /// </summary>
    public partial class frmExtendedCalibration : Form
    {
        /// <summary>
        /// Values shown in the grid; the imports load into this same list
        /// </summary>
        private cConstantValues constantValues = new cConstantValues();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="readOnly">true to only show the values</param>
        public frmExtendedCalibration(bool readOnly)
        {
            InitializeComponent();

            bsValues.DataSource = constantValues;
            dgValues.ReadOnly = readOnly;
            txtCenter.ReadOnly = readOnly;
            btnImportPolynomial.Enabled = !readOnly;
            btnImportNeuralNetwork.Enabled = !readOnly;
        }

        /// <summary>
        /// Shows extended values and polynomial center
        /// </summary>
        public void SetExtendedValues(List<double> values, double center)
        {
            constantValues.Clear();
            constantValues.AddRange(new cConstantValues(values));
            ShowValues(center);
        }

        /// <summary>
        /// Extended values as shown
        /// </summary>
        public List<double> GetExtendedValues()
        {
            return constantValues.Values;
        }

        /// <summary>
        /// Polynomial center as shown (0 when the text is not a number)
        /// </summary>
        public double GetPolynomialCenter()
        {
            double center;
            cTools.DoubleTryParse(txtCenter.Text, out center);
            return center;
        }

        private void ShowValues(double center)
        {
            txtCenter.Text = center.ToString("R");
            bsValues.ResetBindings(false);
        }

        private void btnImportPolynomial_Click(object sender, EventArgs e)
        {
            if (dlgPolynomialFile.ShowDialog(this) == DialogResult.OK)
            {
                constantValues.LoadPolynomialFile(dlgPolynomialFile.FileName);
                ShowValues(constantValues.PolynomialCenter);
            }
        }

        private void btnImportNeuralNetwork_Click(object sender, EventArgs e)
        {
            if (dlgNeuralNetworkFolder.ShowDialog(this) == DialogResult.OK)
            {
                // The neural network has no center, so the one shown is kept.
                constantValues.LoadNeuralNetworkFiles(dlgNeuralNetworkFolder.SelectedPath, false);
                ShowValues(GetPolynomialCenter());
            }
        }
    }
}
