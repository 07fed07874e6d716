/*
 * Hosts a WinForms editor for one sensor record. A private clone is kept as the saved copy, while
 * a second clone sits in the bsList binding source, and every input control binds to that second
 * clone. Init pulls lookup tables from the converter server, fills the combo boxes and wires the
 * bindings, including the name conversions for fiber and connector; the Sensor setter calls Init
 * when no list item exists yet. Apply compares the edited item with the saved copy, stores a fresh
 * clone and raises SensorChanged, while Restore copies the saved values back into the editor.
 * Handlers keep the unit list matched to the phenomenon, relabel coefficient rows and show or hide
 * fields by algorithm type and bias choice.
 */
using System;
using System.Collections.Generic;
using Lansavik.Hardware.CodeConverter;
using Lansavik.Hardware;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;

namespace Lansavik.Controls.SensorConfiguration
{
    #region Sensor configuration control

    public partial class SensorConfiguration : UserControl
    {

        #region Helpers declaration

        #region SensorChanged event

        /// <summary>
        /// Interface for method related to SensorChanged event
        /// </summary>
        /// <param name="sensorConfiguration">object being called back</param>
        /// <param name="newSensor">object with new sensor</param>
        public delegate void SensorChangedEvent(SensorConfiguration sensorConfiguration, NewSensor newSensor);
        /// <summary>
        /// Event that notifies when a new sensor was created
        /// </summary>
        public event SensorChangedEvent SensorChanged;

        #endregion

        #endregion

        #region Class existing state members

        /// <summary>
        /// Set by ToggleAllControls to the inverse of its argument. It is read when the center box
        /// is re-enabled and when the extended values dialog is opened.
        /// </summary>
        private bool pReadOnlyMode;

        #endregion

        #region Class members

        /// <summary>
        /// Actual sensor
        /// </summary>
        private Sensor savedSensor;

        /// <summary>
        /// Lookup server obtained in Init. Until Init runs it is null, which is why
        /// bsList_CurrentChanged checks it before reading any unit table.
        /// </summary>
        private Converter converter;

        /// <summary>
        /// showAdvancedParameters drives ManageControls. lockSerialNumber keeps the serial number
        /// box disabled even when ToggleAllControls enables everything else.
        /// </summary>
        private bool showAdvancedParameters, lockSerialNumber;

        /// <summary>
        /// Every known unit, set as bsUnit's first data source in Init. Later handlers clear bsUnit
        /// and refill it with only the units that belong to the current phenomenon.
        /// </summary>
        private List<KeyValuePair<Unit, UnitDescription>> unitList;

        /// <summary>
        /// Makes Init run its body once, so bindings and combo items are not created twice; later
        /// calls do nothing.
        /// </summary>
        private bool initialized = false;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public SensorConfiguration()
        {

            //Mandatory for Visual Studio
            InitializeComponent();

        }

        #region Public member methods and properties

        /// <summary>
        /// Sensor being currently edited (original object is not modified)
        /// </summary>
        [Browsable(false)]
        public Sensor Sensor
        {
            // Hands out a clone, so a caller changing the result cannot alter the saved copy; null
            // when nothing has been saved. Each read makes a new clone.
            get
            {
                if (savedSensor == null)
                    return null;

                return (Sensor)savedSensor.Clone();
            } 
            // Makes two clones: one kept as savedSensor and one placed in bsList for editing.
            // Edits in the controls therefore never reach the saved copy until Apply assigns it
            // again.
            set
            {

                //Check if the value is set by the user
                if (value != null)
                {

                    //Save a copy of the object
                    savedSensor = (Sensor)value.Clone();

                    //Check if the configuration control is already initialized
                    if (bsList.Position == -1)
                        Init();


                    //Update object
                    bsList.List[bsList.Position] = savedSensor.Clone();

                    //Update units
                    bsUnit.Clear();
                    // Narrows the unit choices to those listed for the sensor's phenomenon,
                    // looking each unit up again in the Unit table for its description.
                    foreach (Unit unit in converter.Data.PhenomenonUnit[savedSensor.Phenomenon])
                        bsUnit.Add(new KeyValuePair<Unit, UnitDescription>(unit, converter.Data.Unit[unit]));

                    // Refresh pushes the replaced list item out to every bound control.
                    bsList.CurrencyManager.Refresh();

                    // Versions are compared by value. A sensor of exactly 2.2 shows the
                    // extended-values controls and checks the box; any other version unchecks it.
                    // If this flips the box, chkUseExtended_CheckedChanged copies the new state
                    // into both savedSensor and the current item.
                    if (savedSensor.Version == new Version("2.2"))
                    {
                        chkUseExtended.Visible = btnExtended.Visible = true;
                        chkUseExtended.Checked = true;
                    }
                    else
                    {
                        chkUseExtended.Checked = false;
                    }
                    // Visible reads false until the control is shown, so only the checkbox counts.
                    btnExtended.Enabled = chkUseExtended.Checked;

                }
                //The value was reset to null
                else
                {
                    // Drops the saved copy. If a list item exists it is replaced by a fresh
                    // default sensor, so the editor holds defaults rather than stale values.
                    savedSensor = null;

                    int position = bsList.Position;
                    if (position > -1)
                        bsList.List[position] = CreateDefaultSensor();
                }

            }
        }

