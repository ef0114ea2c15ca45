/*
 * Starts an external program with a file name, arguments and working directory, and returns the
 * running Process for the caller to own. If setting up or starting the process throws, the Process
 * is disposed and null is returned instead.
 */
using System.Diagnostics;

namespace LmCore.Utility {
    internal static class WinProcessHelper {
        /// <summary>
        /// アプリケーションを実行します。
        /// </summary>
        /// <param name="fileName">アプリケーション名(ファイル名(ファイル拡張子)または、フルパス指定)を指定します。</param>
        /// <param name="aguments">アプリケーションに渡すコマンドライン引数</param>
        /// <param name="workingDirectory">カレントディレクトリ</param>
        internal static Process StartProcess(string fileName, string aguments, string workingDirectory) {
            var process = new Process();

            try {
                process.StartInfo.FileName = fileName;
                process.StartInfo.Arguments = aguments;
                process.StartInfo.WorkingDirectory = workingDirectory;

                process.Start();

                return process;
            } catch {
                process.Dispose();
                return null;
            }
        }
    }
}
