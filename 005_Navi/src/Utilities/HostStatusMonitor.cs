/*
 * Keeps one ObservableHostStatus in step with the selected host by listening to connection events.
 * GetInstance builds the monitor once: it subscribes every listener against
 * SelectedHostHolder.SelectedHost and fetches the first status. The connect and disconnect
 * handlers then move the host-bound listeners and fetch the status again. All listeners and the
 * status object live in one tagged composite disposable, so Abandon disposes them together. Each
 * subscribe step removes the old entry under its tag before adding, which keeps listeners from
 * piling up when the host changes.
 */
using System;
using Conet;
using Livet;
using Livet.EventListeners;
using LmCore;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
namespace Navi.Utilities {
    public class HostStatusMonitor {
        #region Constructor
        private HostStatusMonitor() {
        }
        #endregion
        #region Singleton
        private static HostStatusMonitor instance = null;
        public static HostStatusMonitor GetInstance() {
            if(instance == null) {
                IDestinationHost selectedHost = SelectedHostHolder.SelectedHost;
                HostStatusMonitor newInstance = new();
                newInstance.SubscribeHostConnectionStarting();
                newInstance.SubscribeHostConnectionCompleted();
                newInstance.SubscribeHostDisconnected();
                newInstance.SubscribeHostConnected();
                newInstance.SubscribeHostStatusRefreshed(selectedHost);
                // The cast gives null for a host that is not IControlHost, and then no marker-name
                // listener is added.
                newInstance.SubscribeInnerMarkerNameChanged(selectedHost as IControlHost);
                // The status is created after the subscriptions and stored under its own tag, so
                // it is disposed together with the listeners.
                newInstance.HostStatus = new ObservableHostStatus();
                newInstance.HostStatus.FetchHostStatus(selectedHost, null);
                instance = newInstance;
            }
            return instance;
        }
        public static void Abandon() {
            try {
                // The field is cleared before disposing, so the next GetInstance builds a fresh
                // monitor even if disposal throws. Exceptions here are swallowed.
                var temp = instance;
                instance = null;
                temp?.RemoveAllTaggedDisposables();
            }
            catch {
                //NOP.
            }
        }
        #endregion
        #region Properties
        public ObservableHostStatus HostStatus {
            get {
                const string tag = nameof(HostStatusMonitor) + "_" + nameof(HostStatus);
                // The entry stored under the tag is cast to ObservableHostStatus. The getter never
                // creates one.
                return GetTaggedDisposable<ObservableHostStatus>(tag);
            }
            private set {
                const string tag = nameof(HostStatusMonitor) + "_" + nameof(HostStatus);
                // Setting replaces the value: the previous status under the tag is removed first,
                // and null just leaves the tag empty.
                RemoveTaggedDisposable(tag);
                if(value != null) {
                    AddTaggedDisposable(tag, value);
                }
            }
        }
        #endregion
        #region Subscribes
        protected void SubscribeHostConnectionStarting() {
            const string tag = "ConnectionStarting";
            // Removing by tag before adding keeps exactly one listener under this tag even if the
            // method runs again.
            RemoveTaggedDisposable(tag);
            var disposable = EventListenerFactory.CreateHostConnectionStartingEventListener(OnHostConnectionStarting);
            AddTaggedDisposable(tag, disposable);
        }
        protected void SubscribeHostConnectionCompleted() {
            const string tag = "ConnectionCompleted";
            RemoveTaggedDisposable(tag);
            var disposable = EventListenerFactory.CreateHostConnectionCompletedEventListener(OnHostConnectionCompleted);
            AddTaggedDisposable(tag, disposable);
        }
        private void SubscribeHostDisconnected() {
            const string tag = "HostDisconnected";
            RemoveTaggedDisposable(tag);
            var disposable = EventListenerFactory.CreateHostDisconnectedEventListener(OnHostDisconnected);
            AddTaggedDisposable(tag, disposable);
        }
        private void SubscribeHostConnected() {
            const string tag = "HostConnected";
            RemoveTaggedDisposable(tag);
            var disposable = EventListenerFactory.CreateHostConnectedEventListener(OnHostConnected);
            AddTaggedDisposable(tag, disposable);
        }
        private void SubscribeHostStatusRefreshed(IDestinationHost host) {
            const string tag = "IControlHost_HostStatusRefreshed";
            RemoveTaggedDisposable(tag);
            // The cast to IControlHost happens here, so a null or non-control host passes null to
            // the factory.
            var disposable = EventListenerFactory.CreateHostStatusRefreshedEventListener(host as IControlHost, OnHostStatusRefreshed);
            AddTaggedDisposable(tag, disposable);
        }
        private void SubscribeInnerMarkerNameChanged(IControlHost ctrlHost) {
            const string tag = "LaserMarker_InnerMarkerNameChanged";
            RemoveTaggedDisposable(tag);
            // Given null, this only drops the previous listener, as happens on disconnect.
            if(ctrlHost != null) {
                var disposable = EventListenerFactory.CreateInnerMarkerNameChangedEventListener(ctrlHost, OnInnerMarkerNameChanged);
                AddTaggedDisposable(tag, disposable);
            }
        }
        private void SubscribeDataManagerDataSaved(MarkingDataManager mgr) {
            const string tag = "MarkingDataManager_DataSaved";
            RemoveTaggedDisposable(tag);
            var disposable = EventListenerFactory.CreateDataSavedEventListener(mgr, OnDataManagerDataSaved);
            AddTaggedDisposable(tag, disposable);
        }
        #endregion
        #region Event Handlers
        private void OnDataManagerDataSaved(object sender, EventArgs e) {
            // When the shared data manager saves, the currently selected host is read again and
            // passed to UpdateAliasName.
            IDestinationHost host = SelectedHostHolder.SelectedHost;
            HostStatus.UpdateAliasName(host);
        }
        private void OnHostConnectionStarting(object sender, EventArgs e) {
            // Stays true from the connection-starting event until the connection-completed event
            // clears it.
            HostStatus.IsHostChanging = true;
        }
        private void OnHostConnectionCompleted(object sender, EventArgs e) {
            HostStatus.IsHostChanging = false;
        }
        private void OnHostDisconnected(object sender, EventArgs e) {
            // Clears the status with a null host. The three host-bound tags then lose the old
            // host's listeners.
            HostStatus.FetchHostStatus(null, null);
            SubscribeHostStatusRefreshed(null);
            SubscribeInnerMarkerNameChanged(null);
            SubscribeDataManagerDataSaved(null);
        }
        private void OnHostConnected(object sender, HostConnectedEventArgs e) {
            IDestinationHost host = e.NewHost;
            // The host-bound listeners move to the new host. The data-saved listener is attached
            // to the shared MarkingDataManager only when the host is ArchivedFileEditingContext.
            SubscribeHostStatusRefreshed(host);
            SubscribeInnerMarkerNameChanged(host as IControlHost);
            if(host is ArchivedFileEditingContext) {
                MarkingDataManager mgr = CommonFeatures.MarkingDataManager;
                SubscribeDataManagerDataSaved(mgr);
            }
            HostStatus.FetchHostStatus(host, null);
        }
        private void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e) {
            // The sender is treated as the host, and a sender that is not IDestinationHost becomes
            // null. RaiseRequerySuggested is called after the status has been refetched with the
            // new value.
            IDestinationHost host = sender as IDestinationHost;
            HostStatus.FetchHostStatus(host, e.NewStatus);
            CommandManagerHelper.RaiseRequerySuggested();
        }
        private void OnInnerMarkerNameChanged(object sender, InnerMarkerNameChangedEventArgs e) {
            // Only a LaserMarker sender updates the alias name. Other senders are ignored.
            if(sender is LaserMarker laserMarker) {
                HostStatus.UpdateAliasName(laserMarker);
            }
        }
        #endregion
        #region Tagged Disposable
        private T GetTaggedDisposable<T>(string tag) where T : IDisposable {
            var disposable = CompositeDisposableHelper.GetTaggedDisposable(this.disposables, tag);
            return (T)(disposable);
        }
        private void AddTaggedDisposable(string tag, IDisposable taggedTartget) {
            // Creates the composite on first use, and again after RemoveAllTaggedDisposables has
            // set it to null.
            LivetCompositeDisposable newDisposable = this.disposables ??= [];
            CompositeDisposableHelper.AddTaggedDisposable(ref newDisposable, tag, taggedTartget);
        }
        private void RemoveTaggedDisposable(string tag) {
            // The composite may not exist yet, for example on the first subscription, and then
            // nothing is removed.
            if(this.disposables != null) {
                CompositeDisposableHelper.RemoveTaggedDisposable(this.disposables, tag);
            }
        }
        private void RemoveAllTaggedDisposables() {
            // After everything is disposed, the field is dropped, so a later add starts a new
            // composite.
            CompositeDisposableHelper.SafeDispose(this.disposables);
            this.disposables = null;
        }
        private Livet.LivetCompositeDisposable disposables;
        #endregion
    }
}