        /// <summary>
        /// Shows advanced parameters (calibration range and filter settings) [true indicates that values should be shown]
        /// </summary>
        public bool ShowAdvancedParameters
        {
            get
            {
                return showAdvancedParameters;
            }
            set
            {
                showAdvancedParameters = value;

                // Toggles visibility of window origin, low pass filter, calibration range and
                // extended values controls together.
                ManageControls(showAdvancedParameters);

            }
        }

        /// <summary>
        /// Backing field for AllowEditing; starts true, so the controls are editable until told
        /// otherwise.
        /// </summary>
        private bool allowEditing = true;

        /// <summary>
        /// Allows user to edit sensor values
        /// </summary>
        public bool AllowEditing
        {
            get
            {
                return allowEditing;
            }
            set
            {
                allowEditing = value;
                // ToggleAllControls also records read-only mode and keeps the serial number locked
                // when LockSerialNumber is set.
                ToggleAllControls(value);
            }
        }

        /// <summary>
        /// Locks serial number of the current sensor
        /// </summary>
        public bool LockSerialNumber
        {
            get
            {
                return lockSerialNumber;
            }
            // ToggleAllControls reads this flag too, so a later AllowEditing change does not
            // unlock the serial number.
            set
            {
                lockSerialNumber = value;
                // This sets Enabled without consulting AllowEditing.
                txtSerialNumber.Enabled = !value;
            }
        }

