/*
 * Coordinates edits to the marker's data. Load starts an online session: it swaps in a fresh
 * archiver, issues a new session id and hands off to EnterLoad. RestoreDataLoad accepts restored
 * data only while that id still matches, and UnLoad tears the session down again. Other methods
 * add, remove or rename marking and resource files through Host, rebuild vectors affected by
 * resources, and run backup, restore or time-zone calls chosen by Mode. The shape and 3D methods
 * bundle add, update and remove steps into one undo/redo step. Most of the changes sit between an
 * OnStartProcess and an OnEndProcess with the same ActionState. Shared state: _onlineArchiver,
 * _archivedFileEditingContext, CurrentSessionId, Mode and MyMarker.
 */
using LmConv;
using LmConv.MarkFile;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using LmData;
using LmVect;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

// ReSharper disable once CheckNamespace
namespace LmCore.MarkingEdit
{
    /// <summary>
    /// マーキングオブジェクトの編集機能を定義したクラスです。
    /// </summary>
    public partial class MarkingDataManager : IResourceFileProvider, IEnvironmentSettingProvider, IEditModeProvider, IMakeVectorCompletedEventPublisher, IVolatileMemoryDataProvider, IDisposable
    {
        #region Public Methods

        /// <summary>
        /// 環境設定ファイルのデータロード処理
        /// </summary>
        /// <param name="marker">対象のマーカー実体インスタンス</param>
        public void Load(LaserMarker marker)
        {
            LogWriter.Write();

            ThrowIf.Null(marker, nameof(marker));

            // Raises the LOAD start; this method itself raises no matching OnEndProcess.
            OnStartProcess(ActionState.LOAD);
            
            // Both flags go back to "not completed / not waiting" so this load starts from a clean
            // state.
            _isOnlineLoadCompleted = false;

            this.IsLoadNotificationWaiting = false;

            // モードを変更
            this.Mode = EditMode.Online;

            // マーカーをセット
            this.MyMarker = marker;

            // バックアップ
            var oldLocalArchiver = _onlineArchiver;
            // The old archiver and context are captured first and the fields cleared before
            // Dispose, so neither field ever points to an object that is being disposed.
            var oldArchivedFileEditingContext = _archivedFileEditingContext;

            _onlineArchiver = null;
            _archivedFileEditingContext = null;

            oldLocalArchiver?.Dispose();
            oldArchivedFileEditingContext?.Dispose();


            // 新しいルートをセット
            _onlineArchiver = new LocalArchiver(null);

            var env = this.MyMarker.UserEnvironment;
            var newRoot = _onlineArchiver.MyRoot;

            if (newRoot != null)
            {
                // Copies the calendar week and action setting from the marker's user environment;
                // when the environment or its calendar is missing, null is assigned.
                newRoot.Week = env?.Calendar?.Week;
                newRoot.MarkerActionSetting = env?.MarkerActionSetting;
            }

            #region コンテキストのセッションIDを一意に決める

            // A new GUID (16 bytes, 24 Base64 characters) marks this load. RestoreDataLoad ignores
            // any call whose targetSessionId differs from it.
            CurrentSessionId = Convert.ToBase64String(Guid.NewGuid().ToByteArray());

            #endregion


            // The root is set with no file to mark and no environment setting yet; RestoreDataLoad
            // supplies both later.
            this.SetTargetRootFile(newRoot, null, null);

            var filterResults = this.MyMarker.FilterResultsForEnv;

            // The filter results are taken off the marker and its copy cleared, so they are passed
            // to EnterLoad once only.
            this.MyMarker.FilterResultsForEnv = null;

            this.EnterLoad(CurrentSessionId, filterResults);
        }


