/*
 * Holds a list of racks that deep-copies itself by cloning each rack. It serializes itself as a
 * rack count plus one entry per rack, keyed rack0, rack1 and so on. FindModule searches every
 * rack's modules using Module.Equals.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Lansavik.Communication;

namespace Lansavik.Hardware.SystemConfiguration
{
    [Serializable]
    public class Racks : List<Rack>, ISerializable, ICloneable
    {
        public const int Schema = 1;

        public Racks()
            : base()
        {
        }

        /// <summary>
        /// Each rack is copied through Rack.Clone, which also clones that rack's modules.
        /// </summary>
        public Racks(Racks obj)
        {
            foreach (Rack rack in obj)
            {
                this.Add((Rack)rack.Clone());
            }
        }

        /// <summary>
        /// Locate the module within the Rack(s)
        /// </summary>
        /// <param name="module"></param>
        /// <returns>true if found, else false</returns>
        public bool FindModule(Module module)
        {
            // The break leaves only the inner loop, so later racks are still scanned, but found
            // stays true once set; an empty list returns false.
            bool found = false;
            foreach (Rack r in this)
            {
                foreach (Module m in r.Modules)
                {
                    if (m.Equals(module))
                    {
                        found = true;
                        break;
                    }
                }
            }

            return found;
        }



        protected Racks(SerializationInfo info, StreamingContext context)
            : base()
        {
            int schema = info.GetInt32("schema");
            int numberOfRacks = info.GetInt32("numberOfRacks");

            // Restores racks in the index order GetObjectData used, so rack0 becomes element 0.
            for (int i = 0; i < numberOfRacks; ++i)
            {
                Rack r = (Rack)info.GetValue("rack" + i.ToString(),
                    typeof(Rack));
                this.Add(r);
            }
        }


        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("schema", Schema);

            // The count is written first so the deserializing constructor knows how many rackN
            // keys to read.
            info.AddValue("numberOfRacks", this.Count);
            for (int i = 0; i < this.Count; ++i)
            {
                info.AddValue("rack" + i.ToString(), this[i]);
            }
        }


        public object Clone()
        {
            return new Racks(this);
        }
    }
}
