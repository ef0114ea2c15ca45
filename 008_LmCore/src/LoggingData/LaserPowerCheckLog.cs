/*
 * Holds the raw pages of a laser power check log, keyed by int, for LaserPowerCheckLogInterpreter
 * to decode; GetCount reports 0 when no pages were given.
 */
using System.Collections.Generic;

namespace LmCore.LoggingData
{
    public class LaserPowerCheckLog
    {
        internal LaserPowerCheckLog(IDictionary<int, byte[]> pages)
        {
            this.Pages = pages;
        }

        internal IDictionary<int, byte[]> Pages { get; private set; }

        internal uint GetCount()
        {
            var pages = this.Pages;
            if (null == pages)
                return 0;

            return (uint)pages.Count;
        }

    }
}