        public void UnLoad()
        {
            LogWriter.Write();
            
            _isOnlineLoadCompleted = false;

            this.IsLoadNotificationWaiting = false;

            // Switches the access mode and drops the current auth manager before the session id is
            // cleared.
            SetCurrentAccessMode(DataAccessMode.External);

            UnloadAuthFile();

            // With an empty id, any later RestoreDataLoad fails the session compare (a non-empty
            // target never equals ""), so pending restores are dropped.
            CurrentSessionId = string.Empty;

            // Paired with the OnEndProcess(UNLOAD) at the end of this method.
            OnStartProcess(ActionState.UNLOAD);

            if (this.MyMarker != null)
            {
                // Stops the marker from raising events while it is being torn down.
                this.MyMarker.CanRaiseEvents = false;
            }
            
            // The environment is read from the context before the context is disposed below, so
            // its event handlers can still be detached.
            var env = _archivedFileEditingContext?.GetEnvironmentSetting();
            if (env != null)
            {
                this.UnsubscribeCurrentEnvRelatedEvents(env);
            }

            // Kept so the removed root can be reported to OnEndProcess after the root is cleared.
            var oldRoot = this.MyRoot;

            this.SetTargetRootFile(null, null, null);

            this.Mode = EditMode.None;

            if (this.MyMarker != null)
            {
                // Marker teardown order: leave file update, leave load, end the session, then drop
                // the reference.
                this.ExitFileUpdate();

                this.ExitLoad();

                this.MyMarker.EndSession();

                this.MyMarker = null;
            }

            // Same capture, clear, then dispose order as in Load.
            var oldLocalArchiver = _onlineArchiver;
            var oldArchivedFileEditingContext = _archivedFileEditingContext;

            _onlineArchiver = null;
            _archivedFileEditingContext = null;

            oldLocalArchiver?.Dispose();
            oldArchivedFileEditingContext?.Dispose();

            OnEndProcess(new List<MarkingDataBase> { oldRoot }, ActionState.UNLOAD, true);
        }


        /// <summary>
        /// 別のPCへ転送された環境設定から復元した場合のデータロード処理を行います。
        /// </summary>
        /// <param name="rootFile">復元された環境設定ファイル</param>
        /// <param name="envSetting">復元された環境設定ファイル</param>
        /// <param name="cachedResourceInfo">転送された外部リソースファイル(画像データキャッシュ)</param>
        /// <param name="targetSessionId">処理の同期を行うためのセッションID</param>
        public void RestoreDataLoad(RootFile rootFile, EnvironmentSetting envSetting, CachedResourceInfo cachedResourceInfo, string targetSessionId)
        {
            // rootFile and cachedResourceInfo must not be null; envSetting may be null, in which
            // case week and action setting become null.
            ThrowIf.Null(rootFile, nameof(rootFile));
            ThrowIf.Null(cachedResourceInfo, nameof(cachedResourceInfo));

            // セッションコントロール
            if (string.IsNullOrEmpty(targetSessionId) || string.Compare(CurrentSessionId, targetSessionId) != 0)
            {
                return;
            }

            // バックアップ
            var oldLocalArchiver = _onlineArchiver;

            // Only the online archiver is replaced here; _archivedFileEditingContext is left as it
            // is.
            _onlineArchiver = null;

            oldLocalArchiver?.Dispose();

            // 新しいルートをセット
            _onlineArchiver = new LocalArchiver(rootFile);

            var newRoot = _onlineArchiver.MyRoot;

            if (newRoot != null)
            {
                newRoot.Week = envSetting?.Calendar?.Week;
                newRoot.MarkerActionSetting = envSetting?.MarkerActionSetting;
            }

            // Paired with the OnEndProcess(LOAD) at the end of this method.
            OnStartProcess(ActionState.LOAD);

            // Copies the transferred image cache into the marker's reference resource list before
            // the root's resources are copied out.
            cachedResourceInfo.CopyTo(this.MyMarker.GetReferenceResourceList());

            // Every resource in the new root is copied to the system; a null root or a null
            // collection gives zero iterations.
            foreach (var resourceFile in newRoot?.ResourceFilesInternal?.Values ?? Enumerable.Empty<ResourceFile>())
            {
                resourceFile.CopyToSystem(true);
            }

            // Reselects the marker's current file number so that GetFileToMark returns the file
            // for that selection.
            this.MyMarker.SelectFile(this.MyMarker.GetSelectedFileNumber());

            var fileToMark = this.MyMarker.GetFileToMark();

            // Counter values are synced in both directions before the new root is made current.
            this.SyncCounterCurrentValues(CounterCurrentValueSyncMode.Both, newRoot, fileToMark, true);

            // Now the root is set together with the file to mark and the environment, unlike the
            // bare call in Load.
            this.SetTargetRootFile(newRoot, fileToMark, envSetting);

            this.OnDataLoaded();

            OnEndProcess(new List<MarkingDataBase> { this.MyRoot }, ActionState.LOAD, true);
        }

