/*
 * Edits a CompatibilitySetting through a clone. Initialize keeps the source and exposes a copy as
 * TargetSetting. Apply hands the original and the copy to CommonFeatures.UpdateMarkingData and
 * then asks the window to close, while CloseCommand closes without writing anything. Applying is
 * blocked while marking data is being edited.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Input;

using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using LmData.Properties;
using Navi.Messaging;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// マーカー互換チェック設定画面のビューモデル
    /// </summary>
    public class CompatibilityEditorViewModel : ViewModelBase, IWindowCloseRequester
    {
        #region フィールド
        private ICommand _applyCommand;
        private ICommand _closeCommand;

        private CompatibilitySetting _targetSetting;
        private CompatibilitySetting _sourceSetting;
        #endregion

        #region IWindowCloseRequester
        public event System.ComponentModel.CancelEventHandler WindowCloseRequest;

        public bool IsClosedByPageNavigated { get { return true; } }
        #endregion

        #region プロパティ
        /// <summary>
        /// 編集中の値
        /// </summary>
        public CompatibilitySetting TargetSetting
        {
            get => _targetSetting;
            private set => SetPropertyValue(value, ref _targetSetting, nameof(TargetSetting));
        }

        /// <summary>
        /// 適用するコマンド
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                return CreateRelayCommand(ref _applyCommand,
                    p => Apply(),
                    p => CanApply());
            }
        }

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return CreateRelayCommand(ref _closeCommand,
                    p => CloseWindow());
            }
        }

        /// <summary>
        /// UI入力操作が可能か示す値を取得する
        /// </summary>
        public bool IsEditable
        {
            // Evaluated on every read; nothing here raises a change notification for it.
            get { return CommonFeatures.CanSave(); }
        }
        #endregion

        #region 初期化
        /// <summary>
        /// ビューモデルを初期化する
        /// </summary>
        /// <param name="source">編集対象</param>
        internal void Initialize(CompatibilitySetting source)
        {
            // A null source returns early and leaves any previously held source and clone
            // unchanged.
            if (source == null)
            {
                return;
            }

            _sourceSetting = source;
            // Edits go to the clone, so the original stays untouched until Apply.
            TargetSetting = source.CreateClone();
        }
        #endregion

        #region プロパティ実行可否
        /// <summary>
        /// データの適用が可能か取得する
        /// </summary>
        /// <returns>取得結果</returns>
        private bool CanApply()
        {
            // Both settings must be present, which only a call to Initialize with a non-null
            // source provides.
            return (_sourceSetting != null) && (TargetSetting != null) &&
                !MarkingDataCondition.GetInstance().IsEditing;
        }
        #endregion

        #region アクション実行
        private void Apply()
        {
            if (!CanApply())
            {
                return;
            }

            // The key is the original being replaced and the value is the edited clone.
            var list = new Dictionary<MarkingDataBase, MarkingDataBase>
            {
                // Keyが編集中のデータ
                { _sourceSetting, TargetSetting },
            };

            // The update runs before the close request, so the window is asked to close only after
            // this call returns.
            CommonFeatures.UpdateMarkingData(list, false, false, false);

            RaiseWindowCloseRequest(this, new CancelEventArgs());
        }

        private void CloseWindow()
        {
            // Closes with Cancel left false, the same as after a successful Apply, but without
            // writing anything.
            RaiseWindowCloseRequest(this, new CancelEventArgs());
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            if (WindowCloseRequest != null)
            {
                WindowCloseRequest(sender, e);
            }
        }
        #endregion
    }
}
