/*
 * Carries the command byte of a reply that does not match the one sent, and keeps that byte across
 * serialization: GetObjectData writes a schema number and the byte under fixed keys, and the
 * protected constructor reads them back.
 */
using System;
using System.Runtime.Serialization;

namespace Lansavik.Communication
{
    /// <summary>
    /// Thrown when a reply echoes another command than the one sent.
    /// </summary>
    [Serializable]
    public class MessageCommandException : Exception
    {
        #region ISerializable Members

        /// <summary>
        /// Written under the key "schema" with every serialized instance.
        /// </summary>
        public const int Schema = 1;

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("schema", Schema);
            info.AddValue("command", command);
        }

        #endregion

        private byte command;

        public MessageCommandException(byte command)
            : base("Received command " + command + " does not answer the command sent.")
        {
            this.command = command;
        }

        protected MessageCommandException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int schema = info.GetInt32("schema");
            // The key must match the one written in GetObjectData; a missing key makes the read
            // throw SerializationException.
            command = info.GetByte("command");
        }

        public byte Command
        {
            get { return command; }
        }
    }
}
