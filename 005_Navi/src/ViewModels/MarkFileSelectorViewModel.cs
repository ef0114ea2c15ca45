/*
 * A dialog view model that lets the user pick one marking file from the list it inherits and
 * passes the choice to a delegate supplied by the caller. The caller sets SelectFileAction, and
 * optionally DefaultFileNo, then calls Initialize. On activation the view model sends a message
 * asking the view to scroll to the default row. Apply takes the first selected row, wraps its
 * number and file info in a SelectedMarkFileInfo, calls the delegate, and then raises
 * WindowCloseRequest with Cancel false. Cancel raises the same event with Cancel true. Empty rows
 * can be chosen only if the constructor allowed it.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Livet.Messaging;
using LmCore;
using LmCore.Session;
using Navi.Messaging;
using Navi.Process;

namespace Navi.ViewModels
{
    /// <summary>
    /// <see cref="Navi.Views.MarkFileSelector" /> に表示する機能を定義するViewModelです。
    /// </summary>
    public class MarkFileSelectorViewModel : MarkFileManagementViewModel, IWindowCloseRequester
    {
        #region コンストラクタ

        /// <summary>
        /// <see cref="MarkFileSelectorViewModel" /> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="allowSelectEmpty">空ファイルの選択を許可するか否か。</param>
        public MarkFileSelectorViewModel(bool allowSelectEmpty)
        {
            // Fixed for the lifetime of the instance; only CanApply reads it.
            _allowSelectEmpty = allowSelectEmpty;
        }

        #endregion コンストラクタ

        #region internalフィールド

        /// <summary>
        /// ダイアログの表示時に、デフォルトで選択する行のファイル番号を取得または設定します。
        /// </summary>
        /// <value>ファイル番号。</value>
        internal int? DefaultFileNo { private get; set; }

        /// <summary>
        /// 選択したファイルを受け取るデリゲートを取得または設定します。
        /// </summary>
        /// <value>
        /// <see cref="Navi.Process.SelectedMarkFileInfo" /> を引数に持つ <see cref="Action&lt;T&gt;" />。
        /// </value>
        internal Action<SelectedMarkFileInfo> SelectFileAction { private get; set; }

        #endregion internalフィールド

        #region メソッド

        /// <summary>
        /// このクラスのすべてのStateProperty(状態プロパティ)を初期化します。
        /// </summary>
        /// <param name="isSelectCurrentFileAsDefault">
        /// 現在編集中のファイルをデフォルトで選択するという要求があるか。
        /// </param>
        internal void Initialize(bool isSelectCurrentFileAsDefault)
        {
            // A new thumbnail viewer context is set up on every call, before the current file is
            // looked up.
            InitializeContexts(new ThumbnailViewerViewModel());

            if (isSelectCurrentFileAsDefault)
            {
                // The current file comes from the shared marking data manager. If there is no
                // current file, or it has no FileInfo, DefaultFileNo keeps whatever value was set
                // before this call. If a current file is found, it overwrites any value the caller
                // set earlier.
                var currentFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
                if (currentFile?.FileInfo != null)
                {
                    DefaultFileNo = currentFile.FileInfo.Fileno;
                }
            }
        }

        /// <summary>
        /// アクティブなとき
        /// </summary>
        protected override void Activate()
        {
            // The base activation runs first, so the rows exist before the default row is searched
            // for.
            base.Activate();

            if (DefaultFileNo != null)
            {
                // The cast cannot fail because null was ruled out just above. When no row has that
                // number, no scroll message is sent.
                var jumpTargetRow = FindFileRow((int)DefaultFileNo);
                if (jumpTargetRow != null)
                {
                    // The row is the message payload. The bool response type is declared, but the
                    // response is not read here.
                    var message = new GenericResponsiveInteractionMessage<object, bool>(jumpTargetRow);
                    RaiseMessage(GetJumpToRowMessageKey(), message);
                }
            }
        }

        #endregion メソッド

        #region protectedメソッド

        /// <summary>
        /// CurrentFileを指定してもファイルの瞬断等が原因でヒットしないケースがあるため、
        /// FileSelectorではエラーメッセージの表示を抑止する。
        /// </summary>
        /// <param name="message">表示するメッセージの情報</param>
        protected override void ShowNotFoundSpecifiedFileRow(ConfirmationMessage2 message)
        {
            // The message is sent under this dialog's own key, and the base implementation is not
            // called.
            RaiseMessage("MK_ShowMessageOnFileSelector", message);
        }

        /// <summary>
        /// <see cref="IItemsFilter&lt;T&gt;"/>を設定する操作をページに要求するための、メッセージキーを取得します。
        /// </summary>
        /// <returns>メッセージキー。</returns>
        protected override string GetFilterItemsMessageKey()
        {
            // Each of these keys belongs to the selector, so the dialog's view binds to messages
            // that are separate from the management page's.
            return "MK_FilterItemsOnFileSelector";
        }

        /// <summary>
        /// 呼び出し元に対して「指定した項目にスクロールすべき」ことを通知するメッセージのキーを取得します。
        /// </summary>
        /// <returns>メッセージのキー。</returns>
        protected override string GetJumpToRowMessageKey()
        {
            return "MK_JumpToRowOnFileSelector";
        }

        /// <summary>
        /// アンマネージリソースを解放する処理を実行します。
        /// マネージリソースの解放処理は、<paramref name="disposing"/>がtrueの場合のみに実行してください。
        /// </summary>
        /// <param name="disposing">Disposeメソッドから呼び出される場合はtrue。デストラクタから呼び出されるときはfalse。</param>
        protected override void Dispose(bool disposing)
        {
            // Runs before the base disposal on both the Dispose path and the finalizer path,
            // because disposing is not checked here.
            this.InternalAbandon();
            base.Dispose(disposing);
        }

        #endregion protectedメソッド

        #region 公開プロパティ

        /// <summary>
        /// ウィンドウのクローズが要求されたときに発生します。
        /// </summary>
        public event System.ComponentModel.CancelEventHandler WindowCloseRequest;

        /// <summary>
        /// ページナビゲーションの同期が行われたことにより、
        /// ウィンドウが閉じられたのかどうか。
        /// <para>MarkFileSelectorでは常にtrue</para>
        /// </summary>
        public bool IsClosedByPageNavigated
        {
            // Always true.
            get { return true; }
        }

        /// <summary>
        /// 適用コマンドを取得します。
        /// </summary>
        /// <value>取得した適用コマンド。</value>
        public ICommand ApplyCommand
        {
            get
            {
                // The command is stored through the ref field, and its can-execute test is
                // CanApply.
                return this.CreateRelayCommand(ref this.applyCommand, p => Apply(), p => CanApply());
            }
        }

        /// <summary>
        /// キャンセルコマンドを取得します。
        /// </summary>
        /// <value>取得したキャンセルコマンド。</value>
        public ICommand CancelCommand
        {
            get
            {
                // No can-execute predicate is passed, so cancelling is not gated by CanApply.
                return this.CreateRelayCommand(ref this.cancelCommand, p => Cancel());
            }
        }

        #endregion 公開プロパティ

        #region プライベートフィールド

        /// <summary>
        /// 空ファイルの選択を許可するか否か。
        /// </summary>
        private readonly bool _allowSelectEmpty;

        /// <summary>
        /// 適用コマンドのインスタンス
        /// </summary>
        private ICommand applyCommand;

        /// <summary>
        /// キャンセルコマンドのインスタンス
        /// </summary>
        private ICommand cancelCommand;

        #endregion プライベートフィールド

        #region プライベートメソッド

        /// <summary>
        /// 適用できるかどうかを判定します。
        /// </summary>
        /// <returns>実行して良い場合は true、それ以外は false。</returns>
        private bool CanApply()
        {
            // Without a delegate there is nowhere to send the choice, so applying is refused.
            if (SelectFileAction == null)
            {
                return false;
            }
            var selected = SelectedFiles;
            // A null selection and an empty selection are treated alike.
            if (selected == null || 0 >= selected.Count)
            {
                return false;
            }
            var first = selected.First();
            // Only the first selected row decides. For example, with _allowSelectEmpty false and
            // that row empty, the result is false.
            return first != null && (_allowSelectEmpty || !first.IsEmpty);
        }

        /// <summary>
        /// 適用します。
        /// </summary>
        private void Apply()
        {
            // The check runs again because the command can be executed without its can-execute
            // state being queried first.
            if (!CanApply())
            {
                return;
            }
            var selected = SelectedFiles;
            if (selected == null)
            {
                return;
            }
            // Any further selected rows are ignored.
            var first = selected.First();
            var selectedFileInfo = new SelectedMarkFileInfo(first.InnerFileno, first.FileInfo);
            // The delegate runs before the close request, so the caller receives the choice while
            // the dialog is still open.
            SelectFileAction(selectedFileInfo);
            // Cancel false marks the close as an accepted selection.
            RaiseWindowCloseRequest(this, new System.ComponentModel.CancelEventArgs(false));
        }

        /// <summary>
        /// キャンセルします。
        /// </summary>
        private void Cancel()
        {
            // Cancel true marks the close as cancelled, and the delegate is not called.
            RaiseWindowCloseRequest(this, new System.ComponentModel.CancelEventArgs(true));
        }

        /// <summary>
        /// <see cref="IWindowCloseRequester.WindowCloseRequest" /> を発生させます。
        /// </summary>
        /// <param name="sender">イベントの発生源。</param>
        /// <param name="e">イベントの情報。</param>
        private void RaiseWindowCloseRequest(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // If there are no subscribers, nothing happens.
            WindowCloseRequest?.Invoke(sender, e);
        }

        #endregion プライベートメソッド
    }
}
