using System.Windows.Forms;
using Lansavik.Hardware;

namespace Lansavik.Controls.SensorConfiguration
{
    /// <summary>
    /// Dialog hosting the sensor configuration control
    /// </summary>
    public partial class frmSensorConfiguration : Form
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sensor">sensor to show (null shows a default sensor)</param>
        /// <param name="showAdvanced">true to show the advanced parameters</param>
        /// <param name="lockSerialNumber">true to lock the serial number</param>
        /// <param name="allowEditing">true to allow editing</param>
        public frmSensorConfiguration(Sensor sensor, bool showAdvanced, bool lockSerialNumber, bool allowEditing)
        {
            InitializeComponent();

            sensorConfiguration.Init();
            sensorConfiguration.ShowAdvancedParameters = showAdvanced;
            // Set before AllowEditing, whose rule also covers the serial number.
            sensorConfiguration.LockSerialNumber = lockSerialNumber;
            sensorConfiguration.AllowEditing = allowEditing;
            // Set last, so a version 2.2 sensor shows its extended values.
            sensorConfiguration.Sensor = sensor;
        }

        /// <summary>
        /// Sensor as last applied in the dialog
        /// </summary>
        public Sensor Sensor
        {
            get
            {
                return sensorConfiguration.Sensor;
            }
        }
    }
}
