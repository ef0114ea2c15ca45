namespace LmCore.Utility
{
    /// <summary>
    /// 一時フォルダの種別を表します。
    /// </summary>
    public enum TempDirectoryID
    {
        /// <summary>
        /// Unclassified is first, so a default TempDirectoryID is Unclassified.
        /// </summary>
        Unclassified,
        SendFile,
        ReadFile,
        Resource_Logo,
        Resource_Font,
        Resource_Script,
        Resource_Other,
        PasteFiles,
        Backup,
        Restore,
        OldFileConversion,
        ExternalCooperation,
        LmUtil,
        MarkingPrepare,
    }

    public enum SaveFailureReason
    {
        /// <summary>
        /// None is 0, so a default value reports no failure.
        /// </summary>
        None = 0,
        InvalidSource = 1,
        InvalidPath = 2,
        UnknownFailed = 3,
        TempCopyFailed = 4,
        NotEnoughFreeSpace = 5,
        InvalidWritePermission = 6,
    }
}
