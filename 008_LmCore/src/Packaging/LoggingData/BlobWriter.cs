/*
 * Writes a headerless binary file by writing each byte array from GetBlobs one after another. A
 * derived class first decides through CanWrite whether there is anything to write, so that no file
 * is created for an empty log.
 */
using System.Collections.Generic;
using System.IO;
using LmCore.Utility;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// バイナリファイル書込クラス
    /// </summary>
    internal abstract class BlobWriter
    {
        /// <summary>
        /// 書込可否判定
        /// </summary>
        /// <returns>判定結果</returns>
        protected abstract bool CanWrite();

        /// <summary>
        /// バイナリ情報取得
        /// </summary>
        /// <returns>バイナリ情報</returns>
        protected abstract IEnumerable<byte[]> GetBlobs();

        /// <summary>
        /// インスタンス生成
        /// </summary>
        protected BlobWriter()
        {
        }

        /// <summary>
        /// 書込処理
        /// </summary>
        /// <param name="path">バイナリファイルのパス</param>
        /// <returns>書込要求の適正可否(書込可否判定結果)</returns>
        internal bool Write(string path)
        {
            // The path is checked before CanWrite, so an empty path throws even when there is
            // nothing to write.
            ThrowIf.NullOrEmpty(path, nameof(path));
            if (!CanWrite()) {
                // When CanWrite is false, the method returns false and the target file is neither
                // created nor truncated.
                return false;
            }
            // FileMode.Create replaces any existing file at the path.
            using (FileStream fileStream = WinFileSystemHelper.CreateFileStream(
                path,
                FileMode.Create,
                FileAccess.Write,
                FileShare.None
            ))
            using (var bw = new BinaryWriter(fileStream, EncodingBox.UTF8))
            {
                bw.Seek(0, SeekOrigin.Begin);
                foreach (var bytes in GetBlobs()) {
                    // The arrays are written with no length prefix or separator. This is the
                    // layout BlobReader splits back into fixed-size records.
                    bw.Write(bytes);
                }
                // Returns true once CanWrite passed, even if GetBlobs yielded nothing.
                return true;
            }
        }
    }
}
