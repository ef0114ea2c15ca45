/*
 * Backs a dialog that edits an IP connection setting and starts a search with it. Initialize loads
 * the stored setting, keeps it as PreviousInfo and exposes a clone as EditingInfo for editing.
 * ApplyCommand saves a changed setting, hands a fresh clone to BeginSearchAction, and then either
 * asks the view to close or shows an error message and leaves the dialog open. CancelCommand only
 * asks for closing. BeginSearchAction must be assigned before Apply runs, or Apply throws.
 */
using LmCore.Utility;
using Navi.Messaging;
using Navi.Utilities;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Navi.ViewModels
{
    public class IpConnectionInputViewModel : ViewModelBase, IWindowCloseRequester
    {
        #region ファイルスコープ フィールド

        private ICommand _applyCommand;
        private ICommand _cancelCommand;

        #endregion

        #region IWindowCloseRequester メンバ

        public event CancelEventHandler WindowCloseRequest;

        public bool IsClosedByPageNavigated { get => true; }
        #region イベント処理メソッド

        public IpConnectionInputViewModel()
        {

        }
        #endregion

        #endregion

        #region プロパティ

        public IpConnectionInfo EditingInfo
        {
            get { return GetChildren<IpConnectionInfo>(); }
            private set { SetChildren(value); }
        }

        private IpConnectionInfo PreviousInfo
        {
            get { return GetChildren<IpConnectionInfo>(); }
            // Passes disposePrevious: false, unlike the EditingInfo setter, so SetChildren is told
            // not to dispose the object this property held before.
            set { SetChildren(value, disposePrevious: false); }
        }

        public ICommand ApplyCommand
        {
            get
            {
                return CreateRelayCommand(ref _applyCommand,
                                          p => Apply());
            }
        }

        public ICommand CancelCommand
        {
            get { return CreateRelayCommand(ref _cancelCommand, p => CloseView()); }
        }

        #endregion

        #region 公開関数

        internal void Initialize()
        {
            var loadIp = IpConnectionInfoHelper.GetInstance().LoadIpConnectionInfo();
            PreviousInfo = loadIp;
            // EditingInfo gets a clone so edits made in the dialog leave the loaded object in
            // PreviousInfo untouched. A null load leaves both properties null, and Apply then
            // returns without doing anything.
            EditingInfo = loadIp != null ? loadIp.CreateClone<IpConnectionInfo>() : null;
        }

        internal Func<IpConnectionInfo, bool> BeginSearchAction { private get; set; }
        #endregion

        #region 関数

        private void Apply()
        {
            if (BeginSearchAction == null)
            {
                throw new InvalidOperationException("BeginSearchAction is null");
            }
            if (EditingInfo == null)
            {
                return;
            }
            var clone = EditingInfo.CreateClone<IpConnectionInfo>();
            // The clone becomes the new PreviousInfo and is persisted only when the != comparison
            // finds the edited object differs from PreviousInfo. The same clone is then passed to
            // the search in either case.
            if (PreviousInfo != EditingInfo)
            {
                PreviousInfo = clone;
                IpConnectionInfoHelper.GetInstance().SaveIpConnectionInfo(clone);
            }
            // A false result sends the not-found error message to the view under the
            // MK_ShowMessageOnIpConnectionInput key. It then returns before the close request, so
            // the dialog stays open for another attempt.
            if (!BeginSearchAction(clone))
            {
                string message = global::LmData.Properties.Resources.RES_LaserMarkerNotFound;
                string caption = global::LmData.Properties.Resources.RES_Error;
                MessageBoxImage image = MessageBoxImage.None;
                MessageBoxButton button = MessageBoxButton.OK;
                MessageBoxResult defaultResult = MessageBoxResult.OK;
                var confirm = new ConfirmationMessage2(message, caption, image, button, defaultResult);
                RaiseMessage("MK_ShowMessageOnIpConnectionInput", confirm);
                return;
            }
            RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        private void CloseView()
        {
            RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            WindowCloseRequest?.Invoke(sender, e);
        }
        #endregion

    }
}
