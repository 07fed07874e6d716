/*
 * An ordered list of MonitorChannel entries. It has a lookup by serial number and channel number,
 * a helper that builds a channel from a rack and a module, and hand-written serialization.
 * GetObjectData stores a schema number, a count, and each channel under an indexed name. The
 * private constructor reads them back from index 0 upward, so the list order survives a round
 * trip. Each channel is passed to the formatter as a whole object, so MonitorChannel itself must
 * be serializable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Runtime.Serialization.Formatters.Binary;
using Lansavik.Communication;
using Lansavik.Hardware.SystemConfiguration;
using Lansavik.Hardware;

namespace Lansavik.Applications.Evolution
{
    [Serializable]
    public class MonitorChannels : List<MonitorChannel>, ISerializable
    {
        public const int Schema = 1;


        public MonitorChannels() : base()
        {
        }

        /// <summary>
        /// A linear scan that returns the first channel whose serial number and channel number both
        /// match. It returns null when none does, and only the first of any duplicates is ever
        /// found.
        /// </summary>
        public MonitorChannel FindChannel(string serialNumber, int channelNumber)
        {
            MonitorChannel resultChannel = null;
            
            foreach (var item in this)
            {
                if ((item.SerialNumber == serialNumber) && (item.ChannelNumber == channelNumber))
                {
                    resultChannel = item;
                    break;
                }
            }

            return resultChannel;
        }

        /// <summary>
        /// Creates a new monitorChannel and add it at the end of the list.
        /// </summary>
        /// <param name="rack">Rack where the provided module is installed.</param>
        /// <param name="module">Module where the given channel belongs.</param>
        /// <param name="channelNumber">Number of the channel which will be monitored.</param>
        public void Add(Rack rack, Module module, int channelNumber)
        {
            // The module serial number is used both as the channel's serial number and as its
            // module name, and the offset starts at zero.
            MonitorChannel monitorChannel = new MonitorChannel(module.SerialNumber, channelNumber);
            monitorChannel.RackName = rack.Name;
            monitorChannel.ModuleName = module.SerialNumber;
            monitorChannel.Offset = 0;
            Add(monitorChannel);
        }
        
        // Desirialize constructor
        MonitorChannels(SerializationInfo info, StreamingContext context) : base()
        {
            // ReSharper disable once UnusedVariable
            int schema = info.GetInt32("schema");
            int numberOfChannels = info.GetInt32("numberOfMonitorChannels");

            Clear();
            for (int i = 0; i < numberOfChannels; i++)
            {
                // Indexes run from 0 to count-1, matching the names written by GetObjectData. Each
                // value is cast back to MonitorChannel.
                Add((MonitorChannel)info.GetValue("monitorChannel" + i, typeof (MonitorChannel)));
            }
        }

        // Serialize function
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("schema", Schema);
            info.AddValue("numberOfMonitorChannels", Count);

            for (int i = 0; i < Count; i++)
            {
                info.AddValue("monitorChannel" + i, this[i]);
            }
        }
    }
}
