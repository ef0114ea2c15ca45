/*
 * Backs a dialog where an integer energy ratio is entered and applied. The apply command passes
 * the current EnergyRatio to a callback that the owner assigns through ApplyEnergyRatioAction. The
 * close command raises WindowCloseRequest so the view can close itself, and the dialog stays open
 * after applying. The static bounds are read once from the default constants for the view to use.
 */
using LmData.Properties;
using Livet.Commands;
using Livet.EventListeners.WeakEvents;
using LmCore.Utility;
using System;
using System.Windows.Input;

namespace Navi.ViewModels
{
    /// <summary>
    /// エネルギー比入力画面のViewModel
    /// </summary>
    public class EnergyRatioEditorViewModel : ViewModelBase, IWindowCloseRequester
    {
        #region プロパティ

        /// <summary>
        /// エネルギー比の最大値
        /// </summary>
        public static readonly double EnergyRatioMax = Constants.Default.ThresholdAutoSettingRatioMax;

        /// <summary>
        /// エネルギー比の最小値
        /// </summary>
        public static readonly double EnergyRatioMin = Constants.Default.ThresholdAutoSettingRatioMin;

        #endregion

        #region コマンド

        private ICommand _applyCommand;

        private ICommand _closeCommand;

        #endregion

        #region コマンドメソッド

        /// <summary>
        /// 反映コマンド
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                // CreateRelayCommand receives the backing field by ref so it can store the command
                // there. Because CanApply returns true, the apply button stays enabled at all
                // times.
                return CreateRelayCommand(
                    ref _applyCommand,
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
                return CreateRelayCommand(
                    ref _closeCommand,
                    p => Close());
            }
        }

        /// <summary>
        /// エネルギー比を設定する処理
        /// </summary>
        internal Action<int> ApplyEnergyRatioAction { private get; set; }

        /// <summary>
        /// 反映ボタンが押された時の処理
        /// </summary>
        private void Apply()
        {
            // Does nothing when no owner has set the callback. The value passed is the bound
            // EnergyRatio, which is 200 until the user edits it.
            ApplyEnergyRatioAction?.Invoke(EnergyRatio);
        }

        /// <summary>
        /// 反映ボタン押下可否判定処理
        /// </summary>
        private bool CanApply()
        {
            return true;
        }

        private void Close()
        {
            // Raises WindowCloseRequest with Cancel set to false; with no subscriber nothing
            // happens.
            RaiseWindowCloseRequest(this, new System.ComponentModel.CancelEventArgs(false));
        }

        private void RaiseWindowCloseRequest(object sender, System.ComponentModel.CancelEventArgs e)
        {
            WindowCloseRequest?.Invoke(sender, e);
        }
        #endregion

        #region プロパティETC

        private int _energyRatio = 200;

        public int EnergyRatio
        {
            get
            {
                return _energyRatio;
            }
            set
            {
                this.SetPropertyValue(value, ref _energyRatio);
            }
        }
        #endregion

        //閉じるリクエスト
        public event System.ComponentModel.CancelEventHandler WindowCloseRequest;

        //画面遷移で閉じた時とwindows上の×で閉じた時で処理を分岐する必要があるので
        //ここではデフォルト値である true(閉じるのカーソルを出さない) を返す
        public bool IsClosedByPageNavigated
        {
            get { return true; }
        }


        #region コンストラクタ

        public EnergyRatioEditorViewModel()
        {

        }
        #endregion
    }
}