        /// <summary>
        /// Initializes internal objects
        /// </summary>
        public void Init()
        {
            //Check if the object is initialized
            if (!initialized)
            {

                // Fetched only on the first Init, because of the initialized guard.
                converter = Converter.GetServer();

                #region Clears data bindings

                // Binding stays suspended while bindings are rebuilt and is resumed at the end of
                // Init.
                bsList.SuspendBinding();
                // Clearing first matters because WinForms throws when a second binding is added
                // for a property that is already bound.
                cboPhenomenon.DataBindings.Clear();
                cboUnit.DataBindings.Clear();
                cboPhenomenon.DataBindings.Clear();
                cboSignalPolarity.DataBindings.Clear();
                cboAlgorithmType.DataBindings.Clear();
                cboFiberType.DataBindings.Clear();
                cboConnectorType.DataBindings.Clear();
                cboBiasTowardCavity.DataBindings.Clear();
                cboBiasIntensity.DataBindings.Clear();
                cboPolarityPeakTowardCavity.DataBindings.Clear();
                cboLoadType.DataBindings.Clear();
                txtSerialNumber.DataBindings.Clear();
                txtModel.DataBindings.Clear();
                dtCalibrationDate.DataBindings.Clear();
                txtDefaultLowPassFilter.DataBindings.Clear();
                txtMaxCalibrationRange.DataBindings.Clear();
                txtMinCalibrationRange.DataBindings.Clear();
                txtCenter.DataBindings.Clear();
                txtWindowOrigin.DataBindings.Clear();
                chkUseExtended.DataBindings.Clear();


                // With no item yet, bsList is replaced by a new BindingSource holding one default
                // sensor. The CurrentChanged handler the designer attached to the old instance is
                // attached again here. The new source already has position 0, so the Sensor setter
                // below does not call Init again.
                if (bsList.Position == -1)
                {
                    bsList = new BindingSource();
                    bsList.CurrentChanged += new EventHandler(bsList_CurrentChanged);
                    bsList.DataSource = CreateDefaultSensor();

                    // The getter returns null when nothing is saved. Assigning a default then
                    // fills savedSensor, the list item and the unit list.
                    if (Sensor == null)
                        Sensor = CreateDefaultSensor();
                }

                #endregion

                #region Phenomenum

                // The phenomenon table is copied into key/value pairs so the combo can use Key as
                // its value and Value as its display text.
                List<KeyValuePair<Phenomenon, string>> phenomenonDictionary = new List<KeyValuePair<Phenomenon, string>>();
                foreach (KeyValuePair<Phenomenon, string> keyValue in converter.Data.Phenomenon)
                    phenomenonDictionary.Add(keyValue);

                cboPhenomenon.ValueMember = "Key";
                cboPhenomenon.DisplayMember = "Value";
                cboPhenomenon.DataSource = phenomenonDictionary;
                // SelectedValue is bound to the current item's Phenomenon; user changes then pass
                // through cboPhenomenon_SelectedIndexChanged.
                cboPhenomenon.DataBindings.Add("SelectedValue", bsList, "Phenomenon");

                #endregion

                #region Unit

                unitList = new List<KeyValuePair<Unit, UnitDescription>>();
                //Fills unit list with all known units
                foreach (KeyValuePair<Unit, UnitDescription> keyValue in converter.Data.Unit)
                    unitList.Add(keyValue);

                // bsUnit starts with every unit; the Sensor setter and the phenomenon handlers
                // narrow it afterwards.
                bsUnit.DataSource = unitList;

                cboUnit.ValueMember = "Key";
                cboUnit.DisplayMember = "Value";
                cboUnit.DataSource = bsUnit;
                // cboUnit reads its items from bsUnit, so refilling bsUnit changes the choices
                // without rebinding the combo.
                cboUnit.DataBindings.Add("SelectedValue", bsList, "Unit");

                #endregion
                #region Algorithm

                List<KeyValuePair<AlgorithmType, string>> algorithmDictionary = new List<KeyValuePair<AlgorithmType, string>>();
                foreach (KeyValuePair<AlgorithmType, string> keyValue in converter.Data.Algorithm)
                    algorithmDictionary.Add(keyValue);

                cboAlgorithmType.ValueMember = "Key";
                cboAlgorithmType.DisplayMember = "Value";
                cboAlgorithmType.DataSource = algorithmDictionary;
                // Each change of selection runs cboAlgorithmType_SelectedIndexChanged, which can
                // zero and lock the center.
                cboAlgorithmType.DataBindings.Add("SelectedValue", bsList, "AlgorithmType");

                #endregion

                #region Fiber 

                // Combo items are plain model names. The binding below translates between Fiber
                // values and these names in both directions.
                foreach (FiberModelId fiber in converter.Data.FiberModel.Values)
                    cboFiberType.Items.Add(fiber.Name);
                // The fourth argument turns on formatting, so the Format and Parse handlers below
                // run.
                Binding fiberTypeBinding = new Binding("Text", bsList, "Fiber", true);

                //Converts the fiber to its model name
                fiberTypeBinding.Format += (object sender, ConvertEventArgs cevent) =>
                {
                    // Format: wraps the sensor's Fiber in a FiberModelId, finds its first key in
                    // the FiberModel table and displays that entry's Name.
                    Fiber conv = (Fiber)cevent.Value;

                    FiberModelId fiberModelId = new FiberModelId(conv);
                    int fiberKey = converter.Data.FiberModel.FindFirstKey(fiberModelId);
                    cevent.Value = converter.Data.FiberModel[fiberKey].Name;

                };


                // Parse: walks the models in table order and casts the first whose Name equals the
                // text to Fiber. A name with no match throws ArgumentException.
                fiberTypeBinding.Parse += (object sender, ConvertEventArgs cevent) =>
                {
                    string conv = (string)cevent.Value;

                    //Stores fiber index
                    cevent.Value = null;

                    //Finds fibert key
                    foreach (FiberModelId fiberModelId in converter.Data.FiberModel.Values)
                    {
                        if (fiberModelId.Name == conv)
                        {
                            cevent.Value = (Fiber)fiberModelId;
                            break;
                        }
                    }

                    //Checks if fiber model was found
                    if (cevent.Value == null)
                        throw new ArgumentException("Fiber model '" + conv + "' not found in dictionary.");

                };

                //Add data bind
                cboFiberType.DataBindings.Add(fiberTypeBinding);

                #endregion

                #region ConnectorModel

                // Connector uses the same pattern as fiber: items are model names, and the binding
                // converts in both directions.
                foreach (ConnectorModelId connector in converter.Data.ConnectorModel.Values)
                    cboConnectorType.Items.Add(connector.Name);

                // With formatting on, Format and Parse map a Connector to its model name and back.
                // An unknown name throws ArgumentException.
                Binding connectorTypeBinding = new Binding("Text", bsList, "Connector", true);

                //Converts the connector to its model name
                connectorTypeBinding.Format += (object sender, ConvertEventArgs cevent) =>
                {
                    Connector conv = (Connector)cevent.Value;
                    ConnectorModelId connectorModelId = new ConnectorModelId(conv);

                    int connectorKey = converter.Data.ConnectorModel.FindFirstKey(connectorModelId);
                    cevent.Value = converter.Data.ConnectorModel[connectorKey].Name;
                };

                connectorTypeBinding.Parse += (object sender, ConvertEventArgs cevent) =>
                {
                    string conv = (string)cevent.Value;

                    //Initial value
                    cevent.Value = null;

                    //Finds connector id
                    foreach (ConnectorModelId connectorModelId in converter.Data.ConnectorModel.Values)
                    {
                        if (connectorModelId.Name == conv)
                        {
                            cevent.Value = (Connector)connectorModelId;
                            break;
                        }
                    }

                    //Checks if connector model was found
                    if (cevent.Value == null)
                        throw new ArgumentException("Connector model '" + conv + "' not found in dictionary.");

                };

                //Add data bind
                cboConnectorType.DataBindings.Add(connectorTypeBinding);

                #endregion

                #region SerialNumber

                // The text and date fields from here down bind directly to sensor properties, with
                // formatting on so numbers and dates go through the binding's default type
                // conversion.
                txtSerialNumber.DataBindings.Add(new Binding("Text", bsList, "SerialNumber", true));

                #endregion

                #region Model

                txtModel.DataBindings.Add(new Binding("Text", bsList, "Model", true));

                #endregion

                #region ServicingDate

                dtCalibrationDate.DataBindings.Add(new Binding("Value", bsList, "ServicingDate", true));

                #endregion

                #region LowPassFilter

                txtDefaultLowPassFilter.DataBindings.Add(new Binding("Text", bsList, "LowPassFilter", true));

                #endregion

                #region MaxCalibrationRange

                txtMaxCalibrationRange.DataBindings.Add(new Binding("Text", bsList, "MaxCalibrationRange", true));

                #endregion

                #region MinCalibrationRange

                txtMinCalibrationRange.DataBindings.Add(new Binding("Text", bsList, "MinCalibrationRange", true));

                #endregion

                #region Center

                txtCenter.DataBindings.Add(new Binding("Text", bsList, "Center", true));

                #endregion

                #region WindowOrigin

                txtWindowOrigin.DataBindings.Add(new Binding("Text", bsList, "WindowOrigin", true));

                #endregion

                #region SignalPolarity

                // Enum combos list the member names. Because they bind through Text, the value is
                // shown as its name and the chosen name is converted back to the enum.
                foreach (string name in Enum.GetNames(typeof(SignalPolarity)))
                    cboSignalPolarity.Items.Add(name);

                cboSignalPolarity.DataBindings.Add(new Binding("Text", bsList, "SignalPolarity", true));

                #endregion

                #region BiasTowardCavity

                foreach (string name in Enum.GetNames(typeof(BiasTowardCavity)))
                    cboBiasTowardCavity.Items.Add(name);

                // Its value decides through cboBiasTowardCavity_SelectedIndexChanged whether the
                // other three signal-detect fields are shown.
                cboBiasTowardCavity.DataBindings.Add(new Binding("Text", bsList, "BiasTowardCavity", true));

                #endregion

                #region BiasIntensity

                foreach (string name in Enum.GetNames(typeof(BiasIntensity)))
                    cboBiasIntensity.Items.Add(name);

                cboBiasIntensity.DataBindings.Add(new Binding("Text", bsList, "BiasIntensity", true));

                #endregion

                #region PolarityPeakTowardCavity

                foreach (string name in Enum.GetNames(typeof(PolarityPeakTowardCavity)))
                    cboPolarityPeakTowardCavity.Items.Add(name);

                cboPolarityPeakTowardCavity.DataBindings.Add(new Binding("Text", bsList, "PolarityPeakTowardCavity", true));

                #endregion

                #region LoadingType

                foreach (string name in Enum.GetNames(typeof(LoadingType)))
                    cboLoadType.Items.Add(name);

                cboLoadType.DataBindings.Add(new Binding("Text", bsList, "LoadingType", true));

                #endregion

                #region UseExtendedValues
                // The checkbox follows the item's UseExtendedValues; its CheckedChanged handler
                // also writes the state into savedSensor.
                chkUseExtended.DataBindings.Add(new Binding("checked", bsList, "UseExtendedValues", true));
                #endregion

                #region Coefficient

                // Both sources are chained to bsList through DataMember, so they follow the
                // Coefficients and ExtendedValues of whichever item is current.
                bsCoefficients.DataMember = "Coefficients";
                bsCoefficients.DataSource = bsList;

                bsExtendedValues.DataMember = "ExtendedValues";
                bsExtendedValues.DataSource = bsList;


                // The grid shows the coefficients next to the read-only Label column from the
                // designer, which RefreshCoefficientsDataGrid fills in.
                dgCoefficient.DataSource = bsCoefficients;
                //Predefine size of column
                dgCoefficient.Columns["Label"].Width = 80;

                #endregion

                #region Conclusing
                //Resumes binding
                bsList.ResumeBinding();
                // Re-reads the current item into every bound control now that binding is live. The
                // bias handler is then called directly, so field visibility matches the loaded
                // value even if no index change was raised.
                bsList.ResetCurrentItem();
                cboBiasTowardCavity_SelectedIndexChanged(this, null);

                initialized = true;
                #endregion
            }
        }

