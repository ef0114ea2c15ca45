/*
 * Builds new marking objects, object groups, files and settings, and handles saving, opening,
 * exporting, rolling back and loading marking data, branching on the current edit mode. In Online
 * mode work goes through MyMarker, MyRoot and _onlineArchiver. In BackupEdit and OfflineEdit modes
 * it goes through _archivedFileEditingContext, which Load replaces after disposing the previous
 * one. The open helpers run on a background task, build a context from a factory, and dispose it
 * if opening throws. TrueType rollback depends on BackupTtdFile having first copied a .pts file
 * into the TrueType temp directory; RollbackTtdFiles re-registers that copy and then deletes it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using LmCore.Conversion;
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Session;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    public partial class MarkingDataManager : IDisposable,
                                    IResourceFileProvider,
                                    IEnvironmentSettingProvider,
                                    IEditModeProvider,
                                    IMakeVectorCompletedEventPublisher,
                                    IVolatileMemoryDataProvider
    {
        #region マーキングデータ編集
        /// <summary>
        /// 引数に応じた新しいオブジェクトを生成して返します。
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public MarkingObjectBase CreateNewObject(Enum type, object type2 = null)
        {
            LogWriter.Write(TraceEventType.Information);
            MarkingObjectBase ret = null;
            // The switch matches on the runtime enum type, not on its value. A null type, or an
            // enum of any type not listed here, matches no case, so ret stays null and the caller
            // gets null rather than an exception.
            switch (type)
            {
                case MarkingObjectType markingObjectType:
                {
                    ret = MarkingObjectBase.CreateNewObject(markingObjectType);
                } break;

                case FigureType figureType:
                {
                    ret = Figure.CreateNewFigureObject(figureType);
                } break;

                case BarcodeKind barcodeKind:
                {
                    // Only the barcode branch uses type2. It is passed through unchanged with the
                    // current function-limit checker and a literal false.
                    ret = BarcodeObjectHelper.CreateNewObject(barcodeKind, type2, FunctionLimitChecker.Current, false);
                } break;

                case ScriptType scriptType:
                {
                    ret = ScriptObject.CreateNewScriptObject(scriptType);
                } break;
            }
            return ret;
        }

        /// <summary>
        /// オブジェクトグループ作成時に同時に挿入する設定を作成して返します。
        /// </summary>
        public ObjectGroup CreateNewObjectGroup(MarkingFile targetFile)
        {
            LogWriter.Write(TraceEventType.Information);

            var newGroup = new ObjectGroup();
            // The StepRepeatSetting is constructed with the new group as its parent and added
            // before the shape ID is looked up, so every group returned here already contains one.
            newGroup.Add(new StepRepeatSetting(newGroup));
            // The file is passed explicitly because the new group has no ParentFile yet. A null
            // targetFile leaves RelatedThreeDimensionalShapeId at its default.
            SetDefaultShapeId(newGroup, targetFile);
            return newGroup;
        }
        /// <summary>
        /// オブジェクトグループが変形オプションを持ち、ファイル内に有効な3D形状オブジェクトが存在した時にオブジェクトグループに3D形状オブジェクトのIDを代入します。
        /// </summary>
        /// <param name="group">対象となるオブジェクトグループ。</param>
        /// <param name="parentFile">呼び出し側が検出するファイルオブジェクト。生成時はObjectGroup.ParentFileがnull。</param>
        private void SetDefaultShapeId(ObjectGroup group, MarkingFile parentFile)
        {
            if (group == null || parentFile == null)
            {
                return;
            }
            
            // Takes the first shape, in FindShapes order, whose ID differs from UnassignableId,
            // then stops. If there are no shapes, or every shape has UnassignableId, the group's
            // ID is left untouched.
            foreach (var shape in parentFile.FindShapes())
            {
                if (ThreeDimensionalShape.UnassignableId != shape.ID)
                {
                    group.RelatedThreeDimensionalShapeId = shape.ID;
                    break;
                }
            }
        }

        /// <summary>
        /// マーカーに読み込まれているファイルとは別に、新規のファイルを作成します。
        /// 基本データが作成されます。
        /// </summary>
        public MarkingFile CreateNewFile()
        {
            LogWriter.Write(TraceEventType.Information);
            // The model name comes from the shared editing context registered in ServiceLocator,
            // so the new file is built for whichever machine model is currently selected there.
            var modelName = Utility.ISharedEditingContextProviderExtensionMethods.GetCurrentMachineModelName(
                                ServiceLocator.Instance.GetService<Utility.ISharedEditingContextProvider>());
            var newFile = PackagingUtil.GetInstance().CreateNewMarkingFile(modelName);
            // A new file starts as not yet saved in the marker. CancelEdit reads this flag and
            // clears the current file, rather than keeping it, when it is false.
            newFile.IsAlreadySavedInMarker = false;
            return newFile;
        }

        /// <summary>
        /// 対応するデータの設定を作成して返します。
        /// </summary>
        public SettingBase CreateNewSetting(MarkingDataBase parent, SettingType settingType)
        {
            LogWriter.Write(TraceEventType.Information);

            SettingBase ret;
            // Each SettingType maps to one settings class, built with the given parent. StockCount
            // is rejected with InvalidOperationException instead of being built. Any type not
            // listed falls to the default and gets a LaserBaseSetting, the same result as
            // LaserBaseSetting itself.
            switch (settingType)
            {
                case SettingType.LaserBaseSetting:
                    ret = new LaserBaseSetting(parent, null);
                    break;

                case SettingType.GeneralSetting:
                    ret = new GeneralSetting(parent);
                    break;

                case SettingType.StockCount:
                    throw new InvalidOperationException();

                case SettingType.FunctionCounterSetting:
                    ret = new FunctionCounterSetting(parent);
                    break;

                case SettingType.StepRepeatSetting:
                    ret = new StepRepeatSetting(parent);
                    break;

                // The enum name and the class differ here: StepRepeatFineAdjustSetting produces a
                // StepAdjustSetting.
                case SettingType.StepRepeatFineAdjustSetting:
                    ret = new StepAdjustSetting(parent);
                    break;

                // FunctionDateSetting produces a FunctionLimitDateSetting.
                case SettingType.FunctionDateSetting:
                    ret = new FunctionLimitDateSetting(parent);
                    break;

                case SettingType.FunctionLotSetting:
                    ret = new FunctionLotSetting(parent);
                    break;

                case SettingType.FunctionRankSetting:
                    ret = new FunctionRankSetting(parent);
                    break;

                case SettingType.WeekSetting:
                    ret = new WeekSetting(parent);
                    break;

                case SettingType.ExternalOffsetSetting:
                    ret = new ExternalOffsetSetting(parent);
                    break;

                case SettingType.FunctionOperator:
                    ret = new FunctionOperatorSetting(parent);
                    break;

                case SettingType.StepSetting:
                    ret = new StepSetting(parent);
                    break;

                case SettingType.FlyingSetting:
                    ret = new FlyingSetting(parent);
                    break;

                case SettingType.CommonFlyingSetting:
                    ret = new CommonFlyingSetting(parent);
                    break;

                case SettingType.LookupListSetting:
                    ret = new LookupListSetting(parent);
                    break;
                
                case SettingType.FinderSetting:
                    ret = new FinderSetting(parent);
                    break;

                default:
                    ret = new LaserBaseSetting(parent, null);
                    break;
            }
            return ret;
        }
        #endregion

        #region ファイル操作
        /// <summary>
        /// ファイル一括編集開始時に呼び出します。
        /// </summary>
        public void BeginSaveProcess()
        {
            LogWriter.Write(TraceEventType.Information);
            // Pairs with EndSaveProcess. This raises the SAVE start notification; EndSaveProcess
            // raises the saved and SAVE end notifications, so a batch of edits should sit between
            // the two calls.
            OnStartProcess(ActionState.SAVE);
        }
        /// <summary>
        /// ファイル一括編集終了時に呼び出します。
        /// </summary>
        public void EndSaveProcess()
        {
            LogWriter.Write(TraceEventType.Information);
            // The data-saved notification goes out before the end-of-process notification, which
            // lists MyRoot as the affected data.
            OnDataSaved();
            OnEndProcess(new List<MarkingDataBase> { MyRoot }, ActionState.SAVE, true);
        }

        /// <summary>
        /// 現在のファイルを保存します。
        /// </summary>
        /// <param name="updateCounterCurrentValue">カウンタ類の現在値を更新する場合はtrue。</param>
        /// <param name="forceUpdateDateModified">保存操作を検知せずに更新日時を更新する場合はtrue。</param>
        public void SaveCurrentFile(bool updateCounterCurrentValue, bool forceUpdateDateModified)
        {
            LogWriter.Write(TraceEventType.Information);

            // With no current file the save silently does nothing.
            var currentFile = GetCurrentFile();
            if (currentFile == null)
            {
                return;
            }

            // The modified date is stamped before the mode check, so it applies in every mode,
            // including the unsupported-mode case that throws below. It changes only when
            // IsNeedToSaveAnything is true or the caller forces it.
            UpdateDateModifiedIfNeeded(currentFile, forceUpdateDateModified);

            switch (Mode)
            {
                case EditMode.Online:
                    {
                        // Online: the marker writes the file together with MyRoot, with the
                        // current file passed in two argument positions. A non-null saved-file
                        // info is broadcast as an ADD change; a null result raises no event.
                        var savedFileInfo = MyMarker.SaveMarkingFile(currentFile, MyRoot, currentFile,
                                                                     updateCounterCurrentValue);
                        if (savedFileInfo != null)
                        {
                            RaiseFileDataChangedEvent(this,
                                                      new FileDataChangedEventArgs(FileActionType.ADD, new[] { savedFileInfo }));
                        }
                    }
                    break;

                case EditMode.BackupEdit:
                case EditMode.OfflineEdit:
                    {
                        // In offline and backup modes the file is handed to AddFile instead of
                        // being written to the marker.
                        AddFile(currentFile);
                    }
                    break;

                default:
                    // Any other mode throws NotSupportedException, with the mode appended to the
                    // message.
                    throw new NotSupportedException(@"対応していない編集モードです。: " + Mode);
            }
        }
        /// <summary>
        /// 現在のファイルの保存を指定したファイル番号で行います。
        /// </summary>
        /// <param name="fno">新しいファイル番号。</param>
        /// <param name="updateCounterCurrentValue">カウンタ類の現在値を更新する場合はtrue。</param>
        public void SaveCurrentFileToSpecifiedFileNo(int fno, bool updateCounterCurrentValue)
        {
            LogWriter.Write(TraceEventType.Information);

            var currentFile = GetCurrentFile();
            if (currentFile == null)
            {
                return;
            }

            // Temporarily swaps the file's number for fno and remembers the old one. For example,
            // Fileno 3 with fno 7 saves as number 7 and returns 3. If FileInfo is null nothing
            // changes and null is returned.
            var prevFileNo = SpecifyFileNoIfNeeded(currentFile, fno);

            try
            {
                // The date is always forced here, whether or not IsNeedToSaveAnything reports
                // pending changes.
                UpdateDateModifiedIfNeeded(currentFile, true);

                switch (Mode)
                {
                    case EditMode.Online:
                        {
                            var savedFileInfo = MyMarker.SaveMarkingFile(currentFile, MyRoot, currentFile,
                                                                         updateCounterCurrentValue);
                            if (savedFileInfo != null)
                            {
                                RaiseFileDataChangedEvent(this,
                                                          new FileDataChangedEventArgs(FileActionType.ADD,
                                                                                       new[] { savedFileInfo }));
                            }
                        }
                        break;

                    case EditMode.BackupEdit:
                    case EditMode.OfflineEdit:
                        AddFile(currentFile);
                        break;

                    default:
                        throw new NotSupportedException(@"対応していない編集モードです。: " + Mode);
                }
            }
            finally
            {
                // The restore runs in finally, so the original number, 3 in the example, comes
                // back even if the save throws. When the swap did nothing, prevFileNo is null and
                // this call also does nothing.
                SpecifyFileNoIfNeeded(currentFile, prevFileNo);
            }
        }
        /// <summary>
        /// 開いた外部ファイルを保存します。
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task SaveOpenedArchivedFileAsync()
        {
            LogWriter.Write(TraceEventType.Information);

            // The synchronous save runs on a pool task. An exception it throws, such as
            // NotSupportedException for Online mode, is rethrown to the caller at the await.
            await System.Threading.Tasks.Task.Factory.StartNew(() => SaveOpenedArchivedFile());
        }
        /// <summary>
        /// 開いた外部ファイルを保存します。
        /// </summary>
        private void SaveOpenedArchivedFile()
        {
            switch (Mode)
            {
                case EditMode.BackupEdit:
                case EditMode.OfflineEdit:
                    // If no archived context is loaded, the null-conditional call makes this a
                    // no-op rather than an error.
                    _archivedFileEditingContext?.SaveFile();
                    break;

                default:
                    throw new NotSupportedException(@"対応していない編集モードです。: " + Mode);
            }
        }
        /// <summary>
        /// 開いたファイルの既定のファイル名を取得します。
        /// </summary>
        /// <returns>取得したファイル名。</returns>
        public string GetDefaultArchivedFileName()
        {
            LogWriter.Write(TraceEventType.Information);

            var defFileName = string.Empty;

            // Returns the opened file's name without its extension if there is one, otherwise the
            // context's null file name, otherwise an empty string. In Online mode, or when no
            // archived context exists, the result is always empty.
            switch (Mode)
            {
                case EditMode.BackupEdit:
                case EditMode.OfflineEdit:
                    if (_archivedFileEditingContext != null)
                    {
                        var openedFileName = _archivedFileEditingContext.GetOpenedFileName();
                        if (!string.IsNullOrEmpty(openedFileName))
                        {
                            return PathHelper.GetFileNameWithoutExtension(openedFileName);
                        }

                        var nullFileName = _archivedFileEditingContext.GetNullFileName();
                        if (!string.IsNullOrEmpty(nullFileName))
                        {
                            return nullFileName;
                        }
                    }
                    break;
            }

            return defFileName;
        }
        /// <summary>
        /// Sets Fileno to newFileNo and returns the previous number. When newFileNo, file or
        /// FileInfo is null it changes nothing and returns null, so passing its own result back in
        /// is a safe way to restore the old value.
        /// </summary>
        private int? SpecifyFileNoIfNeeded(MarkingFile file, int? newFileNo)
        {
            int? prevFileNo = null;
            if (newFileNo != null && file != null && file.FileInfo != null)
            {
                prevFileNo = file.FileInfo.Fileno;
                file.FileInfo.Fileno = newFileNo.Value;
            }
            return prevFileNo;
        }
        /// <summary>
        /// Stamps local time (DateTime.Now) only when IsNeedToSaveAnything reports pending changes
        /// or forceUpdate is true. A null file is ignored.
        /// </summary>
        private void UpdateDateModifiedIfNeeded(MarkingFile file, bool forceUpdate)
        {
            if (file != null && (IsNeedToSaveAnything || forceUpdate))
            {
                file.DateModified = DateTime.Now;
            }
        }
        /// <summary>
        /// 開いた外部ファイルを新しいファイルパスで保存します。
        /// 新しいファイルパスで既にファイルが存在する場合には、ファイルヘッダ内のIDを書き換えて、保存を行います。
        /// </summary>
        /// <param name="destFilePath">ファイルの出力先。</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task SaveOpenedArchivedFileAsAsync(string destFilePath)
        {
            LogWriter.Write(TraceEventType.Information);

            // The save runs on a pool task; exceptions from SaveOpenedArchivedFileAs surface at
            // the await.
            await System.Threading.Tasks.Task.Factory.StartNew(() => SaveOpenedArchivedFileAs(destFilePath));
        }
        /// <summary>
        /// 開いた外部ファイルを新しいファイルパスで保存します。
        /// 新しいファイルパスで既にファイルが存在する場合には、ファイルヘッダ内のIDを書き換えて、保存を行います。
        /// </summary>
        /// <param name="destFilePath">ファイルの出力先。</param>
        /// <returns></returns>
        private void SaveOpenedArchivedFileAs(string destFilePath)
        {
            switch (Mode)
            {
                case EditMode.BackupEdit:
                case EditMode.OfflineEdit:
                    // The archived context writes to destFilePath. With no context loaded this
                    // does nothing.
                    _archivedFileEditingContext?.SaveFile(destFilePath);
                    break;

                default:
                    throw new NotSupportedException(@"対応していない編集モードです。: " + Mode);
            }
        }
        /// <summary>
        /// 開いた外部ファイルの保存先ファイルパスを設定します。
        /// </summary>
        /// <param name="savedFilePath">保存したファイルパス。</param>
        public void SetSavedFilePath(string savedFilePath)
        {
            LogWriter.Write(TraceEventType.Information);

            switch (Mode)
            {
                case EditMode.BackupEdit:
                case EditMode.OfflineEdit:
                    // Only records the path in the archived context. Unlike the save methods, an
                    // unsupported mode is ignored here instead of throwing.
                    _archivedFileEditingContext?.SetOpenedFileName(savedFilePath);
                    break;
            }
        }
        /// <summary>
        /// ファイルを開いて、デシリアライズまで行います。
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ArchivedFileEditingContext> OpenNewFileAsync(NaviFileType naviFileType, string modelName)
        {
            LogWriter.Write(TraceEventType.Information);

            // Opening and deserializing run on a pool task. The caller receives the finished
            // context, or the exception if opening failed.
            return await System.Threading.Tasks.Task<ArchivedFileEditingContext>.Factory.StartNew(() => OpenNewFile(naviFileType, modelName));
        }
        /// <summary>
        /// ファイルを開いて、デシリアライズまで行います。
        /// </summary>
        private ArchivedFileEditingContext OpenNewFile(NaviFileType naviFileType, string modelName)
        {
            var isSucceeded = false;
            // The factory chooses the context implementation from naviFileType. On success,
            // ownership of the context passes to the caller, who must dispose it or hand it to
            // Load.
            var archivedFileEditingContext = ArchivedFileEditingContextFactory.GetInstance().Create(naviFileType);
            try
            {
                archivedFileEditingContext.OpenNewFile(modelName);
                isSucceeded = true;
            }
            finally
            {
                // isSucceeded stays false only if OpenNewFile threw. The partly built context is
                // then disposed and the exception keeps propagating, so the return below is
                // reached only on success.
                if (!isSucceeded)
                {
                    archivedFileEditingContext?.Dispose();
                    archivedFileEditingContext = null;
                }
            }
            return archivedFileEditingContext;
        }
        /// <summary>
        /// ファイルを開いて、デシリアライズまで行います。
        /// </summary>
        /// <param name="path">ファイルへのパス。</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ArchivedFileEditingContext> OpenFileAsync(string path)
        {
            LogWriter.Write(TraceEventType.Information);

            return await System.Threading.Tasks.Task<ArchivedFileEditingContext>.Factory.StartNew(() => OpenFile(path));
        }
        /// <summary>
        /// ファイルを開いて、デシリアライズまで行います。
        /// </summary>
        /// <param name="path">ファイルへのパス。</param>
        /// <returns></returns>
        private ArchivedFileEditingContext OpenFile(string path)
        {
            var isSucceeded = false;

            // The context type is derived from the path through GetFileType, so the same path
            // decides both which context is built and what it opens.
            var type = NaviFileTypeExtensions.GetFileType(path);
            var archivedFileEditingContext = ArchivedFileEditingContextFactory.GetInstance().Create(type);
            try
            {
                archivedFileEditingContext.OpenFile(path);
                isSucceeded = true;
            }
            finally
            {
                // Same cleanup as in OpenNewFile: a context whose OpenFile threw is disposed
                // before the exception leaves this method.
                if (!isSucceeded)
                {
                    archivedFileEditingContext?.Dispose();
                    archivedFileEditingContext = null;
                }
            }

            return archivedFileEditingContext;
        }

        /// <summary>
        /// 互換のファイルを開いて、デシリアライズまで行います。
        /// </summary>
        /// <param name="requestData">変換要求データ。</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ArchivedFileEditingContext> OpenCompatibleFileAsync(FileConversionRequestData requestData)
        {
            LogWriter.Write(TraceEventType.Information);

            return await System.Threading.Tasks.Task<ArchivedFileEditingContext>.Factory.StartNew(() => OpenCompatibleFile(requestData));
        }

        /// <summary>
        /// 互換のファイルを開いて、デシリアライズまで行います。
        /// </summary>
        /// <param name="requestData">変換要求データ。</param>
        /// <returns></returns>
        private ArchivedFileEditingContext OpenCompatibleFile(FileConversionRequestData requestData)
        {
            // A null request throws here, before any context is created, so there is nothing to
            // dispose.
            ThrowIf.Null(requestData, nameof(requestData));

            var isSucceeded = false;
            // The context type is chosen from the request's source file path, not its destination.
            var type = NaviFileTypeExtensions.GetFileType(requestData.SourceFilePath);

            ArchivedFileEditingContext archivedFileEditingContext = ArchivedFileEditingContextFactory.GetInstance().Create(type);
            try
            {
                archivedFileEditingContext.OpenCompatibleFile(requestData);
                isSucceeded = true;
            }
            finally
            {
                // If OpenCompatibleFile throws, the context is disposed and the exception
                // propagates.
                if (!isSucceeded)
                {
                    archivedFileEditingContext?.Dispose();
                    archivedFileEditingContext = null;
                }
            }

            return archivedFileEditingContext;
        }
        /// <summary>
        /// 指定したマーキングファイルを複製します。
        /// </summary>
        /// <param name="exportingFile">複製するマーキングファイル。</param>
        /// <param name="dstFilePath">複製先ファイルパス。</param>
        public void ExportMarkFile(NaviFileType naviFileType, MarkingFile exportingFile, string dstFilePath)
        {
            LogWriter.Write(TraceEventType.Information);

            RootFile targetRootFile = null;
            // Online exports against MyRoot and BackupEdit against the archived context's root.
            // OfflineEdit and any other mode throw NotSupportedException.
            switch (Mode)
            {
                case EditMode.Online:
                    targetRootFile = MyRoot;
                    break;

                case EditMode.BackupEdit:
                    targetRootFile = _archivedFileEditingContext.GetRootFile();
                    break;

                default:
                    throw new NotSupportedException(@"対応していない編集モードです。: " + Mode);
            }

            // A null exportingFile or a missing root skips the export silently, with no error and
            // no temp directory created.
            if (exportingFile != null && targetRootFile != null)
            {
                // The date stamp goes on the copy returned by GetDeepCopyFile, not on
                // exportingFile, and only when IsNeedToSaveAnything is true.
                var deepCopy = MarkingFile.GetDeepCopyFile(exportingFile);
                UpdateDateModifiedIfNeeded(deepCopy, false);

                // A temporary working directory is created for the export and deleted in finally,
                // whether or not the export throws.
                var workDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.FileExport);
                try
                {
                    var exportUtil = FileExportUtil.GetInstance();
                    var modelName = Utility.ISharedEditingContextProviderExtensionMethods.GetCurrentMachineModelName(
                                        ServiceLocator.Instance.GetService<Utility.ISharedEditingContextProvider>());
                    exportUtil.ExportMarkFile(naviFileType, deepCopy, targetRootFile, dstFilePath, modelName, workDir);
                }
                finally
                {
                    WinFileSystemHelper.DeleteDirectory(workDir);
                }
            }
        }
        /// <summary>
        /// ファイルを出力します。
        /// </summary>
        /// <param name="searchFileInfo">出力するファイルが要求している型番情報。</param>
        /// <param name="dstFilePath">出力先ファイルパス。</param>
        public void ExportMarkFile(NaviFileType naviFileType, LmFileInfo searchFileInfo, string dstFilePath)
        {
            LogWriter.Write(TraceEventType.Information);

            MarkingFile   exportingFile    = null;
            RootFile targetRootFile = null;
            switch (Mode)
            {
                case EditMode.Online:
                    // Online: the requested file info is converted to a MarkingFile, with true as
                    // the second argument. Its counter current values are then synced in
                    // MarkFileOnly mode before export. A null conversion skips the sync and the
                    // export.
                    exportingFile = ConvertToMarkingFile(searchFileInfo, true);
                    if (exportingFile != null)
                    {
                        SyncCounterCurrentValues(CounterCurrentValueSyncMode.MarkFileOnly, null, exportingFile, false);
                    }
                    targetRootFile = MyRoot;
                    break;

                case EditMode.BackupEdit:
                    // BackupEdit: the archived context supplies the file and its root together as
                    // a pair.
                    var pair = _archivedFileEditingContext.MakeExportingFileSet(searchFileInfo);
                    exportingFile = pair.Item1;
                    targetRootFile = pair.Item2;
                    break;

                default:
                    throw new NotSupportedException(@"対応していない編集モードです。: " + Mode);
            }

            // As in the other overload, nothing is exported unless both the file and the root were
            // found, and the temp work directory is always removed afterwards.
            if (exportingFile != null && targetRootFile != null)
            {
                var workDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.FileExport);
                try
                {
                    var exportUtil = FileExportUtil.GetInstance();
                    var modelName = Utility.ISharedEditingContextProviderExtensionMethods.GetCurrentMachineModelName(
                                        ServiceLocator.Instance.GetService<Utility.ISharedEditingContextProvider>());
                    exportUtil.ExportMarkFile(naviFileType, exportingFile, targetRootFile, dstFilePath, modelName, workDir);
                }
                finally
                {
                    WinFileSystemHelper.DeleteDirectory(workDir);
                }
            }
        }
        /// <summary>
        /// ファイルを出力します。
        /// </summary>
        /// <param name="exportingFile">出力するリソースファイル。</param>
        /// <param name="dstFilePath">出力先ファイルパス。</param>
        public void ExportResourceFile(ResourceFile exportingFile, string dstFilePath)
        {
            LogWriter.Write(TraceEventType.Information);

            // This overload has no mode check; it works in any edit mode.
            var exportUtil = FileExportUtil.GetInstance();
            exportUtil.ExportResourceFile(exportingFile, dstFilePath);
        }

        /// <summary>
        /// ファイルを出力します。
        /// </summary>
        /// <param name="searchFileInfo">出力するファイルが要求している型番情報。</param>
        /// <param name="dstFilePath">出力先ファイルパス。</param>
        public void ExportResourceFile(LmFileInfo searchFileInfo, string dstFilePath)
        {
            LogWriter.Write(TraceEventType.Information);

            IEnumerable<ResourceFile> enumResourceFiles = null;
            switch (Mode)
            {
                case EditMode.Online:
                    // Online reads resources from _onlineArchiver's root rather than from MyRoot.
                    // OfflineEdit and any other mode throw.
                    enumResourceFiles = _onlineArchiver.MyRoot.ResourceFiles;
                    break;

                case EditMode.BackupEdit:
                    enumResourceFiles = _archivedFileEditingContext.GetResourceFiles();
                    break;

                default:
                    throw new NotSupportedException(@"対応していない編集モードです。: " + Mode);
            }

            // The exporter picks the resource matching searchFileInfo from the collected
            // resources.
            if (enumResourceFiles != null)
            {
                var exportUtil = FileExportUtil.GetInstance();
                exportUtil.ExportResourceFile(searchFileInfo, enumResourceFiles, dstFilePath);
            }
        }
        /// <summary>
        /// 現在のファイルの編集前の状態に戻します。
        /// </summary>
        /// <param name="isDiscardCommonSettings">
        /// falseを指定するとデータ全体編集用のフライング設定をロールバックしない。
        /// </param>
        public void CancelEdit(bool isDiscardCommonSettings = true)
        {
            LogWriter.Write(TraceEventType.Information);

            var currentFile = GetCurrentFile();

            // TrueType .pts files are rolled back first, for every object being edited in the
            // current file, before the current file is swapped below.
            RollbackTtdFiles(currentFile, null);

            // 現在のファイルが未保存なら、undone時にnullを設定する
            var undoneFile = currentFile;
            // Example: an unsaved current file and no saved earlier data leave undoneFile null, so
            // the current file is cleared.
            if (currentFile != null && !currentFile.IsAlreadySavedInMarker)
            {
                undoneFile = null;
            }

            // 保存済のファイルがあり、最後にマーカーへ保存した時点のファイルの編集時はそのファイルを設定する
            if (PreviouslySavedData != null && PreviouslySavedData.IsAlreadySavedInMarker)
            {
                undoneFile = PreviouslySavedData;
            }
            // This is a reference comparison, so SetCurrentFile runs only when the choice above
            // actually changed the target.
            if (undoneFile != currentFile)
            {
                SetCurrentFile(undoneFile);
            }

            // Common settings are restored only when the caller asks for it and
            // MarkingDataCondition reports no edit in progress.
            if (isDiscardCommonSettings && !MarkingDataCondition.GetInstance().IsEditing)
            {
                var currentFlyingSetting = MyRoot?.FlyingSetting;
                if (currentFlyingSetting != null && _prevCommonFlyingSetting != null)
                {
                    // Maps the current flying setting to the previous one, and UpdateMarkingData
                    // restores the previous values into it, with all three flags false.
                    var pairs = new Dictionary<MarkingDataBase, MarkingDataBase>() // (<after, prev>)
                    {
                        {currentFlyingSetting, _prevCommonFlyingSetting}
                    };
                    CommonFeatures.UpdateMarkingData(pairs, false, false, false);
                }
                var currentCommonLookupListSetting = MyRoot?.LookupListSetting;
                if (currentCommonLookupListSetting != null && _prevCommonLookupListSetting != null)
                {
                    // An inner join on ID, so an item present in only one list is left out. Only
                    // items whose Data differs under string.Compare are restored. Example: current
                    // {1:"A", 2:"B"} and previous {1:"A", 2:"C"} restore item 2 alone, to "C".
                    var listItemPairs = currentCommonLookupListSetting.ListItems
                                        .Join(_prevCommonLookupListSetting.ListItems,
                                              after => after.ID, prev => prev.ID,
                                              (after, prev) => new KeyValuePair<LookupListItem, LookupListItem>(after, prev))
                                        .Where(p => string.Compare(p.Key.Data, p.Value.Data) != 0)
                                        .ToDictionary(p => (MarkingDataBase)p.Key, p => (MarkingDataBase)p.Value);
                    CommonFeatures.UpdateMarkingData(listItemPairs, false, false, false);
                }
            }
        }

        /// <summary>
        /// 指定したTTデータの十分な状態を復元できる.PTSバイナリを一時ディレクトリに保管します。
        /// </summary>
        private void BackupTtdFile(TrueTypeObject ttObject)
        {
            ThrowIf.Null(ttObject, nameof(ttObject));

            // Only objects currently being edited are backed up; for any other object this returns
            // without touching the disk.
            if (!ttObject.IsEditing)
            {
                return;
            }

            var resFileProvider = ServiceLocator.Instance.GetService<IResourceFileProvider>();
            var resFile = resFileProvider?.GetLogoResource(ttObject.DataResourceKey);
            if (resFile == null)
            {
                return;
            }

            var ptsPath = resFile.Filepath;
            // Nothing is backed up unless the logo resource exists and its .pts path points at a
            // real file.
            if (string.IsNullOrEmpty(ptsPath) || !File.Exists(ptsPath))
            {
                return;
            }

            var tempDir = SystemDirectory.GetTrueTypeTempDirectoryPath();
            // Backups sit flat in one temp directory, keyed only by the resource's file name;
            // RollbackTtdFiles looks them up by the same name.
            var tempPath = Path.Combine(tempDir, resFile.Filename);

            WinFileSystemHelper.CreateDirectory(tempDir);
            // An existing backup is never overwritten, so later calls during the same edit keep
            // the first copy, the state from before editing began.
            if (!File.Exists(tempPath))
            {
                // ロールバックに備えて.ptsバイナリは一時ディレクトリ直下に退避させておく
                WinFileSystemHelper.Copy(ptsPath, tempPath, false);
            }
        }

        /// <summary>
        /// データ全体編集用のフライング設定をセーブ済みの状態にロールバックします。
        /// </summary>
        public void RollbackCommonFlyingSetting()
        {
            // Needs both a root and a marker. The marker's saved common flying setting is read
            // back into the root's FlyingSetting, passed by ref.
            if (MyRoot != null && MyMarker != null)
            {
                var commonFlyingSetting = MyRoot.FlyingSetting;
                MyMarker.ReadCommonFlyingSetting(ref commonFlyingSetting);
            }
        }

        /// <summary>
        /// 未保存の編集内容で新しく生成した.PTSを保存済の状態にロールバックします。
        /// </summary>
        /// <param name="currentFile">現在のファイル</param>
        /// <param name="filter">対象とするのオブジェクトを絞り込む条件を表す関数。nullの場合はすべてのオブジェクトが対象です。</param>
        public void RollbackTtdFiles(MarkingFile currentFile, Predicate<TrueTypeObject> filter)
        {
            if (currentFile == null)
            {
                return;
            }
            // A null filter is replaced by one that accepts every object, so only the IsEditing
            // check narrows the set.
            var filterResolved = filter ?? (o => true);

            // The keys are collected in full before the loop because the loop calls AddResource,
            // so the key list is fixed before any resource changes.
            var logoKeys = currentFile.FindObjects<TrueTypeObject>(o => o.IsEditing
                                                                     && filterResolved(o))
                                      .Select(o => o.DataResourceKey)
                                      .ToArray(); //ここで一度確定させる。
            var tempDir = SystemDirectory.GetTrueTypeTempDirectoryPath();
            var resFileProvider = ServiceLocator.Instance.GetService<IResourceFileProvider>();
            var logoFileRegSpec = LogoFileRegistrationSpec.GetInstance();

            // A key is skipped when its resource, its current .pts file or its backup copy is
            // missing; only keys with all three are rolled back.
            foreach (var key in logoKeys)
            {
                var resFile = resFileProvider?.GetLogoResource(key);
                if (resFile == null)
                {
                    continue;
                }

                var ptsPath = resFile.Filepath;
                if (string.IsNullOrEmpty(ptsPath) || !File.Exists(ptsPath))
                {
                    continue;
                }

                var tempPath = Path.Combine(tempDir, resFile.Filename);
                if (!File.Exists(tempPath))
                {
                    continue;
                }

                // 一時ディレクトリに退避した.PTSで編集前の状態にロールバックする
                var editedRes = logoFileRegSpec.CreateNewResource(tempPath, string.Empty, string.Empty);
                AddResource(editedRes);

                // The backup is deleted once it has been registered, so a second rollback for the
                // same key finds no copy and skips it.
                WinFileSystemHelper.DeleteFile(tempPath);
            }
        }

        #endregion

        #region ロード
        public void Load(ArchivedFileEditingContext context)
        {
            LogWriter.Write(TraceEventType.Information);

            ThrowIf.Null(context, nameof(context));

            // Load flags are reset and Mode is taken from the incoming context first. MyMarker is
            // cleared because a loaded archived context replaces any online connection.
            _isOnlineLoadCompleted = false;
            IsLoadNotificationWaiting = false;
            Mode = context.GetTargetEditMode();
            MyMarker = null;

            // The old archiver and context are copied to locals and the fields nulled before
            // disposal, so the fields never point at disposed objects.
            var previousOnlineArchiver           = _onlineArchiver;
            var previousArchivedFileEditingContext = _archivedFileEditingContext;
            _onlineArchiver           = null;
            _archivedFileEditingContext = null;
            previousOnlineArchiver?.Dispose();
            previousArchivedFileEditingContext?.Dispose();
            // The context is cast to IDestinationHost for its model name. A null or empty name
            // makes SetCurrentMachineParameters throw, and by then the previous contexts have
            // already been disposed.
            SetCurrentMachineParameters(((IDestinationHost)context)?.ModelName);
            // The candidate current file is picked under the current function limits. The
            // root-changed flag and the pre-conversion file number are gathered here and passed to
            // the load notification below.
            var currentFileCandidate = context.GetCurrentFileCandidate(FunctionLimitChecker.Current);
            var rootChanged = context.HandleFilterResults();
            context.ExceedsLimit(currentFileCandidate, out string currentFileNoBeforeConv);

            // The LOAD start notification is raised only after the context has resolved its
            // candidate file and filter results.
            OnStartProcess(ActionState.LOAD);
            var environmentSetting = context.GetEnvironmentSetting();
            var rootFile = context.GetRootFile();

            // The new context is stored before SetTargetRootFile runs, so code reached from there
            // already sees it as the active archived context.
            _archivedFileEditingContext = context;
            SetTargetRootFile(rootFile, currentFileCandidate, environmentSetting);
            SubscribeCurrentEnvRelatedEvents(environmentSetting);
            // The time zone is null when there is no environment setting or calendar, and it is
            // passed on as null.
            TimeZoneSetting tz = environmentSetting?.Calendar?.TimeZone;
            SetTimeZone(tz, FunctionLimitChecker.Current);

            // Notifications fire in a fixed order: data loaded, then the load notification request
            // with the values gathered above, then the LOAD end notification listing MyRoot.
            OnDataLoaded();
            OnLoadNotificationRequested(rootChanged, currentFileNoBeforeConv, ClockConfigNotificationType.None, true);
            OnEndProcess(new List<MarkingDataBase> { MyRoot }, ActionState.LOAD, true);
        }
        private void SetCurrentMachineParameters(string modelName)
        {
            // A null or empty model name throws before the shared context is updated.
            ThrowIf.NullOrEmpty(modelName, nameof(modelName));
            Utility.ISharedEditingContextProviderExtensionMethods.SetCurrentMachineModelName(
                ServiceLocator.Instance.GetService<Utility.ISharedEditingContextProvider>(), modelName);

            // マシンパラメータ上で存在しない型番が読み込みで出てくることがあるため、
            // 最低限、選択可能な状態で取得できるように補正を行う
            var parameter = MachineParameterProvider.GetInstance().GetOrFailByModelName(modelName);
            // The parameter object returned by the provider is changed in place to be selectable.
            // A null result is skipped.
            if (parameter != null && !parameter.IsSelectableModel)
            {
                parameter.IsSelectableModel = true;
            }
        }
        #endregion
    }
}
