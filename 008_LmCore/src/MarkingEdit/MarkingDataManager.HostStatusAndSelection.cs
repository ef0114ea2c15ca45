/*
 * Reacts to a new host status by deciding how the edit data must follow it. It either queues a
 * file reload through EnterFileUpdate or, when no reload is pending, gathers clones of changed
 * counters and external offsets plus text objects into one Update batch. It then pushes fly-follow
 * changes from the status into the common data. Other methods correct SelectionInfo after add,
 * remove and update actions, rebuild TrueType objects that share a resource key, prepare a loaded
 * file for editing, refresh environment settings per edit mode, gate operations by access mode,
 * and run clock and serial checks that return early once their notice flags are set. Nested
 * classes carry state for asynchronous load and file-update work; LoadOperationStatistics keeps
 * pending delete and transfer sets and their messages keyed by file number.
 */
using System;
using ErrorType = LmCore.Exceptions.LaserMarkerException.ErrorType;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using LmConv;
using LmCore.Conversion;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using LmData;
using LmData.Properties;
using LmVect;
using Constants = LmData.Properties.Constants;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// マーキングの編集を行います。
    /// </summary>
    public partial class MarkingDataManager : IDisposable,
        IResourceFileProvider, IEnvironmentSettingProvider, IEditModeProvider, IMakeVectorCompletedEventPublisher, IVolatileMemoryDataProvider
    {
        #region ホストステータス関連データの更新
        /// <summary>
        /// ホストステータスに関連するデータを更新します。
        /// </summary>
        /// <param name="oldStatus">変更前status</param>
        /// <param name="newStatus">変更後status</param>
        private void RefreshHostStatusRelatedDataCore(HostStatus oldStatus, HostStatus newStatus)
        {
            #region 環境設定に関わる変更箇所の決定

            // 旧ステータスと新ステータスを比較して、環境設定（共通データおよびマーキングファイルの環境設定）に関わる変更箇所を決定する
            // 環境設定に影響がある場合は、それぞれの編集データを更新する必要がある

            bool isChangedFileTransferInfo;
            // Set by DetermineModificationFlags from the old and new status. Each flag selects a
            // different reaction below: a reload request, a forced refresh of text objects, or a
            // whole-file refresh.
            bool isChangedCommonFileInfo;
            bool isChangedMarkingFileInfo;
            bool isEnvSettingChanged;
            bool isCounterChanged;

            // 環境設定に影響が出る変更箇所を決定する
            DetermineModificationFlags(
                oldStatus, newStatus,
                out isChangedFileTransferInfo, out isChangedCommonFileInfo,
                out isChangedMarkingFileInfo, out isEnvSettingChanged, out isCounterChanged
                );

            // 選択ファイルNo.
            var selectedFileNo = newStatus.SelectedFileNo;
            // マーキングファイルNo.
            var markingFileNo = GetCurrentFile() != null ? GetCurrentFile().FileInfo.Fileno : -1;

            // ファイル更新が処理終了前にリクエストされるかどうか
            var fileUpdateRequested = false;

            // 環境設定が変更されている場合、
            // マーカーのインスタンス側を更新する(この処理は対応する
            // 編集データの HostEnvironment を更新する処理の前に呼び出す)
            if (isEnvSettingChanged)
            {
                // Must run before any edit data is rebuilt in this method, so that the
                // HostEnvironment of data refreshed through Update or EnterFileUpdate is built
                // from the marker's new settings.
                MyMarker.UpdateEnvironmentSetting();
            }
            #endregion

            #region ファイル更新処理
            // A test-file status takes its own branch and skips the reload flags entirely. Its
            // data is built only while _isMonitorFileLoaded is false, and this branch sets that
            // flag to true, so later test statuses leave the test file as it is.
            if (newStatus.IsTestFile)
            {
                #region テストマーキング処理開始時はテスト用情報を設定する
                if (!_isMonitorFileLoaded)
                {
                    // テストマーキング時は特定の専用データを使用する
                    var mkFile = _currentMarker.GetFileInfo(selectedFileNo);
                    // Stays null only if the conversion yields nothing; the null check below then
                    // skips the counter sync, and SetCurrentFile receives null.
                    MarkingFile testMarkFile = null;
                    if (mkFile != null)
                    {
                        // ステータスマーキング用のファイルが見つかった
                        testMarkFile = ConvertToMarkingFile(mkFile, true);
                    }
                    else
                    {
                        // テストマーキングの新規ファイルを作成する
                        testMarkFile = CreateNewFile();
                        // The new file takes the host's selected number as its ID, so it occupies
                        // the same slot that an existing file would have.
                        testMarkFile.ID = selectedFileNo;
                    }
                    // Syncs counter current values in MarkFileOnly mode with no root, so only
                    // counters inside the test file are checked.
                    if (testMarkFile != null)
                    {
                        // カウンタデータの検査
                        SyncCounterCurrentValues(
                            CounterCurrentValueSyncMode.MarkFileOnly
                            , null
                            , testMarkFile
                            , false
                        );
                    }
                    // Common settings are read from the marker and applied to MyRoot before the
                    // file is swapped in, so the new current file sees the refreshed root.
                    var testCommonSetting = MyMarker.GetCommonSettings(false);
                    UpdateCommonSettings(MyRoot, testCommonSetting, true, false);
                    SetCurrentFile(testMarkFile);
                    // Marking this as a requested update keeps the counter and environment batch
                    // below from running against the file that was just replaced.
                    fileUpdateRequested = true;
                    _isMonitorFileLoaded = true;
                }
                #endregion
            }
            else
            {
                // OR-assign: a pending common-file update from an earlier status survives a status
                // that reports no common change. Nothing in this method clears it.
                _updateCommonFile |= isChangedCommonFileInfo; // ファイル更新があった場合、共通データ更新フラグをリセットしない

                // A request that EnterFileUpdate refused earlier is retried first. If that request
                // included the marking file, the checks below that would request it again are
                // skipped. The retry's result is not checked, so _hasRequestedFileUpdate keeps its
                // current value.
                if (_hasRequestedFileUpdate)
                {
                    if (_updateMarkingFile)
                    {
                        fileUpdateRequested = true;
                    }

                    EnterFileUpdate(CurrentSessionId, selectedFileNo);
                }

                // Reload when the host selects a different slot. For example, with file 3 loaded
                // and slot 5 selected, file 5 is requested. With no file loaded, markingFileNo is
                // -1, so any selection triggers a load.
                if (!fileUpdateRequested && markingFileNo != selectedFileNo)
                {
                    _updateMarkingFile = true;
                    // When EnterFileUpdate returns false, the request is remembered so that the
                    // next status retries it in the branch above.
                    if (!EnterFileUpdate(CurrentSessionId, selectedFileNo))
                    {
                        _hasRequestedFileUpdate = true;
                    }
                    fileUpdateRequested = true;
                }

                if (!fileUpdateRequested) // ProcessLoadFileメソッドで更新をリクエストしていない場合
                {
                    // IsNeedReloadFileToMark is consumed here, so a forced reload happens once per
                    // setting of that flag.
                    if (isChangedMarkingFileInfo || IsNeedReloadFileToMark)
                    {
                        IsNeedReloadFileToMark = false;
                        _updateMarkingFile = true;
                        if (!EnterFileUpdate(CurrentSessionId, selectedFileNo))
                        {
                            _hasRequestedFileUpdate = true;
                        }
                        fileUpdateRequested = true;
                    }
                }

                // A common-data change alone enters a file update without setting
                // _updateMarkingFile. Because fileUpdateRequested stays false, the batch below
                // still runs against the current file.
                if (!fileUpdateRequested && isChangedCommonFileInfo)
                {
                    if (!EnterFileUpdate(CurrentSessionId, selectedFileNo))
                    {
                        _hasRequestedFileUpdate = true;
                    }
                }
            }
            #endregion

            #region 共通の環境設定更新
            // The edits below target GetCurrentFile(), so they are skipped whenever a reload that
            // replaces that file has been requested here.
            if (IsUpdateHostStatusRelatedData && !fileUpdateRequested)
            {
                // Maps each original object to its replacement. Entries that map an object to
                // itself, added further down, queue it for refresh with no new values.
                var setsToUpdate = new Dictionary<MarkingDataBase, MarkingDataBase>();
                var somethingChanged = false;
                var markFile = GetCurrentFile();
                var currentCounterValue = newStatus.CurrentCounterValue;
                if (currentCounterValue != null)
                {
                    // Union merges counters from the file and the root, so a counter object found
                    // in both is compared once and cannot be added twice. Dictionary.Add would
                    // throw on a repeated key.
                    var allCounters = markFile.FindCounters(false).Union(MyRoot.FindCounters(false));
                    foreach (var counter in allCounters)
                    {
                        // Only counters whose value differs are cloned. For example, if counter ID
                        // 2 holds 10 and the host reports 12, a clone holding 12 is mapped to the
                        // original.
                        if (counter.CurrentValue != currentCounterValue[counter.ID])
                        {
                            var counterClone = counter.CreateClone<FunctionCounterSetting>();
                            counterClone.CurrentValue = currentCounterValue[counter.ID];
                            setsToUpdate.Add(counter, counterClone);
                            somethingChanged = true;
                        }
                    }
                }

                // A counter change reported by the status flags forces a refresh even when no
                // current value differed.
                if (!somethingChanged & isCounterChanged)
                {
                    somethingChanged = true;
                }

                // ファイル転送情報が変更された場合は、
                // SomethingChanged はここで強制的に true とする
                if (isChangedFileTransferInfo)
                {
                    somethingChanged = true;
                }

                #region パーツ連番の補正値を適用する

                // Any nonzero serial correction forces a refresh of the text objects.
                if (newStatus.RefreshedSerialData != 0)
                {
                    somethingChanged = true;
                }
                #endregion

                #region 外部補正設定の更新を確認
                if (markFile != null && markFile.ExternalOffset != null)
                {
                    // 外部補正の設定全体が複製して更新
                    var target = markFile.ExternalOffset;
                    // Compares the manager's held parallel value and serial offset data with the
                    // file's external offset. On any difference, the whole setting is cloned, both
                    // values are copied in, and the clone replaces the original.
                    if (_parallelValue != target.ParallelValue
                        || !_serialOffsetData.Equals(target.SerialOffsetData))
                    {
                        var mo = target.CreateClone<ExternalOffsetSetting>();
                        mo.ParallelValue = _parallelValue;
                        mo.SerialOffsetData = _serialOffsetData;
                        setsToUpdate.Add(target, mo);
                        somethingChanged = true;
                    }
                }
                #endregion

                // The non-short-circuit OR means an environment change alone is enough to run the
                // update.
                if (somethingChanged | isEnvSettingChanged)
                {
                    #region MarkFileに対処する
                    if (markFile != null)
                    {
                        // With an environment change, the whole file is mapped to itself.
                        // Otherwise, only objects implementing IFunctionTextMarkObject are queued
                        // so their CalculatedPosition is recomputed.
                        if (isEnvSettingChanged)
                        {
                            // 環境設定が更新されたため MarkFileを更新して再描画
                            setsToUpdate.Add(markFile, markFile);
                        }
                        else
                        {
                            #region すべての文字オブジェクトについて、 CalculatedPosition を更新して再描画
                            var texts = markFile.FindObjects(o => o is IFunctionTextMarkObject);
                            foreach (var item in texts)
                            {
                                setsToUpdate.Add(item, item);
                            }
                            #endregion
                        }
                    }
                    #endregion
                    // Applies counter clones, the external offset clone and the refresh entries
                    // together in one call.
                    Update(setsToUpdate, false);
                }
            }
            #endregion

            #region 3高速追従設定の更新を確認

            // The fly-follow sync runs whatever the reload decision above was. It acts only when
            // the status reports that the marker cannot be controlled from Navi with idle not
            // allowed.
            var status = MyMarker?.Status;
            if (status != null && !status.CanControlByNavi(allowIdle: false))
            {
                MarkerUnitInfo.FlyingSettingChangeNotice flyingSetting = newStatus.FlyingSettingChangeNotice;

                // 共通パラメータにて高速追従パラメータが存在している場合のみ処理を行う。
                if (MyRoot != null
                    && MyRoot.FlyingSetting != null
                    && flyingSetting != null)
                {
                    // 更新有無を確認(Mode、Direction、EncoderSignalを見て判断する)
                    bool needUpdate = false;
                    // Only Mode, Direction and EncoderSignal are compared; other fields of the
                    // common fly setting are left unchanged.
                    if (MyRoot.FlyingSetting.Mode != flyingSetting.Mode
                        || MyRoot.FlyingSetting.Direction != flyingSetting.Direction
                        || MyRoot.FlyingSetting.EncoderSignal != flyingSetting.EncoderSignal)
                    {
                        needUpdate = true;
                    }

                    // 更新するものがあった場合、新しい設定値を設定して各箇所を更新する。
                    if (needUpdate)
                    {
                        // 共通パラメータの高速追従設定部分を上書き
                        var cloneFlyingSetting = MyRoot.FlyingSetting.CreateClone<CommonFlyingSetting>();
                        // Each field is copied only when it differs, which gives the same result
                        // as copying all three into the clone.
                        if (MyRoot.FlyingSetting.Mode != flyingSetting.Mode)
                        {
                            cloneFlyingSetting.Mode = flyingSetting.Mode;
                        }

                        if (MyRoot.FlyingSetting.Direction != flyingSetting.Direction)
                        {
                            cloneFlyingSetting.Direction = flyingSetting.Direction;
                        }

                        if (MyRoot.FlyingSetting.EncoderSignal != flyingSetting.EncoderSignal)
                        {
                            cloneFlyingSetting.EncoderSignal = flyingSetting.EncoderSignal;
                        }

                        // ファイルの中に保存されているパラメータ(同期対象パラメータ)を更新する
                        var editingDataWithCloneResults = new Dictionary<MarkingDataBase, MarkingDataBase>
                        {
                            {MyRoot.FlyingSetting, cloneFlyingSetting}
                        };
                        // Applied through ExecuteUpdate with a single-entry map, separately from
                        // the Update batch above.
                        ExecuteUpdate(editingDataWithCloneResults, true, false, true);
                    }
                }
            }

            #endregion
        }
        #endregion

        #region SelectionInfoの補正
        /// <summary>
        /// SelectionInfoを更新します。
        /// </summary>
        /// <param name="e">イベント</param>
        private void UpdateSelectedItems(EndProcessEventArgs e)
        {
            // SelectionInfo is corrected in place; no new instance is created.
            var info = SelectionInfo;
            // Null targets act as empty, so every Any check fails and only the trailing
            // filter-clear step can act.
            var targets = e.Targets ?? Enumerable.Empty<MarkingDataBase>();
            switch (e.Action)
            {
                // Groups take precedence: if any group is added, only the groups are selected,
                // even when plain objects are added alongside them. Adding shapes only clears the
                // filtering shape ID.
                case ActionState.ADD:
                    if (targets.Any(d => d is ObjectGroup))
                    {
                        var items = targets.OfType<ObjectGroup>();
                        info.ReInitialize(items, true);
                    }
                    else if (targets.Any(d => d is MarkingObjectBase))
                    {
                        var items = targets.OfType<MarkingObjectBase>();
                        info.ReInitialize(items, true);
                    }
                    else if (targets.Any(d => d is ThreeDimensionalShape))
                    {
                        info.ClearFilteringShapeId();
                    }
                    break;
                // Selects the first candidate group that is not among the removed targets. For
                // example, with candidates G1 and G2 and G1 removed, G2 is selected. If no
                // candidate remains, the selection is cleared.
                case ActionState.REMOVE:
                    if (targets.Any(d => d is ObjectGroup || d is MarkingObjectBase))
                    {
                        ObjectGroup groupToSelect = null;
                        IEnumerable<ObjectGroup> candidates = _willSelectGroupCandidates ?? Enumerable.Empty<ObjectGroup>();
                        if (candidates != null)
                        {
                            var remainingGroups = targets.OfType<ObjectGroup>();
                            groupToSelect = candidates.Except(remainingGroups).FirstOrDefault();
                        }

                        if (groupToSelect != null)
                        {
                            info.ReInitialize(new[] { groupToSelect }, true);
                        }
                        else
                        {
                            info.ClearSelectedItems();
                        }
                    }
                    else if (targets.Any(d => d is ThreeDimensionalShape))
                    {
                        // Passes the removed shapes so that the filter can be cleared if it points
                        // at one of them.
                        var remainingShapes = targets.OfType<ThreeDimensionalShape>();
                        info.ClearFilteringShapeIdIfContains(remainingShapes);
                    }
                    break;
                // While a shape filter is active, it is cleared if an updated GeneralSetting has
                // 3D mode off, or if any updated group relates to another shape. For example, with
                // filter shape 4 and an updated group related to shape 7, the filter is cleared.
                case ActionState.UPDATE:
                    if (info.SelectedFilteringShapeId.HasValue)
                    {
                        var isModified = false;
                        var setting = targets.OfType<GeneralSetting>().FirstOrDefault();
                        if (setting != null)
                        {
                            var is3DMode = setting?.Is3DMode ?? false;
                            if (!is3DMode)
                            {
                                isModified = true;
                            }
                        }

                        if (!isModified)
                        {
                            var groups = targets.OfType<ObjectGroup>();
                            foreach (var group in groups)
                            {
                                if (group.RelatedThreeDimensionalShapeId != info.SelectedFilteringShapeId.Value)
                                {
                                    isModified = true;
                                    break;
                                }
                            }
                        }

                        if (isModified)
                        {
                            info.ClearFilteringShapeId();
                        }
                    }

                    break;
            }

            // 3D編集モードで、表示中の図形を削除するなどの場合はフィルターをクリア
            if (_isNeedClearSelectShapeId)
            {
                // One-shot flag: it is reset before the check, so it affects only this call.
                _isNeedClearSelectShapeId = false;
                if (info.SelectedFilteringShapeId.HasValue)
                {
                    info.ClearFilteringShapeId();
                }
            }
        }

        /// <summary>
        /// 移動処理後のグループ選択対象候補を取得します。
        /// </summary>
        /// <param name="parents">移動対象オブジェクトの親コレクション</param>
        /// <returns>選択対象候補</returns>
        private IEnumerable<ObjectGroup> GetSelectedGroupCandidate(IEnumerable<MarkingDataBase> parents)
        {
            // Null in gives null out. Otherwise a list is returned, which may be empty.
            if (parents == null)
            {
                return null;
            }

            var result = new List<ObjectGroup>();
            // The loop stops at the first parent that is a group or whose own parent is a group,
            // so the list holds at most one group. The parent itself is preferred over its parent.
            foreach (var parent in parents)
            {
                ObjectGroup group;
                if ((group = parent as ObjectGroup) != null)
                {
                    result.Add(group);
                    break;
                }

                if ((group = parent?.Parent as ObjectGroup) != null)
                {
                    result.Add(group);
                    break;
                }
            }

            return result;
        }
        #endregion

        /// <summary>
        /// 文字オブジェクト、TTDオブジェクトは関連付けられているTTFを参照する文字オブジェクトを再描画します。
        /// </summary>
        /// <param name="sender">対象オブジェクト</param>
        private void UpdateRelatedData(object sender)
        {
            TrueTypeObject curObject;
            // Only TrueTypeObject senders trigger a refresh; any other sender is ignored.
            if ((curObject = sender as TrueTypeObject) != null)
            {
                var fileResId = curObject.DataResourceKey;
                var markFile = GetCurrentFile();
                if (markFile != null)
                {
                    // Matches other TrueType objects in the current file whose DataResourceKey
                    // equals the sender's, ignoring case and excluding the sender by ID.
                    var related = markFile.FindObjects<TrueTypeObject>(
                        o => o.ID != curObject.ID && StringHelper.CompareOrdinalIgnoreCase(o.DataResourceKey, fileResId))
                        .ToArray();
                    if (related.Length != 0)
                    {
                        // One MakeVectorContext wraps every rebuild, with this manager as the
                        // event publisher, and is disposed after the loop.
                        using (new MakeVectorContext(eventPublisher: this))
                        {
                            foreach (var item in related)
                            {
                                // The flag is set only for the duration of the reload. The finally
                                // block resets it even if loading throws; the exception still
                                // propagates, and the remaining objects are not rebuilt.
                                item.IsChangedByOtherObject = true;
                                try
                                {
                                    TrueTypeVecHelper.LoadFromTtdFile(item);
                                    VectorHelper.MakeVector(item);
                                }
                                finally
                                {
                                    item.IsChangedByOtherObject = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        #region ファイルの表現更新
        /// <summary>
        /// 指定したマーキングファイルを現在の共通データに関連付けて、編集の準備をします。
        /// </summary>
        /// <param name="file">準備するマーキングファイル</param>
        /// <param name="env">編集用の環境設定データ</param>
        private void PrepareCurrentFile(MarkingFile file, EnvironmentSetting env)
        {
            // A null file is ignored without error.
            if (file == null)
            {
                return;
            }

            // The root is attached and old errors are cleared before logos, TTD data and vectors
            // are rebuilt. The validators run last, so their errors reflect only this pass.
            file.SetCurrentRoot(MyRoot);
            file.ClearError(true, true);
            LogoObjectHelper.GetInstance().PrepareEditingObject(file, true, false);

            TrueTypeVecHelper.LoadFromTtdFile(file);
            RefreshVector(file);
            PropertyNameHelper.ValidateAllWithoutClear(file);
            FunctionCombinationChecker.SetCombinationError(file, env);
            MarkingDataIdValidationHelper.ValidateIds(file);
            SeamlessLoopValidator.Validate(file);
        }


        /// <summary>
        /// 環境設定データを更新します。
        /// </summary>
        /// <remarks>
        /// 編集中のデータを現在のホストで更新します。
        /// </remarks>
        public IList<EnvironmentSettingFailedMessage> RefreshEnvironmentSetting()
        {
            IList<EnvironmentSettingFailedMessage> refreshResults = null;
            // Online delegates the refresh to the marker. BackupEdit moves the event subscriptions
            // from the old environment object to the one present after the refresh. Any other mode
            // throws NotSupportedException.
            switch (Mode)
            {
                case EditMode.Online:
                    refreshResults = this.MyMarker.RefreshEnvironmentSetting();
                    break;

                case EditMode.BackupEdit:
                    // 環境設定を更新する前に、現在の環境設定のイベントを解除しておく
                    var currentEnv = this._archivedFileEditingContext.GetEnvironmentSetting();
                    this.UnsubscribeCurrentEnvRelatedEvents(currentEnv);

                    refreshResults = ((IDestinationHost)this._archivedFileEditingContext)?.RefreshEnvironmentSetting();
                    var newEnv = this._archivedFileEditingContext.GetEnvironmentSetting();
                    this.SubscribeCurrentEnvRelatedEvents(newEnv);
                    break;

                default:
                    throw new NotSupportedException("対応していない編集モードです。: " + this.Mode);
            }

            return refreshResults;
        }

        /// <summary>
        /// オブジェクト編集に使用する、環境設定データを作成します。
        /// </summary>
        /// <returns>環境設定データ</returns>
        /// <remarks>
        /// 作成できた場合は、環境設定データ全体を検証します。
        /// </remarks>
        public EnvironmentSetting CreateEditingEnvironmentSetting()
        {
            // Returns null when no host is available. Both supported modes create the setting from
            // the host.
            if (this.Host == null)
            {
                return null;
            }

            EnvironmentSetting result;
            switch (this.Mode)
            {
                case EditMode.Online:
                case EditMode.BackupEdit:
                    result = Host.CreateEditingEnvironmentSetting();
                    break;

                default:
                    throw new NotSupportedException("対応していない編集モードです。: " + this.Mode);
            }

            // Validation runs only when a setting was produced.
            if (result != null)
            {
                // 環境設定が生成できたら、これ以降の編集時に行われるバリデートを優先して行っておく
                PropertyNameHelper.ValidateAll(result);
            }

            return result;
        }
        #endregion

        #region ファイル編集モード切替
        /// <summary>
        /// ファイル編集のモードを設定します。
        /// </summary>
        /// <param name="newMode">新しい編集モード</param>
        public void SetCurrentAccessMode(DataAccessMode newMode)
        {
            // Without a DataAccessManager, or when the mode does not change, nothing else happens.
            var modeChanged = DataAccessManager.Current?.SetAccessMode(newMode) ?? false;
            if (modeChanged)
            {
                // Both shape IDs are cleared before the event is raised, so handlers see the
                // cleared selection.
                SelectionInfo.ClearFilteringShapeId();
                SelectionInfo.ClearMonitoringShapeId();
                RaiseCurrentAccessModeChangedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 現在管理者権限モードかどうかを表す値を取得します。
        /// </summary>
        public bool IsEditAsAdmin => DataAccessManager.Current?.IsAdminMode ?? true;

        /// <summary>
        /// 現在オペレータモードかどうかを表す値を取得します。
        /// </summary>
        public bool IsEditAsOperator => DataAccessManager.Current?.IsOperatorMode ?? false;

        /// <summary>
        /// 指定された操作の実行が許可されているかどうかを取得します。
        /// </summary>
        /// <param name="id">許可を受けるかどうかを調査する操作の識別子</param>
        /// <returns>操作の実行が許可されている場合は<see langword="true"/></returns>
        public bool CanOperate(ExecutableOperationId id)
        {
            // Outside operator mode, every operation is allowed. In operator mode, the manager
            // decides, and false is returned if it is absent.
            if (!this.IsEditAsOperator)
            {
                // オペレータモード以外ではすべての操作が許可されているものとする
                return true;
            }

            return DataAccessManager.Current?.CanOperate(id) ?? false;
        }
        #endregion

        /// <summary>
        /// 時計設定チェック
        /// 時計設定されて無いと通知する
        /// </summary>
        private ClockConfigNotificationType CheckClockConfig(LaserMarker marker)
        {
            // Once the notice flag is set, the check always returns None.
            if (_isNotifiedClockConfig)
            {
                return ClockConfigNotificationType.None;
            }

            var sysReserveSetting = marker?.UserEnvironment?.SystemReserveSetting;
            var hostStatus = marker?.Status;
            // Missing reserve settings or status also give None.
            if (sysReserveSetting == null || hostStatus == null)
            {
                return ClockConfigNotificationType.None;
            }

            // A nonzero factory flag, or any active host error, gives None and no notice.
            var isUnconfigured = sysReserveSetting.heartbeat_config_factory_configured == 0;
            var isOccurred = hostStatus.ErrorType != ErrorType.None;

            if (!isUnconfigured || isOccurred)
            {
                return ClockConfigNotificationType.None;
            }

            // Uses Navi control with idle allowed. For example, with the factory flag at 0 and no
            // host error, an admin under Navi gets NeedsConfiguration, while anyone else gets
            // NotifyUnconfigured.
            bool isNaviMode = hostStatus.CanControlByNavi(true);
            return (isNaviMode && this.IsEditAsAdmin)
                ? ClockConfigNotificationType.NeedsConfiguration
                : ClockConfigNotificationType.NotifyUnconfigured;
        }

        /// <summary>
        /// 本体シリアル番号とヘッドシリアル番号の組み合わせが有効かを判定する。
        /// </summary>
        /// <returns>無効な組み合わせである場合は<see langword="false"/>、有効な組み合わせである場合は<see langword="true"/></returns>
        private bool IsValidUnitSerialNoCombination()
        {
            // True, meaning valid, is also returned whenever the check is skipped: already
            // notified, missing data, an active host error, a manufacture, service or development
            // mode, or the ignore flag.
            if (_isNotifiedUnitSerialNoCombination)
            {
                return true;
            }

            var status = MyMarker?.Status;
            var sysReserveSetting = MyMarker?.UserEnvironment?.SystemReserveSetting;
            var sysInfo = MyMarker?.UserEnvironment?.SystemInfoSetting;

            if (status == null || sysReserveSetting == null || sysInfo == null)
            {
                return true;
            }

            var isOccurred = status.ErrorType != ErrorType.None;
            if (isOccurred)
            {
                return true;
            }

            var passwordProvider = LmCore.Utility.ServiceLocator.Instance.GetService<LmCore.Utility.ISystemReservedPasswordProvider>();

            var isManufactureMode = passwordProvider?.IsManufactureMode ?? false;
            var isServiceMode = passwordProvider?.IsServiceMode ?? false;
            var isDevelopmentMode = passwordProvider?.IsDevelopmentMode ?? false;
            if (isManufactureMode || isServiceMode || isDevelopmentMode)
            {
                return true;
            }

            // A nonzero init_config_service_ignore turns the check off.
            if (Convert.ToBoolean(sysReserveSetting?.init_config_service_ignore ?? 0))
            {
                return true;
            }

            var mainSerial = sysInfo?.MainSerial ?? string.Empty;
            var headSerial = sysInfo?.HeadSerial ?? string.Empty;
            var oscillatorSerial = sysInfo?.OscillatorUnitSerial ?? string.Empty;

            // 本体シリアルとヘッドシリアルが一致しているかのチェック(常時実施)
            if (!StringHelper.CompareOrdinal(mainSerial, headSerial))
            {
                return false;
            }

            // 発振器取り付き本体の場合、本体シリアルと発振器シリアルが一致しているかのチェック
            var isOscillatorUnitEnabled = sysReserveSetting != null ? sysReserveSetting.IsOscillatorUnitEnabled() : false;
            if (isOscillatorUnitEnabled && !StringHelper.CompareOrdinal(mainSerial, oscillatorSerial))
            {
                return false;
            }
            return true;
        }

        #region ネスト：非同期処理のオブジェクト

        /// <summary>
        /// Holds the cultures, marker, archiver, environment filter results and limit checker for
        /// load work. All start as null or false.
        /// </summary>
        private class LoadContext
        {
            public LoadContext()
            {
                CurrentCulture = null;
                CurrentUICulture = null;
                IsReloading = false;
                Marker = null;
                Archiver = null;
                FilterResultsForEnv = null;
                FuncLimChecker = null;
            }
            public CultureInfo CurrentCulture { get; set; }
            public CultureInfo CurrentUICulture { get; set; }
            public bool IsReloading { get; set; }
            public LaserMarker Marker { get; set; }
            public LocalArchiver Archiver { get; set; }
            public MarkingDataFilterResults FilterResultsForEnv { get; set; }
            public IFunctionLimitChecker FuncLimChecker { get; set; }
        }

        /// <summary>
        /// 処理に成功したファイル操作の記録
        /// </summary>
        private class LoadOperationStatistics
        {
            /// <summary>
            /// ctor
            /// </summary>
            private LoadOperationStatistics()
            {
            }

            /// <summary>
            /// 削除対象ファイル
            /// </summary>
            private IDictionary<int, LmFileInfo> pendingDeleteItems;
            /// <summary>
            /// 転送対象ファイル
            /// </summary>
            private IDictionary<int, LmFileInfo> pendingTransferItems;
            /// <summary>
            /// ファイルごとの変換ログ
            /// </summary>
            private SortedList<int, Tuple<string, string>> pendingFileConvertMessages;
            /// <summary>
            /// ファイルごとのエラーメッセージ
            /// </summary>
            private SortedList<int, List<string>> pendingErrorMessages;

            /// <summary>
            /// 削除対象ファイル一覧
            /// </summary>
            public ICollection<LmFileInfo> PendingDeleteItems
            {
                // Returns the live Values view of the dictionary, which reflects later additions
                // and removals.
                get
                {
                    return this.pendingDeleteItems.Values;
                }
            }

            /// <summary>
            /// 転送対象ファイル一覧
            /// </summary>
            public ICollection<LmFileInfo> PendingTransferItems
            {
                get
                {
                    return this.pendingTransferItems.Values;
                }
            }

            /// <summary>
            /// インスタンスを作成
            /// </summary>
            /// <param name="orig">初期値として参照する対象</param>
            /// <returns>作成インスタンス</returns>
            public static LoadOperationStatistics Create(LoadOperationStatistics orig = null)
            {
                // With orig, the four collections are copied into new ones, so that later changes
                // to either instance do not affect the other. The LmFileInfo objects and the
                // error-message lists inside them are still shared.
                LoadOperationStatistics result = new LoadOperationStatistics();
                if (orig != null)
                {
                    result.pendingDeleteItems = new Dictionary<int, LmFileInfo>(orig.pendingDeleteItems);
                    result.pendingTransferItems = new Dictionary<int, LmFileInfo>(orig.pendingTransferItems);
                    result.pendingFileConvertMessages = new SortedList<int, Tuple<string, string>>(orig.pendingFileConvertMessages);
                    result.pendingErrorMessages = new SortedList<int, List<string>>(orig.pendingErrorMessages);
                }
                else
                {
                    // Collections are presized to MarkingFileCountMax entries.
                    var capacity = LmData.Properties.Constants.Default.MarkingFileCountMax;
                    result.pendingDeleteItems = new Dictionary<int, LmFileInfo>(capacity);
                    result.pendingTransferItems = new Dictionary<int, LmFileInfo>(capacity);
                    result.pendingFileConvertMessages = new SortedList<int, Tuple<string, string>>(capacity);
                    result.pendingErrorMessages = new SortedList<int, List<string>>(capacity);
                }
                return result;
            }
            /// <summary>
            /// 記録を破棄します。
            /// </summary>
            public void Clear()
            {
                this.pendingDeleteItems.Clear();
                this.pendingTransferItems.Clear();
                this.pendingFileConvertMessages.Clear();
                this.pendingErrorMessages.Clear();
            }

            /// <summary>
            /// 最新の統計情報と記録をマージする
            /// </summary>
            /// <param name="statistics">マージ対象とする最新の統計情報</param>
            public void MergePendingItems(SyncOperationStatistics statistics)
            {
                // A deleted file is added to the deletes, keeping the first record for its number,
                // and its transfer entry and recorded messages are dropped.
                foreach (var deleteItem in statistics.DeleteItems.FindAllMarkFileInfo())
                {
                    var fileNo = deleteItem.Fileno;
                    if (!pendingDeleteItems.ContainsKey(fileNo))
                    {
                        pendingDeleteItems.Add(fileNo, deleteItem);
                    }

                    if (pendingTransferItems.ContainsKey(fileNo))
                    {
                        pendingTransferItems.Remove(fileNo);
                    }

                    if (pendingFileConvertMessages.ContainsKey(fileNo))
                    {
                        pendingFileConvertMessages.Remove(fileNo);
                    }

                    if (pendingErrorMessages.ContainsKey(fileNo))
                    {
                        pendingErrorMessages.Remove(fileNo);
                    }
                }

                // Transferred marking files move from deletes to transfers, and other file types
                // are ignored. Deletes are processed first, so a file number present in both lists
                // of one statistics object ends up pending transfer.
                foreach (var item in statistics.TransferItems)
                {
                    var tInfo = item.FileInfo;
                    if (LmFileType.MarkingFile == tInfo.FileType)
                    {
                        var fileNo = tInfo.Fileno;
                        if (pendingDeleteItems.ContainsKey(fileNo))
                        {
                            pendingDeleteItems.Remove(fileNo);
                        }

                        if (!pendingTransferItems.ContainsKey(fileNo))
                        {
                            pendingTransferItems.Add(fileNo, tInfo);
                        }
                    }
                }
            }

            /// <summary>
            /// 削除対象リストから引数のファイルを取り除きます。
            /// </summary>
            /// <param name="fileInfo">ファイル情報</param>
            public void RemovePendingDeleteItem(LmFileInfo fileInfo)
            {
                // Only the delete set changes; messages recorded for the file stay in place.
                var fileNo = fileInfo.Fileno;

                if (pendingDeleteItems.ContainsKey(fileNo))
                {
                    pendingDeleteItems.Remove(fileNo);
                }
            }

            /// <summary>
            /// 転送が完了したファイルを転送対象リストから取り除き、メッセージを記録します。
            /// </summary>
            /// <param name="fileInfo">転送が完了したファイル情報</param>
            /// <param name="message">画面表示用の変換ログ</param>
            /// <param name="log">ログファイル用の変換ログ</param>
            /// <param name="errorMessage">エラーメッセージ</param>
            public void RemovePendingTransferItem(LmFileInfo fileInfo, string message, string log, IList<string> errorMessage)
            {
                // Messages are recorded only the first time for a file number; later messages for
                // the same number are ignored. The error list is copied into a new list.
                var fileNo = fileInfo.Fileno;

                if (this.pendingTransferItems.ContainsKey(fileNo))
                {
                    pendingTransferItems.Remove(fileNo);
                }
                if (!this.pendingFileConvertMessages.ContainsKey(fileNo))
                {
                    this.pendingFileConvertMessages.Add(
                        fileNo, new Tuple<string, string>(message, log));
                }
                if (!this.pendingErrorMessages.ContainsKey(fileNo))
                {
                    this.pendingErrorMessages.Add(fileNo, new List<string>(errorMessage));
                }
            }

            /// <summary>
            /// 記録したファイルの変換メッセージを出力
            /// </summary>
            /// <param name="message">簡易出力</param>
            /// <param name="log">詳細出力</param>
            public void MakeFileConvertMessage(out string message, out string log)
            {
                // SortedList iterates in ascending file number, so the texts are joined in file
                // order with no separator. For example, if file 3 is recorded before file 1, file
                // 1's text still comes first.
                var messageBuilder = new StringBuilder();
                var logBuilder = new StringBuilder();
                foreach (var pendingItem in pendingFileConvertMessages)
                {
                    messageBuilder = messageBuilder.Append(pendingItem.Value.Item1);
                    logBuilder = logBuilder.Append(pendingItem.Value.Item2);
                }

                message = messageBuilder.ToString();
                log = logBuilder.ToString();
            }

            /// <summary>
            /// 記録したファイルに関するエラーメッセージを出力
            /// </summary>
            /// <remarks>
            /// 戻り値は常に非<see langword="null"/>になる
            /// </remarks>
            /// <returns>エラーメッセージの一覧</returns>
            public List<string> JoinErrorMessages()
            {
                // Returns a fresh list in ascending file-number order.
                List<string> result = new List<string>();
                foreach (var pendingItem in pendingErrorMessages)
                {
                    result.AddRange(pendingItem.Value);
                }

                return result;
            }
        }

        /// <summary>
        /// Outcome of a load: the error if any, the loaded file, its filter results and the
        /// validation messages.
        /// </summary>
        private class LoadResultContext
        {
            public LaserMarkerException Error { get; set; }
            public MarkingFile LoadedFile { get; set; }
            public MarkingDataFilterResults FilterResults { get; set; }
            public string DataValidatedMessages { get; set; }
        }

        /// <summary>
        /// Input for a file update: the slot number and which of the marking and common data to
        /// reload.
        /// </summary>
        private class FileUpdateContext
        {
            public int FileNo
            {
                get;
                set;
            }

            public bool UpdateMarkingFile
            {
                get;
                set;
            }

            public bool UpdateCommonFile
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Outcome of a file update: which parts were updated, the error if any, and the resulting
        /// file and root.
        /// </summary>
        private class FileUpdateResultContext
        {
            public bool UpdateMarkingFile
            {
                get;
                set;
            }

            public bool UpdateCommonFile
            {
                get;
                set;
            }

            public LaserMarkerException Error
            {
                get;
                set;
            }

            public MarkingFile File
            {
                get;
                set;
            }

            public RootFile Root
            {
                get;
                set;
            }
        }
        #endregion
    }
}
