namespace Lansavik.Hardware
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    /// <summary>
    /// Object containing the both the measurement and the measurement status at a speicific point in time.
    /// </summary>
    [Serializable]
    public class AcquisitionPoint : ICloneable, ISerializable
    {
        /// <summary>
        /// Written with each point; the serialization constructor reads it but does not act on it.
        /// </summary>
        public const int Schema = 1;
        private double measurement;
        private AcquisitionDataStatus status;

        /// <summary>
        /// Initializes a new instance of the <see cref="AcquisitionPoint"/> class. 
        /// </summary>
        public AcquisitionPoint()
        {
            // A default point has no reading and reports NotAvailable, matching what
            // AcquisitionPoints gives when statuses are not tracked.
            status = AcquisitionDataStatus.NotAvailable;
            measurement = double.NaN;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AcquisitionPoint"/> class.
        /// </summary>
        /// <param name="obj">An <see cref="AcquisitionPoint"/> object that contains settings for initiliazing this instance.</param>
        public AcquisitionPoint(AcquisitionPoint obj)
        {
            // Both fields are value types, so this copy is fully independent of the source.
            measurement = obj.measurement;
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
        /// Get or set the measurement value.
        /// </summary>
        public double Measurement
        {
            get { return measurement; }
            set { measurement = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AcquisitionPoint"/> class using a serialized object.
        /// </summary>
        /// <param name="info">Serialized object providing constructor information.</param>
        /// <param name="context">Streaming context providing information about the serialized object's origins.</param>
        protected AcquisitionPoint(SerializationInfo info, StreamingContext context)
        {
            // The schema is read so the key must be present, but its value does not change how the
            // fields are restored.
            int schema = info.GetInt32("schema");
            measurement = info.GetDouble("measurement");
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
            // The key names here must stay identical to those read by the serialization
            // constructor, or deserialization fails.
            info.AddValue("schema", Schema);
            info.AddValue("measurement", measurement);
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
            return new AcquisitionPoint(this);
        }
    }
}
