using System.Collections.Generic;
using System.Linq;

namespace LmCore.LoggingData
{
    /// <summary>
    /// The laser (oscillator) error log: one 12-word record per entry.
    /// </summary>
    internal class LaserErrorLog
    {
        internal LaserErrorLog(IEnumerable<uint[]> blobs)
        {
            Blobs = blobs;
        }

        internal IEnumerable<uint[]> Blobs { get; private set; }

        /// <summary>
        /// Null entries are counted too. A lazy sequence is enumerated again on every call.
        /// </summary>
        internal uint GetCount()
        {
            var blobs = Blobs;
            if (blobs == null) return 0;
            return (uint)blobs.Count();
        }
    }
}
