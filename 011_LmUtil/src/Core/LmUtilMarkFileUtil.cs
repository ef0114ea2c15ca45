/*
 * Maps import results and marker exception codes to ResultCode values for the read and send steps
 * of mark-file handling. The two exception mappers return null for any code they do not list, so a
 * caller can fall back to its own handling. RetrieveMarkingFile turns a file fetch into a
 * ResultCode.
 */
using LmCore.Backup;
using LmCore.Exceptions;
using LmCore.Packaging;
using LmCore.Session;
using LmCore.Utility;

namespace LmUtil.Core
{
    internal static class LmUtilMarkFileUtil
    {
        internal static ResultCode ValidateReadData(FileImportResult imptResult)
        {
            if (imptResult == null) return ResultCode.FailedDeserializingMarkingFile;
            if (imptResult.GetMarkFile() == null) return ResultCode.FailedDeserializingMarkingFile;
            // A file whose spec version is newer than the current one is rejected as a version
            // error even though it deserialized.
            if (SpecVersion.Current.IsNewerVersion(imptResult.GetSpecVersion())) return ResultCode.FileVersionError;

            return ResultCode.OK;
        }

        /// <summary>
        /// Returns null for a null exception and for any code other than E1006 and E2501.
        /// </summary>
        internal static ResultCode? ToResultCodeForRead(LaserMarkerException markerException)
        {
            if (markerException != null)
            {
                switch (markerException.Code)
                {
                    case "E1006":
                        return ResultCode.FailedDeserializingMarkingFile;
                    case "E2501":
                        return ResultCode.FailedDeserializingMarkingFile;
                }
            }
            return null;
        }
        
        internal static ResultCode? ToResultCodeForSend(LaserMarkerException markerException)
        {
            if (markerException != null)
            {
                switch (markerException.Code)
                {
                    case "E2122":
                        return ResultCode.ExceedClusterCapacity;
                    // E1103 and E2203 fall through to the same result.
                    case "E1103":
                    case "E2203":
                        return ResultCode.FailedSendingFile;
                }
            }
            return null;
        }

        /// <summary>
        /// A false from RetrieveFile means FileNotExist, and any exception means FailedGettingFile.
        /// </summary>
        internal static ResultCode RetrieveMarkingFile(LmUtilFileManager fileManager, string filePath, LmFileInfo fileInfo)
        {
            try
            {
                if (!fileManager.RetrieveFile(filePath, fileInfo))
                {
                    return ResultCode.FileNotExist;
                }
            }
            catch
            {
                return ResultCode.FailedGettingFile;
            }
            return ResultCode.OK;
        }
    }
}
