/*
 * Drives a dialog that adjusts camera finder settings. It opens a finder setting editor, connects
 * the camera for raw-image capture, and disconnects it once the window has closed. Derived classes
 * plug in through SetupOnStartCapture, which runs only after a successful connect, and
 * ProcessOnCloseDialog, which runs after the disconnect. CloseDialog only raises
 * WindowCloseRequest. The disconnect waits for WindowClosed, so the camera stays connected until
 * the view reports that the window is really gone.
 */
using System.ComponentModel;
using System.Windows.Input;

using Livet.Messaging;

using LmCore;
using LmCore.MarkingData;
using LmCore.Session;

using Navi.Utilities;
using Navi.Process;

namespace Navi.ViewModels
{
    public abstract class FinderAdjustmentViewModelBase : ViewModelBase , IWindowCloseRequester , IWindowClosedHandler
    {
        public event CancelEventHandler WindowCloseRequest;

        public bool IsClosedByPageNavigated { get { return false; } }

        protected bool IsConnectedInternal { get; set; }

        private ICommand _setupFinderCommand;
        public ICommand SetupFinderCommand
        {
            get
            {
                return CreateRelayCommand(ref _setupFinderCommand,
                    p => this.ShowFinderSettingEditor());
            }
        }

        /// <summary>
        /// The editor opens only when both the selected host's common finder setting and the
        /// current marking file's finder setting exist. If either is missing, the command does
        /// nothing.
        /// </summary>
        private void ShowFinderSettingEditor()
        {
            CommonFinderSetting commonFinderSetting = SelectedHostHolder.SelectedHost?.UserEnvironment?.CommonFinderSetting;
            FinderSetting finderSetting = CommonFeatures.MarkingDataManager.GetCurrentFile()?.Finder;
            if ( commonFinderSetting == null || finderSetting == null )
            {
                return;
            }
            var vm = new FinderSettingViewModel(CameraImageProcessType.RawImage, false);
            // If Initialize throws, the new view model is disposed before the exception is
            // rethrown. On success it is not disposed here; it is handed on inside the message.
            try
            {
                vm.Initialize( commonFinderSetting, finderSetting, false );
            }
            catch
            {
                vm.Dispose();
                throw;
            }
            var message = new GenericInteractionMessage<object>(vm);
            this.RaiseMessage( "MK_ShowFinderSettingEditor", message );
        }

        private ICommand _startCaptureCommand;
        public ICommand StartCaptureCommand
        {
            get
            {
                return CreateRelayCommand(ref _startCaptureCommand,
                    p => this.StartCapture());
            }
        }

        protected virtual void SetupOnStartCapture() { }

        private void StartCapture()
        {
            var proxy = CreateMessengerProxy();
            // Confirmation prompts raised by the connection process are routed to the
            // MK_ShowMessageOnFinderCorrectionView message key of this view model.
            proxy.Register( CameraConnectionProcessToken.Confirm, "MK_ShowMessageOnFinderCorrectionView" );

            var process = new CameraConnectionProcess( proxy );
            // When Connect returns false, the derived setup hook is skipped and nothing else
            // happens.
            bool res = process.Connect( CameraImageProcessType.RawImage, true, false );
            if ( res )
            {
                this.SetupOnStartCapture();
            }
        }

        private ICommand _closeDialogCommand;
        public ICommand CloseDialogCommand
        {
            get
            {
                return CreateRelayCommand(ref _closeDialogCommand,
                    p => this.CloseDialog());
            }
        }

        private void CloseDialog()
        {
            // The request is raised with Cancel initially false.
            this.WindowCloseRequest?.Invoke( this, new CancelEventArgs( false ) );
        }

        internal virtual void ProcessOnCloseDialog() { }

        void IWindowClosedHandler.WindowClosed( CloseReason closeReason )
        {
            var proxy = CreateMessengerProxy();
            var process = new CameraConnectionProcess( proxy );
            // ignoreException is false, so an exception from Disconnect propagates, and
            // ProcessOnCloseDialog is then not reached.
            process.Disconnect( turnOffLight: false , ignoreException: false);

            this.ProcessOnCloseDialog();
        }
    }
}
