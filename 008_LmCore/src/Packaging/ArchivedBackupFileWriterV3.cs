/*
 * Writes a backup archive. It picks the existing source files to export, adds the management files
 * through a PackageFileManager, then compresses the picked list to the path given. Progress is 0
 * at the start, 0 to 20 while management files are added, 20 to 100 during compression and 100 at
 * the end. Cancellation is checked at the start and before compression, and either check ends the
 * write without an archive.
 */
using System;
using System.ComponentModel;
using System.IO;
using LmCore.Session;
using LmCore.Utility;

namespace LmCore.Packaging {
    ///<summary>
    /// lmpgファイルの書き込みクラス
    ///</summary>
    internal class ArchivedBackupFileWriterV3 : ArchivedBackupFileWriter {
        protected override void InternalWrite(string exportPath, ArchivedFileWriteData data, string workingDir) {
            if (this.IsCancelRequested()) return;
            this.ReportProgress(0);

            var infoList = data.GetLmFileInfoList();
            var srcFileList = data.GetPackageFileList();
            // A missing info list or file list ends the write silently, with no exception and no
            // archive.
            if (infoList == null || srcFileList == null) return;

            var fileList = MakePackageFileList(srcFileList, infoList, data.GetAltpInfo());
            // The manager wraps the filtered list that Compress receives, not the source list.
            var fileMgr = new PackageFileManager(fileList, infoList);

            // 書き出し
            Action<int> reportAction = p => {
                var percent = ProgressValueHelper.CalcPercentage(p, 0, 20);
                this.ReportProgress(percent);
            };
            fileMgr.AddManageFiles(data, workingDir, reportAction);
            if (this.IsCancelRequested()) return;
            Action<ProgressChangedEventArgs> reportMergingAction = e => {
                var percent = ProgressValueHelper.CalcPercentage(e.ProgressPercentage, 20, 100);
                this.ReportProgress(percent);
            };

            // 圧縮
            const ushort readableFileVersion = 256;
            const ushort writableFileVersion = 1;

            var compFile = new CompressedFile(new HeaderedZipFile(readableFileVersion) {
                WritingFileVersion = writableFileVersion
            });

            // During Compress, the writer's cancel check and the 20 to 100 progress mapping are
            // attached to the compressed file.
            using (new CancellableInsideAsyncOperationContext(compFile, this))
            using (new ReportableInsideAsyncOperationContext(compFile, reportMergingAction)) {
                compFile.Compress(exportPath, fileList);
            }

            this.ReportProgress(100);
        }

        ///<summary>
        ///export対象のPackageFileListをsrcPathListから抽出
        ///</summary>
        private PackageFileList MakePackageFileList(PackageFileList srcPathList, LmFileInfoList infoList, LmAltpInfo altpInfo) {
            // The output is built in three passes: marking file pairs from the info list, then the
            // altp file, then each backup content file type.
            var outputList = new PackageFileList();
            // infoListの情報からindex対象ファイル追加
            foreach (var fileInfo in infoList) {
                var fileno = fileInfo.Fileno;
                // Ids outside the LmFile id range are skipped even if the info list contains them.
                if (!LmFileSpec.IsInRangeLmFileID(fileno)) continue;

                // 対象ファイルが存在する場合のみ追加する
                var modelFolder = srcPathList.FindLmFileInfoPath(fileno);
                var markFolder = srcPathList.FindLmFilePath(fileno);
                // A file id is exported only when both its info file path and its marking file
                // path resolve and exist on disk. If either is missing, neither file is added.
                if (string.IsNullOrEmpty(modelFolder) || !File.Exists(modelFolder)
                    || string.IsNullOrEmpty(markFolder) || !File.Exists(markFolder)) continue;

                outputList.AddOrUpdate(modelFolder);
                outputList.AddOrUpdate(markFolder);
            }
            // The altp file is looked up by its formatted name and added only when altpInfo is
            // non-null and the file exists.
            if (altpInfo != null) {
                var srcAltpPath = PackageFileNameFormatter.GetInstance().FormatAltpFileName();
                var altpPath = srcPathList.FindByFileName(srcAltpPath);
                if (!string.IsNullOrEmpty(altpPath) && File.Exists(altpPath)) {
                    outputList.AddOrUpdate(altpPath);
                }
            }
            // BackupContentFileType で指定したファイルを出力リストへ
            foreach (BackupContentFileType type in Enum.GetValues(typeof(BackupContentFileType))) {
                // Every BackupContentFileType value except Unknown is tried, and types with no
                // existing file are skipped.
                if (type == BackupContentFileType.Unknown) continue;

                var filePath = srcPathList.FindBackupContentFilePath(type);
                if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath)) {
                    outputList.AddOrUpdate(filePath);
                }
            }
            return outputList;
        }
    }
}
