/*
 * Applies edits to the marking data tree held by MarkingDataManager and pushes the related counter
 * values to the marker. When the background file-update worker finishes, its completion handler
 * merges the worker's result into MyRoot and the current file, but only for the session that
 * requested it. UpdateCommonSettings compares an old and a new RootFile and routes additions and
 * changes through ExecuteAddObj and ExecuteUpdate. The lower-level Update, AddObject, RemoveObject
 * and ExecuteInsertRemovedData change single nodes and share the IsNeedToSave* flags, the current
 * file and MyMarker. The subscribe and unsubscribe pairs attach and detach this manager's handlers
 * on the current environment and the current root.
 */
namespace LmCore.MarkingEdit
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using ObjectGroupType = LmCore.MarkingData.ObjectGroupType;
    using LmCore.MarkingData;
    using LmCore.Utility;
    using LmCore.Exceptions;
    using LmData.Properties;
    using LmCore.Conversion;
    using Exc = LmCore.Exceptions.LaserMarkerException;
    using MyEnv = LmData.Properties.Settings;
    using MyRes = LmData.Properties.Resources;

    /// <summary>
    /// マーキングデータの操作を行うクラスです。
    /// </summary>
    public partial class MarkingDataManager : IDisposable, IResourceFileProvider, IEnvironmentSettingProvider, IEditModeProvider, IMakeVectorCompletedEventPublisher, IVolatileMemoryDataProvider
    {
        /// <summary>
        /// バックグラウンド処理終了時のハンドラです。
        /// worker側からExceptionが投げられた場合も（この辺？）
        /// </summary>
        /// <param name="sender">obj</param>
        /// <param name="e">event arg</param>
        private void WorkerFileUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An unhandled worker exception arrives here through e.Error and is rethrown wrapped
            // in an AggregateException, so it reaches whoever raised the completed event instead
            // of being lost.
            if (e.Error != null)
            {
                // Workerの中からなんかよくわかんない対処されてないExceptionが飛んできたらここで処理する
                throw new AggregateException(e.Error);
            }

            // Cancellation is checked before e.Result is read, so a cancelled run never applies a
            // partial result.
            if (e.Cancelled)
            {
                // 特に何もしない
                return;
            }

            // The worker reports a handled LaserMarkerException-type error through the result
            // context's Error rather than by throwing, so that error is rethrown here as Exc. A
            // missing or differently typed result gives a null context, which skips both this
            // check and the update further down.
            var context = e.Result as FileUpdateResultContext;
            if (context != null && context.Error != null)
            {
                // Workerの中で（LaserMarkerException系の）対処されたExceptionが発生したので上位にスローする
                throw new Exc(context.Error);
            }

            // A result is dropped when the requesting session id is null or empty, or when it no
            // longer matches CurrentSessionId. For example, a request made under session "A" that
            // completes after the session changed to "B" returns here without touching MyRoot or
            // the current file.
            if (string.IsNullOrEmpty(this.TargetSessionIdForWorkerFileUpdate) ||
                (0 != string.Compare(this.CurrentSessionId, this.TargetSessionIdForWorkerFileUpdate)))
            {
                // 更新要求時に CurrentSessionId と一致していた場合にのみ、
                // - this.MyRoot の更新
                // - this.CurrentFile の更新
                // を行う。

                return;
            }

            // - 戻り値が null だった場合（つまりバックグラウンドワーカー側で特に処理が何も発生しなかった場合）は
            //   何もしない。
            if (context != null)
            {
                // バックグラウンド処理側で RootFile を更新している場合は、
                // 加工対象 RootFile (this.MyRoot) の Common* プロパティのみ、
                // （バックグラウンド処理結果の）新しい RootFile を参照し、更新する。
                var IsCommonFileUpdate = context.UpdateCommonFile && context.Root != null;
                // Only the Common* part of MyRoot is merged from the worker's root; the rest of
                // the root object is left in place. The vector is not rebuilt during this merge
                // because refreshVector is false.
                if (IsCommonFileUpdate)
                {
                    // NOTE : 引数 raiseEvent は、旧コードの挙動を踏襲して true を指定していたが、
                    // UpdateCommonSettings 内でコレクション変更時の対処を行っておらず、
                    // 通知を出す必要がないため false を指定するのが適切と思われる。
                    // ただし、UpdateCommonSettings 内の Update で THERM レーザーの設定が更新された時に
                    // CurrentFile と MyRoot についても再度設定が行われるので、その時に通知が行われる。
                    // ここでは動作変更を避けるため true を指定する。

                    UpdateCommonSettings(this.MyRoot, context.Root, true, false);
                }

                // バックグラウンド処理側でマーキングファイルを更新している場合は、
                // RootFile ではなく CurrentFile のほうに、
                // （バックグラウンド処理結果の）新しい MarkingFile を参照させる。
                if (context.UpdateMarkingFile)
                {
                    // The current file is switched even when the worker returned a null file.
                    // Counter syncing, however, needs a file, so it is skipped in that case.
                    var file = context.File;
                    if (file != null)
                    {
                        // Counter current values are synced into the new file before it becomes
                        // current, so handlers that react to the current-file change already see
                        // the synced counters.
                        SyncCounterCurrentValues(CounterCurrentValueSyncMode.MarkFileOnly, null, file, true);
                    }
                    // SetCurrentFile is the only point on this path that replaces the current
                    // file, so any current-file change notification comes from inside it.
                    SetCurrentFile(file);
                }

                // LightBurn 用コードのシンプル化のために、常に OnCurrentFileChanged を発火する
                else if (IsCommonFileUpdate)
                {
                    // When only common settings changed, the change event still fires, with the
                    // same file as both old and new value, so listeners always get a change
                    // notification after a common-settings merge.
                    OnCurrentFileChanged(this.GetCurrentFile(), this.GetCurrentFile());
                }
            }
        }

        /// <summary>
        /// ルートファイル内のCommon*プロパティ群について、targetのものをnewのもので更新します。
        /// </summary>
        /// <param name="targetRoot">自分の RootFile オブジェクト</param>
        /// <param name="newRoot">バックグラウンド処理で更新後の RootFile オブジェクト</param>
        /// <param name="raiseEvent">イベントを発火させることを指定</param>
        /// <param name="refreshVector">常時ベクタを更新するかどうか</param>
        private void UpdateCommonSettings(RootFile targetRoot, RootFile newRoot, bool raiseEvent, bool refreshVector)
        {
            // The marker is read once so that the null check and the counter sync below use the
            // same instance.
            var marker = this.MyMarker;

            // 何もしない
            if (targetRoot == null || newRoot == null || marker == null)
            {
                // If either root or the marker is missing, nothing is merged. No counter sync and
                // no event takes place in that case.
                return;
            }

            // updateMap pairs an existing node with its replacement, which is what ExecuteUpdate
            // expects.
            var updateMap = new Dictionary<MarkingDataBase, MarkingDataBase>();

            // addMap pairs a new setting with targetRoot as its destination, matching the
            // key-to-parent form that ExecuteAddObj takes.
            var addMap = new Dictionary<MarkingDataBase, MarkingDataBase>();

            // The counter sync below uses the marker's selected file number, not the file number
            // of the current file.
            var fileno = marker.GetSelectedFileNumber();

            // Counter current values from the new root are synced into the marker's selected file
            // before any setting is added or updated.
            marker.SyncCounterCurrentValues(
                fileno, newRoot.Counters, false);

            // ouput is guaranteed not null by the caller
            var newSettings = newRoot.Settings!.OfType<FunctionSettingBase>();
            var targetSettings = targetRoot.Settings!.OfType<FunctionSettingBase>();

            // 再利用加工機能設定データ
            foreach (var newItem in newSettings)
            {
                // A setting is matched by both Type and ID. A new setting with no match is added
                // to targetRoot. Settings that exist only in targetRoot are kept, because nothing
                // on this path removes them.
                var oldItem = targetSettings!.FirstOrDefault(s => s.Type == newItem.Type && s.ID == newItem.ID);

                if (oldItem == null)
                {
                    // Dictionary.Add throws ArgumentException on a duplicate key, so the new
                    // settings must be distinct objects.
                    addMap.Add(newItem, targetRoot);
                    continue;
                }
                // Two new settings matching the same old one would make Add throw here. The update
                // is therefore one-to-one on Type and ID.
                updateMap.Add(oldItem, newItem);
            }

            // 行データ設定                   
            foreach (var newItem in newRoot.LookupListSetting.ListItems)
            {                
                // First throws InvalidOperationException when a row in newRoot has no row with the
                // same ID in targetRoot. Row IDs in the new root must therefore already exist in
                // the old root.
                var oldItem = targetRoot.LookupListSetting.ListItems.First(s => s.ID == newItem.ID);

                // Only rows whose Data differs by string equality are queued for update, so
                // unchanged rows cause no update and no save flag.
                if (newItem.Data != oldItem.Data)
                {                    
                    // If an old row was already queued from the settings loop, Add throws on the
                    // duplicate key.
                    updateMap.Add(oldItem, newItem);
                }
            }

            // Additions run before updates, so an update that refers to a freshly added setting
            // finds it already in the tree.
            if (0 < addMap.Count)
            {
                // The arguments false, false, false mean: not a move, no save flag set, and no
                // number-change event raised.
                this.ExecuteAddObj(addMap, raiseEvent, false, false, false, refreshVector);
            }
            if (0 < updateMap.Count)
            {
                // The call passes needSave as false, so merging from the worker does not mark the
                // marking file as needing a save.
                this.ExecuteUpdate(updateMap, raiseEvent, false, refreshVector);
            }

            // 周期設定
            var newLots = newRoot.Settings!.OfType<FunctionLotSetting>();
            // Lot period settings are updated in a second pass, after the settings and rows, as
            // their own update batch.
            var oldLots = targetRoot.Settings!.OfType<FunctionLotSetting>();
            // A separate map is used because period settings are nested inside lots and may not
            // appear among the top-level settings above.
            var periodUpdateMap = new Dictionary<MarkingDataBase, MarkingDataBase>();
            foreach (var newLot in newLots)
            {
                // Lots are matched by ID only. A lot that exists only in the new root gets no
                // period update here.
                var oldLot = oldLots.FirstOrDefault(s => s.ID == newLot.ID);
                if (oldLot != null)
                {
                    // Period settings are paired by position, for as many entries as the old lot
                    // holds. For example, an old lot with 3 periods pairs index 0, 1 and 2 of each
                    // lot.
                    for (int i = 0, count = oldLot.PeriodSettings.Count; i < count; i++)
                    {
                        periodUpdateMap.Add(oldLot.PeriodSettings[i], newLot.PeriodSettings[i]);
                    }
                }
            }
            if (0 < periodUpdateMap.Count)
            {
                this.ExecuteUpdate(periodUpdateMap, raiseEvent, false, refreshVector);
            }
        }

        /// <summary>
        /// Returns true when the text that the object outputs differs between Key (the existing
        /// object) and Value (the new object). A key that is not a MarkingObjectBase, or that
        /// matches none of the three kinds below, gives false.
        /// </summary>
        private static bool IsObjectStringChanged(KeyValuePair<MarkingDataBase, MarkingDataBase> item)
        {
            var read = false;
            var key = item.Key as MarkingObjectBase;

            if (key != null)
            {
                // Lookup text objects are tested first and compare only their start and end row
                // indices. Data is not compared for them, even if the type also implements a
                // text-handler interface.
                if (key is LookupTextObject)
                {
                    read = (key as LookupTextObject)?.StartRowIndex != (item.Value as LookupTextObject)?.StartRowIndex ||
                                   (key as LookupTextObject)?.EndRowIndex != (item.Value as LookupTextObject)?.EndRowIndex;
                }
                else if (key is IFunctionTextHandlerComposite2D)
                {
                    // Composite handlers are tested before plain text handlers, so a type that
                    // implements both interfaces is compared by the composite rules.
                    var target = item.Key as IFunctionTextHandlerComposite2D;
                    var newItem = item.Value as IFunctionTextHandlerComposite2D;
                    var isTargetEmbeddedComposite = target?.IsComposite == true;
                    var isNewItemEmbeddedComposite = newItem?.IsComposite == true;

                    // If one side is composite and the other is not, the result is true without
                    // comparing any text.
                    if (isTargetEmbeddedComposite != isNewItemEmbeddedComposite)
                    {
                        // 自 or 他のうち複合オブジェクトでないものがある場合は「テキスト同期」の対象ではないので処理終了
                        read = true;
                    }
                    else
                    {
                        // A null Data counts as the empty string, so null against "" counts as
                        // unchanged.
                        var text = target?.Data ?? string.Empty;
                        var newText = newItem?.Data ?? string.Empty;

                        // CompareOrdinal is an extension returning bool; it is negated here, so a
                        // mismatch yields true.
                        read = !text.CompareOrdinal(newText);

                        if (isTargetEmbeddedComposite)
                        {
                            // For composite objects the embedded composite string is compared as
                            // well. Either string differing gives true.
                            var compositeText = target?.CompositeData ?? string.Empty;
                            var newCompositeText = newItem?.CompositeData ?? string.Empty;

                            // 自and/orバーコードを含む複合オブジェクトの場合は内部に持つバーコード用文字列同士も同じか比較
                            read = read || !compositeText.CompareOrdinal(newCompositeText);
                        }
                    }
                }
                else if (key is IFunctionTextHandler)
                {
                    // Plain text handlers compare only Data, with null again treated as empty.
                    var text = (item.Key as IFunctionTextHandler)?.Data ?? string.Empty;
                    var newText = (item.Value as IFunctionTextHandler)?.Data ??
                                     string.Empty;

                    read = !text.CompareOrdinal(newText);
                }
            }

            return read;
        }

        // 引数のうち args.Values のデータの null の場合は Key の要素と
        // 追加先が同一になるように渡されることを期待する

        /// <summary>
        /// 保持している全てのマーキングデータを追加されたマーキングデータを元に、
        /// LaserMarkerへの設定要求を行います。
        /// </summary>
        /// <param name="args">追加するマーキングデータ (キー : 新規の追加されるオブジェクト, 値 : 追加先、このパラメータがnullの場合はそれぞれのキーが追加先オブジェクト)</param>
        /// <param name="eventRise">イベントライズを行う入力値 [ true:行う, / false:行わない ]</param>
        /// <param name="isMove">移動処理 [ true:移動処理, / false:移動処理以外 ]</param>
        /// <param name="needSave">保存可否フラグの更新要否</param>
        /// <param name="isRaiseNumberChangedEvent">移動処理かつ、マーキングオブジェクトへの番号再登録が必要な移動の場合 [ true:移動処理のためイベント要求を受けても受け入れ可能, false:上記以外 ]</param>
        /// <param name="refreshVector">常時ベクタ処理の要否</param>
        private void ExecuteAddObj(Dictionary<MarkingDataBase, MarkingDataBase> args, bool eventRise, bool isMove, bool needSave, bool isRaiseNumberChangedEvent, bool refreshVector)
        {
            // OnStartProcess runs outside the try block. The catch and finally blocks below
            // therefore pair it with exactly one OnEndProcess whenever eventRise is true.
            if (eventRise) OnStartProcess(ActionState.ADD);
            try
            {
                // Every destination must be the same as the first one. For example, two keys
                // headed for different groups throw before anything is added. When the first value
                // is null this check is skipped.
                var defaultParent = 0 < args.Values.Count ? args.Values.FirstOrDefault() : null;
                if (defaultParent != null && !args.Values.All((v) => v == defaultParent))
                {
                    throw new InvalidOperationException("追加先の異なるデータが指定されています。");
                }

                // 追加先要素ごとに追加先オブジェクトを紐づける
                var dict = new Dictionary<MarkingDataBase, List<MarkingDataBase>>();
                // Keys are grouped under their destination, so the count limit can be checked for
                // each destination with all of its new children together.
                foreach (var item in args)
                {
                    var target = item.Value;
                    var parent = item.Key;

                    if (dict.ContainsKey(target))
                    {
                        dict[target].Add(parent);
                    }
                    else
                    {
                        var newList = new List<MarkingDataBase>() { parent };
                        dict.Add(target, newList);
                    }
                }

                // 追加先要素単位での上限値チェック
                foreach (var item in dict)
                {
                    // reasonable to expect that item.Key (Parent) has value as data structure
                    var parent = item.Key!;
                    var children = item.Value;

                    // The registrable counter count is only calculated when a counter setting is
                    // among the children. Otherwise 0 is passed to the validator.
                    var registrableCount = 0;
                    if (children.Any((c) => c is FunctionCounterSetting))
                    {
                        registrableCount = (int)this.CalcNumOfRegistrableCounterForAddingCountValidation();
                    }

                    // Validation runs for every destination before anything is added, so a limit
                    // failure leaves the tree unchanged.
                    MarkingDataAddingCountValidationHelper.ValidateAddingCount(parent, children, registrableCount);
                }

                // NOTE :
                // Hashtable args は以下の条件で与えられているためDictionaryでループを回してOK
                //  移動処理 : 移動先をキーとして登録されたデータを利用
                //  移動処理以外: [ 追加先 == 追加対象のデータ ] が設定される
                var changeList = new List<MarkingObjectNumberChangeInfo>();
                // Each pair is Key (the object to add) and Value (its destination). The
                // destination is checked for a compatible group type before the object is added.
                foreach (var entry in args)
                {
                    var target = entry.Key;
                    var parent = entry.Value;

                    int? convertedNumber = null;

                    // Objects going into a compatible group are given an unregistered number
                    // first, because adding an object whose number is already in use raises an
                    // error.
                    if (target is MarkingObjectBase markingObject)
                    {
                        var group = parent as ObjectGroup;
                        if(group != null && group.Type.IsCompatible() )
                        {
                            // マーキングオブジェクトの番号が設定済みの値と同一の場合はエラーとなるため
                            // 番号を登録し直しを行う
                            if (isMove && isRaiseNumberChangedEvent)
                            {
                                // 申し訳程度に一応に変更前番号を保持
                                convertedNumber = markingObject.ID;
                            }
                            // The old ID is kept in convertedNumber only for a move that asks for
                            // number-change events. Otherwise renumbering happens without any
                            // record of the change.
                            markingObject.ID = AutoNumberingHelper.GetInstance().GetUnregisteredFormerObjectNumber(markingObject, group);
                            if (group.IsCompatible3D())
                            {
                                // For compatible 3D groups the layer is derived from the group:
                                // LayerId = group.ID minus CompatibleMultiObjectGroupStartId. For
                                // example, the group whose ID equals that start ID gives layer 0.
                                markingObject.LayerId = group.ID - Constants.Default.CompatibleMultiObjectGroupStartId;
                            }
                        }
                    }

                    // AddObject is called with refreshVector false, because the whole current file
                    // is rebuilt once after the loop when requested.
                    this.AddObject(target, parent, needSave, false);


                    // A change is recorded only when a number was saved and the ID actually
                    // differs after the add. An object that keeps its number reports nothing.
                    if (convertedNumber.HasValue && target is MarkingObjectBase obj)
                    {
                        var newID = obj.ID;
                        if (newID != convertedNumber.Value)
                        {
                            // 番号の変更を検知したので、データ収集
                            var markingObjectName = target.GetType().ToDisplayName();
                            var markingName = target.Name;
                            changeList.Add(new MarkingObjectNumberChangeInfo(
                                markingObjectName,
                                markingName,
                                convertedNumber.Value,
                                newID));
                        }

                    }
                }

                // All recorded number changes go out together in a single event after every add
                // has finished.
                if (0 < changeList.Count())
                {
                    // 最初に検知した番号変更を保持した変更リストを通知
                    this.RaiseMarkingObjectNumberChangedEvent(this,
                        new MarkingObjectNumberChangedEventArgs(changeList));
                }

                // The vector is rebuilt from the current file after all adds, not from each
                // destination.
                if (refreshVector)
                {
                    this.RefreshVector(this.GetCurrentFile());
                }

                return;
            }
            catch (Exc)
            {
                // eventRise is cleared before rethrowing, so the finally block does not send a
                // second, successful end notification for the same ADD.
                if (eventRise)
                {
                    eventRise = false;
                    // Add までの処理がまだ終わっていないので失敗したファイル名を返す
                    this.OnEndProcess(args.Keys.ToList(), ActionState.ADD, false);
                }
                // Only Exc is handled here. The keys are reported as a failure, and the exception
                // is then passed on unchanged.
                throw;
            }
            finally
            {
                if (eventRise)
                {
                    // This is reached after a normal return, or after an exception the catch above
                    // did not handle. Both report the keys as success.
                    this.OnEndProcess(args.Keys.ToList(), ActionState.ADD, true);
                }
            }
        }

        /// <summary>
        /// A null file does nothing. Otherwise the vector is built inside a MakeVectorContext, so
        /// the completion notification stays inside that scope.
        /// </summary>
        private void RefreshVector(MarkingFile? markingFile)
        {
            if (markingFile != null)
            {
                using (new MakeVectorContext(this))
                {
                    // NOTE : ここではOnMakeVectorCompletedイベントは不要なので、scope内で処理が完結するようにしている
                    VectorHelper.MakeVector(markingFile);
                }
            }
        }

        /// <summary>オブジェクトを登録します。</summary>
        /// <param name="target">対象オブジェクト</param>
        /// <param name="parent">追加元オブジェクト</param>
        private void AddObject(
            MarkingDataBase target,
            MarkingDataBase? parent,
            bool needSave,
            bool refreshVector)
        {
            // A null parent makes the whole call a no-op: the object is not added, and no counter
            // sync, validation or current-file switch takes place.
            if (parent != null)
            {
                if (needSave)
                {
                    // The save flag is set before the add, so it is set even if the add or the
                    // validation after it throws.
                    this.IsNeedToSaveMarkingFile = true;
                }

                // After the object is attached, its counter value is sent (only when it is a
                // counter and the editor is online) and then the whole added subtree is validated.
                parent.Add(target);

                this.ReflectCounterCurrentValueIfOnline(
                    target as FunctionCounterSetting);

                target.ValidateAll();

                if (refreshVector)
                {
                    // Only the parent's vector is rebuilt here, not the whole file.
                    using (new MakeVectorContext(this))
                    {
                        // NOTE : ここではOnMakeVectorCompletedイベントは不要なので、scope内で処理が完結するようにしている
                        VectorHelper.MakeVector(parent);
                    }
                }

                // OPEN済みのファイルがEDITモードで更新されたとき。
                var file = this.GetCurrentFile();
                var addedFile = target as MarkingFile;
                // Re-adding a MarkingFile whose file number equals that of the current file
                // replaces the current file with the added object, so later edits target the new
                // instance.
                if (addedFile != null && file != null && addedFile.FileInfo != null &&
                    file.FileInfo != null && addedFile.FileInfo.Fileno == file.FileInfo.Fileno)
                {
                    this.SetCurrentFile(addedFile);
                }
            }
        }

        /// <summary>
        /// Sends a single counter's current value to the marker, for the current file's number. A
        /// null counter, a mode other than Online, a missing marker, or a current file without
        /// FileInfo all do nothing.
        /// </summary>
        private void ReflectCounterCurrentValueIfOnline(
            FunctionCounterSetting? counter)
        {
            var marker = this.MyMarker;

            var file = this.GetCurrentFile();
            if (counter != null && EditMode.Online == this.Mode && marker != null &&
                file != null && file.FileInfo != null)
            {
                var fileno = file.FileInfo.Fileno;

                // カウンタをデバイスに設定変更を要求する（ただしオンライン編集の場合のみ）
                marker.SyncCounterCurrentValues(fileno, new FunctionCounterSetting[] { counter }, true);
            }
        }

        /// <summary>
        /// 削除されたマーキングデータを登録し直します。
        /// </summary>
        /// <param name="args">挿入するマーキングデータ</param>
        /// <param name="needSave">保存可否フラグの更新要否</param>
        /// <remarks>
        /// <para>論理削除されたマーキングデータを復元（追加し直し）する場合仕様されます。</para>
        /// </remarks>
        internal void ExecuteInsertRemovedData(List<RemovedMarkingDataContainer> args, bool needSave)
        {
            // OnStartProcess is paired with the OnEndProcess in finally, which runs even when
            // validation throws.
            this.OnStartProcess(ActionState.ADD);
            try
            {
                // 追加先要素単位での上限値チェック
                foreach (var item in args)
                {
                    var parent = item.Parent;
                    // Both the removed items and the removed settings count toward the
                    // destination's limit, so they are checked together.
                    var insertMembers = item.Items.Values.Concat(item.Settings.Values);

                    var registrableCount = 0;
                    if (item.Settings.Values.Any((c) => c is FunctionCounterSetting))
                    {
                        // The counter capacity is calculated only when a removed setting is a
                        // counter, just as in ExecuteAddObj.
                        registrableCount = (int)this.CalcNumOfRegistrableCounterForAddingCountValidation();
                    }

                    // データ数チェックを行う
                    MarkingDataAddingCountValidationHelper.ValidateAddingCount(parent, insertMembers, registrableCount);
                }

                // データの挿入
                using (new MakeVectorContext(this))
                {
                    // 行追加オブジェクト(文字によって非転送要素として判定されてしまう場合がある)が
                    // 含まれている場合の修正のため、挿入先オブジェクトでループを回して処理を進める
                    foreach (var item in args.OrderBy((a) => { return a.Parent.Level; }))
                    {
                        var parent = item.Parent;
                        // Items are inserted from the highest saved index down, and each index is
                        // reduced by the number of entries still left. For example, keys 7, 5 and
                        // 2 insert at 5, 4 and 2.
                        var orderedItem = item.Items.OrderByDescending((d) => d.Key);

                        // カウンタに関して再利用すると最大が第 99 に設定される
                        // 挿入順による影響を気にせず、
                        // 編集時の挿入とは異なる順序で挿入することでこの問題を解決する
                        var loopCount = orderedItem.Count();
                        foreach (var pair in orderedItem)
                        {
                            loopCount--;
                            var index = pair.Key - loopCount;
                            var member = pair.Value;

                            var itemCount = parent.Items!.Count;
                            // An index below 0 or beyond the current item count is skipped without
                            // error, and that entry is not restored.
                            if (index < 0 || index > itemCount)
                            {
                                continue;
                            }

                            // The save flag is set only for entries that are actually inserted, so
                            // a batch where every entry is skipped leaves it unchanged.
                            if (needSave)
                            {
                                this.IsNeedToSaveMarkingFile = true;
                            }
                            parent.InsertMarkingData(index, member);
                        }
                        // Settings use the same descending order and offset rule as the items, but
                        // check against the parent's settings count instead.
                        var orderedSetting = item.Settings.OrderByDescending((d) => d.Key);
                        var settingLoopCount = orderedSetting.Count();
                        foreach (var pair in orderedSetting)
                        {
                            settingLoopCount--;
                            var index = pair.Key - settingLoopCount;
                            var member = pair.Value;

                            var settingCount = parent.Settings!.Count;
                            if (index < 0 || index > settingCount)
                            {
                                continue;
                            }

                            if (needSave)
                            {
                                this.IsNeedToSaveMarkingFile = true;
                            }
                            parent.InsertMarkingData(index, member);

                            // 削除時に、デバイスに設定した値を復元する処理は
                            // 特に実施していないため、
                            // バックアップ用カウンタを初期化する

                            this.ReflectCounterCurrentValueIfOnline(
                                member as FunctionCounterSetting);
                        }

                        // The parent is validated once, after all its items and settings are back,
                        // and then the current file's vector is rebuilt inside the shared
                        // MakeVectorContext.
                        parent.ValidateAll();

                        var file = this.GetCurrentFile();
                        if (file != null)
                        {
                            VectorHelper.MakeVector(file);
                        }
                    }
                }
            }
            finally
            {
                // Every item and setting value from args is reported with the success flag true.
                // This includes entries skipped for a bad index.
                var okFiles = args.SelectMany((a) => a.Items).Select((i) => i.Value)
                    .Concat(args.SelectMany((a) => a.Settings).Select((s) => s.Value));

                var fileList = okFiles.ToList();

                this.OnEndProcess(fileList, ActionState.ADD, true);
            }
        }

        /// <summary>
        /// 既に登録されているマーキングデータを更新し、
        /// 再登録を行います。
        /// </summary>
        /// <param name="target">登録されているオブジェクト</param>
        /// <param name="updateData">入れ替えるオブジェクト</param>
        /// <param name="needSave">保存可否フラグの更新要否</param>
        private void Update(MarkingDataBase? target, MarkingDataBase? updateData, bool needSave)
        {
            // 参照が同じ場合は編集変更に委譲 何もしない
            if (target == updateData)
            {
                // Reference equality ends the call early, since the object would only be updated
                // from itself.
                return;
            }

            // The update is applied only when both objects are non-null and have exactly the same
            // runtime type. Otherwise the call does nothing, without error.
            if (target != null && updateData != null && target.GetType() == updateData.GetType())
            {                
                // 更新時に有効状態を上書かない
                if (needSave)
                {
                    // CommonFlyingSetting sets only its own save flag, and only when online or in
                    // backup edit. Offline it sets no flag at all, not even the marking file flag.
                    if (target is CommonFlyingSetting)
                    {
                        if (SelectedHostHolder.IsOnline || SelectedHostHolder.IsBackupEdit)
                        {
                            this.IsNeedToSaveCommonFlyingSetting = true;
                        }
                    }
                    else if (target is LookupListItem item &&
                        LookupListSetting.ContainsRowIndex(item.ID, true))
                    {
                        // カウンタ設定は、行データ出力用から出す必要はない
                        if (SelectedHostHolder.IsOnline || SelectedHostHolder.IsBackupEdit)
                        {
                            this.IsNeedToSaveCommonLookupListSetting = true;
                        }
                    }
                    else if (!this.IsNeedToSaveMarkingFile)
                    {
                        // IsNeedFileSave is consulted only while the flag is false, so a true flag
                        // is never cleared here.
                        this.IsNeedToSaveMarkingFile = target.IsNeedFileSave(updateData);
                    }
                }
                // The update runs whether or not needSave is set. needSave controls only the flags
                // above.
                target.Update(updateData);
            }
        }

        /// <summary>登録データ群の削除データの送信を行います。</summary>
        /// <param name="target">対象オブジェクト</param>
        /// <param name="parent">削除元オブジェクト</param>
        private void RemoveObject(
            MarkingDataBase target,
            MarkingDataBase? parent,
            bool needSave = false)
        {
            // Root and marking files are rejected before the parent check, so even a call with a
            // null parent throws for them.
            if (target is RootFile ||
                target is MarkingFile)
            {
                throw new InvalidOperationException("RootFile/MarkingFileをこのメソッドで削除できません。");
            }

            // A null parent does nothing, and the save flag is left unchanged.
            if (parent != null)
            {
                if(needSave)
                {
                    this.IsNeedToSaveMarkingFile = true;
                }
                parent.Remove(target);
            }
        }

        /// <summary>
        /// 現在の環境に関するイベントの購読処理
        /// </summary>
        /// <param name="target">現在の環境。</param>
        private void SubscribeCurrentEnvRelatedEvents(EnvironmentSetting target)
        {
            // Each subscribe must be matched by an unsubscribe on the same object before the
            // target is replaced. Otherwise handlers build up, and the old object keeps calling
            // this manager.
            if (target != null)
            {
                target.PropertyChanged += this.OnCurrentEnvPropertyChanged;
            }
        }

        /// <summary>
        /// 現在の環境に関するイベントの購読解除
        /// </summary>
        /// <param name="target">現在の環境。</param>
        private void UnsubscribeCurrentEnvRelatedEvents(EnvironmentSetting? target)
        {
            if (target != null)
            {
                target.PropertyChanged -= this.OnCurrentEnvPropertyChanged;
            }
        }

        /// <summary>
        /// Attaches to the current root's collection changes and its two error-change events.
        /// UnsubscribeCurrentRootRelatedEvents detaches the same three handlers, and a null root is
        /// ignored.
        /// </summary>
        private void SubscribeCurrentRootRelatedEvents(RootFile target)
        {
            if (target != null)
            {
                target.CollectionChanged += this.OnCurrentRootCollectionChanged;
                target.PropertyErrorsChanged += this.OnCurrentRootPropertyErrorsChanged;
                target.InstanceErrorChanged += this.OnCurrentRootInstanceErrorChanged;
            }
        }

        /// <summary>
        /// 現在のルートファイルに関するイベントの購読解除
        /// </summary>
        /// <param name="target">現在のルートファイル。</param>
        private void UnsubscribeCurrentRootRelatedEvents(RootFile target)
        {
            // The three handlers removed here must match the ones attached in
            // SubscribeCurrentRootRelatedEvents, so the two methods need to be changed together.
            if (target != null)
            {
                target.CollectionChanged -= this.OnCurrentRootCollectionChanged;
                target.PropertyErrorsChanged -= this.OnCurrentRootPropertyErrorsChanged;
                target.InstanceErrorChanged -= this.OnCurrentRootInstanceErrorChanged;
            }
        }
    }
}
