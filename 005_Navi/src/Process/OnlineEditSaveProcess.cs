/*
 * Saves the current marking file while a laser marker is connected: it can overwrite the file,
 * write it to a file number returned by a caller-supplied delegate, export it through
 * NaviFileExportProcess, or ask the user first. Both save paths follow the same order. They check
 * preconditions, export instead when a connected save is not allowed, commit resources, update the
 * script, check cluster capacity on a LaserMarker host and confirm the counter. Only then do they
 * save between BeginSaveProcess and EndSaveProcess. SaveWithConfirm maps the Yes, No, None or
 * other answer from SaveProcess.ConfirmSave to a SaveProcessResult. Dialogs are sent through the
 * messenger proxy under SaveProcessToken.Confirm.
 */
using Livet.Messaging;
using LmCore.MarkingData;
using LmCore.Session;
using System;
using System.Linq;
using System.Windows;

namespace Navi.Process
{
    /// <summary>
    /// 接続中編集保存プロセス
    /// </summary>
    internal class OnlineEditSaveProcess : InternalSaveProcessBase
    {
        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        /// <param name="msgrProxy">メッセージリレー</param>
        internal OnlineEditSaveProcess(Navi.Utilities.MessengerProxy msgrProxy) : base(msgrProxy) { }

        /// <summary>
        /// マーキングファイル(*.LMK)を上書き保存する
        /// </summary>
        internal override void OverwriteSave()
        {
            // Passing true means the precondition check runs and the export fallback returns
            // Cancel rather than NoSave; the returned result is dropped here.
            DoOverwriteSave(true);
        }

        /// <summary>
        /// マーキングファイル(*.LMK)を指定のファイル番号へ保存する
        /// </summary>
        /// <param name="getSpecifiedFileNo">指定ファイル情報を返すメソッド</param>
        internal override void SaveWithSpecifiedFileNo(Func<SelectedMarkFileInfo> getSpecifiedFileNo)
        {
            try
            {
                // The delegate is held in the shared field only for the length of this call; the
                // finally block clears it even when the save throws.
                _getSpecifiedFileInfo = getSpecifiedFileNo;

                DoSaveCurrentFileToSpecifiedFileNo();
            }
            finally
            {
                _getSpecifiedFileInfo = null;
            }
        }

        /// <summary>
        /// 名前を付けて保存を行う
        /// </summary>
        internal override void SaveAs()
        {
            // Any call throws; this process only saves into the connected marker or exports.
            throw new InvalidOperationException("「名前を付けて保存」は提供していません。");
        }

        /// <summary>
        /// SMARTSを取り出す
        /// </summary>
        internal override void SaveAsLmsFromHost()
        {
            // Exports the current file without saving it to the marker, but only after the
            // precondition check and a resource commit with no file number both pass; otherwise it
            // returns quietly.
            var markingFile = LmCore.CommonFeatures.MarkingDataManager.GetCurrentFile();
            if (!CheckPrecondition(markingFile))
            {
                return;
            }
            if (!CommitEditingResources(markingFile, null))
            {
                return;
            }

            var exportProc = new NaviFileExportProcess(_msgrProxy);
            exportProc.ExportMarkFile(markingFile);
        }

        /// <summary>
        /// Asks whether to save before an action such as file selection or disconnect, and returns
        /// what happened. Example: RoutedAction IllegalDisconnect gives CanCancel false and skips
        /// the memory write checks, and a Yes answer then runs DoOverwriteSave(false), which skips
        /// CheckPrecondition.
        /// </summary>
        internal override SaveProcessResult SaveWithConfirm(SaveConfirmOption options)
        {
            LmCore.Utility.ThrowIf.Null(options, nameof(options));

            // 保存事前チェック
            var markingFile = LmCore.CommonFeatures.MarkingDataManager.GetCurrentFile();
            // Validation runs only when a write to marker memory will be needed. If it fails,
            // ValidateDataCondition has already shown the error dialog, and the request is
            // cancelled before the save question is asked.
            if (IsNeedWriteMarkingFileToMemory(options) && CanWriteMarkingFileToMemory(options, markingFile) == false)
            {
                return SaveProcessResult.Cancel;
            }

            // 確認メッセージを出力
            var saveProcess = new SaveProcess(_msgrProxy);
            var result = saveProcess.ConfirmSave(options);
            switch (result)
            {
                case MessageBoxResult.Yes: // Yes -> 上書き保存
                    // CanCancel is false for a forced host status update or an illegal disconnect;
                    // that skips the precondition check and makes the export fallback return
                    // NoSave instead of Cancel.
                    return DoOverwriteSave(options.CanCancel);
                case MessageBoxResult.No: // No -> 破棄して続行
                    // Even on discard, the current file is written back to the marker when a write
                    // is needed and it can be controlled; operator permission decides whether the
                    // counter question is asked.
                    var isPossibled = SaveProcessUtil.CanSaveOperator();
                    // The && short-circuits: when no write is needed, WriteMarkingFileToMemory is
                    // not called and isWritten stays false.
                    var isWritten = IsNeedWriteMarkingFileToMemory(options) && WriteMarkingFileToMemory(markingFile, isPossibled);
                    // Target All also discards the common settings. isWritten chooses between
                    // RollbackTtdFiles for a file already written to the marker and a plain
                    // CancelEdit.
                    SaveProcessUtil.RollbackEdit(options.Target == SaveConfirmTarget.All, isWritten);
                    return SaveProcessResult.NoSave;
                case MessageBoxResult.None: // None -> 確認メッセージなし
                    // None means nothing needed saving, so no dialog was shown.
                    return SaveProcessResult.Unnecessary;
                default: // ユーザーが操作を中止
                    return SaveProcessResult.Cancel;
            }
        }

