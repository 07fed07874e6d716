/*
 * Abstract base for protocol settings, holding the number of attempts used to send or receive a
 * message. The count starts at the default of 3. It is copied by the copy constructor, serialized
 * under string keys, and compared by Equals when the runtime types match. Subclasses supply Clone.
 */
using System;
using System.Runtime.Serialization;

namespace Lansavik.Communication
{
    /// <summary>
    /// Stores the protocol configuration.
    /// </summary>
    [Serializable]
    public abstract class ProtocolConfigurationBase : ICloneable, ISerializable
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
            // The serialization constructor reads this key, so the spelling must match.
            info.AddValue("numberOfRetry", numberOfRetry);
        }

        #endregion
        #region "  Variables  "

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int numberOfRetry;

        #endregion

        #region "  Construction  "

        public ProtocolConfigurationBase()
        {
            // New configurations start with three attempts.
            numberOfRetry = Default.NumberOfRetry;
        }

        public ProtocolConfigurationBase(ProtocolConfigurationBase obj)
        {
            this.numberOfRetry = obj.numberOfRetry;
        }

        protected ProtocolConfigurationBase(SerializationInfo info, StreamingContext context)
        {
            // Throws SerializationException if the schema entry is missing.
            int schema = info.GetInt32("schema");

            // The stored value is assigned directly, skipping the check the property setter
            // applies.
            this.numberOfRetry = info.GetInt32("numberOfRetry");
        }

        #endregion

        #region "  Properties  "

        public struct Default
        {
            /// <summary>
            /// Used by the parameterless constructor as the starting attempt count.
            /// </summary>
            public const int NumberOfRetry = 3;
        }

        /// <summary>
        /// Number of attempts to send and/or receive messages.
        /// If the first attempt fails, the protocol send the message again.
        /// </summary>
        public int NumberOfRetry
        {
            get
            {
                return numberOfRetry;
            }
            set
            {
                // Zero or a negative number would mean no attempt at all, so values below 1 are
                // rejected and the stored count is left unchanged.
                if (value < 1)
                    throw new ArgumentOutOfRangeException("Number of retry can not be under 1.");

                numberOfRetry = value;
            }
        }

        #endregion

        #region ICloneable Members

        public abstract object Clone();

        #endregion

        #region Overriden

        public override string ToString()
        {
            // Produces text such as "Retry:3".
            return "Retry:" + numberOfRetry.ToString();
        }

        public override bool Equals(object obj)
        {

            bool result = false;
            // The runtime types must match exactly, so two different subclasses with the same
            // count are not equal.
            if (obj != null && GetType() == obj.GetType())
            {
                ProtocolConfigurationBase tmp = (ProtocolConfigurationBase)obj;
                result = true;
                result &= this.numberOfRetry.Equals(tmp.numberOfRetry);
            }
            return result;
        }

        public override int GetHashCode()
        {
            // Hashes the retry count, the value Equals compares.
            return numberOfRetry.GetHashCode();
        }

        #endregion
    }
}
