/*
 * Pairs a physical port configuration with a protocol configuration. Serialization stores both
 * parts as nested objects, and copying deep-clones each part through its own Clone. Equality and
 * hashing are delegated to the two parts, so two pairs are equal only when both parts match by
 * type and value.
 */
using System;
using System.Runtime.Serialization;

namespace Lansavik.Communication
{
    /// <summary>
    /// Agregates port configuration and protocol configuration.
    /// </summary>
    [Serializable]
    public class PortConfiguration : ISerializable, ICloneable
    {
        #region ISerializable Members

        public const int Schema = 1;

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("schema", Schema);
            // The nested objects are serialized with their own GetObjectData, so their runtime
            // subclasses are preserved.
            info.AddValue("physicalPort", physicalPort);
            info.AddValue("protocol", protocol);
        }

        #endregion

        #region "  Variables  "

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PhysicalPortConfigurationBase physicalPort;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ProtocolConfigurationBase protocol;

        #endregion

        #region "  Construction  "

        /// <summary>
        /// Leaves both parts null; they must be set before Equals, ToString, Clone or the copy
        /// constructor is used, which all dereference them.
        /// </summary>
        public PortConfiguration()
        {
        }

        public PortConfiguration(PhysicalPortConfigurationBase physicalPort, ProtocolConfigurationBase protocol)
        {
            this.physicalPort = physicalPort;
            this.protocol = protocol;
        }

        public PortConfiguration(PortConfiguration obj)
        {
            // Deep copy: each part is cloned through its own Clone, so changes to the copy do not
            // reach the source. Throws if either part is null.
            this.physicalPort = (PhysicalPortConfigurationBase)obj.physicalPort.Clone();
            this.protocol = (ProtocolConfigurationBase)obj.protocol.Clone();
        }

        protected PortConfiguration(SerializationInfo info, StreamingContext context)
        {
            int schema = info.GetInt32("schema");

            // GetValue restores the serialized subclass and casts it to the base type.
            physicalPort = (PhysicalPortConfigurationBase)info.GetValue("physicalPort", typeof(PhysicalPortConfigurationBase));
            protocol = (ProtocolConfigurationBase)info.GetValue("protocol", typeof(ProtocolConfigurationBase));
        }

        #endregion

        #region "  Properties  "

        /// <summary>
        /// Physical port configuration.
        /// </summary>
        public PhysicalPortConfigurationBase PhysicalPort
        {
            get { return physicalPort; }
            set { physicalPort = value; }
        }

        /// <summary>
        /// Protocol configuration.
        /// </summary>
        public ProtocolConfigurationBase Protocol
        {
            get { return protocol; }
            set { protocol = value; }
        }

        #endregion

        #region Overriden Members

        public override bool Equals(object obj)
        {
            bool result = false;

            if (obj != null && GetType() == obj.GetType())
            {
                PortConfiguration tmp = (PortConfiguration)obj;

                result = true;
                // Delegates to the parts' own Equals, which also compare runtime types and every
                // field. A null physical port on this instance throws.
                result &= this.physicalPort.Equals(tmp.physicalPort);
                result &= this.protocol.Equals(tmp.protocol);
            }

            return result;
        }

        public override int GetHashCode()
        {
            // Combines both parts' hashes, as Equals compares both parts.
            return (physicalPort == null ? 0 : physicalPort.GetHashCode()) ^ (protocol == null ? 0 : protocol.GetHashCode());
        }

        public override string ToString()
        {
            // Shows the part strings, such as "Physical port: Name:X, Protocol: Retry:3".
            return "Physical port: " + this.physicalPort.ToString() + ", Protocol: " + this.protocol.ToString();
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Goes through the copy constructor, so the clone owns its own copies of both parts.
            return new PortConfiguration(this);
        }

        #endregion
    }
}