        /// <summary>
        /// ファイルを上書き保存する
        /// </summary>
        /// <param name="canCancel">メッセージの中止ボタンの表示制御</param>
        /// <returns>保存の実行結果</returns>
        private SaveProcessResult DoOverwriteSave(bool canCancel)
        {
            var markingDataManager = LmCore.CommonFeatures.MarkingDataManager;
                
            var target = markingDataManager.GetCurrentFile();
            // When canCancel is false the precondition check is not consulted, so a forced save
            // goes on regardless of CheckPrecondition.
            if (canCancel && !CheckPrecondition(target))
            {
                return SaveProcessResult.Cancel;
            }
            // When a connected save is not allowed, the file is exported instead and the export
            // result is returned; nothing is written to the marker.
            if (IsNeedSaveToAnotherFile())
            {
                // 保存先が不正の場合はファイル書き出し
                return ExportToLmsFileIfNeeded(target, canCancel);
            }
            
            // An overwrite has no target number, so null is passed to both the resource commit and
            // the capacity check.
            int? specFileNo = null;
            if (!CommitEditingResources(target, specFileNo))
            {
                return SaveProcessResult.Cancel;
            }

            // ホストにファイルを書いた場合はスクリプトも書き込む
            LmCore.Utility.ScriptHelper.UpdateScript(target);

            if (LmCore.SelectedHostHolder.SelectedHost is LmCore.LaserMarker host)
            {
                // 書き込み空き容量チェック
                var checkSpec = LmCore.MarkingEdit.MarkFileRegistrationSpec.GetInstance();
                // Checks free cluster space on the marker for this file before saving. On a
                // shortage an error dialog is shown and Cancel is returned. Hosts that are not a
                // LaserMarker skip this check.
                if (checkSpec.HasClusterCapacity(host, target, specFileNo) == false)
                {
                    ShowError(LmCore.Utility.ClusterCapacityCheckerFacade.BuildCapacityErrorMessage());
                    return SaveProcessResult.Cancel;
                }
            }

            // COUNTER使用選択確認
            // ・EngineText.Counter命令が存在した場合のみ確認メッセージの出力する
            // ・回数を使用する場合は回数も書き込むが回数を表示しない場合は回数を更新しない
            if (ConfirmSaveCounter(out var useCurrentValue) == false)
            {
                return SaveProcessResult.Cancel;
            }

            // 保存処理開始
            try
            {
                // BeginSaveProcess pairs with EndSaveProcess in the finally block, so the end call
                // runs even if SaveCurrentFile or CompleteEdit throws.
                markingDataManager.BeginSaveProcess();

                //特例：接続中は番号指定なしで旧来の上書き処理にする
                markingDataManager.SaveCurrentFile(useCurrentValue, true);

                // 各種編集の終了処理
                SaveProcessUtil.CompleteEdit(true);
            }
            finally
            {
                // 保存処理終了
                markingDataManager.EndSaveProcess();
            }
            return SaveProcessResult.Completed;
        }

