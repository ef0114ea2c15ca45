/*
 * Holds the state of one editing session over a package file: a local data object, a temporary
 * working directory, the opened file path, an empty-file name, and dirty and new-file flags. Each
 * open method makes a temp directory path and passes it to the subclass's Internal open hook. The
 * path is stored as the working directory only after that hook returns; if the hook throws, the
 * directory is deleted. The explicit IDestinationHost members write an Information log entry, then
 * forward to an abstract hook or to the local data. Most public members dereference the local data
 * without a null check, so a subclass must have called SetLocalData before they are used. Dispose
 * empties the root file and environment collections, drops the local data and deletes the working
 * directory.
 */
using LmCore.Conversion;
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LmCore
{
    /// <summary>
    /// ファイルアーカイブ方式の編集先情報を管理します。
    /// </summary>
    public abstract class ArchivedFileEditingContext : IDisposable, IDestinationHost
    {
        #region Fields / Constant

        /// <summary>
        /// Makes Dispose do its cleanup only once. It is set in a finally block, so it becomes true
        /// even when cleanup throws.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// アーカイブ不要なデータ。
        /// </summary>
        private ArchivedFileLocalData _localData;

        /// <summary>
        /// 作業ディレクトリ。
        /// </summary>
        private string _workingDir = string.Empty;

        /// <summary>
        /// 空ファイルの名前。
        /// </summary>
        private string _nullFileName = string.Empty;

        /// <summary>
        /// 開かれているファイルの名前。
        /// </summary>
        private string _openedFilePath = string.Empty;

        /// <summary>
        /// 編集済みの場合は <see langword="true"/> そうでない場合は <see langword="false"/>。
        /// </summary>
        private bool _isArchivedFileDirty = false;

        /// <summary>
        /// 新規ファイルの場合は <see langword="true"/> そうでない場合は <see langword="false"/>。
        /// </summary>
        private bool _isNewlyCreatedFile = false;

        #endregion

        #region Constructors

        /// <summary>
        /// 新しい <see cref="ArchivedFileEditingContext"/> クラスのインスタンスを初期化します。
        /// </summary>
        protected ArchivedFileEditingContext()
        {
        }

        #endregion

        #region Methods (not [Public])

        /// <summary>
        /// 指定したモデル名とワーキングディレクトリを指定して、新規ファイルを開きます。
        /// </summary>
        /// <param name="modelName">モデル名。</param>
        /// <param name="workingDir">ワーキングディレクトリ。</param>
        protected abstract void InternalOpenNewFile(string modelName, string workingDir);

        /// <summary>
        /// 指定したファイル パスとワーキングディレクトリを指定して、指定したファイルを開きます。
        /// </summary>
        /// <param name="path">ファイル パス。</param>
        /// <param name="workingDir">ワーキングディレクトリ。</param>
        protected abstract void InternalOpenFile(string path, string workingDir);

        /// <summary>
        /// 指定した変換情報とワーキングディレクトリを指定して、指定した互換ファイルを開きます。
        /// </summary>
        /// <param name="requestData">変換情報。</param>
        protected abstract void InternalOpenCompatibleFile(FileConversionRequestData requestData);

        /// <inheritdoc />
        public abstract Tuple<MarkingFile, RootFile> MakeExportingFileSet(LmFileInfo searchFileInfo);

        /// <summary>
        /// 指定したタイム ゾーンと機能制限チェッカーを使用して、内部クロックを設定します。
        /// </summary>
        /// <param name="timeZone">タイム ゾーン。</param>
        /// <param name="funcLimChecker">機能制限チェッカー。</param>
        internal abstract void SetInnerClock(TimeZoneSetting timeZone, IFunctionLimitChecker funcLimChecker);

        /// <summary>
        /// ファイルを保存します。
        /// </summary>
        protected abstract void InternalSaveFile();

        /// <summary>
        /// 指定したパスにファイルを保存します。
        /// </summary>
        /// <param name="dstFilePath">保存先パス。</param>
        /// <remarks>
        /// このメソッドはマーキングファイル内のパス情報は更新しません。
        /// </remarks>
        protected abstract void InternalSaveFile(string dstFilePath);

        /// <summary>
        /// 編集モードを取得します。
        /// </summary>
        /// <returns>編集モード。</returns>
        public abstract EditMode GetTargetEditMode();

        /// <summary>
        /// 非アーカイブファイルから生成する現在のFileの状態を取得する
        /// </summary>
        /// <returns>編集対象内に格納される予定の現在のFileの状態。</returns>
        public abstract MarkingFile GetCurrentFileCandidate(IFunctionLimitChecker funcLimChecker);

        /// <summary>
        /// 指定したマーキングファイルの数量がモデルの機種仕様パラメータの制限値を超えているか調べます。
        /// </summary>
        /// <param name="markFile">検査対象のマーキングファイル。</param>
        /// <returns>
        /// 制限値を超過している項目を <see cref="string"/> コレクションに含んで返します。
        /// </returns>
        protected abstract IEnumerable<string> InternalExceedsLimit(MarkingFile markFile);

        /// <summary>
        /// バックアップ ファイルから現在のファイルへのシステム バックアップを行います。
        /// </summary>
        /// <param name="filePath">バックアップ ファイルのファイル パス。</param>
        /// <returns>システム バックアップの結果。</returns>
        internal abstract SystemBackupResult SystemBackup(string filePath);

        /// <summary>
        /// モデル名を取得します。
        /// </summary>
        /// <returns>モデル名が取得できる場合はモデル名。</returns>
        protected abstract string GetModelName();

        /// <summary>
        /// 製番名を取得します。
        /// </summary>
        /// <returns>製番名が取得できる場合は製番名。</returns>
        protected abstract string GetSerialNumber();

        /// <summary>
        /// 指定したファイル情報からマーキングファイルのパスを取得します。
        /// </summary>
        /// <param name="lmFileInfo">ファイル情報。</param>
        /// <returns>見つかった場合は、ファイル パス、それ以外は <see langword="null"/>。</returns>
        protected abstract string FindMarkingFilePath(LmFileInfo lmFileInfo);

        /// <summary>
        /// ALTP ファイルのファイル情報を取得します。
        /// </summary>
        /// <returns>ファイル情報。</returns>
        protected abstract LmAltpInfo FindAltpFileInfo();

        /// <summary>
        /// 指定したマーキングファイルを追加します。
        /// </summary>
        /// <param name="addingFile">マーキングファイル。</param>
        /// <returns>追加できた場合: ファイル情報、追加できない場合: <see langword="null" />。</returns>
        protected abstract LmFileInfo AddMarkingFile(MarkingFile addingFile);

        /// <summary>
        /// 指定したリソースファイルを追加します。
        /// </summary>
        /// <param name="addedFile">追加するリソースファイル。</param>
        /// <returns>追加できた場合: ファイル情報、追加できない場合: <see langword="null" />。</returns>
        protected abstract LmFileInfo AddResourceFile(ResourceFile addedFile);

        /// <summary>
        /// 複数のマーキングファイルを削除します。
        /// </summary>
        /// <param name="removingInfoList">削除するファイルのファイル情報リスト。</param>
        protected abstract void InternalRemoveMarkingFiles(IEnumerable<LmFileInfo> removingInfoList);

        /// <summary>
        /// 複数のリソースファイルを削除します。
        /// </summary>
        /// <param name="removingInfoList">削除するファイルのファイル情報リスト。</param>
        protected abstract void InternalRemoveResourceFiles(IEnumerable<LmFileInfo> removingInfoList);

        /// <summary>
        /// マーキングファイルの名前を変更します。
        /// </summary>
        /// <param name="fno">マーキングファイル番号。</param>
        /// <param name="newName">新しい名前。</param>
        /// <returns>変更できた場合: ファイル情報、変更できない場合: null。</returns>
        protected abstract LmFileInfo InternalRenameMarkingFile(int fno, string newName);

        /// <summary>
        /// マーキングファイルリストを取得します。
        /// </summary>
        /// <returns>マーキングファイルリスト。</returns>
        protected abstract IEnumerable<LmFileInfo> GetMarkingFileInfoList();

        /// <summary>
        /// マーキングファイルのカウンタ登録数を取得します。
        /// </summary>
        /// <returns>マーキングファイルのカウンタ登録数</returns>
        protected abstract uint GetNumberOfRegistrableCounter();

        /// <summary>
        /// マーキングファイルのカウンタ登録済み数を取得します。
        /// </summary>
        /// <param name="fno">マーキングファイル番号。</param>
        /// <returns>マーキングファイルのカウンタ登録数</returns>
        protected abstract uint GetNumberOfRegisteredCounter(int fno);

        #endregion

        #region Methods

        /// <inheritdoc />
        public void Dispose()
        {
            // Runs the managed cleanup, then tells the garbage collector that no finalization is
            // needed for this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Work happens only when disposing is true. Any exception from cleanup is caught and
        /// discarded, so the rest of the steps in the try block are skipped but _disposed is still
        /// set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // 存在するマネージリソースをここで解放する。

                        var data = this.GetLocalData();
                        if (null != data)
                        {
                            // Reads the root file, then detaches it from the local data before
                            // cleaning it, so the local data no longer refers to an object whose
                            // collections are being emptied.
                            var root = data.GetRootFile();
                            data.SetRootFile(null);
                            if (null != root)
                            {
                                root.CleanupCollections();
                            }

                            // Same detach-then-clean order as the root file, applied to the
                            // environment setting.
                            var env = data.GetEnvironmentSetting();
                            data.SetEnvironmentSetting(null);
                            if (null != env)
                            {
                                env.CleanupCollections();
                            }

                            // From here on GetLocalData returns null.
                            this.SetLocalData(null);
                        }

                        // Runs whether or not local data existed. The field is cleared before the
                        // delete, so the context does not keep a path to a directory that is being
                        // removed.
                        var dir = this.GetLocalDataWorkingDir();
                        this.SetLocalDataWorkingDir(string.Empty);
                        WinFileSystemHelper.DeleteDirectory(dir);
                    }
                }
                catch
                {
                }
                finally
                {
                    _disposed = true;
                }
            }
        }

        /// <summary>
        /// 新しいファイルを開きます。
        /// </summary>
        /// <param name="modelName">収録モデル名。</param>
        internal void OpenNewFile(string modelName)
        {
            // Rejects a null or empty model name before any temp path is made, so nothing needs
            // cleanup on this failure.
            ThrowIf.NullOrEmpty(modelName, nameof(modelName));
            bool succeeded = false;
            // The same pattern is used by all three open methods: make the path, call the hook
            // inside try, and delete the path in finally unless the succeeded flag was reached.
            string tempDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.ArchivedFile);
            try
            {
                // Order matters here. The working directory is recorded only after the hook
                // returns, and succeeded is set last. An exception from either call leaves
                // succeeded false, so the directory is deleted and the exception still propagates,
                // because there is no catch.
                this.InternalOpenNewFile(modelName, tempDir);
                this.SetLocalDataWorkingDir(tempDir);
                succeeded = true;
            }
            finally
            {
                if (!succeeded)
                {
                    WinFileSystemHelper.DeleteDirectory(tempDir);
                }
            }
        }

        /// <summary>
        /// 指定したファイルを開きます。
        /// </summary>
        /// <param name="path">ファイル パス。</param>
        /// <exception cref="ArgumentNotFileException">指定したパスにファイルはありません。</exception>
        /// <exception cref="ArgumentException">ファイル形式が間違っているなどの理由でファイルが開けない。</exception>
        internal void OpenFile(string path)
        {
            // Checks that the file exists before the temp path is made, so a missing file throws
            // without leaving a directory behind.
            ThrowIf.FileNotFound(path, nameof(path));
            bool succeeded = false;
            string tempDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.ArchivedFile);
            try
            {
                this.InternalOpenFile(path, tempDir);
                this.SetLocalDataWorkingDir(tempDir);
                succeeded = true;
            }
            finally
            {
                if (!succeeded)
                {
                    WinFileSystemHelper.DeleteDirectory(tempDir);
                }
            }
        }

        /// <summary>
        /// 指定した変換情報をもとに互換ファイルを開きます。
        /// </summary>
        /// <param name="requestData">変換情報。</param>
        /// <exception cref="FileNotFoundException">指定したファイルは存在しません。</exception>
        /// <exception cref="FileFormattingException">指定したファイルは変換時フォーマットに則していません。</exception>
        /// <exception cref="ArgumentMachineParameterException">変換元のパラメータが取得できませんでした。</exception>
        /// <exception cref="FileMachineParameterException">変換先のモデルの機種仕様パラメータが不正です。</exception>
        /// <exception cref="UnsupportedMarkingLmiModelException">非対応機種のモード用Markingファイルが指定されました。</exception>
        internal void OpenCompatibleFile(FileConversionRequestData requestData)
        {
            ThrowIf.Null(requestData, nameof(requestData));

            var path = requestData.SourceFilePath;
            // The source may be a directory or a single file, and the matching existence check is
            // chosen for each case.
            if (WinFileSystemHelper.PathIsDirectory(path) == true)
            {
                ThrowIf.DirectoryNotFound(path, nameof(path));
            }
            else
            {
                ThrowIf.FileNotFound(path, nameof(path));
            }

            // Looks up the target model's machine parameters before the temp path is made, so a
            // failed lookup leaves no directory to clean up.
            var tParam = MachineParameterProvider.GetInstance().GetOrFailByModelName(requestData.TargetModelName);
            bool succeeded = false;
            string tempDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.ArchivedFile);
            try
            {
                // Writes the parameters and working directory into the caller's request object.
                // The hook receives only requestData, so this is how it learns both values.
                requestData.TargetMachineParameters = tParam;
                requestData.WorkingDir = tempDir;
                this.InternalOpenCompatibleFile(requestData);
                this.SetLocalDataWorkingDir(tempDir);
                succeeded = true;
            }
            finally
            {
                if (!succeeded)
                {
                    WinFileSystemHelper.DeleteDirectory(tempDir);
                }
            }
        }

        /// <summary>
        /// ファイルオープンの結果を取得します。
        /// </summary>
        /// <param name="specVersion">指定した形式のアーカイブ済みの拡張子パッケージファイルの場合は形式を示す文字列。</param>
        public void GetFileOpenResult(out string specVersion)
        {
            // Needs local data to be set. A null spec version is returned as an empty string.
            specVersion = this.GetLocalData().GetArchivedSpecVersion() ?? string.Empty;
        }

        /// <summary>
        /// ファイル変換の結果を取得します。
        /// </summary>
        /// <param name="log">ファイル変換ログ。</param>
        public void GetFileConversionResult(out string log)
        {
            // Needs local data to be set. A null conversion log is returned as an empty string.
            log = this.GetLocalData().GetFileConversionLog() ?? string.Empty;
        }

        /// <summary>
        /// 編集の準備をします。
        /// </summary>
        internal virtual void PrepareToStartEditing()
        {
            // GetRootFile also fills in the week, marker action, flying and lookup list settings,
            // so those defaults are applied before editing starts. A null ResourceFiles is treated
            // as empty, and each resource file is copied to the system with true passed.
            var root = this.GetRootFile();
            if (null != root)
            {
                var resources = root.ResourceFiles ?? Enumerable.Empty<ResourceFile>();
                foreach (var x in resources)
                {
                    x.CopyToSystem(true);
                }
            }
        }

        /// <summary>
        /// <see cref="ArchivedFileLocalData"/> オブジェクトを取得します。
        /// </summary>
        /// <remarks>
        /// このプロパティの値は、<see cref="ArchivedFileEditingContext"/> クラス内部でのみ使用できます。
        /// </remarks>
        protected ArchivedFileLocalData GetLocalData()
        {
            return this._localData;
        }

        /// <summary>
        /// <see cref="ArchivedFileLocalData"/> オブジェクトを設定します。
        /// </summary>
        protected void SetLocalData(ArchivedFileLocalData data)
        {
            this._localData = data;
        }

        /// <summary>
        /// 内部アーカイブワーキングディレクトリのファイル パスを取得します。
        /// </summary>
        protected string GetLocalDataWorkingDir()
        {
            return this._workingDir;
        }

        /// <summary>
        /// 内部アーカイブワーキングディレクトリのファイル パスを設定します。
        /// </summary>
        /// <param name="workingDir">ディレクトリ パス。</param>
        protected void SetLocalDataWorkingDir(string workingDir)
        {
            // A null is stored as an empty string, so GetLocalDataWorkingDir never returns null.
            this._workingDir = workingDir ?? string.Empty;
        }

        /// <summary>
        /// リソースファイルを取得します。
        /// </summary>
        public IEnumerable<ResourceFile> GetResourceFiles()
        {
            return this.GetLocalData().GetResourceFiles();
        }

        /// <summary>
        /// ファイルを保存します。
        /// </summary>
        /// <exception cref="InvalidOperationException">上書き保存できる状態ではない</exception>
        internal void SaveFile()
        {
            // The check depends on the opened file path, which is empty for a file that has never
            // been saved. It must pass before the subclass save runs.
            if (!this.CanOverwriteArchivedFile())
            {
                throw new InvalidOperationException("上書き保存できません。");
            }

            this.InternalSaveFile();
        }

        /// <summary>
        /// 指定したパスに、ファイルを保存します。
        /// </summary>
        /// <param name="dstFilePath">保存先パス。</param>
        /// <remarks>
        /// このメソッドはマーキングファイル内のパス情報は更新しません。
        /// </remarks>
        internal void SaveFile(string dstFilePath)
        {
            // Unlike SaveFile(), saving to an explicit path does no overwrite check and does not
            // change the opened file path.
            this.InternalSaveFile(dstFilePath);
        }

        /// <summary>
        /// ファイル変換ログとユーザー表示メッセージを作成します
        /// </summary>
        /// <exception cref="LmCore.Utility.EditingApplicationException">ファイルが開かれていない（実質破棄済み）</exception>
        /// <exception cref="ArgumentException">変換ログの作成に失敗しました。書き込みアクセス権がありません。</exception>
        internal string HandleFilterResults()
        {
            string userInfo = string.Empty;

            var localData = this.GetLocalData();
            // Filter results are reported only for files that were opened. A newly created file
            // skips both the user message and the log, but its results are still cleared below.
            if (!this.GetIsNewlyCreatedFile())
            {
                // Collects the filter results gathered during opening into one object. That object
                // supplies the user message and writes the conversion log under the open-file
                // header.
                var result = new MarkingDataFilterResults();
                result.Append(localData.GetFilterResults());
                var userMessage = result.UserMessage;
                if (!string.IsNullOrEmpty(userMessage))
                {
                    // Formats the resource message named by the key, with the user message as its
                    // single argument. If the user message is empty, userInfo stays an empty
                    // string.
                    userInfo = LmCore.Utility.StringHelper.GetErrorMessage(nameof(Resources.RES_FileConversionMessageFormat_FileOpen), new string[] { userMessage });
                }

                result.WriteLog(Constants.Default.ConversionLogHeaderOpenFile);
            }
            // Clears the stored results in every case, so results from this open are not carried
            // into a later call.
            localData.SetFilterResults(null);

            return userInfo;
        }

        /// <summary>
        /// 指定したマーキングファイルの数量がモデルの機種仕様パラメータの制限値を超えているか調べます。
        /// </summary>
        /// <param name="markFile">検査対象のマーキングファイル。</param>
        /// <param name="errorMessage">エラー時: エラーメッセージ、正常時: <see cref="string.Empty" />。</param>
        public void ExceedsLimit(MarkingFile markFile, out string errorMessage)
        {
            // A null returned by the subclass counts as no exceeded items.
            var exceedsItems = this.InternalExceedsLimit(markFile) ?? Enumerable.Empty<string>();

            // With one or more exceeded items, they are formatted into one string and placed into
            // message E2020. With none, errorMessage is empty rather than null.
            if (0 < exceedsItems.Count())
            {
                var items = MarkingDataExistingCountValidationHelper.Format(exceedsItems);
                errorMessage = LmCore.Utility.StringHelper.GetErrorMessage("E2020", new[] { items });
            }
            else
            {
                errorMessage = string.Empty;
            }
        }

        /// <summary>
        /// <see cref="EnvironmentSetting"/> オブジェクトを取得します。
        /// </summary>
        /// <returns><see cref="EnvironmentSetting"/> オブジェクト。</returns>
        public EnvironmentSetting GetEnvironmentSetting()
        {
            return this.GetLocalData().GetEnvironmentSetting();
        }

        /// <summary>
        /// <see cref="RootFile"/> オブジェクトを取得します。
        /// </summary>
        /// <returns><see cref="RootFile"/> オブジェクト。</returns>
        public RootFile GetRootFile()
        {
            // Needs local data to be set. Returns null when no root file is loaded, and in that
            // case nothing is changed.
            var data = this.GetLocalData();

            var file = data.GetRootFile();
            if (file != null)
            {
                var env = data.GetEnvironmentSetting();
                // Every call overwrites the root file's week and marker action settings with those
                // of the environment. When the environment or its calendar is missing, new
                // instances built with null are used instead.
                file.Week = env?.Calendar?.Week ?? new WeekSetting(null);
                file.MarkerActionSetting = env?.MarkerActionSetting ?? new MarkerActionSetting(null);
                // Adds a common flying setting and a lookup list setting only if absent, so the
                // first call changes the root file and later calls keep those objects.
                if (null == file.FlyingSetting)
                {
                    file.Add(new CommonFlyingSetting(file));
                }

                if (null == file.LookupListSetting)
                {
                    file.Add(new LookupListSetting(file));
                }
            }

            return file;
        }

        /// <summary>
        /// アーカイブの再作成または上書き保存できるかどうかを判断します。
        /// </summary>
        public bool CanOverwriteArchivedFile()
        {
            // For a new file the opened name is empty. The result then depends on PackagingUtil.
            var filePath = GetOpenedFileName();

            return PackagingUtil.GetInstance().CanOverwriteArchivedFile(filePath);
        }

        /// <summary>
        /// 指定したパスを、空ファイルのファイル パスに設定します。
        /// </summary>
        /// <param name="name">ファイル パス。</param>
        internal void SetNullFileName(string name)
        {
            // Stored as given. The getter turns null into an empty string.
            this._nullFileName = name;
        }

        /// <summary>
        /// 空ファイルのファイル パスを取得します。
        /// </summary>
        /// <returns>空ファイルのファイル パス。</returns>
        internal string GetNullFileName()
        {
            return this._nullFileName ?? string.Empty;
        }

        /// <summary>
        /// 指定したパスを、開いています ファイルのファイル パスに設定します。
        /// </summary>
        /// <param name="path">ファイル パス。</param>
        internal void SetOpenedFileName(string path)
        {
            // A null path is stored as an empty string. GetAliasName relies on an empty path to
            // show the new-item label.
            this._openedFilePath = path ?? string.Empty;
        }

        /// <summary>
        /// 開いているファイルのパスを取得します。
        /// </summary>
        /// <returns>開いているファイルのパス。</returns>
        internal string GetOpenedFileName()
        {
            return this._openedFilePath ?? string.Empty;
        }

        /// <summary>
        /// 編集済み設定を取得します。
        /// </summary>
        /// <returns>編集済みの場合は <see langword="true"/> そうでない場合は <see langword="false"/>。</returns>
        public bool GetIsArchivedFileDirty()
        {
            return this._isArchivedFileDirty;
        }

        /// <summary>
        /// 指定した編集済み設定を設定します。
        /// </summary>
        /// <param name="isDirty"><see langword="true"/> の場合は編集済み、そうでない場合はは編集済みではない。</param>
        public void SetIsArchivedFileDirty(bool isDirty)
        {
            this._isArchivedFileDirty = isDirty;
        }

        /// <summary>
        /// 新規ファイル設定を取得します。
        /// </summary>
        /// <returns>新規ファイルの場合は <see langword="true"/> そうでない場合は <see langword="false"/>。</returns>
        public bool GetIsNewlyCreatedFile()
        {
            return this._isNewlyCreatedFile;
        }

        /// <summary>
        /// 指定した新規ファイル設定を設定します。
        /// </summary>
        /// <param name="isNewly"><see langword="true"/> の場合は新規ファイル、そうでない場合はは新規ファイルではない。</param>
        public void SetIsNewlyCreatedFile(bool isNewly)
        {
            this._isNewlyCreatedFile = isNewly;
        }

        #endregion

        #region EXPLICIT HOST PROPERTY

        /// <summary>
        /// Logs an Information entry, then returns the subclass's model name.
        /// </summary>
        string IDestinationHost.ModelName
        {
            get
            {
                LogWriter.Write(System.Diagnostics.TraceEventType.Information);
                return this.GetModelName();
            }
        }

        /// <summary>
        /// Logs an Information entry, then returns the subclass's serial number.
        /// </summary>
        string IDestinationHost.SerialNumber
        {
            get
            {
                LogWriter.Write(System.Diagnostics.TraceEventType.Information);
                return this.GetSerialNumber();
            }
        }

        /// <summary>
        /// Returns the environment object held in the local data itself. No copy is made here.
        /// </summary>
        EnvironmentSetting IDestinationHost.UserEnvironment
        {
            get
            {
                LogWriter.Write(System.Diagnostics.TraceEventType.Information);
                return GetLocalData().GetEnvironmentSetting();
            }
        }

        #endregion

        #region EXPLICIT HOST METHOD

        /// <summary>
        /// Returns null when either local list is missing or no entry has the given file number. It
        /// converts using the stored entry, not the caller's lmFileInfo, so only the file number of
        /// the argument is used. A null lmFileInfo throws NullReferenceException.
        /// </summary>
        MarkingFile IDestinationHost.ConvertToMarkingFile(LmFileInfo lmFileInfo, RootFile refRootFile)
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);

            var data = this.GetLocalData();
            var fileInfoList = data.GetLmFileInfoList();
            var packageFileList = data.GetPackageFileList();

            if (null == fileInfoList || null == packageFileList)
            {
                return null;
            }

            var item = fileInfoList.FindByMarkFileNo(lmFileInfo.Fileno);
            if (null == item)
            {
                return null;
            }

            // Resolves the stored entry to its path in the package file list, then converts that
            // file against the given root file.
            var filePath = packageFileList.FindLmFilePath(item);
            return LmFileConverter.ConvertToMarkingFile(item, filePath, refRootFile);
        }

        /// <summary>
        /// Skips the local lookup completely and converts the file at the path the caller gives.
        /// </summary>
        MarkingFile IDestinationHost.ConvertToMarkingFile(LmFileInfo lmFileInfo, string filePath, RootFile refRootFile)
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            return LmFileConverter.ConvertToMarkingFile(lmFileInfo, filePath, refRootFile);
        }

        /// <summary>
        /// Writes the counter current values held in the local data into the marking file, the root
        /// file, or both. It reads _localData directly, so local data must be set.
        /// </summary>
        void IDestinationHost.SyncCounterCurrentValues(CounterCurrentValueSyncMode syncMode, RootFile rootFile, MarkingFile markingFile, bool useDisabledValue)
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            var packagingUtil = PackagingUtil.GetInstance();
            var counterList = _localData.GetCounterList();
            switch (syncMode)
            {
                case CounterCurrentValueSyncMode.MarkFileOnly:
                    // The pattern match succeeds only when the marking file, its FileInfo and its
                    // Fileno are all non-null. Otherwise MarkFileOnly does nothing.
                    if (markingFile?.FileInfo?.Fileno is int fileNo)
                    {
                        packagingUtil.SetCounterCurrentValues(fileNo, markingFile, counterList);
                    }

                    break;

                case CounterCurrentValueSyncMode.RootFileOnly:
                    packagingUtil.SetCounterCurrentValues(rootFile, counterList);
                    break;

                case CounterCurrentValueSyncMode.Both:
                    // Both: when a file number exists, the marking file is updated first and then
                    // the root file. Without one, only the root file is updated, so Both never
                    // does less than RootFileOnly.
                    var fno = markingFile?.FileInfo?.Fileno;
                    if (fno.HasValue)
                    {
                        packagingUtil.SetCounterCurrentValues(fno.Value, markingFile, counterList);
                        packagingUtil.SetCounterCurrentValues(rootFile, counterList);
                    }
                    else
                    {
                        packagingUtil.SetCounterCurrentValues(rootFile, counterList);
                    }

                    break;

                // None, and any value not listed, leaves everything unchanged.
                case CounterCurrentValueSyncMode.None:
                default:
                    break;
            }
        }

        CachedResourceInfo IDestinationHost.GetReferenceResourceList()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            return GetLocalData().GetReferenceResourceList();
        }

        /// <summary>
        /// For C:\work\a.pkg the result is a.pkg. An empty opened path, as for a new file, gives
        /// the RES_AddNewItem resource text instead.
        /// </summary>
        string IDestinationHost.GetAliasName()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            var alias = this.GetOpenedFileName();
            if (string.IsNullOrEmpty(alias))
            {
                return Resources.RES_AddNewItem;
            }
            else
            {
                return PathHelper.GetFileName(alias);
            }
        }

        /// <inheritdoc />
        /// <exception cref="LmCore.Session.UnsupportedMarkingLmiModelException">非対応機種のモード用Markingファイルが指定されました。</exception>
        /// <exception cref="LmCore.Session.UnmanagedPrefixLmiException">プレフィックスが管理外のLMIファイルが指定されました。</exception>
        FileInfo IDestinationHost.ConvertToCachedFileInfo(LmFileInfo lmFileInfo)
        {
            // Returns null unless the subclass finds a non-empty path and that file exists on disk
            // at the time of the call.
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            FileInfo fileInfo = null;
            var filePath = this.FindMarkingFilePath(lmFileInfo);
            if (!string.IsNullOrEmpty(filePath))
            {
                if (System.IO.File.Exists(filePath))
                {
                    fileInfo = new FileInfo(filePath);
                }
            }

            return fileInfo;
        }

        IEnumerable<LmFileInfo> IDestinationHost.GetFileList()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            var data = this.GetLocalData();
            // A missing list is returned as a new empty list, so callers get an empty sequence
            // instead of null.
            return data.GetLmFileInfoList() ?? new List<LmFileInfo>();
        }

        /// <summary>
        /// Maps font slot numbers to font file entries. For each sorted font entry with a name, it
        /// takes the first resource file whose inner name matches it (ordinal, case-insensitive)
        /// and converts that resource's Key into a slot number.
        /// </summary>
        IList<KeyValuePair<int, LmFileInfo>> IDestinationHost.GetFontList()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            var data = this.GetLocalData();
            var result = new Dictionary<int, LmFileInfo>();
            var resourceFiles = data.GetResourceFiles();
            if (null != resourceFiles)
            {
                var fontFileInfos = LmFileInfoListExtensionMethods.FindAllSortedFontFileInfo(data.GetLmFileInfoList());
                foreach (var item in fontFileInfos)
                {
                    var fileName = item.Filename ?? string.Empty;
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        foreach (var file in resourceFiles)
                        {
                            var innerFileName = file.InnerFileInfo?.Filename;
                            if (!string.IsNullOrEmpty(innerFileName) && LmCore.Utility.StringHelper.CompareOrdinalIgnoreCase(innerFileName, fileName))
                            {
                                var numberStr = file.Key;
                                var number = Utility.FontSlot.ConvertToSlotNumber(numberStr);
                                // Assigns through the indexer, so if two entries resolve to the
                                // same slot, the later one replaces the earlier one. Entries with
                                // no matching resource are left out.
                                result[number] = item;
                                break;
                            }
                        }
                    }
                }
            }

            // With no resource files the list is empty. The list follows the dictionary's
            // enumeration order, not slot order.
            return result.ToList();
        }

        /// <inheritdoc />
        IList<EnvironmentSettingFailedMessage> IDestinationHost.RefreshEnvironmentSetting()
        {
            // Always returns null, so callers get null here, not an empty list.
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            return null;
        }

        /// <summary>
        /// Returns the same environment object as GetEditingEnvironmentSetting. Nothing new is
        /// created here.
        /// </summary>
        EnvironmentSetting IDestinationHost.CreateEditingEnvironmentSetting()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            return this.GetEnvironmentSetting();
        }

        EnvironmentSetting IDestinationHost.GetEditingEnvironmentSetting()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            return this.GetEnvironmentSetting();
        }

        LmAltpInfo IDestinationHost.GetAltpFileInfo()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            // Logs an Information entry, then returns the subclass's ALTP file information.
            return this.FindAltpFileInfo();
        }

        /// <inheritdoc />
        /// <exception cref="LmCore.Session.TooManyMarkingFileException">マーキングファイル数が制限数を超えています。</exception>
        /// <exception cref="LmCore.Session.UnsupportedMarkingLmiModelException">非対応機種のモード用Markingファイルが指定されました。</exception>
        /// <exception cref="LmCore.Session.UnmanagedPrefixLmiException">プレフィックスが管理外のLMIファイルが指定されました。</exception>
        LmFileInfo IDestinationHost.AddFile(MarkingFile sourceItem)
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            // Forwards to the subclass. Going by the hook's contract, null means the file could
            // not be added.
            return this.AddMarkingFile(sourceItem);
        }

        LmFileInfo IDestinationHost.AddFile(ResourceFile sourceItem)
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            return this.AddResourceFile(sourceItem);
        }

        void IDestinationHost.RemoveMarkingFiles(IEnumerable<LmFileInfo> removingInfoList)
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            // Removal is left entirely to the subclass. This member only adds the log entry.
            this.InternalRemoveMarkingFiles(removingInfoList);
        }

        void IDestinationHost.RemoveResourceFiles(IEnumerable<LmFileInfo> removingInfoList)
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            this.InternalRemoveResourceFiles(removingInfoList);
        }

        /// <inheritdoc />
        /// <exception cref="LmCore.Session.ArgumentTooLongFileNameLmiException">ファイル名が長過ぎる</exception>
        /// <exception cref="LmCore.Session.UnmanagedPrefixLmiException">プレフィックスが管理外のファイルが指定された。</exception>
        LmFileInfo IDestinationHost.RenameMarkingFile(int targetFileNo, string newName)
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            // Forwards the file number and new name. Going by the hook's contract, null means the
            // rename failed.
            return this.InternalRenameMarkingFile(targetFileNo, newName);
        }

        IEnumerable<LmFileInfo> IDestinationHost.GetAllMarkingFileList()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            // A null list from the subclass is returned as an empty sequence.
            return this.GetMarkingFileInfoList() ?? Enumerable.Empty<LmFileInfo>();
        }

        /// <summary>
        /// インスタンスに登録できるカウンタの登録数を取得します
        /// </summary>
        /// <returns>カウンタの登録数</returns>
        uint IDestinationHost.GetAvailableCountNum()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            // Forwards to the subclass hook for the number of counters that can be registered.
            return this.GetNumberOfRegistrableCounter();
        }

        /// <summary>
        /// 指定したインスタンスに登録されているカウンタの登録数を取得します
        /// </summary>
        /// <param name="fileNo">マーキングファイル番号。</param>
        /// <returns>カウンタの登録数</returns>
        uint IDestinationHost.GetUsedCountNum(int fileNo)
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            // Forwards the file number to the subclass hook for the number of counters already
            // registered in that file.
            return this.GetNumberOfRegisteredCounter(fileNo);
        }

        #endregion
    }
}
