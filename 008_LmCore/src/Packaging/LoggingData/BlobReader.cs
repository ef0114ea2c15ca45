/*
 * Reads a headerless binary file made of back-to-back records of one fixed size and turns them
 * into a result. A derived class supplies the record size through GetByteLength and builds the
 * result from the list of raw records through Create. Read gives null for a missing file or one
 * with no whole record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LmCore.Utility;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// バイナリファイル読込クラス
    /// </summary>
    /// <typeparam name="TResult">最終結果の型</typeparam>
    internal abstract class BlobReader<TResult>
        where TResult : class
    {
        /// <summary>
        /// バイナリサイズ取得
        /// </summary>
        /// <returns>バイナリサイズ</returns>
        protected abstract int GetByteLength();

        /// <summary>
        /// 読み込んだバイナリ情報から最終結果を生成
        /// </summary>
        /// <param name="blobs">読み込んだバイナリ情報</param>
        /// <returns>生成した最終結果</returns>
        protected abstract TResult Create(IEnumerable<byte[]> blobs);

        /// <summary>
        /// インスタンス生成
        /// </summary>
        protected BlobReader()
        {
        }

        /// <summary>
        /// 読込処理
        /// </summary>
        /// <param name="path">バイナリファイルのパス</param>
        /// <returns>生成した最終結果</returns>
        internal TResult Read(string path)
        {
            // A null or empty path, or a file that does not exist, gives null without opening
            // anything.
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) {
                return null;
            }
            using (FileStream fileStream = WinFileSystemHelper.CreateFileStream(
                path,
                FileMode.Open,
                FileAccess.Read,
                FileShare.Read
            ))
            using (BinaryReader br = new BinaryReader(fileStream, EncodingBox.UTF8)) {
                br.Seek(0, SeekOrigin.Begin);
                var list = new List<byte[]>();
                int blobSize = GetByteLength(); /* 80 or 48 */
                // Records are read until a short read occurs. For a 200-byte file with 80-byte
                // records, this gives two records, and the trailing 40 bytes are dropped.
                while (true) {
                    byte[] blob = br.ReadBytes(blobSize);
                    int length = blob?.Length ?? 0;
                    if (blobSize != length) {
                        break;
                    }
                    list.Add(blob);
                }
                // Create is called only when at least one whole record was read. An empty or
                // too-short file gives null.
                return (0 < list.Count) ? Create(list) : null;
            }
        }
    }
}
