/*
 * Holds two strings, a module controller and a user control, and copies them either by cloning or
 * through .NET runtime serialization. GetObjectData writes a schema number and both strings under
 * fixed keys, and the protected constructor reads those same keys back. A key renamed on one side
 * must therefore be renamed on the other.
 */
using System;
using System.Text;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Diagnostics;

namespace Lansavik.Hardware.BusManager
{
    [Serializable]
    public class Model : ICloneable, ISerializable
    {
        public const Int32 Schema = 1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String moduleController;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String userControl;

        public Model()
        {
        }

        public Model(string moduleController, string userControl)
        {
            this.moduleController = moduleController;
            this.userControl = userControl;
        }

        public Model(Model obj)
        {
            // Strings are immutable, so sharing the references gives a copy that is independent of
            // obj.
            this.moduleController = obj.moduleController;

            this.userControl = obj.userControl;
        }

        public string ModuleController
        {
            get { return moduleController; }
            set { moduleController = value; }
        }

        public string UserControl
        {
            get { return userControl; }
            set { userControl = value; }
        }

        protected Model(SerializationInfo info, StreamingContext context)
        {
            // The schema is read into a local, and both fields are then read the same way whatever
            // its value.
            Int32 schema = info.GetInt32("schema");
            moduleController = info.GetString("moduleController");

            userControl = info.GetString("userControl");

        }

        /// <summary>
        /// Under code access security, callers must hold the SerializationFormatter permission.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("schema", Schema);

            info.AddValue("moduleController", this.moduleController);

            info.AddValue("userControl", this.userControl);    
        }

        #region ICloneable Members

        public object Clone()
        {
            // Clone goes through the copy constructor, so both strings are carried over.
            return new Model(this);
        }

        #endregion
    }
}
