/*
 * Forwards compression and extraction to a handler supplied at construction, and also offers
 * static checks for the ZIP local file header signature. Compress and the two-argument Uncompress
 * run the handler call inside two using blocks. One is a cancellation context built from the
 * handler and this instance. The other is a progress context built from the handler and this
 * instance's current report action. Both contexts are disposed when the call returns or throws.
 */
#region

#region

using System;
using System.ComponentModel;
using System.IO;
using LmCore.Utility;
using static LmCore.Utility.WinFileSystemHelper;

#endregion

#endregion

namespace LmCore.Packaging
{
    internal class CompressedFile : ICompressedFileHandler, ICancellableInsideAsyncOperation, IReportableInsideAsyncOperation
    {
        #region

        private const uint ZIP_SIGNATURE = 0x04034B50; // PK 0x03 0x04
        private const int ZIP_SIGNATURE_LEN = 4; // sizeof(UInt32);

        #endregion

        /// <summary>
        /// Receives every call; a null value is caught only when a method runs, not in the
        /// constructor.
        /// </summary>
        private readonly ICompressedFileHandler _handler;

        #region 内部コンストラクタ

        internal CompressedFile(ICompressedFileHandler handler)
        {
            _handler = handler;
        }

        #endregion

        #region ICompressedFileHandler 実装

        public void Compress(string archiveFilePath, System.Collections.Generic.IEnumerable<string> pathList)
        {
            ThrowIf.Null(_handler, nameof(_handler));

            // Both casts throw InvalidCastException if the handler does not also implement the
            // cancellable and reportable interfaces.
            using (new CancellableInsideAsyncOperationContext((ICancellableInsideAsyncOperation)_handler, this))
            using (new ReportableInsideAsyncOperationContext((IReportableInsideAsyncOperation)_handler, ((IReportableInsideAsyncOperation)this).CurrentReportProgressAction))
            {
                _handler.Compress(archiveFilePath, pathList);
            }
        }

        public bool Uncompress(string archiveFilePath, string dstDirectoryPath)
        {
            ThrowIf.Null(_handler, nameof(_handler));

            using (new CancellableInsideAsyncOperationContext((ICancellableInsideAsyncOperation)_handler, this))
            using (new ReportableInsideAsyncOperationContext((IReportableInsideAsyncOperation)_handler, ((IReportableInsideAsyncOperation)this).CurrentReportProgressAction))
            {
                return _handler.Uncompress(archiveFilePath, dstDirectoryPath);
            }
        }

        public bool Uncompress(string archiveFilePath, string dstDirectoryPath, System.Collections.Generic.IEnumerable<string> targetNames)
        {
            ThrowIf.Null(_handler, nameof(_handler));

            // Calls the handler directly, without the cancellation and progress contexts that the
            // other two methods set up.
            return _handler.Uncompress(archiveFilePath, dstDirectoryPath, targetNames);
        }

        #endregion

        #region ICancellableInsideAsyncOperation 実装

        Func<bool> ICancellableInsideAsyncOperation.CurrentCancelFunc { get; set; }

        #endregion

        #region IReportableInsideAsyncOperation 実装

        Action<ProgressChangedEventArgs> IReportableInsideAsyncOperation.CurrentReportProgressAction { get; set; }

        #endregion

        #region ヘルパー メソッド

        internal static bool IsZipFile(string path)
        {
            ThrowIf.FileNotFound(path, nameof(path));

            using (var stream = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return IsValidZipSignature(stream);
            }
        }

        internal static bool IsValidZipSignature(Stream stream)
        {
            ThrowIf.Null(stream, nameof(stream));

            // Rewinding first means the check ignores the current position and needs a seekable
            // stream; afterwards the stream is left just past the fourth byte.
            stream.Seek(0, SeekOrigin.Begin);

            var sig = new byte[ZIP_SIGNATURE_LEN];
            var length = stream.Read(sig, 0, sig.Length);

            // A stream shorter than four bytes, including an empty one, is treated as not being a
            // ZIP file.
            if (sig.Length != length)
            {
                return false;
            }

            // BitConverter uses the machine byte order, so on little-endian hardware the bytes 50
            // 4B 03 04 give 0x04034B50.
            var zipSig = BitConverter.ToUInt32(sig, 0);

            if (ZIP_SIGNATURE != zipSig)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
