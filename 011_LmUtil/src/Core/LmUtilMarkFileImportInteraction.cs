/*
 * Answers the core mark file import prompts without user input and records failures in an optional
 * result object. A null result means errors are still returned but not recorded.
 */
using LmCore;
using LmCore.Backup;
using LmCore.MarkingData;
using LmCore.Utility;
using System.Collections.Generic;

namespace LmUtil.Core
{
    internal class LmUtilMarkFileImportInteraction : IMarkFileImportInteraction
    {
        private readonly LmUtilMarkFileImportResult _result;

        public LmUtilMarkFileImportInteraction(LmUtilMarkFileImportResult result)
        {
            _result = result;
        }

        public bool ConfirmFilterResults(string userMessage)
        {
            var settings = LmUtilGlobalData.GetInstance().UserSettings;
            // A FunctionLimit of 0 in the user settings rejects the filter result and records a
            // user-cancel code. This reads UserSettings, which throws if settings were never
            // loaded.
            if (settings.FunctionLimit == 0)
            {
                // In case of error, break following addition.
                _result?.SetErrorCode(MarkFileImportErrorCode.ImportStopped_CanceledByUser);
                return false;
            }

            return true;
        }

        public void HandleError(MarkFileImportErrorCode code, string detail)
        {
            _result?.SetErrorCode(code);
        }

        /// <summary>
        /// Resource files are always overwritten without asking.
        /// </summary>
        public bool? ConfirmOverwriteResourceFile(ResourceFile resourceFile)
        {
            return true;
        }

        public bool ConfirmVecFileContents(IEnumerable<ResourceFile> resourceFiles, BwDoWorkEventContext bwContext)
        {
            // Checking stops at the first vec file with invalid contents, so only that first
            // failure is recorded.
            foreach (string path in LmUtilResourceFileUtil.TakeVecFilePath(resourceFiles))
            {
                if (!LmUtilResourceFileUtil.ValidateVecFileContents(path))
                {
                    _result?.SetErrorCode(MarkFileImportErrorCode.InvalidVecFileFormat);
                    return false;
                }
            }

            return true;
        }
    }
}
