/*
 * Exchanges command lines and file paths with external editors through the Win32 WM_COPYDATA
 * message. SendCopyData packs a string into a COPYDATASTRUCT and sends it to another window.
 * WndProc handles WM_COPYDATA arriving at a window: it moves each file whose path is received into
 * a temp directory and raises ResourceUpdated. CleanupWorkingDirectories clears the working
 * folders of both editors.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using LmCore.MarkingData;
using LmCore.Utility;

// 外部連携処理

namespace LmCore.ExternalCooperation
{
    public static class ExternalCooperationManager
    {
        private const uint WM_COPYDATA = 0x004A;

        /// <summary>
        /// 特定のウィンドウをアクティブにする
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// ウィンドウの状態を設定する
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// 対象のウィンドウがアイコン化されているかどうかを確認する
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// ウィンドウへメッセージ送信
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(
            IntPtr hWnd,
            uint msg,
            IntPtr wParam,
            ref TCOPYDATASTRUCT lParam);

        /// <summary>
        /// 名前とクラス名によってウィンドウを検索
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Raised with a null sender from WndProc; ReceivedFilePath holds the path as sent and
        /// SourceFilePath the path after the move, which is empty when the move failed.
        /// </summary>
        public static event EventHandler<ExternalFileEventArgs> ResourceUpdated;

        /// <summary>
        /// ウィンドウプロシージャー。
        /// </summary>
        public static IntPtr WndProc(
            IntPtr hwnd,
            int msg,
            IntPtr wParam,
            IntPtr lParam,
            ref bool handled)
        {
            if (msg == WM_COPYDATA)
            {
                // lpData is marshalled as a UTF-16 string, so the sent path arrives as a managed
                // string without reading cbData bytes by hand.
                var tcds = (TCOPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(TCOPYDATASTRUCT));

                if (tcds.cbData > 0)
                {
                    // 外部ソフトで変更された対象ファイルのフルパスが送られてくる。
                    // 一時的に受け取るファイルなので、
                    // 上書き等を避ける為に一時フォルダに移動してユーザに通知する。
                    var sourceFilePath = tcds.lpData;
                    var movedFilePath = MoveReceivedFileToTempDirectory(sourceFilePath);

                    OnResourceUpdated(sourceFilePath, movedFilePath);
                    // Returning 1 with handled set reports that the data was taken; messages with
                    // no data, or of any other kind, return 0 and leave handled untouched.
                    handled = true;

                    return new IntPtr(1);
                }
            }

            return new IntPtr(0);
        }

        public static void CleanupWorkingDirectories()
        {
            LogoEditorManager.CleanupWorkingDirectories();
            AlSettingEditorManager.CleanupWorkingDirectories();
        }

        /// <summary>
        /// 外部ソフトにコマンドラインを送る
        /// </summary>
        internal static int SendCopyData(IntPtr hWnd, int dwData, string cmdArg)
        {
            var tcds = new TCOPYDATASTRUCT
            {
                dwData = new IntPtr(dwData),

                cbData = (uint)((cmdArg.Length + 1) * 2),
                lpData = cmdArg
            };

            using (var proc = Process.GetCurrentProcess())
            {
                // SendMessage blocks until the target window has processed the message; this
                // process's main window handle goes in wParam, as WM_COPYDATA expects the sending
                // window there.
                var wndPtr = SendMessage(
                    hWnd,
                    ExternalCooperationManager.WM_COPYDATA,
                    proc.MainWindowHandle,
                    ref tcds);

                return wndPtr.ToInt32();
            }
        }

        private static void OnResourceUpdated(string receivedFilePath, string sourceFilePath)
        {
            ResourceUpdated?.Invoke(null, new ExternalFileEventArgs(receivedFilePath, sourceFilePath));
        }

        /// <summary>
        /// 外部連携により受け取ったファイルを一時フォルダに移動する。
        /// </summary>
        /// <param name="receivedFilePath">移動対象ファイルのフルパス</param>
        /// <returns>移動先のフルパス。
        /// 失敗時は空文字。</returns>
        private static string MoveReceivedFileToTempDirectory(string receivedFilePath)
        {
            // Starts empty so that a missing path, a missing file or a failed move all return an
            // empty string.
            var movedFilePath = string.Empty;

            if (!string.IsNullOrEmpty(receivedFilePath) && File.Exists(receivedFilePath))
            {
                var tempDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.ExternalCooperation);
                try
                {
                    var fileName = PathHelper.GetFileName(receivedFilePath);
                    movedFilePath = Path.Combine(tempDir, fileName);
                    File.Move(receivedFilePath, movedFilePath);
                }
                catch
                {
                    // On any failure the temp directory obtained for this file is deleted before
                    // the empty result is returned.
                    WinFileSystemHelper.DeleteDirectory(tempDir);
                    movedFilePath = string.Empty;
                }
            }

            return movedFilePath;
        }

        #region NestedType

        /// <summary>
        /// StructLayout属性。
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct TCOPYDATASTRUCT
        {
            /// <summary>
            /// Sequential layout mirrors the native COPYDATASTRUCT: a pointer-sized value, a byte
            /// count, then a pointer to the data; dwData carries the caller's message id.
            /// </summary>
            internal IntPtr dwData;
            internal uint cbData;

            [MarshalAs(UnmanagedType.LPWStr)]
            internal string lpData;
        }

        #endregion
    }
}
