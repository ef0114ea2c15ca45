using static VeltaLor.Datalink;

namespace LmCore.LoggingData
{
    public static class MetricTypeExExtensionMethods
    {
        /// <summary>
        /// Maps an extended metric to the device metrics behind it. HeadMarkCount expands to its H
        /// and L parts. HeadFanTime and MainFanTime each expand to two fans. Intercnt maps to
        /// Contactor. ClockBattery and unlisted values return null, so callers must handle null as
        /// well as arrays. Every call returns a new array.
        /// </summary>
        public static MetricType[] ToMetricTypes(this MetricTypeEx type)
        {
            switch (type)
            {
                case MetricTypeEx.None             : return new MetricType[] { MetricType.None, };
                case MetricTypeEx.MainPowerTime    : return new MetricType[] { MetricType.MainPowerTime, };
                case MetricTypeEx.HeadReikiTime    : return new MetricType[] { MetricType.HeadReikiTime, };
                case MetricTypeEx.HeadLaserTime    : return new MetricType[] { MetricType.HeadLaserTime, };
                case MetricTypeEx.HeadShutterCount : return new MetricType[] { MetricType.HeadShutterCount, };
                case MetricTypeEx.MainPowerCount   : return new MetricType[] { MetricType.MainPowerCount, };
                case MetricTypeEx.HeadMarkCount    :
                    return new MetricType[]
                    {
                        MetricType.HeadMarkCountH,
                        MetricType.HeadMarkCountL,
                    };
                case MetricTypeEx.HeadFanTime:
                    return new MetricType[]
                    {
                        MetricType.HeadFan1Time,
                        MetricType.HeadFan2Time,
                    };
                case MetricTypeEx.MainFanTime:
                    return new MetricType[]
                    {
                        MetricType.MainFan1Time,
                        MetricType.MainFan2Time,
                    };
                case MetricTypeEx.Intercnt          : return new MetricType[] { MetricType.Contactor, };
                case MetricTypeEx.ClockBattery      : return null;
                case MetricTypeEx.AirFilter         : return new MetricType[] { MetricType.AirFilter, }; 
                case MetricTypeEx.EmissionPortCleaning : return new MetricType[] { MetricType.EmissionPortCleaning, };
                default                             : return null;
            }
        }
    }
}
