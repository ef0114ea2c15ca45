namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// The primitive (element) codes of the sector and blob logging data files; see
    /// BackupFileSpec.PrimType_MonitoringLog and PrimType_NoticeLog.
    /// </summary>
    internal enum PrimaryType : ushort
    {
        Sector = BackupFileSpec.PrimType_MonitoringLog,
        Blob = BackupFileSpec.PrimType_NoticeLog,
    }

    /// <summary>
    /// The primitive codes of the shutter and unit combination log files; see
    /// BackupFileSpec.PrimType_Shut1Log to PrimType_Shut2Summary.
    /// </summary>
    internal enum PrimitiveType : ushort
    {
        ShutterLog1 = BackupFileSpec.PrimType_Shut1Log,
        ShutterLog2 = BackupFileSpec.PrimType_Shut2Log,
        SummarizedLog1 = BackupFileSpec.PrimType_Shut1Summary,
        SummarizedLog2 = BackupFileSpec.PrimType_Shut2Summary,
        UnitCombinationLog = BackupFileSpec.PrimType_UnitCombinationLog,
    }
}
