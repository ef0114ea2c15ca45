/*
 * Carries the settings for a save confirmation: which data to check, where the request came from,
 * and whether edits may be kept. The defaults are all data, an unknown origin and no keeping;
 * CanCancel and IsNeedToSave are worked out again on each read.
 */
using LmCore.MarkingData;

namespace Navi.Process
{
    /// <summary>
    /// 確認メッセージ オプション
    /// </summary>
    internal class SaveConfirmOption
    {
        internal SaveConfirmOption()
        {
            CanKeep = false;
            Target = SaveConfirmTarget.All;
            RoutedAction = SaveConfirmRoutedAction.Unknown;
        }

        /// <summary>
        /// キャンセルボタン有効可否
        /// </summary>
        internal bool CanCancel
        {
            get
            {
                // Forced host status updates and illegal disconnects cannot be cancelled, so
                // ConfirmCore offers only Yes/No for them.
                if (RoutedAction == SaveConfirmRoutedAction.ForceUpdateHostStatus
                    || RoutedAction == SaveConfirmRoutedAction.IllegalDisconnect)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 編集内容保持可否
        /// </summary>
        internal bool CanKeep { get; set; }

        /// <summary>
        /// 確認対象
        /// </summary>
        internal SaveConfirmTarget Target { get; set; }

        /// <summary>
        /// 要求元
        /// </summary>
        internal SaveConfirmRoutedAction RoutedAction { get; set; }

        /// <summary>
        /// 保存の要不要
        /// </summary>
        internal bool IsNeedToSave
        {
            get
            {
                var result = LmCore.CommonFeatures.MarkingDataManager.IsNeedToSaveAnything;
                // MarkingFileOnly narrows the check to the marking file; every other target uses
                // the any-changes flag.
                if (SaveConfirmTarget.MarkingFileOnly == Target)
                {
                    result = LmCore.CommonFeatures.MarkingDataManager.IsNeedToSaveMarkingFile;
                }

                return result;
            }
        }
    }
}