        /// <summary>
        /// The current manager is always unloaded first, so a null authFile leaves
        /// DataAccessManager.Current null.
        /// </summary>
        internal void LoadAuthFile(AuthFile authFile, bool isOnline)
        {
            // バックアップ
            this.UnloadAuthFile();

            if (authFile != null)
            {
                var newItem = new DataAccessManager(isOnline);

                newItem.Load(authFile);

                // The new manager is published only after Load has returned; if Load throws,
                // Current stays null.
                DataAccessManager.Current = newItem;
            }
        }

        internal void UnloadAuthFile()
        {
            DataAccessManager.Current?.Unload();

            DataAccessManager.Current = null;
        }

        internal void SaveAuthFile(EnvironmentSetting setting)
        {
            ThrowIf.Null(setting, nameof(setting));

            // The auth file of the environment being edited; null when Host, the setting or its
            // auth file is missing, and still passed on to SaveTo.
            var current = Host?.GetEditingEnvironmentSetting()?.AuthFile;

            DataAccessManager.Current?.SaveTo(setting, current);
        }

        /// <summary>
        /// 新しいファイルを追加し、ファイルデータの変更を通知します。
        /// </summary>
        /// <param name="sourceItem">インポートしたファイル</param>
        public void AddFile(MarkingFile sourceItem)
        {
            LogWriter.Write();

            var host = this.Host;

            if (host == null)
            {
                throw new InvalidOperationException("Host is null.");
            }

            var added = host.AddFile(sourceItem);

            // A null result means the host added nothing, so no change event is raised.
            if (added == null) { return; }

            RaiseFileDataChangedEvent(this, new FileDataChangedEventArgs(FileActionType.ADD, new[] { added }));
        }

        
        /// <summary>
        /// マーキングファイル構造体を持つ<see cref="LmFileInfo "/>のコレクション内容に合致するファイルをマーカーの編集データ一覧から削除する。
        /// </summary>
        /// <param name="removingInfoList">編集データから削除するファイルのリスト</param>
        public void RemoveMarkingFiles(LmFileInfo[] removingInfoList)
        {
            LogWriter.Write();

            var host = this.Host;

            if (host == null)
            {
                throw new InvalidOperationException("Host is null.");
            }

            // Only the marking-file entries of the list are kept; if none remain, the method
            // returns with no host call and no event.
            var removeTarget = removingInfoList.FindAllMarkFileInfo().ToArray();

            if (removeTarget.Count() <= 0)
            {
                return;
            }

            // The current marking file number is read before removal, because GetCurrentFile may
            // return something else afterwards.
            var crrMarkFileNo = this.GetCurrentFile()?.FileInfo?.Fileno;

            bool isMarkingFileRemove = false;

            // Only a non-negative number counts as a current file. Example: current file 3 and a
            // target with Fileno 3 means SetFileToMark(3) runs after removal.
            if (crrMarkFileNo.HasValue && 0 <= crrMarkFileNo.Value)
            {
                isMarkingFileRemove = removeTarget.Any(i => i.Fileno == crrMarkFileNo.Value);
            }

            host.RemoveMarkingFiles(removeTarget);

            if (isMarkingFileRemove)
            {
                this.SetFileToMark(crrMarkFileNo.Value);
            }

            RaiseFileDataChangedEvent(this, new FileDataChangedEventArgs(FileActionType.REMOVE, removeTarget));
        }

        /// <summary>
        /// マーキングファイルを対象にファイルリネームを行います。
        /// </summary>
        /// <param name="fileNo">変更するマーキングファイル番号</param>
        /// <param name="targetFileType">マーキングファイルではなかった場合は何もしません。</param>
        /// <param name="newName">新しいファイル名称</param>
        public void RenameFile(int fileNo, LmFileType targetFileType, string newName)
        {
            LogWriter.Write();

            var host = this.Host;

            if (host == null)
            {
                throw new InvalidOperationException("Host is null.");
            }

            // マーキングファイルをリネームする
            if (LmFileType.MarkingFile != targetFileType) { return; }

            // Only Online and BackupEdit rename; OfflineEdit falls through to the default case and
            // throws.
            switch (this.Mode)
            {
                case EditMode.Online:
                case EditMode.BackupEdit:

                    // A null result means nothing was renamed, so no event is raised.
                    var changed = host.RenameMarkingFile(fileNo, newName);
                    
                    if (changed != null)
                    {
                        RaiseFileDataChangedEvent(this, new FileDataChangedEventArgs(FileActionType.RENAME, new[] { changed }));
                    }

                    break;

                case EditMode.OfflineEdit:

                default:

                    throw new NotSupportedException("対応していない編集モードです。: " + Mode);
            }
        }
        
