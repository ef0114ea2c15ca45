/*
 * Collects the provider's shutter log for each ShutterLogType into one AggregatedShutterLog keyed
 * by type, skipping null logs; a null provider or an aggregate without data yields null.
 */
using System;

namespace LmCore.LoggingData
{
    internal static class ILoggingDataProviderExtensionMethods
    {
        internal static AggregatedShutterLog GetShutterLog(this ILoggingDataProvider provider)
        {
            if (null == provider)
                return null;

            var ret = new AggregatedShutterLog();

            foreach (ShutterLogType elem in Enum.GetValues(typeof(ShutterLogType)))
            {
                var log = provider.GetShutterLog(elem);
                if (null == log)
                    continue;

                ret.Logs.Add(elem, log);
            }

            if (!ret.HasData())
                return null;

            return ret;
        }
    }
}
