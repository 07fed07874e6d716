/*
 * Abstract base for physical port settings: a name, an estimated baud rate, and connect and
 * reading timeouts. It supports copying through a copy constructor and an abstract Clone, and
 * custom serialization under string keys that must match between GetObjectData and the
 * serialization constructor. Equality requires the same runtime type and equal values in all four
 * settings.
 */
using System;
using System.Runtime.Serialization;
using Lansavik.Communication;

namespace Lansavik.Communication
{
    /// <summary>
    /// Stores configurations of a physical port.
    /// </summary>
    [Serializable]
    public abstract class PhysicalPortConfigurationBase : ICloneable, ISerializable
    {
        #region ISerializable Members

        /// <summary>
        /// Version number written to the serialized data.
        /// </summary>
        public const int Schema = 1;

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("schema", Schema);
            // The key string must stay spelled exactly as the serialization constructor reads it,
            // or deserialization throws.
            info.AddValue("estimatedBbaudRate", estimatedBaudRate);
            info.AddValue("name", name);
            info.AddValue("ConnectTimeout", this.ConnectTimeout);
            info.AddValue("ReadingTimeout", this.ReadingTimeout);
        }

        #endregion

        /// <summary>
        /// Reconfigures the reading timeout using the default number of miliseconds.
        /// </summary>
        public abstract void SetDefaultTimeout();

        #region "  Variables  "

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double estimatedBaudRate = Double.NaN;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string name;

        #endregion

        #region "  Construction  "

        /// <summary>
        /// The timeouts start at zero until they are set.
        /// </summary>
        public PhysicalPortConfigurationBase(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Copies all four settings from another configuration of any subclass, for derived copy
        /// constructors.
        /// </summary>
        public PhysicalPortConfigurationBase(PhysicalPortConfigurationBase obj)
        {
            this.estimatedBaudRate = obj.estimatedBaudRate;
            this.name = obj.name;
            this.ConnectTimeout = obj.ConnectTimeout;
            this.ReadingTimeout = obj.ReadingTimeout;
        }

        protected PhysicalPortConfigurationBase(SerializationInfo info, StreamingContext context)
        {
            // The schema value is read but does not change how the other fields are read.
            int schema = info.GetInt32("schema");

            // Each key must match the one written by GetObjectData; a missing key throws
            // SerializationException.
            estimatedBaudRate = info.GetDouble("estimatedBbaudRate");
            name = info.GetString("name");
            this.ConnectTimeout = info.GetInt32("ConnectTimeout");
            this.ReadingTimeout = info.GetInt32("ReadingTimeout");
        }

        #endregion

        #region "  Properties  "

        /// <summary>
        /// The physical port name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Estimared baud rate. Must be calculated by Module Protocol.
        /// </summary>
        public double EstimatedBaudRate
        {
            get { return estimatedBaudRate; }
            set { estimatedBaudRate = value; }
        }

        /// <summary>
        /// Reading timeout. Time to wait to read byte.
        /// </summary>
        public virtual int ReadingTimeout
        {
            get;
            set;
        }

        /// <summary>
        /// Connection timeout. Time to wait to connect to module.
        /// </summary>
        public virtual int ConnectTimeout
        {
            get;
            set;
        }

        #endregion

        #region ICloneable Members

        public abstract object Clone();

        #endregion

        #region Overriden Members

        public override bool Equals(object obj)
        {
            bool result = false;
            // The runtime types must match exactly, so instances of two different subclasses never
            // compare equal.
            if (obj != null && GetType() == obj.GetType())
            {
                PhysicalPortConfigurationBase tmp = (PhysicalPortConfigurationBase)obj;
                result = true;
                // Throws NullReferenceException when this instance has a null name.
                result &= this.name.Equals(tmp.name);
                result &= this.estimatedBaudRate.Equals(tmp.estimatedBaudRate);
                result &= this.ConnectTimeout.Equals(tmp.ConnectTimeout);
                result &= this.ReadingTimeout.Equals(tmp.ReadingTimeout);
            }
            return result;
        }

        public override int GetHashCode()
        {
            // Combines the fields Equals compares, so equal configurations hash alike.
            return (name ?? String.Empty).GetHashCode() ^ estimatedBaudRate.GetHashCode() ^ ConnectTimeout.GetHashCode() ^ ReadingTimeout.GetHashCode();
        }

        public override string ToString()
        {
            // Only the name is shown; the baud rate and timeouts are left out.
            return "Name:" + name;
        }
        #endregion
    }
}