        /// <summary>
        /// Creates a default sensor object
        /// </summary>
        /// <returns>default sensor</returns>
        public Sensor CreateDefaultSensor()
        {

            // Default values are whatever Sensor's parameterless constructor sets.
            return new Sensor();
        }

        /// <summary>
        /// Replaces current sensor with default values. This does not affect sensor control parameters.
        /// </summary>
        public void ClearSensor()
        {

            // Replaces only the edited item; savedSensor is untouched, so Restore brings the saved
            // values back. Expects Init to have run so a current position exists.
            int position = bsList.Position;

            bsList.List[position] = CreateDefaultSensor();
            bsList.CurrencyManager.Refresh();
        }

        #endregion
        #region Private auxiliary methods

        /// <summary>
        /// Shows/Hides advanced parameters
        /// </summary>
        /// <param name="ShowAdvancedParameters">true to show the advanced parameters</param>
        private void ManageControls(bool ShowAdvancedParameters)
        {
            //Windows origin
            lblWindowOrigin.Visible = ShowAdvancedParameters;
            txtWindowOrigin.Visible = ShowAdvancedParameters;
            //Low pass filter frequency
            lblLowPassFilterFrequency.Visible = ShowAdvancedParameters;
            lblHz.Visible = ShowAdvancedParameters;
            txtDefaultLowPassFilter.Visible = ShowAdvancedParameters;
            //Min and max calibration range
            lblMinCalibrationRange.Visible = ShowAdvancedParameters;
            txtMinCalibrationRange.Visible = ShowAdvancedParameters;
            lblMaxCalibrationRange.Visible = ShowAdvancedParameters;
            txtMaxCalibrationRange.Visible = ShowAdvancedParameters;

            // The Sensor setter also makes these two visible for a version 2.2 sensor whatever
            // this flag says, so whichever runs last decides.
            chkUseExtended.Visible = ShowAdvancedParameters;
            btnExtended.Visible = ShowAdvancedParameters;
        }

