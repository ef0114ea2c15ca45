/*
 * Builds a MaintenanceLog from operation info and system reserve settings. The counter version and
 * most counters are read from SystemConfigHelper addresses, while the clock battery slot comes
 * from the operation info. Counters sit in a fixed 20-slot array in which each position carries
 * the meaning, so slot indexes must not shift.
 */
using VeltaLor;
using Addr = VeltaLor.ConfigAddr;
using LmCore.MarkerUnitInfo;
using LmCore.MarkingData;
using LmCore.Utility;


namespace LmCore.LoggingData
{
    internal class MaintenanceLogBuilder
    {
        internal MaintenanceLogBuilder()
        {
        }

        internal MaintenanceLog Build(OperationInfo opeInfo, SystemReserveSetting systemReserve)
        {
            // Both inputs are required; if either is null, no log is built.
            if (null == opeInfo || null == systemReserve)
                return null;

            var counterVersion = SystemConfigHelper.GetValue(systemReserve, Addr.metric_info_mode);
            var countersLength = 20u;
            // Slots 7, 8, 9, 11, 13, 15, 16 and 19 are never assigned and stay 0.
            var counters = new uint[countersLength];
            counters[0]  = SystemConfigHelper.GetValue(systemReserve, Addr.metric_main_power_time);
            counters[1]  = SystemConfigHelper.GetValue(systemReserve, Addr.metric_head_reiki_time);
            counters[2]  = SystemConfigHelper.GetValue(systemReserve, Addr.metric_head_laser_time);
            counters[3]  = SystemConfigHelper.GetValue(systemReserve, Addr.metric_head_shutter_count);
            counters[4]  = SystemConfigHelper.GetValue(systemReserve, Addr.metric_main_power_count);
            counters[5]  = SystemConfigHelper.GetValue(systemReserve, Addr.metric_head_test_count);
            counters[6]  = SystemConfigHelper.GetValue(systemReserve, Addr.metric_head_trig_count);
            counters[10] = SystemConfigHelper.GetValue(systemReserve, Addr.metric_head_gsht_count);
            counters[12] = SystemConfigHelper.GetValue(systemReserve, Addr.metric_head_fan0_time);
            counters[14] = ToRawBatteryStatus(opeInfo.ClockBatteryStatus);
            counters[17] = SystemConfigHelper.GetValue(systemReserve, Addr.metric_galm_dist);
            counters[18] = SystemConfigHelper.GetValue(systemReserve, Addr.metric_galn_dist);

            return new MaintenanceLog(counterVersion, countersLength, counters);
        }

        /// <summary>
        /// Maps the battery status to its raw code: 1 for replacement required, 2 for error, and 0
        /// for Normal or any other value.
        /// </summary>
        private static uint ToRawBatteryStatus(ClockBatteryStatus status)
        {
            switch (status)
            {
                case ClockBatteryStatus.ReplacementRequired: return 1;
                case ClockBatteryStatus.Error              : return 2;
                // ReSharper disable once UnreachableSwitchCaseDueToIntegerAnalysis
                case ClockBatteryStatus.Normal             :
                // 上記以外は全て「正常」.
                default: return 0;
            }
        }
    }
}