        /// <summary>
        /// リソースをルートデータにも反映します。既存の物は置き換えます。
        /// </summary>
        /// <param name="resourceFile">追加するリソース</param>
        public bool AddResourceToHost(ResourceFile resourceFile)
        {
            LogWriter.Write();

            ThrowIf.Null(resourceFile, nameof(resourceFile));

            var host = this.Host;

            if (host == null)
            {
                throw new InvalidOperationException("Host is null.");
            }

            // Every return path below ends the UPDATE process: with an empty list on failure, with
            // the refreshed objects on success.
            OnStartProcess(ActionState.UPDATE);

            // A null result from the host means the resource was not accepted; the root is then
            // left unchanged and false is returned.
            var added = host.AddFile(resourceFile);

            if (added == null)
            {
                OnEndProcess(new List<MarkingDataBase>(), ActionState.UPDATE, true);

                return false;
            }

            // The resource is registered in the root as well, then its font bytes are loaded
            // before vectors are rebuilt from it.
            this.MyRoot.AddResource(resourceFile, true, true, true);
            
            VectorHelper.TakeFontBytes(resourceFile);

            // RefreshVector returns null only for a null resource, which the check above excludes;
            // the fallback keeps the list non-null.
            var refreshed = this.RefreshVector(resourceFile) ?? new List<MarkingDataBase>();

            // The file event is raised before OnEndProcess, which reports the objects whose
            // vectors were rebuilt.
            RaiseFileDataChangedEvent(this, new FileDataChangedEventArgs(FileActionType.ADD, new[] { added }));
            
            OnEndProcess(refreshed, ActionState.UPDATE, true);

            return true;
        }

        /// <summary>
        /// ルート直下にリソースファイルを登録する。
        /// </summary>
        /// <param name="resourceFile">追加するリソース</param>
        public void AddResource(ResourceFile resourceFile)
        {
            LogWriter.Write();

            ThrowIf.Null(resourceFile, nameof(resourceFile));

            OnStartProcess(ActionState.UPDATE);

            // Unlike AddResourceToHost, this touches only the root: no Host call and no
            // file-changed event.
            this.MyRoot.AddResource(resourceFile, true, true, true);

            VectorHelper.TakeFontBytes(resourceFile);
            
            var refreshed = this.RefreshVector(resourceFile) ?? new List<MarkingDataBase>();

            OnEndProcess(refreshed, ActionState.UPDATE, true);
        }
        
        /// <summary>
        /// ライブラリコントローラから受け取ったファイルリストをホスト対象から削除し、アプリケーションに反映します。
        /// </summary>
        /// <param name="removingInfos">ライブラリから削除するファイル情報</param>
        public void RemoveResourceFiles(LmFileInfo[] removingInfos)
        {
            LogWriter.Write();

            var host = this.Host;

            if (host == null)
            {
                throw new InvalidOperationException("Host is null.");
            }

            // An empty request returns before OnStartProcess, so no start/end pair is raised.
            if (removingInfos == null || removingInfos.Length == 0)
            {
                return;
            }

            OnStartProcess(ActionState.UPDATE);

            host.RemoveResourceFiles(removingInfos);

            // The host removal runs first; the same resources are then looked up in the root's own
            // collection.
            var removedTargetProvider = this.MyRoot?.ResourceFilesInternal?.Values;

            var refreshTargetObjs = new List<MarkingDataBase>();
            
            foreach (var removingFile in removingInfos)
            {
                // Infos with no matching root resource are skipped, but they still appear in the
                // REMOVE event below.
                var target = ResourceFileUtil.GetInstance().FindFirst(removingFile, removedTargetProvider);

                if (target == null)
                {
                    continue;
                }

                this.MyRoot.RemoveResource(target, true);

                VectorHelper.ClearFontBytes(target);

                // Refreshed objects are collected across all removed resources.
                refreshTargetObjs.AddRange(this.RefreshVector(target) ?? new List<MarkingDataBase>());
            }

            RaiseFileDataChangedEvent(this, new FileDataChangedEventArgs(FileActionType.REMOVE, removingInfos));
            
            // Distinct drops repeats, so an object rebuilt for two removed fonts is reported once.
            OnEndProcess(refreshTargetObjs.Distinct().ToList(), ActionState.UPDATE, true);
        }

