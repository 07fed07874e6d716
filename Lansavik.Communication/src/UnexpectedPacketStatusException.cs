/*
 * Signals a received packet with a status the protocol does not expect, using a fixed default
 * message; serialization adds a schema number after the base exception data, and the rebuilding
 * constructor reads it back.
 */
using System;
using System.Runtime.Serialization;

namespace Lansavik.Communication
{
    /// <summary>
    /// Thrown when a received packet carries a status the protocol does not expect.
    /// </summary>
    [Serializable]
    public class UnexpectedPacketStatusException : Exception
    {
        public const int Schema = 1;

        #region ISerializable Members

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is stored first so the message and stack survive round-tripping.
            base.GetObjectData(info, context);
            info.AddValue("schema", Schema);
        }

        #endregion

        public UnexpectedPacketStatusException()
            : base("Unexpected packet status received.")
        {

        }

        protected UnexpectedPacketStatusException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // GetInt32 throws when the "schema" entry is absent.
            int schema = info.GetInt32("schema");
        }
    }
}
