/*
 * Backs the Step and Repeat editor window. Initialize wraps a StepRepeatSetting in a
 * StepRepeatListSettingInfo child view model. Commands add a fine-adjust setting under the
 * selected StepRepeatSetting or delete a selected StepAdjustSetting through CommonFeatures, and
 * both are refused while MarkingDataCondition reports editing. IsVisibleMessage is true when the
 * child has no setting rows and is recomputed after initializing, adding and removing. Closing
 * raises WindowCloseRequest with non-cancelled arguments.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// Step and Repeatエディターの設定項目を表します。
    /// </summary>
    public class StepRepeatEditorViewModel : ViewModelBase, IWindowCloseRequester
    {
        /// <summary>
        /// Step and Repeatエディターを閉じることを要求するときに発生するイベント。
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        /// <summary>
        /// Step and Repeatエディターを初期化します。
        /// </summary>
        public StepRepeatEditorViewModel()
        {
        }

        /// <summary>
        /// ページ遷移によって閉じられるかどうかを取得します。
        /// </summary>
        public bool IsClosedByPageNavigated
        {
            // Always true, so the editor counts as closed whenever the page changes.
            get { return true; }
        }

        /// <summary>
        /// メッセージ表示の有無を取得または設定します。
        /// </summary>
        public bool IsVisibleMessage
        {
            get
            {
                return isVisibleMessage;
            }
            private set
            {
                SetPropertyValue(value, ref isVisibleMessage);
            }
        }
        /// <summary>
        /// Starts true, so the message shows until Initialize finds rows.
        /// </summary>
        private bool isVisibleMessage = true;

        /// <summary>
        /// Setting Nameリストアイテムを追加するコマンドを取得します。
        /// </summary>
        public ICommand AddNewSettingCommand
        {
            get
            {
                // The command parameter is typed as the list info, whose SelectedObject decides
                // whether adding is possible.
                return this.CreateRelayCommand<StepRepeatListSettingInfo>(
                    ref this.addNewSettingCommand,
                    p => AddNewSetting(p),
                    p => CanAddNewSetting(p)
                );
            }
        }
        // Setting Nameリストアイテムを追加するコマンド
        private ICommand addNewSettingCommand;

        /// <summary>
        /// Setting Nameリストアイテムを削除するコマンドを取得します。
        /// </summary>
        public ICommand RemoveSettingCommand
        {
            get
            {
                // Here the parameter is a single row, whose SelectedObject is the setting to
                // delete.
                return this.CreateRelayCommand<StepRepeatListSettingRowInfo>(
                    ref this.removeSettingCommand,
                    p => RemoveSetting(p),
                    p => CanRemoveSetting(p)
                );
            }
        }
        // Setting Nameリストアイテムを削除するコマンド
        private ICommand removeSettingCommand;

        /// <summary>
        /// Step and Repeatエディターを閉じるコマンドを取得します。
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                // No can-execute predicate is given.
                return CreateRelayCommand(
                    ref closeCommand,
                    p => Close()
                );
            }
        }
        // Step and Repeatエディターを閉じるコマンド
        private ICommand closeCommand;

        /// <summary>
        /// Step and Repeat情報のビューモデルを取得します。
        /// </summary>
        public StepRepeatListSettingInfo StepRepeatListSettingInfo
        {
            get
            {
                return GetChildren<StepRepeatListSettingInfo>();
            }
            private set
            {
                SetChildren(value);
            }
        }

        /// <summary>
        /// Stepデータ情報クラスを初期化します。
        /// </summary>
        /// <param name="stepRepeatListSetting">Step and Repeat情報</param>
        internal void Initialize(StepRepeatSetting stepRepeatListSetting)
        {
            // A null setting leaves the current child and message state unchanged.
            if (stepRepeatListSetting == null)
            {
                return;
            }
            var data = new StepRepeatListSettingInfo();
            try
            {
                data.Initialize(stepRepeatListSetting, false);
                // A null SettingRows collection counts as zero rows, so the message is shown.
                IsVisibleMessage = (data.SettingRows?.Count ?? 0) == 0;
                StepRepeatListSettingInfo = data;
            }
            catch
            {
                // The new child is disposed if initialization or assignment fails; after a
                // successful assignment it belongs to this view model.
                data.Dispose();
                throw;
            }
        }

        #region Setting Nameリストアイテム追加
        /// <summary>
        /// Setting Name 追加アイテムを追加できるかどうかを判断する。
        /// </summary>
        /// <param name="parent">Step And Repeat情報</param>
        /// <returns>
        /// Setting Name 追加アイテムが追加できる場合はtrue
        /// Setting Name 追加アイテムが追加できない場合はfalse
        /// </returns>
        private bool CanAddNewSetting(StepRepeatListSettingInfo parent)
        {
            if (parent == null)
            {
                return false;
            }
            // New settings can be added only under a StepRepeatSetting.
            if (!(parent.SelectedObject is StepRepeatSetting))
            {
                return false;
            }
            // No additions while marking data is being edited.
            if (MarkingDataCondition.GetInstance().IsEditing)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Setting Name 追加アイテムを追加する。
        /// </summary>
        /// <param name="parent">Step And Repeat情報</param>
        private void AddNewSetting(StepRepeatListSettingInfo parent)
        {
            // Rechecked because Execute can run without a prior CanExecute.
            if (!CanAddNewSetting(parent))
            {
                return;
            }
            var target = parent.SelectedObject as StepRepeatSetting;
            // The new setting is created for the selected StepRepeatSetting with type
            // StepRepeatFineAdjustSetting and then added under it.
            var setting = CommonFeatures.MarkingDataManager.CreateNewSetting(target, SettingType.StepRepeatFineAdjustSetting);
            CommonFeatures.AddMarkingData(setting, target);
            // Recomputed from the child's rows after the add.
            IsVisibleMessage = (this.StepRepeatListSettingInfo.SettingRows?.Count ?? 0) == 0;
        }
        #endregion

        #region Setting Nameリストアイテム削除
        /// <summary>
        /// Setting Name行アイテムを削除できるかどうかを判断する。
        /// </summary>
        /// <param name="deleteTarget">Setting Name行情報</param>
        /// <returns>
        /// Setting Name行アイテムが削除できる場合はtrue
        /// Setting Name行アイテムが削除できない場合はfalse
        /// </returns>
        private bool CanRemoveSetting(StepRepeatListSettingRowInfo deleteTarget)
        {
            if (deleteTarget == null)
            {
                return false;
            }
            // Only rows backed by a StepAdjustSetting can be removed.
            if (!(deleteTarget.SelectedObject is StepAdjustSetting))
            {
                return false;
            }
            if (MarkingDataCondition.GetInstance().IsEditing)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Setting Name行アイテムを削除する。
        /// </summary>
        /// <param name="deleteTarget">Setting Name行情報</param>
        private void RemoveSetting(StepRepeatListSettingRowInfo deleteTarget)
        {
            // Rechecked for the same reason as AddNewSetting.
            if (!CanRemoveSetting(deleteTarget))
            {
                return;
            }
            var target = deleteTarget.SelectedObject as StepAdjustSetting;
            if (target != null)
            {
                CommonFeatures.DeleteMarkingData(new[] { target });
            }
            // Unlike the add path, a missing child is tolerated here and counts as zero rows.
            IsVisibleMessage = (this.StepRepeatListSettingInfo?.SettingRows?.Count ?? 0) == 0;
        }
        #endregion

        #region Step and Repeat情報をクローズする
        /// <summary>
        /// Step and Repeatエディターを閉じることを要求するときのイベント。
        /// </summary>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            WindowCloseRequest?.Invoke(sender, e);
        }

        /// <summary>
        /// Step and Repeat情報をクローズする。
        /// </summary>
        private void Close()
        {
            // Cancel starts false.
            RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }
        #endregion
    }
}
