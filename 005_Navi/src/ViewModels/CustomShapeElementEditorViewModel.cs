/*
 * Edits a user-defined shape element through a CustomShapeElementEditInfo wrapper. Initialize
 * wraps the target and stores the commit callback and precondition. Apply rebuilds a
 * CustomShapeElement from the wrapper and validates it. If validation finds an error, it shows the
 * first error and keeps the window open. Otherwise it replaces the wrapper's SourceItem, calls the
 * commit callback and requests close. Cancel requests close with Cancel set to true, while a
 * successful Apply uses false.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;

using LmData.Properties;

using Navi.Messaging;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// ユーザ定義形状素材編集画面の ViewModel
    /// </summary>
    public class CustomShapeElementEditorViewModel : ViewModelBase, IWindowCloseRequester
    {
        #region フィールド
        private ICommand applyCommand;
        private ICommand cancelCommand;
        #endregion

        public CustomShapeElementEditorViewModel()
        {
        }

        #region IWindowCloseRequester
        /// <summary>
        /// ウィンドウのクローズを通知する
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        /// <summary>
        /// ページ遷移時にウィンドウを閉じるか示す値を取得する
        /// </summary>
        public bool IsClosedByPageNavigated
        {
            get { return true; }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 編集中のデータを取得または設定する
        /// </summary>
        public CustomShapeElementEditInfo EditingElement
        {
            // Reads the wrapper back from the tagged disposables, where it is stored under its
            // property name.
            get { return GetTaggedDisposable<CustomShapeElementEditInfo>(nameof(EditingElement)); }
            internal set
            {
                // The previous wrapper is removed from the tag before the new one is added, and a
                // null value just clears it. PropertyChanged is raised in both cases.
                RemoveTaggedDisposable(nameof(EditingElement));
                if (value != null)
                {
                    AddTaggedDisposable(nameof(EditingElement), value);
                }

                RaisePropertyChanged(nameof(EditingElement));
            }
        }
        #endregion

        #region コマンド
        /// <summary>
        /// 適用コマンドを取得する
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                return CreateRelayCommand(ref applyCommand,
                    p => Apply(),
                    p => CanApply());
            }
        }

        /// <summary>
        /// キャンセルコマンドを取得する
        /// </summary>
        public ICommand CancelCommand
        {
            get { return CreateRelayCommand(ref cancelCommand, p => CancelEdit()); }
        }
        #endregion

        #region 外部へ通知する処理
        /// <summary>
        /// 適用前の条件判定処理を取得または設定する
        /// </summary>
        private Func<bool> CheckPrecondition { get; set; }

        /// <summary>
        /// 設定値確定実行処理を取得または設定する
        /// </summary>
        private Action<CustomShapeElementEditInfo> CommitAction { get; set; }

        /// <summary>
        /// データの適用が可能か取得する
        /// </summary>
        /// <returns>取得結果</returns>
        private bool CanApply()
        {
            // The ternary applies to the whole && chain. A missing wrapper, source item or commit
            // callback gives false; otherwise the precondition decides, and a missing precondition
            // also gives false.
            return (EditingElement != null) && (EditingElement.SourceItem != null) && (CommitAction != null) ?
                (CheckPrecondition?.Invoke() ?? false) : false;
        }
        #endregion

        #region アクション実行
        /// <summary>
        /// データを適用する
        /// </summary>
        private void Apply()
        {
            if (!CanApply())
            {
                return;
            }

            // エディット情報から編集結果となる設定値を作成
            CustomShapeElement newElement = EditingElement.BuildEditInfo(EditingElement.SourceItem.Parent);

            // 作成した設定値に、編集元のアイテムに設定されているIDを設定する。
            // (編集情報では設定できないので、値をコピーする)
            newElement.ID = EditingElement.SourceItem.ID;

            // 入力エラー有無をチェック
            PropertyNameHelper.ValidateAll(newElement);

            // 入力エラーがある場合はエラーメッセージを表示し処理終了
            string firstError = newElement.FirstError;
            // Errors are read from the new element, so the original SourceItem is left unchanged
            // when an error is found. The early return keeps the window open.
            if (!string.IsNullOrEmpty(firstError))
            {
                var message = new ConfirmationMessage2(
                    // メッセージ
                    firstError,
                    // タイトル
                    Resources.RES_Error,
                    // アイコン
                    System.Windows.MessageBoxImage.None,
                    // ボタン
                    System.Windows.MessageBoxButton.OK,
                    // 既定ボタン
                    System.Windows.MessageBoxResult.OK);
                MessengerHelper.Raise("MK_ShowMessage", message);
                return;
            }

            // Replaced before the commit callback so the callback receives the wrapper holding the
            // rebuilt element with the copied ID.
            EditingElement.SourceItem = newElement;

            // 編集値を指定のデータに反映
            CommitAction?.Invoke(EditingElement);

            // ウィンドウを閉じる
            RaiseWindowCloseRequest(this, new CancelEventArgs());
        }

        /// <summary>
        /// 編集をキャンセルする
        /// </summary>
        private void CancelEdit()
        {
            // Setting Cancel to true tells this close apart from the one raised after Apply.
            RaiseWindowCloseRequest(this, new CancelEventArgs(true));
        }
        #endregion

        #region イベント
        /// <summary>
        /// ウィンドウのクローズを通知する
        /// </summary>
        /// <param name="sender">発行元</param>
        /// <param name="e">イベント引数</param>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            if (WindowCloseRequest != null)
            {
                WindowCloseRequest(sender, e);
            }
        }
        #endregion

        #region 初期化
        /// <summary>
        /// ユーザ定義形状素材設定を編集するためのインスタンスを初期化します。
        /// </summary>
        /// <param name="targetElement">編集元のユーザ定義形状素材設定</param>
        /// <param name="commitAction">編集値を反映する処理</param>
        /// <param name="checkPrecondition">処理を実行可能か比較する処理</param>
        internal void Initialize(CustomShapeElement targetElement, Action<CustomShapeElementEditInfo> commitAction, Func<bool> checkPrecondition)
        {
            // Each call replaces the wrapper and both callbacks; the EditingElement setter removes
            // the previous wrapper from the tagged disposables.
            EditingElement = new CustomShapeElementEditInfo(targetElement);

            CommitAction = commitAction;

            CheckPrecondition = checkPrecondition;
        }
        #endregion
    }
}
