/*
 * Enumerates logged metric kinds, most tagged with a localized display-name resource key.
 */
using LmCore.Utility;
using ResourceKeys = LmData.Properties.Resources;

namespace LmCore.LoggingData {
    /// <summary>
    /// Members take implicit values from 0 in declared order, so inserting or reordering one
    /// renumbers every later member.
    /// </summary>
    public enum MetricTypeEx {
        None,

        /// <summary>
        /// Each attribute names its resource key through nameof, so renaming or removing that
        /// resource stops compilation.
        /// </summary>
        [LocalizedEnumDisplayName(nameof(ResourceKeys.TotalRunnningTime))]
        MainPowerTime,

        [LocalizedEnumDisplayName(nameof(ResourceKeys.TotalLaserExcitedTime))]
        HeadReikiTime,

        [LocalizedEnumDisplayName(nameof(ResourceKeys.TotalLaserRadiatedTime))]
        HeadLaserTime,

        [LocalizedEnumDisplayName(nameof(ResourceKeys.TotalShutterSwitchCount))]
        HeadShutterCount,

        [LocalizedEnumDisplayName(nameof(ResourceKeys.TotalTurnOnCount))]
        MainPowerCount,

        [LocalizedEnumDisplayName(nameof(ResourceKeys.NumOfMarkingTimeName))]
        HeadMarkCount,

        [LocalizedEnumDisplayName(nameof(ResourceKeys.TotalHeadFanOperationTime))]
        HeadFanTime,

        [LocalizedEnumDisplayName(nameof(ResourceKeys.TotalFanOperationTime))]
        MainFanTime,

        [LocalizedEnumDisplayName(nameof(ResourceKeys.ClockBatteryStatus))]
        ClockBattery,

        /// <summary>
        /// Intercnt (value 10), like None, carries no display-name attribute.
        /// </summary>
        Intercnt,

        [LocalizedEnumDisplayName(nameof(ResourceKeys.RES_AirFiltersReplacement))]
        AirFilter,

        [LocalizedEnumDisplayName(nameof(ResourceKeys.RES_EmissionPortProtectionGlassCleaning))]
        EmissionPortCleaning
    }
}
