/*
 * Base for service-level system setting dialogs. It connects a board settings manager, watches
 * that connection for errors, and closes the dialog on an error, in remote mode or after a write.
 * Initialize must run first: it connects, hooks the connection error event and rejects boards that
 * fail IsApplicableBoard, disconnecting on any failure. WriteSetting runs the save: derived
 * classes supply InnerConfirm and InnerWriteSetting, the dialog then closes, and only a successful
 * write queues a reboot prompt for after the window has closed. Validation errors are kept per
 * property for INotifyDataErrorInfo, with the first message exposed as ErrorMessage.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Livet;
using Livet.Messaging;

using LmCore;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;

using Navi.Commands;
using Navi.Messaging;
using Navi.Utilities;

using ComponentModel = System.ComponentModel;

using UeTask = System.Threading.Tasks.Task;

namespace Navi.ViewModels
{
    public abstract class ServiceSystemSettingViewModelBase
        : ViewModelBase, IWindowCloseRequester, IWindowClosedHandler, ComponentModel::INotifyDataErrorInfo
    {
        #region フィールド

        /// <summary>
        /// Command caches, passed by ref to CreateRelayCommand from the matching command
        /// properties.
        /// </summary>
        private ICommand _closeDialogCommand;
        private ICommand _dialogContentRenderedCommand;
        /// <summary>
        /// Shared with derived classes. It is connected in Initialize and disconnected by
        /// CloseDialog or when Initialize fails.
        /// </summary>
        protected readonly BoardSystemSettingManager settingManager;

        #endregion

        #region コンストラクタ

        internal ServiceSystemSettingViewModelBase(BoardSystemSettingManager boardSystemSettingManager) : base()
        {
            this.settingManager = boardSystemSettingManager;
        }

        #endregion

        #region 基底メソッド

        public virtual void Initialize()
        {
            try
            {
                // The subscription below uses settingManager.Connection as it stands after
                // Connect, so Connect must come first.
                this.settingManager.Connect();
                this.SubscribeBoardConnectionErrorThrowed(this.settingManager.Connection);

                if (!this.settingManager.IsApplicableBoard())
                {
                    // An unsupported board is reported as an exception, which also goes through
                    // the disconnect in the catch block.
                    throw new Exception(LmData.Properties.Resources.RES_SystemSettingLowerVersionError);
                }

                // Cleared only after every step succeeds, so an instance that CloseDialog marked
                // terminated becomes live again only when initialization fully succeeds.
                this.IsTerminated = false;
            }
            catch
            {
                // Any failure, including the version check, leaves the board disconnected before
                // the exception is rethrown to the caller.
                this.settingManager.Disconnect();
                throw;
            }
        }

        ~ServiceSystemSettingViewModelBase()
        {
        }

        /// <summary>
        /// 通信エラー発生通知ハンドラの登録
        /// </summary>
        private void SubscribeBoardConnectionErrorThrowed(BoardConnection conn)
        {
            string tag = "BoardConnection_BoardConnectionErrorThrowed";
            // Removing by tag first keeps at most one error subscription even if Initialize runs
            // more than once; a null connection leaves none.
            this.RemoveTaggedDisposable(tag);

            if (conn is not null)
            {
                var subscription = EventListenerFactory.CreateBoardConnectionErrorEventLisener(
                    conn, this.OnBoardConnectionErrorThrowed);

                this.AddTaggedDisposable(tag, subscription);
            }
        }

        /// <summary>
        /// 通信エラー発生通知ハンドラ
        /// </summary>
        private void OnBoardConnectionErrorThrowed(object sender, BoardConnection.BoardConnectionErrorEventArgs e)
        {
            // The message is raised before CloseDialog, which also disconnects the board.
            this.ShowErrorMessage(e.Message);
            this.CloseDialog();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// データ書き込み可否<para/>
        /// 書き込み結果を取得するために使用
        /// </summary>
        public bool HasDataWritten
        {
            // The value is stored inverted in _isWritingData, so the field's default false makes
            // HasDataWritten true before any write.
            get { return !this._isWritingData; }
            protected set
            {
                this._isWritingData = !value;
                this.RaisePropertyChanged(nameof(this.HasDataWritten));
            }
        }

        public ICommand CloseDialogCommand
        {
            get { return this.CreateRelayCommand(ref this._closeDialogCommand, p => this.CloseDialog()); }
        }

        protected void CloseDialog()
        {
            // Marks the dialog terminated, disconnects if a manager exists, then asks the view to
            // close.
            this.IsTerminated = true;

            this.settingManager?.Disconnect();

            // new(false) builds CancelEventArgs with Cancel false; nothing is raised when no view
            // has subscribed.
            this.WindowCloseRequest?.Invoke(this, new(false));
        }

        public ICommand DialogContentRenderedCommand
        {
            get { return this.CreateRelayCommand(ref this._dialogContentRenderedCommand, p => this.DialogContentRendered()); }
        }

        protected void DialogContentRendered()
        {
            if (this.settingManager is not null)
            {
                // In remote mode the user sees the message and the dialog closes at once; with a
                // null manager only the message is shown and the dialog stays open.
                if (this.settingManager.IsRemoteMode())
                {
                    this.ShowErrorMessage(LmData.Properties.Resources.RES_SystemSettingInRemoteMode);
                    this.CloseDialog();
                    return;
                }
            }
            else
            {
                this.ShowErrorMessage("Unexpected error: system setting manager");
            }
        }

        #endregion

        #region IWindowCloseRequester 実装
        public event ComponentModel::CancelEventHandler WindowCloseRequest;
        #endregion

        #region IWindowClosedHandler 実装
        /// <summary>
        /// Always false for these dialogs.
        /// </summary>
        public bool IsClosedByPageNavigated => false;
        private bool _isWritingData;
        private bool _showRebootMessage;
        protected bool IsTerminated { get; private set; }

        /// <summary>
        /// closeReason is not used. The flag is cleared after the prompt is queued, so each
        /// successful write gives exactly one reboot prompt.
        /// </summary>
        void IWindowClosedHandler.WindowClosed(CloseReason closeReason)
        {
            if (this._showRebootMessage)
            {
                this.ShowRebootRequestMessage();
                this._showRebootMessage = false;
            }
        }
        #endregion

        #region メッセージ

        /// <summary>
        /// OK/Cancel with Cancel as the default; a missing response counts as false, so nothing is
        /// applied unless OK comes back.
        /// </summary>
        protected bool ConfirmApplySetting(string text)
        {
            var caption = LmData.Properties.Resources.RES_Confirmation;
            var icon = MessageIconHelper.GetMessgeIcon("ConfirmationMessage");
            var button = MessageBoxButton.OKCancel;
            var defaultButton = MessageBoxResult.Cancel;

            var message = new ConfirmationMessage2(text, caption, icon, button, defaultButton);
            return this.GetMessageResponse<ConfirmationMessage2>("MK_ShowConfirmationMessage", message)?.Response ?? false;
        }

        protected void ShowErrorMessage(string text)
        {
            var caption = LmData.Properties.Resources.RES_Error;
            var icon = MessageIconHelper.GetMessgeIcon("ConfirmationMessage");
            var button = MessageBoxButton.OK;
            var defaultButton = MessageBoxResult.OK;

            var message = new ConfirmationMessage2(text, caption, icon, button, defaultButton);
            // Raised without reading a response, unlike ConfirmApplySetting.
            this.RaiseMessage("MK_ShowConfirmationMessage", message);
        }

        private void ShowRebootRequestMessage()
        {
            // Deferred to the UI dispatcher at ContextIdle and raised through MessengerHelper
            // under "MK_ShowMessage", not through this view model's RaiseMessage.
            Livet.DispatcherHelper.UIDispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.ContextIdle,
                new Action(() =>
                {
                    var text = LmData.Properties.Resources.RES_SystemSettingRebootRequest;
                    var caption = LmData.Properties.Resources.RES_Confirmation;
                    var icon = MessageIconHelper.GetMessgeIcon("ConfirmationMessage");
                    var button = MessageBoxButton.OK;
                    var defaultButton = MessageBoxResult.OK;

                    var message = new ConfirmationMessage2(text, caption, icon, button, defaultButton);
                    MessengerHelper.Raise("MK_ShowMessage", message);
                }));
        }

        #endregion

        #region コマンド実体・ハンドラ

        protected void WriteSetting()
        {
            // A declined confirmation returns before anything is written, and the dialog stays
            // open.
            if (!this.InnerConfirm())
            {
                return;
            }

            // Records whether InnerWriteSetting threw; only a write that did not throw requests
            // the reboot prompt.
            var exceptionFilterAt = false;

            try
            {
                // 書き込んだことを示すプロパティの初期化
                this.HasDataWritten = false;
                // 書き込むハンドラを呼び出す
                this.InnerWriteSetting();
            }
            catch (Exception ex)
            {
                exceptionFilterAt = true;
                this.ShowErrorMessage(ex.Message);
            }
            finally
            {
                // HasDataWritten goes back to true whether or not the write threw, so it marks the
                // attempt as finished; only _showRebootMessage tells success from failure.
                this.HasDataWritten = true;

                if (!exceptionFilterAt)
                {
                    this._showRebootMessage = true;
                }
                // Once confirmed, the dialog closes in every outcome, after any error message has
                // been raised.
                this.CloseDialog();
            }
        }

        protected abstract void InnerWriteSetting();

        protected abstract bool InnerConfirm();

        #endregion

        #region データエラー 実装
        /// <summary>
        /// Maps property name to its messages. A key exists only with at least one message, because
        /// AddError creates a list and adds to it in the same call, and RemoveError deletes the
        /// whole key.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<string>> _currentErrors
            = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<string>>();

        /// <summary>
        /// メインメッセージ表示部にエラー情報を表示するために使用するプロパティ。
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                // Returns the first message of the first non-empty list the dictionary enumerates.
                // For example, with only "A" mapped to ["x","y"], the result is "x"; with no
                // errors it is empty.
                foreach (System.Collections.Generic.IList<string> item in this._currentErrors.Values)
                {
                    if ((item is not null) && (0 < item.Count))
                    {
                        return item[0];
                    }
                }

                return string.Empty;
            }
        }

        protected void AddError(string propertyName, string errorMessage)
        {
            if (!this._currentErrors.ContainsKey(propertyName))
            {
                this._currentErrors[propertyName] = new System.Collections.Generic.List<string>();
            }

            // A message already listed for the property is ignored and raises no notification.
            if (!this._currentErrors[propertyName].Contains(errorMessage))
            {
                this._currentErrors[propertyName].Add(errorMessage);
                this.OnErrorsChanged(propertyName);
            }
        }

        protected void RemoveError(string propertyName)
        {
            if (this._currentErrors.ContainsKey(propertyName))
            {
                this._currentErrors.Remove(propertyName);
            }

            // ErrorsChanged is raised even when the property had no errors to remove.
            this.OnErrorsChanged(propertyName);
        }

        private void OnErrorsChanged(string propertyName)
        {
            this.ErrorsChanged?.Invoke(this, new ComponentModel::DataErrorsChangedEventArgs(propertyName));
            // ErrorMessage is derived from the dictionary, so it is re-announced after every
            // change.
            this.RaisePropertyChanged(nameof(this.ErrorMessage));
        }

        public event EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged;

        public System.Collections.IEnumerable GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) ||
                 !this._currentErrors.ContainsKey(propertyName))
            {
                // Null, not an empty sequence, for a null, empty or unknown property name.
                return null;
            }

            return this._currentErrors[propertyName];
        }

        public bool HasErrors
        {
            // Counting keys is enough, since every key holds at least one message.
            get { return 0 < this._currentErrors.Count; }
        }
        #endregion
    }
}
