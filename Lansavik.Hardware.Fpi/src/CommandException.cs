/*
 * Exception that records the Command that failed and puts its text at the start of the message. It
 * supports serialization with a schema number and the command, in the same way as
 * ChannelInformation.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Lansavik.Hardware.Fpi
{
    [Serializable]
    public class CommandException : Exception
    {
        public const int Schema = 1;

        public CommandException(Command command)
            : base("Error on command - " + command.ToString() + " -.")
        {
            this.command = command;
        }

        public CommandException(Command command, Exception inner)
            : base("Error on command - " + command.ToString() + " -.", inner)
        {
            this.command = command;
        }

        public CommandException(Command command, string message, Exception inner)
            : base("Error on command - " + command.ToString() + " -, " + message, inner)
        {
            this.command = command;
        }

        protected CommandException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Keys must match those written by GetObjectData; the stored command is restored
            // through GetValue with its declared type.
            int n = info.GetInt32("schema");
            this.command = (Command)info.GetValue("command", typeof(Command));
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("schema", Schema);
            info.AddValue("command", command);
        }

        public override string ToString()
        {
            // base.ToString() includes Message, which already contains the command prefix, so the
            // command text appears twice in the result.
            return "Error on command - " + command.ToString() + " - " + base.ToString();
        }
        private Command command;

        /// <summary>
        /// Setting this after construction does not change the message that was built from the
        /// original command.
        /// </summary>
        public Command Command
        {
            get { return command; }
            set { command = value; }
        }
    }
}
