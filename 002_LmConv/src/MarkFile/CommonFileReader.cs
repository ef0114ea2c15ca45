/*
 * Loads a common settings file from disk into an existing root file by passing its bytes to
 * MarkFileReader.ReadInto with the common file type.
 */
using System.IO;

using LmCore.Utility;

namespace LmConv.MarkFile {
    /// <summary>
    /// 共通設定ファイルを読み込み、その設定をルートファイルに加えます。
    /// </summary>
    public class CommonFileReader {
        /// <summary>
        /// ファイルの設定を <paramref name="rootFile"/> に加えます。ファイルが無い場合、共通設定ファイルでない場合は何もしません。
        /// </summary>
        /// <exception cref="EndOfStreamException">ファイルが途中で切れている場合</exception>
        public void Read(LmCore.MarkingData.RootFile rootFile, string path) {
            ThrowIf.Null(rootFile, nameof(rootFile));
            // An empty path is handled like a missing file.
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) {
                return;
            }

            MarkFileReader.ReadInto(rootFile, File.ReadAllBytes(path), MarkFileSpec.COMMON_FILE_TYPE);
        }
    }
}
