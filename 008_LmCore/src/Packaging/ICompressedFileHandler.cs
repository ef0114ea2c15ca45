/*
 * Archive compression and extraction contract, also inheriting the two async-operation interfaces.
 */
using LmCore.Utility;
using System.Collections.Generic;
namespace LmCore.Packaging {
    interface ICompressedFileHandler : ICancellableInsideAsyncOperation, IReportableInsideAsyncOperation {

        /// <summary>
        /// Packs the listed paths into the archive at archiveFilePath.
        /// </summary>
        void Compress(string archiveFilePath, IEnumerable<string> pathList);

        /// <summary>
        /// Unlike the overload below, takes no target names; the bool reports the outcome.
        /// </summary>
        bool Uncompress(string archiveFilePath, string dstDirectoryPath);

        /// <summary>
        /// 指定したアーカイブ形式のファイルを解凍します。
        /// </summary>
        /// <param name="archiveFilePath">解凍対象のファイルのフルパス</param>
        /// <param name="dstDirectoryPath">解凍先のディレクトリの絶対パス</param>
        /// <param name="targetNames">アーカイブ内のファイル名のコレクション(ディレクトリも指定可能)</param>
        bool Uncompress(string archiveFilePath, string dstDirectoryPath, IEnumerable<string> targetNames);
    }
}
