using System.Collections.Generic;

namespace LmCore.LoggingData
{
    /// <summary>
    /// The communication log: 20-word records keyed by their page number.
    /// </summary>
    internal class CommunicationLog
    {
        internal CommunicationLog(IDictionary<int, uint[]> pages)
        {
            Pages = pages;
        }

        internal IDictionary<int, uint[]> Pages { get; private set; }

        /// <summary>
        /// A null page map counts as 0.
        /// </summary>
        internal uint GetCount()
        {
            return (uint)(Pages?.Count ?? 0);
        }
    }
}
