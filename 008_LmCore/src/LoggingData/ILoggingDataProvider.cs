using System;
using VeltaLor;
using LmCore.Utility;

namespace LmCore.LoggingData
{
    /// <summary>
    /// ログデータプロバイダのインターフェースを定義します。
    /// </summary>
    internal interface ILoggingDataProvider
    {
        /// <summary>
        /// ログ記録開始日を取得します。
        /// </summary>
        /// <returns>ログ記録開始日。判定できなかった場合は null を返します。</returns>
        DateTime? DetermineLoggingStartedDate();

        /// <summary>
        /// 通信ログを取得します。
        /// </summary>
        /// <returns>通信ログデータ。</returns>
        CommunicationLog GetCommunicationLog();

        /// <summary>
        /// エラーログを取得します。
        /// </summary>
        /// <returns>エラーログデータ。</returns>
        ErrorLog GetErrorLog();

        /// <summary>
        /// レーザーエラーログを取得します。
        /// </summary>
        /// <returns>レーザーエラーログデータ。</returns>
        LaserErrorLog GetLaserErrorLog();

        /// <summary>
        /// レーザー出力測定ログを取得します。
        /// </summary>
        /// <returns>レーザー出力測定ログデータ、および、コア番号。</returns>
        (LaserPowerCheckLog log, int watt) GetLaserPowerMeasureLog();

        /// <summary>
        /// レーザー出力補正ログを取得します。
        /// </summary>
        /// <returns>レーザー出力補正ログデータ。</returns>
        LaserPowerCheckLog GetLaserPowerCorrectionLog();

        /// <summary>
        /// 測定ログを取得します。
        /// </summary>
        /// <returns>測定ログデータ。</returns>
        MonitoringLog GetMonitoringLog();

        /// <summary>
        /// メンテナンスログを取得します。
        /// </summary>
        /// <returns>メンテナンスログデータ。</returns>
        MaintenanceLog GetMaintenanceLog();

        /// <summary>定周期メンテナンス情報を取得する</summary>
        /// <returns>定周期メンテナンス情報</returns>
        PickedSystemConfig GetPeriodicMaintenance();

        /// <summary>
        /// 通知ログを取得します。
        /// </summary>
        /// <returns>通知ログデータ。</returns>
        NoticeLog GetNoticeLog();

        /// <summary>
        /// シャッターログを取得します。
        /// </summary>
        /// <param name="type">シャッターログの種別。</param>
        /// <returns>指定したシャッターログデータ。</returns>
        ShutterLog GetShutterLog(ShutterLogType type);

        /// <summary>
        /// システム情報を取得します。
        /// </summary>
        /// <returns>システム情報。</returns>
        AggregatedSystemInfo GetSystemInfo();

        /// <summary>
        /// ユニット組合せログを取得します。
        /// </summary>
        /// <returns>ユニット組合せログデータ。</returns>
        UnitCombinationLog GetUnitCombinationLog();
    }
}
