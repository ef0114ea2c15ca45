using System.Collections.Generic;
using LmCore.Session;
using LmCore.Utility;

namespace LmCore.LoggingData
{
    /// <summary>
    /// ログ情報データサービスインターフェースを定義します。
    /// </summary>
    internal interface ILoggingDataService
    {
        /// <summary>旧形式のログ取得サービスを取得します。</summary>
        /// <returns>ロギングデータプロバイダ。</returns>
        ILoggingDataProvider GetMoldLoggingDataProvider();

        /// <summary>再整理後のログサービスを取得します。</summary>
        /// <returns>再整理後のログプロバイダーインスタンス。</returns>
        IRefinedLoggingDataProvider GetRefinedLoggingDataProvider();
    }

    /// <summary>
    /// 再整理後のログプロバイダーインターフェースを表します。
    /// </summary>
    public interface IRefinedLoggingDataProvider
    {
        #region Methods
        /// <summary>
        /// 通信ログ(再整理後)の取得を行います。
        /// </summary>
        /// <returns>通信ログ(再整理後)</returns>
        IEnumerable<RefinedCommunicationLogRecord> GetRefinedCommunicationLog();

        /// <summary>
        /// エラーログ(再整理後)の取得を行います。
        /// </summary>
        /// <returns>エラーログ(再整理後)</returns>
        IEnumerable<RefinedErrorLogRecord> GetRefinedErrorLog();

        /// <summary>
        /// レーザーエラーログ(再整理後)の取得を行います。
        /// </summary>
        /// <returns>レーザーエラーログ(再整理後)</returns>
        IEnumerable<RefinedLaserErrorLogRecord> GetRefinedLaserErrorLog();

        /// <summary>
        /// レーザー出力測定指示ログ(再整理後)の件数取得を行います。
        /// </summary>
        /// <returns>レーザー出力測定指示ログ(再整理後)件数</returns>
        int GetRefinedLaserPowerMeasureLogCount();

        /// <summary>
        /// レーザー出力測定指示ログ(再整理後)の取得を行います。
        /// </summary>
        /// <returns>レーザー出力測定指示ログ(再整理後)</returns>
        IEnumerable<RefinedLaserPowerMeasureLogRecord> GetRefinedLaserPowerMeasureLog();

        /// <summary>
        /// レーザー出力測定指示ログ(再整理後)の指定開始位置、件数分を取得を行います。
        /// </summary>
        /// <param name="startIndex">開始位置(0始まり)</param>
        /// <param name="reqCount">取得件数</param>
        /// <returns>レーザー出力測定指示ログ(再整理後)</returns>
        IEnumerable<RefinedLaserPowerMeasureLogRecord> GetRefinedLaserPowerMeasureLog(int startIndex, int reqCount);

        /// <summary>
        /// レーザー出力補正ログ(再整理後)の件数取得を行います。
        /// </summary>
        /// <returns>レーザー出力補正ログ(再整理後)件数</returns>
        int GetRefinedLaserPowerCorrectionLogCount();

        /// <summary>
        /// レーザー出力補正ログ(再整理後)の取得を行います。
        /// </summary>
        /// <returns>レーザー出力補正ログ(再整理後)</returns>
        IEnumerable<RefinedLaserPowerCorrectionLogRecord> GetRefinedLaserPowerCorrectionLog();

        /// <summary>
        /// レーザー出力補正ログ(再整理後)の指定開始位置、件数分を取得を行います。
        /// </summary>
        /// <param name="startIndex">開始位置(0始まり)</param>
        /// <param name="reqCount">取得件数</param>
        /// <returns>レーザー出力補正ログ(再整理後)</returns>
        IEnumerable<RefinedLaserPowerCorrectionLogRecord> GetRefinedLaserPowerCorrectionLog(int startIndex, int reqCount);

        /// <summary>
        /// メンテナンスログ(再整理後)の取得を行います。
        /// </summary>
        /// <returns>メンテナンスログ(再整理後)</returns>
        IEnumerable<RefinedMaintenanceLogRecord> GetRefinedMaintenanceLog();

        /// <summary>定周期メンテナンス情報情報をログデータプロバイダから取得します。</summary>
        /// <returns>定周期メンテナンス情報情報</returns>
        IEnumerable<RefinedPeriodicMaintenanceRecord> GetRefinedPeriodicMaintenance();

        #endregion Methods
    }
}
