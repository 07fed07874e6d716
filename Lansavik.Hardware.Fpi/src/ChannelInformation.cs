/*
 * Extends ChannelInformationBase with an atmospheric compensation flag and typed access to the
 * analog output settings. Clone makes a copy through the copy constructor. Custom serialization
 * writes a schema number and the flag next to the base data.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Lansavik.Hardware.Fpi
{
    [Serializable]
    public class ChannelInformation : ChannelInformationBase, ICloneable
    {
        public const int Schema = 1;

        /*
         * Constructors
         */
        public ChannelInformation(int number)
            : base(number)
        {
            // Gives new instances the derived analog output type, so the typed getter's cast
            // succeeds.
            this.AnalogOutput = new AnalogOutputInformation();
            this.atmosphericCompensation = false;
        }

        /*
         * Copy Constructor
         */
        public ChannelInformation(ChannelInformation obj) : base(obj)
        {
            // The base copy constructor copies the inherited settings; only the flag added here is
            // copied in this constructor.
            this.atmosphericCompensation = obj.atmosphericCompensation;
        }

        protected ChannelInformation(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Keys must match those written by GetObjectData; a stream without either key makes
            // this constructor throw.
            int n = info.GetInt32("schema");
            this.atmosphericCompensation = info.GetBoolean("atmosphericCompensation");
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("schema", Schema);
            info.AddValue("atmosphericCompensation", this.atmosphericCompensation);
        }

        /*
         * Public Properties
         */

        public new AnalogOutputInformation AnalogOutput
        {
            get
            {
                // The cast throws if a different analog output type was stored through the base
                // property.
                return (AnalogOutputInformation)base.AnalogOutput;
            }
            set
            {
                base.AnalogOutput = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool atmosphericCompensation;
        public bool AtmosphericCompensation
        {
            get { return this.atmosphericCompensation; }
            set { this.atmosphericCompensation = value; }
        }

        /*
         * Public Methods
         */
        public override object Clone()
        {
            return new ChannelInformation(this);
        }
    }
}
