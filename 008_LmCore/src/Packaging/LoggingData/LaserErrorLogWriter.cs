/*
 * Writes a LaserErrorLog as a headerless file through BlobWriter. Each stored array is converted
 * into 48 bytes.
 */
using System.Collections.Generic;
using LmConv.Common;
using LmCore.LoggingData;
using LmCore.Utility;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// レーザエラー記録アーカイブファイル書込クラス(145)
    /// </summary>
    internal class LaserErrorLogWriter : BlobWriter
    {
        private readonly LaserErrorLog _log;

        internal LaserErrorLogWriter(LaserErrorLog log)
        {
            _log = log;
        }

        protected override bool CanWrite()
        {
            // A null log or a zero count means no file is written.
            return (_log != null) && (0u < _log.GetCount());
        }

        protected override IEnumerable<byte[]> GetBlobs()
        {
            // Reached only after CanWrite passed, so _log is not null. A null Blobs list yields an
            // empty file.
            if (_log.Blobs == null) {
                yield break;
            }
            foreach (uint[] blob in _log.Blobs) {
                int size = 4 * 12;
                yield return OriginalFileUtil.GetBytes(blob, size);
            }
        }
    }
}