        /// <summary>
        /// Toggle all controls of this window
        /// </summary>
        /// <param name="EnableControls">true to enable editing controls</param>
        private void ToggleAllControls(bool EnableControls)
        {
            // Records read-only mode for cboAlgorithmType_SelectedIndexChanged and
            // btnExtended_Click.
            pReadOnlyMode = !EnableControls;

            // The serial number lock overrides the enable flag.
            if (LockSerialNumber)
                txtSerialNumber.Enabled = false;
            else
                txtSerialNumber.Enabled = EnableControls;

            txtModel.Enabled = EnableControls;
            cboPhenomenon.Enabled = EnableControls;
            cboUnit.Enabled = EnableControls;
            cboAlgorithmType.Enabled = EnableControls;
            txtCenter.Enabled = EnableControls;
            dgCoefficient.Enabled = EnableControls;
            cboFiberType.Enabled = EnableControls;
            cboConnectorType.Enabled = EnableControls;
            dtCalibrationDate.Enabled = EnableControls;
            cboSignalPolarity.Enabled = EnableControls;
            txtWindowOrigin.Enabled = EnableControls;
            txtDefaultLowPassFilter.Enabled = EnableControls;
            txtMinCalibrationRange.Enabled = EnableControls;
            txtMaxCalibrationRange.Enabled = EnableControls;

            cboBiasTowardCavity.Enabled = EnableControls;
            cboBiasIntensity.Enabled = EnableControls;
            cboPolarityPeakTowardCavity.Enabled = EnableControls;
            cboLoadType.Enabled = EnableControls;
            chkUseExtended.Enabled = EnableControls;
            // Stays enabled so a read-only user can still view extended values; btnExtended_Click
            // opens the dialog read-only and ignores its result then.
            // chkUseExtended_CheckedChanged and the Sensor setter can still disable the button
            // later.
            btnExtended.Enabled = true;//Always allow access

            btnRestore.Enabled = EnableControls;
            btnApply.Enabled = EnableControls;
        }

