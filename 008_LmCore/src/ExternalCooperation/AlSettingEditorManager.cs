/*
 * Launches the external AL setting editor, either on a working copy of an existing file (Edit) or
 * with a model name and serial so it can create a new one (Create). Both paths first require the
 * editor executable to exist, and both start it with the executable's own folder as working
 * directory. Edit deletes its working copy only once the editor reaches input idle, and
 * CleanupWorkingDirectories later removes any copies left behind.
 */
using System.Diagnostics;
using System.IO;
using LmCore.MarkingData;
using LmCore.Utility;

// AL設定エディタの呼出

namespace LmCore.ExternalCooperation
{
    public static class AlSettingEditorManager
    {
        #region Execution of AlSettingEditor

        public static void Edit(ResourceFile resource)
        {
            // Only the resource's inner file path is passed on, so the edit behaves exactly as for
            // a plain path.
            Edit(resource.InnerFilepath);
        }

        public static void Edit(string filePath)
        {
            LogWriter.Write(TraceEventType.Information);

            if (!CheckInstall() || !File.Exists(filePath))
            {
                return;
            }

            // The copy keeps the source file name and overwrites an earlier copy of the same name,
            // so the editor is handed the copy and not the original file.
            var editingFilePath = Path.Combine(SystemDirectory.GetAlSettingEditorWorkingDirectoryPath(), Path.GetFileName(filePath));
            WinFileSystemHelper.Copy(filePath, editingFilePath, overwrite: true);

            var cmdArg = $"-f \"{editingFilePath}\"";

            using (var proc = StartAlSettingEditor(cmdArg))
            {
                // If the process failed to start or does not become idle within 60 seconds, the
                // copy stays in the working directory until the next cleanup.
                if (proc != null &&
                    proc.WaitForInputIdle(milliseconds: 60_000))
                {
                    WinFileSystemHelper.DeleteFile(editingFilePath);
                }
            }
        }

        public static void Create(string serial)
        {
            LogWriter.Write(TraceEventType.Information);

            if (!CheckInstall())
            {
                return;
            }

            var modelName = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineModelNameForTools();

            string cmdArg = $"-t \"{modelName}\" " +
                            $"-s \"{serial}\"";

            // The returned process is disposed at once; Create does not wait for the editor.
            using (StartAlSettingEditor(cmdArg))
            {
            }
        }

        #endregion


        #region Essential Operation

        public static bool CheckInstall()
        {
            return File.Exists(SystemFile.GetAlSettingEditorExecutableFilePath());
        }

        private static Process StartAlSettingEditor(string cmdArg)
        {
            var exePath = SystemFile.GetAlSettingEditorExecutableFilePath();

            var workDir = Path.GetDirectoryName(exePath);

            return WinProcessHelper.StartProcess(
                exePath,
                cmdArg,
                workDir);
        }

        #endregion


        #region Clean up

        public static void CleanupWorkingDirectories()
        {
            var filter = "*" + LmFileType.AlSettingFile.GetFileExtension(false);

            var workDir = SystemDirectory.GetAlSettingEditorWorkingDirectoryPath();
            WinFileSystemHelper.DeleteFilesInDirectory(workDir, filter);

            var tempDir = SystemDirectory.GetTempDirectoryPath();
            WinFileSystemHelper.DeleteFilesInDirectory(tempDir, filter);
        }

        #endregion
    }
}
