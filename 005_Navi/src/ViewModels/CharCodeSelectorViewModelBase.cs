/*
 * Base for a dialog where the user picks a code type from a list and applies it to a marking
 * object. Initialize resets the list and selection; when both source and descriptor are given, the
 * derived class fills TargetCodes and then chooses a default. Apply hands the selection to
 * ApplyCodeAction and raises WindowCloseRequest with Cancel false, while Cancel raises it with
 * Cancel true. A counter set to 1 during Initialize, Apply and Cancel blocks re-entry and makes
 * both commands report that they cannot execute.
 */
using LmCore.MarkingData;
using Navi.Utilities;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Input;

namespace Navi.ViewModels
{
    /// <summary>
    /// コードタイプの選択ViewModelのベースを表します。
    /// </summary>
    /// <typeparam name="TSource">コードタイプが設定されているオブジェクトの型。</typeparam>
    /// <typeparam name="TItem">コードタイプの型。</typeparam>
    public abstract class CharCodeSelectorViewModelBase<TSource, TItem> : ViewModelBase, IWindowCloseRequester
        where TSource : MarkingDataBase
        where TItem : CharCodeViewModel
    {
        /// <summary>
        /// Replaced with a new collection on every Initialize.
        /// </summary>
        private DispatcherCollectionEx<TItem> _targetCodes;
        private TItem selectedCode;

        /// <summary>
        /// Only ever 0 or 1, written with Interlocked.Exchange and read with Interlocked.Read; any
        /// nonzero value means an operation is running.
        /// </summary>
        private long isInProgressCount = 0L;

        /// <summary>
        /// Listeners tell the outcome from the Cancel flag: false after Apply, true after Cancel.
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        public CharCodeSelectorViewModelBase()
            : base()
        {
        }

        /// <summary>
        /// ページの遷移時に閉じる必要があるか否かの値を取得します。
        /// </summary>
        public bool IsClosedByPageNavigated
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 対象となるコードタイプのコレクションを取得します。
        /// </summary>
        public DispatcherCollectionEx<TItem> TargetCodes
        {
            get { return this._targetCodes; }
            private set
            {
                this.SetPropertyValue(value, ref this._targetCodes, () =>
                {
                    this._targetCodes.Abandon(() => this._targetCodes = null);
                }, true);
            }
        }

        /// <summary>
        /// 選択されたコードタイプを取得します。
        /// </summary>
        public TItem SelectedCode
        {
            get { return this.selectedCode; }
            set { this.SetPropertyValue(value, ref this.selectedCode); }
        }

        /// <summary>
        /// 初期化エラーメッセージを取得または設定します。
        /// </summary>
        internal string InitErrorMessage { get; set; }

        /// <summary>
        /// 事前条件チェックのデリゲートを取得または設定します。
        /// </summary>
        internal Func<bool> CheckPrecondition { private get; set; }

        /// <summary>
        /// コードタイプを適用するアクションを取得または設定します。
        /// </summary>
        internal Action<TItem> ApplyCodeAction { private get; set; }

        #region ApplyCommand

        ICommand applyCommand;

        public ICommand ApplyCommand
        {
            get
            {
                // CanApply serves as the can-execute check, so the OK button is disabled under the
                // same conditions that make Apply return early.
                return this.CreateRelayCommand(ref this.applyCommand, p =>
                {
                    this.Apply();
                }
                , p =>
                {
                    return this.CanApply();
                });
            }
        }

        #endregion // ApplyCommand

        #region CancelCommand

        ICommand cancelCommand;

        public ICommand CancelCommand
        {
            get
            {
                return this.CreateRelayCommand(ref this.cancelCommand, p =>
                {
                    this.Cancel();
                }
                , p =>
                {
                    return this.CanCancel();
                });
            }
        }

        #endregion // CancelCommand

        /// <summary>
        /// 処理中か否かの値を取得します。
        /// </summary>
        private bool IsInProgress
        {
            get
            {
                // Interlocked.Read gives an atomic read of the 64-bit counter.
                return Interlocked.Read(ref this.isInProgressCount) != 0L;
            }
        }

        /// <summary>
        /// 初期化処理を行います。
        /// </summary>
        /// <param name="source">コードタイプが設定されているオブジェクト。</param>
        /// <param name="descriptor">コードタイプに相当するプロパティ。</param>
        internal void Initialize(TSource source, PropertyDescriptor descriptor)
        {
            // A call made while another operation is running returns without touching the list or
            // selection.
            if (this.IsInProgress)
            {
                return;
            }
            try
            {
                // The flag is raised before the list is rebuilt so that both commands report false
                // meanwhile. The finally block clears it even if a derived method throws.
                Interlocked.Exchange(ref this.isInProgressCount, 1);

                // The list is emptied and the selection cleared even when source or descriptor is
                // null, which leaves an empty list.
                this.TargetCodes = new DispatcherCollectionEx<TItem>();
                this.SelectedCode = null;

                if ((source != null) && (descriptor != null))
                {
                    // Codes are created first so that SetDefaultSelectedCode can pick one from the
                    // new list.
                    this.CreateTargetCodes(source, descriptor);
                    this.SetDefaultSelectedCode(source, descriptor);
                }
            }
            finally
            {
                Interlocked.Exchange(ref this.isInProgressCount, 0L);
            }
        }

        /// <summary>
        /// コードタイプを作成します。
        /// </summary>
        /// <param name="source">コードタイプが設定されているオブジェクト。</param>
        /// <param name="descriptor">コードタイプに相当するプロパティ。</param>
        protected abstract void CreateTargetCodes(TSource source, PropertyDescriptor descriptor);

        /// <summary>
        /// デフォルトのコードタイプを選択状態にします。
        /// </summary>
        /// <param name="source">コードタイプが設定されているオブジェクト。</param>
        /// <param name="descriptor">コードタイプに相当するプロパティ。</param>
        protected abstract void SetDefaultSelectedCode(TSource source, PropertyDescriptor descriptor);

        /// <summary>
        /// OKボタン押下が可能か否かの値を取得します。
        /// </summary>
        /// <returns>コードタイプを設定可能な場合はtrue。それ以外はfalse。</returns>
        private bool CanApply()
        {
            if (this.IsInProgress)
            {
                return false;
            }
            if (this.ApplyCodeAction == null)
            {
                return false;
            }
            if (this.SelectedCode == null)
            {
                return false;
            }

            // A missing CheckPrecondition gives null here, which fails the comparison. Applying
            // therefore needs a precondition delegate that returns true.
            bool? result = this.CheckPrecondition?.Invoke();
            return (result == true);
        }

        /// <summary>
        /// OKボタン押下処理を行います。
        /// </summary>
        private void Apply()
        {
            // Rechecked because the command can be executed after its can-execute state was last
            // evaluated.
            if (!this.CanApply())
            {
                return;
            }

            try
            {
                Interlocked.Exchange(ref this.isInProgressCount, 1);

                // CanApply already ensured SelectedCode is set; TargetCodes is checked here as
                // well before the action runs.
                if ((this.TargetCodes != null) && (this.SelectedCode != null))
                {
                    this.ApplyCodeAction?.Invoke(this.SelectedCode);
                }

                // The close request follows the apply action; if the action throws, it is not
                // raised, and the finally block still clears the flag.
                this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
            }
            finally
            {
                Interlocked.Exchange(ref this.isInProgressCount, 0L);
            }
        }

        /// <summary>
        /// キャンセルボタンが押下可能か否かの値を取得します。
        /// </summary>
        /// <returns>処理が実施されていない場合はtrue。それ以外はfalse。</returns>
        private bool CanCancel()
        {
            // Cancel is allowed whenever no Initialize, Apply or Cancel is in progress.
            return (!this.IsInProgress);
        }

        /// <summary>
        /// キャンセルボタン押下処理を行います。
        /// </summary>
        private void Cancel()
        {
            if (!this.CanCancel())
            {
                return;
            }

            try
            {
                Interlocked.Exchange(ref this.isInProgressCount, 1);

                // Cancel true marks the close as a cancellation, with no apply action run.
                this.RaiseWindowCloseRequest(this, new CancelEventArgs(true));
            }
            finally
            {
                Interlocked.Exchange(ref this.isInProgressCount, 0L);
            }
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            // With no subscribers nothing happens and the dialog stays open.
            this.WindowCloseRequest?.Invoke(sender, e);
        }
    }
}
