/*
 * Wraps the monitoring log sectors returned by the controller as (key, words) pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.LoggingData
{
    internal class MonitoringLog
    {
        #region Constructor

        internal MonitoringLog(IEnumerable<(int Key, uint[] Value)> sectors)
        {
            this.Sectors = sectors;
        }

        #endregion Constructor

        #region Properties

        internal IEnumerable<(int, uint[])> Sectors { get; private set; }

        #endregion Properties

        #region Methods

        internal uint GetCount()
        {
            // Enumerates Sectors to count them; a null sequence counts as 0.
            return (uint)(this.Sectors?.Count() ?? 0);
        }

        #endregion Methods
    }
}
