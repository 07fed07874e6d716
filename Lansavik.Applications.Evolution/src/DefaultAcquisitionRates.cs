/*
 * A sorted map from double keys to double values that serializes itself by hand through
 * ISerializable. GetObjectData writes a schema number, the entry count, and then each key and
 * value under names indexed from 0. The private deserializing constructor reads the values back in
 * that same index order and re-adds them, so the entries are sorted by key again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Lansavik.Applications.Evolution
{
    /// <summary>
    /// Binds maximum fiber usage with default sampling rate.
    /// </summary>
    [Serializable]
    public class DefaultAcquisitionRates : SortedList<double, double>, ISerializable
    {
        public const int Schema = 1;


        public DefaultAcquisitionRates()
            : base()
        {
        }

        // Desirialize constructor
        DefaultAcquisitionRates(SerializationInfo info, StreamingContext context)
            : base()
        {
            // ReSharper disable once UnusedVariable
            int schema = info.GetInt32("schema");
            // The count says how many indexed MaxRate/DefaultRate pairs to read. The schema value
            // read above is not used.
            int numberOfRates = info.GetInt32("numberOfDefaultRates");

            Clear();
            for (int i = 0; i < numberOfRates; i++)
            {
                // Add throws on a duplicate key, so the stored keys must be distinct.
                Add(info.GetDouble("MaxRate" + i), info.GetDouble("DefaultRate" + i));
            }
        }

        // Serialize function
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("schema", Schema);
            info.AddValue("numberOfDefaultRates", Count);

            for (int i = 0; i < Count; i++)
            {
                info.AddValue("MaxRate" + i, Keys[i]);
                info.AddValue("DefaultRate" + i, Values[i]);
            }
        }
    }
}