        /// <summary>
        /// ルート直下のリソースファイルを削除する。
        /// </summary>
        /// <param name="resource">削除するリソース</param>
        public void RemoveResource(ResourceFile resource)
        {
            LogWriter.Write();

            this.OnStartProcess(ActionState.UPDATE);

            // No null check here; for a null resource, RefreshVector returns null and the fallback
            // yields an empty list.
            this.MyRoot.RemoveResource(resource, true);

            VectorHelper.ClearFontBytes(resource);
            
            var refreshed = this.RefreshVector(resource) ?? new List<MarkingDataBase>();

            OnEndProcess(refreshed, ActionState.UPDATE, true);
        }

        /// <summary>
        /// A font resource refreshes every resourced object in the current file. A logo
        /// refreshes only the logo objects whose resource key matches, ignoring case. Other types
        /// refresh nothing. A null resource returns null; otherwise the list of refreshed objects
        /// is returned, which may be empty.
        /// </summary>
        private List<MarkingDataBase> RefreshVector(ResourceFile resource)
        {
            if (resource == null)
            {
                return null;
            }

            var refreshTargetObjs = new List<MarkingDataBase>();

            if (ResourceType.Font == resource.Type)
            {
                var current = this.GetCurrentFile();

                refreshTargetObjs.AddRange(current.FindObjects<ResourcedObjectBase>());
            }
            else if (resource.Type == ResourceType.Logo)
            {
                var current = this.GetCurrentFile();

                // Key comparison ignores case, e.g. a resource key "LOGO1" matches a
                // DataResourceKey "logo1".
                refreshTargetObjs.AddRange(current.FindObjects<LogoObject>(o => o.DataResourceKey.CompareOrdinalIgnoreCase(resource.Key)));
            }
            
            // Vectors are rebuilt only when targets exist; the context wraps the whole batch of
            // MakeVector calls.
            if (0 < refreshTargetObjs.Count)
            {
                using (new MakeVectorContext(this))
                {
                    foreach (var ittr in refreshTargetObjs)
                    {
                        VectorHelper.MakeVector(ittr);
                    }
                }
            }

            return refreshTargetObjs;
        }

        /// <summary>
        /// 指定されたIValidatableオブジェクトのValidateメソッドで返却された検証結果メッセージと、
        /// 指定されたIdataErrorInfoObjeｃｔの指定されたプロパティの検証結果メッセージを連結して返却する。
        /// </summary>
        /// <param name="target">IdataErrorInfoを実装したオブジェクト</param>
        /// <param name="propertyName">検証メッセージ取得対象のプロパティ名</param>
        /// <returns>検証メッセージ</returns>
        public string Validate(MarkingDataBase target, string propertyName)
        {
            LogWriter.Write();

            // The indexer gives the per-property validation message for propertyName.
            var fromProperty = target[propertyName];

            // A newline is added only after a non-empty property message. Example: "A" and "B"
            // give "A" + newline + "B"; "" and "B" give "B".
            if (!string.IsNullOrEmpty(fromProperty))
            {
                fromProperty += Environment.NewLine;
            }

            var fromValidate = Validate(target);

            return fromProperty + fromValidate;
        }
        
        /// <summary>
        /// 指定されたファイルがソフトの対応バージョンより高かった場合、TRUEを返却します。
        /// </summary>
        /// <param name="targetFile">判定したいファイル</param>
        /// <returns>TRUE:対応バージョンより高い、以外:FALSE</returns>
        public static bool IsLaterMarkerFileVersion(MarkingFile targetFile)
        {
            int verNum;

            // A null file or a non-integer Version returns false; only an integer strictly greater
            // than MarkFileSpec.FILE_VERSION returns true.
            if (targetFile != null
             && int.TryParse(targetFile.Version, out verNum)
             && MarkFileSpec.FILE_VERSION < verNum)
            {
                return true;
            }

            return false;
        }

        public void EnterRefreshControl()
        {
            _isNeedRefreshControl = true;

            // Missing settings count as manual refresh. With auto refresh the host status counter
            // restarts at 0; otherwise IsRefreshMonitor is set.
            if (CommonFeatures.MonitorRefreshSettings?.IsAutoRefresh ?? false)
            {
                _hostStatusRefreshedCount = 0;
            }
            else
            {
                this.IsRefreshMonitor = true;
            }
        }