        /// <summary>
        /// ファイルを指定のファイル番号へ保存する
        /// </summary>
        private void DoSaveCurrentFileToSpecifiedFileNo()
        {
            var markingDataManager = LmCore.CommonFeatures.MarkingDataManager;

            var target = markingDataManager.GetCurrentFile();
            // Unlike the overwrite path, the precondition check always runs here, and each failure
            // simply returns because this method reports no result.
            if (!CheckPrecondition(target))
            {
                return;
            }
            if (IsNeedSaveToAnotherFile())
            {
                // 保存先が不正の場合はファイル書き出し
                ExportToLmsFileIfNeeded(target, true);
                return;
            }

            // A null answer from TryGetSpecifiedFileInfo ends the save before any resources are
            // committed.
            var selectedFileInfo = TryGetSpecifiedFileInfo();
            if (selectedFileInfo == null)
            {
                return;
            }
            var specFileNo = selectedFileInfo.FileNo;

            // The same file number is used for the resource commit, the capacity check and the
            // save itself.
            if (!CommitEditingResources(target, specFileNo))
            {
                return;
            }

            // ホストにファイルを書いた場合はスクリプトも書き込む
            LmCore.Utility.ScriptHelper.UpdateScript(target);

            if (LmCore.SelectedHostHolder.SelectedHost is LmCore.LaserMarker host)
            {
                // 書き込み空き容量チェック
                var checkSpec = LmCore.MarkingEdit.MarkFileRegistrationSpec.GetInstance();
                if (checkSpec.HasClusterCapacity(host, target, specFileNo) == false)
                {
                    ShowError(LmCore.Utility.ClusterCapacityCheckerFacade.BuildCapacityErrorMessage());
                    return;
                }
            }

            // COUNTER使用選択確認
            // ・EngineText.Counter命令が存在した場合のみ確認メッセージの出力する
            // ・回数を使用する場合は回数も書き込むが回数を表示しない場合は回数を更新しない
            if (ConfirmSaveCounter(out var useCurrentValue) == false)
            {
                return;
            }

            // 保存処理開始
            try
            {
                markingDataManager.BeginSaveProcess();

                markingDataManager.SaveCurrentFileToSpecifiedFileNo(selectedFileInfo.FileNo, useCurrentValue);

                SaveProcessUtil.CompleteEdit(true);
            }
            finally
            {
                markingDataManager.EndSaveProcess();
            }

            // Reached only when the save block completed without throwing, and it uses the number
            // that was just written.
            SelectEditingFileIfNeeded(selectedFileInfo.FileNo);
        }

        /// <summary>
        /// ファイルを保存可能か判別する
        /// </summary>
        /// <returns>保存先が何かしらのファイルの場合はtrueを返す、それ以外はfalse</returns>
        protected override bool IsNeedSaveToAnotherFile()
        {
            // 接続中によるチェック
            var isNeedTo = false;
            // Returns true when CanSave(true, false) refuses the connected save; both save paths
            // then export the file instead.
            if (!LmCore.CommonFeatures.CanSave(true, false))
            {
                // 接続状態で保存できない場合はファイルへ保存
                isNeedTo = true;
            }
            return isNeedTo;
        }

