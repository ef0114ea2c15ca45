/*
 * Saves a file by having a generator write to a temporary file, then copying that file over the
 * destination after a series of checks. Failures surface as SaveException with a reason, while
 * cancellation passes through unchanged. CopySavedFileToLocalFile can also be called on its own
 * with an existing source file, so the path that a NotEnoughFreeSpace error carries can be passed
 * back to it.
 */
using System;
using System.IO;
using System.Linq;

namespace LmCore.Utility
{
    public class SaveHelper
    {
        public static void SaveToLocalFile(Action<string> savedFileGenerator, string destFilePath)
        {
            // With no generator, nothing is written and no exception is raised.
            if (savedFileGenerator == null)
            {
                return;
            }

            var tempFileSucceeded = false;
            // Path.GetTempFileName creates an empty file with a unique name, which the generator
            // then writes into.
            var tempFilePath = Path.GetTempFileName();
            try
            {
                // 一時ファイルにファイルを保存する。
                savedFileGenerator(tempFilePath);
                tempFileSucceeded = true;
            }
            catch (OperationCanceledException)
            {
                tempFileSucceeded = false;
                throw;
            }
            catch (Exception ex)
            {
                // 想定外
                tempFileSucceeded = false;
                throw new SaveException(SaveFailureReason.UnknownFailed, ex);
            }
            finally
            {
                // 失敗時、作ったファイルを消しておく
                if (!tempFileSucceeded)
                {
                    // Runs for cancellation and for wrapped errors alike, so no temporary file is
                    // left behind when the generator fails.
                    WinFileSystemHelper.DeleteFile(tempFilePath);
                }
            }

            CopySavedFileToLocalFile(tempFilePath, destFilePath);
        }

        /// <summary>
        /// Checks run in a fixed order before any file is touched: path form, source existence,
        /// free space, then write permission; when any of them fails, the source file is kept.
        /// </summary>
        public static void CopySavedFileToLocalFile(string srcFilePath, string destFilePath)
        {
            // ローカルパスチェック
            if (!WinFilePath.CanCreateFileInfo(srcFilePath) || !WinFilePath.CanCreateFileInfo(destFilePath))
            {
                var errorMessage = StringHelper.GetErrorMessage("E2101");
                throw new SaveException(SaveFailureReason.InvalidPath, string.Empty, errorMessage);
            }

            // 保存元ファイル存在チェック
            if (!File.Exists(srcFilePath))
            {
                // 一時ファイルが作られていないので、リトライ不可
                throw new SaveException(SaveFailureReason.InvalidSource);
            }

            // ディスク容量チェック
            if (DebugInfo.GetInstance().ForceNotEnoughFreeSpace || !ValidateAvailableFreeSpace(srcFilePath, destFilePath))
            {
                // The source path is passed as the retry path so a caller can copy the same
                // temporary file again once space is freed; DebugInfo can force this branch.
                throw new SaveException(SaveFailureReason.NotEnoughFreeSpace, srcFilePath);
            }

            // file前と同じ場所に書きこみ可能かチェック
            if (!WinFileSystemHelper.HasWriteFilePermission(destFilePath))
            {
                throw new SaveException(SaveFailureReason.InvalidWritePermission);
            }

            // 一時ファイルから最終的な保存先ファイルへコピーする。
            try
            {
                // The destination is deleted before the overwriting copy, and the source only
                // after the copy succeeds; an error at any step is wrapped as TempCopyFailed.
                WinFileSystemHelper.DeleteFile(destFilePath);
                WinFileSystemHelper.Copy(srcFilePath, destFilePath, true);

                // 一時ファイルを削除する。
                WinFileSystemHelper.DeleteFile(srcFilePath);
            }
            catch (Exception ex)
            {
                // 想定外のエラー
                throw new SaveException(SaveFailureReason.TempCopyFailed, ex);
            }
        }

        /// <summary>
        /// 保存先に対して、保存元の容量分の空き容量があるか。
        /// </summary>
        /// <param name="srcFilePath"></param>
        /// <param name="destFilePath"></param>
        /// <returns></returns>
        private static bool ValidateAvailableFreeSpace(string srcFilePath, string destFilePath)
        {
            var destInfo = new FileInfo(destFilePath);

            // UNCで指定されたデータストアなどの場合は、DriveInfoは使用できません。
            var uri = new Uri(destInfo.FullName);
            if (uri.IsUnc)
            {
                return true;
            }

            var driveName = destInfo.Directory.Root.FullName;		// ex.) C:/

            // 使用可能なドライブか
            var isReadyDrive = DriveInfo.GetDrives()
                .Where(d => d.IsReady)
                .Any(d => StringHelper.CompareOrdinalIgnoreCase(d.Name, driveName));
            // A destination drive that is missing or not ready fails the check, which the caller
            // reports as NotEnoughFreeSpace.
            if (!isReadyDrive)
            {
                return false;
            }

            var driveInfo = new DriveInfo(driveName);

            // Network drives also skip the space check and count as having enough.
            if (DriveType.Network == driveInfo.DriveType)
            {
                return true;
            }

            var destSize = 0L;
            var availableSize = 0L;
            try
            {
                availableSize = driveInfo.AvailableFreeSpace;
            }
            catch (IOException)
            {
                // 指定したパスのドライブが使用できる状態でない場合
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                // ドライブの空き容量を取得しようとして、アクセスが拒否された場合
                return false;
            }

            // 上書きされる容量を加算
            destSize = WinFileSystemHelper.GetFileSizeInBytes(destFilePath);

            // 上書きに必要な容量
            var requireSize = WinFileSystemHelper.GetFileSizeInBytes(srcFilePath);

            // Overwriting frees the old destination, so its size counts as available: 10 MB free,
            // a 5 MB old file and a 12 MB new file pass, because 12 <= 15.
            return (requireSize <= availableSize + destSize);
        }

        public static void ValidateFilePath(params string[] targets)
        {
            if (targets == null)
            {
                return;
            }

            // Stops at the first path that cannot form a FileInfo and throws the same InvalidPath
            // error as the copy step; a null array passes.
            foreach (var target in targets)
            {
                if (!WinFilePath.CanCreateFileInfo(target))
                {
                    var errorMessage = StringHelper.GetErrorMessage("E2101");
                    throw new SaveException(SaveFailureReason.InvalidPath, string.Empty, errorMessage);
                }
            }
        }
    }
}
