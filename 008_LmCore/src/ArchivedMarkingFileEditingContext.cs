using LmCore.Conversion;
using LmCore.Packaging;
using LmCore.Utility;

namespace LmCore
{
    /// <summary>
    /// Edits a marking data package (marking files, root file and resources) without a connected
    /// machine. The package editing is the same as for a backup archive; the file is read and
    /// written through the marking file reader and writer, and a package holds no environment
    /// setting of its own to save.
    /// </summary>
    internal class ArchivedMarkingFileEditingContext : ArchivedBackupFileEditingContext
    {
        protected override void InternalOpenFile(string path, string workingDir)
        {
            ThrowIf.FileNotFound(path, nameof(path));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            var reader = ArchivedMarkingFileReaderFactory.GetInstance().Create(path);
            var readContext = new ArchivedFileLocalDataReadContext()
            {
                SourceFilePath = path,
                WorkingDir = workingDir,
                ReadAsSourceModel = true,
            };
            this.SetLocalData(reader.ReadArchiveData(readContext));
            this.SetIsArchivedFileDirty(false);
            this.SetOpenedFileName(path);
            this.SetNullFileName(string.Empty);
            this.SetIsNewlyCreatedFile(false);
        }

        protected override void InternalOpenCompatibleFile(FileConversionRequestData requestData)
        {
            ThrowIf.Null(requestData, nameof(requestData));

            var path = requestData.SourceFilePath;
            var reader = CompatibleMarkingFileReader.Create(path);

            // Converted while read, so the data starts out dirty and has no opened file name.
            this.SetLocalData(reader.ReadArchiveData(requestData));
            this.SetIsArchivedFileDirty(true);
            this.SetOpenedFileName(string.Empty);
            this.SetNullFileName(CompatibleMarkingFileReader.GetBackupName(path));
            this.SetIsNewlyCreatedFile(false);
        }

        /// <summary>
        /// Marking files are edited offline; backup editing is for backup archives.
        /// </summary>
        public override EditMode GetTargetEditMode()
        {
            return EditMode.OfflineEdit;
        }

        protected override void InternalSaveFile()
        {
            this.SavePackage(this.GetOpenedFileName());
        }

        protected override void InternalSaveFile(string dstFilePath)
        {
            this.SavePackage(dstFilePath);
        }

        /// <summary>
        /// The root file is written into the package first, so the write data includes it. The
        /// writer follows the extension of the destination. The temporary output directory is
        /// deleted even when writing fails.
        /// </summary>
        private void SavePackage(string path)
        {
            var localData = this.GetLocalData();
            var packagingUtil = PackagingUtil.GetInstance();
            var fileType = packagingUtil.ConvertToFileType(path);
            var writer = ArchivedMarkingFileWriterFactory.GetInstance().Create(fileType);

            var workingDir = this.GetLocalDataWorkingDir();
            var fileManager = new PackageFileManager(localData.GetPackageFileList(), localData.GetLmFileInfoList());
            fileManager.AddLmRootFile(this.GetRootFile(), workingDir, true, true);

            var writeData = ArchivedFileWriteDataFactory.GetInstance().Create(fileType, localData);
            packagingUtil.ThrowIfInvalidResourceFileNames(writeData.GetLmFileInfoList(), writeData.GetAltpInfo());

            var outputDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.SaveFile);
            try
            {
                writer.Write(path, writeData, outputDir);
            }
            finally
            {
                WinFileSystemHelper.DeleteDirectory(outputDir);
            }
        }
    }
}
