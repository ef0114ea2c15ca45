/*
 * Keeps the shared marking-data editing services as static state and routes every edit through
 * undoable commands. The static constructor first creates the managers and providers, then
 * registers them with the service locator. Abandon reverses this: it nulls and disposes the
 * fields, then releases the same interfaces. Each edit method passes CanEditMarkingData, opens a
 * MarkingDataEditingRegion, builds a command over MarkingDataManager and hands it to
 * UndoRedoManager.Do. Long fields updated with Interlocked act as busy flags, and CanSave reads
 * them together with the selected host's online state and marking status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using LmCore.Utility;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;

namespace LmCore
{
    /// <summary>
    /// MarkingData編集機能を提供するクラス
    /// </summary>
    public static class CommonFeatures
    {
        /// <summary>
        /// Runs once, before the first member access; InitializeFields must run first because
        /// RegisterServices passes the fields themselves, which would still be null otherwise.
        /// </summary>
        static CommonFeatures()
        {
            InitializeFields();
            RegisterServices();
        }

        private static void InitializeFields()
        {
            // The three managers are concrete fields; the remaining providers are held through the
            // interfaces that RegisterServices and ReleaseServices key on.
            undoRedoManager = new UndoRedoManager();
            markingDataManager = new MarkingDataManager();
            monitorRefreshSettings = new MonitorRefreshSettings();
            resFileConverter = new ResourceFileConverter(LmVect.LogoConv.VecExFile.GetDecomposer());
            sharedEditingContextProvider = new SharedEditingContextProvider();
            decodedDataProvider = new DecodedDataProvider();
            funcCharInterpretationProvider = new FuncCharInterpretationProvider();

            // Only the four busy flags are reset here; isDataManagerDisabledCount keeps its
            // default of 0.
            isDoingBackupRestoreCount = 0;
            isDoingPasteFilesCount = 0;
            isDoingAddFileFromEditorCount = 0;
            isDoingOperateTrackerCount = 0;
        }

        private static void RegisterServices()
        {
            IServiceLocator svl = ServiceLocator.Instance;
            // Each cast gives the same markingDataManager instance a different static interface
            // type, matching the four Release<T> calls for it in ReleaseServices.
            svl.Register(markingDataManager as IResourceFileProvider);
            svl.Register(markingDataManager as IEnvironmentSettingProvider);
            svl.Register(markingDataManager as IEditModeProvider);
            svl.Register(markingDataManager as IVolatileMemoryDataProvider);

            svl.Register(resFileConverter);
            svl.Register(sharedEditingContextProvider);
            svl.Register(decodedDataProvider);
            svl.Register(funcCharInterpretationProvider);
        }

        private static void ReleaseServices()
        {
            // Any exception from the locator is swallowed so that Abandon, which calls this from
            // its finally block, never throws from teardown.
            try
            {
                IServiceLocator svl = ServiceLocator.Instance;
                svl.Release<IResourceFileProvider>();
                svl.Release<IEnvironmentSettingProvider>();
                svl.Release<IEditModeProvider>();
                svl.Release<IVolatileMemoryDataProvider>();

                svl.Release<IResourceFileConverter>();
                svl.Release<ISharedEditingContextProvider>();
                svl.Release<IDecodedDataProvider>();
                svl.Release<IFuncCharInterpretationProvider>();
            }
            catch
            {
                // do nothing
            }
        }

        /// <summary>
        /// アプリを閉じる際に呼ぶ
        /// </summary>
        public static void Abandon()
        {
            // Objects that do not implement IDisposable are skipped, so passing null or a plain
            // object is harmless.
            void disposeObj(object obj)
            {
                var disposable = obj as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }

            // Each field is set to null before its object is disposed, so code reading the static
            // properties afterwards gets null rather than a disposed instance.
            try
            {
                funcCharInterpretationProvider = null;
                decodedDataProvider = null;
                resFileConverter = null;
                undoRedoManager = null;

                var sharedCtx = sharedEditingContextProvider;
                sharedEditingContextProvider = null;
                disposeObj(sharedCtx);

                var mng = markingDataManager;
                markingDataManager = null;
                disposeObj(mng);

                var r = monitorRefreshSettings;
                monitorRefreshSettings = null;
                disposeObj(r);

                // The resource file provider is reached through the locator, because the field
                // holding it is already null at this point; the cache is cleared only if the
                // interface is still registered.
                var svl = ServiceLocator.Instance;
                if (svl.IsRegistered<IResourceFileProvider>())
                {
                    var resFileProvider = svl.GetService<IResourceFileProvider>();
                    resFileProvider.ClearAllCachedVecConvertParameters();
                }
            }
            catch
            {
            }
            finally
            {
                // Runs even when a dispose call throws, so the locator registrations are always
                // released.
                ReleaseServices();
            }
        }

        private static UndoRedoManager undoRedoManager;
        private static MarkingDataManager markingDataManager;
        private static MonitorRefreshSettings monitorRefreshSettings;
        private static IResourceFileConverter resFileConverter;
        private static ISharedEditingContextProvider sharedEditingContextProvider;
        private static IDecodedDataProvider decodedDataProvider;
        private static IFuncCharInterpretationProvider funcCharInterpretationProvider;

        /// <summary>
        /// The setter stores only 1 or 0, so a single false clears the flag however many times it
        /// was set to true.
        /// </summary>
        private static long isDataManagerDisabledCount;
        /// <summary>
        /// データの変更を無視するフラグ。このフラグがONの時、データの変更を全て無視する
        /// </summary>
        public static bool IsDataManagerDisabled
        {
            // Interlocked.Read gives an atomic 64-bit read, which matters on 32-bit processes
            // where a plain long read can tear.
            get { return Interlocked.Read(ref isDataManagerDisabledCount) != 0; }
            set { Interlocked.Exchange(ref isDataManagerDisabledCount, (value ? 1 : 0)); }
        }

        /// <summary>
        /// Like the other busy flags, this is set to 1 or 0 by its Begin/End pair rather than
        /// incremented, so nested Begin calls do not stack.
        /// </summary>
        private static long isDoingBackupRestoreCount;
        /// <summary>
        /// マーカーからのバックアップを行っている最中かを表す値を取得します
        /// </summary>
        public static bool IsDoingBackupRestore { get { return Interlocked.Read(ref isDoingBackupRestoreCount) != 0; } }

        private static long isDoingPasteFilesCount;
        /// <summary>
        /// ファイルの貼り付け処理を実行している最中かを表す値を取得します
        /// </summary>
        public static bool IsDoingPasteFiles { get { return Interlocked.Read(ref isDoingPasteFilesCount) != 0; } }

        private static long isDoingAddFileFromEditorCount;
        /// <summary>
        /// ファイルをエディタから追加している最中かを表す値を取得します
        /// </summary>
        public static bool IsDoingAddFileFromEditor { get { return Interlocked.Read(ref isDoingAddFileFromEditorCount) != 0; } }

        private static long isDoingOperateTrackerCount;
        /// <summary>
        /// ツールによる図形の位置変更をしている最中かを表す値を取得します
        /// </summary>
        public static bool IsDointOperateTracker { get { return Interlocked.Read(ref isDoingOperateTrackerCount) != 0; } }

        /// <summary>
        /// Unlike MarkingDataManager, this has no disabled check and simply returns null after
        /// Abandon.
        /// </summary>
        public static UndoRedoManager UndoRedoManager { get { return undoRedoManager; } }
        public static MarkingDataManager MarkingDataManager
        {
            get
            {
                // While disabled, every caller that reads this property throws instead of getting
                // false. This includes CanEditMarkerData and CanEditByAdmin.
                if (IsDataManagerDisabled)
                {
                    throw new UnreachableException("現在、MarkingDataManagerにアクセスできません。");
                }
                // After Abandon this returns null instead of throwing, unless the disabled flag is
                // also set.
                return markingDataManager;
            }
        }

        public static bool IsImportStarted { get; set; }

        /// <summary>
        /// IsEditAsAdmin is read first, so when it is false CanEditMarkerData is never called;
        /// offline, admin mode alone is enough because true is passed.
        /// </summary>
        public static bool CanEditByAdmin { get { return MarkingDataManager.IsEditAsAdmin && CanEditMarkerData(true); } }

        public static MonitorRefreshSettings MonitorRefreshSettings { get { return monitorRefreshSettings; } }

        /// <summary>
        /// 保存が出来る状態か判断する
        /// </summary>
        /// <param name="allowOffineEdit">オフラインモード時に編集を許可するかどうか</param>
        /// <param name="allowNonStandby">スタンバイ状態以外も含めるかどうか</param>
        /// <returns>保存が出来る状態ならtrue、出来ない状態ならfalse</returns>
        public static bool CanSave(bool allowOffineEdit = true, bool allowNonStandby = false)
        {
            // Offline, this returns allowOffineEdit, so CanSave(false) is always false when not
            // online.
            if (!CanEditMarkerData(allowOffineEdit)) return false;

            if (SelectedHostHolder.IsOnline)
            {
                // A backup restore blocks saving only while online.
                if (IsDoingBackupRestore) return false;

                var lm =SelectedHostHolder.SelectedControlHost as LaserMarker;
                // A missing LaserMarker or FileManager gives null, which GetValueOrDefault turns
                // into false, so only a held lock blocks saving.
                if ((lm?.FileManager?.IsLockHeld).GetValueOrDefault()) return false;
            }

            // Pasting files blocks saving both online and in backup edit mode, while adding a file
            // from the editor blocks it in every mode.
            if (SelectedHostHolder.IsOnline || SelectedHostHolder.IsBackupEdit)
            {
                if (IsDoingPasteFiles) return false;
            }

            if (IsDoingAddFileFromEditor) return false;

            // For example, online with status Error and allowNonStandby false passes, while Ready
            // returns false; with allowNonStandby true the status is not consulted.
            if (SelectedHostHolder.IsOnline && !allowNonStandby)
            {
                // A missing host or status becomes Unknown and is refused, so only Standby and
                // Error allow saving here.
                switch (SelectedHostHolder.SelectedControlHost?.Status?.MarkingStatus ?? Session.MarkingStatus.Unknown)
                {
                    case Session.MarkingStatus.Standby:
                    case Session.MarkingStatus.Error:
                        break;

                    case Session.MarkingStatus.Ready:
                    case Session.MarkingStatus.Marking:
                    case Session.MarkingStatus.TestMarking:
                    case Session.MarkingStatus.GuideView:
                    case Session.MarkingStatus.MeasureMarkingTime:
                    case Session.MarkingStatus.PointIrradation:
                    case Session.MarkingStatus.TerminalTest:
                    case Session.MarkingStatus.LaserTest:
                    case Session.MarkingStatus.OutputSimulate:
                    case Session.MarkingStatus.Idle:
                    case Session.MarkingStatus.Unknown:
                    default:
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// マーカーデータの状態が編集可能かどうか判断する
        /// </summary>
        /// <param name="allowOffineEdit">オフラインモード時に編集を許可するかどうか</param>
        /// <returns>編集可能ならtrue、不可ならfalse</returns>
        public static bool CanEditMarkerData(bool allowOffineEdit)
        {
            // Offline, neither the busy state nor the host status is consulted.
            if (SelectedHostHolder.IsOnline)
            {
                if (MarkingDataManager.IsBusy) return false;
                
                // A null host or status gives null, and null == true is false, so editing is
                // refused.
                return SelectedHostHolder.SelectedControlHost?.Status?.CanControlByNavi(false) == true;
            }

            return allowOffineEdit;
        }

        // AddMarkingData, AddShape3D, DeleteMarkingData, UpdateMarkingData, CopyMarkingData, MoveInsertMarkingData, MoveWritingOrder, ReplaceMarkingData
        // Undo,Redo実行中は編集不可
        //   => MarkingDataCondition.GetInstance().IsEditingで確認。

        /// <summary>
        /// マーキングデータ追加のコマンド
        /// </summary>
        /// <param name="target">追加対象のMarkingData</param>
        /// <param name="parent">親となるMarkingData</param>
        /// <param name="needUndo">Undo対象とするかどうか</param>
        public static void AddMarkingData(MarkingDataBase target, MarkingDataBase parent, Boolean needUndo = true, Boolean needSave = true)
        {
            // Input checks come after CanEditMarkingData, so a null target while editing is
            // disallowed returns silently either way.
            if (!CanEditMarkingData()) return;
            if (target == null) return;

            // Only a MarkingObjectBase with no parent gets the first non-null group of the current
            // file; if the file has no groups, or the target is another type, the null parent
            // makes the method return without adding anything.
            if (parent == null && target is MarkingObjectBase)
            {
                foreach (var g in MarkingDataManager.GetCurrentFile().FindGroups())
                {
                    parent = g;
                    if (parent != null) break;
                }
            }
            if (parent == null) return;

            // 編集中状態とする
            using (new MarkingDataEditingRegion(MarkingDataCondition.GetInstance()))
            {
                // The using block disposes the editing region even if Do throws.
                var command = new AddCommand(MarkingDataManager, target, parent, needSave);
                // needUndo is forwarded to Do, while needSave goes to the command.
                UndoRedoManager.Do(command, needUndo);
            }
        }

        public static void AddShape3D(ThreeDimensionalShape addingShape, MarkingFile parentFile)
        {
            if (!CanEditMarkingData()) return;
            if (addingShape == null || parentFile == null) return;

            // 編集中状態とする
            using (new MarkingDataEditingRegion(MarkingDataCondition.GetInstance()))
            {
                // Adding a 3D shape is always recorded for undo.
                var command = new AddShape3dCommand(MarkingDataManager, addingShape, parentFile);
                UndoRedoManager.Do(command, true);
            }
        }

        /// <summary>
        /// マーキングデータ削除のコマンド
        /// </summary>
        /// <param name="targets">削除対象のMarkingData</param>
        /// <param name="needUndo">Undo対象とするかどうか</param>
        public static void DeleteMarkingData(IEnumerable<MarkingDataBase> targets, Boolean needUndo = true, Boolean needSave = true)
        {
            if (!CanEditMarkingData()) return;
            if (targets == null) return;

            // 編集中状態とする
            using (new MarkingDataEditingRegion(MarkingDataCondition.GetInstance()))
            {
                // targets is passed on as given, without being materialized.
                var command = new DeleteCommand(MarkingDataManager, targets, needSave);
                UndoRedoManager.Do(command, needUndo);
            }
        }

        /// <summary>
        /// マーキングデータの変更を行うコマンド
        /// UpdateCommandで呼び出す為、更新前にマーキングデータ内で行う処理をUpdateByUpdatedPropertiesで呼び出して更新候補を準備しておく。
        /// </summary>
        /// <param name="targets">変更対象のMarkingData</param>
        /// <param name="needUndo">Undo対象とするかどうか</param>
        /// <param name="needSave">保存するかどうか</param>
        /// <param name="ignoreIUpdateByUpdatedProperties">IUpdateByUpdatedPropertiesの動作を無視するかどうか</param>
        public static void UpdateMarkingData(Dictionary<MarkingDataBase, MarkingDataBase> targets, Boolean needUndo = true, Boolean needSave = true, Boolean ignoreIUpdateByUpdatedProperties = false)
        {
            if (!CanEditMarkingData()) return;
            if (targets == null) return;

            // 編集中状態とする
            using (new MarkingDataEditingRegion(MarkingDataCondition.GetInstance()))
            {
                // For each pair where both key and value implement IUpdateByUpdatedProperties, the
                // value is updated from the key before the command is built; a pair where either
                // side lacks the interface is passed on unchanged.
                if (!ignoreIUpdateByUpdatedProperties)
                {
                    foreach (var item in targets)
                    {
                        if (item.Key is IUpdateByUpdatedProperties update)
                        {
                            if (item.Value is IUpdateByUpdatedProperties update2)
                            {
                                update2.UpdateByUpdatedProperties(update);
                            }
                        }
                    }
                }

                // The command is built only after that preparation, so it receives the already
                // updated values.
                var command = new UpdateCommand(MarkingDataManager, targets, needSave);
                UndoRedoManager.Do(command, needUndo);
            }
        }

        public static void UpdateShapeId(ThreeDimensionalShape updatingShape, Int32 newShapeId)
        {
            if (!CanEditMarkingData()) return;
            if (updatingShape == null) return;

            // 編集中状態とする
            using (new MarkingDataEditingRegion(MarkingDataCondition.GetInstance()))
            {
                // Changing a shape id is always recorded for undo.
                var command = new UpdateShapeIdCommand(MarkingDataManager, updatingShape, newShapeId);
                UndoRedoManager.Do(command, true);
            }
        }

        public static void Update3dMode(GeneralSetting updatingGeneral, Boolean newMode)
        {
            if (!CanEditMarkingData()) return;
            if (updatingGeneral == null) return;

            // 編集中状態とする
            using (new MarkingDataEditingRegion(MarkingDataCondition.GetInstance()))
            {
                // Switching the 3D mode is always recorded for undo.
                var command = new Update3dModeCommand(MarkingDataManager, updatingGeneral, newMode);
                UndoRedoManager.Do(command, true);
            }
        }

        public static void CopyMarkingData(IEnumerable<MarkingDataBase> targets, MarkingDataBase parent, Boolean isMove, Boolean isSamePosition)
        {
            if (!CanEditMarkingData()) return;
            if (targets == null) return;

            // 編集中状態とする
            using (new MarkingDataEditingRegion(MarkingDataCondition.GetInstance()))
            {
                // The sequence is materialized once, so the command and the ShiftPositions loop
                // see the same items and a lazy source is not enumerated twice.
                var targetArray = targets.ToArray();
                var command = new CopyCommand(MarkingDataManager, targetArray, parent, isMove, isSamePosition);

                // If validation fails, nothing is executed and no undo entry is recorded; parent
                // may be null here and is passed through unchecked.
                if (command.IsValid(TrackerUpdateTargetValidator.GetInstance()))
                {
                    UndoRedoManager.Do(command, true);
                    // The positions are shifted after Do and only for the original targets, once
                    // per target.
                    if (!isSamePosition)
                    {
                        foreach (var target in targetArray)
                        {
                            command.ShiftPositions(target);
                        }
                    }
                }
            }
        }

        public static void MoveInsertMarkingData(MarkingDataBase target, MarkingDataBase previous, MarkingDataBase newParent)
        {
            if (!CanEditMarkingData()) return;
            if (target == null) return;

            // 編集中状態とする
            using (new MarkingDataEditingRegion(MarkingDataCondition.GetInstance()))
            {
                // The constructor takes newParent before previous, the reverse of this method's
                // parameter order; both may be null.
                var command = new MoveInsertCommand(MarkingDataManager, target, newParent, previous);
                UndoRedoManager.Do(command, true);
            }
        }

        public static void MoveWritingOrder(MarkingDataBase target, MarkingDataBase previous)
        {
            if (!CanEditMarkingData()) return;
            if (target == null) return;

            // 編集中状態とする
            using (new MarkingDataEditingRegion(MarkingDataCondition.GetInstance()))
            {
                // previous may be null and is passed to the command unchecked.
                var command = new MoveWritingOrderCommand(MarkingDataManager, target, previous);
                UndoRedoManager.Do(command, true);
            }
        }

        /// <summary>
        /// <paramref name="updateInfos"/>で指定されたパラメータにて、オブジェクトの置き換えを行います。
        /// 
        /// The first item contains current item in MarkingFile object. The second item contains new value.
        /// Tuple.Item1: Targeted object in current editing markingData.
        /// Tuple.Item2: Targeted object to update in replace process.
        /// </summary>
        /// <param name="updateInfos">置き換えに必要な情報を指定してください。</param>
        public static void ReplaceMarkingData(IEnumerable<Tuple<MarkingDataBase, MarkingDataBase>> updateInfos)
        {
            if (!CanEditMarkingData()) return;
            if (updateInfos == null) return;

            // 編集中状態とする
            using (new MarkingDataEditingRegion(MarkingDataCondition.GetInstance()))
            {
                // The tuples are passed on as given; each pairs the object in the current file
                // with its replacement.
                var command = new ReplaceCommand(MarkingDataManager, updateInfos);
                UndoRedoManager.Do(command, true);
            }
        }
        /// <summary>
        /// マーキングデータの編集が可能かどうか判断する
        /// </summary>
        /// <returns>マーキングデータの編集が可能ならtrue、不可ならfalse</returns>
        private static Boolean CanEditMarkingData()
        {
            // UndoRedoManager is checked before MarkingDataManager. IsDataManagerDisabled is checked
            // before MarkingDataManager is read, so edits are ignored instead of throwing.
            return !MarkingDataCondition.GetInstance().IsEditing &&
                   UndoRedoManager != null &&
                   !IsDataManagerDisabled &&
                   MarkingDataManager != null;
        }

        /// <summary>
        /// マーカーからのバックアップを開始します
        /// </summary>
        public static void BeginBackupRestore()
        {
            // Exchange sets the flag atomically, and EndBackupRestore resets it to 0 regardless of
            // how many Begin calls came before.
            Interlocked.Exchange(ref isDoingBackupRestoreCount, 1);
        }

        /// <summary>
        /// マーカーからのバックアップを終了します
        /// </summary>
        public static void EndBackupRestore()
        {
            Interlocked.Exchange(ref isDoingBackupRestoreCount, 0);
        }

        /// <summary>
        /// ファイルの貼り付け処理を開始します
        /// </summary>
        public static void BeginPasteFiles()
        {
            // While set, this blocks CanSave both online and in backup edit mode.
            Interlocked.Exchange(ref isDoingPasteFilesCount, 1);
        }

        /// <summary>
        /// ファイルの貼り付け処理を終了します
        /// </summary>
        public static void EndPasteFiles()
        {
            Interlocked.Exchange(ref isDoingPasteFilesCount, 0);
        }

        /// <summary>
        /// ファイルの追加処理を開始します
        /// </summary>
        public static void BeginAddFileFromEditor()
        {
            // While set, this blocks CanSave in every mode.
            Interlocked.Exchange(ref isDoingAddFileFromEditorCount, 1);
        }

        /// <summary>
        /// ファイルの追加処理を終了します
        /// </summary>
        public static void EndAddFileFromEditor()
        {
            Interlocked.Exchange(ref isDoingAddFileFromEditorCount, 0);
        }

        /// <summary>
        /// ツールを用いた図形の位置変更を開始します
        /// </summary>
        public static void BeginOperateTracker(Action postAction)
        {
            // The flag is set before postAction runs, so the callback already sees
            // IsDointOperateTracker as true.
            Interlocked.Exchange(ref isDoingOperateTrackerCount, 1);
            postAction?.Invoke();
        }

        /// <summary>
        /// ツールを用いた図形の位置変更を終了します
        /// </summary>
        public static void EndOperateTracker(Action postAction)
        {
            // The flag is cleared before postAction runs, so the callback already sees
            // IsDointOperateTracker as false.
            Interlocked.Exchange(ref isDoingOperateTrackerCount, 0);
            postAction?.Invoke();
        }
    }
}
