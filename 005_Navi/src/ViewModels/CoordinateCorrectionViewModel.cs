/*
 * Backs the coordinate-correction dialog, which pushes the correction values held in a
 * SystemReserveSetting to the connected control host. The online state is sampled once in the
 * constructor and decides whether marker operations are allowed. ApplyCommand sends Sysdata to the
 * host, and CloseCommand asks the View to close through WindowCloseRequest.
 */
using System.ComponentModel;
using System.Windows.Input;
using Livet;
using LmCore;
using LmCore.MarkingData;
using Navi.Models;
using Navi.Utilities;
using LmCore.DrawingMedia;
using LmCore.Utility;
using Livet.Commands;

namespace Navi.ViewModels
{
    /// <summary>
    /// 座標補正設定のViewModel
    /// </summary>
    public class CoordinateCorrectionViewModel : ViewModelBase, IWindowCloseRequester, IWindowClosedHandler, INotifyPropertyChanged
    {
        #region コンストラクタ等

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="systemReserveSetting">システム予約の内容</param>
        public CoordinateCorrectionViewModel(SystemReserveSetting systemReserveSetting)
        {
            // The connection type is read only here. Later connection changes do not update
            // IsAllowedMarkerOperations or IsOnline.
            bool isOnline = HostConnectionType.Online == HostStatusMonitor.GetInstance().HostStatus.ConnectionType;
            IsAllowedMarkerOperations = isOnline;

            Sysdata = systemReserveSetting;

            // Overwrites the property's default of true with the sampled state.
            IsOnline = isOnline;
        }

        /// <summary>
        /// 座標補正ダイアログでマーカ関連操作が許されているか
        /// </summary>
        public bool IsAllowedMarkerOperations
        {
            get { return _isAllowedMarkerOperations; }
            private set { SetPropertyValue(value, ref _isAllowedMarkerOperations); }
        }

        /// <summary>
        /// オンラインかを取得または設定します。
        /// </summary>
        public bool IsOnline { get; set; } = true;

        #endregion

        #region IWindowCloseRequester メンバー

        /// <summary>
        /// View に対しウインドウClose要求を行います。
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        /// <summary>
        /// ページ遷移要求によるViewのCloseを行う場合true
        /// </summary>
        public bool IsClosedByPageNavigated { get { return true; } }

        #endregion

        #region IWindowClosedHandler メンバー

        /// <summary>
        /// Viewのウインドウが完全に閉じた時に実行されます。
        /// </summary>
        /// <remarks>
        /// Viewのウインドウが完全に閉じた場合にのみ呼び出されます。画面遷移する場合はこのメソッドは呼び出されません。
        /// </remarks>
        /// <param name="closeReason">閉じた理由。ユーザ動作ならWindowCloseReason.User、画面遷移ならWindowCloseReason.PageNavigateとなる。</param>
        void IWindowClosedHandler.WindowClosed(CloseReason closeReason)
        {
            // 現状対象のページで作業管理への退避を使うケースはない。
            // そのため使用しない。
            return;
        }

        #endregion

        /// <summary>
        /// システム予約の内容
        /// </summary>
        public readonly SystemReserveSetting Sysdata;

        #region コマンドの定義

        /// <summary>
        /// 座標補正適用コマンドを取得します
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                // CanApply returns true in every case, so the command's enabled state never
                // depends on the connection or the data.
                return CreateRelayCommand(
                            ref _applyCommand,
                            p => Apply(),
                            p => CanApply());
            }
        }

        /// <summary>
        /// Close を行うコマンドを取得します
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return CreateRelayCommand(
                            ref _closeCommand,
                            p => CloseView());
            }
        }

        #endregion

        #region コマンド処理

        /// <summary>
        /// 座標補正を適用
        /// </summary>
        private void Apply()
        {
            var hostStatus = HostStatusMonitor.GetInstance().HostStatus;
            // The null-conditional call makes Apply do nothing when the host status has no control
            // host. The Sysdata instance given to the constructor is passed as it stands, so any
            // edits made to it before Apply are what the host receives.
            hostStatus.ControlHost?.ApplyCoordinateCorrectionValues(Sysdata);
        }

        /// <summary>
        /// 座標補正を適用可能か
        /// </summary>
        /// <returns></returns>
        private bool CanApply()
        {
            return true;
        }

        /// <summary>
        /// 座標補正システム予約 View を閉じます。
        /// </summary>
        private void CloseView()
        {
            // Closing only raises WindowCloseRequest. WindowClosed does nothing afterwards, so
            // nothing is saved on close.
            RaiseWindowCloseRequest(this, new CancelEventArgs());
        }

        /// <summary>
        /// イベント WindowCloseRequest を発生させます。
        /// </summary>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            // With no subscriber the request is dropped and the window stays open.
            WindowCloseRequest?.Invoke(sender, e);
        }

        #endregion

        #region 非公開メンバー定義

        private ICommand _applyCommand;
        private ICommand _closeCommand;

        private bool _isAllowedMarkerOperations;

        #endregion
    }
}
