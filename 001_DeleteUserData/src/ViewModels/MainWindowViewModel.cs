/*
 * Drives the main window. On construction it searches for a laser marker and shows a start page.
 * The start command then opens a session, may ask for a password, asks for confirmation, runs the
 * erase on a BackgroundWorker under a progress dialog, and finally switches to the end page.
 * Dialogs are shown by raising keyed Livet messages through ViewModelBase, and the view's handling
 * of each key decides when the raising call returns. The initializeResult field carries the
 * outcome, from either BeginSession or the worker, to the end page.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using DeleteUserData.Controllers;
using DeleteUserData.Properties;
using DeleteUserData.Utility;
using DeleteUserData.ViewModels.Commands;
using Livet.Messaging;

namespace DeleteUserData.ViewModels
{
    /// <summary>
    /// メインウィンドウビューモデルクラス
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        #region フィールド / プロパティ
        /// <summary>
        /// Both commands are created on first get and then reused, so bindings always see the same
        /// instance.
        /// </summary>
        private ICommand executeInitializeCommand;  // 消去開始ボタンの処理
        private ICommand exitApplicationCommand;    // アプリケーション終了ボタンの処理

        private ViewModelBase currentPage;  // 表示するページ
        /// <summary>
        /// The initial layout shows the start and cancel buttons with exit hidden.
        /// ExecuteInitialize flips this after any completed attempt.
        /// </summary>
        private bool isStartButtonEnabled = true;   // 消去開始ボタンの有効/無効
        private bool isStartButtonVisible = true;   // 消去開始ボタンの表示/非表示
        private bool isCancelButtonEnabled = true;  // キャンセルボタンの有効/無効
        private bool isCancelButtonVisible = true;  // キャンセルボタンの表示/非表示
        private bool isExitButtonEnabled = true;    // 終了ボタンの有効/無効
        private bool isExitButtonVisible = false;   // 終了ボタンの表示/非表示

        /// <summary>
        /// This is null when the search found nothing. ExecuteInitialize uses it without a check,
        /// so it may run only after a successful search, which is why the constructor disables the
        /// start button otherwise.
        /// </summary>
        private LaserMarker laserMarker = null;    // PC LINK機能を使っているレーザマーカクラス
        private InitializingDialogViewModel initializingDialog; // 処理中ダイアログ画面モデルクラス
        private BackgroundWorker backgroundUpdater;             // バックグラウンド処理用
        /// <summary>
        /// Written either directly after a failed BeginSession or on the worker thread by DoWork.
        /// It is read when the end page is built.
        /// </summary>
        private InitializeResult initializeResult;              // レーザマーカ接続初期化処理結果
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainWindowViewModel()
        {
            // レーザマーカの検索
            if (!SearchLaserMarker())
            {
                // 検索に失敗した場合そのままViewを[Cancel]ボタンのみのレイアウトにする
                IsStartButtonEnabled = false;   // 開始ボタンを無効
            }

            // When the search failed this passes null, and StartPageViewModel then sets Detected
            // to false.
            CurrentPage = new StartPageViewModel(LaserMarker?.LaserMarkerInfo);
        }
        #endregion

        #region コマンド処理
        /// <summary>
        /// 消去開始ボタンの処理
        /// </summary>
        public ICommand ExecuteInitializeCommand
        {
            get
            {
                // This RelayCommand has no predicate, so the command itself always reports that it
                // can execute. Whether start is available depends only on IsStartButtonEnabled.
                return executeInitializeCommand ??
                    (executeInitializeCommand = new RelayCommand<object>(p => ExecuteInitialize()));
            }
        }

        /// <summary>
        /// アプリケーション終了ボタンの処理
        /// </summary>
        public ICommand ExitApplicationCommand
        {
            get
            {
                return exitApplicationCommand ??
                    (exitApplicationCommand = new RelayCommand<object>(p => ExitApplication()));
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 表示するページ
        /// </summary>
        public ViewModelBase CurrentPage
        {
            get
            {
                return currentPage;
            }

            set
            {
                SetPropertyValue(value, ref currentPage, nameof(CurrentPage));
            }
        }

        /// <summary>
        /// レーザマーカ クラス
        /// </summary>
        public LaserMarker LaserMarker
        {
            get
            {
                return laserMarker;
            }
            set
            {
                SetPropertyValue(value, ref laserMarker, nameof(LaserMarker));
            }
        }

        /// <summary>
        /// 消去開始ボタンの有効状態
        /// </summary>
        public bool IsStartButtonEnabled
        {
            get { return isStartButtonEnabled; }
            set { SetPropertyValue(value, ref isStartButtonEnabled, nameof(IsStartButtonEnabled)); }
        }

        /// <summary>
        /// 消去開始ボタンの表示状態
        /// </summary>
        public bool IsStartButtonVisible
        {
            get { return isStartButtonVisible; }
            set { SetPropertyValue(value, ref isStartButtonVisible, nameof(IsStartButtonVisible)); }
        }

        /// <summary>
        /// キャンセルボタンの有効状態
        /// </summary>
        public bool IsCancelButtonEnabled
        {
            get { return isCancelButtonEnabled; }
            set { SetPropertyValue(value, ref isCancelButtonEnabled, nameof(IsCancelButtonEnabled)); }
        }

        /// <summary>
        /// キャンセルボタンの表示状態
        /// </summary>
        public bool IsCancelButtonVisible
        {
            get { return isCancelButtonVisible; }
            set { SetPropertyValue(value, ref isCancelButtonVisible, nameof(IsCancelButtonVisible)); }
        }

        /// <summary>
        /// 終了ボタンの有効状態
        /// </summary>
        public bool IsExitButtonEnabled
        {
            get { return isExitButtonEnabled; }
            set { SetPropertyValue(value, ref isExitButtonEnabled, nameof(IsExitButtonEnabled)); }
        }

        /// <summary>
        /// 終了ボタンの表示状態
        /// </summary>
        public bool IsExitButtonVisible
        {
            get { return isExitButtonVisible; }
            set { SetPropertyValue(value, ref isExitButtonVisible, nameof(IsExitButtonVisible)); }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// アプリケーションを終了する
        /// </summary>
        private void ExitApplication()
        {
            DisposeMarker();

            // The marker is released before Shutdown so that its resources are freed while the
            // application is still running.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// レーザマーカ の破棄
        /// </summary>
        private void DisposeMarker()
        {
            if (LaserMarker != null)
            {   // レーザマーカ クラスの破棄
                LaserMarker.Dispose();
            }
        }

        /// <summary>
        /// LaserMarker の検索
        /// </summary>
        /// <returns>結果</returns>
        private bool SearchLaserMarker()
        {
            bool ret = true;

            // レーザマーカの検索
            LaserMarkerSearcher searcher = new LaserMarkerSearcher();
            Controllers.Datas.DeviceInfo info = searcher.SeachLaserMarker();
            // Success is judged only by a non-empty model name. A null result and a blank
            // ModelName both count as not found.
            if (!string.IsNullOrEmpty(info?.ModelName))
            {   // 検索成功
                LaserMarker = new LaserMarker(info);
            }
            else
            {   // 検索失敗
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// データ消去を開始する
        /// </summary>
        internal void ExecuteInitialize()
        {
            // レーザマーカとのセッション開始処理
            InitializeResult result = LaserMarker.BeginSession();
            // On a session error, no dialogs are shown and no worker is started. Control falls
            // straight through to the end page, which shows that error.
            if (result != InitializeResult.NoError)
            {   // レーザマーカ接続時にエラー
                initializeResult = result;
            }
            else
            {   // レーザマーカ接続に成功
                // レーザマーカのパスワード認証
                if (LaserMarker.CheckUserAuthSetting())
                {
                    // パスワード入力ダイアログ
                    if (!ShowPasswordInputDialog())
                    {
                        // レーザマーカとのセッション終了処理
                        LaserMarker.EndSession();
                        // The cancel paths end the session and return before the page switch. The
                        // start page and its buttons stay as they were, so the user can try again.
                        return; // 画面遷移しない
                    }
                }

                // 消去確認ダイアログ
                if (!ShowConfirmationDialog())
                {
                    // レーザマーカとのセッション終了処理
                    LaserMarker.EndSession();
                    return; // 画面遷移しない
                }

                // A new worker is created for each run. Its handlers are attached before
                // RunWorkerAsync so that completion cannot be missed.
                backgroundUpdater = new BackgroundWorker();
                backgroundUpdater.DoWork += BackgroundInitialize_DoWork;
                backgroundUpdater.RunWorkerCompleted += BackgroundInitialize_RunWorkerCompleted;
                // RunWorkerCompleted is posted back to the UI thread that started the worker. It
                // cannot run until this method lets the dispatcher pump, which happens when the
                // dialog below is shown.
                backgroundUpdater.RunWorkerAsync();

                // 処理中ダイアログを開く
                initializingDialog = new InitializingDialogViewModel();
                // The end page below reads initializeResult, which DoWork writes. The dialog
                // closes only when RunWorkerCompleted sends MK_CloseDialog (it refuses any other
                // close), so this call returns after the worker has finished.
                RaiseMessage(
                    "MK_ShowInitializingDialog",
                    new TransitionMessage(initializingDialog));
            }

            // 完了画面へ画面を遷移
            EndPageViewModel model = new EndPageViewModel(initializeResult);
            // This point is reached on both the error path and the success path, with
            // initializeResult holding the outcome of whichever path ran.
            CurrentPage = model;
            // 画面遷移後のボタン状態設定
            IsStartButtonVisible = false;
            IsCancelButtonVisible = false;
            // After any attempt only the exit button remains, so an erase cannot be started twice
            // from this window.
            IsExitButtonVisible = true;
        }

        /// <summary>
        /// 初期化処理実行
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void BackgroundInitialize_DoWork(object sender, DoWorkEventArgs e)
        {   // 初期化処理
            // This runs on a worker thread. If Initialize throws, BackgroundWorker passes the
            // exception to RunWorkerCompleted in e.Error, and initializeResult keeps its earlier
            // value.
            initializeResult = Initialize();
        }

        /// <summary>
        /// 完了メッセージ表示
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void BackgroundInitialize_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // 処理中ダイアログを閉じる
            initializingDialog?.CloseWindow();
        }

        /// <summary>
        /// パスワード入力ダイアログを表示する
        /// </summary>
        /// <returns>認証結果</returns>
        private bool ShowPasswordInputDialog()
        {
            // 認証結果
            bool authResult = false;

            // パスワード入力ダイアログ用ViewModel
            PasswordInputDialogViewModel vm = new PasswordInputDialogViewModel();
            // Runs each time the user confirms. A wrong password leaves the dialog open for
            // another try. authResult is captured by the closure and becomes true only on a match.
            vm.CheckAction = (password) =>
            {
                if (LaserMarker.CheckPassword(password))
                {   // パスワード一致
                    // 認証結果を一致
                    authResult = true;
                    // ウィンドウを閉じる
                    vm.CloseWindow();
                }
                else
                {   // パスワード不一致
                    string caption = Resources.RES_PasswordErrorDialogCaption;
                    MessageBoxImage image = MessageBoxImage.Hand;
                    // The error box is raised on the dialog's own messenger, so the password
                    // dialog's view handles it and not the main window.
                    InformationMessage message = new InformationMessage(
                        Resources.RES_InvalidPasswordErrorMessage,
                        caption,
                        image, "MK_ShowPasswordErrorMessage");
                    // 入力エラーメッセージダイアログ
                    vm.Messenger.Raise(message);
                }
            };
            // Returns once the dialog closes. If it was closed through Cancel, authResult is still
            // false.
            RaiseMessage(
                "MK_ShowPasswordInputDialog",
                new TransitionMessage(vm));

            return authResult;
        }

        /// <summary>
        /// 確認ダイアログを表示する
        /// </summary>
        /// <returns>ボタン選択結果</returns>
        private bool ShowConfirmationDialog()
        {
            string caption = Resources.RES_ConfirmationDialogCaption;
            MessageBoxImage image = MessageBoxImage.None;
            MessageBoxButton buttons = MessageBoxButton.YesNo;
            MessageBoxResult defaultButton = MessageBoxResult.Yes;

            // The prompt is the confirmation text followed by the model name, serial number,
            // marker name and version, each after its resource label and on its own line.
            ConfirmationMessage message = new ConfirmationMessage(
                Resources.RES_ConfirmationMessage + "\n" +
                Resources.RES_ModelName + LaserMarker.LaserMarkerInfo.ModelName + "\n" +
                Resources.RES_SerialNo + LaserMarker.LaserMarkerInfo.SerialNo + "\n" +
                Resources.RES_LaserMarkerName + LaserMarker.LaserMarkerInfo.LaserMarkerName + "\n" +
                Resources.RES_Version + LaserMarker.LaserMarkerInfo.Version,
                caption, image, buttons,
                defaultButton, string.Empty);

            // 確認メッセージダイアログ
            ConfirmationMessage successMessage = GetMessageResponse(
                "MK_ShowConfirmationMessage",
                message);

            // Response is a nullable bool. A null response, or a missing response message, counts
            // as No.
            return successMessage?.Response == true;
        }

        /// <summary>
        /// レーザマーカ接続初期化処理実行
        /// </summary>
        /// <returns>レーザマーカ接続初期化処理結果</returns>
        private InitializeResult Initialize()
        {

            // バージョン互換性チェック
            InitializeResult result = LaserMarker.CheckControllerVersion();
            // The order is the version check, then the remote/run mode check, then the erase. The
            // first result that is not NoError is returned, so the erase runs only after both
            // checks pass.
            if (result != InitializeResult.NoError)
            {
                return result;
            }

            // レーザマーカ遠隔運転モード/ランモード チェック
            result = LaserMarker.IsRemoteModeOrRunMode();
            if (result != InitializeResult.NoError)
            {
                return result;
            }

            // レーザマーカ初期化処理
            return LaserMarker.ExecuteInitializeLaserMarker();
        }
        #endregion
    }
}
