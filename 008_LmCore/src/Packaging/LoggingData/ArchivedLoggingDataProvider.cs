/*
 * Reads each kind of log out of an unpacked archive, locating each content file through the
 * package file list and parsing it with the matching reader. Every log getter first asks the
 * backup info whether the backup was created from the control host, and returns null (or (null,
 * 0)) when it was not or when no backup info exists. The AllowNotice flag controls whether
 * maintenance notice settings and the periodic maintenance settings are copied from the system
 * reserve setting. The AllowLaserInfo flag controls whether GetSystemInfo adds oscillator
 * information. GetSystemInfo is the one getter that skips the control-host check, and it builds
 * backup info from the package when none was supplied.
 */
using System;
using VeltaLor;
using LmCore.LoggingData;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// ログ情報の作成クラス(アーカイブファイル用)
    /// </summary>
    internal class ArchivedLoggingDataProvider : ILoggingDataProvider
    {
        /// <summary>
        /// 作成・読出しを行うパス一覧の参照
        /// </summary>
        private readonly PackageFileList _refPathList;

        /// <summary>
        /// システム予約設定の参照
        /// </summary>
        private readonly SystemReserveSetting _refSysReserve;

        /// <summary>
        /// バックアップ情報
        /// </summary>
        private readonly BackupInfo _backupInfo;

        /// <summary>
        /// インスタンス生成
        /// </summary>
        /// <param name="pathList">作成・読出しを行うパス一覧の参照</param>
        /// <param name="sysReserve">システム予約設定の参照</param>
        /// <param name="backupInfo">バックアップ情報</param>
        internal ArchivedLoggingDataProvider(
            PackageFileList pathList,
            SystemReserveSetting sysReserve,
            BackupInfo backupInfo
        )
        {
            _refPathList = pathList;
            _refSysReserve = sysReserve;
            // The three references are stored as given. backupInfo and sysReserve may be null, and
            // each getter checks them before use.
            _backupInfo = backupInfo;
        }

        /// <summary>
        /// 通知情報取得可否
        /// </summary>
        internal bool AllowNotice { get; set; }

        /// <summary>
        /// 機器情報取得可否
        /// </summary>
        internal bool AllowLaserInfo { get; set; }

        /// <summary>
        /// ロギング状態が開始された日時取得
        /// </summary>
        /// <returns>ロギング状態が開始された日時</returns>
        /// <seealso cref="ILoggingDataProvider.DetermineLoggingStartedDate"/>
        public DateTime? DetermineLoggingStartedDate()
        {
            // Archived logs are reported only for backups created from the control host. A null
            // backup info counts as not created from it, so every getter below but GetSystemInfo
            // returns null in that case.
            if (!ResolveIsCreatedFromControlHost(_backupInfo)) {
                return null;
            }
            // The check above already returned for a null backup info, so the result here is the
            // backup's creation time.
            return _backupInfo?.GetCreationTime();
        }

        /// <summary>
        /// 端末通讯记录取得
        /// </summary>
        /// <returns>端末通讯记录</returns>
        /// <seealso cref="ILoggingDataProvider.GetCommunicationLog"/>
        public CommunicationLog GetCommunicationLog()
        {
            if (!ResolveIsCreatedFromControlHost(_backupInfo)) {
                return null;
            }
            // The path comes from the package file list for this content type. What the reader
            // does with a path that is missing or empty is up to that reader.
            string path = _refPathList.FindBackupContentFilePath(
                BackupContentFileType.TermLog
            );
            var reader = new CommunicationLogReader();
            // The communication log file is parsed as UTF-8 text.
            return reader.Read(path, EncodingBox.UTF8);
        }

        /// <summary>
        /// 处理错误记录取得
        /// </summary>
        /// <returns>处理错误记录</returns>
        /// <seealso cref="ILoggingDataProvider.GetErrorLog"/>
        public ErrorLog GetErrorLog()
        {
            if (!ResolveIsCreatedFromControlHost(_backupInfo)) {
                return null;
            }
            string path = _refPathList.FindBackupContentFilePath(
                BackupContentFileType.ErrLogBlob
            );
            var reader = new ErrorLogReader();
            // ErrorLogReader is a fixed-size blob reader. It returns null for an empty or
            // nonexistent path and for a file that holds no whole 80-byte record.
            return reader.Read(path);
        }

        /// <summary>
        /// レーザエラー記録取得
        /// </summary>
        /// <returns>レーザエラー記録</returns>
        /// <seealso cref="ILoggingDataProvider.GetLaserErrorLog"/>
        public LaserErrorLog GetLaserErrorLog()
        {
            if (!ResolveIsCreatedFromControlHost(_backupInfo)) {
                return null;
            }
            string path = _refPathList.FindBackupContentFilePath(
                BackupContentFileType.LerLogBlob
            );
            var reader = new LaserErrorLogReader();
            // Uses the same blob rules as the error log, but with 48-byte records.
            return reader.Read(path);
        }

        /// <summary>
        /// レーザ出力測定記録取得
        /// </summary>
        /// <returns>
        /// Item1:レーザ出力測定記録
        /// Item2:使用器の規格出力[W]
        /// </returns>
        /// <seealso cref="ILoggingDataProvider.GetLaserPowerMeasureLog"/>
        public (LaserPowerCheckLog log, int watt) GetLaserPowerMeasureLog()
        {
            if (!ResolveIsCreatedFromControlHost(_backupInfo)) {
                // The tuple form keeps its shape on the rejected path: null log and 0 watts.
                return (null, default);
            }
            string path = _refPathList.FindBackupContentFilePath(
                BackupContentFileType.PowMeasLog
            );
            LaserPowerCheckLogReaderFactory factory = LaserPowerCheckLogReaderFactory.GetInstance();
            // The factory is asked for the measurement variant. GetLaserPowerCorrectionLog asks
            // the same factory for the correction variant.
            LaserPowerCheckLogReader reader = factory.Create(LaserPowerCheckLogType.MeasureLog);
            LaserPowerCheckLog powMeasLog = reader.Read(path, EncodingBox.UTF8);
            // The rated output comes from the system reserve setting and falls back to 0 when no
            // reserve setting was supplied. It is returned even when the log read comes back null.
            int watt = _refSysReserve?.pmonx_config_power_watt ?? 0;
            return (powMeasLog, watt);
        }

        /// <summary>
        /// レーザ出力補正記録取得
        /// </summary>
        /// <returns>レーザ出力補正記録</returns>
        /// <seealso cref="ILoggingDataProvider.GetLaserPowerCorrectionLog"/>
        public LaserPowerCheckLog GetLaserPowerCorrectionLog()
        {
            if (!ResolveIsCreatedFromControlHost(_backupInfo)) {
                return null;
            }
            string path = _refPathList.FindBackupContentFilePath(
                BackupContentFileType.PowCorrLog
            );
            LaserPowerCheckLogReaderFactory factory = LaserPowerCheckLogReaderFactory.GetInstance();
            LaserPowerCheckLogReader reader = factory.Create(LaserPowerCheckLogType.CorrectionLog);
            return reader.Read(path, EncodingBox.UTF8);
        }

        /// <summary>
        /// 監視情報取得
        /// </summary>
        /// <returns>監視情報</returns>
        /// <seealso cref="ILoggingDataProvider.GetMonitoringLog"/>
        public MonitoringLog GetMonitoringLog()
        {
            if (!ResolveIsCreatedFromControlHost(_backupInfo)) {
                return null;
            }
            string path = _refPathList.FindBackupContentFilePath(
                BackupContentFileType.MonitoringLog
            );
            var reader = new MonitoringLogReader();
            return reader.Read(path, EncodingBox.UTF8);
        }

        /// <summary>
        /// メンテナンス情報取得
        /// </summary>
        /// <returns>メンテナンス情報</returns>
        /// <seealso cref="ILoggingDataProvider.GetMaintenanceLog"/>
        public MaintenanceLog GetMaintenanceLog()
        {
            if (!ResolveIsCreatedFromControlHost(_backupInfo)) {
                return null;
            }
            string path = _refPathList.FindBackupContentFilePath(
                BackupContentFileType.MtrxInfo
            );
            var reader = new MaintenanceLogReader();
            var log = reader.Read(path, EncodingBox.UTF8);
            // The log is returned unchanged, without NoticeInfo, when notices are not allowed,
            // when nothing was read, or when there is no reserve setting to copy from.
            if (!AllowNotice || log == null || _refSysReserve == null) {
                return log;
            }
            var noticeInfo = new PickedSystemConfig();
            // Each call copies the value at one configuration address from the reserve setting
            // into the picked set. The resulting set becomes the log's NoticeInfo, which the
            // refined maintenance builder later consumes.
            noticeInfo.SetValueFrom((ConfigAddr)5208, _refSysReserve);
            noticeInfo.SetValueFrom((ConfigAddr)5476, _refSysReserve);
            noticeInfo.SetValueFrom((ConfigAddr)5212, _refSysReserve);
            noticeInfo.SetValueFrom((ConfigAddr)5216, _refSysReserve);
            noticeInfo.SetValueFrom((ConfigAddr)5244, _refSysReserve);
            noticeInfo.SetValueFrom((ConfigAddr)5248, _refSysReserve);
            noticeInfo.SetValueFrom((ConfigAddr)5480, _refSysReserve);
            noticeInfo.SetValueFrom((ConfigAddr)5484, _refSysReserve);
            noticeInfo.SetValueFrom((ConfigAddr)5252, _refSysReserve);
            noticeInfo.SetValueFrom((ConfigAddr)5256, _refSysReserve);
            noticeInfo.SetValueFrom((ConfigAddr)5260, _refSysReserve);
            noticeInfo.SetValueFrom((ConfigAddr)5264, _refSysReserve);
            noticeInfo.SetValueFrom((ConfigAddr)5268, _refSysReserve);
            log.NoticeInfo = noticeInfo;
            return log;
        }

        /// <summary>
        /// 定期メンテナンス取得
        /// </summary>
        /// <returns>定期メンテナンス</returns>
        /// <seealso cref="ILoggingDataProvider.GetPeriodicMaintenance"/>
        public PickedSystemConfig GetPeriodicMaintenance()
        {
            if (!ResolveIsCreatedFromControlHost(_backupInfo)) {
                return null;
            }
            // Unlike GetMaintenanceLog, which still returns its log when notices are off, this
            // getter returns null outright when either the notice flag or the reserve setting is
            // missing.
            if (!AllowNotice) {
                return null;
            }
            if (_refSysReserve == null) {
                return null;
            }
            var nextPeriodicTime = new PickedSystemConfig();
            // Builds a picked config set from these addresses. Address 5268 is also copied into
            // the maintenance log's NoticeInfo.
            nextPeriodicTime.SetValueFrom((ConfigAddr)2912, _refSysReserve);
            nextPeriodicTime.SetValueFrom((ConfigAddr)5192, _refSysReserve);
            nextPeriodicTime.SetValueFrom((ConfigAddr)5196, _refSysReserve);
            nextPeriodicTime.SetValueFrom((ConfigAddr)5200, _refSysReserve);
            nextPeriodicTime.SetValueFrom((ConfigAddr)5204, _refSysReserve);
            nextPeriodicTime.SetValueFrom((ConfigAddr)5228, _refSysReserve);
            nextPeriodicTime.SetValueFrom((ConfigAddr)5232, _refSysReserve);
            nextPeriodicTime.SetValueFrom((ConfigAddr)5236, _refSysReserve);
            nextPeriodicTime.SetValueFrom((ConfigAddr)5240, _refSysReserve);
            nextPeriodicTime.SetValueFrom((ConfigAddr)5220, _refSysReserve);
            nextPeriodicTime.SetValueFrom((ConfigAddr)5224, _refSysReserve);
            nextPeriodicTime.SetValueFrom((ConfigAddr)5268, _refSysReserve);
            return nextPeriodicTime;
        }

        /// <summary>
        /// 通知記録取得
        /// </summary>
        /// <returns>通知記録</returns>
        /// <seealso cref="ILoggingDataProvider.GetNoticeLog"/>
        public NoticeLog GetNoticeLog()
        {
            if (!ResolveIsCreatedFromControlHost(_backupInfo)) {
                return null;
            }
            string path = _refPathList.FindBackupContentFilePath(
                BackupContentFileType.NoticeLog
            );
            var reader = new NoticeLogReader();
            return reader.Read(path, EncodingBox.UTF8);
        }

        /// <summary>
        /// シャッター記録取得
        /// </summary>
        /// <param name="type">シャッター記録の種別</param>
        /// <returns>シャッター記録</returns>
        /// <seealso cref="ILoggingDataProvider.GetShutterLog"/>
        public ShutterLog GetShutterLog(ShutterLogType type)
        {
            if (!ResolveIsCreatedFromControlHost(_backupInfo)) {
                return null;
            }
            string path = _refPathList.FindBackupContentFilePath(
                BackupContentFileType.ShutterLog
            );
            var reader = new ShutterLogReader();
            AggregatedShutterLog aggrLog = reader.Read(path, EncodingBox.UTF8);
            // The shutter file holds logs for several types. A null parse or a type with no entry
            // both give null.
            if (aggrLog == null || !aggrLog.Logs.TryGetValue(type, out ShutterLog log)) {
                return null;
            }
            return log;
        }

        /// <summary>
        /// システム情報取得
        /// </summary>
        /// <returns>システム情報</returns>
        /// <seealso cref="ILoggingDataProvider.GetSystemInfo"/>
        public AggregatedSystemInfo GetSystemInfo()
        {
            var pkgUtil = PackagingUtil.GetInstance();
            var pkgMgr = new PackageFileManager(_refPathList, new LmFileInfoList());
            // Without supplied backup info, one is built from the package itself. Only if that
            // also fails does the method return null.
            BackupInfo backupInfo = _backupInfo ?? pkgMgr.MakeBackupInfo();
            if (backupInfo == null) {
                return null;
            }
            string modelName = backupInfo.GetModelName();
            // Machine parameters are looked up by the model name recorded in the backup.
            MachineParameters mprm = MachineParameterProvider.GetInstance().GetOrFailByModelName(modelName);
            // Interpreting the system config and oscillator data happens inside this context,
            // which is disposed when the method returns.
            using (var context = new MachineParameterContext(mprm)) {
                SystemConfig sysConf = pkgMgr.MakeSystemConfig(backupInfo);
                var sysInfo = new SystemInfo(null);
                var verInfo = new VersionInfo(null);
                new SystemConfigInterpreter(sysConf).TakeSystemInfo(sysInfo, verInfo);
                // For backups not created from the control host, the system and version info are
                // passed through WashSystemInfo before use.
                if (!backupInfo.GetIsCreatedFromControlHost()) {
                    pkgUtil.WashSystemInfo(sysInfo, verInfo);
                }
                // The model type is filled from the backup's model name only when the interpreter
                // left it empty.
                pkgUtil.SetSystemInfoModelTypeIfEmpty(sysInfo, modelName);
                OscillatorInfo oscInfo = null;
                // Oscillator info stays null unless laser info is allowed and the package yields
                // an extra environment setting.
                if (AllowLaserInfo) {
                    EnvSetting envSetting = pkgMgr.MakeExtraEnvSetting();
                    if (envSetting != null) {
                        oscInfo = new OscillatorInfo(null);
                        new OscillatorInfoInterpreter().TakeLaserInfo(envSetting.OscInfo, oscInfo);
                    }
                }
                var aggrInfo = new AggregatedSystemInfo {
                    SystemInfo = sysInfo,
                    VersionInfo = verInfo,
                    LaserInfo = oscInfo
                };
                #pragma warning disable CS0618
                // An aggregate that reports no data is turned into null, so callers do not need to
                // test for an empty result.
                return aggrInfo.HasData() ? aggrInfo : null;
                #pragma warning restore CS0618
            }
        }

        /// <summary>
        /// 部品組み合わせ履歴取得
        /// </summary>
        /// <returns>部品組み合わせ履歴</returns>
        /// <seealso cref="ILoggingDataProvider.GetUnitCombinationLog"/>
        public UnitCombinationLog GetUnitCombinationLog()
        {
            if (!ResolveIsCreatedFromControlHost(_backupInfo)) {
                return null;
            }
            string path = _refPathList.FindBackupContentFilePath(
                BackupContentFileType.UnitCombinationLog
            );
            var reader = new UnitCombinationLogReader();
            return reader.Read(path, EncodingBox.UTF8);
        }

        #region Private Methods

        /// <summary>
        /// A null backup info counts as not created from the control host.
        /// </summary>
        private static bool ResolveIsCreatedFromControlHost(BackupInfo backupInfo)
        {
            return backupInfo?.GetIsCreatedFromControlHost() ?? false;
        }

        #endregion
    }
}
