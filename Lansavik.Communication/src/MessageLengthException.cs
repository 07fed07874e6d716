/*
 * Reports a reply whose length does not suit its command, with a LengthState value that is also
 * put into the message text. GetObjectData stores that state and a schema number beside the base
 * data, and the protected constructor restores them.
 */
using System;
using System.Runtime.Serialization;

namespace Lansavik.Communication
{
    /// <summary>
    /// Thrown when a reply is shorter or longer than its command expects.
    /// </summary>
    [Serializable]
    public class MessageLengthException : Exception
    {
        #region ISerializable Members

        public const int Schema = 1;

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("schema", Schema);
            info.AddValue("state", state);
        }

        #endregion

        private LengthState state;

        public MessageLengthException(LengthState state)
            : base("Received message length is wrong (" + state + ").")
        {
            this.state = state;
        }

        protected MessageLengthException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int schema = info.GetInt32("schema");
            // GetValue returns the stored state boxed as object, so the cast turns it back into
            // the LengthState that AddValue wrote.
            state = (LengthState)info.GetValue("state", typeof(LengthState));
        }

        public LengthState State
        {
            get { return state; }
        }
    }
}
