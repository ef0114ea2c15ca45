/*
 * Keeps only the most recent import error code; each new code overwrites the one before it.
 */
using LmCore.Backup;

namespace LmUtil.Core
{
    internal class LmUtilMarkFileImportResult
    {
        private MarkFileImportErrorCode _lastErrorCode;

        internal void SetErrorCode(MarkFileImportErrorCode code)
        {
            _lastErrorCode = code;
        }

        internal MarkFileImportErrorCode GetErrorCode()
        {
            return _lastErrorCode;
        }
    }
}