        #endregion

        #region Custom event handlers
        #region Sensor configuration control

        private void dgCoefficient_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            //Shows an error message
            MessageBox.Show("Invalid coefficient.", System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

            //Stops exception
            e.ThrowException = false;
        }

        /// <summary>
        /// Ignored while binding is suspended or no item exists, which covers the combo's
        /// DataSource assignment in Init. Returning early when the phenomenon is unchanged keeps
        /// the sensor's chosen unit. A real change refills the units and resets Unit to element 0
        /// of the new phenomenon's unit list.
        /// </summary>
        private void cboPhenomenon_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Get phenomenon
            if (!bsList.IsBindingSuspended && (bsList.Current != null))
            {
                // SelectedItem is one of the key/value pairs built in Init, so its Key is the
                // phenomenon.
                Phenomenon phenomenon = ((KeyValuePair<Phenomenon, string>)cboPhenomenon.SelectedItem).Key;

                //Get sensor
                Sensor sensor = (Sensor)bsList.Current;

                //Checks if there is an actual change
                if (sensor.Phenomenon == phenomenon)
                    return;

                //Update units
                bsUnit.Clear();
                foreach (Unit unit in converter.Data.PhenomenonUnit[phenomenon])
                    bsUnit.Add(new KeyValuePair<Unit, UnitDescription>(unit, converter.Data.Unit[unit]));

                //Update sensor
                sensor.Phenomenon = phenomenon;
                sensor.Unit = converter.Data.PhenomenonUnit[phenomenon][0];
            }
        }

