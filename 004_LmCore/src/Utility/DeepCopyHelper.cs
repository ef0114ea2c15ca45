using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace LmCore.Utility
{
    public static class DeepCopyHelper
    {
        /// <summary>
        /// Copies only the Serialized Attribute.
        /// </summary>
        /// <typeparam name="T">Object type you need</typeparam>
        /// <param name="target">Copy Source Target</param>
        /// <returns>>Copied object</returns>
        public static T DeepCopy<T>(this T target)
        {
            // Every object in the graph must be marked [Serializable], or BinaryFormatter throws.
            // The result shares no references with the source.
            T result;
            BinaryFormatter b = new BinaryFormatter();
            using (MemoryStream mem = new MemoryStream())
            {
                b.Serialize(mem, target);
                // The stream is rewound so that deserialization reads from the start of what was
                // just written.
                mem.Position = 0;
                result = (T)b.Deserialize(mem);
            }

            return result;
        }
    }
}
