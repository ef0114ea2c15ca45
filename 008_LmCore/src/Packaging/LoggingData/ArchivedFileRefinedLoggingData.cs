/*
 * Holds the refined log records for a log taken from an archive file and hands them out through
 * the refined logging interface. The internal Make overloads fill the fields: each overload runs
 * one refined builder on a raw log and replaces the matching field. The getters then return those
 * stored sequences. A getter called before its Make overload returns null, and the two count
 * getters return 0. The measurement and correction logs can also be read in pages through the
 * startIndex/reqCount overloads.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.LoggingData;
using LmCore.Utility;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// 精製済みログ情報の操作実装(アーカイブファイル用)
    /// </summary>
    internal class ArchivedFileRefinedLoggingData : IRefinedLoggingDataProvider
    {
        #region メンバ変数

        /// <summary>
        /// 処理エラー情報
        /// </summary>
        private IEnumerable<RefinedErrorLogRecord> _errLogRecords;

        /// <summary>
        /// レーザエラー情報
        /// </summary>
        private IEnumerable<RefinedLaserErrorLogRecord> _lerLogRecords;

        /// <summary>
        /// メンテナンス情報
        /// </summary>
        private IEnumerable<RefinedMaintenanceLogRecord> _mtrxLogRecords;

        /// <summary>
        /// 定期メンテナンス情報
        /// </summary>
        private IEnumerable<RefinedPeriodicMaintenanceRecord> _periodicMaintRecords;

        /// <summary>
        /// 端末通信情報
        /// </summary>
        private IEnumerable<RefinedCommunicationLogRecord> _cmdLogRecords;

        /// <summary>
        /// レーザ出力測定情報
        /// </summary>
        private IEnumerable<RefinedLaserPowerMeasureLogRecord> _powMeasLogRecords;

        /// <summary>
        /// レーザ出力補正情報
        /// </summary>
        private IEnumerable<RefinedLaserPowerCorrectionLogRecord> _powCorrLogRecords;
        #endregion

        #region メソッド(IRefinedLoggingDataProvider実装)

        /// <summary>
        /// 精製済み端末通讯记录获取
        /// </summary>
        /// <returns>精製済み端末通讯记录</returns>
        /// <seealso cref="IRefinedLoggingDataProvider.GetRefinedCommunicationLog"/>
        public IEnumerable<RefinedCommunicationLogRecord> GetRefinedCommunicationLog()
        {
            LogWriter.Write();
            // Returns the sequence stored by Make(CommunicationLog) as it is, or null if that
            // overload has not run.
            return _cmdLogRecords;
        }

        /// <summary>
        /// 精製済み处理错误记录获取
        /// </summary>
        /// <returns>精製済み处理错误记录</returns>
        /// <seealso cref="IRefinedLoggingDataProvider.GetRefinedErrorLog"/>
        public IEnumerable<RefinedErrorLogRecord> GetRefinedErrorLog()
        {
            LogWriter.Write();
            return _errLogRecords;
        }

        /// <summary>
        /// 精製済みレーザエラー记录获取
        /// </summary>
        /// <returns>精製済みレーザエラー记录</returns>
        /// <seealso cref="IRefinedLoggingDataProvider.GetRefinedLaserErrorLog"/>
        public IEnumerable<RefinedLaserErrorLogRecord> GetRefinedLaserErrorLog()
        {
            LogWriter.Write();
            return _lerLogRecords;
        }

        /// <summary>
        /// 精製済みレーザ出力測定記録取得件数取得
        /// </summary>
        /// <returns>精製済みレーザ出力測定記録取得件数</returns>
        /// <seealso cref="IRefinedLoggingDataProvider.GetRefinedLaserPowerMeasureLogCount"/>
        public int GetRefinedLaserPowerMeasureLogCount()
        {
            LogWriter.Write();
            // Count() walks the stored sequence on each call. When Make(LaserPowerCheckLog, int)
            // has not run, the null field makes the result 0 rather than an exception.
            return _powMeasLogRecords?.Count() ?? 0;
        }

        /// <summary>
        /// 精製済みレーザ出力測定記録获取
        /// </summary>
        /// <returns>精製済みレーザ出力測定記録</returns>
        /// <seealso cref="IRefinedLoggingDataProvider.GetRefinedLaserPowerMeasureLog()"/>
        public IEnumerable<RefinedLaserPowerMeasureLogRecord> GetRefinedLaserPowerMeasureLog()
        {
            LogWriter.Write();
            return _powMeasLogRecords;
        }

        /// <summary>
        /// 精製済みレーザ出力測定記録获取
        /// </summary>
        /// <param name="startIndex">任意位置開始要求</param>
        /// <param name="reqCount">要求要素数</param>
        /// <returns>精製済みレーザ出力測定記録</returns>
        /// <seealso cref="IRefinedLoggingDataProvider.GetRefinedLaserPowerMeasureLog(int, int)" />
        public IEnumerable<RefinedLaserPowerMeasureLogRecord> GetRefinedLaserPowerMeasureLog(
            int startIndex,
            int reqCount
        )
        {
            LogWriter.Write();
            // LINQ paging: with 12 stored records, startIndex 10 and reqCount 5 yields records 10
            // and 11. A negative startIndex skips nothing, and a reqCount of 0 or less yields an
            // empty sequence. A null field yields null, not an empty sequence.
            return _powMeasLogRecords?.Skip(startIndex)?.Take(reqCount);
        }

        /// <summary>
        /// 精製済みレーザ出力補正記録取得件数取得
        /// </summary>
        /// <returns>精製済みレーザ出力補正記録取得件数</returns>
        /// <seealso cref="IRefinedLoggingDataProvider.GetRefinedLaserPowerCorrectionLogCount"/>
        public int GetRefinedLaserPowerCorrectionLogCount()
        {
            LogWriter.Write();
            // Same counting rule as the measurement count: 0 when the correction field has not
            // been built.
            return _powCorrLogRecords?.Count() ?? 0;
        }

        /// <summary>
        /// 精製済みレーザ出力補正記録获取
        /// </summary>
        /// <returns>精製済みレーザ出力補正記録</returns>
        /// <seealso cref="IRefinedLoggingDataProvider.GetRefinedLaserPowerCorrectionLog()"/>
        public IEnumerable<RefinedLaserPowerCorrectionLogRecord> GetRefinedLaserPowerCorrectionLog()
        {
            LogWriter.Write();
            return _powCorrLogRecords;
        }

        /// <summary>
        /// 精製済みレーザ出力補正記録获取
        /// </summary>
        /// <param name="startIndex">任意位置開始要求</param>
        /// <param name="reqCount">要求要素数</param>
        /// <returns>精製済みレーザ出力補正記録</returns>
        /// <seealso cref="IRefinedLoggingDataProvider.GetRefinedLaserPowerCorrectionLog(int, int)" />
        public IEnumerable<RefinedLaserPowerCorrectionLogRecord> GetRefinedLaserPowerCorrectionLog(
            int startIndex,
            int reqCount
        )
        {
            LogWriter.Write();
            // Pages the correction records the same way as the measurement overload. For example,
            // startIndex 0 and reqCount 3 returns at most the first three records.
            return _powCorrLogRecords?.Skip(startIndex)?.Take(reqCount);
        }

        /// <summary>
        /// 精製済みメンテナンス记录获取
        /// </summary>
        /// <returns>精製済みメンテナンス记录</returns>
        /// <seealso cref="IRefinedLoggingDataProvider.GetRefinedMaintenanceLog"/>
        public IEnumerable<RefinedMaintenanceLogRecord> GetRefinedMaintenanceLog()
        {
            LogWriter.Write();
            return _mtrxLogRecords;
        }

        /// <summary>
        /// 精製済み定期メンテナンス记录获取
        /// </summary>
        /// <returns>精製済み定期メンテナンス记录</returns>
        /// <seealso cref="IRefinedLoggingDataProvider.GetRefinedPeriodicMaintenance"/>
        public IEnumerable<RefinedPeriodicMaintenanceRecord> GetRefinedPeriodicMaintenance()
        {
            LogWriter.Write();
            return _periodicMaintRecords;
        }
        #endregion

        #region メソッド(アーカイブ情報構築)

        /// <summary>
        /// 処理エラー情報からログ情報を構築
        /// </summary>
        /// <param name="log">処理エラー情報</param>
        internal void Make(ErrorLog log)
        {
            var builder = new RefinedErrorLogBuilder();
            // A new builder is made on each call and the result replaces any earlier error
            // records. Calling Make again rebuilds the field rather than appending to it.
            _errLogRecords = builder.Build(log);
        }

        /// <summary>
        /// レーザエラー情報からログ情報を構築
        /// </summary>
        /// <param name="log">レーザエラー情報</param>
        internal void Make(LaserErrorLog log)
        {
            var builder = new RefinedLaserErrorLogBuilder();
            _lerLogRecords = builder.Build(log);
        }

        /// <summary>
        /// メンテナンス情報からログ情報を構築
        /// </summary>
        /// <param name="agtLog">メンテナンス情報(全カテゴリ)</param>
        /// <param name="funcLimChecker">機能制限チェッカー</param>
        internal void Make(AggregatedMaintenanceLog agtLog, IFunctionLimitChecker funcLimChecker)
        {
            var builder1 = new RefinedMaintenanceLogBuilder(funcLimChecker);
            // agtLog is dereferenced here, so it must not be null. MaintLog feeds the maintenance
            // records and NoticeInfo feeds the periodic records, and both builders get the same
            // function limit checker.
            _mtrxLogRecords = builder1.Build(agtLog.MaintLog);
            var builder2 = new RefinedPeriodicMaintenanceBuilder(funcLimChecker);
            // Both maintenance fields are replaced by this one call. A caller cannot refresh one
            // of them without the other.
            _periodicMaintRecords = builder2.Build(agtLog.NoticeInfo);
        }

        /// <summary>
        /// 端末通信情報からログ情報を構築
        /// </summary>
        /// <param name="log">端末通信情報</param>
        internal void Make(CommunicationLog log)
        {
            var builder = new RefinedCommunicationLogBuilder();
            _cmdLogRecords = builder.Build(log);
        }

        /// <summary>
        /// レーザ出力測定情報からログ情報を構築
        /// </summary>
        /// <param name="log">レーザ出力測定情報</param>
        /// <param name="watt">使用器の規格出力[W]</param>
        internal void Make(LaserPowerCheckLog log, int watt)
        {
            var builder = new RefinedLaserPowerMeasureLogBuilder(watt);
            // The rated output in watts goes to the measurement builder's constructor. This
            // overload is told apart from the correction overload only by that extra int.
            _powMeasLogRecords = builder.Build(log);
        }

        /// <summary>
        /// レーザ出力補正情報からログ情報を構築
        /// </summary>
        /// <param name="log">レーザ出力補正情報</param>
        internal void Make(LaserPowerCheckLog log)
        {
            var builder = new RefinedLaserPowerCorrectionLogBuilder();
            // Takes the same LaserPowerCheckLog type as the measurement overload but fills the
            // correction field. The caller's choice of overload decides which field the log lands
            // in.
            _powCorrLogRecords = builder.Build(log);
        }
        #endregion
    }
}
