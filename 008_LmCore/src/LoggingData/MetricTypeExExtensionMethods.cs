/*
 * Maps an extended metric type to the device MetricType values that store it. Most map to one
 * value. HeadMarkCount, HeadFanTime and MainFanTime each map to two: a high and low pair for the
 * mark count, and two fan counters for each fan time. ClockBattery and any undeclared value return
 * null, so callers must check for null before iterating.
 */
using static VeltaLor.Datalink;

namespace LmCore.LoggingData
{
    public static class MetricTypeExExtensionMethods
    {
        public static MetricType[] ToMetricTypes(this MetricTypeEx type)
        {
            // Each call allocates a new array, so a caller may modify the result without affecting
            // later calls.
            switch (type)
            {
                case MetricTypeEx.None             : return new MetricType[] { MetricType.MetricTypeNone, };
                case MetricTypeEx.MainPowerTime    : return new MetricType[] { MetricType.MetricTypeMainPowerTime, };
                case MetricTypeEx.HeadReikiTime    : return new MetricType[] { MetricType.MetricTypeHeadReikiTime, };
                case MetricTypeEx.HeadLaserTime    : return new MetricType[] { MetricType.MetricTypeHeadLaserTime, };
                case MetricTypeEx.HeadShutterCount : return new MetricType[] { MetricType.MetricTypeHeadShutterCount, };
                case MetricTypeEx.MainPowerCount   : return new MetricType[] { MetricType.MetricTypeMainPowerCount, };
                case MetricTypeEx.HeadMarkCount    :
                    // The array lists the high part before the low part.
                    return new MetricType[]
                    {
                        MetricType.HeadMarkCountH,
                        MetricType.HeadMarkCountL,
                    };
                case MetricTypeEx.HeadFanTime:
                    return new MetricType[]
                    {
                        MetricType.MetricTypeHeadFan0Time,
                        MetricType.MetricTypeHeadFan1Time,
                    };
                case MetricTypeEx.MainFanTime:
                    return new MetricType[]
                    {
                        MetricType.MetricTypeMainFan0Time,
                        MetricType.MetricTypeMainFan1Time,
                    };
                case MetricTypeEx.Intercnt          : return new MetricType[] { MetricType.MetricTypeIntercnt, };
                // ClockBattery has no metric type here and returns null, not an empty array.
                case MetricTypeEx.ClockBattery      : return null;
                case MetricTypeEx.AirFilter         : return new MetricType[] { MetricType.MetricTypeAirFilter, }; 
                case MetricTypeEx.EmissionPortCleaning : return new MetricType[] { MetricType.MetricTypeProtectionGlass, };
                default                             : return null;
            }
        }
    }
}