        /// <summary>
        /// 接機種メモリ上書きが必要な条件か判断する
        /// </summary>
        private static bool IsNeedWriteMarkingFileToMemory(SaveConfirmOption options)
        {
            // 強制ホスト状態更新時、切断による強制の終了では機種メモリ上書きはNO
            if (options.RoutedAction == SaveConfirmRoutedAction.ForceUpdateHostStatus ||
                options.RoutedAction == SaveConfirmRoutedAction.IllegalDisconnect)
            {
                return false;
            }

            // 保存対象が無ければ機種メモリ上書きはNO
            var markMgr = LmCore.CommonFeatures.MarkingDataManager;
            // Both conditions must hold: there are unsaved changes of any kind, and Navi can
            // control the selected host.
            if (markMgr.IsNeedToSaveAnything && LmCore.SelectedHostHolder.CanControlByNavi(false))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 上書き保存が可能か判断する
        /// </summary>
        /// <param name="options">確認メッセージ オプション</param>
        /// <param name="file">マーキングファイル</param>
        /// <returns>true;上書き保存可能 false;上書き保存不可</returns>
        private bool CanWriteMarkingFileToMemory(SaveConfirmOption options, MarkingFile file)
        {
            var action = options.RoutedAction;
            // Only these routed actions validate the data. Any other action, including a forced
            // host status update or an illegal disconnect, returns true without a check.
            switch (action)
            {
                case SaveConfirmRoutedAction.Unknown:
                case SaveConfirmRoutedAction.ManuallyUpdateHostStatus:
                case SaveConfirmRoutedAction.SelectFile:
                case SaveConfirmRoutedAction.ChangeConnection:
                case SaveConfirmRoutedAction.PageTransition:
                    var saveProcess = new SaveProcess(_msgrProxy);
                    if (saveProcess.ValidateDataCondition(file) == false)
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// 接続中レーザーマーカに上書き保存する
        /// </summary>
        /// <param name="file">マーキングファイル</param>
        /// <param name="canSaveUser">カウンタ使用確認 許可フラグ</param>
        /// <returns>true:書き込みを行った、false:書き込みを行わなかった</returns>
        private bool WriteMarkingFileToMemory(MarkingFile file, bool canSaveUser)
        {
            // Writes only when the host is a LaserMarker, the file is not null and the host status
            // lets Navi control it; otherwise nothing is written and false is returned.
            if (LmCore.SelectedHostHolder.SelectedHost is LmCore.LaserMarker laserMarker
                && file != null && laserMarker.Status.CanControlByNavi(false))
            {
                // The file is written before the counter question, so choosing Cancel below still
                // returns true: the write has happened and only the counter update is skipped.
                laserMarker.WriteMarkingFile(file, true);

                bool useCurrentValue;
                // With operator save permission the user is asked. Without it, the counter setting
                // is updated whenever the value differs from the marker, and no dialog is shown.
                if (canSaveUser)
                {
                    if (ConfirmSaveCounter(out useCurrentValue) == false)
                    {
                        // ユーザーが「キャンセル」を選択したので保存しない。
                        return true;
                    }
                }
                else
                {
                    // カウンタ値が現在の機種メモリと異なっているかチェック
                    useCurrentValue = laserMarker.IsCounterValueChanged(file);   
                }
                
                // カウンタ値変更の場合は変更を反映
                if (useCurrentValue)
                {
                    laserMarker.UpdateCounterSetting(file);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// カウンタ値の保存確認
        /// </summary>
        /// <param name="useCurrentValue">現在のカウンタ値を使用する場合はtrueを返す、それ以外はfalse</param>
        /// <returns>ユーザーが「キャンセル」を選択した場合はfalse、それ以外はtrue</returns>
        private bool ConfirmSaveCounter(out bool useCurrentValue)
        {
            // Set to false first, so every early return yields useCurrentValue false together with
            // a non-cancel result.
            useCurrentValue = false;

            var markingFile = LmCore.CommonFeatures.MarkingDataManager.GetCurrentFile();
            if (markingFile == null)
            {
                return true;
            }

            if (!(LmCore.SelectedHostHolder.SelectedHost is LmCore.LaserMarker laserMarker))
            {
                return true;
            }

            // The dialog appears only when the counter value differs from the marker's and a
            // FunctionCounterSetting exists in the file or in its RootFile parent. Every other
            // case returns true without asking.
            if (laserMarker.IsCounterValueChanged(markingFile))
            {
                var root = markingFile.GetParent<RootFile>();
                if (markingFile.Settings.Any(p => p is FunctionCounterSetting) || 
                    (root != null && root.Settings.Any(p => p is FunctionCounterSetting)))
                {
                    var message = LmCore.Utility.StringHelper.GetErrorMessage("E2052");
                    var caption = LmData.Properties.Resources.Information;
                    var icon = Navi.Utilities.MessageIconHelper.GetMessgeIcon("E2052");
                    // This is a Yes/No dialog that defaults to No; a Yes response sets
                    // useCurrentValue to true, and No leaves it false.
                    var message2 = new Navi.Messaging.ConfirmationMessage2(message, caption,
                        icon, MessageBoxButton.YesNo, MessageBoxResult.No);
                    var response = GetResponse(SaveProcessToken.Confirm, message2)?.Response;
                    // A null response, whether the returned message or its Response is null, is
                    // treated as cancel and returns false.
                    if (response != null)
                    {
                        useCurrentValue = response ?? false;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// エラー表示
        /// </summary>
        /// <param name="errorMessage">エラー内容</param>
        private void ShowError(string errorMessage)
        {
            // A plain OK dialog with no icon, sent with Raise, so no answer is read back.
            var caption = LmData.Properties.Resources.RES_Error;
            var message2 = new Navi.Messaging.ConfirmationMessage2(errorMessage, caption,
                MessageBoxImage.None, MessageBoxButton.OK, MessageBoxResult.OK);
            Raise(SaveProcessToken.Confirm, message2);
        }

        /// <summary>
        /// 必要であればSMARTS形式でファイル出力する
        /// </summary>
        private SaveProcessResult ExportToLmsFileIfNeeded(MarkingFile targetFile, bool canCancel)
        {
            // マーキングファイルの保存が必要な場合のみ書き出す
            if (LmCore.CommonFeatures.MarkingDataManager.IsNeedToSaveMarkingFile)
            {
                // Reached only when the marking file has unsaved changes; otherwise control falls
                // through to the result chosen by canCancel.
                NaviFileExportProcess exportProc = new NaviFileExportProcess(_msgrProxy);
                var ret = exportProc.ExportMarkFile(targetFile);

                // A request that cannot be cancelled discards the edits whether or not the export
                // succeeded.
                if (!canCancel)
                {
                    // 中止できない場合は書き出し後に編集内容を破棄
                    SaveProcessUtil.RollbackEdit(isDiscardCommonSettings: true, isWriteFileToMark: false);
                }

                if (ret)
                {
                    return SaveProcessResult.Completed;
                }
            }

            // A successful export gives Completed; otherwise canCancel false gives NoSave and true
            // gives Cancel. Example: canCancel false with nothing to save returns NoSave without
            // exporting.
            if (!canCancel)
            {
                return SaveProcessResult.NoSave;
            }
            return SaveProcessResult.Cancel;
        }
    }
}
