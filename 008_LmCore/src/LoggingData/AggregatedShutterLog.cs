/*
 * Collects shutter logs keyed by ShutterLogType. The dictionary starts empty; callers add entries
 * through Logs, and only the class itself can replace the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.LoggingData
{
    /// <summary>
    /// シャッターログ集合クラス
    /// </summary>
    internal class AggregatedShutterLog
    {
        /// <summary>
        /// すべてのシャッターログ
        /// </summary>
        internal IDictionary<ShutterLogType, ShutterLog> Logs
        {
            get;
            private set;
        } = new Dictionary<ShutterLogType, ShutterLog>();

        
        /// <summary>
        /// ログがあるか
        /// </summary>
        internal
        bool HasData()
        {
            // An empty dictionary means no data, and one entry of any type is enough to report
            // data.
            return 0 < this.Logs.Count();
        }
    }
}
