/*
 * Checks whether a marking file built from the input matches the file with the same number stored
 * on the marker, by comparing MD5 hashes of the two. Subclasses implement Execute, pass an import
 * delegate to Verify, and turn the returned code and text into a result with ToResultInfo. Verify
 * imports into a temporary directory and validates the data. It then rewrites the imported marking
 * file into a packing subdirectory of the working directory and hashes it, then retrieves the
 * marker's copy into a retrieving subdirectory and hashes that. Each directory it creates is
 * deleted in a finally block, so nothing is left behind on early return or exception.
 */
using LmConv.MarkFile;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Session;
using LmCore.Utility;
using LmUtil.Core;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace LmUtil.Actions {
    internal abstract class VerifyMarkingFileCommandActionBase : ICommandAction {
        public abstract ResultInfo Execute(CommandActionParameter actionParameter);

        /// <summary>
        /// Maps a marker exception to the read-side result code, or to null when the mapping gives
        /// no code. Null tells Verify to rethrow the exception.
        /// </summary>
        private static ResultCode? ToResultCode(LaserMarkerException markerException) {
            var result = LmUtilMarkFileUtil.ToResultCodeForRead(markerException);
            if (result.HasValue) {
                return result.Value;
            }
            return null;
        }

        /// <summary>
        /// The delegate receives the temporary directory path and the current function limit
        /// checker. The first non-OK code from validation, file lookup or retrieval is returned. In
        /// that case outputText stays empty.
        /// </summary>
        protected static ResultCode Verify(Func<string, IFunctionLimitChecker, FileImportResult> getImportResult, LmUtilLaserMarker marker, int fileNo, out string outputText) {
            outputText = string.Empty;
            string tempDirPath = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.ReadFile);
            try {
                FileImportResult imptResult = getImportResult(tempDirPath, FunctionLimitChecker.Current);
                ResultCode code = LmUtilMarkFileUtil.ValidateReadData(imptResult);
                if (code != ResultCode.OK) {
                    return code;
                }
                string workingDir = LmUtilGlobalData.GetInstance().WorkingDirPath;
                byte[] inputHash;
                // The input hash is computed before the marker is queried. Both sides are then
                // hashed as written files, so the comparison is between serialized files and not
                // in-memory objects.
                ComputeHashOfMarkingFileFromInput(fileNo, imptResult, workingDir, out inputHash);
                var fileManager = marker.GetFileManager();
                byte[] markerHash;
                ResultCode code2 = ComputeHashOfMarkingFileFromMarker(fileNo, fileManager, workingDir, out markerHash);
                if (code2 != ResultCode.OK) {
                    return code2;
                }
                ResultCode result = ResultCode.OK;
                // The hashes are compared byte by byte. On a mismatch the method still fills
                // outputText with both hashes, so the difference can be shown.
                if (!Enumerable.SequenceEqual(markerHash, inputHash)) {
                    result = ResultCode.MarkFileHashMismatch;
                }
                outputText = LmUtilTextFormatter.FormatHash(markerHash, inputHash);
                return result;
            } catch (Exception exception) {
                // If a LaserMarkerException is found in the thrown exception and maps to a code,
                // that code is returned. Any other exception propagates.
                var code3 = ToResultCode(exception.FindException<LaserMarkerException>());
                if (code3 != null) {
                    return code3.GetValueOrDefault();
                }
                throw exception;
            } finally {
                // This runs on success, on early return and on exception, so the import directory
                // never outlives the call.
                WinFileSystemHelper.DeleteDirectory(tempDirPath);
            }
        }

        /// <summary>
        /// Only OK and hash-mismatch results carry the hash text, shown on the console, written to
        /// the log and returned with the exit code. Every other code yields a bare ResultInfo with
        /// no text.
        /// </summary>
        protected static ResultInfo ToResultInfo(ResultCode code, string outputText) {
            if (code == ResultCode.OK || code == ResultCode.MarkFileHashMismatch) {
                return new ResultInfo(code) {
                    OutputMode = ResultOutputMode.ConsoleOnly | ResultOutputMode.LogOnly | ResultOutputMode.ConsoleTextWithExitCode,
                    ConsoleOutputText = outputText
                };
            }
            return new ResultInfo(code);
        }

        private static void ComputeHashOfMarkingFileFromInput(int fileNo, FileImportResult imptResult, string workingDir, out byte[] hash) {
            MarkingFile markFile = imptResult.GetMarkFile();
            ScriptHelper.UpdateScript(markFile);
            var dirPackingBase = LmUtilSystemDirectory.CreateEmptySubDirectory(workingDir, LmUtilSystemDirectory.PackingDirName);
            try {
                // The rewritten file is named after the file number, for example 5 becomes "5",
                // inside a freshly emptied packing directory.
                string packingPath = Path.Combine(dirPackingBase, fileNo.ToString());
                new MarkFileWriter().Write(markFile, packingPath);
                hash = ComputeHash(packingPath);
            } finally {
                WinFileSystemHelper.DeleteDirectory(dirPackingBase);
            }
        }

        private static ResultCode ComputeHashOfMarkingFileFromMarker(int fileNo, LmUtilFileManager fileManager, string workingDir, out byte[] hash) {
            hash = null;
            var fileInfos = fileManager.GetMarkingFileInfos();
            // The first entry with a matching number is used. When none exists, FileNotExist is
            // returned before any retrieving directory is created.
            var fileInfo = fileInfos.FirstOrDefault(f => f.Fileno == fileNo);
            if (fileInfo == null) {
                return ResultCode.FileNotExist;
            }
            var dirRetrieving = LmUtilSystemDirectory.CreateEmptySubDirectory(workingDir, LmUtilSystemDirectory.RetrievingDirName);
            try {
                var markFilePath = Path.Combine(dirRetrieving, WorkgroupSynchronizer.GetWinFileName(fileInfo));
                var code = LmUtilMarkFileUtil.RetrieveMarkingFile(fileManager, markFilePath, fileInfo);
                if (code != ResultCode.OK) {
                    return code;
                }
                hash = ComputeHash(markFilePath);
                return ResultCode.OK;
            } finally {
                WinFileSystemHelper.DeleteDirectory(dirRetrieving);
            }
        }

        /// <summary>
        /// Produces the 16-byte MD5 of the whole file contents. The file is opened read-only and
        /// other readers may share it.
        /// </summary>
        private static byte[] ComputeHash(string path) {
            using (FileStream fsIn = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                using (var md5 = new MD5CryptoServiceProvider()) {
                    return md5.ComputeHash(fsIn);
                }
            }
        }
    }
}
