/*
 * Runs a power measuring dialog as a small state machine driven by the host's status-refresh
 * events. Activation moves it from Initializing to WaitStarting and subscribes to status refresh.
 * The first refresh starts measuring: it calls StartProcessing and records the host's docked
 * number. A later refresh reporting a larger docked number while not marking ends in Completed or
 * Error. Both end states unsubscribe and request the window close. Cancel only sets a flag and
 * calls CancelProcessing, so completion still closes the window but skips CompleteProcessing.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

using Livet.Messaging;

using LmCore;
using LmCore.Session;

using Navi.Commands;
using Navi.Utilities;

namespace Navi.ViewModels
{
    public class PowerMeasuringViewModel : ViewModelBase, IWindowCloseRequester, ISupportContentActivation
    {
        public event System.ComponentModel.CancelEventHandler WindowCloseRequest;

        public bool IsClosedByPageNavigated { get { return true; } }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            this.WindowCloseRequest?.Invoke(sender, e);
        }

        /// <summary>
        /// This snapshot is taken when measuring starts. Completion is recognized when a refresh
        /// reports a larger docked number.
        /// </summary>
        internal long? CheckingHostStatusDockedNumber { private get; set; }
        internal Action<IControlHost> StartProcessing { private get; set; }
        internal Action<IControlHost> CompleteProcessing { private get; set; }
        internal Action<IControlHost> CancelProcessing { private get; set; }


        private System.Windows.Input.ICommand _cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                return this._cancelCommand ??
                    (this._cancelCommand =
                        MarkerOperationCommands.GetInstance().CreateCommand<CancelMeasureCorrectPowerCommand>( p => this.Cancel(),
                            p => true ));
            }
        }
        /// <summary>
        /// Cancel does not change the status or close the window. CancelProcessing may receive a
        /// null host.
        /// </summary>
        private void Cancel()
        {
            this._isCanceled = true;
            IControlHost host = SelectedHostHolder.SelectedControlHost;
            this.CancelProcessing?.Invoke(host);
        }

        private ICommand _activateCommand;
        public ICommand ActivateCommand
        {
            get
            {
                return CreateRelayCommand( ref this._activateCommand,
                    p => this.Activate());
            }
        }

        public bool IsActivated { get { return this._isActivated; } set { this._isActivated = value; } }

        private bool _isActivated;
        private bool _isCanceled;

        private enum MeasuringStatus
        {
            Initializing,
            WaitStarting,
            Measuring,
            Completed,
            Error
        }

        private MeasuringStatus _status = MeasuringStatus.Initializing;

        /// <summary>
        /// Re-activation never restarts the sequence, because the state moves only from
        /// Initializing.
        /// </summary>
        private void Activate()
        {
            this.SubscribeHostDisconnected(this.OnHostDisconnected);

            if ( this._status == MeasuringStatus.Initializing )
            {
                this.UpdateStatus( MeasuringStatus.WaitStarting );
            }
        }

        private void SubscribeHostStatusRefreshed( IControlHost ctrlHost )
        {
            // A single fixed tag means at most one status-refresh listener is held. Passing null
            // only removes it.
            string tag = $"{nameof( LmCore.IControlHost )}_{nameof( LmCore.IControlHost.HostStatusRefreshed )}";
            this.RemoveTaggedDisposable(tag);

            if ( ctrlHost != null )
            {
                var dis = EventListenerFactory.CreateHostStatusRefreshedEventListener( ctrlHost, this.OnHostStatusRefreshed );
                this.AddTaggedDisposable( tag, dis );
            }
        }

        /// <summary>
        /// After a disconnect, the refresh listener is dropped but the status stays where it is.
        /// </summary>
        private void OnHostDisconnected( object sender, EventArgs e )
        {
            this.SubscribeHostStatusRefreshed( null );
        }

        private void OnHostStatusRefreshed( object sender, HostStatusRefreshedEventArgs e )
        {
            switch ( this._status )
            {
                case MeasuringStatus.Initializing:
                    break;

                // Measuring starts on the first refresh event after subscribing, not on activation
                // itself.
                case MeasuringStatus.WaitStarting:
                    this.UpdateStatus( MeasuringStatus.Measuring );
                    break;

                case MeasuringStatus.Measuring:
                    {
                        // Suppose the snapshot is 5. A refresh with docked number 6 and a status
                        // other than Marking leads to Completed if a host is still selected and
                        // the status is not Error; otherwise it leads to Error. Docked number 5,
                        // or still marking, keeps Measuring.
                        if ( this.CheckingHostStatusDockedNumber.HasValue == true
                            && this.CheckingHostStatusDockedNumber.Value < e.NewStatus.DockedNumber
                            && e.NewStatus.MarkingStatus != MarkingStatus.Marking )
                        {
                            IControlHost host = SelectedHostHolder.SelectedControlHost;
                            if ( host != null && e.NewStatus.MarkingStatus != MarkingStatus.Error )
                            {
                                this.UpdateStatus( MeasuringStatus.Completed );
                                break;
                            }
                            else
                            {
                                this.UpdateStatus( MeasuringStatus.Error );
                                break;
                            }
                        }
                    }
                    break;

                case MeasuringStatus.Completed:
                    break;

                // UpdateStatus can set Error directly without its cleanup. When that happens, the
                // next refresh lands here and performs the unsubscribe and close request.
                case MeasuringStatus.Error:
                    this.UpdateStatus( MeasuringStatus.Error );
                    break;
            }
        }

        private void UpdateStatus( MeasuringStatus newStatus )
        {
            // The new status is stored before acting, and the actions depend on the transition
            // from the old status.
            MeasuringStatus oldStatus = this._status;
            this._status = newStatus;

            switch ( this._status )
            {
                case MeasuringStatus.Initializing:
                    break;

                case MeasuringStatus.WaitStarting:
                    if ( oldStatus == MeasuringStatus.Initializing )
                    {
                        IControlHost host = SelectedHostHolder.SelectedControlHost;
                        if ( host != null )
                        {
                            this.SubscribeHostStatusRefreshed( host );
                        }
                    }
                    break;

                case MeasuringStatus.Measuring:
                    if ( oldStatus == MeasuringStatus.WaitStarting )
                    {
                        IControlHost host = SelectedHostHolder.SelectedControlHost;
                        if ( host != null )
                        {
                            if ( this.StartProcessing != null )
                            {
                                this.StartProcessing.Invoke( host );
                                // The docked number is read after StartProcessing has run, so it
                                // is compared against the state that follows the start.
                                this.CheckingHostStatusDockedNumber = host.GetHostStatusDockedNumber();
                            }
                            else
                            {
                                // These direct assignments skip the Completed and Error branches,
                                // so no callback, unsubscribe or close request runs at this point.
                                this._status = MeasuringStatus.Completed;
                            }
                        }
                        else
                        {
                            this._status = MeasuringStatus.Error;
                        }
                    }
                    break;

                case MeasuringStatus.Completed:
                    // After a cancel, CompleteProcessing is skipped, but the listener is still
                    // removed and the close is still requested.
                    if ( this._isCanceled == false )
                    {
                        IControlHost host = SelectedHostHolder.SelectedControlHost;
                        if ( host != null )
                        {
                            this.CompleteProcessing?.Invoke( host );
                        }
                    }
                    this.SubscribeHostStatusRefreshed( null );
                    this.RaiseWindowCloseRequest( this, new CancelEventArgs( false ) );
                    break;

                case MeasuringStatus.Error:
                    this.SubscribeHostStatusRefreshed( null );
                    this.RaiseWindowCloseRequest( this, new CancelEventArgs( false ) );
                    break;
            }
        }
    }
}
