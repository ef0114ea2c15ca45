/*
 * Holds the notice log's raw blobs, each a uint array or null, and counts them; GetCount returns 0
 * when the blob sequence is null.
 */
using System.Collections.Generic;
using System.Linq;

namespace LmCore.LoggingData
{
    internal class NoticeLog
    {
        internal NoticeLog(IEnumerable<uint[]?> blobs)
        {
            Blobs = blobs;
        }

        internal IEnumerable<uint[]?> Blobs { get; private set; }

        internal uint GetCount()
        {
            var blobs = Blobs;
            if (blobs == null) return 0;
            return (uint)blobs.Count();
        }
    }
}
