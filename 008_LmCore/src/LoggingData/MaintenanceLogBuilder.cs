using VeltaLor;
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

        /// <summary>
        /// Returns null unless both inputs are present.
        /// </summary>
        internal MaintenanceLog Build(OperationInfo opeInfo, SystemReserveSetting systemReserve)
        {
            if (null == opeInfo || null == systemReserve)
                return null;

            var counterVersion = SystemConfigHelper.GetValue(systemReserve, (ConfigAddr)Addr.ctrlr_extra_cntr_ver);
            // Each counter is identified by its index in the array. Slots 7 to 9, 11, 13, 15, 16
            // and 19 are never assigned and stay 0.
            var countersLength = 20u;
            var counters = new uint[countersLength];
            counters[0]  = SystemConfigHelper.GetValue(systemReserve, (ConfigAddr)Addr.power_time);
            counters[1]  = SystemConfigHelper.GetValue(systemReserve, (ConfigAddr)Addr.r_time);
            counters[2]  = SystemConfigHelper.GetValue(systemReserve, (ConfigAddr)Addr.q_time);
            counters[3]  = SystemConfigHelper.GetValue(systemReserve, (ConfigAddr)Addr.shutter_count);
            counters[4]  = SystemConfigHelper.GetValue(systemReserve, (ConfigAddr)Addr.power_count);
            counters[5]  = SystemConfigHelper.GetValue(systemReserve, (ConfigAddr)Addr.test_mark_count);
            counters[6]  = SystemConfigHelper.GetValue(systemReserve, (ConfigAddr)Addr.trigger_count);
            counters[10] = SystemConfigHelper.GetValue(systemReserve, (ConfigAddr)Addr.guide_count);
            counters[12] = SystemConfigHelper.GetValue(systemReserve, (ConfigAddr)Addr.head_fan);
            // Slot 14 is the only one taken from opeInfo rather than from the reserve settings.
            counters[14] = ToRawBatteryStatus(opeInfo.ClockBatteryStatus);
            counters[17] = SystemConfigHelper.GetValue(systemReserve, (ConfigAddr)Addr.mdist);
            counters[18] = SystemConfigHelper.GetValue(systemReserve, (ConfigAddr)Addr.ndist);

            return new MaintenanceLog(counterVersion, countersLength, counters);
        }

        /// <summary>
        /// ReplacementRequired maps to 1 and Error maps to 2. Normal and every other value map to
        /// 0.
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
