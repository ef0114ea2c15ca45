/*
 * Maps file extensions to LmFileType values and answers questions about those types, all driven by
 * one lookup table built in the static constructor. Each table entry pairs a lower-case,
 * dot-prefixed extension with a type and a visible flag. Visible extensions are the ones used for
 * listing, validation and dialog filters. Hidden ones are only enumerated separately, but they
 * still resolve in GetFileType. The extension queries share a private iterator that filters the
 * table by type and flag, and the dialog-filter methods pass those visible extensions, with a
 * display name, to FileDialogHelper.
 */
namespace LmCore
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using LmCore.Utility;
    using LmData.Properties;
    using LmCore.MarkingData;

    public static class LmFileTypeExtention
    {
        static LmFileTypeExtention()
        {
            // Keys must stay lower case with the leading dot, because GetFileType lowers the
            // incoming extension before the lookup. Entries built with false are hidden
            // extensions: FontFile, DxfFile, BmpFile, JpegFile and HpglFile each have one, and
            // that is what HasHiddenFile and IsValidHiddenFileExtension test for. Types such as
            // MarkingFile and UnknownFile have no entry at all, so every extension query returns
            // nothing for them.
            LmFileTypeExtention.FileExtensionList = new Dictionary<string, FileEntry>
            {
                { ".fonx", new FileEntry(LmFileType.FontFile, false) },
                { ".fon", new FileEntry(LmFileType.FontFile, true) },
                { ".vec", new FileEntry(LmFileType.VecFile, true) },
                { ".dxd", new FileEntry(LmFileType.DxfFile, false) },
                { ".dxf", new FileEntry(LmFileType.DxfFile, true) },
                { ".lua", new FileEntry(LmFileType.ScriptFile, true) },
                { ".bmd", new FileEntry(LmFileType.BmpFile, false) },
                { ".bmp", new FileEntry(LmFileType.BmpFile, true) },
                { ".jpd", new FileEntry(LmFileType.JpegFile, false) },
                { ".jpg", new FileEntry(LmFileType.JpegFile, true) },
                { ".jpeg", new FileEntry(LmFileType.JpegFile, true) },
                { ".jpe", new FileEntry(LmFileType.JpegFile, true) },
                { ".jfif", new FileEntry(LmFileType.JpegFile, true) },
                { ".hgd", new FileEntry(LmFileType.HpglFile, false) },
                { ".hgl", new FileEntry(LmFileType.HpglFile, true) },
                { ".pgl", new FileEntry(LmFileType.HpglFile, true) },
                { ".plt", new FileEntry(LmFileType.HpglFile, true) },
                { ".bin", new FileEntry(LmFileType.EnvironmentFile, true) },
                { ".root", new FileEntry(LmFileType.RootFile, true) },
                { ".com", new FileEntry(LmFileType.CommonFile, true) },
                { ".ttd", new FileEntry(LmFileType.TtdFile, true) },
                { ".txt", new FileEntry(LmFileType.SystemBackupFile, true) },
                { ".altp", new FileEntry(LmFileType.AlSettingFile, true) },
                { ".bgimg", new FileEntry(LmFileType.BackgroundImage, true) },
            };
        }

        /// <summary>
        /// 拡張子リスト
        /// </summary>
        internal static Dictionary<string, FileEntry> FileExtensionList { get; private set; }

        /// <summary>
        /// 指定ファイルの種類を取得します。
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <returns>ファイルの種類。</returns>
        public static LmFileType GetFileType(this string path)
        {
            // Path.GetExtension keeps the dot and gives an empty string for a name without one.
            // Lowering the result lets ".JPG" find the ".jpg" key and return JpegFile, while ""
            // matches no key.
            var extension = Path.GetExtension(path).ToLower();

            FileEntry entry;
            // A missing key and a null entry both fall back to UnknownFile. Hidden extensions
            // resolve here too, so "x.fonx" yields FontFile even though GetFileExtensions does not
            // list ".fonx".
            if ((FileExtensionList.TryGetValue(extension, out entry) == false) ||
                (entry == null))
            {
                return LmFileType.UnknownFile;
            }

            return entry.FileType;
        }

        /// <summary>
        /// 指定した<params name="hidden">隠しファイル</params>の拡張子を取得する。<br/>
        /// 拡張子は先頭の「.」付きで取得する。
        /// </summary>
        /// <param name="hidden">[opt:false] 隠しファイルかどうか</param>
        /// <returns></returns>
        public static string GetFileExtension(this LmFileType type, bool hidden = false)
        {
            // If hidden is true and the type has a hidden extension, the first hidden one is
            // returned (".dxd" for DxfFile). Otherwise the first visible one is returned, so
            // asking VecFile for a hidden extension gives ".vec". A type with no table entry, such
            // as MarkingFile, yields null from FirstOrDefault.
            return (hidden && type.HasHiddenFile() ?
                type.GetHiddenFileExtensions().FirstOrDefault() :
                type.GetFileExtensions().FirstOrDefault());
        }

        /// <summary>
        /// 指定した<params name="type">ファイルタイプ</params>に対応する拡張子一覧を列挙する。<br/>
        /// 拡張子は先頭の「.」付きで列挙する。
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <returns>拡張子列挙.</returns>
        public static IEnumerable<string> GetFileExtensions(this LmFileType type)
        {
            // The predicate receives each entry's Visible flag, so passing it through unchanged
            // keeps only the visible extensions.
            return type.GetFileExtensionsCore((v) => v);   // 表示対象が検索対象
        }

        /// <summary>
        /// 指定した<params name="type">ファイルタイプ</params>に対応する隠し拡張子一覧を列挙する。
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <returns>隠し拡張子列挙.</returns>
        public static IEnumerable<string> GetHiddenFileExtensions(this LmFileType type)
        {
            // Negating the flag keeps only the hidden extensions; for a type without any, the
            // sequence is empty.
            return type.GetFileExtensionsCore((v) => !v);   // 非表示対象が検索対象
        }

        /// <summary>
        /// 指定した<params name="type">ファイルタイプ</params>に対応する拡張子一覧を列挙する。<br/>
        /// 拡張子は先頭の「.」付きで列挙する。
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <returns>拡張子列挙.</returns>
        private static IEnumerable<string> GetFileExtensionsCore(this LmFileType type, System.Func<bool, bool> visibleFunc)
        {
            // Runs lazily as an iterator, so the table is scanned only when the caller enumerates.
            // Keys come out in the dictionary's enumeration order, which decides what
            // FirstOrDefault picks in GetFileExtension.
            foreach (KeyValuePair<string, FileEntry> e in FileExtensionList)
            {
                if (e.Value.FileType == type &&
                    visibleFunc(e.Value.Visible))
                {
                    yield return e.Key;
                }
            }
        }

        /// <summary>
        /// 指定した<params name="path">拡張子</params>が、指定した<params name="types">ファイルタイプ</params>として
        /// 正しいかどうかを判定する。
        /// </summary>
        /// <param name="types">ファイルタイプ</param>
        /// <param name="extension">拡張子</param>
        /// <returns>正し場合true</returns>
        public static bool IsValidExtension(this LmFileType[] types, string extension)
        {
            // Returns true as soon as any listed type accepts the extension; an empty array gives
            // false.
            foreach (var t in types)
            {
                if (t.IsValidExtension(extension))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 指定した<params name="path">拡張子</params>が、指定した<params name="types">ファイルタイプ</params>として
        /// 正しいかどうかを判定する。
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <param name="extension">拡張子</param>
        /// <returns>正し場合true</returns>
        public static bool IsValidExtension(this LmFileType type, string extension)
        {
            // 拡張子判定
            var loweredExt = extension.ToLower();
            // Only visible extensions count, and both sides are lowered, so FontFile accepts
            // ".FON" but rejects ".fonx". The argument must carry the leading dot, as the table
            // keys do.
            return type.GetFileExtensions().Any((e) => (e.ToLower() == loweredExt));
        }

        /// <summary>
        /// 指定した<params name="path">拡張子</params>が、指定した<params name="types">ファイルタイプ</params>として
        /// 正しいかどうかを判定する。
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <param name="extension">拡張子</param>
        /// <returns>正し場合true</returns>
        public static bool IsValidHiddenFileExtension(this LmFileType type, string extension)
        {
            // 拡張子判定
            if (type.HasHiddenFile() == false)
            {
                // A type with no hidden extension, for example VecFile or ScriptFile, gets an
                // exception rather than false. Callers should ask only for one of the five types
                // that have a hidden entry.
                throw new ArgumentException("隠しファイルがありません。", nameof(type));
            }
            var loweredExt = extension.ToLower();
            // Mirrors IsValidExtension against the hidden set, so DxfFile accepts ".DXD" but not
            // ".dxf".
            return type.GetHiddenFileExtensions().Any((e) => (e.ToLower() == loweredExt));
        }

        /// <summary>
        /// 隠しファイルを持っているかどうか
        /// </summary>
        /// <param name="type">確認したい<b2m>ファイルタイプ</b2m></param>
        /// <returns>隠しファイルを持っていれば<c>true</c></returns>
        private static bool HasHiddenFile(this LmFileType type)
        {
            // Stops at the first entry of this type that is marked not visible; for a type without
            // one, the whole table is scanned before false is returned.
            foreach (var i in FileExtensionList)
            {
                if ((i.Value.FileType == type) &&
                    (i.Value.Visible == false))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定した<params name="type">ファイルタイプ</params>が、 「ファイルシステム」で管理されている
        /// ファイル(<b2m>ファイル</b2m>及び<b2m>終了データディレクトリ</b2m>)であれば<c>true</c>を返す。
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <returns>ファイルシステム管理ならtrue</returns>
        public static bool IsFsysFileType(this LmFileType type)
        {
            // Every type, including values not named here, counts as file-system managed except
            // AlSettingFile. The listed cases only document which types take the true branch.
            switch (type)
            {
                case LmFileType.AlSettingFile:      // アライメント設定ファイル
                    return false;

                case LmFileType.EnvironmentFile:    // 回転環境設定
                case LmFileType.RootFile:           // ルート設定
                case LmFileType.CommonFile:         // 共通設定
                case LmFileType.MarkingFile:        // 刻印情報
                case LmFileType.FontFile:           // フォント
                case LmFileType.ScriptFile:         // スクリプト
                case LmFileType.DxfFile:            // DXF
                case LmFileType.BmpFile:            // BMP
                case LmFileType.JpegFile:           // JPEG
                case LmFileType.HpglFile:           // HPGL
                case LmFileType.VecFile:            // VEC
                case LmFileType.UnknownFile:        // 不明なファイル
                case LmFileType.TtdFile:            // TTFをVecに変換時に使用したファイル
                default:
                    return true;
            }
        }

        /// <summary>
        /// 指定した<params name="type">ファイルタイプ</params>が、 グラフィックファイルであれば
        /// <c>true</c>を返す。
        /// <b2m>グラフィックファイル</b2m>
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <returns>グラフィックファイルならtrue</returns>
        public static bool IsGraphicFileType(this LmFileType type, bool incTtd = false)
        {
            // Five graphic formats always count. TtdFile counts only when incTtd is true, and
            // FontFile or any other type never does.
            switch (type)
            {
                case LmFileType.VecFile:    // VECファイルデータ
                case LmFileType.DxfFile:    // DXFファイルデータ
                case LmFileType.BmpFile:    // BMPファイルデータ
                case LmFileType.JpegFile:   // JPGファイルデータ
                case LmFileType.HpglFile:   // HPGLファイルデータ
                    return true;

                case LmFileType.TtdFile:    // TTFをVecに変換時に使用したファイル
                    return incTtd;

                default:
                    return false;
            }
        }

        /// <summary>
        /// 指定した<params name="type">VECファイルタイプ</params>が、 拡張グラフィックファイルであれば
        /// <c>true</c>を返す。
        /// <b2m>VECファイルタイプ</b2m>
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <returns>VEC拡張グラフィックファイルならtrue</returns>
        public static bool IsVecExFileType(this LmFileType type)
        {
            // Unlike IsGraphicFileType, this excludes VecFile itself: only the four non-VEC
            // graphic formats are reported, and TtdFile is always false.
            switch (type)
            {
                case LmFileType.DxfFile:    // DXFファイルデータ
                case LmFileType.BmpFile:    // BMPファイルデータ
                case LmFileType.JpegFile:   // JPGファイルデータ
                case LmFileType.HpglFile:    // HPGLファイルデータ
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 指定した<params name="type">ファイルタイプ</params>が、 「ファイルシステム」で管理されている
        /// リソースであれば<c>true</c>を返す。
        /// <b2m>「ファイルシステム」で管理されているリソース</b2m>
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <returns>「ファイルシステム」管理ならtrue</returns>
        public static bool IsFsysResourceFileType(this LmFileType type)
        {
            // A different set from IsFsysFileType. AlSettingFile is included here, while
            // ScriptFile, the settings files and UnknownFile fall to the default and return false.
            switch (type)
            {
                // ファイルシステム管理
                case LmFileType.FontFile:           // フォント
                    // 拡張グラフィックファイル
                case LmFileType.DxfFile:            // DXF
                case LmFileType.BmpFile:            // BMP
                case LmFileType.JpegFile:           // JPEG
                case LmFileType.HpglFile:           // HPGL
                case LmFileType.AlSettingFile:      // アライメント設定ファイル
                    // 単純ファイルコピー
                case LmFileType.VecFile:            // VEC
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// 指定した<params name="type">ファイルタイプ</params>が、フォントファイルならばtrue,
        /// それ以外は falseを返します。
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <returns>フォントファイルの拡張子ならtrue</returns>
        public static bool IsFontFileType(this LmFileType type)
        {
            return LmFileType.FontFile == type;
        }

        /// <summary>
        /// 指定した<params name="type">ファイルタイプ</params>が、中間データがサポートされているならばtrue,
        /// それ以外は falseを返します。
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <returns>中間データがサポートされているならばtrue</returns>
        public static bool IsIntermediateDataSupportedType(this LmFileType type)
        {
            // Only DxfFile qualifies; every other type, including the other graphic formats,
            // returns false.
            return (LmFileType.DxfFile == type);
        }

        public static string GetFileDialogFilter(this LmFileType types)
        {
            // Wraps the single type in an array and leaves out the all-files entry.
            return new[] { types }.GetFileDialogFilter(false);
        }

        public static string GetFileDialogFilter(this LmFileType[] types, bool includeAllFiles)
        {
            // Holds one (display name, extensions) pair per requested type, in the order the types
            // are given.
            var filters = new List<System.Tuple<string, string[]>>();

            foreach (var t in types)
            {
                var displayName = t.GetFileDialogFilterDisplayName();
                // Only visible extensions go into the filter, so hidden ones like ".bmd" are never
                // offered. A type without table entries contributes an empty array.
                var extensions = t.GetFileExtensions().ToArray();
                filters.Add(new System.Tuple<string, string[]>(displayName, extensions));
            }

            // Building the final filter string, including the optional all-files entry, is left to
            // FileDialogHelper.
            return FileDialogHelper.GetFileDialogFilter(filters, includeAllFiles);
        }

        private static string GetFileDialogFilterDisplayName(this LmFileType type)
        {
            // Starts from GetDisplayName as the default; the switch below replaces it with a
            // resource string for six types.
            string displayName = type.GetDisplayName();

            switch (type)
            {
                case LmFileType.VecFile:
                    displayName = Resources.RES_VecFileName;
                    break;

                case LmFileType.FontFile:
                    displayName = Resources.RES_FontFileName;
                    break;

                case LmFileType.DxfFile:
                    displayName = Resources.RES_DxfFileName;
                    break;

                case LmFileType.BmpFile:
                    displayName = Resources.RES_BmpFileName;
                    break;

                case LmFileType.JpegFile:
                    displayName = Resources.RES_JpegFileName;
                    break;

                case LmFileType.HpglFile:
                    displayName = Resources.RES_HpglFileName;
                    break;

                // These types, and any value not listed, keep the GetDisplayName text.
                case LmFileType.RootFile:
                case LmFileType.CommonFile:
                case LmFileType.MarkingFile:
                case LmFileType.ScriptFile:
                case LmFileType.EnvironmentFile:
                case LmFileType.BackgroundImage:
                case LmFileType.SystemBackupFile:
                case LmFileType.AlSettingFile:
                case LmFileType.TtdFile:
                case LmFileType.UnknownFile:
                    break;
            }
            return displayName;
        }

        /// <summary>
        /// 指定した<params name="type">ファイルタイプ</params>に対応する
        /// MarkingDataファイイルリストの種類を返します。
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <returns>対応するMarkingDataファイイルリストの種類</returns>
        public static ResourceType ToResourceType(this LmFileType type)
        {
            // The five graphic formats share the Logo kind. FontFile, ScriptFile and AlSettingFile
            // each map to their own kind, and everything else, TtdFile and UnknownFile included,
            // becomes Other.
            switch (type)
            {
                case LmFileType.VecFile:
                case LmFileType.DxfFile:
                case LmFileType.BmpFile:
                case LmFileType.JpegFile:
                case LmFileType.HpglFile:
                    return ResourceType.Logo;

                case LmFileType.FontFile:
                    return ResourceType.Font;

                case LmFileType.ScriptFile:
                    return ResourceType.Script;

                case LmFileType.AlSettingFile:
                    return ResourceType.AlSetting;

                default:
                    return ResourceType.Other;
            }
        }

        /// <summary>
        /// ファイルエントリー
        /// </summary>
        internal class FileEntry
        {
            /// <summary>
            /// コンストラクター
            /// </summary>
            /// <param name="fileType"></param>
            /// <param name="visible"></param>
            internal FileEntry(LmFileType fileType, bool visible = true)
            {
                // Visible defaults to true; only the table entries built with false are hidden.
                this.FileType = fileType;
                this.Visible = visible;
            }

            /// <summary>ファイルタイプ</summary>
            internal LmFileType FileType { get; private set; }

            /// <summary>表示対象かどうか</summary>
            internal bool Visible { get; private set; }
        }
    }
}
