/*
 * Shows the laser power measurement log and the laser power correction log one page at a time,
 * with IsShowMeasHistories choosing which list the page, refresh and export commands act on. Each
 * page command changes CurrentPage and calls RefreshIfVisible, which starts one of two
 * RefreshAction instances only while IsVisible is true. Those actions run RefreshMeasCore or
 * RefreshCorrCore against the selected host, which reload the current page and recompute TotalPage
 * and AllowPaging. Activate and Deactivate add and remove host-status and credential-mode
 * listeners, each stored under a string tag so that subscribing again replaces the earlier
 * listener. Export writes the shown log type to a TSV file picked in a save dialog, and DeleteAll
 * asks for confirmation before its command runs, then refreshes both lists.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Livet.Messaging;

using Navi.Commands;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;

using LmCore;
using LmCore.LoggingData;
using LmCore.Packaging.LoggingData;
using LmCore.Session;
using LmCore.Utility;

using LmData.Properties;

namespace Navi.ViewModels
{
    /// <summary>
    /// <see cref="LaserPowerMeasurementHistoriesView"/>のViewModel
    /// </summary>
    public class LaserPowerMeasurementHistoriesViewModel : ViewModelBase, ISupportContentActivation, ISupportContentDeactivation
    {
        /// <summary>
        /// Tags under which each refresh action's listener is stored, so a new listener replaces
        /// the previous one through RemoveTaggedDisposable instead of piling up.
        /// </summary>
        private const string Tag_RefreshMeasHistories_Completed = "RefreshMeasHistories_Completed";
        private const string Tag_RefreshCorrHistories_Completed = "RefreshCorrHistories_Completed";

        #region constructor

        internal LaserPowerMeasurementHistoriesViewModel()
        {
            // The lists are created before the refresh actions because the clear lambdas use them;
            // the null-conditional calls cover a field that has already been set to null by the
            // setter's Abandon callback.
            this.MeasHistories = new DispatcherCollectionEx<RefinedLaserPowerMeasureLogRecord>();
            this.CorrHistories = new DispatcherCollectionEx<RefinedLaserPowerCorrectionLogRecord>();

            // The refresh lambda reads SelectedHostHolder.SelectedHost each time the action runs,
            // not when it is built, so a host selected later is used.
            this._refreshMeasAction = new RefreshAction(
                refreshAction: () =>
                {
                    RefreshMeasCore(SelectedHostHolder.SelectedHost);
                },
                clearAction: () =>
                {
                    this.MeasHistories?.ClearWithDispose();
                },
                addListenerAction: (lsnr) =>
                {
                    this.AddTaggedDisposable(Tag_RefreshMeasHistories_Completed, lsnr);
                },
                remListenerAction: () =>
                {
                    this.RemoveTaggedDisposable(Tag_RefreshMeasHistories_Completed);
                }
            );

            // Same wiring for the correction list, with its own tag so the two actions never
            // remove each other's listener.
            this._refreshCorrAction = new RefreshAction(
                refreshAction: () =>
                {
                    RefreshCorrCore(SelectedHostHolder.SelectedHost);
                },
                clearAction: () =>
                {
                    this.CorrHistories?.ClearWithDispose();
                },
                addListenerAction: (lsnr) =>
                {
                    this.AddTaggedDisposable(Tag_RefreshCorrHistories_Completed, lsnr);
                },
                remListenerAction: () =>
                {
                    this.RemoveTaggedDisposable(Tag_RefreshCorrHistories_Completed);
                }
            );
        }

        #endregion

        #region プロパティ

        // アクティベート
        public ICommand ActivateCommand => this.CreateRelayCommand(ref this._activateCommand, (p) => this.Activate());
        private ICommand _activateCommand;

        // アクティベートされている場合は true
        public bool IsActivated
        {
            get => this._isActivated;
            set => this._isActivated = value;
        }
        private bool _isActivated;

        // ディアクティベート
        public ICommand DeactivateCommand => this.CreateRelayCommand(ref this._deactivateCommand, (p) => this.Deactivate());
        private ICommand _deactivateCommand;

        /// <summary>
        /// Set from the view; the getter is private and is read only by RefreshIfVisible, so no
        /// list is loaded while this is false.
        /// </summary>
        public bool IsVisible
        {
            private get => this._isVisible;
            set => this._isVisible = value;
        }
        private bool _isVisible;


        // エクスポートする。
        public ICommand ExportCommand => this.CreateRelayCommand(ref this._exportCommand, (p) => this.Export(), (p) => this.CanExport());
        private ICommand _exportCommand;

        // レーザーパワー測定結果ログ情報か?
        public bool IsShowMeasHistories
        {
            get => this._isShowMeasHistories;
            set => this.SetPropertyValue(value, ref this._isShowMeasHistories);
        }
        /// <summary>
        /// Defaults to true, so the measurement list is the one shown, paged and exported first.
        /// </summary>
        private bool _isShowMeasHistories = true;


        /// <summary>
        /// パワー測定ログを更新する
        /// </summary>
        public ICommand RefreshMeasHistoriesCommand => this.CreateRelayCommand(ref this._refreshMeasHistoriesCommand, (p) => this.RefreshMeasHistories(), (p) => this.CanRefreshMeasHistories());
        private ICommand _refreshMeasHistoriesCommand;


        /// <summary>
        /// 補正情報ログを更新する
        /// </summary>
        public ICommand RefreshCorrHistoriesCommand => this.CreateRelayCommand(ref this._refreshCorrHistoriesCommand, (p) => this.RefreshCorrHistories(), (p) => this.CanRefreshCorrHistories());
        private ICommand _refreshCorrHistoriesCommand;


        /// <summary>
        /// 先頭ページ
        /// </summary>
        public ICommand MoveFirstPageCommand => this.CreateRelayCommand(ref this._moveFirstPageCommand, (p) => this.MoveFirstPage(), (p) => this.CanMoveFirstPage());
        private ICommand _moveFirstPageCommand;


        /// <summary>
        /// 前ページ
        /// </summary>
        public ICommand MovePreviousPageCommand => this.CreateRelayCommand(ref this._movePreviousPageCommand, (p) => this.MovePreviousPage(), (p) => this.CanMovePreviousPage());
        private ICommand _movePreviousPageCommand;


        /// <summary>
        /// 次ページ
        /// </summary>
        public ICommand MoveNextPageCommand => this.CreateRelayCommand(ref this._moveNextPageCommand, (p) => this.MoveNextPage(), (p) => this.CanMoveNextPage());
        private ICommand _moveNextPageCommand;


        /// <summary>
        /// 最終ページ
        /// </summary>
        public ICommand MoveLastPageCommand => this.CreateRelayCommand(ref this._moveLastPageCommand, (p) => this.MoveLastPage(), (p) => this.CanMoveLastPage());
        private ICommand _moveLastPageCommand;


        /// <summary>
        /// 指定ページ
        /// </summary>
        public ICommand MoveSpecifiedPageCommand => this.CreateRelayCommand<string>(ref this._moveSpecifiedPageCommand, (p) =>
        {
            if (0 < p?.Length)
            {
                this.SpecifiedPageNum = p;
            }
            this.MoveSpecifiedPage(this.SpecifiedPageNum);
        },
        (p) =>
        {
            if (0 < p?.Length)
            {
                this.SpecifiedPageNum = p;
            }
            return this.CanMoveSpecifiedPage(this.SpecifiedPageNum);
        });
        private ICommand _moveSpecifiedPageCommand;


        // 消去
        public ICommand DeleteAllCommand => this._deleteCommand ?? (this._deleteCommand = this.CreateDeleteAllCommand());
        private ICommand _deleteCommand;


        /// <summary>
        /// レーザーパワー値測定結果ログの表示リスト
        /// </summary>
        public DispatcherCollectionEx<RefinedLaserPowerMeasureLogRecord> MeasHistories
        {
            get => this._measHistories;
            private set
            {
                this.SetPropertyValue(value, ref this._measHistories, () =>
                {
                    this._measHistories.Abandon(() => this._measHistories = null);
                });
            }
        }
        private DispatcherCollectionEx<RefinedLaserPowerMeasureLogRecord> _measHistories;


        /// <summary>
        /// レーザーパワー値補正結果ログの表示リスト
        /// </summary>
        public DispatcherCollectionEx<RefinedLaserPowerCorrectionLogRecord> CorrHistories
        {
            get => this._corrHistories;
            private set
            {
                this.SetPropertyValue(value, ref this._corrHistories, () =>
                {
                    this._corrHistories.Abandon(() => this._corrHistories = null);
                });
            }
        }
        private DispatcherCollectionEx<RefinedLaserPowerCorrectionLogRecord> _corrHistories;


        /// <summary>
        /// 現在ページ
        /// </summary>
        public int CurrentPage
        {
            get => this._currentPage;
            set => this.SetPropertyValue(value, ref this._currentPage);
        }
        private int _currentPage = 1;


        /// <summary>
        /// 総ページ数
        /// </summary>
        public int TotalPage
        {
            get => this._totalPage;
            private set => this.SetPropertyValue(value, ref this._totalPage);
        }
        /// <summary>
        /// Never below 1, because CalcTotalPage returns 1 for an empty log.
        /// </summary>
        private int _totalPage = 1;


        /// <summary>
        /// ページ移動を許可する場合はtrue.
        /// </summary>
        public bool AllowPaging
        {
            get => this._allowPaging;
            private set => this.SetPropertyValue(value, ref this._allowPaging);
        }
        /// <summary>
        /// Recomputed on each reload; false exactly when TotalPage is 1.
        /// </summary>
        private bool _allowPaging = false;


        /// <summary>
        /// 指定ページ
        /// </summary>
        public string SpecifiedPageNum
        {
            private get => this._specifiedPageNum;
            set => this._specifiedPageNum = value;
        }
        /// <summary>
        /// Raw text from the view, parsed only by CanMoveSpecifiedPage and MoveSpecifiedPage; the
        /// initial empty string fails parsing, so the command is disabled until a number is
        /// entered.
        /// </summary>
        private string _specifiedPageNum = string.Empty;


        /// <summary>
        /// 備考をすべて出力する場合は true
        /// </summary>
        public bool IsFullRemarks
        {
            get => this._isFullRemarks;
            private set => this.SetPropertyValue(value, ref this._isFullRemarks);
        }
        /// <summary>
        /// Passed into the export option; kept current by RefreshIsFullRemarks on activation,
        /// initialization and credential mode changes.
        /// </summary>
        private bool _isFullRemarks = false;


        private readonly RefreshAction _refreshMeasAction;
        private readonly RefreshAction _refreshCorrAction;


        #endregion

        #region メソッド

        /// <summary>
        /// Refreshes the remarks flag first, subscribes to mode changes, reloads the shown list,
        /// then listens to host status only when a control host is selected.
        /// </summary>
        private void Activate()
        {
            this.RefreshIsFullRemarks();
            this.SubscribeModeChanged();
            this.RefreshIfVisible(this.IsShowMeasHistories);

            var ctrlHost = SelectedHostHolder.SelectedControlHost;
            if (ctrlHost is not null)
            {
                this.SubscribeHostStatusRefreshed(ctrlHost);
            }
        }

        /// <summary>
        /// Passing null removes the host-status listener without adding a new one.
        /// </summary>
        private void Deactivate()
        {
            this.IsActivated = false;
            this.SubscribeHostStatusRefreshed(null);
            this.UnsubscribeModeChanged();
        }

        /// <summary>
        /// Earlier subscriptions under these tags are removed first, so building the command again
        /// cannot leave duplicate handlers on the shared command instance.
        /// </summary>
        private ICommand CreateDeleteAllCommand()
        {
            const string Tag_Operating = "ClearPowCplxLogHistoryCommand_Operating";
            const string Tag_Operated = "ClearPowCplxLogHistoryCommand_Operated";

            this.RemoveTaggedDisposable(Tag_Operating);
            this.RemoveTaggedDisposable(Tag_Operated);

            ClearPowMeasAndCorrLogHistoryCommand cmd = MarkerOperationCommands.GetInstance().GetCommand<ClearPowMeasAndCorrLogHistoryCommand>();

            if (cmd is not null)
            {
                this.AddTaggedDisposable(Tag_Operating, cmd.SubscribeOperating(this.OnClearAllHistoryCommandOperating));
                this.AddTaggedDisposable(Tag_Operated, cmd.SubscribeOperated(this.OnClearAllHistoryCommandOperated));
            }

            return cmd;
        }


        private void OnClearAllHistoryCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            // Starts as cancelled: only a Yes answer to the confirmation clears it, so another
            // sender, a missing response or a null Response all stop the command.
            bool cancel = true;

            if (sender is ClearPowMeasAndCorrLogHistoryCommand)
            {
                string text = Resources.RES_ConfirmExecuteDeletePowMeasAndCorrLogHistories;
                string caption = Resources.Information;
                var image = MessageIconHelper.GetMessgeIcon("ConfirmExecuteDeletePowCplxLogHistories");
                var button = MessageBoxButton.YesNo;
                var defaultResult = MessageBoxResult.Yes;

                // The response is cast to a nullable bool; a null message or null Response counts
                // as false.
                if (((ResponsiveInteractionMessage<bool?>)MessengerHelper.GetResponse("MK_ShowMessage", new ConfirmationMessage2(text, caption, image, button, defaultResult)))?.Response ?? false)
                {
                    cancel = false;
                }
            }

            e.Cancel = cancel;
        }
        private void OnClearAllHistoryCommandOperated(object sender, MarkerOperationCommandOperatedEventArgs e)
        {
            if (sender is ClearPowMeasAndCorrLogHistoryCommand)
            {
                // Both the measurement and the correction list are reloaded, each only if the view
                // is visible.
                this.RefreshIfVisible(true);
                this.RefreshIfVisible(false);
            }
        }


        /// <summary>
        /// Without a selected host nothing happens, not even the remarks flag refresh.
        /// </summary>
        internal void Initialize()
        {
            var host = SelectedHostHolder.SelectedHost;
            if (host is null) { return; }

            this.RefreshIsFullRemarks();
            this.RefreshIfVisible(this.IsShowMeasHistories);
        }


        /// <summary>
        /// Shared by Activate and Deactivate: the old listener is always removed, and a new one is
        /// added only for a non-null host.
        /// </summary>
        private void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
        {
            const string Tag = "IControlHost_HostStatusRefreshed";

            this.RemoveTaggedDisposable(Tag);

            if (ctrlHost is not null)
            {
                var lsnr = EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, this.OnHostStatusRefreshed);
                this.AddTaggedDisposable(Tag, lsnr);
            }
        }
        private void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
        {
            if (SelectedHostHolder.SelectedControlHost is null) { return; }

            // Reloads only when the status leaves MeasureLaserPower (for example MeasureLaserPower
            // to another status); entering or staying in it does not reload. The list shown is the
            // one reloaded, even if it is the correction list.
            if (e.OldStatus.MarkingStatus == MarkingStatus.MeasureLaserPower && e.NewStatus.MarkingStatus != MarkingStatus.MeasureLaserPower)
            {
                this.RefreshIfVisible(this.IsShowMeasHistories);
            }
        }

        private void SubscribeModeChanged()
        {
            const string Tag = "CredentialManagerModeChanged";

            this.RemoveTaggedDisposable(Tag);
            var disposable = EventListenerFactory.CreateCredentialManagerModeChangedEventListener(this.OnCredentialManagerModeChanged);
            this.AddTaggedDisposable(Tag, disposable);
        }

        private void UnsubscribeModeChanged()
        {
            const string Tag = "CredentialManagerModeChanged";

            this.RemoveTaggedDisposable(Tag);
        }

        /// <summary>
        /// A mode change can switch service or developer sign-in, which decides IsFullRemarks.
        /// </summary>
        private void OnCredentialManagerModeChanged(object sender, EventArgs e)
        {
            this.RefreshIsFullRemarks();
        }


        // エクスポートできるかどうか
        private bool CanExport()
        {
            // count is a nullable int; a null list gives null, and 0 < null is false, so export is
            // disabled. Only the loaded page is counted.
            var count = this.IsShowMeasHistories ? this.MeasHistories?.Count : this.CorrHistories?.Count;

            return 0 < count ? true : false;
        }


        // エクスポートする。
        private void Export()
        {
            // Rechecked here because Export can be reached without the command's CanExecute having
            // been queried again.
            if (!this.CanExport())
            {
                return;
            }

            var targetFileType = NaviFileType.TsvFile;

            var initSaveInfo = new SavingFileSelectionMessage2()
            {
                FileName = string.Empty,
                AddExtension = true,
                CreatePrompt = false,
                Filter = targetFileType.GetFileDialogFilter(),
                OverwritePrompt = true,
                Title = string.Empty,
                DefaultExt = targetFileType.GetFileExtension(),
                SupportedExtentions = targetFileType.GetFileExtensions()
            };

            // Maps the save process's confirmation and save-file tokens to the messenger keys that
            // show the message box and the save dialog.
            var proxy = new MessengerProxy(MessengerHelper.RootMessenger);
            proxy.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessage");
            proxy.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialog");

            WinFileSaveProcess process = new(proxy);


            // The outer callback receives the path the user chose; SaveHelper then hands the
            // export its own tmpPath, which is where the data is written.
            process.SaveToLocalFile(path =>
            {
                SaveHelper.SaveToLocalFile(tmpPath =>
                {
                    LaserPowerCheckLogExportOption option = new()
                    {
                        IsFullRemarks = this.IsFullRemarks,
                    };

                    // No page index is passed, so the page currently shown does not limit what is
                    // requested here; the log type follows the list being shown.
                    LoggingDataType type = this.IsShowMeasHistories ? LoggingDataType.LaserPowerMeasureLog : LoggingDataType.LaserPowerCorrectionLog;
                    IRefinedLoggingDataProvider provider = LoggingDataServiceInvoker.GetProvider(SelectedHostHolder.SelectedHost);
                    RefinedLoggingDataExportManager manager = new(provider);
                    manager.Export(type, tmpPath, option);
                }, path);
            }, initSaveInfo);
        }


        // レーザーパワー測定結果ログを更新できるかどうか
        private bool CanRefreshMeasHistories()
        {
            // Always true, so both refresh commands are always enabled.
            return true;
        }

        // レーザーパワー測定結果ログを更新する。
        private void RefreshMeasHistories()
        {
            if (this.CanRefreshMeasHistories())
            {
                // CurrentPage is shared, so this resets the page for both lists; the measurement
                // list is reloaded even when the correction list is shown.
                this.CurrentPage = 1;
                this.RefreshIfVisible(true);
            }
        }


        // 補正情報ログを更新できるかどうか
        private bool CanRefreshCorrHistories()
        {
            return true;
        }

        // 補正情報ログを更新する。
        private void RefreshCorrHistories()
        {
            if (this.CanRefreshCorrHistories())
            {
                this.CurrentPage = 1;
                this.RefreshIfVisible(false);
            }
        }


        // 先頭ページに移動できるかどうか
        private bool CanMoveFirstPage()
        {
            // Page 1 disables the first and previous page commands.
            return 1 < this.CurrentPage;
        }

        // 先頭ページに移動する。
        private void MoveFirstPage()
        {
            if (this.CanMoveFirstPage())
            {
                this.CurrentPage = 1;
                this.RefreshIfVisible(this.IsShowMeasHistories);
            }
        }


        // 先頭ページに強制移動する。
        internal void ForceMoveFirstPage()
        {
            this.CurrentPage = 1;
            this.RefreshIfVisible(this.IsShowMeasHistories);
        }


        // 前ページに移動できるかどうか
        private bool CanMovePreviousPage()
        {
            return 1 < this.CurrentPage;
        }

        // 前ページに移動する。
        private void MovePreviousPage()
        {
            if (this.CanMovePreviousPage())
            {
                this.CurrentPage--;
                this.RefreshIfVisible(this.IsShowMeasHistories);
            }
        }

        // 次ページに移動できるかどうか
        private bool CanMoveNextPage()
        {
            // For example, page 3 of 3 disables the next and last page commands.
            return this.CurrentPage < this.TotalPage;
        }

        // 次ページに移動する。
        private void MoveNextPage()
        {
            if (this.CanMoveNextPage())
            {
                this.CurrentPage++;
                this.RefreshIfVisible(this.IsShowMeasHistories);
            }
        }


        // 最終ページに移動できるかどうか
        private bool CanMoveLastPage()
        {
            return this.CurrentPage < this.TotalPage;
        }

        // 最終ページに移動する。
        private void MoveLastPage()
        {
            if (this.CanMoveLastPage())
            {
                this.CurrentPage = this.TotalPage;
                this.RefreshIfVisible(this.IsShowMeasHistories);
            }
        }


        // 指定ページに移動できるかどうか
        private bool CanMoveSpecifiedPage(string input)
        {
            // "abc" or "0" fails, and so does "4" when TotalPage is 3.
            if (int.TryParse(input, out int page) && 1 <= page && page <= this.TotalPage)
            {
                return true;
            }
            return false;
        }

        // 指定ページに移動する。
        private void MoveSpecifiedPage(string input)
        {
            // The second parse only obtains the page number already validated by
            // CanMoveSpecifiedPage.
            if (this.CanMoveSpecifiedPage(input) && int.TryParse(input, out int page))
            {
                this.CurrentPage = page;
                this.RefreshIfVisible(this.IsShowMeasHistories);
            }
        }


        // 必要なら情報を更新する。
        private void RefreshIfVisible(bool isMeas)
        {
            // While hidden, no action starts and the list keeps its old contents. isMeas picks the
            // action on its own, not from IsShowMeasHistories.
            if (this.IsVisible)
            {
                if (isMeas)
                {
                    this._refreshMeasAction?.Start();
                }
                else
                {
                    this._refreshCorrAction?.Start();
                }
            }
        }


        // パワー測定結果履歴リストを更新する
        private void RefreshMeasCore(IDestinationHost host)
        {
            // If the host or the list is null, the method returns before anything changes, so
            // TotalPage and AllowPaging keep their old values.
            var histories = this.MeasHistories;

            if (host is null || histories is null) { return; }

            var countPerPage = Constants.Default.NumOfLaserPowerMeasurementHistoryPerPage;

            // Zero-based offset of the first record: page 3 with 20 per page gives 40.
            var index = CalcIndex(this.CurrentPage, countPerPage);

            var provider = LmCore.LoggingData.LoggingDataServiceInvoker.GetProvider(host);

            // The list is cleared and refilled inside Update; a null provider or a count of 0
            // leaves it empty and sets TotalPage to 1.
            histories.Update(target =>
            {
                target.ClearWithDispose();

                var count = provider?.GetRefinedLaserPowerMeasureLogCount() ?? 0;

                if (0 < count)
                {
                    var list = provider?.GetRefinedLaserPowerMeasureLog(index, countPerPage);

                    if (list is not null)
                    {
                        target.AddRange(list);
                    }
                }

                // TotalPage is assigned first, then AllowPaging is false exactly when it is 1. For
                // example, 45 records at 20 per page give 3 pages, and paging is allowed.
                // CurrentPage is not clamped to the new TotalPage here.
                this.AllowPaging = !(1 == (this.TotalPage = CalcTotalPage(count, countPerPage)));

                // Makes WPF query CanExecute again, so the page and export commands reflect the
                // new TotalPage and list count.
                CommandManager.InvalidateRequerySuggested();

            }, true);
        }


        // パワー補正結果履歴リストを更新する
        private void RefreshCorrCore(IDestinationHost host)
        {
            // Mirrors RefreshMeasCore for correction records and uses the same per-page constant
            // as the measurement list.
            var histories = this.CorrHistories;

            if (host is null || histories is null) { return; }

            var countPerPage = Constants.Default.NumOfLaserPowerMeasurementHistoryPerPage;

            var index = CalcIndex(this.CurrentPage, countPerPage);

            var provider = LmCore.LoggingData.LoggingDataServiceInvoker.GetProvider(host);

            histories.Update(target =>
            {
                target.ClearWithDispose();

                var count = provider?.GetRefinedLaserPowerCorrectionLogCount() ?? 0;

                if (0 < count)
                {
                    var list = provider?.GetRefinedLaserPowerCorrectionLog(index, countPerPage);

                    if (list is not null)
                    {
                        target.AddRange(list);
                    }
                }

                this.AllowPaging = !(1 == (this.TotalPage = CalcTotalPage(count, countPerPage)));

                CommandManager.InvalidateRequerySuggested();

            }, true);
        }


        /// <summary>
        /// Page 1 gives 0; a page below 1 would give a negative index.
        /// </summary>
        private static int CalcIndex(int currentPage, int countPerPage)
        {
            return (currentPage - 1) * countPerPage;
        }

        private static int CalcTotalPage(int count, int countPerPage)
        {
            // An empty log still counts as one page, so CurrentPage 1 stays valid and "1" is
            // accepted as a specified page.
            if (count == 0) { return 1; }
            // Decimal division before the ceiling avoids integer truncation: 41 records at 20 per
            // page gives 2.05, rounded up to 3.
            return (int)Math.Ceiling((decimal)count / countPerPage);
        }

        // Service 認証、または Developer 認証の場合、 true、それ以外の場合は false
        private void RefreshIsFullRemarks()
        {
            // If the service is not registered, both flags are false, so IsFullRemarks becomes
            // false.
            var manager = ServiceLocator.Instance.GetService<ISystemReservedPasswordProvider>();
            var isSignedInAsService = manager?.IsServiceMode ?? false;
            var isSignedInAsDeveloper = manager?.IsDevelopmentMode ?? false;

            this.IsFullRemarks = isSignedInAsService || isSignedInAsDeveloper;
        }

        #endregion
    }
}
