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
        /// Marking data file held on the marker. The members from here on are named as the code calls them;
        /// no device or file code is given for them here, so their values simply follow the highest one in
        /// use.
        /// </summary>
        LmMrk = 0x8015,

        /// <summary>Marker executable file, never sent or shown as data.</summary>
        LmExe = 0x8016,

        /// <summary>System file inside an archived marking file.</summary>
        LmSystem = 0x8017,

        /// <summary>Marker specific file inside an archived marking file.</summary>
        LmSpecific = 0x8018,

        /// <summary>Information file inside an archived marking file.</summary>
        LmInfo = 0x8019,

        /// <summary>LMK marking file listed by LmUtil.</summary>
        TYPE_LMK = 0x801a,

        /// <summary>Authentication file that AuthFileManager sends to the marker.</summary>
        AUTH = 0x801b,

        /// <summary>Header file converted by LmFileConverter.</summary>
        Header = 0x801c,

        /// <summary>Image file.</summary>
        Image = 0x801d,

        /// <summary>Image data file.</summary>
        ImageData = 0x801e,

        /// <summary>Description file of an image.</summary>
        ImageDescription = 0x801f,

        /// <summary>DXF data file.</summary>
        DxfData = 0x8020,

        /// <summary>Description file of a DXF graphic.</summary>
        DxfDescription = 0x8021,

        /// <summary>File that is never sent to the marker.</summary>
        NotSend = 0x8022,

        /// <summary>Circle (3D) data file.</summary>
        Circle = 0x8023,

        /// <summary>Cylinder (3D) data file.</summary>
        Cylinder = 0x8024,

        /// <summary>MES initial setting file.</summary>
        MesInit = 0x8025,

        /// <summary>3D data file inside an archived marking file.</summary>
        File3d = 0x8026,

        /// <summary>Marking origin file of a package.</summary>
        MarkingOrigin = 0x8027,

        /// <summary>Logo file.</summary>
        Logo = 0x8028,

        /// <summary>First logo file inside an archived marking file.</summary>
        Logo1 = 0x8029,

        /// <summary>Second logo file inside an archived marking file.</summary>
        Logo2 = 0x802a,

        /// <summary>Third logo file inside an archived marking file.</summary>
        Logo3 = 0x802b,

        /// <summary>Fourth logo file inside an archived marking file.</summary>
        Logo4 = 0x802c,

        /// <summary>Fifth logo file inside an archived marking file.</summary>
        Logo5 = 0x802d,

        /// <summary>One-dimensional code logo file.</summary>
        Logo1d = 0x802e,

        /// <summary>One-dimensional code logo file kept separate.</summary>
        Logo1dSeparate = 0x802f,

        /// <summary>Two-dimensional code logo file.</summary>
        Logo2d = 0x8030,

        /// <summary>Two-dimensional code logo file kept separate.</summary>
        Logo2dSeparate = 0x8031,

        /// <summary>Logo file kept separate.</summary>
        LogoSeparate = 0x8032,

        /// <summary>Rewritable gimmick data of a logo.</summary>
        LogoRewritableGimmickData = 0x8033,

        /// <summary>Extended (VecEx) logo file.</summary>
        LogoEx = 0x8034,

        /// <summary>First extended (VecEx) logo file.</summary>
        LogoEx1 = 0x8035,

        /// <summary>Second extended (VecEx) logo file.</summary>
        LogoEx2 = 0x8036,

        /// <summary>Third extended (VecEx) logo file.</summary>
        LogoEx3 = 0x8037,

        /// <summary>Plot logo file.</summary>
        LogoPlt = 0x8038,

        /// <summary>Extended plot logo file.</summary>
        LogoPltEx = 0x8039,

        /// <summary>Extended plot logo file with no limitation.</summary>
        LogoPltExWithNoLimitation = 0x803a,

        /// <summary>Encrypted extended plot logo file.</summary>
        LogoPltExEncrypted = 0x803b,

        /// <summary>Encrypted extended plot logo file with no limitation.</summary>
        LogoPltExWithNoLimitationEncrypted = 0x803c,

        /// <summary>Detail file of a vector logo.</summary>
        LogoVecDetail = 0x803d,

        /// <summary>Vector extended logo file of a compatible backup.</summary>
        LOGO_VECTOR_EXTENDED = 0x803e,

        /// <summary>Logo mark file exported by FileExportUtil.</summary>
        Logomark = 0x803f,

        /// <summary>KS logo mark file.</summary>
        LogomarkKs = 0x8040,

        /// <summary>KS logo mark file, dithered.</summary>
        LogomarkKsDither = 0x8041,

        /// <summary>KS logo mark file, halftone.</summary>
        LogomarkKsHalftone = 0x8042,

        /// <summary>KS logo mark file, averaged.</summary>
        LogomarkKsAve = 0x8043,

        /// <summary>Label mark file.</summary>
        Labelmark = 0x8044,

        /// <summary>Logo held inside the marker.</summary>
        INTERNAL_LOGO = 0x8045,

        /// <summary>User font file.</summary>
        UserFont = 0x8046,

        /// <summary>Font table file.</summary>
        FontTable = 0x8047,

        /// <summary>Extended font file.</summary>
        ExtendedFont = 0x8048,

        /// <summary>Extended kanji font file.</summary>
        ExtendedFontKanji = 0x8049,

        /// <summary>Proportional font file.</summary>
        ProportionalFont = 0x804a,

        /// <summary>Proportional kanji font file.</summary>
        ProportionalFontKanji = 0x804b,

        /// <summary>Kanji font file for time drawing.</summary>
        TimeDrawingFontKanji = 0x804c,

        /// <summary>External character (gaiji) font file.</summary>
        GaijiFont = 0x804d,

        /// <summary>First of the extended correction tables (5, half width).</summary>
        ExCorrectionTable5Harf = 0x804e,

        /// <summary>Last of the extended correction tables (12, kanji).</summary>
        ExCorrectionTable12Kanji = 0x804f,

        /// <summary>Second user initial setting table.</summary>
        UserInitialSettingTable2 = 0x8050,

        /// <summary>Alignment table data file.</summary>
        AlignmentTableData = 0x8051,

        /// <summary>Flying setting file.</summary>
        FlyingSetting = 0x8052,

        /// <summary>EVEC data file.</summary>
        EvecData = 0x8053,

        /// <summary>Project data file.</summary>
        ProjectData = 0x8054,

        /// <summary>Checkerboard picture data file.</summary>
        CheckboardPictureData = 0x8055,

        /// <summary>Clipboard data file.</summary>
        TecClipboardData = 0x8056,

        /// <summary>Secret data file.</summary>
        SecretData = 0x8057,

        /// <summary>Original J-plot file.</summary>
        JplotOriginal = 0x8058,

        /// <summary>JPEG file of a package.</summary>
        Jpeg10 = 0x8059,

        /// <summary>PDF file of a package.</summary>
        Pdf = 0x805a,

        /// <summary>Extended cue file of a package.</summary>
        CueEx = 0x805b,

        /// <summary>Extended vector file.</summary>
        VEC_EXTEND = 0x805c,

        /// <summary>Extended vector file, version 3.</summary>
        VEC_EXTEND_V3 = 0x805d,

        /// <summary>Extended vector file, version 4.</summary>
        VEC_EXTEND_V4 = 0x805e,

        /// <summary>Extended vector file, version 5.</summary>
        VEC_EXTEND_V5 = 0x805f,

        /// <summary>Word message file of a workgroup.</summary>
        WordMessage = 0x8060,

        /// <summary>Colour word message file of a workgroup.</summary>
        ColorWordMessage = 0x8061,

        /// <summary>Picture message file of a workgroup.</summary>
        PictureMessage = 0x8062,

        /// <summary>Flash message file of a workgroup.</summary>
        FlashMessage = 0x8063,

        /// <summary>Free message file of a workgroup.</summary>
        FreeMessage = 0x8064,

        /// <summary>LML message file of a workgroup.</summary>
        LmlMessage = 0x8065,

        /// <summary>Lyric message file of a workgroup.</summary>
        LyricMessage = 0x8066,

        /// <summary>Text message file of a workgroup.</summary>
        TextMessage = 0x8067,

        /// <summary>Ticker message file of a workgroup.</summary>
        TickerMessage = 0x8068,

        /// <summary>Time message file of a workgroup.</summary>
        TimeMessage = 0x8069,

        /// <summary>Clock display data file of a workgroup.</summary>
        ClockDisplayDataFile = 0x806a,

        /// <summary>Marquee message file of a workgroup.</summary>
        MarqueeMessage = 0x806b,

        /// <summary>Fixed recording reservation message file 32200 of a workgroup.</summary>
        FixedRecordingReservationMessage32200 = 0x806c,

        /// <summary>Fixed recording reservation message file 32202 of a workgroup.</summary>
        FixedRecordingReservationMessage32202 = 0x806d,

        /// <summary>Binary file of the alignment lights-on information.</summary>
        TYPE_BIN_ALIGNMENT_LIGHTS_ON_INFO = 0x806e,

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

        /// <summary>Text file of the marking control data.</summary>
        TYPE_ASC_MARKING_CONTROLL_DATA = 0x8074,

        /// <summary>Image captured by the finder camera.</summary>
        CaptureImage = 0x8075,

        /// <summary>IPC file.</summary>
        Ipc = 0x8076,

        /// <summary>MK2 data file.</summary>
        Mk2Data = 0x8077,

        /// <summary>Setting table file.</summary>
        SetTable = 0x8078,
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
        /// Archived marking file of no known version. The members from here on are named as the code calls
        /// them; no device or file code is given for them here, so their values simply follow the highest
        /// one in use.
        /// </summary>
        Undefined = 0x102,

        /// <summary>Archived marking file, version 3.</summary>
        Version3 = 0x103,

        /// <summary>Archived backup file, version 2.</summary>
        V2 = 0x104,

        /// <summary>Archived backup file, version 2.1.</summary>
        V2_1 = 0x105,

        /// <summary>LMP archived backup file.</summary>
        Lmp = 0x106,

        /// <summary>LMC archived backup file.</summary>
        Lmc = 0x107,

        /// <summary>Backup data read by the version 2 archived backup reader.</summary>
        Data = 0x108,

        /// <summary>Package file.</summary>
        Package = 0x109,

        /// <summary>Package file with a comment.</summary>
        CommentPackage = 0x10A,

        /// <summary>Package file opened for editing.</summary>
        PackageFile = 0x10B,

        /// <summary>Compatible package file opened for editing.</summary>
        PackageCompatibleFile = 0x10C,

        /// <summary>Package folder opened for editing.</summary>
        PackageFolder = 0x10D,

        /// <summary>Compatible package folder opened for editing.</summary>
        PackageCompatibleFolder = 0x10E,

        /// <summary>Compatible marking file opened for editing.</summary>
        MarkingCompatibleFile = 0x10F,

        /// <summary>Compatible backup file.</summary>
        BackupCompatibleFile = 0x110,

        /// <summary>Backup file with LDR data.</summary>
        BackupFileWithLDR = 0x111,

        /// <summary>Compatible backup file with LDR data.</summary>
        CompatibleBackupFileWithLDR = 0x112,

        /// <summary>Backup data file of a single component.</summary>
        BackupDataFileSingleComponent = 0x113,

        /// <summary>Backup on USB memory for a full restore.</summary>
        UsbBackup = 0x114,

        /// <summary>Letra backup for a full restore.</summary>
        Letra = 0x115,

        /// <summary>Backup of the Windows LMK software.</summary>
        BACKUP_WINLMK = 0x116,

        /// <summary>LMK LMDAU SP backup.</summary>
        LMK_LMDAU_SP = 0x117,

        /// <summary>LMK LMU BP backup.</summary>
        LMK_LMU_BP = 0x118,

        /// <summary>Environment setting file of a backup.</summary>
        EnvironmentSetting = 0x119,

        /// <summary>Obsolete label mark backup file.</summary>
        LabelmarkObsoleteBk = 0x11A,

        /// <summary>HDX backup information file.</summary>
        HDX = 0x11B,

        /// <summary>LZX backup information file.</summary>
        LZX = 0x11C,

        /// <summary>Exported marking file of a conversion.</summary>
        Export = 0x11D,

        /// <summary>LMD marking file for conversion.</summary>
        Lmd = 0x11E,

        /// <summary>LMF marking file for conversion.</summary>
        Lmf = 0x11F,

        /// <summary>LMJ marking file for conversion.</summary>
        Lmj = 0x120,

        /// <summary>RLD marking file for conversion.</summary>
        Rld = 0x121,

        /// <summary>Conversion target marking file.</summary>
        LmTarget = 0x122,

        /// <summary>Bitmap file.</summary>
        Bitmap = 0x123,

        /// <summary>Image file.</summary>
        Image = 0x124,

        /// <summary>Archived marking file for import.</summary>
        ARCHIVED_MARKING = 0x125,

        /// <summary>Marking file for import.</summary>
        MARKING = 0x126,

        /// <summary>Compatible marking file for import.</summary>
        COMPATIBLE_MARKING = 0x127,

        /// <summary>Compatible marking file for import, ND type.</summary>
        COMPATIBLE_MARKING_ND = 0x128,

        /// <summary>CSV file.</summary>
        Csv = 0x129,

        /// <summary>Log file.</summary>
        Log = 0x12A,

        /// <summary>Error log file.</summary>
        ErrorLog = 0x12B,

        /// <summary>File with the data of all laser power logs.</summary>
        DataOfAllLaserPowerLog = 0x12C,

        /// <summary>LGXZ database file of legacy conversion.</summary>
        DB_TYPE_LGXZ = 0x12D,

        /// <summary>LZS marking file.</summary>
        LZS = 0x12E,

        /// <summary>LMFD marking file.</summary>
        Lmfd = 0x12F,

        /// <summary>LMSSD marking file.</summary>
        Lmssd = 0x130,

        /// <summary>Legacy laser FS marking file, version 1.41 and later.</summary>
        LaserfsAfter141 = 0x131,

        /// <summary>Legacy laser SSD marking file, version 1.41 and later.</summary>
        LaserssdAfter141 = 0x132,

        /// <summary>Mark code file.</summary>
        MarkCode = 0x133,

        /// <summary>Mark project file.</summary>
        MarkProject = 0x134,

        /// <summary>Legacy file with navigation and parameter data.</summary>
        NaviAndParamData = 0x135,

        /// <summary>Legacy compressed navigation file.</summary>
        NaviCompressed = 0x136,

        /// <summary>No file type.</summary>
        None = 0x137,
    }
}
