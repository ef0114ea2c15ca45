/*
 * Implements ZIP compression and extraction with System.IO.Packaging, checking cancellation and
 * reporting progress through IsCancelRequested and ReportProgress called on this instance.
 * Compress recreates the archive and stores each input file as a part named only by its file name.
 * Uncompress clears the destination directory and writes each part back to a file there. Both step
 * a DecimatedProgressContext once per item, and they check cancellation and report only when that
 * progress changes. The cancel function and report action are properties assigned from outside,
 * never by this class.
 */
#region

#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.IO.Packaging;
using LmCore.Utility;
using static LmCore.Utility.WinFileSystemHelper;

#endregion

#endregion

namespace LmCore.Packaging
{
    internal class ZipPackageFile : ICompressedFileHandler, ICancellableInsideAsyncOperation, IReportableInsideAsyncOperation
    {
        #region 内部コンストラクタ

        internal ZipPackageFile()
        {
        }

        #endregion

        #region ICompressedFileHandler 実装

        public void Compress(string archiveFilePath, IEnumerable<string> pathList)
        {
            ThrowIf.NullOrEmpty(archiveFilePath, nameof(archiveFilePath));
            ThrowIf.Null(pathList, nameof(pathList));

            // A cancel before any work leaves an existing archive untouched.
            if (this.IsCancelRequested())
            {
                return;
            }

            this.ReportProgress(0);

            // NOTE - Package クラスを使用する前にファイルを削除しておく。
            DeleteFile(archiveFilePath);

            // Count enumerates pathList here, and the loop below enumerates it a second time.
            var fileCount = pathList.Count();

            // NOTE - 進捗を算出するために、ファイルの個数での等分割時の進捗率を使用する。
            // NOTE - 1move - begin
            if (0 >= fileCount)
            {
                this.ReportProgress(100);

                return;
            }
            // NOTE - 1move - end

            using (var progress = new DecimatedProgressContext(fileCount))
            {
                using (var package = Package.Open(archiveFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    foreach (var path in pathList)
                    {
                        // The directory part of the path is dropped, so two inputs with the same
                        // file name map to the same part URI.
                        var fileName = ".\\" + Path.GetFileName(path);
                        var uri = PackUriHelper.CreatePartUri(new Uri(fileName, UriKind.Relative));

                        // Removing an existing part lets the later of two same-named inputs
                        // replace the earlier one, because CreatePart throws for a part that
                        // already exists.
                        if (package.PartExists(uri))
                        {
                            package.DeletePart(uri);
                        }

                        var part = package.CreatePart(uri, string.Empty, CompressionOption.Normal);

                        using (var fileStream = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                        using (var partStream = part.GetStream())
                        {
                            CopyToStream(fileStream, partStream);
                        }

                        package.Flush();

                        // NOTE - 進捗を算出し、進捗率が変化した時にキャンセル要求の確認、通知(イベント発行)を行う。
                        if (progress.PerformStep())
                        {
                            if (this.IsCancelRequested())
                            {
                                // Returning here still disposes the package through the using
                                // block, so the parts added so far remain in the archive.
                                return;
                            }

                            var percentage = ProgressValueHelper.CalcPercentage(progress.GetProgress(), 0, 100);

                            this.ReportProgress(percentage);
                        }
                    }
                }
            }
        }

        public bool Uncompress(string archiveFilePath, string dstDirectoryPath)
        {
            ThrowIf.FileNotFound(archiveFilePath, nameof(archiveFilePath));
            ThrowIf.NullOrEmpty(dstDirectoryPath, nameof(dstDirectoryPath));

            if (this.IsCancelRequested())
            {
                return false;
            }

            // 指定したディレクトリから全てのファイルを削除しておく。
            this.ReportProgress(0);
            DeleteFilesInDirectory(dstDirectoryPath);

            // null means the package has no parts, true means every part was written, and false
            // means a cancel or any exception while opening or copying.
            var isExtracted = TryExtractByPackageClass(archiveFilePath, dstDirectoryPath);

            if (!isExtracted.HasValue)
            {
                // An empty package is reported as 100 percent and counted as success.
                this.ReportProgress(100);

                // ここに来ることは、まずない。処理が続けられないので、成功として抜ける。
                return true;
            }
            else
            {
                return isExtracted.Value;
            }
        }

        public bool Uncompress(string archiveFilePath, string dstDirectoryPath, IEnumerable<string> targetNames)
        {
            // Always throws NotSupportedException, whatever the arguments; the message includes
            // the archive path.
            throw new NotSupportedException("対応していないファイルです。: " + archiveFilePath);
        }

        #endregion

        #region ICancellableInsideAsyncOperation 実装

        Func<bool> ICancellableInsideAsyncOperation.CurrentCancelFunc { get; set; }

        #endregion

        #region IReportableInsideAsyncOperation 実装

        Action<ProgressChangedEventArgs> IReportableInsideAsyncOperation.CurrentReportProgressAction { get; set; }

        #endregion

        #region ヘルパー メソッド

        private void CopyToStream(Stream source, Stream target)
        {
            // Copies in 4 KiB chunks and stops only when Read returns 0 at end of stream.
            var sizeofBuffer = 4 * 1024;
            var buffer = new byte[sizeofBuffer];
            int bytesRead;

            while ((bytesRead = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                target.Write(buffer, 0, bytesRead);
            }
        }

        private bool? TryExtractByPackageClass(string archiveFilePath, string dstDirectoryPath)
        {
            try
            {
                using (var package = Package.Open(archiveFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var parts = package.GetParts();
                    var count = (parts != null) ? parts.Count() : 0;

                    // NOTE - 1move - begin
                    if ((parts == null) || (0 >= count))
                    {
                        return null;
                    }
                    // NOTE - 1move - end

                    using (var progress = new DecimatedProgressContext(count))
                    {
                        foreach (var part in parts)
                        {
                            // NOTE - .Uriプロパティから"\"を取り除き、圧縮するファイルのディレクトリ部分を削除したファイルパスを作成
                            var dstFilePath = System.IO.Path.Combine(dstDirectoryPath, Uri.UnescapeDataString(part.Uri.OriginalString.Substring(1)));

                            // FileMode.Create overwrites any file of the same name already in the
                            // destination.
                            using (var dstFileStream = WinFileSystemHelper.CreateFileStream(dstFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                            using (var partStream = part.GetStream())
                            {
                                CopyToStream(partStream, dstFileStream);
                            }

                            // NOTE - 進捗を算出し、進捗率が変化した時にキャンセル要求の確認、通知(イベント発行)を行う。
                            if (progress.PerformStep())
                            {
                                if (this.IsCancelRequested())
                                {
                                    // A cancel returns false, which Uncompress passes on as
                                    // failure; files written before the cancel stay in place.
                                    return false;
                                }

                                var percentage = ProgressValueHelper.CalcPercentage(progress.GetProgress(), 0, 100);

                                this.ReportProgress(percentage);
                            }
                        }
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
}
