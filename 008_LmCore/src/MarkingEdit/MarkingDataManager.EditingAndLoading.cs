/*
 * Applies edits to marking data and loads or refreshes it from the marker on background workers.
 * Edit methods wrap their work in OnStartProcess/OnEndProcess notifications, raise
 * IsNeedToSaveMarkingFile when asked, and rebuild vectors inside a MakeVectorContext; InsertObject
 * and ReplaceMarkingData are built from ExecuteRemoveObject, ExecuteAddObj and MoveWritingOrder.
 * EnterLoad packs the caller's culture and collaborators into a LoadContext, WorkerLoad_DoWork
 * syncs, filters and validates, then returns a LoadResultContext that
 * WorkerLoad_RunWorkerCompleted applies only if the session id still matches. File updates follow
 * the same start, work and result pattern. The shared state includes _isReloading,
 * _isOnlineLoadCompleted and _prevLoadStatistics.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using LmCore.Conversion;
using LmCore.DataInvalidation;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;

#pragma warning disable 1591

namespace LmCore.MarkingEdit
{
    /// <summary>マーキングデータ(RootFile)や、作成中のマーキングデータ(MarkingFile)を管理するクラスです。</summary>
    public partial class MarkingDataManager : IDisposable, IResourceFileProvider, IEnvironmentSettingProvider,
        IEditModeProvider, IMakeVectorCompletedEventPublisher, IVolatileMemoryDataProvider
    {
        #region マーキングデータ編集処理

        /// <summary>対象となるマーキングデータの値を更新し、必要に応じてベクトルの更新するよう要求します。</summary>
        /// <param name="args">更新対象となるマーキングデータおよび更新内容</param>
        /// <param name="eventRise">処理開始/終了イベントも合わせて通知するか否か</param>
        /// <param name="needSave">処理対象のマーキングデータを保存すべきか否か</param>
        /// <param name="refreshVector">ベクトルを更新するか否か</param>
        internal void ExecuteUpdate(
            Dictionary<MarkingDataBase, MarkingDataBase> args,
            bool eventRise, bool needSave, bool refreshVector)
        {
            // The start event is raised only when eventRise is true. The matching end event is in
            // the finally block, so listeners still get it if an update throws partway through.
            if (eventRise) OnStartProcess(ActionState.UPDATE);
            try
            {
                // An empty dictionary updates and vectorizes nothing. The end event still fires,
                // with an empty key list, when eventRise is true.
                if (args.Count > 0)
                {
                    // 更新したオブジェクトの親オブジェクトを特定し、該当する設定含めベクトル化する
                    var vectorTargets = new List<MarkingDataBase>();
                    if (refreshVector)
                    {
                        // The vector scope is decided before any value is applied, so it uses the
                        // parents the keys have on entry. A changed string type in any pair forces
                        // the whole-file path.
                        var stringTypeChanged = args.Any(item => IsObjectStringChanged(item));
                        // Keys that have no ItemBase ancestor are dropped. If none remain,
                        // firstParent is null and the current file is vectorized.
                        var parentCandidates = args.Keys.Select(k => k.GetParent<ItemBase>()).Where(i => i != default);
                        // Only the candidate with the smallest Level value decides the scope. If
                        // that candidate is a MarkingObjectBase, only the affected objects are
                        // revectorized; any other type falls back to the whole current file.
                        var firstParent = parentCandidates.OrderBy(i => i.Level).FirstOrDefault();
                        if (!stringTypeChanged && firstParent is MarkingObjectBase)
                        {
                            var objects = args.Keys.Select(a => a.GetParent<MarkingObjectBase>())
                                .Where(b => b != default);

                            // One entry is added per key that has a MarkingObjectBase parent. Keys
                            // sharing the same parent each add it again.
                            vectorTargets.AddRange(objects);
                        }
                        else
                        {
                            // 以下のケース
                            //  - 親2階層以下/1階層目オブジェクト/ファイルルートを更新対象とした場合
                            //  - 文字列の種類が変わった場合
                            var file = GetCurrentFile();
                            // With no current file, nothing is queued and no vector is rebuilt.
                            if (file != null) vectorTargets.Add(file);
                        }
                    }

                    foreach (var item in args)
                    {
                        // The .ttd cleanup below runs only while undo/redo is executing.
                        if (IsExecutingUndoRedo)
                        {
                            // The cleanup applies only when the new value was not being edited and
                            // the key now is. Any other pairing goes straight to Update.
                            if (item.Key is TrueTypeObject ttdObject)
                            {
                                // 以下のケースで他の文字オブジェクト用の.ttdファイルを残してしまう不具合を防ぐため、
                                // 変更前の値がnull等・変更後が有効値の場合（未使用状態でttdファイルが作られている場合）は処理をスキップする
                                //  - ページ1にノードA/Bを配置し、Bでttdファイル作成
                                //  - ノードCをノードBの後ろに配置し、Cでttdファイル作成
                                //  - ノードCをノードAとノードBの間に移動
                                //  - 元に戻す/やり直しを繰り返す
                                if (item.Value is TrueTypeObject oldObject && (!oldObject.IsEditing && ttdObject.IsEditing))
                                {
                                    // ※置き換え要否が判定可能な呼出し元(PropertyValueChangedUndoTask)と異なり、
                                    //   元に戻す/やり直し操作で動的に文字列を変更する場合にはこの判定ができないため、
                                    //   ここでは編集行列を破棄する・しないどちらの場合でもttdファイルを破棄する
                                    var file = GetCurrentFile();
                                    // A null resource key is compared as an empty string. Every
                                    // file whose DataResourceKey matches it, ignoring case, is
                                    // rolled back.
                                    var oldTtdFileKey = ttdObject.DataResourceKey ?? string.Empty;
                                    // RollbackTtdFiles gets a predicate rather than a list, so it
                                    // decides which entries of the current file match the key.
                                    RollbackTtdFiles(file, o => StringHelper.CompareOrdinalIgnoreCase(
                                        oldTtdFileKey, o.DataResourceKey));
                                }
                            }
                        }

                        // 値を更新する
                        Update(item.Key, item.Value, needSave);
                    }

                    // 通知対象のベクトルを更新する
                    if (vectorTargets.Count > 0)
                    {
                        // Vectorization starts only after every value in args has been written.
                        // All targets share one MakeVectorContext.
                        using (new MakeVectorContext(this))
                        {
                            foreach (var target in vectorTargets)
                            {
                                VectorHelper.MakeVector(target);
                            }
                        }
                    }
                }
            }
            finally
            {
                // This mirrors the start condition so start and end events stay paired.
                if (eventRise)
                {
                    // 処理終了を通知する
                    OnEndProcess(args.Keys.ToList(), ActionState.UPDATE, true);
                }
            }
        }

        /// <summary>選択したマーキングオブジェクトについてマーキング可/不可の設定を更新します。</summary>
        /// <param name="args">更新対象のマーキングデータと、設定するマーキング可否。</param>
        internal void UpdateMarkable(Dictionary<MarkingDataBase, bool> args)
        {
            // Unlike ExecuteUpdate, this method always raises start and end events. It does not
            // touch the save flag or rebuild vectors.
            OnStartProcess(ActionState.UPDATE);
            try
            {
                // The value is set through a property descriptor looked up by name. Any
                // MarkingDataBase that exposes an IsMarkable property can be handled, and keys
                // without one are skipped without error.
                const string propertyName = "IsMarkable";

                foreach (var arg in args)
                {
                    var markingObj = arg.Key;
                    var propertyDescriptor = PropertyNameHelper.GetPropertyDescriptor(
                        markingObj, propertyName);
                    if (propertyDescriptor != default)
                    {
                        // The boolean from the dictionary is written through the descriptor, not
                        // by direct assignment.
                        propertyDescriptor.SetValue(markingObj, arg.Value);
                    }
                }
            }
            finally
            {
                // The end event lists every key passed in, including keys that were skipped for
                // lacking the property.
                OnEndProcess(args.Keys.ToList(), ActionState.UPDATE, true);
            }
        }

        /// <summary>新しく作成したオブジェクトをオブジェクトリストに挿入します。</summary>
        /// <param name="args">挿入するオブジェクト、その親オブジェクト情報、挿入先のコレクション内での順番を含む結果オブジェクト。</param>
        /// <param name="isMove">オブジェクトの移動操作か否か。true の場合は移動操作。</param>
        /// <param name="needSave">需要があれば保存を行う場合は true</param>
        /// <param name="isRaiseNumberChangedEvent">採番件数に影響するプロパティに変更があった場合にイベントを通知するか否か。</param>
        internal void InsertObject(
            Tuple<MarkingDataBase, MarkingDataBase, MarkingDataBase> args, bool isMove, bool needSave,
            bool isRaiseNumberChangedEvent)
        {
            // Start and end events are always raised here. Inner calls pass eventRise false, so
            // exactly one ADD pair is emitted.
            OnStartProcess(ActionState.ADD);

            // The save flag is only ever raised here, never cleared.
            if (needSave && !IsNeedToSaveMarkingFile)
            {
                IsNeedToSaveMarkingFile = true;
            }
            // The tuple holds the object to insert, its new parent and the sibling it should
            // precede in writing order.
            var target = args.Item1;
            // The old parent is captured before the move removal runs, since removal detaches the
            // object from it.
            var oldParent = target.Parent;
            var newParent = args.Item2;
            var nextSibling = args.Item3;

            // 移動の場合
            if (isMove)
            {
                // 既存の要素を古い親オブジェクトから削除する
                var arg = new Dictionary<MarkingDataBase, MarkingDataBase> { { target, oldParent } };
                // For a move, the object is first removed from its old parent, then added to the
                // new one below.
                ExecuteRemoveObject(arg, false, false, true);
            }

            // 新しい親オブジェクトに、挿入したい要素を挿入する
            var insertArg = new Dictionary<MarkingDataBase, MarkingDataBase> { { target, newParent } };
            // isMove is passed through to the add so it can tell a move from a new object.
            ExecuteAddObj(insertArg, false, isMove, false,
                isRaiseNumberChangedEvent, true);

            // The object is placed just before nextSibling in writing order. This also rebuilds
            // the vector of the whole current file.
            var moveArgs = new Dictionary<MarkingDataBase, MarkingDataBase> { { target, nextSibling } };

            // 移動先のオブジェクトの直前の位置移動実行
            MoveWritingOrder(moveArgs, false);

            // The end event reports only the inserted object.
            OnEndProcess(insertArg.Keys.ToList(), ActionState.ADD, true);
        }

        /// <summary>マーキングオブジェクトのマーキング順の位置移動を行います。</summary>
        /// <param name="args">処理を行うオブジェクトと移動先となるオブジェクトのKeyValuePair。</param>
        /// <param name="eventRise">処理開始/終了イベントも合わせて通知するか否か</param>
        /// <param name="needSave">需要があれば保存を行う場合は true</param>
        internal void MoveWritingOrder(
            Dictionary<MarkingDataBase, MarkingDataBase> args, bool eventRise = true, bool needSave = false)
        {
            // eventRise defaults to true for direct callers. The callers in this file pass false
            // and raise their own events.
            if (eventRise) OnStartProcess(ActionState.UPDATE);
            try
            {
                // Each key is handled according to its type. Objects are reordered within their
                // ObjectGroup, groups within their MarkingFile, and settings within a
                // MarkingObjectBase that is their direct parent; other keys are ignored.
                foreach (var item in args)
                {
                    if (item.Key is MarkingObjectBase thisObj)
                    {
                        // A value of another type, or null, becomes a null target and is passed to
                        // GetWritingOrderCandidates as is.
                        var targetObj = item.Value as MarkingObjectBase;
                        var parent = thisObj.GetParent<ObjectGroup>();
                        parent.GetWritingOrderCandidates(thisObj, targetObj, out var idxSrc, out var idxDest);
                        // Equal indices mean the order would not change, so neither the save flag
                        // nor the collection is touched.
                        if (idxSrc != idxDest)
                        {
                            if (needSave && !IsNeedToSaveMarkingFile)
                            {
                                IsNeedToSaveMarkingFile = true;
                            }

                            // マーキングオブジェクトのマーキング順を変更する
                            parent.MoveWritingOrder(idxSrc, idxDest);
                        }
                    }
                    else if (item.Key is ObjectGroup thisGroup)
                    {
                        // Groups are reordered at the MarkingFile level found through GetParent.
                        var targetGroup = item.Value as ObjectGroup;
                        var rootFile = thisGroup.GetParent<MarkingFile>();
                        rootFile.GetWritingOrderCandidates(thisGroup, targetGroup, out var idxSrc, out var idxDest);
                        if (idxSrc != idxDest)
                        {
                            if (needSave && !IsNeedToSaveMarkingFile)
                            {
                                IsNeedToSaveMarkingFile = true;
                            }

                            // グループのマーキング順を変更する
                            rootFile.MoveWritingOrder(idxSrc, idxDest);
                        }
                    }
                    else if (item.Key is SettingBase thisSettingBase && item.Key.Parent is MarkingObjectBase)
                    {
                        var targetSettingBase = item.Value as SettingBase;
                        var parent = thisSettingBase.GetParent<MarkingObjectBase>();
                        parent.GetWritingOrderCandidates(thisSettingBase, targetSettingBase, out var idxSrc,
                            out var idxDest);
                        if (idxSrc != idxDest)
                        {
                            if (needSave && !IsNeedToSaveMarkingFile)
                            {
                                IsNeedToSaveMarkingFile = true;
                            }

                            // マーキングオブジェクト内の設定マーキング順を変更する
                            parent.MoveWritingOrder(idxSrc, idxDest);
                        }
                    }
                }

                // The whole current file is revectorized after all moves, even when no index
                // changed.
                var file = GetCurrentFile();
                if (file != null)
                {
                    using (new MakeVectorContext(this))
                    {
                        VectorHelper.MakeVector(file);
                    }
                }
            }
            finally
            {
                // The end event is raised only if the start event was raised.
                if (eventRise)
                {
                    OnEndProcess(args.Keys.ToList(), ActionState.UPDATE, true);
                }
            }
        }

        /// <summary>対象のマーキングデータを置き換えます。</summary>
        /// <param name="args">置き換え対象のマーキングデータ情報。</param>
        /// <param name="needSave">需要があれば保存を行う場合は true</param>
        /// <param name="isRaiseNumberChangedEvent">採番件数に影響するプロパティに変更があった場合にイベントを通知するか否か。</param>
        internal void ReplaceMarkingData(IList<Tuple<MarkingDataBase, MarkingDataBase, MarkingDataBase>> args,
            bool needSave, bool isRaiseNumberChangedEvent)
        {
            // Start and end events are always raised. Each replacement uses the inner add, remove
            // and move calls with eventRise false.
            OnStartProcess(ActionState.UPDATE);

            if (needSave && !IsNeedToSaveMarkingFile)
            {
                IsNeedToSaveMarkingFile = true;
            }

            // Each new data object is recorded with its parent after the add, and the keys are
            // reported in the end event. Dictionary.Add throws if the same new object appears
            // twice in args.
            var dataToBeVectorized = new Dictionary<MarkingDataBase, MarkingDataBase>();
            foreach (var replaceState in args)
            {
                // Each tuple holds the data being replaced, its replacement and the parent that
                // owns the Settings collection.
                var oldData = replaceState.Item1;
                var newData = replaceState.Item2;
                var parent = replaceState.Item3;
                // The neighbour is read before removal, because removing oldData shifts the
                // indices. Worked example: oldData at index 3 gives 2, so Settings[2] is used. At
                // index 0, or not found (IndexOf -1 gives -2), previous stays null. The cast
                // throws if oldData is not a SettingBase.
                var originalIndexOnSettings = parent.Settings.IndexOf((SettingBase)oldData)-1;
                MarkingDataBase previous = null;

                // 置き換え前の直前のオブジェクトを記録しておく
                var count = parent.Settings.Count;
                if (originalIndexOnSettings >= 0 && originalIndexOnSettings <= count)
                    previous = parent.Settings.ElementAt(originalIndexOnSettings);

                // 置き換え対象のオブジェクトを親オブジェクトから削除する
                var removeArg = new Dictionary<MarkingDataBase, MarkingDataBase> { { oldData, parent } };
                // The old data is removed before the new data is added, so the parent never holds
                // both.
                ExecuteRemoveObject(removeArg, false, false, true);

                // 置き換え後のオブジェクトを親オブジェクトに追加する
                var addArg = new Dictionary<MarkingDataBase, MarkingDataBase> { { newData, parent } };
                // The new data is appended to the same parent. The MoveWritingOrder call below
                // then moves it next to the recorded neighbour.
                ExecuteAddObj(addArg, false,false, false, isRaiseNumberChangedEvent, true);
                // newData.Parent is read after the add, so it reflects the parent newData was
                // added to.
                dataToBeVectorized.Add(newData, newData.Parent);

                var writingOrderUpdateArg =
                    new Dictionary<MarkingDataBase, MarkingDataBase> { { newData, previous } };
                // The new data is moved relative to the setting that preceded the old one. When
                // there was none, previous is null and goes through as a null target.
                MoveWritingOrder(writingOrderUpdateArg, false);
            }
            // Only the new objects are reported. The removed ones are not listed in the end event.
            OnEndProcess(dataToBeVectorized.Keys.ToList(), ActionState.UPDATE, true);
        }

        #endregion

        #region マーキングファイルデータの読み込み

        /// <summary>
        /// オンラインロードを開始します。
        /// ロード時もしくは再ロード時に使用します。
        /// </summary>
        private void EnterLoad(string targetSessionId, MarkingDataFilterResults filterResultsForEnv)
        {
            // Calling this without a load worker is an error.
            if (WorkerLoad is null) throw new InvalidOperationException();

            // While a load is running, a new request is dropped rather than queued.
            if (IsBusy)
            {
                return;
            }

            // The session id is recorded so the completion handler can discard results that arrive
            // after the session has changed.
            TargetSessionIdForWorkerLoad = targetSessionId;
            // The caller's culture is captured here and applied on the worker thread in
            // WorkerLoad_DoWork. The marker, archiver and function-limit checker are captured as
            // they are now.
            var context = new LoadContext
            {
                CurrentCulture = Thread.CurrentThread.CurrentCulture,
                CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
                IsReloading = _isReloading,
                Marker = MyMarker,
                Archiver = _onlineArchiver,
                FilterResultsForEnv = filterResultsForEnv,
                FuncLimChecker = FunctionLimitChecker.Current
            };

            // A first load resets the completion flag and the previous statistics. A reload keeps
            // both so the worker can take the incremental path and merge pending items.
            if (_isReloading is false)
            {
                _isOnlineLoadCompleted = false;
                _prevLoadStatistics = default;
            }

            // The work continues in WorkerLoad_DoWork with this context as e.Argument.
            WorkerLoad.RunWorkerAsync(context);
        }

        /// <summary>
        /// ロード処理を停止します。
        /// </summary>
        private void ExitLoad()
        {
            // Nothing is done when there is no worker or no load is running.
            if (WorkerLoad is null || !IsBusy)
            {
                return;
            }

            // CancelAsync only sets CancellationPending. The worker stops at its next check, and
            // this loop waits for that, sleeping 100 ms between polls and calling
            // GuiMessagePump.DoEvents each time.
            WorkerLoad.CancelAsync();
            while (WorkerLoad.IsBusy)
            {
                GuiMessagePump.DoEvents();
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// This handler receives the LoadResultContext that WorkerLoad_DoWork stores in e.Result.
        /// </summary>
        private void WorkerLoad_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Exceptions that WorkerLoad_DoWork does not catch, including its
            // InvalidOperationExceptions, arrive as e.Error. They are wrapped in a
            // LaserMarkerException with an error code and rethrown.
            if (!(e.Error is null))
            {
                throw new LaserMarkerException(
                    "E1100", 
                    LaserMarkerException.ErrorType.Error, e.Error, true);
            }

            // Cancellation is checked before e.Result is read, because
            // RunWorkerCompletedEventArgs.Result throws when the work was cancelled. A cancelled
            // first load stays marked incomplete, and nothing is applied.
            if (e.Cancelled)
            {
                if (_isReloading is false)
                {
                    _isOnlineLoadCompleted = false;
                }

                return;
            }

            var result = e.Result as LoadResultContext;
            // A LaserMarkerException caught in the worker comes back through the result and is
            // rethrown here.
            LaserMarkerException ex = result?.Error;
            if (!(ex is null))
            {
                throw new LaserMarkerException(ex);
            }

            // If the session changed while the worker ran, or no target id was recorded, the
            // result is discarded without notification.
            if (string.IsNullOrEmpty(TargetSessionIdForWorkerLoad)
                || string.Compare(CurrentSessionId, TargetSessionIdForWorkerLoad) != 0)
            {
                return;
            }

            // The completion flag changes only for a first load. This flag lets later reloads take
            // the incremental path.
            if (_isReloading is false)
            {
                _isOnlineLoadCompleted = true;
            }

            // The loaded file is filtered a second time on this thread, using the
            // FunctionLimitChecker current at completion.
            var file = result?.LoadedFile;
            if (!(file is null))
            {
                var filter = new MarkingDataFilter(FunctionLimitChecker.Current);
                filter.FilterMarkingFile(file);
            }

            // 取得した共通ファイルから、現在開いているカウンタ情報を取り込む
            var rootFile = _onlineArchiver.MyRoot;
            SyncCounterCurrentValues(CounterCurrentValueSyncMode.Both, rootFile, file, true);

            // 取得したファイルをRootFileプロパティにセットする
            SetTargetRootFile(rootFile, file, MyMarker?.UserEnvironment);

            // Data-loaded listeners run before load messages are raised and before the LOAD end
            // event.
            OnDataLoaded();

            // Both messages default to empty. logsForEnv is filled only when the filter results
            // carry a user message.
            var logsForEnv = string.Empty;
            var msgsForData = string.Empty;
            if (!(result is null))
            {
                msgsForData = result.DataValidatedMessages ?? string.Empty;
                MarkingDataFilterResults filterResults = result.FilterResults;
                if (!(filterResults is null))
                {
                    var convertedListLabel = filterResults.UserMessage ?? string.Empty;
                    if (!string.IsNullOrEmpty(convertedListLabel))
                    {
                        logsForEnv = StringHelper.GetErrorMessage("ConvertedFileListFormat", convertedListLabel);
                    }

                    // Filter results are written to the log even when they carry no user message.
                    filterResults.WriteLog(Constants.Default.ConversionLogHeaderConnect);
                }
            }

            // Notification is requested on every successful load. It carries the
            // clock-configuration and unit/serial combination check results.
            OnLoadNotificationRequested(
                logsForEnv, msgsForData, CheckClockConfig(MyMarker), IsValidUnitSerialNoCombination());

            // Both checks are marked as notified once this notification has been requested.
            _isNotifiedClockConfig = true;
            _isNotifiedUnitSerialNoCombination = true;

            // 処理終了を通知する
            OnEndProcess(new List<MarkingDataBase> { MyRoot }, ActionState.LOAD, true);
        }

        /// <summary>
        /// Runs on the worker thread. Everything needed from the UI side arrives in the
        /// LoadContext.
        /// </summary>
        private void WorkerLoad_DoWork(object sender, DoWorkEventArgs e)
        {
            // These throws propagate to the completion handler as e.Error.
            if (!(sender is BackgroundWorker worker))
                throw new InvalidOperationException("ロード用のBackgroundWorkerインスタンスが設定されていません。");
            if (!(e.Argument is LoadContext context))
                throw new InvalidOperationException("ロード用のLoadContextインスタンスが設定されていません。");

            // A missing marker or archiver cancels the load instead of failing it.
            if (context.Marker is null)
            {
                e.Cancel = true;
                return;
            }

            if (context.Archiver is null)
            {
                e.Cancel = true;
                return;
            }

            // スレッドの文化情報を設定する
            if (!(context.CurrentCulture is null))
            {
                Thread.CurrentThread.CurrentCulture = context.CurrentCulture;
            }

            if (!(context.CurrentUICulture is null))
            {
                Thread.CurrentThread.CurrentUICulture = context.CurrentUICulture;
            }

            // ローカルアーカイバーのインスタンスと、ロード結果のパラメータをキャプチャする
            var isReloading = context.IsReloading;
            // Context values are copied into locals; the worker still reads _isOnlineLoadCompleted
            // and _prevLoadStatistics directly from fields.
            var marker = context.Marker;
            var archiver = context.Archiver;
            var funcLimChecker = context.FuncLimChecker;

            // Only LaserMarkerException is turned into a result. Any other exception reaches the
            // completion handler as e.Error.
            try
            {
                // Cancellation is checked between each long step. Returning with e.Cancel set
                // leaves e.Result unset.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                // A reload first calls FileManager.Enter with a callback that reports
                // cancellation.
                if (isReloading)
                {
                    marker.FileManager.Enter(false, () => worker.CancellationPending);
                }
                    
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                // Statistics can be null; then nothing is committed and the reload path has no new
                // pending items.
                var statistics = marker.StartSyncToLocal(archiver);

                if (!(statistics is null))
                {
                    // すべての競合をオーバーライト（クリアせずに残す）に設定
                    foreach (var item in statistics.ConflictedItems)
                    {
                        // Cancelling here leaves the rest of the conflicts undecided and skips
                        // CommitSyncToLocal.
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }

                        // 変更競合があったマーキングファイルについて、常にオーバーライト
                        item.Decision = ConflictedItem.DecisionType.Overwrite;
                    }

                    // 反映可能な更新情報をローカルインスタンスに反映する
                    marker.CommitSyncToLocal(statistics);
                }

                // ローカルインスタンス内のオブジェクトを取得する
                var root = archiver.MyRoot;

                // 取得した共通ファイルから、読み取り専用の共通設定情報を取り込む
                if (!(root is null))
                {
                    // An existing FlyingSetting is reused; otherwise a new one bound to root is
                    // created. ReadCommonFlyingSetting gets it by ref and may replace it before it
                    // is added to root.
                    var flyingSetting = root.FlyingSetting ??
                                        new CommonFlyingSetting(root);
                    marker.ReadCommonFlyingSetting(ref flyingSetting);
                    root.Add(flyingSetting);
                }

                // Results of filtering the root are kept apart from the per-file results in
                // uiOnlyFilter and are appended to them near the end.
                var filter = new MarkingDataFilter(funcLimChecker);
                var filterResults = new MarkingDataFilterResults();
                if (!(root is null))
                {
                    filterResults.Append(filter.FilterRootFile(root,
                        RootFileInvalidateBehavior.Default));
                }
                var uiOnlyFilter = new MarkingDataFilterResults();
                var allErrorMessages = new List<string>();

                // リロードでない場合は単一ロード
                if (!(isReloading && _isOnlineLoadCompleted))
                {
                    // The full path runs on a first load, or on a reload before any online load
                    // has completed. It clears the reference resource cache and converts every
                    // marking file.
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    var allFileInfo = marker.GetAllMarkingFileList();
                    // ファイルオブジェクトのキャッシュをすべてクリアする
                    marker.GetReferenceResourceList().Clear();
                    foreach (var item in allFileInfo)
                    {
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }

                        // Files that fail to convert (null) are skipped without filtering, caching
                        // or validation.
                        var file = ConvertToMarkingFile(item, false);
                        if (!(file is null))
                        {
                            var lastUiOnlyFilter = filter.FilterMarkingFile(file, true);
                            uiOnlyFilter.Append(lastUiOnlyFilter);
                            // 取得したマーキングファイルから、読み取り専用のマーキングファイル情報を取り込む
                            marker.GetReferenceResourceList().Set(file);
                            // Validation errors from all files are collected in one list shared
                            // across the loop.
                            MarkingDataExistingCountValidationHelper.Validate(file, true, ref allErrorMessages);
                        }

                        // 取得したマーキングファイルから、現在開いているカウンタ情報を取り込む
                        if (!(file is null))
                        {
                            // Counter values are synced again after each converted file.
                            SyncCounterCurrentValues(CounterCurrentValueSyncMode.None, null, null, false);
                        }
                    }
                }
                else
                {
                    // The incremental path starts from the statistics kept by the previous reload
                    // and merges the new pending items into them.
                    var localStats = LoadOperationStatistics.Create(_prevLoadStatistics);
                    if (!(statistics is null))
                    {
                        localStats.MergePendingItems(statistics);

                        // FILE_DELETED が発生していた場合は、そのファイルを再ロードすると不整合が起きるため、再取得しない
                        var pendingDeleteInfo = localStats.PendingDeleteItems.ToArray();
                        foreach (var item in pendingDeleteInfo.FindAllMarkFileInfo())
                        {
                            // break, not return, so control reaches the cancellation check below,
                            // which stores the partial statistics.
                            if (worker.CancellationPending) break;

                            marker.GetReferenceResourceList().Remove(item.Fileno);
                            localStats.RemovePendingDeleteItem(item);
                        }

                        // FILE_UPDATED が1つでも発生していた場合は、プロパティの再ロード
                        var pendingUpdateInfo = localStats.PendingTransferItems.ToArray();
                        foreach (var item in pendingUpdateInfo.FindAllMarkFileInfo())
                        {
                            if (worker.CancellationPending) break;

                            var file = ConvertToMarkingFile(item, false);
                            if (!(file is null))
                            {
                                var lastUiOnlyFilter = filter.FilterMarkingFile(file, true);
                                // 取得したマーキングファイルから、読み取り専用のマーキングファイル情報を取り込む
                                marker.GetReferenceResourceList().Set(file);
                                var fileErrorMessages = new List<string>();
                                MarkingDataExistingCountValidationHelper.Validate(file, true, ref fileErrorMessages);
                                // Each file's messages and errors are stored in the statistics,
                                // not in uiOnlyFilter, and are turned into messages after the
                                // loop.
                                localStats.RemovePendingTransferItem(item,
                                    lastUiOnlyFilter.UserMessage, lastUiOnlyFilter.LogMessage,  fileErrorMessages);
                            }

                            // 取得したマーキングファイルから、現在開いているカウンタ情報を取り込む
                            if (!(file is null))
                            {
                                SyncCounterCurrentValues(CounterCurrentValueSyncMode.None, null, null, false);
                            }
                        }
                    }

                    // On cancellation the partial statistics are kept so the next reload resumes
                    // the remaining pending items.
                    if (worker.CancellationPending)
                    {
                        _prevLoadStatistics = localStats;
                        e.Cancel = true;
                        return;
                    }

                    var fileLogForEnv = string.Empty;
                    var fileLogForData = string.Empty;
                    // The messages collected in the statistics are folded into uiOnlyFilter. The
                    // error list is replaced by the joined errors, then the cleared statistics are
                    // kept for the next reload.
                    localStats.MakeFileConvertMessage(out fileLogForEnv, out fileLogForData);
                    uiOnlyFilter.Append(fileLogForEnv, fileLogForData);
                    allErrorMessages = localStats.JoinErrorMessages();
                    localStats.Clear();
                    _prevLoadStatistics = localStats;
                }

                if (!(root is null))
                {
                    // The root is checked against the counter total maximum minus the count the
                    // marker reports as available. For example, with a maximum of 100 and 30
                    // available, the limit passed is 70.
                    var makeableCount = (int)marker.GetAvailableCountNum();
                    var unlockedCountMax = Constants.Default.CounterTotalCountMax - makeableCount;
                    MarkingDataExistingCountValidationHelper.Validate(root, unlockedCountMax, ref allErrorMessages);
                }

                var appendedDataValidatedMessages = string.Empty;
                // The error message is built only when at least one error exists; otherwise the
                // data message stays empty.
                if (0 < allErrorMessages.Count)
                {
                    var allJoinErrorMessages = MarkingDataExistingCountValidationHelper.Format(allErrorMessages);
                    var dataPageErrorMessage = StringHelper.GetErrorMessage(
                        "E2020", allJoinErrorMessages);
                    appendedDataValidatedMessages = dataPageErrorMessage;
                }

                // Messages are ordered as per-file results, then root filter results, then the
                // environment results passed in through EnterLoad.
                uiOnlyFilter.Append(filterResults);
                uiOnlyFilter.Append(context.FilterResultsForEnv);

                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                var selectedFileNumber = marker.GetSelectedFileNumber();
                MarkingFile loadedFile = null;
                // For a test file, the selected test file is converted, or a new file is created
                // when the marker has no info for it. It is then flagged as the loaded monitor
                // file.
                if (marker.Status.IsTestFile)
                {
                    var selectedTestFileNo = marker.Status.SelectedFileNo;
                    var fileInfo = marker.GetFileInfo(selectedTestFileNo);
                    loadedFile = fileInfo != null
                        ? ConvertToMarkingFile(fileInfo, true)
                        : CreateNewFile();
                    if (!(loadedFile is null))
                    {
                        SyncCounterCurrentValues(CounterCurrentValueSyncMode.None, null, null, false);
                    }
                    _isMonitorFileLoaded = true;
                }
                else
                {
                    // ファイル０番ではない場合、マーキングファイル、および共通ファイルを取得する。
                    loadedFile = marker.GetFileToMark(); //現在選択されているファイル情報を取得する。
                    // 取得したマーキングファイルから現在開いているカウンタ情報を取り込む
                    if (!(loadedFile is null))
                    {
                        SyncCounterCurrentValues(CounterCurrentValueSyncMode.None, null, null, false);
                    }
                    // Otherwise the file to mark and the common settings are fetched from the
                    // marker, and the common settings are applied to the root.
                    var commonFile = marker.GetCommonSettings(true);
                    UpdateCommonSettings(root, commonFile, false, false);
                }

                // The result carries the loaded file and all messages to the completion handler,
                // which applies them on the UI thread.
                e.Result = new LoadResultContext
                {
                    LoadedFile = loadedFile,
                    Error = null,
                    FilterResults = uiOnlyFilter,
                    DataValidatedMessages = appendedDataValidatedMessages ?? string.Empty
                };
            }
            catch (LaserMarkerException ex)
            {
                // A caught LaserMarkerException becomes a result with no file, which the
                // completion handler rethrows.
                e.Result = new LoadResultContext
                {
                    LoadedFile = null,
                    Error = new LaserMarkerException(ex),
                    FilterResults = null,
                    DataValidatedMessages = string.Empty
                };
            }
        }
        #endregion

        #region マーキングファイルの移動/削除/保存/コピー/ペースト

        /// <summary>
        /// Returns false when there is no worker or an update is already running. In that case the
        /// pending flags stay set, so a later call still includes them.
        /// </summary>
        private bool EnterFileUpdate(string targetSessionId, int newNo)
        {
            if (WorkerFileUpdate is null || WorkerFileUpdate.IsBusy)
            {
                return false;
            }

            // The pending flags are copied into the context and cleared only after the worker has
            // started, so flags raised later wait for the next update.
            var context = new FileUpdateContext { FileNo = newNo, UpdateMarkingFile = _updateMarkingFile, UpdateCommonFile = _updateCommonFile };
            TargetSessionIdForWorkerFileUpdate = targetSessionId;
            WorkerFileUpdate.RunWorkerAsync(context);

            _updateMarkingFile = false;
            _updateCommonFile = false;

            return true;
        }

        /// <summary> 
        /// ファイル更新処理を停止します。 
        /// </summary> 
        private void ExitFileUpdate()
        {
            // Same cancel-and-wait pattern as ExitLoad, for the file-update worker.
            if (WorkerFileUpdate is null || !WorkerFileUpdate.IsBusy)
            {
                return;
            }

            WorkerFileUpdate.CancelAsync();
            while (WorkerFileUpdate.IsBusy)
            {
                GuiMessagePump.DoEvents();
                Thread.Sleep(100);
            }
        }

        private void WorkerFileUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!(sender is BackgroundWorker worker))
                throw new InvalidOperationException("ファイル更新用のBackgroundWorkerインスタンスが設定されていません。");
            // The argument is cast directly, so anything other than a FileUpdateContext throws
            // here and reaches completion as an error.
            var context = (FileUpdateContext)e.Argument;
            var newNo = context.FileNo;

            if (worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            // The request flag is cleared once the worker gets past the first cancellation check.
            _hasRequestedFileUpdate = false;
            try
            {
                MarkingFile updatedFile = null;
                RootFile updatedRoot = null;
                if (context.UpdateMarkingFile)
                {
                    // The fetched file is given the requested number before counter values are
                    // synced.
                    updatedFile = MyMarker.GetFileToMark();
                    if (!(updatedFile is null))
                    {
                        // 取得したマーキングファイルから現在開いているカウンタ情報を取り込む
                        updatedFile.ID = newNo;
                        SyncCounterCurrentValues(CounterCurrentValueSyncMode.None, null, null, false);
                    }
                }

                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                // The common file is fetched only when the context asked for it. Root stays null
                // otherwise.
                if (context.UpdateCommonFile)
                {
                    updatedRoot = MyMarker.GetCommonSettings(true); // 共通ファイルを取得する
                }

                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                // The result repeats which parts were requested, so they can be applied without
                // the cleared fields.
                e.Result = new FileUpdateResultContext
                    { UpdateMarkingFile = context.UpdateMarkingFile, UpdateCommonFile = context.UpdateCommonFile, Error = null, File = updatedFile, Root = updatedRoot };
            }
            catch (LaserMarkerException ex)
            {
                // On error both update flags are false and no file or root is returned.
                e.Result = new FileUpdateResultContext
                    { UpdateMarkingFile = false, UpdateCommonFile = false, Error = new LaserMarkerException(ex) };
            }
        }

        #endregion
    }
}
