/*
 * Shows the save confirmation and data validation dialogs, and handles rescuing marking data after
 * a lost connection. ConfirmSave decides whether to ask at all, and ConfirmCore turns the dialog's
 * nullable answer into Yes, No or Cancel. Rescue runs in two steps through NaviFileExportProcess:
 * CreateRescuedFile gets a rescue file path from a working directory. SaveRescuedFileAs later asks
 * the user and hands that path to the second step.
 */
using System.IO;
using Livet.Messaging;
using Livet.Messaging.Windows;
using LmCore.MarkingData;
using Navi.Utilities;
using System.Windows;

namespace Navi.Process
{
    /// <summary>
    /// 保存処理
    /// </summary>
    internal class SaveProcess : ProcessBase
    {
        public SaveProcess(MessengerProxy msgrProxy) : base(msgrProxy) { }

        /// <summary>
        /// レーザーマーカへの接続が切断された時に、編集内容の内マーキングデータを退避保存する
        /// </summary>
        /// <param name="workingDir">作業用ディレクトリ</param>
        public string CreateRescuedFile(string workingDir)
        {
            try
            {
                // Unsaved marking changes without operator save permission yield no rescue file.
                if (LmCore.CommonFeatures.MarkingDataManager.IsNeedToSaveMarkingFile && SaveProcessUtil.CanSaveOperator() == false)
                {
                    return string.Empty;
                }

                var file = LmCore.CommonFeatures.MarkingDataManager.GetCurrentFile();
                if (file == null)
                {
                    return string.Empty;
                }

                NaviFileExportProcess exportProc = new NaviFileExportProcess(_msgrProxy);

                return exportProc.RescueMarkFileStep1(file, workingDir);
            }
            catch
            {
                // Any exception also gives an empty string, so callers receive either the step-one
                // path or an empty string.
                return string.Empty;
            }
        }

        /// <summary>
        /// レーザーマーカとの接続が切断された場合、退避ファイルの保存方法に関わらず常にマーキングデータのみ名前を付けてファイルに保存する
        /// <para>一覧  キャンセル : ファイルを保存しない</para>
        /// <para>　　  OK       : マーキングデータを名前を付けて保存(SmartsVer2)</para>
        /// </summary>
        /// <param name="rescuedFilePath">退避ファイルのフルパス</param>
        public void SaveRescuedFileAs(string rescuedFilePath)
        {
            // An empty path or a missing file skips the question entirely.
            if (!string.IsNullOrEmpty(rescuedFilePath) && File.Exists(rescuedFilePath))
            {
                // IllegalDisconnect makes CanCancel false, so the dialog offers only Yes/No;
                // passing true for allowOperator skips the operator permission check.
                SaveConfirmOption options = new SaveConfirmOption
                {
                    Target = SaveConfirmTarget.MarkingFileOnly,
                    RoutedAction = SaveConfirmRoutedAction.IllegalDisconnect,
                };

                var msgResult = ConfirmSave(options, true);
                if (msgResult == MessageBoxResult.Yes)
                {
                    NaviFileExportProcess exportProc = new NaviFileExportProcess(_msgrProxy);
                    exportProc.RescueMarkFileStep2(rescuedFilePath);
                }
            }

            // Runs in every case, even when nothing was rescued, clearing undo history and all
            // save-needed flags.
            SaveProcessUtil.CompleteEdit(isDiscardCommonSettings: true);
        }

        /// <summary>
        /// 保存確認メッセージ
        /// </summary>
        /// <param name="options">オプション</param>
        /// <param name="allowOperator">Operatorファイルの保存を事前に許可しているか(VDUL専用)</param>
        /// <returns>メッセージ出力結果</returns>
        public MessageBoxResult ConfirmSave(SaveConfirmOption options, bool allowOperator = false)
        {
            // Example: nothing to save gives None with no dialog; unsaved changes without operator
            // permission give No with no dialog; otherwise the user decides.
            if (options.IsNeedToSave)
            {
                if (allowOperator == false &&
                    SaveProcessUtil.CanSaveOperator() == false)
                {
                    //Operatorが保存できない場合は確認せずに保存しない
                    return MessageBoxResult.No;
                }

                // 確認メッセージを表示
                return ConfirmCore(options.CanCancel);
            }
            return MessageBoxResult.None;
        }

        /// <summary>
        /// 保存確認メッセージを表示(共通メッセージ表示処理)
        /// </summary>
        /// <param name="canCancel">中止可能の場合はtrueを返す、それ以外はfalse</param>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>Yes/No/Cancel</returns>
        public MessageBoxResult ConfirmCore(bool canCancel, string errorCode = "E2104")
        {
            // 保存しますか？を表示
            var alertMessage = LmCore.Utility.StringHelper.GetErrorMessage(errorCode);
            var caption = LmData.Properties.Resources.RES_Confirmation;
            var icon = Navi.Utilities.MessageIconHelper.GetMessgeIcon(errorCode);

            // Buttons and the default follow canCancel: YesNoCancel with Cancel as the default, or
            // YesNo with No as the default.
            var message = new Navi.Messaging.ConfirmationMessage2(alertMessage, caption,
                icon,
                canCancel ? System.Windows.MessageBoxButton.YesNoCancel : System.Windows.MessageBoxButton.YesNo,
                canCancel ? System.Windows.MessageBoxResult.Cancel : System.Windows.MessageBoxResult.No);
            // A response of true maps to Yes and false to No; null maps to Cancel, or to No when
            // cancelling is not offered.
            var response = GetResponse(SaveProcessToken.Confirm, message)?.Response;
            if (response != null)
            {
                return response == true ? MessageBoxResult.Yes : MessageBoxResult.No;
            }
            return !canCancel ? MessageBoxResult.No : MessageBoxResult.Cancel;
        }

        /// <summary>
        /// データの保存事前条件を検証し、問題があればユーザーに通知する
        /// </summary>
        /// <param name="markingFile">マーキングデータ</param>
        /// <returns>true:データに問題なし false:データに問題あり</returns>
        internal bool ValidateDataCondition(MarkingFile markingFile)
        {
            var mgr = LmCore.CommonFeatures.MarkingDataManager;
            var error = mgr.GetSavePreventingError(markingFile);
            // Any non-empty error from the manager blocks the save; the user sees it in an error
            // dialog before false is returned.
            if (!string.IsNullOrEmpty(error))
            {
                ShowSavePreventingError(error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// データの保存事前条件を検証し、問題があればユーザーに通知する
        /// </summary>
        /// <param name="envSetting">環境設定データ</param>
        /// <returns>true:データに問題なし false:データに問題あり</returns>
        internal bool ValidateDataCondition(EnvironmentSetting envSetting)
        {
            var mgr = LmCore.CommonFeatures.MarkingDataManager;
            // Applies the same rule as the marking file overload, here to the environment
            // settings.
            var error = mgr.GetSavePreventingError(envSetting);
            if (!string.IsNullOrEmpty(error))
            {
                ShowSavePreventingError(error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 保存事前条件エラーを表示する
        /// </summary>
        /// <param name="errorMessage">保存事前条件エラー</param>
        private void ShowSavePreventingError(string errorMessage)
        {
            // Both callers already pass only non-empty text; this guard covers any other caller.
            if (string.IsNullOrEmpty(errorMessage))
            {
                return;
            }

            var caption = LmData.Properties.Resources.RES_Error;
            var message2 = new Navi.Messaging.ConfirmationMessage2(errorMessage, caption, 
                MessageBoxImage.Hand, MessageBoxButton.OK, MessageBoxResult.OK);
            Raise(SaveProcessToken.Confirm, message2);
        }
    }
}
