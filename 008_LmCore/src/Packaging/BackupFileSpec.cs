/*
 * Shared constants of the package format: the field delimiter and date formats, the comment length
 * limit, the content names and key strings of the management files, and numeric type codes.
 */
namespace LmCore.Packaging
{
    internal class BackupFileSpec
    {
        /// <summary>
        /// A single tab character separates fields.
        /// </summary>
        internal static readonly string Delimiter = "\t";
        /// <summary>
        /// Four-digit year, 24-hour clock and a zzz UTC offset such as +09:00, with a literal T
        /// between date and time.
        /// </summary>
        internal static readonly string BackupInfoDateTimeFormat = "yyyy-MM-ddTHH:mm:sszzz";

        /// <summary>
        /// 複合形式ファイルのバージョン
        /// </summary>
        internal const ushort FileVersion = 1;

        /// <summary>
        /// コメントの最大文字数
        /// </summary>
        internal const int BackupInfoMaxCommentLength = 300;

        /// <summary>
        /// マニフェストファイルの定義名
        /// </summary>
        internal static readonly string BackupInfoContentName = "ManageFile";

        /// <summary>
        /// Key strings for the backup info fields. Most equal their member name without the
        /// BackupInfo prefix and Key suffix, but the file type key is just Type.
        /// </summary>
        internal static readonly string BackupInfoModelTypeKey = "ModelType";
        internal static readonly string BackupInfoMainModelTypeKey = "MainModelType";
        internal static readonly string BackupInfoMainSerialKey = "MainSerial";
        internal static readonly string BackupInfoMainLotKey = "MainLot";
        internal static readonly string BackupInfoMainVersionKey = "MainVersion";
        internal static readonly string BackupInfoHeadModelTypeKey = "HeadModelType";
        internal static readonly string BackupInfoHeadSerialKey = "HeadSerial";
        internal static readonly string BackupInfoHeadLotKey = "HeadLot";
        internal static readonly string BackupInfoHeadVersionKey = "HeadVersion";
        internal static readonly string BackupInfoPotVersionKey = "PotVersion";
        internal static readonly string BackupInfoLunitModelTypeKey = "LunitModelType";
        internal static readonly string BackupInfoLunitSerialKey = "LunitSerial";
        internal static readonly string BackupInfoLunitLotKey = "LunitLot";
        internal static readonly string BackupInfoLunitVersionKey = "LunitVersion";
        internal static readonly string BackupInfoAnybusEnableKey = "AnybusEnable";
        internal static readonly string BackupInfoNetworkTypeKey = "NetworkType";
        internal static readonly string BackupInfoCommentKey = "Comment";
        internal static readonly string BackupInfoMarkerNameKey = "MarkerName";
        internal static readonly string BackupInfoCreationTimeKey = "CreationTime";
        internal static readonly string BackupInfoFileTypeKey = "Type";
        internal static readonly string BackupInfoSpecVersionKey = "SpecVersion";
        internal static readonly string BackupInfoNaviVersionKey = "NaviVersion";
        internal static readonly string BackupInfoFileVersionKey = "FileVersion";
        /// <summary>
        /// Content name and keys for the counter list; the common key is lower-case, unlike the
        /// other keys.
        /// </summary>
        internal static readonly string CounterListContentName = "CounterList";
        internal static readonly string CounterListUsedCountNumKey = "UsedCountNum";
        internal static readonly string CounterListCommonKey = "common";
        internal static readonly string LmFileListContentName = "LmFileList";
        /// <summary>
        /// Same pattern as the backup info time but without an offset, so these values carry no
        /// time zone.
        /// </summary>
        internal static readonly string LmFileListDateModifiedFormat = "yyyy-MM-ddTHH:mm:ss";
        /// <summary>
        /// Content names of the logo and font reference lists.
        /// </summary>
        internal static readonly string LogoListContentName = "ReferenceLogoList";
        internal static readonly string FontListContentName = "ReferenceFontList";

        /// <summary>
        /// Most of these codes share one value; only the second shutter log and the two summaries
        /// have their own values, so a code alone does not tell which name it came from.
        /// </summary>
        internal const ushort PrimType_SystemConfig = 0xB001;
        internal const ushort PrimType_EnvSetting = 0xB001;
        internal const ushort PrimType_MtrxInfo = 0xB001;

        internal const ushort PrimType_TermLog = 0xB001;
        internal const ushort PrimType_MonitoringLog = 0xB001;
        internal const ushort PrimType_UnitCombinationLog = 0xB001;
        internal const ushort PrimType_Shut1Log = 0xB001;

        internal const ushort PrimType_Shut2Log = 0xB002;

        internal const ushort PrimType_Shut1Summary = 0xB003;
        internal const ushort PrimType_Shut2Summary = 0xB004;

        internal const ushort PrimType_PowMeasLog = 0xB001;
        internal const ushort PrimType_PowCorrLog = 0xB001;

        internal const ushort PrimType_NoticeLog = 0xB001;

        /// <summary>
        /// Element codes repeat too: most share one value, and 0xB002 serves both PfnAnybusSetup
        /// and ShutterSummary, so an element code alone does not identify its name.
        /// </summary>
        internal const ushort ElemType_SystemConfig        = 0xB001;
        internal const ushort ElemType_CommInfo            = 0xB001;
        internal const ushort ElemType_MtrxInfo            = 0xB001;

        internal const ushort ElemType_TermLog             = 0xB001;
        internal const ushort ElemType_PfnAnybusSetup      = 0xB002;
        internal const ushort ElemType_EipAnybusSetup      = 0xB003;
        internal const ushort ElemType_LasLog              = 0xB004;
        internal const ushort ElemType_ShutterLog          = 0xB001;
        internal const ushort ElemType_ShutterSummary      = 0xB002;
        internal const ushort ElemType_MonitoringLog       = 0xB001;
        internal const ushort ElemType_PowMeasLog          = 0xB001;
        internal const ushort ElemType_PowCorrLog          = 0xB001;
        internal const ushort ElemType_UnitCombinationLog  = 0xB001;
        internal const ushort ElemType_NoticeLog           = 0xB001;


    }


}
