/*
 * Dialog variant of the logo list that the logo editing screen uses to pick a file. It always
 * hides TtdFile rows through a permanent filter, sends its dialog, filter and jump-to-row messages
 * to keys ending in OnLogoSelector, and on activation moves the focus to DefaultFileName. The
 * owner sets CheckPrecondition, SelectFileAction and DefaultFileName. Apply passes the first
 * selected ResourceFile to SelectFileAction and then raises WindowCloseRequest with Cancel set to
 * false; Cancel raises it with Cancel set to true.
 */
namespace Navi.ViewModels
{
    using System;
    using System.Linq;
    using System.Windows.Input;
    using global::Navi.Process;
    using global::Navi.Utilities;
    using Livet;
    using LmCore.MarkingData;
    using LmCore.Session;

    /// <summary>
    /// <see cref="LogoFileManagementViewModel"/>の派生クラスです。
    /// ロゴファイル編集画面向けにファイル管理・選択機能を提供します。
    /// </summary>
    public class LogoFileSelectorViewModel : LogoFileManagementViewModel, IWindowCloseRequester
    {
        /// <summary>
        /// 生成済みの<see cref="ApplyCommand"/>。
        /// </summary>
        private ICommand applyCommand;

        /// <summary>
        /// 生成済みの<see cref="CancelCommand"/>。
        /// </summary>
        private ICommand cancelCommand;

        /// <summary>
        /// <see cref="ResourceFile.FileType"/>が<see cref="LmFileType.TtdFile"/>のファイル、
        /// すなわち専用ロゴを除いてフィルタリングを行うPredicate。
        /// </summary>
        private Predicate<object> ttdFileFilter;

        /// <summary>
        /// 既定のオブジェクトを使用して、オブジェクトのインスタンスを初期化します。
        /// </summary>
        public LogoFileSelectorViewModel()
            : base()
        {
        }

        /// <summary>
        /// ウィンドウを閉じる要求が行われる際に発生するイベントです。
        /// </summary>
        public event System.ComponentModel.CancelEventHandler WindowCloseRequest;

        /// <summary>
        /// ページ遷移により<see cref="LmCore.UI.PageFactoryBase{TPageKind}"/>によって
        /// ViewModelがDisposeで閉じられたかどうか。
        /// ページ遷移による場合は、スクロール位置の保存やFilterCommandの呼び出し保存などをしないように制御する。
        /// </summary>
        /// <remarks>
        /// 常に<see langword="true"/>を返します。
        /// </remarks>
        public bool IsClosedByPageNavigated
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// OKボタンを表します。
        /// </summary>
        public ICommand ApplyCommand => this.CreateRelayCommand(ref this.applyCommand, p => this.Apply(), p => this.CanApply());

        /// <summary>
        /// キャンセルボタンを表します。
        /// </summary>
        public ICommand CancelCommand => this.CreateRelayCommand(ref this.cancelCommand, p => this.Cancel());

        /// <summary>
        /// OKボタンの有効条件を表します。
        /// </summary>
        internal Func<bool> CheckPrecondition { private get; set; }

        /// <summary>
        /// 選択したロゴファイルをロゴ編集画面で使用する処理です。
        /// </summary>
        internal Action<ResourceFile> SelectFileAction { private get; set; }

        /// <summary>
        /// 初期状態でフォーカスを当てるファイルのファイル名
        /// </summary>
        internal string DefaultFileName { private get; set; }

