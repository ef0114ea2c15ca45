/*
 * Backs a small text-input dialog whose behaviour the caller plugs in through callbacks. Applying
 * runs in stages: CanApply requires an EditCommand and a CheckPrecondition that returns true. An
 * optional ValidateText callback then fills a SimpleTextValidationResult that can cancel the
 * dialog, reject the text with a message, or reject it and restore earlier text. Only accepted
 * text goes to EditCommand in a SimpleTextCommitResult. Rejected text keeps the dialog open, while
 * a commit closes it with Cancel false even when the commit reports failure, after raising any
 * error. Messages reach the view by key through RaiseMessage, and activation asks the view to
 * select all text.
 */
using LmCore.Utility;
using Livet.Messaging;
using LmData.Properties;
using Navi.Messaging;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Navi.ViewModels
{
    /// <summary>
    /// 文字列検証結果の読み取り専用データ構造を表します。
    /// </summary>
    internal class SimpleTextValidationResult
    {
        /// <summary>
        /// A result starts valid, so a validator that finds nothing wrong (or does nothing) lets
        /// the text through.
        /// </summary>
        internal SimpleTextValidationResult(string inputText)
        {
            InputText = inputText;
            RollbackText = string.Empty;
            IsValid = true;
            IsCancel = false;
            IsRollback = false;
            ErrorMessage = string.Empty;
        }

        /// <summary>
        /// Fixed at construction, so a validator or editor can read the submitted text but not
        /// replace it; the only way to alter the text is RollbackText, applied when the result is
        /// invalid and IsRollback is set.
        /// </summary>
        internal string InputText { get; private set; }

        /// <summary>
        /// Applied to the editor only when IsValid is false and IsRollback is true; otherwise
        /// ignored.
        /// </summary>
        internal string RollbackText { get; set; }

        internal bool IsValid { get; set; }

        /// <summary>
        /// Checked before IsValid: a validator that sets it closes the dialog as cancelled whatever
        /// else it set.
        /// </summary>
        internal bool IsCancel { get; set; }

        internal string ErrorMessage { get; set; }

        internal bool IsRollback { get; set; }
    }

    /// <summary>
    /// 文字列編集結果の読み取り専用データ構造を表します。
    /// </summary>
    internal class SimpleTextCommitResult
    {
        internal SimpleTextCommitResult(string inputText)
        {
            InputText = inputText;
            // Starts as success, so an editor that reports nothing lets the dialog close without
            // an error message.
            IsFailed = false;
            ErrorMessage = string.Empty;
        }

        internal string InputText { get; private set; }

        internal bool IsFailed { get; set; }

        internal string ErrorMessage { get; set; }
    }

    /// <summary>
    /// シンプルな文字列編集ダイアログを表すビュー モデルです。
    /// </summary>
    public class SimpleTextEditorViewModel : ViewModelBase, IWindowCloseRequester, ISupportContentActivation
    {
        private string description = string.Empty;
        private string inputText = string.Empty;
        /// <summary>
        /// Button labels come from resources; the private setters keep them from being changed
        /// outside the class.
        /// </summary>
        private string applyName = Resources.RES_OkButtonContent;
        private string canlceName = Resources.RES_Cancel;
        private ICommand? applyCommand;
        private ICommand? cancelCommand;
        private ICommand? activateCommand;
        private bool isActivated;

        /// <summary>
        /// <see cref="SimpleTextEditorViewModel"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="desc">文字列編集に関する説明</param>
        public SimpleTextEditorViewModel(string desc)
        {
            Description = desc;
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
        /// 説明文を取得します。
        /// </summary>
        public string Description
        {
            get => description;
            private set
            {
                SetPropertyValue(value, ref description, nameof(Description));
            }
        }

        /// <summary>
        /// 入力された文字列を取得または設定します。
        /// </summary>
        public string InputText
        {
            get => inputText;
            set
            {
                SetPropertyValue(value, ref inputText, nameof(InputText));
            }
        }

        /// <summary>
        /// 「はい」ボタンの文字列ラベルを取得または設定します。
        /// </summary>
        public string ApplyName
        {
            get => applyName;
            private set
            {
                SetPropertyValue(value, ref applyName, nameof(ApplyName));
            }
        }

        /// <summary>
        /// 「いいえ」ボタンの文字列ラベルを取得または設定します。
        /// </summary>
        public string CancelName
        {
            get => canlceName;
            private set
            {
                SetPropertyValue(value, ref canlceName, nameof(CancelName));
            }
        }

        /// <summary>
        /// Optional; when null, every text passes straight on to EditCommand.
        /// </summary>
        internal Action<SimpleTextValidationResult>? ValidateText
        {
            private get;
            set;
        }

        /// <summary>
        /// While unset, the apply command stays disabled, because CanApply turns a missing answer
        /// into false.
        /// </summary>
        internal Func<bool>? CheckPrecondition
        {
            private get;
            set;
        }

        /// <summary>
        /// Required: without it CanApply returns false, so the dialog can only be cancelled.
        /// </summary>
        internal Action<SimpleTextCommitResult>? EditCommand
        {
            private get;
            set;
        }

        /// <summary>
        /// ビュー側に公開する<see cref="ConfirmationMessage"/>の確認結果を反映するコマンドを取得します。
        /// </summary>
        public ICommand ApplyCommand =>
            CreateRelayCommand(ref applyCommand, p => Apply(), p => CanApply());

        /// <summary>
        /// ビュー側に公開する取消コマンドを取得します。
        /// </summary>
        public ICommand CancelCommand =>
            CreateRelayCommand(ref cancelCommand, p => Cancel());

        /// <summary>
        /// 表示されているダイアログを更新するコマンドを取得します。
        /// </summary>
        public ICommand ActivateCommand =>
            CreateRelayCommand(ref activateCommand, p => Activate());

        /// <summary>
        /// 表示しているダイアログがアクティブなタブに存在するかどうかを取得または設定します。
        /// </summary>
        public bool IsActivated
        {
            get => isActivated;
            set => isActivated = value;
        }

        internal bool? ShowConfirm(ConfirmationMessage2 message)
        {
            ThrowIf.Null(message, nameof(message));

            // The key must match the one the view's messenger listens for; a null reply from
            // GetMessageResponse yields null here.
            var resMsg = GetMessageResponse("MK_ShowMessageOnSimpleTextEditor", message);

            return resMsg?.Response;
        }

        // 反映できるかどうかを返します。
        private bool CanApply()
        {
            if (EditCommand is null)
            {
                return false;
            }

            return CheckPrecondition?.Invoke() ?? false;
        }

        // 「はい」コマンドを実行します。
        private void Apply()
        {
            // Re-checks because Execute can be reached without a prior CanExecute query.
            if (!CanApply())
            {
                return;
            }

            var canApply = true;

            if (ValidateText is not null)
            {
                var res1 = new SimpleTextValidationResult(InputText);
                ValidateText(res1);

                if (res1.IsCancel)
                {
                    Cancel();
                    return;
                }

                if (!res1.IsValid)
                {
                    // Covers a callback that wrote null despite the non-nullable type; an empty
                    // message means the text is rejected without any message.
                    var message = res1.ErrorMessage ?? string.Empty;

                    if (!string.IsNullOrEmpty(message))
                    {
                        RaiseMessage("MK_ShowMessageOnSimpleTextEditor", ConfirmationMessage2.CreateError(message));
                    }

                    // Keeps the dialog open so the user can correct the input.
                    canApply = false;

                    if (res1.IsRollback)
                    {
                        // Runs after the error is raised; for example, rejecting "abc" with
                        // RollbackText "ab" puts "ab" back in the box.
                        InputText = res1.RollbackText;
                    }
                }
            }

            if (canApply)
            {
                var res2 = new SimpleTextCommitResult(InputText);
                EditCommand?.Invoke(res2);

                if (res2.IsFailed)
                {
                    var message = res2.ErrorMessage ?? string.Empty;

                    if (!string.IsNullOrEmpty(message))
                    {
                        RaiseMessage("MK_ShowMessageOnSimpleTextEditor", ConfirmationMessage2.CreateError(message));
                    }
                }

                // Reached whether or not the commit failed, so a failed edit still closes the
                // window after its error message is raised.
                RaiseWindowCloseRequest(this, new CancelEventArgs(cancel: false));
            }
        }

        // 「いいえ」コマンドを実行します。
        private void Cancel()
        {
            RaiseWindowCloseRequest(this, new CancelEventArgs(cancel: true));
        }

        // 文字列編集ダイアログ前面アクティベート処理
        private void Activate()
        {
            // Sent on each activation; the key must match the one the view's messenger listens
            // for.
            RaiseMessage("MK_SelectAllText", new InteractionMessage());
        }

        private void RaiseWindowCloseRequest(object? sender, CancelEventArgs e)
        {
            // 外部からの終了を要求されたことを通知する
            WindowCloseRequest?.Invoke(sender, e);
        }
    }
}
