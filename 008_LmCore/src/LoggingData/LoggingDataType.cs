/*
 * Names each kind of log data, with separate and summarized variants for both shutter logs.
 */
namespace LmCore.LoggingData
{
    /// <summary>ログのデータ種別を表します。</summary>
    public enum LoggingDataType
    {
        CommunicationLog, ErrorLog, LaserErrorLog, LaserPowerMeasureLog, LaserPowerCorrectionLog, MonitoringLog,
        MaintenanceLog, NoticeLog, ShutterLog1, SummarizedShutterLog1, ShutterLog2, SummarizedShutterLog2,
        SystemInfo, UnitCombinationLog,
    }
}
