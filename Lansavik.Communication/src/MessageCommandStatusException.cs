/*
 * Carries a module's error status code together with its explanation as the message. GetObjectData
 * adds a schema number and the status under fixed keys to the base data, and the protected
 * constructor restores them by the same names.
 */
using System;
using System.Runtime.Serialization;

namespace Lansavik.Communication
{
    /// <summary>
    /// Thrown when a module answers a command with an error status; the message is the module's
    /// explanation.
    /// </summary>
    [Serializable]
    public class MessageCommandStatusException : Exception
    {
        #region ISerializable Members

        public const int Schema = 1;

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data goes first so the message and stack trace are kept together with the
            // status.
            base.GetObjectData(info, context);
            info.AddValue("schema", Schema);
            info.AddValue("status", status);
        }

        #endregion

        private int status;

        public MessageCommandStatusException(int status, string message)
            : base(message)
        {
            this.status = status;
        }

        protected MessageCommandStatusException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int schema = info.GetInt32("schema");
            // Read with GetInt32 to match the int written by AddValue; a missing key throws
            // SerializationException.
            status = info.GetInt32("status");
        }

        public int Status
        {
            get { return status; }
        }
    }
}
