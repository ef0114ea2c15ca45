/*
 * Fetches the controller's logs (communication, error, laser error, laser power check, monitoring,
 * maintenance, notice, shutter, unit combination) and system information through the marking
 * operation and environment setting managers, and wraps the raw words in log objects. Most getters
 * first ask FunctionLimitChecker.Current whether the model supports the log, and return null
 * without a request when it does not. A read that reports failure throws LaserMarkerException with
 * the shared not-responding code, and a null or empty answer usually becomes null. The Refined
 * methods write an information trace, call the matching getter and pass its result to a builder
 * that turns it into records.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using VeltaLor;
using LmCore.Conversion;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using LmData;

namespace LmCore.LoggingData
{
    /// <summary>
    /// ロギングデータを取得するクラスを表す。<see cref="ILoggingDataProvider"/> インターフェイスの実装クラス。
    /// </summary>
    internal class LoggingDataProvider : ILoggingDataProvider, IRefinedLoggingDataProvider
    {
        /// <summary>
        /// Every failed controller or settings read in this class throws with this code and the
        /// warning type below, so callers see the same not-responding warning whatever log was
        /// requested.
        /// </summary>
        private static readonly string NotRespondingWarningCode = "E1100";
        private static readonly LaserMarkerException.ErrorType NotRespondingWarningType = LaserMarkerException.ErrorType.Warning;

        #region Components

        /// <summary>
        /// Source of the raw controller reads; each of its Get methods reports success through its
        /// bool result and hands the data back through an out parameter.
        /// </summary>
        private readonly MarkingOperationManager _operationMgr;

        /// <summary>
        /// Supplies the user environment settings (configured power watt, system and version info)
        /// and the separate maintenance notice and oscillator reads.
        /// </summary>
        private readonly EnvironmentSettingManager _envSettingMgr;

        #endregion Components


        /// <summary>
        /// LoggingDataProvider クラスの新しいインスタンスを初期化する。
        /// </summary>
        /// <param name="operationMgr"></param>
        internal LoggingDataProvider(MarkingOperationManager operationMgr, EnvironmentSettingManager envSettingMgr)
        {
            // Neither argument is checked for null; several methods read _envSettingMgr through ?.
            // so a null manager yields a 0 watt value or missing system info, while the
            // maintenance methods call it directly.
            _operationMgr = operationMgr;
            _envSettingMgr = envSettingMgr;
        }


        /// <summary>
        /// ロギングの開始日時を取得する。
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// 以前は、コントローラのロギング記録開始日時を取得するのに使われたメソッドだが、機能の不備により、シンプ
        /// ルに現時点の日時を返す。
        /// </remarks>
        public DateTime? DetermineLoggingStartedDate()
        {
            // Always the current local time, so the nullable result is never null here.
            return DateTime.Now;
        }

        /// <summary>
        /// コントローラから取得した、通信ログの "Communication log" を返す。
        /// </summary>
        /// <returns></returns>
        public CommunicationLog GetCommunicationLog()
        {
            // コントローラが通信ログを記録する条件を満たしていない場合。
            if (FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.NoLoggingAndLmk3Com))
                return null;

            // The unsupported case above returns before this point, so the controller is only
            // asked on models that keep the communication log.
            IDictionary<int, uint[]> rawLog;
            // A false result means the controller did not answer; throwing rather than returning
            // null lets callers tell an unanswered request from an empty log.
            if (!_operationMgr.GetCommunicationLog(out rawLog))
            {
                throw new LaserMarkerException(NotRespondingWarningCode, NotRespondingWarningType);
            }

            // An answered but empty read, e.g. zero entries, yields null instead of an empty
            // CommunicationLog.
            if (null == rawLog || 0 >= rawLog.Count)
                return null;

            return new CommunicationLog(rawLog);
        }

        /// <summary>
        /// コントローラから取得した、通信ログの "Communication log" を、解釈した結果を返す。
        /// </summary>
        /// <returns></returns>
        public IEnumerable<RefinedCommunicationLogRecord> GetRefinedCommunicationLog()
        {
            // The trace is written before reading; the builder receives null when the log is
            // unsupported or empty.
            LogWriter.Write(TraceEventType.Information);

            var log = GetCommunicationLog();
            return new RefinedCommunicationLogBuilder().Build(log);
        }

        /// <summary>
        /// コントローラから取得した、エラーログの "Error log" を返す。
        /// </summary>
        /// <returns></returns>
        public ErrorLog GetErrorLog()
        {
            // hasMonitoring is true when FLK_MONITORING_LOG is NOT supported, so models without
            // the monitoring log take the legacy error log branch.
            var hasMonitoring = FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_MONITORING_LOG);

            if (hasMonitoring)
            {
                IEnumerable<ErrorLogEntry> legacyLog;
                // Legacy entries go straight through ErrorLogBuilder, with no null or empty check
                // here, unlike the raw branch below.
                if (!_operationMgr.GetLegacyErrorLog(out legacyLog))
                    throw new LaserMarkerException(NotRespondingWarningCode, NotRespondingWarningType);

                return new ErrorLogBuilder().Build(legacyLog);
            }
            else
            {
                IEnumerable<uint[]> rawLog;
                // Models with the monitoring log return raw uint[] records that ErrorLog wraps;
                // zero records gives null.
                if (!_operationMgr.GetErrorLog(out rawLog))
                    throw new LaserMarkerException(NotRespondingWarningCode, NotRespondingWarningType);

                if (null == rawLog || 0 >= rawLog.Count())
                    return null;

                return new ErrorLog(rawLog);
            }
        }

        /// <summary>
        /// コントローラから取得した、"エラーログ" を、解釈した結果を返す。
        /// </summary>
        /// <returns></returns>
        public IEnumerable<RefinedErrorLogRecord> GetRefinedErrorLog()
        {
            LogWriter.Write(TraceEventType.Information);

            // eLog may be null when the raw branch reads no records, and is passed on as it is.
            var eLog = GetErrorLog();
            return new RefinedErrorLogBuilder().Build(eLog);
        }

        /// <summary>
        /// コントローラから取得した、"レーザエラーログ" の "Laser error log" を返す。
        /// </summary>
        /// <returns></returns>
        public LaserErrorLog GetLaserErrorLog()
        {
            // Gated on ErrorLogSerialNumber rather than a key of its own; GetSystemInfo uses the
            // same key to decide whether to read oscillator info.
            if (FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.ErrorLogSerialNumber))
                return null;

            IEnumerable<uint[]> rawLog;
            if (!_operationMgr.GetLaserErrorLog(out rawLog))
                throw new LaserMarkerException(NotRespondingWarningCode, NotRespondingWarningType);

            if (null == rawLog || 0 >= rawLog.Count())
                return null;

            return new LaserErrorLog(rawLog);
        }

        /// <summary>
        /// コントローラから取得した、"レーザエラーログ" の "Laser error log" を、解釈した結果を返す。
        /// </summary>
        /// <returns></returns>
        public IEnumerable<RefinedLaserErrorLogRecord> GetRefinedLaserErrorLog()
        {
            LogWriter.Write(TraceEventType.Information);

            var eLog = GetLaserErrorLog();
            return new RefinedLaserErrorLogBuilder().Build(eLog);
        }


        /// <summary>
        /// コントローラから取得した "レーザパワー実測ログ" のレコード数を取得する。
        /// </summary>
        /// <returns></returns>
        public int GetRefinedLaserPowerMeasureLogCount()
        {
            LogWriter.Write(TraceEventType.Information);

            // Returns 0 without a request when laser power check logs are unsupported; a failed
            // read throws.
            return GetLaserPowerCheckLogCount(LaserPowerCheckLogType.MeasureLog);
        }

        /// <summary>
        /// コントローラから取得した "レーザパワー実測ログ" を返す。
        /// </summary>
        /// <returns></returns>
        public (LaserPowerCheckLog log, int watt) GetLaserPowerMeasureLog()
        {
            // Reads the whole measure log in two requests: first the record count n, then records
            // 0 to n-1. With n = 0 the fetch returns null before any request, and the method gives
            // the default tuple (null, 0).
            var type = LaserPowerCheckLogType.MeasureLog;

            var n = GetLaserPowerCheckLogCount(type);

            var l = GetLaserPowerCheckLog(type, 0, n);
            if (null == l)
                return default((LaserPowerCheckLog, int));

            // The watt value is the configured pmonx power from the system reserve settings; any
            // null link in the chain gives 0. It is returned alongside the log so the refined
            // builder can be constructed with it.
            var sysReservSetting = _envSettingMgr?.UserEnvironment?.SystemReserveSetting;
            var p = sysReservSetting?.pmonx_config_power_watt ?? 0;

            return (l, p);
        }

        /// <summary>
        /// コントローラから取得し、解釈した、"レーザパワー実測ログ" を返す。
        /// </summary>
        /// <returns></returns>
        public IEnumerable<RefinedLaserPowerMeasureLogRecord> GetRefinedLaserPowerMeasureLog()
        {
            LogWriter.Write(TraceEventType.Information);

            // A default tuple from an empty or unsupported log reaches the builder as a null log
            // and 0 watt.
            var (l, p) = GetLaserPowerMeasureLog();
            return new RefinedLaserPowerMeasureLogBuilder(p).Build(l);
        }

        /// <summary>
        /// コントローラから取得し、解釈した、指定された範囲の "レーザパワー実測ログ" 結果を返す。
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="reqCount"></param>
        /// <returns></returns>
        public IEnumerable<RefinedLaserPowerMeasureLogRecord> GetRefinedLaserPowerMeasureLog(int startIndex, int reqCount)
        {
            LogWriter.Write(TraceEventType.Information);

            var type = LaserPowerCheckLogType.MeasureLog;

            // startIndex is passed through unchecked; reqCount below 1 or an unsupported model
            // makes GetLaserPowerCheckLog return null, and this overload then returns null without
            // building records.
            var l = GetLaserPowerCheckLog(type, startIndex, reqCount);
            if (null == l)
                return null;

            // Same watt lookup as GetLaserPowerMeasureLog, repeated because this path does not go
            // through it.
            var sysReservSetting = _envSettingMgr?.UserEnvironment?.SystemReserveSetting;
            var p = sysReservSetting?.pmonx_config_power_watt ?? 0;

            return new RefinedLaserPowerMeasureLogBuilder(p).Build(l);
        }


        /// <summary>
        /// コントローラから取得した "レーザパワー補正ログ" のレコード数を取得する。
        /// </summary>
        /// <returns></returns>
        public int GetRefinedLaserPowerCorrectionLogCount()
        {
            LogWriter.Write(TraceEventType.Information);

            return GetLaserPowerCheckLogCount(LaserPowerCheckLogType.CorrectionLog);
        }

        /// <summary>
        /// コントローラから取得した "レーザパワー補正ログ" を返す。
        /// </summary>
        /// <returns></returns>
        public LaserPowerCheckLog GetLaserPowerCorrectionLog()
        {
            var type = LaserPowerCheckLogType.CorrectionLog;

            // Count then full fetch, as for the measure log; a count of 0 makes
            // GetLaserPowerCheckLog return null.
            var n = GetLaserPowerCheckLogCount(type);

            return GetLaserPowerCheckLog(LaserPowerCheckLogType.CorrectionLog, 0, n);
        }

        /// <summary>
        /// コントローラから取得し、解釈した、"レーザパワー補正ログ" を返す。
        /// </summary>
        /// <returns></returns>
        public IEnumerable<RefinedLaserPowerCorrectionLogRecord> GetRefinedLaserPowerCorrectionLog()
        {
            LogWriter.Write(TraceEventType.Information);

            var l = GetLaserPowerCorrectionLog();
            return new RefinedLaserPowerCorrectionLogBuilder().Build(l);
        }

        /// <summary>
        /// コントローラから取得し、解釈した、指定された範囲の "レーザパワー補正ログ" 結果を返す。
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="reqCount"></param>
        /// <returns></returns>
        public IEnumerable<RefinedLaserPowerCorrectionLogRecord> GetRefinedLaserPowerCorrectionLog(int startIndex, int reqCount)
        {
            LogWriter.Write(TraceEventType.Information);

            // Unlike the measure range overload, a null log here is passed to the builder rather
            // than returned as null.
            var l = GetLaserPowerCheckLog(LaserPowerCheckLogType.CorrectionLog, startIndex, reqCount);
            return new RefinedLaserPowerCorrectionLogBuilder().Build(l);
        }

        /// <summary>
        /// Shared count helper for both log types; unsupported models report 0 records, which the
        /// full-log getters turn into a null log.
        /// </summary>
        private int GetLaserPowerCheckLogCount(LaserPowerCheckLogType type)
        {
            if (FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.HasLaserPowerCheckLog))
                return 0;

            int n;
            if (!_operationMgr.GetLaserPowerCheckLogCount(type, out n))
                throw new LaserMarkerException(NotRespondingWarningCode, NotRespondingWarningType);

            return n;
        }

        private LaserPowerCheckLog GetLaserPowerCheckLog(LaserPowerCheckLogType type, int startIndex, int reqCount)
        {
            // Checked before the feature gate, so a request for zero or negative records never
            // reaches the controller; e.g. reqCount 0 returns null even on a supported model.
            if (1 > reqCount)
                return null;

            if (FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.HasLaserPowerCheckLog))
                return null;

            IDictionary<int, byte[]> rawLog;
            // Raw records come back as byte arrays keyed by int, unlike the uint[] records of the
            // other logs.
            if (!_operationMgr.GetLaserPowerCheckLog(type, startIndex, reqCount, out rawLog))
                throw new LaserMarkerException(NotRespondingWarningCode, NotRespondingWarningType);

            if (null == rawLog || 0 >= rawLog.Count())
                return null;

            return new LaserPowerCheckLog(rawLog);
        }

        /// <summary>
        /// 監視ログを、解釈したデータを返す。
        /// </summary>
        /// <returns></returns>
        public MonitoringLog GetMonitoringLog()
        {
            // Gated on the same key that sends GetErrorLog to its legacy branch, so a model gets
            // either this log or the legacy error log path.
            if (FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_MONITORING_LOG))
                return null;   // レベル４以下は監視ログが無い。

            IEnumerable<(int Key, uint[] Value)> sectors;
            if (!_operationMgr.GetMonitoringLog(out sectors))
                throw new LaserMarkerException(NotRespondingWarningCode, NotRespondingWarningType);

            // Count() walks the sectors here, and MonitoringLog.GetCount walks them again later.
            if (null == sectors || 0 >= sectors.Count())
                return null;

            return new MonitoringLog(sectors);
        }

        /// <summary>
        /// メンテナンスログを、解釈したデータを返す。
        /// </summary>
        /// <returns></returns>
        public MaintenanceLog GetMaintenanceLog()
        {

            // No feature gate here: the maintenance counters are requested on every model, and
            // mode and count travel with the values into MaintenanceLog.
            uint mode, count;
            uint[] values;
            if (!_operationMgr.GetMtrxInfo(out mode, out count, out values))
                throw new LaserMarkerException(NotRespondingWarningCode, NotRespondingWarningType);
            // An empty values array yields null before the notice settings are read, so no second
            // request is made.
            if (null == values || 0 >= values.Length)
                return null;

            var log = new MaintenanceLog(mode, count, values);
            // Notice settings are attached only when FLK_MAINTENANCE_NOTIFICATION is supported; a failed
            // read of them throws even though the counters have already arrived.
            if (FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_MAINTENANCE_NOTIFICATION))
            {
                PickedSystemConfig cfg;
                if (!_envSettingMgr.GetMaintenanceNotificationInfo1(out cfg))
                    throw new LaserMarkerException(NotRespondingWarningCode, NotRespondingWarningType);
                log.NoticeInfo = cfg;
            }

            return log;
        }

        /// <summary>
        /// 解釈したメンテナンスログを返す。
        /// </summary>
        /// <returns></returns>
        public IEnumerable<RefinedMaintenanceLogRecord> GetRefinedMaintenanceLog()
        {
            LogWriter.Write(TraceEventType.Information);

            var l = GetMaintenanceLog();
            // Unlike most Refined methods, a null log returns null here instead of reaching the
            // builder.
            if (null == l)
                return null;

            var ret = new RefinedMaintenanceLogBuilder(FunctionLimitChecker.Current).Build(l);
            return ret;
        }


        /// <summary>
        /// "定期メンテナンス設定項目" の解釈したデータを返す。
        /// </summary>
        /// <returns></returns>
        public PickedSystemConfig GetPeriodicMaintenance()
        {
            // Reads the second notice block (Info2), separate from the Info1 block attached to
            // MaintenanceLog; unsupported models get null without a request.
            if (FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_MAINTENANCE_NOTIFICATION))
            {
                PickedSystemConfig cfg;
                if (!_envSettingMgr.GetMaintenanceNotificationInfo2(out cfg))
                    throw new LaserMarkerException(NotRespondingWarningCode, NotRespondingWarningType);
                return cfg;
            }
            return null;
        }

        /// <summary>
        /// 解釈した "定期メンテナンス設定項目" を返す。
        /// </summary>
        /// <returns></returns>
        public IEnumerable<RefinedPeriodicMaintenanceRecord> GetRefinedPeriodicMaintenance()
        {
            LogWriter.Write(TraceEventType.Information);

            // cfg is null on unsupported models and goes to the builder unchanged.
            var cfg = GetPeriodicMaintenance();

            var ret = new RefinedPeriodicMaintenanceBuilder(FunctionLimitChecker.Current).Build(cfg);
            return ret;
        }

        /// <summary>
        /// 各種通知（予告）ログを、返す。
        /// </summary>
        /// <returns></returns>
        public NoticeLog GetNoticeLog()
        {
            // Models without FLK_MAINTENANCE_NOTIFICATION support get null without a controller request.
            if (FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_MAINTENANCE_NOTIFICATION))
            {
                return null;   // レベル４以下は不整合が残る。
            }

            // Each element is a uint[] sector that NoticeLog wraps; zero sectors gives null.
            IEnumerable<uint[]> sectNos;
            if (!_operationMgr.GetNoticeLog(out sectNos))
                throw new LaserMarkerException(NotRespondingWarningCode, NotRespondingWarningType);

            if (null == sectNos || 0 >= sectNos.Count())
                return null;

            return new NoticeLog(sectNos);
        }

        /// <summary>
        /// シャッターログを、返す。
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public ShutterLog GetShutterLog(ShutterLogType type)
        {
            // Gated on FLK_SHUTTER_LOG; type is handed to the controller read unchanged.
            if (FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_SHUTTER_LOG))
            {
                return null;   // レベル４以下はシャッターログの取得が未実装。
            }

            // Same contract as the other reads: false throws, and an empty answer returns null.
            var ret = _operationMgr.GetShutterLog(type, out var sectNos);
            if (false == ret)
            {
                throw new LaserMarkerException(NotRespondingWarningCode, NotRespondingWarningType);
            }


            if (null == sectNos || 0 >= sectNos.Count())
                return null;

            return new ShutterLog(sectNos);
        }

        /// <summary>
        /// システム情報を取得する。
        /// </summary>
        /// <returns></returns>
        public AggregatedSystemInfo GetSystemInfo()
        {
            //
            // システム情報は次の領域から取得でき、様々な用途で使用できる。
            // 保守点検記録出力時、ＩＤ対応時、レーザ情報記録時。
            // （保守点検記録、ＩＤ対応、レーザ情報がＦＬＡＳＨ19.0以後、追加された機能）
            //

            var systemInfo = _envSettingMgr?.UserEnvironment?.SystemInfoSetting;
            // System and version info come from the user environment settings, with no controller
            // request here; a null manager or environment leaves them null.
            var versionInfo = _envSettingMgr?.UserEnvironment?.VersionInfoSetting;
            // Stays null unless the model supports ErrorLogSerialNumber.
            OscillatorInfo laserInfo = null;

            if (FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.ErrorLogSerialNumber))
            {
                //
                // （保守点検記録機能が対応されているコントローラから、レーザ情報の記録が必要なため、無条件では取得不可）
                //

                byte[] blob = null;
                // A false read, or a null _envSettingMgr that the ?? turns into false, throws
                // instead of leaving the laser info empty.
                if (_envSettingMgr?.GetOscillatorInfoBlob(out blob) ?? false)
                {
                    // An empty OscillatorInfo is created first, and the interpreter fills it from
                    // the blob.
                    laserInfo = new OscillatorInfo(null);
                    var inrp = new OscillatorInfoInterpreter();
                    inrp.TakeLaserInfo(blob, laserInfo);
                }
                else
                {
                    throw new LaserMarkerException(NotRespondingWarningCode, NotRespondingWarningType);
                }
            }

            var ret = new AggregatedSystemInfo()
            {
                SystemInfo = systemInfo,
                VersionInfo = versionInfo,
                LaserInfo = laserInfo,
            };

            // null is returned when HasData reports that the aggregate holds nothing, instead of
            // an empty object.
            return (!ret.HasData()) ? null : ret;
        }


        /// <summary>
        /// "ソフトウェアの組み合わせ" ログを返す。
        /// </summary>
        /// <remarks>
        /// 電源投入時 → 情報領域読み出し全設定 API でコントローラから取得したバウンダリ情報に登録される。
        /// </remarks>
        /// <returns></returns>
        public UnitCombinationLog GetUnitCombinationLog()
        {
            // ソフトウェア の組み合わせ は、本体ソフトの古い機種では未対応。
            if (FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_UNITCOMBINATION_LOG))
            {
                return null;   // レベル４以下は不整合が残る。
            }

            IEnumerable<uint[]> sectNos;
            // Same request, throw and empty checks as GetNoticeLog, wrapped in UnitCombinationLog.
            if (!_operationMgr.GetUnitCombinationLog(out sectNos))
                throw new LaserMarkerException(NotRespondingWarningCode, NotRespondingWarningType);

            if (null == sectNos || 0 >= sectNos.Count())
                return null;

            return new UnitCombinationLog(sectNos);
        }

    }
}
