/*
 * Holds a channel's calibration temperature and correction coefficients, and Clone copies them
 * deeply.
 */
using System;

namespace Lansavik.Hardware.Fpi
{
    /// <summary>
    /// A channel's compensation of the module's operating temperature: the temperature at which it
    /// was calibrated and the coefficients of its correction.
    /// </summary>
    [Serializable]
    public class OperatingTemperatureCompensation : ICloneable
    {
        private double calibrationTemperature;
        private Coefficient[] coefficients;

        public OperatingTemperatureCompensation()
        {
            // The array starts empty rather than null, so Clone can read its Length on a new
            // instance.
            this.coefficients = new Coefficient[0];
        }

        public double CalibrationTemperature
        {
            get { return this.calibrationTemperature; }
            set { this.calibrationTemperature = value; }
        }

        public Coefficient[] Coefficients
        {
            get { return this.coefficients; }
            // The array is stored as given, without a copy.
            set { this.coefficients = value; }
        }

        public object Clone()
        {
            OperatingTemperatureCompensation clone = (OperatingTemperatureCompensation)this.MemberwiseClone();
            // Clone builds a new array holding a clone of each coefficient, so editing the clone's
            // coefficients leaves this instance unchanged; null entries stay null.
            clone.coefficients = new Coefficient[this.coefficients.Length];
            for (int i = 0; i < this.coefficients.Length; i++)
                clone.coefficients[i] = this.coefficients[i] == null ? null : (Coefficient)this.coefficients[i].Clone();
            return clone;
        }
    }
}
