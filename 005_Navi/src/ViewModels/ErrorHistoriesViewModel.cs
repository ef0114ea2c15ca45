/*
 * Shows the connected host's refined error log in Histories and keeps it current. Connecting a
 * host, a change in the error-log marker of the host status, activation and a finished clear-all
 * each call RefreshIfVisible, which does nothing unless the view has set IsVisible. Refresh queues
 * the actual load on the UI dispatcher and folds requests made while one is still queued into a
 * single follow-up. That follow-up is started from the Completed handler, which also rethrows any
 * captured load failure. Disconnecting drops the status subscription and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Livet;
using LmCore;
using LmCore.LoggingData;
using LmCore.Packaging.LoggingData;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using Livet.Messaging;
using Navi.Commands;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// エラー発生履歴ViewModel
    /// </summary>
    public class ErrorHistoriesViewModel : ViewModelBase, ISupportContentActivation, ISupportContentDeactivation
    {
        /// <summary>
        /// Histories
        /// </summary>
        private DispatcherCollectionEx<RefinedErrorLogRecord> _histories;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ErrorHistoriesViewModel()
        {
            // The collection is created once here; RefreshCore returns early if it is ever null.
            this.Histories = new DispatcherCollectionEx<RefinedErrorLogRecord>();
        }

        /// <summary>
        /// データグリッドの表示がアクティブ（＝表示中）か。 初期値 = falseです。
        /// </summary>
        private bool isVisible = false;
        /// <summary>
        /// IsVisibleを画面から更新するかを取得、設定します。 ※プロパティ通知はありません。
        /// </summary>
        public bool IsVisible
        {
            // This is the only gate for loading, and while it is false every refresh request is
            // dropped rather than deferred. The view therefore has to set IsVisible to true before
            // ActivateCommand runs, or nothing loads.
            private get => this.isVisible;
            set => this.isVisible = value;
        }

        /// <summary>
        /// 履歴を取得、設定します。
        /// </summary>
        public DispatcherCollectionEx<RefinedErrorLogRecord> Histories
        {
            get => this._histories;
            private set => this.SetPropertyValue(value, ref this._histories, () =>
            {
                this._histories.Abandon(() => this._histories = null, true);
            }, true, "Histories");
        }

        /// <summary>
        /// activateCommand
        /// </summary>
        private ICommand activateCommand;
        /// <summary>
        /// 表示開始時にコマンドが実行できないパターンがあるため、
        /// アクティベートコマンドを設定します。
        /// </summary>
        public ICommand ActivateCommand
        {
            get
            {
                // Activation only requests a refresh; it does not set IsActivated.
                return this.CreateRelayCommand(ref this.activateCommand, p =>
                {
                    this.Activate();
                });
            }
        }

        /// <summary>
        /// isActivated
        /// </summary>
        private bool isActivated;
        /// <summary>
        /// アクティブかどうか
        /// </summary>
        public bool IsActivated
        {
            get => this.isActivated;
            set => this.isActivated = value;
        }

        /// <summary>
        /// 表示終了時にコマンドが実行できないパターンがあるため、
        /// デアクティブコマンドを設定します。
        /// </summary>
        private ICommand deactivateCommand;
        public ICommand DeactivateCommand
        {
            get
            {
                return this.CreateRelayCommand(ref this.deactivateCommand, p =>
                {
                    // Deactivation only clears IsActivated; a queued load and the host
                    // subscriptions stay in place.
                    this.Deactivate();
                });
            }
        }

        /// <summary>
        /// deleteCommand
        /// </summary>
        private ICommand deleteCommand;
        /// <summary>
        /// 全削除コマンドを取得します。
        /// </summary>
        public ICommand DeleteAllCommand
        {
            get
            {
                // Built on first read, so the clear-all handlers are subscribed once for this view
                // model.
                if (null == this.deleteCommand)
                {
                    this.deleteCommand = this.CreateDeleteAllCommand();
                }
                return this.deleteCommand;
            }
        }

        /// <summary>
        /// exportCommand
        /// </summary>
        private ICommand exportCommand;
        public ICommand ExportCommand
        {
            get
            {
                // CanExport is the can-execute predicate, so export is unavailable while the list
                // is empty.
                return this.CreateRelayCommand(ref this.exportCommand, p =>
                {
                    this.Export();
                }, p => this.CanExport());
            }
        }

        /// <summary>
        /// 画面表示時に行う初期化を行う。
        /// </summary>
        internal void Initialize()
        {
            // 再度エラー履歴を読込むための制御
            this.SubscribeHostDisconnected(this.OnHostDisconnected);
            // These handlers let the list be reloaded after a reconnect and emptied on disconnect.
            this.SubscribeHostConnected(this.OnHostConnected);
            // The initial load is attempted only when a host is already selected.
            if (null != SelectedHostHolder.SelectedHost)
            {
                this.RefreshIfVisible();
            }

            // ホストステータスの更新を監視
            var ctrlHost = SelectedHostHolder.SelectedControlHost;
            if (null != ctrlHost)
            {
                // Without a control host no status listener is made here; OnHostConnected
                // subscribes one later if a control host connects.
                this.SubscribeHostStatusRefreshed(ctrlHost);
            }
        }

        /// <summary>
        /// 接続中のコントロールホストのホストステータス更新イベントを購読する。
        /// </summary>
        private void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
        {
            var key = "IControlHost_HostStatusRefreshed";
            // Removing any listener under the same key first keeps at most one status
            // subscription, so a reconnect does not double the refreshes. Passing null just
            // unsubscribes.
            this.RemoveTaggedDisposable(key);
            if (null != ctrlHost)
            {
                var listener = EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, this.OnHostStatusRefreshed);
                this.AddTaggedDisposable(key, listener);
            }
        }

        /// <summary>
        /// ホストの切断イベント発生時の処理。
        /// </summary>
        private void OnHostDisconnected(object sender, EventArgs e)
        {
            // ホストステータス更新イベントの購読を解除する
            this.SubscribeHostStatusRefreshed(null);

            // 切断時は履歴情報をクリアする
            this.Histories?.ClearWithDispose();
        }

        /// <summary>
        /// ホストの接続イベント発生時の処理。
        /// </summary>
        private void OnHostConnected(object sender, HostConnectedEventArgs e)
        {
            this.RefreshIfVisible();

            // Only a control host gets a status listener; other host kinds are loaded once on
            // connect and not watched afterwards.
            if (e.NewHost is IControlHost ctrlHost)
            {
                // ホストステータス更新イベントを購読する
                this.SubscribeHostStatusRefreshed(ctrlHost);
            }
        }

        /// <summary>
        /// ホストステータスが更新された時の処理。
        /// </summary>
        private void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
        {
            // エラーログの更新が発生したら、エラー発生履歴表示を更新する
            if (e.OldStatus.ErrorLogModified != e.NewStatus.ErrorLogModified)
            {
                // Only a change in ErrorLogModified between the old and new status triggers a
                // reload; other status changes are ignored.
                this.RefreshIfVisible();
            }
            return;
        }

        /// <summary>
        /// データが使用可能になったら表示する
        /// </summary>
        private void Activate()
        {
            this.RefreshIfVisible();
        }

        /// <summary>
        /// 画面が非アクティヴになったら
        /// </summary>
        private void Deactivate()
        {
            this.IsActivated = false;
        }

        /// <summary>
        /// 表示中の場合は中身を更新します。
        /// </summary>
        private void RefreshIfVisible()
        {
            if (this.IsVisible)
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// InvokeAsyncの処理が完了すれば、表示内容を更新する処理を発行する。
        /// </summary>
        private DispatcherOperation invokedRefreshOperation;
        /// <summary>
        /// Set when a refresh is requested while a load is still queued; the Completed handler
        /// clears it and requests one more refresh.
        /// </summary>
        private bool isPendingRefresh;
        /// <summary>
        /// Holds a failure caught in RefreshCore until InvokedRefreshOperation_Completed rethrows
        /// it.
        /// </summary>
        private Exception occurredExceptionOnRefresh;

        /// <summary>
        /// 表示内容を更新する。
        /// </summary>
        private void Refresh()
        {
            // 履歴を読込むのに時間がかかることがあるため、イベントから開放してすぐに戻る
            if ((null != this.invokedRefreshOperation) && (DispatcherOperationStatus.Completed != this.invokedRefreshOperation.Status))
            {
                // Example: if three status changes arrive in quick succession, the first queues a
                // load and the other two only set this flag. After that load completes a single
                // further refresh runs, so three requests become two loads.
                this.isPendingRefresh = true;
                return;
            }
            // ContextIdle lets the current event handling finish before the log read runs; the
            // caller returns immediately.
            this.invokedRefreshOperation = DispatcherHelper.UIDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action)(() =>
            {
                this.RefreshCore(SelectedHostHolder.SelectedHost);
            }));

            var key = "InvokedRefreshOperation_Completed";
            this.RemoveTaggedDisposable(key);
            // A weak listener on this operation's Completed event is stored under a fixed key, and
            // each Refresh replaces it, so only the newest operation is tracked.
            this.AddTaggedDisposable(key, new Livet.EventListeners.WeakEvents.LivetWeakEventListener<EventHandler, EventArgs>(
                h => new EventHandler(h.Invoke),
                h => this.invokedRefreshOperation.Completed += h,
                h => this.invokedRefreshOperation.Completed -= h,
                this.InvokedRefreshOperation_Completed));
        }

        /// <summary>
        /// 履歴を更新する。
        /// </summary>
        private void RefreshCore(IDestinationHost host)
        {
            // 接続がなくなった時など
            if (null == host)
            {
                return;
            }
            var histories = this.Histories;
            // No collection means there is nothing to fill.
            if (null == histories)
            {
                return;
            }

            try
            {
                // If the provider is null, the update below still clears the list and leaves it
                // empty.
                var provider = LoggingDataServiceInvoker.GetProvider(host);
                histories.Update(h =>
                {
                    // 履歴の更新はこのdispatchで行う
                    // Histories != nullならここも実行される

                    h.ClearWithDispose();
                    // The list is cleared before adding, so it shows only the latest read; with no
                    // records it ends up empty rather than stale.
                    var records = provider?.GetRefinedErrorLog();
                    if (null == records)
                    {
                        return;
                    }
                    h.AddRange(records);
                }, true);
            }
            catch (Exception ex)
            {
                // The failure is not rethrown here; InvokedRefreshOperation_Completed picks it up
                // after the operation finishes.
                this.occurredExceptionOnRefresh = ex;
            }
        }

        private void InvokedRefreshOperation_Completed(object sender, EventArgs e)
        {
            if (null != this.invokedRefreshOperation)
            {
                // Unsubscribing and clearing the field lets the next Refresh start a new load
                // instead of marking itself pending.
                this.RemoveTaggedDisposable("InvokedRefreshOperation_Completed");
                this.invokedRefreshOperation = null;
            }

            if (null != this.occurredExceptionOnRefresh)
            {
                var exception = this.occurredExceptionOnRefresh;
                this.occurredExceptionOnRefresh = null;
                if (null != exception)
                {
                    // On a failed load the list is emptied before the failure is rethrown wrapped
                    // in an AggregateException. The pending-refresh check below is reached only
                    // when no failure was captured.
                    this.Histories?.ClearWithDispose();
                    throw new AggregateException(exception);
                }
            }

            if (this.isPendingRefresh)
            {
                // The flag is cleared before calling RefreshIfVisible, so the new Refresh starts
                // from a clean state.
                this.isPendingRefresh = false;
                this.RefreshIfVisible();
            }
        }

        /// <summary>
        /// 全削除コマンドを実行します。
        /// </summary>
        private ICommand CreateDeleteAllCommand()
        {
            // 全削除コマンドを取得する
            var command = MarkerOperationCommands.GetInstance().GetCommand<ClearErrorHistoryCommand>();
            var operatingkey = "ClearErrorHistoryCommand_Operating";
            var operatedKey = "ClearErrorHistoryCommand_Operated";
            this.RemoveTaggedDisposable(operatingkey);
            this.RemoveTaggedDisposable(operatedKey);
            // The command is a shared instance from MarkerOperationCommands. Subscribing under
            // fixed keys replaces any handlers this view model added earlier.
            this.AddTaggedDisposable(operatingkey, command.SubscribeOperating(this.OnClearErrorHistoryCommandOperating));
            this.AddTaggedDisposable(operatedKey, command.SubscribeOperated(this.OnClearErrorHistoryCommandOperated));
            return command;
        }

        /// <summary>
        /// エラー履歴の全削除コマンド実行時処理
        /// </summary>
        private void OnClearErrorHistoryCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            var isDeletable = true;
            // The value of isDeletable is assigned to e.Cancel, so it stays true and cancels the
            // clear unless the sender is ClearErrorHistoryCommand and the user answers Yes.
            if (sender is ClearErrorHistoryCommand)
            {
                var message = new ConfirmationMessage2(
                                Resources.RES_ConfirmExexuteDeleteErrorHistories,
                                Resources.Information,
                                MessageIconHelper.GetMessgeIcon("ConfirmExexuteDeleteErrorHistories"),
                                MessageBoxButton.YesNo, MessageBoxResult.Yes);
                // A missing response counts as No. Trace: Yes makes result true, isDeletable false
                // and Cancel false, so the clear proceeds; No or no response leaves Cancel true.
                var result = MessengerHelper.GetResponse("MK_ShowMessage", message)?.Response ?? false;
                if (result)
                {
                    isDeletable = false;
                }
            }
            e.Cancel = isDeletable;
        }

        /// <summary>
        /// エラー履歴の全削除コマンド実行後処理
        /// </summary>
        private void OnClearErrorHistoryCommandOperated(object sender, MarkerOperationCommandOperatedEventArgs e)
        {
            if (sender is ClearErrorHistoryCommand)
            {
                // Reloads after the clear so the list reflects the emptied log.
                this.RefreshIfVisible();
            }
        }

        /// <summary>
        ///  出力が可能かを取得します。
        /// </summary>
        private bool CanExport()
        {
            var records = this.Histories;
            // A null collection counts as zero records, so export is refused.
            return 0 < (records?.Count ?? 0);
        }

        /// <summary>
        /// エラー発生履歴出力処理をします。
        /// </summary>
        private void Export()
        {
            // Guards calls made while the list is empty.
            if (!this.CanExport())
            {
                return;
            }

            // The save dialog is restricted to the TSV file type; it adds that extension and
            // prompts before overwriting.
            var fileType = NaviFileType.TsvFile;
            var extension = fileType.GetFileExtension();
            var message = new SavingFileSelectionMessage2
            {
                FileName = string.Empty,
                AddExtension = true,
                CreatePrompt = false,
                Filter = fileType.GetFileDialogFilter(),
                OverwritePrompt = true,
                Title = string.Empty,
                DefaultExt = extension,
                SupportedExtentions = fileType.GetFileExtensions(),
            };

            var proxy = new MessengerProxy(MessengerHelper.RootMessenger);
            proxy.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessage");
            proxy.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialog");
            var process = new WinFileSaveProcess(proxy);
            process.SaveToLocalFile(path =>
            {
                SaveHelper.SaveToLocalFile(s =>
                {
                    // The exported data is read again from the currently selected host's logging
                    // provider, not taken from Histories.
                    var provider = LoggingDataServiceInvoker.GetProvider(SelectedHostHolder.SelectedHost);
                    var exportService = new RefinedLoggingDataExportManager(provider);
                    exportService.Export(LoggingDataType.ErrorLog, s, null);
                }, path);
            }, message);
        }
    }
}
