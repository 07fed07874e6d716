/*
 * Makes a deep copy by BinaryFormatter serialization into memory, so it needs a [Serializable]
 * type.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Lansavik.Tests
{
    internal static class BinaryRoundTrip
    {
        public static T Copy<T>(T value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, value);
                // Rewinds so Deserialize reads from the start.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
