/*
 * Describes one gage: its serial number and model, calibration date, calibration and working
 * ranges, fiber and connector type codes, default low-pass frequency, and its Equation. Each
 * property reads and writes its own field with no checks, so nothing ties the values to each
 * other.
 */
using System;

namespace Lansavik.Controls.SensorList
{
    public class Gage
    {
        private String serialNumber;
        private String model;
        /// <summary>
        /// Stays DateTime.MinValue until it is set.
        /// </summary>
        private DateTime calibrationDate;
        /// <summary>
        /// The four range fields start at zero, and nothing checks that a minimum stays at or below
        /// its maximum.
        /// </summary>
        private Double minCalibrationRange;
        private Double maxCalibrationRange;
        private Double minWorkRange;
        private Double maxWorkRange;
        /// <summary>
        /// The fiber and connector codes are raw bytes, and their meanings are not defined in this
        /// class.
        /// </summary>
        private Byte fiberType;
        private Byte connectorType;
        private Double defaultLowPassFrequency;
        /// <summary>
        /// Null until it is assigned.
        /// </summary>
        private Equation equation;

        public String SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }
        public String Model
        {
            get { return model; }
            set { model = value; }
        }
        public DateTime CalibrationDate
        {
            get { return calibrationDate; }
            set { calibrationDate = value; }
        }
        public Double MinCalibrationRange
        {
            get { return minCalibrationRange; }
            set { minCalibrationRange = value; }
        }
        public Double MaxCalibrationRange
        {
            get { return maxCalibrationRange; }
            set { maxCalibrationRange = value; }
        }
        public Double MinWorkRange
        {
            get { return minWorkRange; }
            set { minWorkRange = value; }
        }
        public Double MaxWorkRange
        {
            get { return maxWorkRange; }
            set { maxWorkRange = value; }
        }
        public Byte FiberType
        {
            get { return fiberType; }
            set { fiberType = value; }
        }
        public Byte ConnectorType
        {
            get { return connectorType; }
            set { connectorType = value; }
        }
        /// <summary>
        /// The default low-pass frequency, stored as the DefautlLowPassFrequency element of the
        /// sensor list XML.
        /// </summary>
        public Double DefautlLowPassFrequency
        {
            get { return defaultLowPassFrequency; }
            set { defaultLowPassFrequency = value; }
        }
        /// <summary>
        /// The getter and setter pass the same Equation instance by reference, so a change made
        /// through one holder shows in every other.
        /// </summary>
        public Equation Equation
        {
            get { return equation; }
            set { equation = value; }
        }
    }
}
