/*
 * Keeps a laser-check notice open until the selected host reports that its laser check has ended.
 * On activation it requests the window close at once if no host is selected; otherwise it
 * subscribes to the disconnect and status refresh events. Each refresh is compared with
 * CheckingHostStatusDockedNumber, which the owner must set. The close is requested once a later
 * status is no longer in laser check.
 */
namespace Navi.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;
    using LmCore;
    using LmCore.Session;
    using LmData.Properties;
    using Livet.Messaging;
    using Navi.Utilities;

    /// <summary>
    /// レーザ点検中状態の表示のビューモデルクラスです。<br/>
    /// </summary>
    public class LaserCheckStatusNotifierViewModel : ViewModelBase, IWindowCloseRequester, ISupportContentActivation
    {
        #region コマンド

        private ICommand activateCommand;

        /// <summary>
        /// 有効化処理を行うためのコマンドを取得します。<br/>
        /// </summary>
        public ICommand ActivateCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this.activateCommand,
                    p => this.Activate());
            }
        }

        #endregion コマンド

        /// <summary>
        /// ウインドウを閉じるリクエストを通知するイベントです。<br/>
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        /// <summary>
        /// 現在のページが切り替わったためビューモデルが自動で閉じられたかどうかを取得します。<br/>
        /// </summary>
        public bool IsClosedByPageNavigated
        {
            get
            {
                return false;
            }
        }

        private bool isActivated;

        /// <summary>
        /// 本ビューモデルに関連付けられたコンテンツの有効化処理が完了しているかどうかを示す値、
        /// あるいはそれを設定します。<br/>
        /// </summary>
        public bool IsActivated
        {
            get { return this.isActivated; }
            set { this.isActivated = value; }
        }

        public LaserCheckStatusNotifierViewModel() : base()
        {
        }

        private void Activate()
        {
            var host = SelectedHostHolder.SelectedControlHost;
            if (host != null)
            {
                // A disconnect only drops the status subscription. It does not request the window
                // close.
                this.SubscribeHostDisconnected(this.OnHostDisconnected);
                this.SubscribeHostStatusRefreshed(host);
            }
            else
            {
                this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
            }
        }

        private void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
        {
            const string HOST_STATUS_REFRESHED_DISPOSABLE = "HostStatusRefreshed";
            // Removing the tagged listener first keeps at most one status subscription. Passing
            // null only unsubscribes.
            this.RemoveTaggedDisposable(HOST_STATUS_REFRESHED_DISPOSABLE);
            if (ctrlHost != null)
            {
                var cookie = EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, this.OnHostStatusRefreshed);
                this.AddTaggedDisposable(HOST_STATUS_REFRESHED_DISPOSABLE, cookie);
            }
        }

        private void OnHostDisconnected(object sender, EventArgs e)
        {
            // 接続が切れたため、イベントを破棄
            this.SubscribeHostStatusRefreshed(null);
        }

        private void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
        {
            // Until the owner sets CheckingHostStatusDockedNumber, every refresh is ignored.
            if (this.CheckingHostStatusDockedNumber.HasValue)
            {
                // 点検開始時より後のステータスで点検中でなくなった場合は、点検が終わったので、
                // イベントを破棄
                if (this.CheckingHostStatusDockedNumber.Value < e.NewStatus.DockedNumber && !e.NewStatus.IsInLaserCheck)
                {
                    // Example with a stored number of 10: a status numbered 10 keeps the window
                    // open, and so does a status numbered 11 that is still in check. A status
                    // numbered 11 that is not in check unsubscribes and then requests the close.
                    this.SubscribeHostStatusRefreshed(null);
                    this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
                }
            }
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            this.WindowCloseRequest?.Invoke(sender, e);
        }

        /// <summary>
        /// Docked number of the status at the start of the check. Only an internal caller can set
        /// it, and only OnHostStatusRefreshed reads it.
        /// </summary>
        internal long? CheckingHostStatusDockedNumber
        {
            private get;
            set;
        }
    }
}
