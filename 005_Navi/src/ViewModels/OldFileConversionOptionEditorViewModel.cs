/*
 * Holds one yes/no option for converting old files and reports the user's decision to the window
 * through a close request. Apply passes the flag to the caller-supplied ApplyAction and then
 * raises WindowCloseRequest with Cancel false. Cancel raises the request with Cancel true and
 * never calls the action. Apply does nothing until ApplyAction has been assigned, so the owner
 * must set it before the command can run.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Navi.Commands;

namespace Navi.ViewModels
{
    /// <summary>
    /// 旧ファイル変換オプション編集画面のビューモデルクラス
    /// </summary>
    public class OldFileConversionOptionEditorViewModel : ViewModelBase, IWindowCloseRequester
    {
        private ICommand _applyCommand;
        private ICommand _cancelCommand;
        /// <summary>
        /// Starts as true, so applying without touching the option passes true to ApplyAction.
        /// </summary>
        private bool _useExternalSensor = true;

        public OldFileConversionOptionEditorViewModel()
        {
        }

        #region IWindowCloseRequester メンバ

        /// <summary>
        /// 画面のクローズ要求時に発生するイベント
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        /// <summary>
        /// 画面を閉じる時にキャンセルイベントを起こさないことを通知するためのフラグ
        /// </summary>
        public bool IsClosedByPageNavigated
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// 適用コマンド
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                // The field is passed by ref so the helper can keep the command in it; CanApply
                // reports the command as not executable until ApplyAction is assigned.
                return CreateRelayCommand(ref _applyCommand, p => Apply(), p => CanApply());
            }
        }

        /// <summary>
        /// 中止コマンド
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return CreateRelayCommand(ref _cancelCommand, p => Cancel());
            }
        }

        /// <summary>
        /// 外部センサー有効フラグ
        /// </summary>
        public bool UserExternalSensor
        {
            get
            {
                return _useExternalSensor;
            }
            set
            {
                SetPropertyValue(value, ref _useExternalSensor);
            }
        }

        /// <summary>
        /// 適用時に実行する処理
        /// </summary>
        internal Action<bool> ApplyAction { private get; set; }

        /// <summary>
        /// 適用コマンドが実行できるかどうか
        /// </summary>
        /// <returns>実行できる場合はtrue、そうでない場合はfalse</returns>
        private bool CanApply()
        {
            return ApplyAction != null;
        }

        /// <summary>
        /// 適用コマンドの処理を実行する
        /// </summary>
        private void Apply()
        {
            // Checked again because Execute can be called without the caller asking CanExecute
            // first.
            if (!CanApply())
            {
                return;
            }
            // The action runs before the close request, so the caller gets the flag while the
            // window is still open.
            ApplyAction?.Invoke(UserExternalSensor);
            // Cancel false marks an accepted result for the window's handler, as opposed to
            // Cancel's true.
            WindowCloseRequest?.Invoke(this, new CancelEventArgs(false));
        }

        /// <summary>
        /// 中止コマンドの処理を実行する
        /// </summary>
        private void Cancel()
        {
            WindowCloseRequest?.Invoke(this, new CancelEventArgs(true));
        }
    }
}
