using System;
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore
{
    /// <summary>
    /// FileManager用
    /// </summary>
    public enum LmFileType : ushort
    {
        /// <summary>ルートのファイル</summary>
        RootFile = 0x0000,

        /// <summary>共通ファイル</summary>
        CommonFile = 0x0001,

        /// <summary>マーキング設定ファイル</summary>
        MarkingFile = 0x0002,

        /// <summary>VECフォーマットファイル</summary>
        [FixedEnumDisplayName("VEC", false)]
        VecFile = 0x0003,

        /// <summary>フォントファイル</summary>
        [LocalizedEnumDisplayName("FontName")]
        FontFile = 0x0004,

        /// <summary>スクリプトファイル</summary>
        ScriptFile = 0x0005,

        /// <summary>DXFフォーマットファイル</summary>
        [FixedEnumDisplayName("DXF", false)]
        DxfFile = 0x8010,

        /// <summary>ビットマップファイル</summary>
        [FixedEnumDisplayName("BMP", false)]
        BmpFile = 0x8012,

        /// <summary>JpegファイルJPG</summary>
        [FixedEnumDisplayName("JPEG", false)]
        JpegFile = 0x8013,

        /// <summary>HPGLフォーマットファイル</summary>
        [FixedEnumDisplayName("HPGL", false)]
        HpglFile = 0x8011,

        // FormatSettingで使われていて、定数的な使い方になっているのでintではなくushort
        /// <summary>環境ファイル</summary>
        EnvironmentFile = 0x000a,

        /// <summary>バックグラウンドイメージ</summary>
        BackgroundImage = 0x000b,

        /// <summary>認証ユーザファイル</summary>
        AuthUsers = 0x3101,

        /// <summary>認証設定ファイル</summary>
        AuthSettings = 0x3102,

        /// <summary>ドットフォントファイル</summary>
        [FixedEnumDisplayName("TTD", false)]
        TtdFile = 0x8014,

        /// <summary>SOLSAVIA フォーマットファイル/ディレクトリ</summary>
        [Obsolete("NaviFileTypeを使え", true)]
        LmsFile = 0xffa,
        /// <summary>
        /// Obsolete with true makes any reference to this member a compile error, while the member
        /// and its value stay defined. A cast of 0xffb still yields LmbFile. Every value in this
        /// enum is explicit and not in ascending declaration order, so a new member needs a number
        /// not already taken. UnknownFile holds UInt16.MaxValue, 0xFFFF.
        /// </summary>
        [Obsolete("NaviFileTypeを使え", true)]
        LmbFile = 0xffb,

        /// <summary>システムバックアップファイル</summary>
        [LocalizedEnumDisplayName("RES_SystemBackupFileName")]
        SystemBackupFile = 0xffc,

        /// <summary>レーザマーカ(Light5対応)ファイルのalstファイル</summary>
        [LocalizedEnumDisplayName("RES_AltpFileName")]
        AlSettingFile = 0xffd,

        /// <summary>未定義ファイル</summary>
        [LocalizedEnumDisplayName("UnKnownName")]
        UnknownFile = UInt16.MaxValue,

        /// <summary>
        /// Marker executable file, never sent or shown as data.
        /// </summary>
        LmExe = 0x8016,

        /// <summary>Authentication file that AuthFileManager sends to the marker.</summary>
        AUTH = 0x801b,

        /// <summary>Header file converted by LmFileConverter.</summary>
        Header = 0x801c,

        /// <summary>Vector extended logo file of a compatible backup.</summary>
        LOGO_VECTOR_EXTENDED = 0x803e,

        /// <summary>Logo held inside the marker.</summary>
        INTERNAL_LOGO = 0x8045,

        /// <summary>Secret data file.</summary>
        SecretData = 0x8057,

        /// <summary>Binary file of the finder parameters.</summary>
        TYPE_BIN_FINDER_PARAM = 0x806f,

        /// <summary>Binary file of the finder camera calibration data.</summary>
        TYPE_BIN_FINDER_CAMERA_CALIB_DATA = 0x8070,

        /// <summary>Binary file of the unit calibration data.</summary>
        TYPE_BIN_UNIT_CALIB_DATA = 0x8071,

        /// <summary>Binary file of the auto focus signal detection level.</summary>
        TYPE_BIN_AUTO_FOCUS_SIGNAL_DETECTION_LEVEL = 0x8072,

        /// <summary>Binary file of the three-dimensional calibration setting.</summary>
        TYPE_BIN_THREE_DIMENSIONAL_CARIB_SETTING = 0x8073,

        /// <summary>IPC file.</summary>
        Ipc = 0x8076,

        /// <summary>Serial number file, looked up among the resource files by its type.</summary>
        SerialNoFile = 0x8077,

        /// <summary>Shape file, looked up among the resource files by its type.</summary>
        ShapeFile = 0x8078,

        /// <summary>Database file, looked up among the resource files by its type.</summary>
        DatabaseFile = 0x8079,

        /// <summary>Serial number resource file, looked up among the resource files by its type.</summary>
        SerialNoResourceFile = 0x807a,

        /// <summary>
        /// First of the twelve vector file types VecSmallTime to VecSmallTime11, whose resource keys
        /// are removed under every vector extension, as for VecFile.
        /// </summary>
        VecSmallTime = 0x807b,

        /// <summary>Last of the vector file types from VecSmallTime.</summary>
        VecSmallTime11 = 0x8086,
    }

    /// <summary>
    /// FileManager用
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum NaviFileType : Int32
    {
        /// <summary>未定義ファイル</summary>
        UnknownFile = -1,

        /// <summary>LM3本体に表示される名前(プロジェクト名相当）</summary>
        [LocalizedEnumDisplayName("RES_MarkerFileName")]
        MarkerFile = 0,

        /// <summary>バックアップ時の名称</summary>
        [LocalizedEnumDisplayName("RES_BackupFileName")]
        BackupFile = 1,

        /// <summary>nlmファイル</summary>
        [LocalizedEnumDisplayName("RES_NlmFileName")]
        NlmFile = 2,

        /// <summary>SUNXに指定されているバックアップディレクトリ</summary>
        SolsaviaBkupDirectory = 3,

        /// <summary>zlmファイル</summary>
        [LocalizedEnumDisplayName("RES_ZlmFileName")]
        ZlmFile = 4,

        /// <summary>SUNXに指定されているバックアップディレクトリ</summary>
        SolsaviaBackupDirectory = 5,

        /// <summary>ファイル変換ログファイル</summary>
        [LocalizedEnumDisplayName("RES_FileConversionLogFileName")]
        FileConversionLogFile = 6,

        /// <summary>Tsvファイル</summary>
        [LocalizedEnumDisplayName("RES_TsvFileName")]
        TsvFile = 7,

        /// <summary>Xmlファイル</summary>
        [FixedEnumDisplayName("XML file", false)]
        XmlFile = 8,

        /// <summary>ユーザーが編集したマーキングファイル</summary>
        [LocalizedEnumDisplayName("RES_MarkerFileName")]
        MarkerFile3 = 0x101,

        /// <summary>ファイル送信時に自動的に生成されたバックアップファイルのディレクトリ（これはファイルである）</summary>
        [LocalizedEnumDisplayName("RES_BackupFileName")]
        BackupFile3 = 0x100,

        /// <summary>
        /// Archived marking file of no known version.
        /// </summary>
        Undefined = 0x102,

        /// <summary>Archived backup file, version 2.</summary>
        V2 = 0x104,

        /// <summary>LMP archived backup file.</summary>
        Lmp = 0x106,

        /// <summary>Backup data read by the version 2 archived backup reader.</summary>
        Data = 0x108,

        /// <summary>Package file.</summary>
        Package = 0x109,

        /// <summary>Package file with a comment.</summary>
        CommentPackage = 0x10A,

        /// <summary>Package folder opened for editing.</summary>
        PackageFolder = 0x10D,

        /// <summary>Backup file with LDR data.</summary>
        BackupFileWithLDR = 0x111,

        /// <summary>Compatible backup file with LDR data.</summary>
        CompatibleBackupFileWithLDR = 0x112,

        /// <summary>Letra backup for a full restore.</summary>
        Letra = 0x115,

        /// <summary>Backup of the Windows LMK software.</summary>
        BACKUP_WINLMK = 0x116,

        /// <summary>Obsolete label mark backup file.</summary>
        LabelmarkObsoleteBk = 0x11A,

        /// <summary>Conversion target marking file.</summary>
        LmTarget = 0x122,

        /// <summary>Bitmap file.</summary>
        Bitmap = 0x123,

        /// <summary>Image file.</summary>
        Image = 0x124,

        /// <summary>Marking file for import.</summary>
        MARKING = 0x126,
    }
}
