using System;

namespace Lansavik.Communication
{
    /// <summary>
    /// Correlates the port and its respective configuration class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class PortTypeAttribute : Attribute
    {
        private Type type;

        public PortTypeAttribute(Type type)
        {
            this.type = type;
        }

        public Type Type
        {
            get { return this.type; }
        }
    }
}
