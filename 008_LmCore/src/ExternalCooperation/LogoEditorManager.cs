/*
 * Opens a file in the external logo editor through a copy placed in a per-model working directory.
 * If an editor process is already running, the command line goes to its window by WM_COPYDATA
 * instead of starting a second instance; otherwise a new process is started with the same
 * arguments. In both cases the copy is deleted only after the editor reaches input idle, and
 * CleanupWorkingDirectories removes leftovers for every supported model.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;

// CAD編集画面を開く、編集画面では開いているファイルのみを編集する

namespace LmCore.ExternalCooperation
{
    public static class LogoEditorManager
    {
        /// <summary>
        /// ロゴエディタのウィンドウクラス名
        /// </summary>
        private static readonly string LOGOEDIT_CLASS_NAME = "TLogoForm.UnicodeClass";

        /// <summary>
        /// Message id placed in dwData of the WM_COPYDATA sent to the editor window.
        /// </summary>
        private const int DEF_MSGID_LOGOEDIT_COMMNAD = 2;


        #region Execution of LogoEditor

        public static void Edit(string filePath)
        {
            LogWriter.Write(TraceEventType.Information);

            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return;
            }

            if (!CheckInstall())
            {
                return;
            }

            var modelName = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineModelNameForTools();
            // An empty path ends the edit before anything is copied.
            var sharePath = SystemDirectory.PrepareLogoEditorWorkingDirectoryPath(modelName);

            if (string.IsNullOrEmpty(sharePath))
            {
                return;
            }

            var fileName = Path.GetFileName(filePath);
            var share = Path.Combine(sharePath, fileName);
            WinFileSystemHelper.Copy(filePath, share, overwrite: true);

            // The editor receives this relative path, such as ".\X\CAD\a.vec" for model "X" and
            // file "a.vec", not the full path of the copy.
            var shareFilePath = Path.Combine(
                ".",
                modelName,
                "CAD",
                fileName);

            var moduleCmdArg = $"-t \"{modelName}\"";
            var targetCmdArg = $"-f \"{shareFilePath}\"";

            var cmdArg = string.Join(" ", moduleCmdArg, targetCmdArg);

            var isSuccessSend = SendMessageIfLaunched(cmdArg, share, out var isLaunchedAny);
            // When a process is running but its window was not found, nothing is sent and no new
            // editor starts; the copy stays until the next cleanup.
            if (isSuccessSend || isLaunchedAny)
            {
                // プロセス起動状態ならコマンドライン送信済み。
                return;
            }

            using (var proc = StartLogoEditor(cmdArg))
            {
                DeleteSharedFile(proc, share);
            }
        }

        /// <summary>
        /// Looks up processes by the executable's file name without extension; isLaunchedAny
        /// reports whether any exist, and the return value whether the command line was actually
        /// sent.
        /// </summary>
        private static bool SendMessageIfLaunched(string cmdArg, string sharePath, out bool isLaunchedAny)
        {
            // プロセス起動中なら1個以上。
            var procs = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(SystemFile.GetLogoEditorExecutableFilePath()));
            if (procs == null || procs.Length == 0)
            {
                isLaunchedAny = false;
                return false;
            }

            try
            {
                // プロセス起動中ならウィンドウハンドルを取得する。
                isLaunchedAny = true;
                IntPtr hWnd = ExternalCooperationManager.FindWindow(LOGOEDIT_CLASS_NAME, null);
                if (hWnd == IntPtr.Zero)
                {
                    return false;
                }

                // プロセス起動中ならコマンドライン送信する。
                ExternalCooperationManager.SendCopyData(hWnd, DEF_MSGID_LOGOEDIT_COMMNAD, cmdArg);

                // プロセス起動状態なら即消しておく。起動失敗する程度の時間では測りづらいが。
                DeleteSharedFile(procs.ElementAt(0), sharePath);

                return true;
            }
            finally
            {
                // Every Process returned by GetProcessesByName is disposed, whichever way the
                // method exits.
                foreach (var proc in procs)
                {
                    proc.Dispose();
                }
            }
        }

        private static void DeleteSharedFile(Process process, string path)
        {
            // A null process, or one not idle within 60 seconds, leaves the file in place.
            if (process != null && process.WaitForInputIdle(60000))
            {
                WinFileSystemHelper.DeleteFile(path);
            }
        }

        #endregion


        #region Essential Method

        public static bool CheckInstall()
        {
            return File.Exists(SystemFile.GetLogoEditorExecutableFilePath());
        }

        private static Process StartLogoEditor(string cmdArg)
        {
            var exePath = SystemFile.GetLogoEditorExecutableFilePath();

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
            // ModelNameForTools values are deduplicated so that a working directory shared by
            // several machines is cleaned once.
            var modelNames = MachineParameterProvider.GetInstance()
                                                     .GetSupportedMachines()
                                                     .Select(m => m.ModelNameForTools)
                                                     .Distinct();
            var workDirs = modelNames.Select(m => SystemDirectory.GetLogoEditorWorkingDirectoryPath(m));

            var filter = "*" + LmFileType.VecFile.GetFileExtension(false);

            foreach (var workDir in workDirs)
            {
                WinFileSystemHelper.DeleteFilesInDirectory(workDir, filter);
            }
        }

        #endregion
    }
}
