/*
 * Declares no settings of its own and hands each constructor on to the base class; Clone goes
 * through the copy constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Lansavik.Communication.Protocols
{
    /// <summary>
    /// Configuration of the LansavikBinary protocol: only the retry count of its base.
    /// </summary>
    [Serializable]
    [ProtocolType(typeof(LansavikBinary))]
    public class LansavikBinaryConfiguration : ProtocolConfigurationBase
    {
        public LansavikBinaryConfiguration()
        {
        }

        public LansavikBinaryConfiguration(LansavikBinaryConfiguration obj)
            : base(obj)
        {
        }

        protected LansavikBinaryConfiguration(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override object Clone()
        {
            // Building the clone through this constructor keeps its runtime type as this class.
            return new LansavikBinaryConfiguration(this);
        }
    }
}