        public void ExitRefreshControl()
        {
            // Only the flag is cleared; the counter and IsRefreshMonitor are left as they are.
            _isNeedRefreshControl = false;
        }

        #endregion

        #region Backup/Restore method Public

        /// <summary>
        /// バックアップファイルを作成します。
        /// </summary>
        /// <param name="path">ファイルのフルパスを指定します。</param>
        /// <returns>バックアップ結果</returns>
        public async Task<SystemBackupResult> SystemBackupAsync(string path)
        {
            LogWriter.Write();
            
            // SystemBackup runs as a started task, so Mode is read when that task runs, not when
            // this method is called.
            return await Task.Factory.StartNew(() => SystemBackup(path));
        }

        private SystemBackupResult SystemBackup(string path)
        {
            // Online backs up through the marker, and the two archived modes through the editing
            // context; a null marker or context yields a null result.
            switch (this.Mode)
            {
                case EditMode.Online:
                    return this.MyMarker?.SystemBackup(path);

                case EditMode.BackupEdit:
                case EditMode.OfflineEdit:
                    return _archivedFileEditingContext?.SystemBackup(path);

                default:
                    throw new NotSupportedException("対応していない編集モードです。: " + Mode);
            }

        }
        
        /// <summary>
        /// バックアップファイルから復元します。
        /// </summary>
        /// <param name="path">ファイルのフルパスを指定します。</param>
        public async Task<SystemRestoreResult> SystemRestoreAsync(string path)
        {
            LogWriter.Write();

            // The restore also runs as a started task; only Online mode is supported.
            return await Task.Factory.StartNew(() => SystemRestore(path));
        }

        private SystemRestoreResult SystemRestore(string path)
        {
            switch (this.Mode)
            {
                case EditMode.Online:
                    return this.MyMarker?.SystemRestore(path);
                    
                default:
                    throw new NotSupportedException("対応していない編集モードです。: " + Mode);
            }
            
        }
        #endregion


        /// <summary>
        /// インナークロックのタイムゾーン情報を更新する
        /// </summary>
        /// <param name="timeZone">インナークロックのタイムゾーン</param>
        /// <param name="funcLimChecker">機能制限のチェッカー</param>
        public void SetTimeZone(TimeZoneSetting timeZone, IFunctionLimitChecker funcLimChecker)
        {
            // Online sends the time zone to the marker; the archived modes set the inner clock on
            // the editing context instead.
            switch (this.Mode)
            {
                case EditMode.Online:
                    this.MyMarker.SetTimeZone(timeZone, funcLimChecker);
                    break;

                case EditMode.BackupEdit:
                case EditMode.OfflineEdit:
                    _archivedFileEditingContext.SetInnerClock(timeZone, funcLimChecker);
                    break;

                default:
                    throw new NotSupportedException("対応していない編集モードです。: " + Mode);
            }
        }

        
        #region Operation methods Internal

        /// <summary>
        /// ファイル内にマーキングオブジェクトを追加します。
        /// </summary>
        /// <param name="args">新たに追加するオブジェクト（キー）と追加先の親オブジェクト（値）のディクショナリ</param>
        /// <param name="isMove">移動操作時に呼ばれたか</param>
        /// <param name="needSave">変更フラグをセットする（未使用）</param>
        /// <param name="isRaiseNumberChangedEvent">合計点数に関するイベントを発火するか</param>
        internal void AddObject(Dictionary<MarkingDataBase, MarkingDataBase> args, bool isMove, bool needSave, bool isRaiseNumberChangedEvent)
        {
            // Runs with event raising and vector refresh both on, so this single call makes its
            // own start/end pair.
            this.ExecuteAddObj(args, true, isMove, needSave, isRaiseNumberChangedEvent, true);
        }

