/*
 * Maps NaviFileType values to file extensions and backup directory names, and classifies paths
 * against those mappings. Two lists built in the static constructor hold the mappings. The lookup
 * methods filter these lists by type, the validation methods test a path's extension against them,
 * and the dialog-filter methods pass each type's display name and extensions to FileDialogHelper.
 * Only GetFileType consults the file system: it asks whether the path is a directory, then matches
 * either a folder name or an extension, and list order decides which match wins.
 */
namespace LmCore {
    using LmCore.Utility;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public static class NaviFileTypeExtensions {
        static NaviFileTypeExtensions() {
            #region -- 拡張子リスト --
            // Each type appears once here, so GetFileExtensions returns at most one item, for
            // example ".lzb" for BackupFile3.
            FileExtensions = new List<Tuple<NaviFileType, string>>() {
                Tuple.Create(NaviFileType.MarkerFile, ".lms"),
                Tuple.Create(NaviFileType.MarkerFile3, ".lzs"),
                Tuple.Create(NaviFileType.BackupFile, ".lmb"),
                Tuple.Create(NaviFileType.BackupFile3, ".lzb"),
                Tuple.Create(NaviFileType.NlmFile, ".nlm"),
                Tuple.Create(NaviFileType.ZlmFile, ".zlm"),
                Tuple.Create(NaviFileType.FileConversionLogFile, ".log"),
                Tuple.Create(NaviFileType.TsvFile, ".tsv"),
                Tuple.Create(NaviFileType.XmlFile, ".xml"),
            };
            #endregion

            #region -- フォルダ名リスト --
            // Item3 true means the parent folder's name is matched instead of the folder's own
            // name. A folder directly inside SOLSAVIA_BKUP is SolsaviaBkupDirectory, but
            // SOLSAVIA_BKUP itself is not.
            DirectoryNames = new List<Tuple<NaviFileType, string, bool>>() {
                Tuple.Create(NaviFileType.SolsaviaBkupDirectory, "SOLSAVIA_BKUP", true),
                Tuple.Create(NaviFileType.SolsaviaBackupDirectory, "SOLSAVIA_BACKUP", true),
            };
            #endregion
        }

        /// <summary>
        /// 拡張子リスト
        /// </summary>
        private static List<Tuple<NaviFileType, string>> FileExtensions { get; set; }


        /// <summary>
        /// ディレクトリ名リスト
        /// </summary>
        private static List<Tuple<NaviFileType, string, bool>> DirectoryNames { get; set; }


        /// <summary>
        /// 指定した<params name="type">ファイルタイプ</params>の拡張子一覧を取得する。<br/>
        /// 拡張子は先頭の「.」付きで列挙する。
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <returns>拡張子列挙.</returns>
        public static string[] GetFileExtensions(this NaviFileType type) {
            var result = from i in FileExtensions
                         where (i.Item1 == type)
                         select i.Item2;

            // Results keep list order; a type not in the list, such as a directory type, gives an
            // empty array.
            return result.ToArray();
        }

        /// <summary>
        /// 指定した<params name="type">ファイルタイプ</params>の拡張子を取得する。<br/>
        /// 拡張子は先頭の「.」付きで列挙する。
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <returns>拡張子.</returns>
        public static string GetFileExtension(this NaviFileType type) {
            var extensions = type.GetFileExtensions();
            // Returns an empty string rather than null when the type has no extension.
            return (extensions.FirstOrDefault() ?? string.Empty);
        }

        /// <summary>
        /// 指定した<params name="type">ファイルタイプ</params>のディレクトリ名一覧を取得する。<br/>
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <returns>ディレクトリ名.</returns>
        public static string[] GetDirectoryNames(this NaviFileType type) {
            var result = from i in DirectoryNames
                         where (i.Item1 == type)
                         select i.Item2;

            // Only the two backup directory types have names; every file type gets an empty array.
            return result.ToArray();
        }

        /// <summary>
        /// 指定した<params name="type">ファイルタイプ</params>のディレクトリ名を取得する。<br/>
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <returns>ディレクトリ名.</returns>
        public static string GetDirectoryName(this NaviFileType type) {
            var names = type.GetDirectoryNames();
            // For example, SolsaviaBackupDirectory gives "SOLSAVIA_BACKUP", and any file type
            // gives an empty string.
            return (names.FirstOrDefault() ?? string.Empty);
        }

        /// <summary>
        /// 指定した<params name="path">拡張子</params>が、指定した<params name="types">ファイルタイプ</params>として
        /// 正しいかどうかを判定する。
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        /// <param name="path">ファイルパス</param>
        /// <returns>正し場合true</returns>
        public static bool IsValidExtension(this NaviFileType type, string path) {
            // The argument is a path, not a bare extension: "JOB.LMS" gives ".lms".
            var extension = Path.GetExtension(path).ToLower();     // 拡張子を取得

            var extensions = type.GetFileExtensions();
            // The comparison also ignores case, so MarkerFile accepts the example above.
            return extensions.Any((i) => (string.Compare(i, extension, true) == 0));
        }

        /// <summary>
        /// 指定した<params name="path">拡張子</params>が、指定した<params name="types">ファイルタイプ</params>として
        /// 正しいかどうかを判定する。
        /// </summary>
        /// <param name="types">ファイルタイプ</param>
        /// <param name="path">ファイルパス</param>
        /// <returns>正し場合true</returns>
        public static bool IsValidExtension(this IEnumerable<NaviFileType> types, string path) {
            var result = false;

            // A null sequence is treated like an empty one and yields false; the loop stops at the
            // first type that accepts the path.
            if (types != null) {
                foreach (var t in types) {
                    if (t.IsValidExtension(path)) {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 指定したパスがファイルシステムの何かをファイルシステムから調査して取得します。
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <returns>指定したパスのファイルタイプ</returns>
        public static NaviFileType GetFileType(string path) {
            // A null answer means the kind of path could not be determined, and the method then
            // falls through to UnknownFile.
            var isDirectory = WinFileSystemHelper.PathIsDirectory(path);
            if (isDirectory.HasValue) {
                if (isDirectory.Value) {
                    // ディレクトリ
                    var directory = new DirectoryInfo(path);
                    foreach (var e in DirectoryNames) {
                        // A directory with no parent, such as a drive root, supplies null here.
                        // That null is compared as an empty string, so it matches no entry.
                        var name = e.Item3 ?
                            directory.Parent?.Name :
                            directory.Name;
                        // The first matching entry wins, so list order decides the result when
                        // more than one entry could match.
                        if (e.Item2.CompareOrdinalIgnoreCase(name ?? string.Empty)) {
                            return e.Item1;
                        }
                    }
                }
                else {
                    // ファイル
                    var extension = path.GetExtension();
                    // Files are classified by extension alone; the file's content is not read.
                    foreach (var e in FileExtensions) {
                        if (e.Item2.CompareOrdinalIgnoreCase(extension)) {
                            return e.Item1;
                        }
                    }
                }
            }

            // Reached for paths whose kind cannot be determined, for directories whose names match
            // no entry, and for files with unlisted extensions.
            return NaviFileType.UnknownFile;
        }

        public static string GetFileDialogFilter(this NaviFileType type) {
            return new[] { type }.GetFileDialogFilter(false);
        }

        public static string GetFileDialogFilter(this IEnumerable<NaviFileType> types, bool includeAllFiles) {
            var filters = new List<System.Tuple<string, string[]>>();

            // A null type list produces an empty filter list, so the helper receives no per-type
            // entries.
            if (types != null) {
                foreach (var t in types) {
                    // Unlike the LmFileType version, the display name comes straight from
                    // GetDisplayName, with no resource overrides.
                    var displayName = t.GetDisplayName();
                    var extensions = t.GetFileExtensions();
                    filters.Add(new System.Tuple<string, string[]>(displayName, extensions));
                }
            }

            return FileDialogHelper.GetFileDialogFilter(filters, includeAllFiles);
        }
    }
}
