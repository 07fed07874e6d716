using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using Lansavik.Hardware;
using Lansavik.Hardware.CodeConverter;

namespace Lansavik.Controls.SensorList
{
    /// <summary>
    /// Dialog listing the gauges of an XML sensor list, from which one sensor is selected
    /// </summary>
    public partial class SensorList : Form
    {
        /// <summary>
        /// List opened when no path is given, beside this assembly
        /// </summary>
        private const string defaultFileName = "SensorList.xml";

        private Sensor selectedSensor;

        /// <summary>
        /// Constructor
        /// </summary>
        public SensorList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sensor made from the gauge selected with OK
        /// </summary>
        public Sensor SelectedSensor
        {
            get
            {
                return selectedSensor;
            }
        }

        /// <summary>
        /// Shows the gauges of a sensor list
        /// </summary>
        /// <param name="path">XML sensor list (empty for the default list)</param>
        /// <param name="readOnly">true to only show the list, without selecting</param>
        public DialogResult ShowDialog(string path, bool readOnly)
        {
            if (path == "")
                path = Path.Combine(Path.GetDirectoryName(
                    new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath), defaultFileName);

            using (StreamReader reader = new StreamReader(path))
                dgGages.DataSource = (Gage[])new XmlSerializer(typeof(Gage[])).Deserialize(reader);

            btnOK.Enabled = !readOnly;
            return ShowDialog();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Converter converter = Converter.GetServer();
            Gage gage = (Gage)dgGages.CurrentRow.DataBoundItem;

            Sensor sensor = new Sensor();
            sensor.SerialNumber = gage.SerialNumber;
            sensor.Model = gage.Model;
            sensor.ServicingDate = gage.CalibrationDate;
            sensor.MinCalibrationRange = gage.MinCalibrationRange;
            sensor.MaxCalibrationRange = gage.MaxCalibrationRange;
            sensor.LowPassFilter = gage.DefautlLowPassFrequency;
            sensor.Fiber = (Fiber)converter.Data.FiberModel[gage.FiberType];
            sensor.Connector = (Connector)converter.Data.ConnectorModel[gage.ConnectorType];
            sensor.AlgorithmType = (AlgorithmType)gage.Equation.Type;
            sensor.Version = gage.Equation.Version;
            sensor.Unit = (Unit)Enum.Parse(typeof(Unit), gage.Equation.Unit);
            sensor.Coefficients = Array.ConvertAll(gage.Equation.Coefficients, value => new Coefficient(value));

            // The phenomenon is the first one measured in the unit
            foreach (KeyValuePair<Phenomenon, List<Unit>> phenomenonUnit in converter.Data.PhenomenonUnit)
            {
                if (phenomenonUnit.Value.Contains(sensor.Unit))
                {
                    sensor.Phenomenon = phenomenonUnit.Key;
                    break;
                }
            }

            selectedSensor = sensor;
        }
    }
}