        /// <summary>
        /// When the current item changes, the unit list is narrowed to that sensor's phenomenon.
        /// ResetCurrentItem then makes cboUnit look up its selected value again in the new list.
        /// Skipped before Init, while converter is still null.
        /// </summary>
        private void bsList_CurrentChanged(object sender, EventArgs e)
        {
            if (bsList.Current != null && converter != null)
            {

                //Get sensor
                Sensor sensor = (Sensor)bsList.Current;

                //Update units
                bsUnit.Clear();
                foreach (Unit unit in converter.Data.PhenomenonUnit[sensor.Phenomenon])
                    bsUnit.Add(new KeyValuePair<Unit, UnitDescription>(unit, converter.Data.Unit[unit]));

                bsList.ResetCurrentItem();
            }
        }

        /// <summary>
        /// Each read of Sensor returns a new clone, and each assignment runs the full setter, so
        /// the list item and the controls are refreshed too. The event is raised only when
        /// something was stored and a handler is attached, and the handler receives yet another
        /// clone.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {

            bool changed = false;

            //Checks if there was a saved object
            if (Sensor == null)
            {
                Sensor = (Sensor)((Sensor)bsList.Current).Clone();
                changed = true;
            }


            //Checks if values were modified
            if (!Sensor.Equals((Sensor)bsList.Current))
            {
                Sensor = (Sensor)((Sensor)bsList.Current).Clone();
                changed = true;
            }


