/*
 * Turns a raw maintenance log into a MoldMaintenanceLog: fixed word positions of the 20-word
 * counter array become named counters and a battery status, then optional notice settings add
 * emission port and air filter cleaning fields. Interpret(AggregatedMaintenanceLog) runs the two
 * steps in order, counters first, then notice settings on that result; a short or missing array
 * gives null, and the second step then does nothing.
 */
using System;
using System.Linq;
using VeltaLor;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.LoggingData
{
    /// <summary>
    /// メンテナンスログの解釈クラスを表す。
    /// </summary>
    internal class MaintenanceLogInterpreter
    {
        /// <summary>
        /// Minimum number of uint words Interpret needs; shorter arrays give null.
        /// </summary>
        internal const int DataLength = 20;
        /// <summary>
        /// 20 words of 4 bytes each, i.e. 80 bytes.
        /// </summary>
        internal const int ByteLength = MaintenanceLogInterpreter.DataLength * sizeof(UInt32); // 20, 80

        private readonly bool _laterV3000;

        #region Constructor

        internal MaintenanceLogInterpreter(IFunctionLimitChecker funcLimChecker)
        {
            // Decided once when the instance is built; words 7 to 9 are read only when
            // FLK_FEATURE_V3000_1 is supported.
            _laterV3000 = funcLimChecker.IsSupported(FunctionLimitKeys.FLK_FEATURE_V3000_1);
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// 受領したメンテナンスログを解釈し、返す。
        /// </summary>
        /// <param name="log"></param>
        /// <returns></returns>
        internal MoldMaintenanceLog Interpret(AggregatedMaintenanceLog log)
        {
            var interpreted = this.Interpret(log.MaintLog);
            this.Interpret(ref interpreted, log.NoticeInfo);

            return interpreted;
        }
        /// <summary>
        /// Counters are read by fixed position, e.g. word 3 is ShutterCount and word 14 passes
        /// through ToBatteryStatus; arrays longer than 20 words are accepted and the extra words
        /// are not read.
        /// </summary>
        internal MoldMaintenanceLog Interpret(MaintenanceLog log)
        {
            var sequence = log?.Data;
            // The ElementAt calls below rely on this length check; a 19-word array returns null
            // rather than throwing.
            if (null == sequence || DataLength > sequence.Length)
                return null;


            var interpreted = new MoldMaintenanceLog()
            {
                PowerTime = sequence.ElementAt(0),
                PumpingTime = sequence.ElementAt(1),
                RadiationTime = sequence.ElementAt(2),
                ShutterCount = sequence.ElementAt(3),
                PowerCount = sequence.ElementAt(4),
                TestMarkingCount = sequence.ElementAt(5),
                TriggerCount = sequence.ElementAt(6),
                GuideShutterCount = 0,

                HeadFanTime = sequence.ElementAt(10),
                ControllerFanTime = sequence.ElementAt(12),
                BatteryStatus = ToBatteryStatus(sequence.ElementAt(14)),

                GalvanoMDistance = 0,
                GalvanoNDistance = 0,

                ContactorCount = sequence.ElementAt(17),
                ContactorAllCount = sequence.ElementAt(18),
            };

            // Older models keep 0 in these three fields.
            if (this._laterV3000)
            {
                interpreted.GuideShutterCount = sequence.ElementAt(7);
                interpreted.GalvanoMDistance = sequence.ElementAt(8);
                interpreted.GalvanoNDistance = sequence.ElementAt(9);
            }

            return interpreted;
        }
        
        internal void Interpret(ref MoldMaintenanceLog interpreted, PickedSystemConfig noticeInfo)
        {
            // Either null leaves the log as it is, so counters without notice settings are still
            // returned.
            if (null == interpreted || null == noticeInfo)
                return;

            var flags = (MaintenanceFlags)noticeInfo.GetValue(ConfigAddr.maintenance_arrival_maintenance_flags);
            // counter is the main power time, the reference that both elapsed values below are
            // measured against.
            var counter = noticeInfo.GetValue(ConfigAddr.metric_main_power_time);

            // 出射ポート清掃を通知するか。

            var lPortNoticeEnable = noticeInfo.GetValue(ConfigAddr.maintenance_config_protection_glass_notice);
            // A notice is reported only when the enable setting is non-zero and the matching
            // arrival flag is set; e.g. enable 1 with the flag clear gives false.
            var lPortNotice = (lPortNoticeEnable != 0) && flags.HasFlag(MaintenanceFlags.EmissionPortCleaning);
            var lPortDateTime = noticeInfo.GetDateTime(ConfigAddr.maintenance_arrival_protection_glass_time0, ConfigAddr.maintenance_arrival_protection_glass_time1);
            // Elapsed is main power time minus the stored protection glass time setting; e.g.
            // counter 5000 and stored 3000 give 2000.
            var lPortElapsed = counter - noticeInfo.GetValue(ConfigAddr.maintenance_config_protection_glass_time);
            var lPortCycle = noticeInfo.GetValue(ConfigAddr.maintenance_config_protection_glass_limit);

            interpreted.LPortNoticeEnable = lPortNoticeEnable;
            interpreted.LPortNotice = lPortNotice;
            interpreted.LPortDateTime = lPortDateTime;
            interpreted.LPortElapsed = lPortElapsed;
            interpreted.LPortCycle = lPortCycle;

            // エアフィルタ清掃を通知するか。

            var filterNoticeEnable = noticeInfo.GetValue(ConfigAddr.maintenance_config_air_filter_notice);
            // Air filter fields follow the same pattern, using their own setting addresses and
            // flag.
            var filterNotice = (filterNoticeEnable != 0) && flags.HasFlag(MaintenanceFlags.AirFilter);
            var filterDateTime = noticeInfo.GetDateTime(ConfigAddr.maintenance_arrival_air_filter_time0, ConfigAddr.maintenance_arrival_air_filter_time1);
            var filterElapsed = counter - noticeInfo.GetValue(ConfigAddr.maintenance_config_air_filter_time);
            var filterCycle = noticeInfo.GetValue(ConfigAddr.maintenance_config_air_filter_limit);

            interpreted.FilterNoticeEnable = filterNoticeEnable;
            interpreted.FilterNotice = filterNotice;
            interpreted.FilterDateTime = filterDateTime;
            interpreted.FilterElapsed = filterElapsed;
            interpreted.FilterCycle = filterCycle;
        }

        private static BatteryStatus ToBatteryStatus(uint value)
        {
            // 1 and 2 are the only codes treated as faults; 0 and any other value map to Normal.
            switch (value)
            {
                case 1:
                    return BatteryStatus.ReplacementRequired;

                case 2:
                    return BatteryStatus.Error;
            }
            return BatteryStatus.Normal;
        }

        #endregion Methods
    }
}
