namespace LmCore.LoggingData
{
    /// <summary>レーザーパワーチェックログの種別を表します。</summary>
    internal enum LaserPowerCheckLogType
    {
        /// <summary>測定ログ</summary>
        MeasureLog,
        /// <summary>補正ログ</summary>
        CorrectionLog,
    }
}