            if (changed && SensorChanged != null)
            {
                NewSensor args = new NewSensor();
                args.Sensor = Sensor;

                //Raise event
                SensorChanged(this, args);
            }

        }

        /// <summary>
        /// Drops edits by putting a clone of the saved copy back at the current position and
        /// refreshing the bound controls. The saved copy stays as it was.
        /// </summary>
        private void btnRestore_Click(object sender, EventArgs e)
        {

            int position = bsList.Position;
            bsList.List[position] = Sensor.Clone();
            bsList.CurrencyManager.Refresh();
        }

        /// <summary>
        /// Labels rows by Unicode code point. Rows 1 to 26 get "a" to "z" (97 to 122). Because
        /// index grows only in the letter branch, each later row shows "123".
        /// </summary>
        private void RefreshCoefficientsDataGrid()
        {
            dgCoefficient.Focus();
            int index = 97;
            foreach (DataGridViewRow row in dgCoefficient.Rows)
            {
                if (index <= 122)
                {
                    row.Cells["Label"].Value = Char.ConvertFromUtf32(index);
                    index++;
                }
                else
                {
                    row.Cells["Label"].Value = (index).ToString();
                }
            }
        }

        /// <summary>
        /// Opens a modal editor with a clone of the saved sensor and the current flags, then
        /// assigns the dialog's Sensor whatever the dialog result. A null result takes the setter's
        /// reset branch. The value is read before the dialog is disposed.
        /// </summary>
        public void ShowDialog()
        {
            frmSensorConfiguration dialog = new frmSensorConfiguration(Sensor, ShowAdvancedParameters, LockSerialNumber, AllowEditing);
            dialog.ShowDialog();

            Sensor = dialog.Sensor;
            dialog.Dispose();

        }
        #endregion

        /// <summary>
        /// Runs after each rebind, for example when the list item is replaced, because regenerated
        /// rows lose their labels.
        /// </summary>
        private void dgCoefficient_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            RefreshCoefficientsDataGrid();
        }

        /// <summary>
        /// Polynomial forces the center to 0 in both the box and the current item and locks the
        /// box. Other algorithms re-enable it unless in read-only mode. The signal detect group is
        /// shown only for PolynomialWindow.
        /// </summary>
        private void cboAlgorithmType_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshCoefficientsDataGrid();

            // When polynomial algorithm is selected, the center is disabled and set to 0
            if ((AlgorithmType)cboAlgorithmType.SelectedValue == AlgorithmType.Polynomial)
            {
                txtCenter.Text = "0";
                ((Sensor)bsList.Current).Center = 0;
                txtCenter.Enabled = false;
            }
            else // if not enable it
                txtCenter.Enabled = !pReadOnlyMode;

            // Show or hide signal detect
            grpSignalDetect.Visible = ((AlgorithmType)cboAlgorithmType.SelectedValue == AlgorithmType.PolynomialWindow);
        }

        #region  Coefficient Data Grid View Handlers

        /// <summary>
        /// Only the column named Value is reformatted. Its text is parsed as a float with the
        /// current culture and shown in general format, so "1.50" displays as "1.5".
        /// </summary>
        private void dgCoefficient_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e != null && dgCoefficient.Columns[e.ColumnIndex].Name == "Value")
                e.Value = float.Parse(e.Value.ToString()).ToString("G");
        }

        /// <summary>
        /// A Value cell whose text does not parse as a float cancels validation, keeping the user
        /// in the cell, and shows an error box.
        /// </summary>
        private void dgCoefficient_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Only if the column is "value" 
            if (e != null && dgCoefficient.Columns[e.ColumnIndex].Name == "Value")
            {

                // If value is not float then cancel
                float f;
                if (!float.TryParse(e.FormattedValue.ToString(), out f))
                {

                    e.Cancel = true;
                    MessageBox.Show("Value must be a float number", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// The dialog receives a list copy of savedSensor's extended values and its center, not the
        /// edited item's. On OK outside read-only mode, the returned values and center go into both
        /// savedSensor and the current item directly, without waiting for Apply. Expects
        /// savedSensor to be set, as the Sensor setter does.
        /// </summary>
        private void btnExtended_Click(object sender, EventArgs e)
        {
            frmExtendedCalibration calibration = new frmExtendedCalibration(pReadOnlyMode);
            calibration.SetExtendedValues(new List<double> (savedSensor.ExtendedValues), savedSensor.Center);

            DialogResult Answer = calibration.ShowDialog(this);

            if (!pReadOnlyMode && Answer == DialogResult.OK)
            {
                savedSensor.ExtendedValues = calibration.GetExtendedValues().ToArray();
                ((Sensor)bsList.Current).ExtendedValues = savedSensor.ExtendedValues;
                savedSensor.Center = calibration.GetPolynomialCenter();
                ((Sensor)bsList.Current).Center = savedSensor.Center;
            }
            calibration.Dispose();
        }

        #endregion

        /// <summary>
        /// Writes the state into the saved copy and the edited item at once. Unlike the Sensor
        /// setter, this also takes the button's Visible state into account.
        /// </summary>
        private void chkUseExtended_CheckedChanged(object sender, EventArgs e)
        {
            savedSensor.UseExtendedValues = chkUseExtended.Checked;
            ((Sensor)bsList.Current).UseExtendedValues = chkUseExtended.Checked;

            btnExtended.Enabled = (btnExtended.Visible && chkUseExtended.Checked);
        }

        /// <summary>
        /// Commas become dots and the text is parsed with invariant rules, so "1,5" gives 1.5 but
        /// "1,000.5" becomes "1.000.5", fails and resets the box to "0". A parsed value is written
        /// back with current-culture formatting. Validation is never cancelled.
        /// </summary>
        private void txtCenter_Validating(object sender, CancelEventArgs e)
        {
            double value;
            bool parsed = double.TryParse(txtCenter.Text.Replace(",", "."),
                                            NumberStyles.Float,
                                            NumberFormatInfo.InvariantInfo, out value);

            if (!parsed)
            {
                txtCenter.Text = "0";
                return;
            }
            txtCenter.Text = value.ToString();
        }

        /// <summary>
        /// Index 0 hides the three other signal-detect fields and resets each to its first item. An
        /// index of -1 (nothing selected) counts as not 0 and shows them. The count checks avoid
        /// setting an index on an empty combo.
        /// </summary>
        private void cboBiasTowardCavity_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool visible = cboBiasTowardCavity.SelectedIndex != 0;
            lblBiasIntensity.Visible = visible;
            cboBiasIntensity.Visible = visible;
            lblPolarityPeakTowardCavity.Visible = visible;
            cboPolarityPeakTowardCavity.Visible = visible;
            lblLoadType.Visible = visible;
            cboLoadType.Visible = visible;

            if (!visible)
            {
                if (cboBiasIntensity.Items.Count > 0)
                    cboBiasIntensity.SelectedIndex = 0;

                if (cboPolarityPeakTowardCavity.Items.Count > 0)
                    cboPolarityPeakTowardCavity.SelectedIndex = 0;

                if (cboLoadType.Items.Count > 0)
                    cboLoadType.SelectedIndex = 0;
            }
        }
        #endregion



    }

    #endregion

}