        /// <summary>
        /// <see cref="LmCore.UI.PageFactoryBase{TPageKind}"/>から
        /// ViewModelが開かれ、
        /// <see cref="FrameworkFunctionViewModelBase.IsActive"/>が
        /// <see langword="true"/>になった時に実行する処理を記述します。
        /// </summary>
        protected override void Activate()
        {
            base.Activate();

            // DefaultFileName is matched against display names; when it is null or empty, or no
            // row matches, no focus request is sent.
            var focusRow = FindFileRow(DefaultFileName);
            if (focusRow != null)
            {
                // The jump is queued on the UI dispatcher, so it runs after the current call has
                // returned.
                DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
                {
                    var msg = new Livet.Messaging.GenericResponsiveInteractionMessage<object, bool>(focusRow);
                    RaiseMessage(GetJumpToRowMessageKey(), msg);
                }));
            }
        }

        /// <summary>
        /// 常設フィルター条件のPredicateを生成します。
        /// </summary>
        /// <returns>常設フィルター条件</returns>
        protected override Predicate<object> CreatePermanentFilterPredicate()
        {
            // The predicate is built once and cached. Building it with empty text works because
            // CanFilterEmptyText returns true for ExcludeTtdFile.
            if (this.ttdFileFilter == null)
            {
                this.ttdFileFilter = LogoFileManagementViewFilterFactory.GetInstance()
                                        .CreateFilter(LogoFileManagementViewFilterType.ExcludeTtdFile, string.Empty);
            }

            return this.ttdFileFilter;
        }

        /// <summary>
        /// 現在適用している絞り込み条件を、表示中のファイル一覧に適用するために
        /// 使用するメッセージのキー名を取得します。
        /// </summary>
        /// <returns>絞り込み条件の適用メッセージのキー名</returns>
        protected override string GetFilterItemsMessageKey()
        {
            return "MK_FilterItemsOnLogoSelector";
        }

        /// <summary>
        /// 指定した行を表示するために使用するメッセージのキー名を取得します。
        /// </summary>
        /// <returns>行の表示メッセージのキー名</returns>
        protected override string GetJumpToRowMessageKey()
        {
            return "MK_JumpToRowOnLogoSelector";
        }

        /// <summary>
        /// ファイルのインポート処理を行う<see cref="LogoFileImportProcess"/>を生成します。
        /// </summary>
        /// <returns>ファイルのインポート処理を行う<see cref="LogoFileImportProcess"/></returns>
        internal override Process.LogoFileImportProcess CreateFileImportProcess()
        {
            // Unlike the base class, this uses CreateMessengerProxy, and each token is mapped to a
            // selector-specific key so the dialogs open over this window.
            var messenger = this.CreateMessengerProxy();
            messenger.Register(Process.LogoFileImportProcessToken.Confirm, "MK_ShowMessageOnLogoSelector");
            messenger.Register(Process.LogoFileImportProcessToken.OpenFile, "MK_ShowOpenFileDialogOnLogoSelector");
            messenger.Register(Process.LogoFileImportProcessToken.CompatModel, "MK_ShowOldFileConversionTargetModelSelectorOnLogoSelector");
            messenger.Register(Process.LogoFileImportProcessToken.LogoConv, "MK_ShowVecExFileConverterOnLogoSelector");
            messenger.Register(Process.LogoFileImportProcessToken.Rename, "MK_ShowSimpleTextEditorOnLogoSelector");
            var proc = new Process.LogoFileImportProcess(messenger);

            return proc;
        }

        /// <summary>
        /// ファイルのエクスポート処理を行う<see cref="NaviFileExportProcess"/>を生成します。
        /// </summary>
        /// <returns>ファイルのエクスポート処理を行う<see cref="NaviFileExportProcess"/></returns>
        internal override NaviFileExportProcess CreateFileExportProcess()
        {
            // Export dialogs are routed to selector-specific keys in the same way.
            var messenger = this.CreateMessengerProxy();
            messenger.Register(Process.WinFileSaveProcessToken.Confirm, "MK_ShowMessageOnLogoSelector");
            messenger.Register(Process.WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialogOnLogoSelector");
            var proc = new NaviFileExportProcess(messenger);

            return proc;
        }

        /// <summary>
        /// <see cref="ApplyCommand"/>のCanExecuteが呼び出された時に実行する判定処理を表します。
        /// </summary>
        /// <returns>実行可能なら<see langword="true"/></returns>
        private bool CanApply()
        {
            // Both delegates must be set by the owner; while either is missing, the OK button
            // stays disabled.
            if (this.CheckPrecondition == null || this.SelectFileAction == null)
            {
                return false;
            }

            // The owner's own condition is checked before the selection is looked at.
            if (false == this.CheckPrecondition())
            {
                return false;
            }

            // 先頭の選択項目を使用。
            var selected = this.SelectedFiles;
            // Unlike copy or edit, several selected rows are allowed, but only the first one is
            // used.
            if (selected == null || 0 >= selected.Count)
            {
                return false;
            }

            var row = selected.First();
            // Only resource rows can be handed to SelectFileAction.
            return row.File is ResourceFile;
        }

        /// <summary>
        /// <see cref="ApplyCommand"/>が実行された時に呼び出される処理です。
        /// </summary>
        private void Apply()
        {
            // The check is repeated because Execute can be called without CanExecute having been
            // consulted first.
            if (!this.CanApply())
            {
                return;
            }

            var selected = this.SelectedFiles;
            if (selected == null)
            {
                return;
            }

            // 先頭の選択項目を使用。
            var f = selected.First();

            // 受け手であるロゴ編集画面側の処理で、許容可能なフォーマットかどうかのチェックを行う。
            this.SelectFileAction(f.File as ResourceFile);

            // The close request is raised only after SelectFileAction has returned, with Cancel
            // false to mark it as a confirmed choice.
            this.RaiseWindowCloseRequest(this, new System.ComponentModel.CancelEventArgs(false));
        }

        /// <summary>
        /// <see cref="CancelCommand"/>が実行された時に呼び出される処理です。
        /// </summary>
        private void Cancel()
        {
            // Closing with Cancel true leaves SelectFileAction uncalled.
            this.RaiseWindowCloseRequest(this, new System.ComponentModel.CancelEventArgs(cancel: true));
        }

        /// <summary>
        /// <see cref="WindowCloseRequest"/>イベントを発生させます。
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void RaiseWindowCloseRequest(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With no subscribers, nothing happens and the window stays open.
            this.WindowCloseRequest?.Invoke(sender, e);
        }
    }
}
