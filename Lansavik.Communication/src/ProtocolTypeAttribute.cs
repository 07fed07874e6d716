using System;

namespace Lansavik.Communication
{
    /// <summary>
    /// Correlates the protocol and the respective configuration class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class ProtocolTypeAttribute : Attribute
    {
        private Type type;

        public ProtocolTypeAttribute(Type type)
        {
            this.type = type;
        }

        public Type Type
        {
            get { return this.type; }
        }
    }
}
