/*
 * Edits a backup package that is read into local data and later written back out as an archive.
 * There are three ways to open one: a model's default backup for a new file, an existing file, or
 * a compatible file that is converted while it is read. Each way sets the local data and the
 * dirty, opened-name and new-file flags. Edits run through a PackageFileManager built on the local
 * data's package file list and info list, and the dirty flag is set only when the manager reports
 * a change. Saving writes the environment setting and root file into the package first, then
 * builds write data, checks the resource names and writes through a temporary directory.
 */
using System;
using System.Linq;
using LmCore.Conversion;
using LmCore.DataInvalidation;
using LmCore.LoggingData;
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Packaging.LoggingData;
using LmCore.Session;
using LmCore.Utility;

namespace LmCore
{
    /// <summary>
    /// Most members call GetLocalData and use the result without a null check, so one of the open
    /// methods has to run before them; GetCurrentFileCandidate is the one place that returns null
    /// instead.
    /// </summary>
    internal class ArchivedBackupFileEditingContext : ArchivedFileEditingContext, ILoggingDataService
    {
        public ArchivedBackupFileEditingContext()
            : base()
        {
            // nop.
        }

        /// <summary>
        /// A new provider is created on every call from the current package file list, backup info
        /// and system reserve setting. The reserve setting is null when the environment setting is
        /// missing.
        /// </summary>
        ILoggingDataProvider ILoggingDataService.GetMoldLoggingDataProvider()
        {
            var localData = this.GetLocalData();
            var fileList = localData.GetPackageFileList();
            var sysReserve = localData.GetEnvironmentSetting()?.SystemReserveSetting;
            var backupInfo = localData.GetBackupInfo();
            // Both feature flags come from the process-wide FunctionLimitChecker.Current, not from
            // a checker passed in by the caller.
            var supportedBackupFlag = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.BackupTpl);
            var supparotedMeasure = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.Report);
            return ArchivedLoggingDataProviderFactory.GetInstance().Create(fileList, sysReserve, backupInfo,
                    supportedBackupFlag, supparotedMeasure);
        }

        /// <summary>
        /// Returns the logging data object held in the local data itself, so later changes to the
        /// local data are visible through it.
        /// </summary>
        IRefinedLoggingDataProvider ILoggingDataService.GetRefinedLoggingDataProvider()
        {
            return this.GetLocalData().GetLoggingData();
        }

        /// <summary>
        /// Empty string when either the environment setting or its system info is missing;
        /// GetSerialNumber below follows the same rule.
        /// </summary>
        protected override string GetModelName()
        {
            return this.GetLocalData().GetEnvironmentSetting()?.SystemInfoSetting?.ModelType ?? string.Empty;
        }

        protected override string GetSerialNumber()
        {
            return this.GetLocalData().GetEnvironmentSetting()?.SystemInfoSetting?.MainSerial ?? string.Empty;
        }

        /// <summary>
        /// Returns an empty string for a null info, a missing package file list or no marking
        /// paths; otherwise it returns whatever FindLmFilePath yields for the info.
        /// </summary>
        protected override string FindMarkingFilePath(LmFileInfo lmFileInfo)
        {
            var result = string.Empty;
            if (lmFileInfo != null)
            {
                var markList = this.GetLocalData().GetPackageFileList()?.FindAllMarkFilePath();
                if (markList != null)
                {
                    result = markList.FindLmFilePath(lmFileInfo);
                }
            }
            return result;
        }

        protected override LmAltpInfo FindAltpFileInfo()
        {
            return this.GetLocalData().GetAltpInfo();
        }

        /// <summary>
        /// Returns null without touching any state when the file, its FileInfo, the root file, the
        /// root's FileInfo or either list is missing. On success the new entry replaces any entry
        /// with the same file number.
        /// </summary>
        protected override LmFileInfo AddMarkingFile(MarkingFile addingFile)
        {
            LmFileInfo addedInfo = null;
            if ((addingFile == null) || (addingFile.FileInfo == null))
            {
                return addedInfo;
            }

            var rootFile = this.GetRootFile();
            if ((rootFile == null) || (rootFile.FileInfo == null))
            {
                return addedInfo;
            }

            var localData = this.GetLocalData();
            var infoList = localData.GetLmFileInfoList();
            var fileList = localData.GetPackageFileList();
            if ((infoList == null) || (fileList == null))
            {
                return addedInfo;
            }

            // These two updates happen before the package add, so they remain even when
            // AddMarkingFile later returns null.
            addingFile.IsAlreadySavedInMarker = true;
            localData.GetReferenceResourceList().Set(addingFile);

            var packagingUtil = PackagingUtil.GetInstance();
            var fileManager = new PackageFileManager(fileList, infoList);
            var fileno = addingFile.FileInfo.Fileno;
            var reeditingFileno = rootFile.FileInfo.Fileno;
            var workingDir = this.GetLocalDataWorkingDir();
            // Removing first turns the add into a replace. If file number 5 is already in the
            // package, its old entry is dropped and the new one is stored under 5, tagged with the
            // root file's number as the re-editing file number.
            fileManager.RemoveMarkingFile(fileno);
            addedInfo = fileManager.AddMarkingFile(fileno, addingFile, workingDir, reeditingFileno, true);

            var counterList = localData.GetCounterList();
            // The counter list is updated whether or not the add succeeded; only the dirty flag
            // depends on addedInfo.
            packagingUtil.UpdateCounterList(counterList, fileno, addingFile, rootFile);

            if (addedInfo != null)
            {
                this.SetIsArchivedFileDirty(true);
            }

            return addedInfo;
        }

        /// <summary>
        /// Returns null when the file, its FileInfo, its InnerFileInfo or either list is missing.
        /// Types not handled below also return null and leave the package unchanged.
        /// </summary>
        protected override LmFileInfo AddResourceFile(ResourceFile addedFile)
        {
            LmFileInfo addedInfo = null;
            if ((addedFile == null) || (addedFile.FileInfo == null) || (addedFile.InnerFileInfo == null))
            {
                return addedInfo;
            }

            var localData = this.GetLocalData();
            var infoList = localData.GetLmFileInfoList();
            var fileList = localData.GetPackageFileList();
            if ((infoList == null) || (fileList == null))
            {
                return addedInfo;
            }

            var fileType = addedFile.FileInfo.FileType;
            // VEC, font and every type from DxfFile to TtdFile are handled here. The range test
            // depends on the enum values, so a value inserted between those two members is treated
            // as a graphic.
            // Other types, apart from the one rejected below, return null and leave the archive
            // unchanged.
            if ((fileType == LmFileType.VecFile) || (fileType == LmFileType.FontFile) ||
                ((fileType >= LmFileType.DxfFile) && (fileType <= LmFileType.TtdFile)))
            {
                var fileManager = new PackageFileManager(fileList, infoList);
                var orgFileName = addedFile.InnerFileInfo.Filename;
                // An existing resource is matched by type plus the inner file name, not the outer
                // one, and removed so the add acts as a replace.
                fileManager.RemoveFsysResourceFile(fileType, orgFileName);

                var workingDir = this.GetLocalDataWorkingDir();
                addedInfo = fileManager.AddFsysResourceFile(addedFile, workingDir);
            }
            else if (fileType == LmFileType.AlSettingFile)
            {
                // Nothing has changed when this throws, because up to here the lists have only
                // been read.
                throw new NotSupportedException("位置補正ファイルはオンライン編集でのみ追加できます。");
            }

            if (addedInfo != null)
            {
                this.SetIsArchivedFileDirty(true);
            }

            return addedInfo;
        }

        /// <summary>
        /// Only marking-file entries in the input are acted on. For each one, the reference
        /// resource entry and the counter entry are dropped even when the package has no matching
        /// file, while the dirty flag depends only on the package removal.
        /// </summary>
        protected override void InternalRemoveMarkingFiles(System.Collections.Generic.IEnumerable<LmFileInfo> removingInfoList)
        {
            // Copied to an array so the count check and the loop do not enumerate the caller's
            // sequence twice.
            var markList = removingInfoList.FindAllMarkFileInfo().ToArray();
            if (markList.Count() <= 0)
            {
                return;
            }

            var localData = this.GetLocalData();
            var infoList = localData.GetLmFileInfoList();
            var fileList = localData.GetPackageFileList();
            if ((infoList == null) || (fileList == null))
            {
                return;
            }

            var fileManager = new PackageFileManager(fileList, infoList);
            foreach (var info in markList)
            {
                var fileno = info.Fileno;
                localData.GetReferenceResourceList().Remove(fileno);

                var counterList = localData.GetCounterList();
                counterList?.Remove(fileno);

                var removedInfo = fileManager.RemoveMarkingFile(fileno);
                if (removedInfo != null)
                {
                    this.SetIsArchivedFileDirty(true);
                }
            }
        }

        /// <summary>
        /// Items are handled in order. If an AlSettingFile entry throws partway through, items
        /// before it stay removed and the dirty flag may already be set.
        /// </summary>
        protected override void InternalRemoveResourceFiles(System.Collections.Generic.IEnumerable<LmFileInfo> removingInfoList)
        {
            if (removingInfoList == null)
            {
                return;
            }

            var localData = this.GetLocalData();
            var infoList = localData.GetLmFileInfoList();
            var fileList = localData.GetPackageFileList();
            if ((infoList == null) || (fileList == null))
            {
                return;
            }

            var fileManager = new PackageFileManager(fileList, infoList);
            foreach (var info in removingInfoList)
            {
                var fileType = info.FileType;
                // Types outside VEC, font and the DxfFile to TtdFile range are skipped without
                // error.
                if ((fileType == LmFileType.VecFile) || (fileType == LmFileType.FontFile) ||
                    ((fileType >= LmFileType.DxfFile) && (fileType <= LmFileType.TtdFile)))
                {
                    var resourceFileName = info.Filename;
                    var removedInfo = fileManager.RemoveFsysResourceFile(fileType, resourceFileName);
                    if (removedInfo == null)
                    {
                        // Nothing matched this type and name, so the dirty flag is left alone for
                        // this item.
                        continue;
                    }
                    this.SetIsArchivedFileDirty(true);
                }
                else if (fileType == LmFileType.AlSettingFile)
                {
                    throw new NotSupportedException("位置補正ファイルはオンライン編集でのみ削除できます。");
                }
            }
        }

        /// <summary>
        /// Null when either list is missing or the manager cannot rename the file number; the dirty
        /// flag is set only for a successful rename.
        /// </summary>
        protected override LmFileInfo InternalRenameMarkingFile(int fno, string newName)
        {
            LmFileInfo renamedInfo = null;
            var localData = this.GetLocalData();
            var infoList = localData.GetLmFileInfoList();
            var fileList = localData.GetPackageFileList();
            if ((infoList == null) || (fileList == null))
            {
                return renamedInfo;
            }

            var fileManager = new PackageFileManager(fileList, infoList);
            var workingDir = this.GetLocalDataWorkingDir();
            renamedInfo = fileManager.RenameMarkingFile(fno, newName, workingDir);
            if (renamedInfo != null)
            {
                this.SetIsArchivedFileDirty(true);
            }
            return renamedInfo;
        }

        protected override System.Collections.Generic.IEnumerable<LmFileInfo> GetMarkingFileInfoList()
        {
            // The sorted marking entries are copied to an array, so the caller holds a snapshot
            // that later edits do not change.
            return this.GetLocalData().GetLmFileInfoList().FindAllSortedMarkFileInfo().ToArray();
        }

        /// <summary>
        /// Result is the configured total minus the used count, with the used count clamped to the
        /// range from 0 to the total. If the total were 100: used 30 gives 70, used 120 clamps to
        /// 100 and gives 0, and a negative count clamps to 0 and gives 100. Without a counter list
        /// the result is 0.
        /// </summary>
        protected override uint GetNumberOfRegistrableCounter()
        {
            var localData = this.GetLocalData();
            var counterList = localData.GetCounterList();
            if (counterList != null)
            {
                var counterUsedMax = (int)counterList.GetUsedCountNum();
                counterUsedMax = Math.Min(LmData.Properties.Constants.Default.CounterTotalCountMax,
                        Math.Max(0, counterUsedMax));
                return (uint)(LmData.Properties.Constants.Default.CounterTotalCountMax - counterUsedMax);
            }
            return 0;
        }

        /// <summary>
        /// Enabled counter count for that file number, or 0 when there is no counter list.
        /// </summary>
        protected override uint GetNumberOfRegisteredCounter(int fno)
        {
            var localData = this.GetLocalData();
            var counterList = localData.GetCounterList();
            return counterList?.GetEnableCount(fno) ?? 0;
        }

        /// <summary>
        /// Builds a new file from the model's default backup. It is read with ReadAsSourceModel
        /// false and the requested model as destination. The opened name stays empty, the file is
        /// flagged as newly created and not dirty.
        /// </summary>
        protected override void InternalOpenNewFile(string modelName, string workingDir)
        {
            var filePath = this.FindDefaultBackupFilePath(modelName);
            if (string.IsNullOrEmpty(filePath) || (!WinFileSystemHelper.FileExists(filePath)))
            {
                // Reached when the model name is empty, the backup directory is unknown, or
                // neither the current nor the obsolete default file exists.
                throw new NotImplementedException("新規作成用バックアップファイルが不明です。");
            }

            var reader = ArchivedBackupFileReaderFactory.GetInstance().Create(filePath);
            var readContext = new ArchivedFileLocalDataReadContext()
            {
                SourceFilePath = filePath,
                WorkingDir = workingDir,
                ReadAsSourceModel = false,
                DestinationModelName = modelName
            };
            var localData = reader.ReadArchiveData(readContext);
            this.SetLocalData(localData);
            this.SetIsArchivedFileDirty(false);
            this.SetOpenedFileName(string.Empty);
            this.SetNullFileName(string.Empty);
            this.SetIsNewlyCreatedFile(true);
        }

        /// <summary>
        /// Both the source file and the working directory must exist before reading. The path is
        /// kept as the opened name, and InternalSaveFile() later writes back to it.
        /// </summary>
        protected override void InternalOpenFile(string path, string workingDir)
        {
            ThrowIf.FileNotFound(path, nameof(path));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            var reader = ArchivedBackupFileReaderFactory.GetInstance().Create(path);
            var readContext = new ArchivedFileLocalDataReadContext()
            {
                SourceFilePath = path,
                WorkingDir = workingDir,
                ReadAsSourceModel = true,
            };
            var localData = reader.ReadArchiveData(readContext);
            this.SetLocalData(localData);
            this.SetIsArchivedFileDirty(false);
            this.SetOpenedFileName(path);
            this.SetNullFileName(string.Empty);
            this.SetIsNewlyCreatedFile(false);
        }

        /// <summary>
        /// The reader converts the format while loading. The result is marked dirty at once, no
        /// opened name is kept, and the null file name is set to the backup name derived from the
        /// source path.
        /// </summary>
        protected override void InternalOpenCompatibleFile(FileConversionRequestData requestData)
        {
            ThrowIf.Null(requestData, nameof(requestData));

            var path = requestData.SourceFilePath;
            var reader = CompatibleBackupFileReader.Create(path);

            // ファイル形式を変更しながら読み込む。
            var localData = reader.ReadArchiveData(requestData);
            this.SetLocalData(localData);
            this.SetIsArchivedFileDirty(true);
            this.SetOpenedFileName(string.Empty);
            this.SetNullFileName(ConversionUtil.GetInstance().GetBackupName(path));
            this.SetIsNewlyCreatedFile(false);
        }

        /// <summary>
        /// Builds a path in the backup directory from the model name plus the current backup
        /// extension. If that file is missing, it returns the obsolete-extension path without
        /// checking that it exists; InternalOpenNewFile does that check. Empty string for an empty
        /// model name or directory.
        /// </summary>
        private string FindDefaultBackupFilePath(string modelName)
        {
            if (string.IsNullOrEmpty(modelName))
            {
                return string.Empty;
            }
            var defaultDir = SystemDirectory.GetBackupFilesDirectoryPath();
            if (string.IsNullOrEmpty(defaultDir))
            {
                return string.Empty;
            }

            var extension = NaviFileType.BackupFile.GetFileExtension();
            var fileName = modelName + extension;
            var filePath = System.IO.Path.Combine(defaultDir, fileName);

            // ファイルが無い場合、旧形式の拡張子でパスを作成して返します。
            if (!WinFileSystemHelper.FileExists(filePath))
            {
                extension = NaviFileType.LabelmarkObsoleteBk.GetFileExtension();
                fileName = modelName + extension;
                filePath = System.IO.Path.Combine(defaultDir, fileName);
            }

            return filePath;
        }

        /// <summary>
        /// Saves the auth file, then writes the environment setting into the package. It includes
        /// the root file's flying setting (null when there is no root file), the altp info and the
        /// working directory. It must run before the write data is built.
        /// </summary>
        private void SaveEnvironmentSetting()
        {
            // ログ情報以外に関するマーキング情報の保存。
            var localData = this.GetLocalData();
            var infoList = localData.GetLmFileInfoList();
            var fileList = localData.GetPackageFileList();
            var fileManager = new PackageFileManager(fileList, infoList);
            var evnSetting = localData.GetEnvironmentSetting();

            // 認証ファイルを保存する。
            CommonFeatures.MarkingDataManager.SaveAuthFile(evnSetting);

            var rootFile = this.GetRootFile();
            var flyingSetting = rootFile?.FlyingSetting;
            var workingDir = this.GetLocalDataWorkingDir();
            var altpInfo = this.FindAltpFileInfo();
            // A fresh checker is built from the current machine parameters and this package's
            // system reserve setting, with neither the version limit nor the system configuration
            // limit forced.
            var sysConfLimChecker = new FunctionLimitChecker()
            {
                MachineParams = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters(),
                HostVersionText = string.Empty,
                IsForceVersionLimit = false,
                SysReserve = evnSetting.SystemReserveSetting,
                IsForceSysConfLimit = false
            };
            fileManager.AddEnvironmentSetting(evnSetting, flyingSetting, altpInfo, workingDir, sysConfLimChecker, false);
        }

        /// <summary>
        /// Throws when the working directory is missing; otherwise stores the current root file
        /// into the package lists.
        /// </summary>
        private void SavePrimaryRootFile(string workingDir)
        {
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            var localData = this.GetLocalData();
            var infoList = localData.GetLmFileInfoList();
            var fileList = localData.GetPackageFileList();
            var fileManager = new PackageFileManager(fileList, infoList);
            var lmRootFile = this.GetRootFile();
            fileManager.AddLmRootFile(lmRootFile, workingDir, true, true);
        }

        /// <summary>
        /// Saves back to the opened file name, choosing the writer from the file type derived from
        /// that path. The environment setting and root file go into the package before
        /// CreateBackupWriteData reads the local data, so the written archive includes them.
        /// Resource names are checked before anything is written.
        /// </summary>
        protected override void InternalSaveFile()
        {
            var localData = this.GetLocalData();
            var packagingUtil = PackagingUtil.GetInstance();

            var path = this.GetOpenedFileName();
            var fileType = packagingUtil.ConvertToFileType(path);
            var writer = ArchivedBackupFileWriterFactory.GetInstance().Create(fileType);

            // ログ情報以外に関するマーキング情報の保存。
            this.SaveEnvironmentSetting();

            var workingDir = this.GetLocalDataWorkingDir();
            this.SavePrimaryRootFile(workingDir);

            var writeData = this.CreateBackupWriteData(fileType, localData);
            packagingUtil.ThrowIfInvalidResourceFileNames(writeData.GetLmFileInfoList(), writeData.GetAltpInfo());

            // Each save gets its own temporary directory, removed in the finally block even when
            // the writer throws.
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

        /// <summary>
        /// Same steps as the parameterless save but to the given path. The opened file name is not
        /// changed here, so a later parameterless save still targets the old path.
        /// </summary>
        protected override void InternalSaveFile(string dstFilePath)
        {
            var localData = this.GetLocalData();
            var packagingUtil = PackagingUtil.GetInstance();

            var fileType = packagingUtil.ConvertToFileType(dstFilePath);
            var writer = ArchivedBackupFileWriterFactory.GetInstance().Create(fileType);

            // ログ情報以外に関するマーキング情報の保存。
            this.SaveEnvironmentSetting();

            var workingDir = this.GetLocalDataWorkingDir();
            this.SavePrimaryRootFile(workingDir);

            var writeData = this.CreateBackupWriteData(fileType, localData);
            packagingUtil.ThrowIfInvalidResourceFileNames(writeData.GetLmFileInfoList(), writeData.GetAltpInfo());

            var outputDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.SaveFile);
            try
            {
                writer.Write(dstFilePath, writeData, outputDir);
            }
            finally
            {
                WinFileSystemHelper.DeleteDirectory(outputDir);
            }
        }

        /// <summary>
        /// The factory builds the write data from the local data. The altp info, backup comment and
        /// marker name are then set on it, with an empty string for a missing comment or marker
        /// name.
        /// </summary>
        private ArchivedFileWriteData CreateBackupWriteData(NaviFileType fileType, ArchivedFileLocalData localData)
        {
            ThrowIf.Null(localData, nameof(localData));

            var result = ArchivedFileWriteDataFactory.GetInstance().Create(fileType, localData);

            var altpInfo = localData.GetAltpInfo();
            LmAltpInfo foundInfo = null;
            if (altpInfo != null)
            {
                // A new LmAltpInfo with the same size, name, date and checksum, so the write data
                // does not hold the object kept in the local data; null when there is no altp
                // info.
                foundInfo = new LmAltpInfo(altpInfo.FileSize, altpInfo.Filename,
                        altpInfo.DateModified, altpInfo.CheckSum);
            }
            result.SetAltpInfo(foundInfo);

            var backupInfo = result.GetBackupInfo();
            var backupInfoCurrent = localData.GetBackupInfo();
            backupInfo.SetComment(backupInfoCurrent?.GetComment() ?? string.Empty);
            var markerName = localData.GetEnvironmentSetting()?.MarkerName ?? string.Empty;
            backupInfo.SetMarkerName(markerName);

            return result;
        }

        /// <summary>
        /// Only marking files can be exported. Counter current values are filled in only when the
        /// marking file was built.
        /// </summary>
        public override System.Tuple<MarkingFile, RootFile> MakeExportingFileSet(LmFileInfo searchFileInfo)
        {
            // Throws for a null info and for any type other than a marking file.
            ThrowIf.Null(searchFileInfo, nameof(searchFileInfo));
            if (LmFileType.MarkingFile != searchFileInfo.FileType)
            {
                throw new NotSupportedException($"対応していないファイルタイプです。: {searchFileInfo.FileType}");
            }

            var localData = this.GetLocalData();
            var fileno = searchFileInfo.Fileno;
            var infoList = localData.GetLmFileInfoList();
            var fileList = localData.GetPackageFileList();
            var fileManager = new PackageFileManager(fileList, infoList);
            // When the manager cannot build the file, counters are skipped and the tuple carries a
            // null marking file with the root file.
            var markFile = fileManager.MakeMarkingFile(fileno);
            if (markFile != null)
            {
                var packagingUtil = PackagingUtil.GetInstance();
                var counterList = localData.GetCounterList();
                packagingUtil.SetCounterCurrentValues(fileno, markFile, counterList);
            }
            var rootFile = this.GetRootFile();
            return System.Tuple.Create(markFile, rootFile);
        }

        public override EditMode GetTargetEditMode()
        {
            return EditMode.BackupEdit;
        }

        /// <summary>
        /// Picks the first marking entry in sorted order and builds its marking file. It filters
        /// that file with the given checker and fills counter current values into both the marking
        /// file and the root file. Returns null when there is no local data, a list is missing or
        /// there are no marking entries.
        /// </summary>
        public override MarkingFile GetCurrentFileCandidate(IFunctionLimitChecker funcLimChecker)
        {
            var localData = this.GetLocalData();
            if (localData == null)
            {
                return null;
            }

            var infoList = localData.GetLmFileInfoList();
            var fileList = localData.GetPackageFileList();
            if ((infoList == null) || (fileList == null))
            {
                return null;
            }

            // ラベルマークファイルの検索と取得。
            var targetInfo = infoList.FindAllSortedMarkFileInfo().FirstOrDefault();
            if (targetInfo == null)
            {
                return null;
            }

            var fileManager = new PackageFileManager(fileList, infoList);
            var markingFile = fileManager.MakeMarkingFile(targetInfo.Fileno);
            if (markingFile != null)
            {
                // Filter results add up across calls: each call appends to the stored results and
                // stores them back.
                var filterResults = localData.GetFilterResults() ?? new MarkingDataFilterResults();
                var filter = new MarkingDataFilter(funcLimChecker);
                filterResults.Append(filter.FilterMarkingFile(markingFile, true));
                localData.SetFilterResults(filterResults);
            }

            var packagingUtil = PackagingUtil.GetInstance();
            var rootFile = this.GetRootFile();
            var counterList = localData.GetCounterList();
            packagingUtil.SetCounterCurrentValues(targetInfo.Fileno, markingFile, counterList);
            packagingUtil.SetCounterCurrentValues(rootFile, counterList);
            return markingFile;
        }

        /// <summary>
        /// Collects limit errors from two checks. The marking file is checked with the navi item
        /// check skipped, and the root file is checked against the used counter count, which is 0
        /// when there is no counter list. The list is empty when both files are null.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<string> InternalExceedsLimit(MarkingFile markFile)
        {
            var errors = new System.Collections.Generic.List<string>();

            if (markFile != null)
            {
                var skipNaviItemCheck = true;
                MarkingDataExistingCountValidationHelper.Validate(markFile, skipNaviItemCheck, ref errors);
            }

            var rootFile = this.GetRootFile();
            if (rootFile != null)
            {
                var localData = this.GetLocalData();
                var counterList = localData.GetCounterList();
                var counterUsedMax = counterList?.GetUsedCountNum() ?? 0;
                MarkingDataExistingCountValidationHelper.Validate(rootFile, (int)counterUsedMax, ref errors);
            }

            return errors;
        }

        internal override void SetInnerClock(TimeZoneSetting timeZone, IFunctionLimitChecker funcLimChecker)
        {
            // The offset is applied only when the time-zone feature is supported. An unsupported
            // feature or a null time zone clears the shared InnerClock offset to null.
            var isSupportTimeZone = funcLimChecker.IsSupported(FunctionLimitKeys.FLK_TIMEZONE);
            var offsetTime = isSupportTimeZone ? timeZone?.UtcOffset : null;
            InnerClock.UtcOffset = offsetTime;
        }

        /// <summary>
        /// SaveHelper provides the temporary path the backup is written to. The system config is
        /// built from the package file list with an empty info list. If no config can be built, the
        /// callback returns early and the method returns null.
        /// </summary>
        internal override SystemBackupResult SystemBackup(string filePath)
        {
            SystemBackupResult result = null;

            SaveHelper.SaveToLocalFile(tmpPath =>
            {
                var localData = this.GetLocalData();
                var fileList = localData.GetPackageFileList();
                var fileManager = new PackageFileManager(fileList, new LmFileInfoList());

                var sysConfProvider = fileManager.MakeSystemConfig();
                if (sysConfProvider == null)
                {
                    return;
                }
                // A null config array is replaced with an empty one before the accessor is built.
                var accessor = new SystemConfigAccessor(sysConfProvider.Data ?? new uint[0]);
                var utility = new OfflineSystemBackupHelper(accessor);
                result = utility.Backup(tmpPath);
            }, filePath);

            return result;
        }
    }
}
