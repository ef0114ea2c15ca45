/*
 * Backs a progress dialog whose state the caller sets through internal setters: the description,
 * the progress range and value, and flags for indeterminate or hidden progress, all bound by the
 * view. The two buttons reach the caller in different ways. The cancel command runs the
 * CancelAction callback supplied by the caller. The close command and ForceClose raise
 * WindowCloseRequest with a CancelEventArgs whose Cancel flag the listener reads. When the view
 * reports that the window has closed, ClosedAction runs whatever the CloseReason, and AllowAny is
 * kept in step with AllowCancel and AllowClose.
 */
using LmCore.Utility;
using Livet.Messaging;
using Navi.Messaging;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Navi.ViewModels
{
    /// <summary>
    /// 進捗情報ダイアログを表すビュー モデルです。
    /// </summary>
    public class ProgressViewModel : ViewModelBase, IWindowCloseRequester, IWindowClosedHandler
    {
        private int _minProgress;
        private int _progressValue;
        /// <summary>
        /// The range defaults to 0..100, so a caller that only sets ProgressValue can treat it as a
        /// percentage.
        /// </summary>
        private int _maxProgress = 100;
        private bool _isIndeterminate;
        private bool _isHideProgress;
        /// <summary>
        /// Derived state: recomputed by UpdateAllowAny whenever either of the two flags below is
        /// written, and not settable from outside the class.
        /// </summary>
        private bool _allowAny;
        private bool _allowCancel;
        private bool _allowClose;
        private string _description = string.Empty;
        private ICommand? _cancelCommand;
        private ICommand? _closeCommand;

        // ビュー側からの通知を受け取るインスタンス
        void IWindowClosedHandler.WindowClosed(CloseReason closeReason)
        {
            // 画面クローズサブルーチンを実行する
            ClosedAction?.Invoke();
        }

        /// <summary>
        /// 外部からウィンドウのクローズを要求された際に発生するイベントです。
        /// </summary>
        public event CancelEventHandler? WindowCloseRequest;

        /// <summary>
        /// ページ遷移でクローズする設定になっているかどうかを表す読み取り専用プロパティです。
        /// </summary>
        public bool IsClosedByPageNavigated => true;

        /// <summary>
        /// 実行状況を表す説明文を取得します。
        /// </summary>
        public string Description
        {
            get => _description;
            internal set
            {
                SetPropertyValue(value, ref _description, nameof(Description));
            }
        }

        /// <summary>
        /// 実行状況を表す進捗バーの最小値を取得します。
        /// </summary>
        public int MinProgress
        {
            get => _minProgress;
            internal set => SetPropertyValue(value, ref _minProgress, nameof(MinProgress));
        }

        /// <summary>
        /// 実行状況を表す進捗バーの最大値を取得します。
        /// </summary>
        public int MaxProgress
        {
            get => _maxProgress;
            internal set => SetPropertyValue(value, ref _maxProgress, nameof(MaxProgress));
        }

        /// <summary>
        /// 実行状況を表す進捗値取得します。
        /// </summary>
        public int ProgressValue
        {
            get => _progressValue;
            internal set => SetPropertyValue(value, ref _progressValue, nameof(ProgressValue));
        }

        /// <summary>
        /// 実行状況を表す進捗値が不定状態かどうかを取得します。
        /// </summary>
        public bool IsIndeterminate
        {
            get => _isIndeterminate;
            internal set => SetPropertyValue(value, ref _isIndeterminate, nameof(IsIndeterminate));
        }

        /// <summary>
        /// 実行状況を表す進捗バーを非表示にするかどうかを取得します。
        /// </summary>
        public bool IsHideProgress
        {
            get => _isHideProgress;
            internal set => SetPropertyValue(value, ref _isHideProgress, nameof(IsHideProgress));
        }

        /// <summary>
        /// ユーザーのキャンセル、強制クローズができるかどうかを取得します。
        /// </summary>
        public bool AllowAny
        {
            get => _allowAny;
            private set => SetPropertyValue(value, ref _allowAny, nameof(AllowAny));
        }

        /// <summary>
        /// 終了ボタンを有効にするかどうかを取得します。
        /// </summary>
        public bool AllowCancel
        {
            get => _allowCancel;
            internal set
            {
                SetPropertyValue(value, ref _allowCancel, nameof(AllowCancel));
                // Recomputed after each write so AllowAny reflects the new value; for example
                // AllowCancel false with AllowClose true gives AllowAny true.
                UpdateAllowAny();
            }
        }

        /// <summary>
        /// 中止ボタンを有効にするかどうかを取得します。
        /// </summary>
        public bool AllowClose
        {
            get => _allowClose;
            internal set
            {
                SetPropertyValue(value, ref _allowClose, nameof(AllowClose));
                UpdateAllowAny();
            }
        }

        /// <summary>
        /// ビュー側に公開する終了コマンドを取得します。
        /// </summary>
        public ICommand CancelCommand =>
            CreateRelayCommand(ref _cancelCommand, p => Cancel(), p => CanCancel());

        /// <summary>
        /// ビュー側に公開する中止コマンドを取得します。
        /// </summary>
        public ICommand CloseCommand =>
            CreateRelayCommand(ref _closeCommand, p => Close());

        /// <summary>
        /// Set by the caller; whether it is null alone decides if the cancel command can execute,
        /// independently of AllowCancel.
        /// </summary>
        internal Action? CancelAction
        {
            private get;
            set;
        }

        /// <summary>
        /// Invoked from WindowClosed for every close reason, including closes started through Close
        /// or ForceClose.
        /// </summary>
        internal Action? ClosedAction
        {
            private get;
            set;
        }

        private void UpdateAllowAny()
        {
            // True when at least one of the two buttons is allowed; both false gives false.
            AllowAny = AllowCancel || AllowClose;
        }

        // 終了コマンドが押下できるかどうかを返します。
        private bool CanCancel()
        {
            return CancelAction is not null;
        }

        // 終了コマンドを実行します。
        private void Cancel()
        {
            // Guards against Execute being called while CanExecute would say no; it also ensures
            // the null-forgiving call below never sees a null action.
            if (!CanCancel())
            {
                return;
            }

            CancelAction!();
        }

        // 中止コマンドを実行します。
        private void Close()
        {
            // ウィンドウのクローズを要求する
            RaiseWindowCloseRequest(this, new CancelEventArgs(cancel: true));
        }

        // 強制クローズを要求する
        internal void ForceClose(bool isCancel)
        {
            // Unlike the close command, which always passes cancel: true, the caller chooses the
            // flag here, and the subscribed listener decides what it means.
            RaiseWindowCloseRequest(this, new CancelEventArgs(cancel: isCancel));
        }

        /// <summary>
        /// When no view has subscribed, the request is dropped and nothing closes.
        /// </summary>
        private void RaiseWindowCloseRequest(object? sender, CancelEventArgs e)
        {
            // 外部からの終了を要求されたことを通知する
            WindowCloseRequest?.Invoke(sender, e);
        }
    }
}
