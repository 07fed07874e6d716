namespace Lansavik.Hardware
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    /// <summary>
    /// Associates a measurement number with the status of that measurement.
    /// </summary>
    [Serializable]
    public class InvalidMeasurement : ICloneable, ISerializable
    {
        /// <summary>
        /// Serialized with each entry and read back without a version check.
        /// </summary>
        public const int Schema = 1;
        /// <summary>
        /// Held as a double, although AcquisitionData.Statuses compares it with a 1-based reading
        /// count; a fractional value between 1 and Count passes the range check.
        /// </summary>
        private double measurementNumber;
        private AcquisitionDataStatus status;

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidMeasurement"/> class. 
        /// </summary>
        public InvalidMeasurement()
        {
            // The default number is NaN, which fails both range comparisons in
            // AcquisitionData.Statuses, so a default entry is not rejected and its status is
            // placed at the next free position.
            status = AcquisitionDataStatus.NotAvailable;
            measurementNumber = double.NaN;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidMeasurement"/> class.
        /// </summary>
        /// <param name="obj">An <see cref="InvalidMeasurement"/> object that contains settings for initiliazing this instance.</param>
        public InvalidMeasurement(InvalidMeasurement obj)
        {
            // Both fields are value types, so the copy shares nothing with the source.
            measurementNumber = obj.measurementNumber;
            status = obj.status;
        }

        /// <summary>
        /// Get or set the <see cref="AcquisitionDataStatus"/>.
        /// </summary>
        public AcquisitionDataStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Get or set the measurement number.
        /// </summary>
        public double MeasurementNumber
        {
            get { return measurementNumber; }
            set { measurementNumber = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidMeasurement"/> class using a serialized object.
        /// </summary>
        /// <param name="info">Serialized object providing constructor information.</param>
        /// <param name="context">Streaming context providing information about the serialized object's origins.</param>
        protected InvalidMeasurement(SerializationInfo info, StreamingContext context)
        {
            // The schema value is read and discarded; only the measurementNumber and status keys
            // affect the restored object.
            int schema = info.GetInt32("schema");
            measurementNumber = info.GetDouble("measurementNumber");
            status = (AcquisitionDataStatus)info.GetValue("status", typeof(AcquisitionDataStatus));
        }

        /// <summary>
        /// Get information about this object for serialization purpose.
        /// </summary>
        /// <param name="info">Serialized object providing information to complete the serialization.</param>
        /// <param name="context">Serialization context providing information about the target of the serialized object.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("schema", Schema);
            // Written as a double to match GetDouble in the serialization constructor; changing
            // either type alone breaks round-tripping.
            info.AddValue("measurementNumber", measurementNumber);
            info.AddValue("status", status);
        }

        /// <summary>
        /// Create new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        /// <remarks>
        /// This is a shallow copy, no new objects are allocated, only values are copied. If the containing class
        /// has reference type members, all the references will point to the same objects as the original object.
        /// </remarks>
        public virtual object Clone()
        {
            return new InvalidMeasurement(this);
        }
    }
}
