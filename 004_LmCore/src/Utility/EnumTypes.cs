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
        /// <summary>Archived file editing.</summary>
        ArchivedFile,
        /// <summary>Saving an archived file.</summary>
        SaveFile,
        /// <summary>File export.</summary>
        FileExport,
        /// <summary>Export of mold logging data.</summary>
        MoldLoggingExport,
        /// <summary>Making vector thumbnails.</summary>
        VecThumbnailMake,
        /// <summary>Making font thumbnails.</summary>
        FontThumbnailMake,
        /// <summary>Default output folder of font conversion.</summary>
        CreateDefaultOutFonFolderPath,
        /// <summary>Replacing VecEx files with upgraded ones.</summary>
        ReplaceVecExToUpgraded,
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
        /// <summary>File input/output error.</summary>
        FileIOError = 7,
        /// <summary>Serialization error.</summary>
        SerializeError = 8,
        /// <summary>Write error.</summary>
        Write = 9,
        /// <summary>File processing error.</summary>
        FileProcessing = 10,
        /// <summary>Failed to save.</summary>
        FailedToSave = 11,
        /// <summary>Failed to check the drive.</summary>
        FailedToCheckDrive = 12,
        /// <summary>External SAF error.</summary>
        ExternalSaf = 13,
    }
}