        internal void AddShape3D(ThreeDimensionalShape addingShape, MarkingFile parentFile, Dictionary<MarkingDataBase, MarkingDataBase> updatingGroups, bool isDirty, bool isUndo = false, bool isRedo = false)
        {
            // A null shape or file returns before any process starts.
            if (addingShape == null || parentFile == null) { return; }

            // An undo of the add is reported as REMOVE, since it takes the shape out again.
            var state = !isUndo ? ActionState.ADD : ActionState.REMOVE;

            try
            {
                // The flag is cleared on both the success and failure paths below.
                IsExecutingUndoRedo = isUndo || isRedo;

                OnStartProcess(state);

                // Inner Execute calls run with events and refresh off, so the whole operation
                // forms one start/end pair and one vector rebuild.
                var eventRise               = false;
                var refreshVector           = false;

                // Forward: add the shape, then update groups. Undo: update groups, then remove the
                // shape — the reverse order.
                if (!isUndo)
                {
                    var updatingGenerals = new Dictionary<MarkingDataBase, MarkingDataBase>
                    {
                        {addingShape, parentFile}
                    };

                    bool isMove                 = false;
                    bool isRaiseNumberChangedEvent = false;

                    ExecuteAddObj(updatingGenerals, eventRise, isMove, isDirty, isRaiseNumberChangedEvent, refreshVector);
                }

                if (updatingGroups != null
                    && 0 < updatingGroups.Count)
                {
                    ExecuteUpdate(updatingGroups, eventRise, isDirty, refreshVector);
                }

                if (isUndo)
                {
                    var targetObj = new Dictionary<MarkingDataBase, MarkingDataBase>
                    {
                        { addingShape, parentFile }
                    };

                    ExecuteRemoveObject(targetObj, eventRise, isDirty, refreshVector);
                }

                // Vectors are rebuilt once for the parent file after all steps.
                this.RefreshVector(parentFile);

                OnEndProcess(new List<MarkingDataBase> { addingShape }, state, true);

                IsExecutingUndoRedo = false;
            }
            catch
            {
                // On failure the process is still ended and the flag cleared before the exception
                // is rethrown.
                OnEndProcess(new List<MarkingDataBase> { addingShape }, state, true);
                
                IsExecutingUndoRedo = false;

                throw;
            }
        }
        
        internal void InsertRemovedData(List<RemovedMarkingDataContainer> args, bool needSave)
        {
            this.ExecuteInsertRemovedData(args, needSave);
        }

        /// <summary>
        /// ファイル内のマーキングオブジェクトを削除します。
        /// </summary>
        /// <param name="args">削除対象となるオブジェクト（キー）と削除対象のオブジェクトが属する親オブジェクトのディクショナリ</param>
        /// <param name="needSave">変更フラグをセットする（未使用）</param>
        internal void RemoveObject(Dictionary<MarkingDataBase, MarkingDataBase> args, bool needSave)
        {
            this.ExecuteRemoveObject(args, true, needSave);
        }

        internal void ExecuteRemoveObject(Dictionary<MarkingDataBase, MarkingDataBase> args, bool eventRise, bool needSave = false, bool refreshVector = true)
        {
            ThrowIf.Null(args, nameof(args));

            if (eventRise)
            {
                // Group candidates are taken from the parents before anything is removed, and
                // cleared in the finally block.
                _willSelectGroupCandidates = this.GetSelectedGroupCandidate(args.Values);

                OnStartProcess(ActionState.REMOVE);
            }

            try
            {
                if (0 < args.Count)
                {
                    var objsToBeRemoved = args.Keys.ToList();
                    // Sorts by Level, highest first. Example: levels 1, 3, 2 are removed in the
                    // order 3, 2, 1.
                    objsToBeRemoved.Sort((key1, key2) => -(key1.Level - key2.Level));

                    foreach (var key in objsToBeRemoved)
                    {
                        // Each object is removed from the parent it is mapped to in args.
                        RemoveObject(key, args[key], needSave);
                    }

                    if (refreshVector)
                    {
                        this.RefreshVector(this.GetCurrentFile());
                    }
                }
            }
            finally
            {
                // The finally block ends the REMOVE process even when a removal throws; an empty
                // args still gets its start and end.
                if (eventRise)
                {
                    this.OnEndProcess(args.Keys.ToList(), ActionState.REMOVE, true);
                    _willSelectGroupCandidates = null;
                }
            }
        }

        /// <summary>
        /// ファイル内の既存オブジェクトのプロパティ情報を更新します。
        /// </summary>
        /// <param name="args">更新対象となるオブジェクト（キー）と更新対象のオブジェクトが属する親オブジェクトのディクショナリ</param>
        /// <param name="needSave">変更フラグをセットする（未使用）</param>
        internal void Update(Dictionary<MarkingDataBase, MarkingDataBase> args, bool needSave = false)
        {
            // Runs with events and vector refresh on, giving its own start/end pair.
            this.ExecuteUpdate(args, true, needSave, true);
        }

