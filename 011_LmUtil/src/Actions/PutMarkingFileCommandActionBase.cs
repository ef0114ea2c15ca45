/*
 * Shared base for the mark-file put actions, whose Import method runs the common pipeline. That
 * pipeline creates a temporary directory, reads through the caller's callback, validates the read
 * data and checks that the host can be updated. It then builds the import parameter through the
 * second callback and runs the import service. Failures from the service and known exceptions
 * become ResultCode values, and the temporary directory is deleted on every exit path.
 */
using System;
using LmData;
using LmCore.Packaging;
using LmCore.Backup;
using LmCore.Exceptions;
using LmCore.Utility;
using LmCore.Xml;
using LmUtil.Core;

namespace LmUtil.Actions
{
    /// <summary>
    /// Put-MarkFileコマンドアクションの基底クラス
    /// </summary>
    internal abstract class PutMarkingFileCommandActionBase : ICommandAction
    {
        public abstract ResultInfo Execute(CommandActionParameter actionParameter);

        /// <summary>
        /// Converts the import service's last error code; any value not listed maps to
        /// ResultCode.OK.
        /// </summary>
        protected static ResultCode ToResultCode(MarkFileImportErrorCode lastErrorCode)
        {
            switch (lastErrorCode)
            {
                case MarkFileImportErrorCode.ImportStopped_CanceledByUser:
                    return ResultCode.FunctionLimitError;
                case MarkFileImportErrorCode.InvalidCounterCount:
                    return ResultCode.ExceedNumOfCounter;
                case MarkFileImportErrorCode.InvalidMarkingDataCount:
                    return ResultCode.ExceedMarkingFileSetting;
                case MarkFileImportErrorCode.InvalidResourceFileCount:
                    return ResultCode.FailedAddingRefResources;
                case MarkFileImportErrorCode.InvalidVecFileFormat:
                    return ResultCode.VecFileFormatError;
                case MarkFileImportErrorCode.OverCapacity:
                    return ResultCode.ExceedClusterCapacity;
                case MarkFileImportErrorCode.FileSendFailed:
                    return ResultCode.FailedSendingFile;
                default:
                    return ResultCode.OK;
            }
        }

        /// <summary>
        /// Tries the read-error mapping first, then the send-error mapping. It returns null when
        /// neither knows the exception, and Import then rethrows.
        /// </summary>
        private static ResultCode? ToResultCode(LaserMarkerException markerException)
        {
            var markFileReadResultCode = LmUtilMarkFileUtil.ToResultCodeForRead(markerException);
            if (markFileReadResultCode.HasValue)
            {
                return markFileReadResultCode.Value;
            }
            var markFileSendResultCode = LmUtilMarkFileUtil.ToResultCodeForSend(markerException);
            if (markFileSendResultCode.HasValue)
            {
                return markFileSendResultCode.Value;
            }
            return null;
        }
        
        protected static ResultCode Import(
            Func<string, IFunctionLimitChecker, FileImportResult> getImportResult,
            LmUtilLaserMarker marker,
            Func<FileImportResult, MarkFileImportParameter> getImportParameter,
            out string additionalLog)
        {
            additionalLog = string.Empty;
            // Only a path is created here; the finally block deletes it whether Import returns or
            // throws.
            var decompressedDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.Unclassified);
            try
            {
                var impResult = getImportResult.Invoke(decompressedDir, FunctionLimitChecker.Current);
                // Read problems are reported before host status is checked, so an unreadable file
                // fails the same way regardless of the marker's state.
                var resultCode = LmUtilMarkFileUtil.ValidateReadData(impResult);
                if (ResultCode.OK != resultCode)
                {
                    return resultCode;
                }

                if (!marker.IsUpdateableHostStatus())
                {
                    return ResultCode.HostStatusError;
                }

                var fileManager = marker.GetFileManager();
                // The same result holder is shared by the interaction and the service. After a
                // failed import, the error code is read back from it.
                var impResultHolder = new LmUtilMarkFileImportResult();
                var interaction = new LmUtilMarkFileImportInteraction(impResultHolder);
                var importService = new LmUtilMarkFileImportService(fileManager, interaction, impResultHolder);

                // The parameter callback runs only after the read result has passed validation.
                var impParam = getImportParameter.Invoke(impResult);
                if (!importService.Import(impParam, null))
                {

                    return ToResultCode(impResultHolder.GetErrorCode());
                }

                return ResultCode.OK;
            }
            catch (Exception exp)
            {
                // A read exception found in the thrown exception wins over a LaserMarkerException;
                // its message is handed out through additionalLog.
                var parseException = exp.FindException<XMarkFileReadException>();
                if (null != parseException)
                {
                    additionalLog = parseException.Message;
                    return ResultCode.FailedDeserializingMarkingFile;
                }

                var resultCode = ToResultCode(exp.FindException<LaserMarkerException>());
                if (!resultCode.HasValue)
                {
                    // Exceptions that neither mapping recognises propagate with their original
                    // stack trace.
                    throw;
                }
                return resultCode.Value;
            }
            finally
            {
                WinFileSystemHelper.DeleteDirectory(decompressedDir);
            }
        }
    }
}
