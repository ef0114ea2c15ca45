/*
 * Tracks whether the marker control host is online and opens marker-related dialogs for the view.
 * BeginMonitor subscribes to the host's status-refreshed event through a tagged disposable and
 * sets ConnectionStatus at once, and EndMonitor removes that subscription. On each status refresh,
 * the handler re-derives ConnectionStatus from the currently selected control host. When the host
 * enters remote control, it closes open message boxes, and when a laser check starts, it raises a
 * view message to show the laser-check notifier. The command opens the status viewer through
 * another view message.
 */
using Livet;
using Livet.Messaging;
using LmCore;
using LmCore.Exceptions;
using LmCore.Session;
using Navi.Utilities;
using System;
using System.Windows;
using System.Windows.Input;

namespace Navi.ViewModels
{
    public class MarkerStatusViewModel : ViewModelBase
    {
        public MarkerStatusViewModel() : base()
        {
        }

        internal void BeginMonitor(IDestinationHost newHost)
        {
            // A host that does not implement IControlHost becomes null here, which clears any
            // existing subscription and reports Offline.
            var ctrlHost = newHost as IControlHost;
            SubscribeHostStatusRefreshed(ctrlHost);


            // Sets ConnectionStatus immediately instead of waiting for the first refresh event
            // from the host.
            this.Refresh(ctrlHost);
        }

        internal void EndMonitor()
        {
            // Passing null only removes the current listener; ConnectionStatus keeps whatever
            // value it last had.
            SubscribeHostStatusRefreshed(null);
        }

        private void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
        {
            const string key = "IControlHost_HostStatusRefreshed";

            //以前監視していたホストがあるかもしれないので、一旦対象を消去する。
            this.RemoveTaggedDisposable(key);

            if (ctrlHost != null)
            {
                var lsnr = EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, this.OnHostStatusRefreshed);
                // Stored under the fixed key so the next call disposes it first, which means at
                // most one host is listened to at a time.
                this.AddTaggedDisposable(key, lsnr);
            }
        }

        private void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
        {
            // The status is recomputed from the selected control host held globally, not from the
            // sender of the event.
            var ctrlHost = SelectedHostHolder.SelectedControlHost;
            if (SelectedHostHolder.IsOnline && !e.NewStatus.IsConnectionAlive())
            {
                // ここには通常ならない想定ですが、念のためのガードのため、このルーティンでのエラーは無視する

                throw new LaserMarkerException("E2048", LaserMarkerException.ErrorType.Drawing, true, Array.Empty<string>());
            }

            //When the host switches to remote mode, close the laser check status message box
            if (e.OldStatus.RemoteStatus == RemoteStatus.LocalControl && e.NewStatus.RemoteStatus == RemoteStatus.RemoteControl)
            {
                MessageBoxClosingHelper.CloseAll();
            }

            //Refresh
            Refresh(ctrlHost);

            //If the laser check status message box hasn't shown yet, show it
            if (!e.OldStatus.IsInLaserCheck && e.NewStatus.IsInLaserCheck)
            {
                // This fires only on the transition from not-in-check to in-check, so repeated
                // refreshes during one check do not open the notifier again.
                ShowLaserCheckStatusNotifier(ctrlHost);
            }
        }

        private void ShowLaserCheckStatusNotifier(IControlHost ctrlHost)
        {
            if (ctrlHost != null)
            {
                LaserCheckStatusNotifierViewModel ins = new LaserCheckStatusNotifierViewModel()
                {
                    CheckingHostStatusDockedNumber = ctrlHost.GetHostStatusDockedNumber()
                };

                var ic = new GenericInteractionMessage<object>(ins);
                MessengerHelper.Raise("MK_ShowLaserCheckStatusNotifier", ic);
            }
        }

        private void Refresh(IControlHost host)
        {
            this.ConnectionStatus = host == null ? ConnectionStatus.Offline : ConnectionStatus.Online;
        }
        
        public ConnectionStatus ConnectionStatus
        {
            get
            {
                return this.connectionStatus;
            }
            private set
            {
                this.SetPropertyValue(value, ref this.connectionStatus);
            }
        }
        private ConnectionStatus connectionStatus;

        public System.Windows.Input.ICommand ShowMarkerStatusControllerCommand
        {
            get
            {
                return this.CreateRelayCommand(ref this.showMarkerStatusControllerCommand, (p) =>
                {
                    this.ShowMarkerStatusController();
                });
            }
        }
        private System.Windows.Input.ICommand showMarkerStatusControllerCommand = null;

        private void ShowMarkerStatusController()
        {
            // The using disposes the view model as soon as Raise returns, so whatever receives the
            // message must finish with it by then.
            using (LaserMarkerStatusViewerViewModel ins = new LaserMarkerStatusViewerViewModel())
            {
                ins.Initialize();

                var ic = new GenericInteractionMessage<object>(ins);
                MessengerHelper.Raise("MK_ShowMarkerStatusController", ic);
            }
        }
    }
}
