/*
 * Shows the communication log records of the selected host as a command history list. Reloads go
 * through RefreshIfVisible, which does nothing while IsVisible is false. Host connection,
 * activation, the refresh command and a completed history clear all trigger a reload;
 * disconnection and deactivation dispose the loaded records. Each reload is queued on the UI
 * dispatcher at ContextIdle priority. Only one runs at a time: later requests set a pending flag
 * that the completion handler replays, and an exception caught during loading is rethrown from
 * that handler. Delete-all uses the shared ClearCommandHistoryCommand with a confirmation hook,
 * and Export writes the host's log to a TSV file through a save dialog.
 */
using Livet;
using Livet.EventListeners.WeakEvents;
using Livet.Messaging;

using LmCore;
using LmCore.LoggingData;

using LmCore.Packaging.LoggingData;
using LmCore.Utility;

using LmData.Properties;

using Navi.Commands;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Navi.ViewModels
{
    public class CommandHistoriesViewModel : ViewModelBase, ISupportContentActivation, ISupportContentDeactivation
    {
        /// <summary>
        /// Written by the view. While it is false, every reload request is dropped.
        /// </summary>
        private bool isVisible = false;

        public CommandHistoriesViewModel()
        {
            // Created in the constructor so Histories is non-null before the first reload.
            this.Histories = new DispatcherCollectionEx<RefinedCommunicationLogRecord>();
        }

        public bool IsVisible
        {
            private get { return this.isVisible; }
            set { this.isVisible = value; }
        }

        private DispatcherCollectionEx<RefinedCommunicationLogRecord> _histories;

        /// <summary>
        /// コマンド履歴コレクションを取得します。
        /// </summary>
        public DispatcherCollectionEx<RefinedCommunicationLogRecord> Histories
        {
            get { return this._histories; }
            private set
            {
                this.SetPropertyValue(value, ref this._histories, () =>
                {
                    this._histories.Abandon(() => this._histories = null);
                }, true);
            }
        }


        /// <summary>
        /// 選択されているコマンド履歴を取得または設定します。
        /// </summary>
        public int SelectedIndex
        {
            get { return this._selectedIndex; }
            set { this.SetPropertyValue(value, ref this._selectedIndex); }
        }
        /// <summary>
        /// -1 means no selection; Activate and the refresh command reset to it.
        /// </summary>
        private int _selectedIndex = -1;

        #region ActivateCommand

        /// <summary>
        /// ウィンドウ情報を再表示するコマンドを取得します。
        /// </summary>
        public ICommand ActivateCommand
        {
            get
            {
                return this.CreateRelayCommand(ref this.activateCommand, _ =>
                {
                    this.Activate();
                });
            }
        }
        private ICommand activateCommand;

        /// <summary>
        /// ウィンドウがアクティベートされたか否かの値を取得または設定します。
        /// </summary>
        public bool IsActivated
        {
            get { return this.isActivated; }
            set { this.isActivated = value; }
        }
        private bool isActivated;

        #endregion

        #region DeactivateCommand

        public ICommand DeactivateCommand
        {
            get
            {
                return this.CreateRelayCommand(ref this.deactivateCommand, _ =>
                {
                    this.Deactivate();
                });
            }
        }
        private ICommand deactivateCommand;

        public ICommand DeleteAllCommand
        {
            // Created lazily on first access. CreateDeleteAllCommand also subscribes this
            // instance's handlers to the shared command, so that happens when the command is first
            // requested.
            get { return this.deleteCommand ?? (this.deleteCommand = this.CreateDeleteAllCommand()); }
        }
        private ICommand deleteCommand;

        public ICommand ExportCommand
        {
            get
            {
                return this.CreateRelayCommand(ref this.exportCommand, _ =>
                {
                    this.Export();
                }
                , _ =>
                {
                    return this.CanExport();
                });
            }
        }
        private ICommand exportCommand;

        public ICommand RefreshCommand
        {
            get
            {
                return this.CreateRelayCommand(ref this.refreshCommand, _ =>
                {
                    // The selection is cleared before the reload so no stale index points into the
                    // rebuilt list.
                    this.SelectedIndex = -1;
                    this.RefreshIfVisible();
                });
            }
        }
        private ICommand refreshCommand;

        #endregion

        #region InputText
        /// <summary>
        /// 受信したデータ(バイナリを文字列に変換する際に使用する変換テーブル)を切り替えるバインディング値を取得または設定します。
        /// </summary>
        public bool IsInputText
        {
            get { return this.isInputText; }
            set { this.isInputText = value; }
        }
        private bool isInputText = true;

        /// <summary>
        /// 16進数で表示するか否かの値を取得または設定します。
        /// </summary>
        public bool IsInputHexadecimal
        {
            get { return this.isInputHexadecimal; }
            set { this.isInputHexadecimal = value; }
        }
        /// <summary>
        /// Read when records are loaded and when exporting; toggling it does not reformat records
        /// already shown until the next reload.
        /// </summary>
        private bool isInputHexadecimal = false;
        #endregion

        /// <summary>
        /// Subscribes to connect and disconnect first, then loads at once only when a host is
        /// already selected and the view is visible.
        /// </summary>
        internal void Initialize()
        {
            // マーカー接続イベントおよびマーカー切断イベントをサブスクライブします。
            this.SubscribeHostDisconnected(this.OnHostDisconnected);
            this.SubscribeHostConnected(this.OnHostConnected);

            if (SelectedHostHolder.SelectedHost != null)
            {
                this.RefreshIfVisible();
            }
        }

        /// <summary>
        /// On disconnect the loaded records are disposed and removed; a later connection reloads
        /// them.
        /// </summary>
        private void OnHostDisconnected(object sender, EventArgs e)
        {
            DispatcherCollectionEx<RefinedCommunicationLogRecord> histories = this.Histories;
            histories?.ClearWithDispose();
        }

        private void OnHostConnected(object sender, HostConnectedEventArgs e)
        {
            this.RefreshIfVisible();
        }

        private void Activate()
        {
            // インデックスをクリアする
            this.SelectedIndex = -1;

            // Resetting this makes the next completed reload scroll the list to its end once.
            this._scrolledAtFirstTime = false;

            this.RefreshIfVisible();
        }

        /// <summary>
        /// Records are disposed while the window is inactive; Activate reloads them. Activate does
        /// not set IsActivated back to true.
        /// </summary>
        private void Deactivate()
        {
            DispatcherCollectionEx<RefinedCommunicationLogRecord> histories = this.Histories;
            histories?.ClearWithDispose();

            this.IsActivated = false;
        }

        private bool _scrolledAtFirstTime = false;

        private void RefreshIfVisible()
        {
            if (this.IsVisible)
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// While a previous queued reload has not completed, the request is only marked pending,
        /// and the completion handler then runs one more reload. For example, three requests during
        /// one running reload lead to a single extra reload.
        /// </summary>
        private void Refresh()
        {
            if ((this.invokedRefreshOperation != null) && (DispatcherOperationStatus.Completed != this.invokedRefreshOperation.Status))
            {
                this.isPendingRefresh = true;
                return;
            }

            Dispatcher dispatcher = DispatcherHelper.UIDispatcher;
            // ContextIdle lets the UI finish higher-priority work first. The host is read when the
            // queued action runs, not when it was queued.
            this.invokedRefreshOperation = dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                this.RefreshCore(SelectedHostHolder.SelectedHost);
            }));

            // The listener for the previous operation is removed under the same tag before a new
            // one is attached, so at most one completion listener exists.
            this.RemoveTaggedDisposable("InvokedRefreshOperation_Completed");
            var listener = new LivetWeakEventListener<EventHandler, EventArgs>(
                h => new EventHandler(h.Invoke),
                h => this.invokedRefreshOperation.Completed += h,
                h => this.invokedRefreshOperation.Completed -= h,
                this.InvokedRefreshOperation_Completed);
            this.AddTaggedDisposable("InvokedRefreshOperation_Completed", listener);
        }

        /// <summary>
        /// Runs on the UI dispatcher. A null host or collection skips the reload, and an exception
        /// is stored rather than thrown so that the completion handler can raise it.
        /// </summary>
        private void RefreshCore(IDestinationHost host)
        {
            if (host is null)
            {
                return;
            }

            DispatcherCollectionEx<RefinedCommunicationLogRecord> histories = this.Histories;
            if (null == histories)
            {
                return;
            }

            try
            {
                IRefinedLoggingDataProvider dataProvider = LoggingDataServiceInvoker.GetProvider(host);

                // The collection is cleared first, so a null provider or a null log leaves it
                // empty instead of keeping old records.
                histories.Update(target =>
                {
                    target.ClearWithDispose();

                    IEnumerable<RefinedCommunicationLogRecord> records = dataProvider?.GetRefinedCommunicationLog();
                    if (records is null)
                    {
                        return;
                    }
                    // The hex setting is read once and copied onto every record before they are
                    // added in one range.
                    bool isHex = this.IsInputHexadecimal;
                    foreach (RefinedCommunicationLogRecord record in records)
                    {
                        record.IsHex = isHex;
                    }
                    target.AddRange(records);
                });
            }
            catch (Exception ex)
            {
                this.occurredExceptionOnRefresh = ex;
            }
        }

        private DispatcherOperation invokedRefreshOperation;
        private bool isPendingRefresh = false;
        private Exception occurredExceptionOnRefresh;

        /// <summary>
        /// The operation reference is cleared first so the next Refresh call is not treated as
        /// overlapping. A stored exception empties the list and is rethrown wrapped in an
        /// AggregateException, which skips any pending reload and the scroll.
        /// </summary>
        private void InvokedRefreshOperation_Completed(object sender, EventArgs e)
        {
            if (this.invokedRefreshOperation != null)
            {
                this.RemoveTaggedDisposable("InvokedRefreshOperation_Completed");
                this.invokedRefreshOperation = null;
            }

            if (this.occurredExceptionOnRefresh != null)
            {
                Exception occurredEx = this.occurredExceptionOnRefresh;
                this.occurredExceptionOnRefresh = null;
                if (occurredEx != null)
                {
                    DispatcherCollectionEx<RefinedCommunicationLogRecord> histories = this.Histories;
                    histories?.ClearWithDispose();

                    throw new AggregateException(new[] { occurredEx });
                }
            }

            // A pending reload is run before scrolling, so the first-time scroll happens only
            // after the last reload in a chain completes.
            if (this.isPendingRefresh)
            {
                this.isPendingRefresh = false;

                this.RefreshIfVisible();
                return;
            }

            if (!this._scrolledAtFirstTime)
            {
                this._scrolledAtFirstTime = true;

                this.ScrollToEnd();
            }
        }

        /// <summary>
        /// The command is a shared instance. Subscriptions from an earlier call on this object are
        /// removed under the same tags before new ones are added, so the handlers are attached
        /// once.
        /// </summary>
        private ICommand CreateDeleteAllCommand()
        {
            var command = MarkerOperationCommands.GetInstance().GetCommand<ClearCommandHistoryCommand>();

            const string KEY1 = nameof(ClearCommandHistoryCommand) + "_Operating";
            const string KEY2 = nameof(ClearCommandHistoryCommand) + "_Operated";
            this.RemoveTaggedDisposable(KEY1);
            this.RemoveTaggedDisposable(KEY2);

            this.AddTaggedDisposable(KEY1, command.SubscribeOperating(this.OnClearCommandHistoryCommandOperating));
            this.AddTaggedDisposable(KEY2, command.SubscribeOperated(this.OnClearCommandHistoryCommandOperated));

            return command;
        }

        private void OnClearCommandHistoryCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            // Cancel starts as true. Only a ClearCommandHistoryCommand sender whose confirmation
            // returns Yes lets the clear proceed; No or a missing response cancels it.
            bool cancel = true;

            if (sender is ClearCommandHistoryCommand command)
            {
                // コマンド履歴をすべて削除してよいか確認を行う
                string Text = Resources.RES_ConfirmExecuteDeleteCommandHistories;
                string Caption = Resources.Information;
                var image = MessageIconHelper.GetMessgeIcon("ConfirmExexuteDeleteCommandHistories");
                const MessageBoxButton Button = MessageBoxButton.YesNo;
                const MessageBoxResult DefaultResult = MessageBoxResult.Yes;
                var confirmation = new ConfirmationMessage2(Text, Caption, image, Button, DefaultResult);
                bool? result = MessengerHelper.GetResponse("MK_ShowMessage", confirmation)?.Response;
                bool closeConfirm = result ?? false;

                if (closeConfirm)
                {
                    cancel = false;
                }
            }

            e.Cancel = cancel;
        }

        private void OnClearCommandHistoryCommandOperated(object sender, MarkerOperationCommandOperatedEventArgs e)
        {
            // After the shared clear command runs, the list is reloaded to show the host's
            // remaining history.
            if (sender is ClearCommandHistoryCommand)
            {
                this.RefreshIfVisible();
            }
        }

        private bool CanExport()
        {
            // Export is enabled only while at least one record is loaded; a null collection counts
            // as zero.
            return (0 < (this.Histories?.Count ?? 0));
        }

        private void Export()
        {
            if (!this.CanExport())
            {
                return;
            }

            // Export always uses the TSV file type for the dialog filter and default extension.
            const NaviFileType FileType = NaviFileType.TsvFile;
            string defaultExt = FileType.GetFileExtension();
            var dialog = new SavingFileSelectionMessage2
            {
                FileName = string.Empty,
                AddExtension = true,
                CreatePrompt = false,
                Filter = FileType.GetFileDialogFilter(),
                OverwritePrompt = true,
                Title = string.Empty,
                DefaultExt = defaultExt,
                SupportedExtentions = FileType.GetFileExtensions()
            };

            // The proxy maps the save process's confirm and save-file tokens to the message keys
            // for the message box and the save dialog.
            var messenger = new MessengerProxy(MessengerHelper.RootMessenger);
            messenger.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessage");
            messenger.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialog");
            var process = new WinFileSaveProcess(messenger);
            process.SaveToLocalFile(path =>
            {
                // SaveHelper supplies tmpPath for the chosen path. The data comes from the
                // provider of the host selected at export time, not from the loaded Histories
                // collection.
                SaveHelper.SaveToLocalFile(tmpPath =>
                {
                    var option = new CommunicationLogExportOption
                    {
                        IsHex = this.IsInputHexadecimal
                    };

                    IRefinedLoggingDataProvider loggingDataProvider = LoggingDataServiceInvoker.GetProvider(SelectedHostHolder.SelectedHost);
                    var manager = new RefinedLoggingDataExportManager(loggingDataProvider);
                    manager.Export(LoggingDataType.CommunicationLog, tmpPath, option);

                }, path);
            }, dialog);
        }

        private void ScrollToEnd()
        {
            // The scroll request carries a false payload with the MK_ScrollToEnd key.
            var message = new GenericInteractionMessage<bool>(false);
            this.RaiseMessage("MK_ScrollToEnd", message);
        }
    }
}
