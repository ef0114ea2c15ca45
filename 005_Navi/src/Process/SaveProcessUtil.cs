/*
 * Static helpers that the save processes share for undoing or finishing an edit session and for
 * reading the save permission. RollbackEdit always ends with CompleteEdit. That clears the
 * undo/redo history and the marking file save flag, and clears the common-setting flags only when
 * asked.
 */
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;

namespace Navi.Process
{
    /// <summary>
    /// 保存プロセスで使用する汎用ユーティリティメソッドを定義
    /// </summary>
    internal static class SaveProcessUtil
    {
        /// <summary>
        /// 保存先の編集状態を破棄しても大丈夫かを取得
        /// </summary>
        internal static bool GetCanKeepWithSelectedHost()
        {
            return SelectedHostHolder.IsBackupEdit;
        }

        /// <summary>
        /// ロールバックを行います
        /// </summary>
        /// <param name="isDiscardCommonSettings">共通設定を破棄するか</param>
        /// <param name="isWriteFileToMark">マーキングファイルをマーカに書いたか</param>
        internal static void RollbackEdit(bool isDiscardCommonSettings, bool isWriteFileToMark)
        {
            var mgr = CommonFeatures.MarkingDataManager;
            // When the file was already written to the marker, RollbackTtdFiles handles the
            // current file, plus the common flying setting when discarding; otherwise CancelEdit
            // reverts the edit.
            if (isWriteFileToMark)
            {
                var file = mgr.GetCurrentFile();
                mgr.RollbackTtdFiles(file, null);
                if (isDiscardCommonSettings)
                {
                    mgr.RollbackCommonFlyingSetting();
                }
            }
            else
            {
                mgr.CancelEdit(isDiscardCommonSettings);
            }

            CompleteEdit(isDiscardCommonSettings);
        }

        /// <summary>
        /// 各種編集の終了処理
        /// </summary>
        internal static void CompleteEdit(bool isDiscardCommonSettings)
        {
            var mgr = CommonFeatures.MarkingDataManager;

            CommonFeatures.UndoRedoManager.Clear();

            mgr.IsNeedToSaveMarkingFile = false;
            if (isDiscardCommonSettings)
            {
                mgr.IsNeedToSaveCommonFlyingSetting = false;
                mgr.IsNeedToSaveCommonLookupListSetting = false;
            }
        }

        /// <summary>
        /// 保存を事前に許可しているか
        /// </summary>
        /// <returns>true:Operatorの保存が可能 false:Operatorの保存不可</returns>
        internal static bool CanSaveOperator()
        {
            return LmCore.CommonFeatures.MarkingDataManager.CanOperate(ExecutableOperationId.SaveFile);
        }
    }
}
