/*
 * View model for a dialog that switches a lock on or off. The caller sets InitialUnLocked,
 * IsUnLocked and ApplyAction. Apply runs the action only when the state has changed, and it asks
 * for confirmation before unlocking. Both Apply and Cancel then raise WindowCloseRequest, with
 * Cancel false after Apply and true after Cancel.
 */
namespace Navi.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using LmData.Properties;
    using Navi.Messaging;
    using Navi.Models;
    using Navi.Utilities;

    /// <summary>
    /// ロック状態を変更するダイアログを表します。
    /// </summary>
    public class LockStateChangeDialogViewModel : ViewModelBase, IWindowCloseRequester
    {
        #region フィールド

        /// <summary>
        /// Compared with isUnLocked in Apply, so closing without a change runs no action.
        /// </summary>
        private bool initialUnLocked;
        private bool isUnLocked;
        private ICommand applyCommand;
        private ICommand cancelCommand;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// <see cref="LockStateChangeDialogViewModel"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public LockStateChangeDialogViewModel()
        {
        }

        #endregion

        #region イベント

        /// <summary>
        /// ウィンドウを閉じるリクエストがあった際のイベント。
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        #endregion

        #region プロパティ

        /// <summary>
        /// 画面遷移で閉じられるものかどうかを取得します。
        /// ただし、このモデルは使われないようにするのでダイアログなのに常にtrueを返しておきます。
        /// </summary>
        public bool IsClosedByPageNavigated => true;

        /// <summary>
        /// 初期状態での解除状態を取得または設定します。
        /// </summary>
        public bool InitialUnLocked
        {
            get => this.initialUnLocked;
            set => this.SetPropertyValue(value, ref this.initialUnLocked);
        }

        /// <summary>
        /// 解除されているかを取得または設定します。
        /// </summary>
        public bool IsUnLocked
        {
            get => this.isUnLocked;
            set => this.SetPropertyValue(value, ref this.isUnLocked);
        }

        /// <summary>
        /// 切替を適用するコマンドを取得します。
        /// </summary>
        public ICommand ApplyCommand
        {
            // The command is created on first access through CreateRelayCommand and cached in the
            // field; its parameter is ignored.
            get { return this.CreateRelayCommand(ref this.applyCommand, p => this.Apply()); }
        }

        /// <summary>
        /// キャンセルを行うコマンドを取得します。
        /// </summary>
        public ICommand CancelCommand
        {
            get { return this.CreateRelayCommand(ref this.cancelCommand, p => this.Cancel()); }
        }

        #endregion

        #region Internalプロパティ

        /// <summary>
        /// 解除状態を切り替えた際に行うアクションを取得または設定します。
        /// 変更後は、解除状態であるべきかどうかが渡されます。
        /// </summary>
        internal Action<bool> ApplyAction { private get; set; }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 選択した情報での切り替えを行います。
        /// </summary>
        private void Apply()
        {
            // Nothing runs if ApplyAction is unset or the state is unchanged; for example, with
            // both values true the dialog just closes.
            if (this.ApplyAction is Action<bool> action && this.InitialUnLocked != this.IsUnLocked)
            {
                // Locking applies at once, while unlocking needs a yes from ConfirmOverwrite; if
                // the user declines, the dialog still closes without applying.
                if (!this.IsUnLocked || this.ConfirmOverwrite())
                {
                    action(this.IsUnLocked);
                }
            }

            // The close request is raised even when nothing was applied.
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        /// <summary>
        /// 上書きしてよいか確認を行います。
        /// </summary>
        private bool ConfirmOverwrite()
        {
            var message = Resources.UnlockConfirmationMessage;
            var caption = Resources.RES_Warning;
            var icon = MessageIconHelper.GetMessgeIcon("LockStateChange");
            var button = MessageBoxButton.YesNo;
            var defResult = MessageBoxResult.Cancel;
            var m = new ConfirmationMessage2(message, caption, icon, button, defResult);

            // The reply comes through the messenger key; a missing response object or a null
            // answer counts as no.
            var result = MessengerHelper.GetResponse("MK_ShowMessage", m)?.Response;

            return result ?? false;
        }

        /// <summary>
        /// キャンセルを行います。
        /// </summary>
        private void Cancel()
        {
            // Cancel set to true here separates this close from the Apply close for the event's
            // handler.
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(true));
        }

        /// <summary>
        /// ウィンドウクローズリクエストを発生させます。
        /// </summary>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            // With no subscriber, raising the request does nothing.
            this.WindowCloseRequest?.Invoke(sender, e);
        }

        #endregion
    }
}
