/*
 * Holds the numeric codes the root file writer puts into its root entry, its four primary entries
 * and their element entries. The writer's switch on primary type matches against these same
 * values.
 */
using System;

namespace LmConv.RootFile
{
    /// <summary>
    /// ルートファイル（ファイル一覧）の種別値です。
    /// </summary>
    internal static class RootFileSpec
    {
        internal const UInt16 FileType = 0x0000;              // ファイルタイプ LmFileType.RootFile
        internal const UInt16 FileVersion = 1;
        internal const UInt16 PrimType_FileInfoList = 0x0001; // プライマリタイプ ファイル一覧
        internal const UInt16 PrimType_Settings = 0x0002;     // プライマリタイプ 共通設定ファイル
        internal const UInt16 PrimType_FontList = 0x0003;     // プライマリタイプ フォントスロット
        internal const UInt16 PrimType_FontChanged = 0x0004;  // プライマリタイプ フォント変更日時
        /// <summary>
        /// The file list primary and the settings primary both carry elements of this one type.
        /// </summary>
        internal const UInt16 ElemType_FileInfo = 0x0001;
        internal const UInt16 ElemType_Font = 0x0003;
        internal const UInt16 ElemType_FontChanged = 0x0004;

        /// <summary>
        /// ファイル情報要素の固定部（要素エントリを含む）のバイト数です。
        /// </summary>
        internal const Int32 FileInfoFixedLength = 36;
    }
}
