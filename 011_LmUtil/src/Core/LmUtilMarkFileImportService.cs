/*
 * Adapts the shared mark-file import flow to this utility by overriding the hooks of
 * MarkFileImportServiceBase. Counts come from the LmUtilFileManager, and the logo-count check goes
 * through LmUtilResourceFileUtil. Resource and marking files are first staged in the send
 * subfolder of the working directory and then passed to SendFile. The hooks for a current file,
 * selection and registered resources do nothing or return null here. A send failure does not
 * throw; the hook returns false and, when a result object was given, records FileSendFailed on it.
 */
using System.Collections.Generic;
using LmCore;
using LmCore.Backup;
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Session;
using LmCore.Utility;

namespace LmUtil.Core
{
    internal class LmUtilMarkFileImportService : MarkFileImportServiceBase
    {
        /// <summary>
        /// Kept as the concrete type so the utility-specific calls (counts, counters, SendFile)
        /// stay available; the base receives the same object cast to FileManager.
        /// </summary>
        private readonly LmUtilFileManager _fileManager;
        /// <summary>
        /// May be null, so every write to it is guarded.
        /// </summary>
        private readonly LmUtilMarkFileImportResult _result;

        internal LmUtilMarkFileImportService(
            LmUtilFileManager fileManager, 
            LmUtilMarkFileImportInteraction interaction,
            LmUtilMarkFileImportResult result) : base((FileManager)fileManager, interaction)
        {
            _fileManager = fileManager;
            _result = result;
        }

        /// <summary>
        /// Both counts fall back to 0 when the file manager is null, instead of throwing.
        /// </summary>
        protected override uint GetAvailableCountNum() { return _fileManager?.GetAvailableCountNum() ?? 0; }

        protected override uint GetUsedCountNum(int fileNo) { return _fileManager?.GetUsedCountNum(fileNo) ?? 0; }

        /// <summary>
        /// No file is ever current here, so the base always sees null.
        /// </summary>
        protected override MarkingFile GetCurrentFile() { return null; }

        protected override bool OnValidateAddingLogoFileCount(IEnumerable<ResourceFile> logoFiles, out string errorMessage)
        {
            // The message is always left empty, so a false result carries no text, only the
            // outcome of the count-limit check.
            errorMessage = string.Empty;
            
            LmUtilResourceFileUtil resfUtil = LmUtilResourceFileUtil.GetInstance();
            return resfUtil.ValidateResourceFileCount(_fileManager, logoFiles);
        }

        protected override bool AddResourceFile(ResourceFile resourceFile)
        {
            LmUtilGlobalData gd = LmUtilGlobalData.GetInstance();
            // CreateSubDirectory runs before the try block, so its exception for an uncreatable
            // folder reaches the caller and does not become FileSendFailed.
            string sendDir = LmUtilSystemDirectory.CreateSubDirectory(gd.WorkingDirPath, LmUtilSystemDirectory.SendingDirName);

            try
            {
                string filepath = System.IO.Path.Combine(sendDir, resourceFile.InnerFileInfo.Filename);
                // A staged copy left over under the same name is removed first, because File.Copy
                // without overwrite fails when the target already exists.
                WinFileSystemHelper.TryDeleteFile(filepath);

                System.IO.File.Copy(resourceFile.InnerFilepath, filepath);
                // Resource files are sent with no display name and file number -1, together with
                // their type and original modification date.
                _fileManager.SendFile(filepath, null, -1, resourceFile.InnerFileInfo.FileType, resourceFile.DateModified);
                return true;
            }
            catch
            {
                // Any exception from the copy or the send ends here; the cause is dropped and only
                // the error code is kept.
                if (_result != null)
                    _result.SetErrorCode(MarkFileImportErrorCode.FileSendFailed);

                return false;
            }
        }
        protected override bool AddMarkingFile(MarkingFile markingFile)
        {
            LmUtilGlobalData gd = LmUtilGlobalData.GetInstance();
            string sendDir = LmUtilSystemDirectory.CreateSubDirectory(gd.WorkingDirPath, LmUtilSystemDirectory.SendingDirName);

            try
            {
                // Marking files are staged under their file number, e.g. file 12 becomes send\12,
                // so repeated imports of one number reuse the same path.
                string filepath = System.IO.Path.Combine(sendDir, markingFile.FileInfo.Fileno.ToString());
                WinFileSystemHelper.TryDeleteFile(filepath);
                new LmConv.MarkFile.MarkFileWriter().Write(markingFile, filepath);

                // The counter setting is updated before the send, so if SendFile then throws, this
                // update has already been made.
                _fileManager.UpdateCounterSetting(markingFile);

                _fileManager.SendFile(
                    filepath, 
                    markingFile.FileInfo.Filename, 
                    markingFile.FileInfo.Fileno, 
                    LmFileType.MarkingFile, 
                    markingFile.DateModified);
                return true;
            }
            catch
            {
                if (_result != null)
                    _result.SetErrorCode(MarkFileImportErrorCode.FileSendFailed);

                return false;
            }
        }
        /// <summary>
        /// Selecting does nothing, and every registered-resource lookup returns null.
        /// </summary>
        protected override void SelectCurrentFile(int fileNo) {}
        protected override ResourceFile GetRegisteredResourceFile(string fileName) { return null; }
    }
}
