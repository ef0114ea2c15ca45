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
        UnknownFile = UInt16.MaxValue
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
    }
}