        internal void UpdateShapeId(Dictionary<MarkingDataBase, MarkingDataBase> updatingShapes, MarkingFile parentFile, Dictionary<MarkingDataBase, MarkingDataBase> updatingGroups, bool isDirty, bool isUndo = false, bool isRedo = false)
        {
            // Nothing to update means no process is started.
            if (updatingShapes == null || 0 >= updatingShapes.Count)
            {
                return;
            }

            try
            {
                IsExecutingUndoRedo = isUndo || isRedo;

                OnStartProcess(ActionState.UPDATE);

                bool eventRise = false;
                bool refreshVector = false;

                // Forward updates shapes before groups; undo updates groups first, then shapes.
                if (!isUndo)
                {
                    ExecuteUpdate(updatingShapes, eventRise, isDirty, refreshVector);
                }

                if (updatingGroups != null
                    && 0 < updatingGroups.Count)
                {
                    ExecuteUpdate(updatingGroups, eventRise, isDirty, refreshVector);
                }

                if (isUndo)
                {
                    ExecuteUpdate(updatingShapes, eventRise, isDirty, refreshVector);
                }

                // ベクタの作り直す必要があるため、ここで明示的にMarkingFileのみ対象にリフレッシュを行う。
                this.RefreshVector(parentFile);

                // Only the shapes are reported, not the groups.
                OnEndProcess(updatingShapes.Keys.ToList(), ActionState.UPDATE, true);

                IsExecutingUndoRedo = false;
            }
            catch
            {
                OnEndProcess(updatingShapes.Keys.ToList(), ActionState.UPDATE, true);
                
                IsExecutingUndoRedo = false;

                throw;
            }
        }
        

        internal void Update3dMode(Dictionary<MarkingDataBase, MarkingDataBase> updatingGenerals, MarkingFile parentFile, Dictionary<MarkingDataBase, MarkingDataBase> addingGroups, Dictionary<MarkingDataBase, MarkingDataBase> addingShapes, bool isDirty, bool isUndo = false, bool isRedo = false)
        {
            // Returns before any process starts when there are no general updates or no parent
            // file.
            if (updatingGenerals == null || 0 >= updatingGenerals.Count || parentFile == null) { return; }

            try
            {
                IsExecutingUndoRedo = isUndo || isRedo;

                OnStartProcess(ActionState.UPDATE);

                bool eventRise = false;
                bool refreshVector = false;

                // Forward adds groups, then shapes, then updates the generals; undo updates the
                // generals, then removes shapes before groups.
                if (!isUndo)
                {
                    var isMove = false;
                    var isRaiseNumberChangedEvent = false;
                    
                    if (addingGroups != null && 0 < addingGroups.Count)
                    {
                        // Each callee gets its own copy of the caller's dictionary.
                        var items = new Dictionary<MarkingDataBase, MarkingDataBase>(addingGroups);

                        this.ExecuteAddObj(items, eventRise, isMove, isDirty, isRaiseNumberChangedEvent, refreshVector);
                    }

                    if (addingShapes != null && 0 < addingShapes.Count)
                    {
                        var items = new Dictionary<MarkingDataBase, MarkingDataBase>(addingShapes);

                        ExecuteAddObj(items, eventRise, isMove, isDirty, isRaiseNumberChangedEvent, refreshVector);
                    }

                }

                this.ExecuteUpdate(updatingGenerals, eventRise, isDirty, refreshVector);

                if (isUndo)
                {
                    if (addingShapes != null && 0 < addingShapes.Count)
                    {
                        var items = new Dictionary<MarkingDataBase, MarkingDataBase>(addingShapes);

                        this.ExecuteRemoveObject(items, eventRise, isDirty, refreshVector);
                    }

                    if (addingGroups != null && 0 < addingGroups.Count)
                    {
                        var items = new Dictionary<MarkingDataBase, MarkingDataBase>(addingGroups);

                        this.ExecuteRemoveObject(items, eventRise, isDirty, refreshVector);
                    }

                }
                
                // One vector rebuild for the parent file, since every inner call ran with refresh
                // off.
                this.RefreshVector(parentFile);

                OnEndProcess(updatingGenerals.Keys.ToList(), ActionState.UPDATE, true);

                IsExecutingUndoRedo = false;
            }
            catch
            {
                // On failure the process is still ended and the flag cleared before the exception
                // is rethrown.
                OnEndProcess(updatingGenerals.Keys.ToList(), ActionState.UPDATE, true);
                
                IsExecutingUndoRedo = false;

                throw;
            }
        }

        #endregion
    }
}
