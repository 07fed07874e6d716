/*
 * Exception that reports a mismatch between the number of packets sent and the number received. It
 * also writes a schema number when serialized, and the serialization constructor reads that number
 * back.
 */
using System;
using System.Runtime.Serialization;

namespace Lansavik.Communication
{
    [Serializable]
    public class PacketCountException : Exception
    {
        #region ISerializable Members


        /// <summary>
        /// Version number for the serialized form.
        /// </summary>
        public const int Schema = 1;

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // The deserialization constructor reads this key back, so it has to be present.
            info.AddValue("schema", Schema);
        }

        #endregion

        public PacketCountException()
            : base("Difference between packet count sended and received.")
        {

        }

        protected PacketCountException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Throws SerializationException if the data lacks the schema entry.
            int schema = info.GetInt32("schema");
        }
    }
}
