/*
 * Backs a dialog that lists laser markers to connect to. On activation or refresh it rebuilds the
 * list. The selected host comes first and is flagged IsSelectedHost. Markers from
 * ConnectivityHelper follow, with duplicates of the selected host left out, while a Bluetooth
 * search adds markers one by one as they are discovered. An IP-address dialog can instead replace
 * the list with a single marker probed directly. Going online or offline first runs a
 * save-with-confirmation process, then calls ConnectAction or DisconnectAction and asks the window
 * to close. The window also closes when any host connects. Initialize must run before the list is
 * used, because it creates SearchedMarkers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Livet.Commands;
using Livet.EventListeners.WeakEvents;
using Livet.Messaging;
using LmCore;
using LmCore.Session;
using LmCore.Utility;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;
using LmData.Properties;

namespace Navi.ViewModels
{
    /// <summary>コントローラ選択ダイアログのViewModel</summary>
    public class MarkerSelectorViewModel : ViewModelBase, IWindowCloseRequester, ISupportContentActivation
    {
        /// <summary>
        /// A 0/1 flag kept as a long so it can be read and written through Interlocked.
        /// </summary>
        private long _isDoingOffline;
        private ICommand _activateCommand;
        private bool _isActivated;
        private ICommand _closeViewCommand;
        private ICommand _onlineCommand;
        private ICommand _offlineCommand;
        private ICommand _refreshCommand;
        private ICommand _searchByIpAddressCommand;
        /// <summary>
        /// The most recently created Bluetooth search helper; it is cancelled before a new search
        /// starts, before connecting, and on dispose.
        /// </summary>
        private BluetoothSearchHelper _btHelper;
        private DispatcherCollectionEx<MarkerViewModel> _searchedMarkers;
        private bool _isEnabledEthernet;

        /// <summary>MarkerSelectorViewModelの新しいインスタンスを構築します</summary>
        public MarkerSelectorViewModel()
        {
        }

        /// <inheritdoc/>
        public event CancelEventHandler WindowCloseRequest;

        private bool IsDoingOffline
        {
            get { return Interlocked.Read(ref this._isDoingOffline) != 0L; }
            set { Interlocked.Exchange(ref this._isDoingOffline, value ? 1L : 0L); }
        }

        /// <inheritdoc/>
        public bool IsClosedByPageNavigated => true;

        /// <summary>探索されたコントローラを取得します</summary>
        public DispatcherCollectionEx<MarkerViewModel> SearchedMarkers
        {
            get => this._searchedMarkers;
            private set
            {
                // The extra callback passed to SetPropertyValue calls Abandon on the collection
                // held in the field when it runs and then clears the field.
                this.SetPropertyValue(value, ref this._searchedMarkers,
                    () => this._searchedMarkers.Abandon(() => { this._searchedMarkers = null; }));
            }
        }

        #region Commands

        /// <summary>アクティベート直後に実行されるコマンドを取得します</summary>
        public ICommand ActivateCommand => this.CreateRelayCommand(ref this._activateCommand, p => Activate());

        /// <summary>アクティベートされているかどうかを示す値を取得します</summary>
        public bool IsActivated
        {
            get => this._isActivated;
            set { this._isActivated = value; }
        }

        /// <summary>Viewを閉じるコマンドを取得します</summary>
        public ICommand CloseViewCommand => this.CreateRelayCommand(ref this._closeViewCommand, p => CloseView());

        /// <summary>コントローラへの接続を試みるコマンドを取得します</summary>
        public ICommand OnlineCommand => this.CreateRelayCommand(ref this._onlineCommand, p => Online(), p => CanOnline());

        /// <summary>オフラインで操作するコマンドを取得します</summary>
        public ICommand OfflineCommand => this.CreateRelayCommand(ref this._offlineCommand, p => Offline(), p => CanOffline());

        /// <summary>コントローラを再探索させるコマンドを取得します</summary>
        public ICommand RefreshCommand => this.CreateRelayCommand(ref this._refreshCommand, p => RefreshMarkers());

        #endregion

        /// <summary>イーサネットによる探索を行うかどうかを示す値を取得または設定します</summary>
        public bool IsEnabledEthernet
        {
            get => this._isEnabledEthernet;
            set { this.SetPropertyValue(value, ref this._isEnabledEthernet); }
        }

        /// <summary>IPアドレス検索コマンドを取得します</summary>
        public ICommand SearchByIpAddressCommand => this.CreateRelayCommand(ref this._searchByIpAddressCommand, p => ShowIpConnectionInput(), p => CanShowIpConnectionInput());

        /// <summary>選択されているコントローラのViewModelを設定します</summary>
        public MarkerViewModel SelectedMarker
        {
            // The getter is private; the setter also refreshes the status and error texts from the
            // new selection.
            private get { return this._selectedMarker; }
            set
            {
                this._selectedMarker = value;
                this.UpdateDetails(this._selectedMarker);
            }
        }
        private MarkerViewModel _selectedMarker;

        /// <summary>エラーが発生しているかどうかを示す値を取得または設定します</summary>
        public bool HasError
        {
            get => this._hasError;
            private set { this.SetPropertyValue(value, ref this._hasError); }
        }
        private bool _hasError;

        /// <summary>
        /// Fills the three detail properties from the selected marker, or clears them all when
        /// there is no selection.
        /// </summary>
        private void UpdateDetails(MarkerViewModel selectedMarker)
        {
            if (selectedMarker != null)
            {
                this.OperatingStatusText = selectedMarker.OperatingStatus.GetDisplayName();
                this.HasError = selectedMarker.HasError;
                // ErrorCodeText is written only when the marker has an error; otherwise it keeps
                // its previous text.
                if(selectedMarker.HasError)
                {
                    // ErrorValue packs two codes: the low 16 bits are the main code and the high
                    // 16 bits the extended code, so 0x00020105 gives errorCode 0x0105 and exCode
                    // 2.
                    uint errorValue = (uint)selectedMarker.ErrorValue;
                    int errorCode = (int)(errorValue & 0xFFFF);
                    uint exCode = (errorValue >> 16);

                    this.ErrorCodeText = StringHelper.GetDisplayErrorCode(StringHelper.GetMainErrorCode(errorCode), exCode);
                }
            }
            else
            {
                this.OperatingStatusText = string.Empty;
                this.HasError = false;
                this.ErrorCodeText = string.Empty;
            }
        }

        /// <summary>コントローラの動作状態のテキストを取得します</summary>
        public string OperatingStatusText
        {
            get => this._operatingStatusText;
            private set { this.SetPropertyValue(value, ref this._operatingStatusText); }
        }
        private string _operatingStatusText = string.Empty;

        /// <summary>コントローラのエラーコードのテキストを取得します</summary>
        public string ErrorCodeText
        {
            get => this._errorCodeText;
            private set { this.SetPropertyValue(value, ref this._errorCodeText); }
        }
        private string _errorCodeText = string.Empty;

        /// <summary>ホスト接続を要求するときに呼出されるアクションを取得または設定します</summary>
        internal Action<IControlHost> ConnectAction { private get; set; }

        /// <summary>ホスト切断を要求するときに呼出されるアクションを取得または設定します</summary>
        internal Action DisconnectAction { private get; set; }

        #region Disposing

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // An active Bluetooth search is cancelled before base disposal; base.Dispose runs only
            // on the disposing path, and any exception during disposal is swallowed.
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // マネージ開放
                        if (this._btHelper != null && this._btHelper.IsBusy)
                        {
                            this._btHelper.CancelSearchLaserMarker();
                        }
                        base.Dispose(disposing);
                    }
                }
                catch
                {
                }
            }
        }

        internal void Initialize()
        {
            this.SearchedMarkers = new DispatcherCollectionEx<MarkerViewModel>();
            // If there is no current configuration, Ethernet searching defaults to off.
            this.IsEnabledEthernet = BasicAppConfigHelper.GetInstance().GetCurrent()?.IsSearchWithEthernet ?? false;
            // Subscribes so the dialog closes itself when a host connects.
            this.SubscribeHostConnected(this.OnHostConnected);
        }
        #endregion

        #region Actions

        private void Activate()
        {
            this.RefreshMarkers();
        }

        /// <summary>
        /// The new list is built locally and swapped into SearchedMarkers in one Update at the end.
        /// </summary>
        private void RefreshMarkers()
        {
            var newMarkers = new List<MarkerViewModel>();

            // 使用中のものを追加
            LaserMarker selectedMarker = SelectedHostHolder.SelectedHost as LaserMarker;
            // If the selected host is not a LaserMarker, no "in use" entry is added.
            if (selectedMarker != null)
            {
                var markerVm = new MarkerViewModel(selectedMarker)
                {
                    IsSelectedHost = true // 使用中は先頭にしておく
                };
                newMarkers.Add(markerVm);
            }

            // 既存のものを追加
            var markers = ConnectivityHelper.SearchAllMarkers(this.IsEnabledEthernet);
            // A null search result is treated as empty; a found marker that matches the selected
            // host is disposed instead of being listed twice.
            foreach (var markerVm in markers ?? Enumerable.Empty<MarkerViewModel>())
            {
                if (!this.IsSameMarker(markerVm.Marker, selectedMarker))
                {
                    newMarkers.Add(markerVm);
                }
                else
                {
                    markerVm.Dispose();
                }
            }

            // Bluetoothで取得を開始
            if (this._btHelper != null && this._btHelper.IsBusy)
            {
                this._btHelper.CancelSearchLaserMarker();
            }

            // Create may return null; then no Bluetooth search runs and _btHelper still refers to
            // the previous helper.
            var helper = BluetoothSearchHelper.Create();
            if (helper != null)
            {
                this._btHelper = helper;
                this.SubscribeBluetoothEvents(helper);
                helper.SearchLaserMarkerAsync();
            }

            // Existing entries are removed with ClearWithDispose and replaced by the newly built
            // list.
            this.SearchedMarkers.Update(target =>
            {
                target.ClearWithDispose();
                target.AddRange(newMarkers);
            });
        }

        /// <summary>
        /// Listeners for both events are stored under fixed tags, and any old ones are removed
        /// first, so only one helper is listened to; passing null just unsubscribes.
        /// </summary>
        private void SubscribeBluetoothEvents(BluetoothSearchHelper helper)
        {
            const string tagDiscovered = "btHelper_LaserMarkerDiscovered";
            const string tagCompleted = "btHelper_LaserMarkerSearchCompleted";

            this.RemoveTaggedDisposable(tagDiscovered);
            this.RemoveTaggedDisposable(tagCompleted);

            if (helper != null)
            {
                // Livet weak-event listeners let the helper raise events without holding this
                // view-model strongly.
                var listener1 = new LivetWeakEventListener<EventHandler<LaserMarkerDiscoveredEventArgs>, LaserMarkerDiscoveredEventArgs>(
                    h => new EventHandler<LaserMarkerDiscoveredEventArgs>(h),
                    h => helper.LaserMarkerDiscovered += h,
                    h => helper.LaserMarkerDiscovered -= h,
                    this.BluetoothSearchHelper_LaserMarkerDiscovered);

                var listener2 = new LivetWeakEventListener<EventHandler, EventArgs>(
                    h => new EventHandler(h),
                    h => helper.LaserMarkerSearchCompleted += h,
                    h => helper.LaserMarkerSearchCompleted -= h,
                    this.BluetoothSearchHelper_LaserMarkerSearchCompleted);

                this.AddTaggedDisposable(tagDiscovered, listener1);
                this.AddTaggedDisposable(tagCompleted, listener2);
            }
        }

        /// <summary>
        /// Offline is allowed only while online and when no offline operation is already in
        /// progress.
        /// </summary>
        private bool CanOffline()
        {
            if (this.IsDoingOffline) return false;

            if (!SelectedHostHolder.IsOnline) return false;

            return true;
        }

        private void Offline()
        {
            if (!this.CanOffline()) return;

            try
            {
                // The flag covers the save prompt and disconnect and is cleared in finally, even
                // on cancel or exception.
                this.IsDoingOffline = true;

                // If the user cancels the save, the dialog stays open and the host stays
                // connected.
                if (!this.SaveWithConfirm()) return;

                this.DisconnectAction?.Invoke();

                this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
            }
            finally
            {
                this.IsDoingOffline = false;
            }
        }

        /// <summary>
        /// Online needs a selected marker that is not the current host and that reports a model
        /// name.
        /// </summary>
        private bool CanOnline()
        {
            MarkerViewModel selectedItem = this.SelectedMarker;
            if (selectedItem == null) return false;
            if (selectedItem.IsSelectedHost) return false;
            if (string.IsNullOrEmpty(selectedItem.ModelName)) return false;

            return true;
        }

        private void Online()
        {
            if (!this.CanOnline()) return;

            MarkerViewModel selectedItem = this.SelectedMarker;
            LaserMarker selectedMarker = selectedItem.Marker;

            // An unsupported model shows an error naming the model and the application, and no
            // connection is attempted.
            if(!selectedItem.IsSupported)
            {
                var message = new ConfirmationMessage2(
                    string.Format(Resources.RES_UpgradeApplicationToConnect, selectedItem.ModelName, Constants.Default.ApplicationName)
                    , Resources.RES_Error, MessageBoxImage.None, MessageBoxButton.OK, MessageBoxResult.OK);
                this.RaiseMessage("MK_ShowMessageOnMarkerSelector", message);
                return;
            }

            if (!this.SaveWithConfirm()) return;

            if (selectedMarker.ConnectionMethod is BtConnectionMethod)
            {
                // IPの同一性が判定できるようにアドレスを持たせて置き換えておく
                selectedMarker.ConnectionMethod = new BtConnectionMethod(selectedItem.BtAddress);
            }

            // A running Bluetooth search is stopped before the connection is requested.
            if(this._btHelper != null && this._btHelper.IsBusy)
            {
                this._btHelper.CancelSearchLaserMarker();
            }

            // The dialog does not connect itself; ConnectAction receives the marker and the window
            // is then asked to close.
            this.ConnectAction?.Invoke(selectedMarker);

            this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        /// <summary>
        /// Maps each save-process message token to a message key on this dialog, so prompts,
        /// renames, file dialogs and the busy indicator appear here; only a Cancel result returns
        /// false.
        /// </summary>
        private bool SaveWithConfirm()
        {
            MessengerProxy proxy = this.CreateMessengerProxy();

            proxy.Register(TrueTypeSaveProcessToken.Confirm, "MK_ShowMessageOnMarkerSelector");
            proxy.Register(TrueTypeSaveProcessToken.Rename, "MK_ShowSimpleTextEditorOnMarkerSelector");
            proxy.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessageOnMarkerSelector");
            proxy.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialogOnMarkerSelector");
            proxy.Register(SaveProcessToken.Confirm, "MK_ShowMessageOnMarkerSelector");
            proxy.Register(SaveProcessToken.Busy, "MK_ShowBusyIndicatorOnMarkerSelector");

            var process = new HostConnectionProcess(proxy);

            return SaveProcessResult.Cancel != process.SaveWithConfirm();
        }
        #endregion

        #region for Event

        /// <summary>
        /// Two markers match when both are non-null, ConnectionMethod.IsSame accepts their
        /// connection methods, and their serial numbers are equal; with no selected LaserMarker,
        /// nothing is filtered.
        /// </summary>
        private bool IsSameMarker(LaserMarker source, LaserMarker target)
        {
            return source != null
                && target != null
                && ConnectionMethod.IsSame(source.ConnectionMethod, target.ConnectionMethod)
                && source.SerialNumber == target.SerialNumber;
        }

        private void OnHostConnected(object sender, HostConnectedEventArgs e)
        {
            if (e.NewHost != null)
            {
                this.CloseView();
            }
        }

        private void CloseView()
        {
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            if (this.WindowCloseRequest != null) this.WindowCloseRequest(sender, e);
        }

        private void BluetoothSearchHelper_LaserMarkerSearchCompleted(object sender, EventArgs e)
        {
            // Completion from a helper that has since been replaced is ignored; otherwise the
            // listeners are dropped once the search ends.
            if (sender != this._btHelper) return;

            this.SubscribeBluetoothEvents(null);
        }

        private void BluetoothSearchHelper_LaserMarkerDiscovered(object sender, LaserMarkerDiscoveredEventArgs e)
        {
            MarkerViewModel newMarker = e.LaserMarker;
            // A discovery event without a marker is ignored.
            if (newMarker == null) return;

            LaserMarker selectedMarker = SelectedHostHolder.SelectedHost as LaserMarker;
            // A discovered marker matching the current host is released through e.Cleanup and not
            // listed.
            if (this.IsSameMarker(newMarker.Marker, selectedMarker))
            {
                // 使用中のものは捨てる
                e.Cleanup();
                return;
            }

            // Unlike a refresh, a discovery only adds one entry without clearing the list.
            this.SearchedMarkers.Update(target =>
            {
                target.Add(newMarker);
            });
        }

        #endregion

        #region IpConnectionInput

        private void ShowIpConnectionInput()
        {
            using (var vm = new IpConnectionInputViewModel())
            {
                vm.Initialize();

                // The input dialog calls back with the entered address, and the result of the
                // search is returned to it as a bool.
                vm.BeginSearchAction = info => this.BeginSearchMarkerByIpAddress(info);

                var message = new GenericInteractionMessage<object>(vm); // 上記ViewModelを伝達します
                this.RaiseMessage("MK_ShowIpConnectionInput", message);
            }
        }

        private bool CanShowIpConnectionInput()
        {
            // IP search is offered only while no host is online.
            return !SelectedHostHolder.IsOnline;
        }

        private MarkerViewModel SearchMarkerByIpAddress(IpConnectionInfo info)
        {
            // A LaserMarker is built with null constructor arguments and an Ethernet connection
            // method using the typed address and the port cast to ushort.
            var marker = new LaserMarker(null, null) { ConnectionMethod = new EthConnectionMethod(info.IpAddressText, (ushort)info.IpPort) };

            // TryTakeMarkerInfo probes the address; when it fails, null is returned and no
            // view-model is created.
            bool ret = marker.TryTakeMarkerInfo();
            if (ret) return new MarkerViewModel(marker);

            return null;
        }

        private bool BeginSearchMarkerByIpAddress(IpConnectionInfo appliedInfo)
        {
            // A null info throws through ThrowIf.Null before any probe.
            ThrowIf.Null(appliedInfo, nameof(appliedInfo));

            MarkerViewModel newMarker = this.SearchMarkerByIpAddress(appliedInfo);
            if (newMarker != null)
            {
                // On success, the whole list is replaced by the one found marker; on failure, the
                // list is left as it was.
                this.SearchedMarkers.Update(target =>
                {
                    target.ClearWithDispose();
                    target.Add(newMarker);
                });
                return true;
            }

            return false;
        }
        #endregion
    }
}
