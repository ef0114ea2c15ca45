/*
 * Kinds of management file, with Unknown as 0 and thus the default.
 */
namespace LmCore.Packaging {

    /// <summary>
    /// 管理ファイルのファイル種別を表す定数値を保持します。
    /// </summary>
    enum ManageFileType {

        Unknown,

        BackupInfo,

        LmFileList,

        CounterList,

        ReferenceLogoList,

        ReferenceFontList,
    }
}
