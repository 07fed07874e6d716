/*
 * Holds a numbered, named list of modules and supports deep copying and custom serialization. The
 * copy constructor clones each module, so a copy shares no module objects with its source, and
 * Clone relies on it. GetObjectData writes a module count followed by keys module0, module1 and so
 * on. The serialization constructor reads those same keys back in index order, so the two must
 * change together.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

using Lansavik.Communication;
using System.Security.Permissions;

namespace Lansavik.Hardware.SystemConfiguration
{
    [Serializable]
    public class Rack : ISerializable, ICloneable
    {
        /// <summary>
        /// Schema version written with every serialized rack under the key schema.
        /// </summary>
        public const int Schema = 1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<Module> modules;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int number;

        public Rack()
        {
            modules = new List<Module>();
        }


        /// <summary>
        /// Copies name and number and adds each module's Clone result to a fresh list, so later
        /// additions to either rack's list do not affect the other; a null obj throws
        /// NullReferenceException.
        /// </summary>
        public Rack(Rack obj)
        {
            modules = new List<Module>();
            foreach (Module module in obj.modules)
            {
                modules.Add((Module)module.Clone());
            }

            this.name = obj.name;
            this.number = obj.number;
        }

        /// <summary>
        /// Property "Modules"
        /// </summary>
        public List<Module> Modules
        {
            get { return modules; }
            // Stores the given list itself, so the caller and the rack share it afterwards.
            set { modules = value; }
        }

        /// <summary>
        /// Property "Name"
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }


        /// <summary>
        /// Property "Number"
        /// </summary>
        public int Number
        {
            get { return number; }
            set { number = value; }
        }


        /// <summary>
        /// Returns the first module whose SerialNumber equals serialNumber by string value, or null
        /// when none does or the list is empty.
        /// </summary>
        public Module FindModule(string serialNumber)
        {
            Module module = null;

            foreach (var m in modules)
            {
                if (m.SerialNumber == serialNumber)
                {
                    module = m;
                    break;
                }
            }

            return module;
        }



        public Rack(SerializationInfo info, StreamingContext context)
        {
            int schema = info.GetInt32("schema");
            int numberOfModules = info.GetInt32("numberOfModules");

            modules = new List<Module>();
            // Reads modules in index order: with numberOfModules 2 it fetches module0 then
            // module1, restoring the saved order.
            for (int i = 0; i < numberOfModules; ++i)
            {
                Module m = (Module)info.GetValue("module" + i.ToString(),
                    typeof(Module));
                modules.Add(m);
            }

            name = info.GetString("name");
            number = info.GetInt32("number");
        }


        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("schema", Schema);

            info.AddValue("numberOfModules", modules.Count);
            for (int i = 0; i < modules.Count; ++i)
            {
                Module m = modules[i];
                info.AddValue("module" + i.ToString(), m);
            }

            info.AddValue("name", name);
            info.AddValue("number", number);
        }


        public object Clone()
        {
            return new Rack(this);
        }
    }
}
