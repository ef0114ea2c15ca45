/*
 * Presents a laser marker error in a closable window. Initialize turns the exception into a
 * header, a message and an abort flag, and picks the command the close button runs from the error
 * type. For laser controller and repetition-rate errors that command is the shared
 * AlarmResetCommand, whose Operated event clears the pending-reset flag and requests the close.
 * The other listed types just request the close. After the window has closed, a user-caused close
 * with the reset still pending runs the alarm reset there instead.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using LmCore;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.Utility;
using Livet.Commands;
using Navi.Commands;
using Navi.Process;

namespace Navi.ViewModels
{
    /// <summary>
    /// エラー発生時通知ViewModel
    /// </summary>
    public class ErrorNotifierViewModel : ViewModelBase, IWindowCloseRequester, IWindowClosedHandler
    {
        /// <summary>
        /// 閉じるアクション
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        /// <summary>
        ///  PageNavigationで閉じたかを表示するフラグを提供します。
        /// </summary>
        public bool IsClosedByPageNavigated => false;

        /// <summary>
        /// Closeコマンド
        /// </summary>
        private ICommand closeCommand = null;

        /// <summary>
        /// ヘッダー部の文言を取得します。
        /// </summary>
        private string header = string.Empty;
        /// <summary>
        /// Set from the error type's display name; stays empty when Initialize receives null.
        /// </summary>
        public string Header
        {
            get => this.header;
            private set => this.SetPropertyValue(value, ref this.header, "Header");
        }

        /// <summary>
        /// エラー内容を取得します。
        /// </summary>
        private string errorMessage = string.Empty;
        public string ErrorMessage
        {
            get => this.errorMessage;
            private set => this.SetPropertyValue(value, ref this.errorMessage, "ErrorMessage");
        }

        /// <summary>
        /// アラームResetボタンを表示するかをの状態を取得します。
        /// </summary>
        private bool isAlarmReset = false;
        public bool IsAlarmReset
        {
            get => this.isAlarmReset;
            private set
            {
                this.SetPropertyValue(value, ref this.isAlarmReset, "IsAlarmReset");
            }
        }

        /// <summary>
        /// レーザマーカー異常終了かを示すフラグを取得する。
        /// </summary>
        private bool isLaserMarkerAbortError = false;
        public bool IsLaserMarkerAbortError
        {
            get => this.isLaserMarkerAbortError;
            private set
            {
                this.SetPropertyValue(value, ref this.isLaserMarkerAbortError, "IsLaserMarkerAbortError");
            }
        }

        /// <summary>
        /// Closeコマンドを取得します。
        /// </summary>
        public ICommand CloseCommand
        {
            // Points to either CloseOnlyCommand or ResetAndCloseCommand after
            // InitializeTypeRelated; for an error type not handled in that switch it stays null.
            get => this.closeCommand;
            private set
            {
                this.SetPropertyValue(value, ref this.closeCommand, "CloseCommand");
            }
        }

        /// <summary>
        /// Closeコマンドを取得します。
        /// </summary>
        private ICommand closeOnlyCommand;

        /// <summary>
        /// Closeコマンドを取得します。
        /// </summary>
        private ICommand CloseOnlyCommand
        {
            get
            {
                return this.CreateRelayCommand(ref this.closeOnlyCommand, p =>
                {
                    this.Close();
                });
            }
        }

        /// <summary>
        /// リセット&Closeコマンドを取得します。
        /// </summary>
        private ICommand resetAndCloseCommand;
        /// <summary>
        /// ResetAndCloseCommandを取得します。
        /// </summary>
        private ICommand ResetAndCloseCommand
        {
            get
            {
                // The alarm reset command is fetched, and its Operated handler subscribed, only on
                // first access.
                if (null == this.resetAndCloseCommand)
                {
                    this.resetAndCloseCommand = this.CreateAlarmResetCommand();
                }
                return this.resetAndCloseCommand;
            }
        }

        /// <summary>
        /// エラー内容を更新する。
        /// </summary>
        internal void Initialize(LaserMarkerException ex)
        {
            // A null exception leaves every property at its initial value, including a null
            // CloseCommand.
            if (null != ex)
            {
                this.InitializeTypeRelated(ex.Type);
                this.ErrorMessage = StringHelper.BuildErrorMessage(ex);

                // The abort flag is set only when the exception's code equals
                // LaserMarkerAbortErrorCode; nothing here clears it again.
                if (LaserMarkerAbortErrorCode.Equals(ex.Code))
                {
                    this.IsLaserMarkerAbortError = true;
                }
            }
        }

        /// <summary>
        /// エラー種別別の初期化をする。
        /// </summary>
        private void InitializeTypeRelated(LaserMarkerException.ErrorType type)
        {
            this.Header = type.GetDisplayName();
            // Only the two reset types set needsAlarmReset and use the reset command; the
            // emergency stop, control and pump driver cases show no reset button and just close.
            switch (type)
            {
                case LaserMarkerException.ErrorType.EmergencyStopError: // 緊急停止エラー
                    this.IsAlarmReset = false;
                    this.CloseCommand = this.CloseOnlyCommand;
                    break;

                case LaserMarkerException.ErrorType.ControlError: // 制御エラー
                    this.IsAlarmReset = false;
                    this.CloseCommand = this.CloseOnlyCommand;
                    break;

                case LaserMarkerException.ErrorType.LaserControllerError: // レーザコントローラーエラー
                // Falls through into the same branch as the laser controller error.
                case LaserMarkerException.ErrorType.RepetitionRatePeriodErrorLimit: // 繰り返し周期エラー
                    this.IsAlarmReset = true;
                    this.needsAlarmReset = true;
                    this.CloseCommand = this.ResetAndCloseCommand;
                    break;

                case LaserMarkerException.ErrorType.PumpDriverError:
                    this.IsAlarmReset = false;
                    this.CloseCommand = this.CloseOnlyCommand;
                    break;
            }
        }

        /// <summary>
        /// エラーウィンドウを閉じる。
        /// </summary>
        private void Close()
        {
            // The args carry Cancel false to the WindowCloseRequest handlers.
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(cancel: false));
        }

        /// <summary>
        /// このビューに紐づくウィンドウが閉じられた後の処理です。
        /// </summary>
        /// <param name="closeReason">ウィンドウを閉じた原因を取得します。</param>
        void IWindowClosedHandler.WindowClosed(CloseReason closeReason)
        {
            // アラーム解除コマンドの購読を解除します
            var key = "AlarmResetCommand_Operated";
            // The Operated subscription is dropped first, so a reset executed below cannot reach
            // OnAlarmResetCommandOperated and raise another close request.
            this.RemoveTaggedDisposable(key);

            // アラームリセットを行うか
            //  ・エラーウィンドウのCloseボタンを押したとき
            //  ・アラームリセットを使用するとき かつ
            //  ・アラームリセットを実行するとき

            if ((((CloseReason.User == closeReason) ? true : false)) && (this.IsAlarmReset) && (this.needsAlarmReset))
            {
                // アラーム解除を行うコマンドを取得する
                var command = MarkerOperationCommands.GetInstance().GetCommand<AlarmResetCommand>();
                // Trace: for a reset-type error closed directly by the user, needsAlarmReset is
                // still true, so the reset runs here if CanExecute allows it. If the close button
                // already ran the reset, needsAlarmReset is false and nothing runs.
                if (((System.Windows.Input.ICommand)command).CanExecute(null)) // アラーム解除する
                {
                    ((System.Windows.Input.ICommand)command).Execute(null);
                }
            }
        }

        /// <summary>
        /// ウィンドウ閉じる要求を送信します。
        /// </summary>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            // Without a subscriber the close request has no effect.
            if (this.WindowCloseRequest != null)
            {
                this.WindowCloseRequest(sender, e);
            }
        }

        /// <summary>
        /// 警告ウィンドウから実行するアラームリセットコマンドを作成します。
        /// </summary>
        private AlarmResetCommand CreateAlarmResetCommand()
        {
            // アラーム解除を行うコマンドを取得する
            var command = MarkerOperationCommands.GetInstance().GetCommand<AlarmResetCommand>();
            // アラーム解除した後の処理
            var key = "AlarmResetCommand_Operated";
            this.RemoveTaggedDisposable(key);
            // Subscribing under a fixed key replaces any earlier handler this view model put on
            // the shared command.
            this.AddTaggedDisposable(key, command.SubscribeOperated(this.OnAlarmResetCommandOperated));
            return command;
        }

        /// <summary>
        /// 警告ウィンドウから起動されたアラームリセットが完了した後の処理
        /// </summary>
        /// <param name="sender">コマンド実行元</param>
        /// <param name="e">イベント引数</param>
        private void OnAlarmResetCommandOperated(object sender, MarkerOperationCommandOperatedEventArgs e)
        {
            // アラーム解除コマンドの購読を解除
            var key = "AlarmResetCommand_Operated";
            // The handler removes its own subscription, so it reacts to a single reset only.
            this.RemoveTaggedDisposable(key);

            // 画面表示すると2回リセットが走るので、
            // アラームリセットフラグを切っておく
            this.needsAlarmReset = false;

            // エラー警告を閉じる
            if (sender is AlarmResetCommand)
            {
                // The close request is raised only when the sender is the reset command itself.
                this.RaiseWindowCloseRequest(this, new CancelEventArgs(cancel: false));
            }
        }

        /// <summary>
        /// アラームリセットを行うかのフラグを取得します。
        /// </summary>
        private bool needsAlarmReset = false;

        /// <summary>
        /// レーザマーカー異常終了エラーのエラーコードを表します。
        /// </summary>
        private const string LaserMarkerAbortErrorCode = "E404";
    }
}
