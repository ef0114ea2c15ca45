/*
 * Drives a dialog that searches the network for external reader devices, lists them, and lets the
 * user pick one device plus a target kind before applying. Activation and the search command both
 * run Search, which refills SearchedDevices from ExternalDeviceSearcher results. Choosing a device
 * rebuilds TargetDevices: every target kind is offered when nothing is selected or the model name
 * matches the LPAB display name, and otherwise only the code reader target is offered. Apply hands
 * the chosen device and target to the owner-supplied EditCommand callback and then raises
 * WindowCloseRequest through Cancel.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows.Input;
using LmCore.ExternalCooperation;
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
    public class ExternalDeviceSearchViewModel : ViewModelBase, IWindowCloseRequester, ISupportContentActivation
    {
        /// <summary>
        /// Windowsの終了が要求されたタイミングで実行するイベント
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        public ExternalDeviceSearchViewModel()
        {
            //キューの初期化
            var sq = new DispatcherCollectionEx<ExternalDeviceViewModel>();
            // Search uses ?. on this field, so without this assignment a search would do nothing.
            SearchedDevices = sq;

            var TargetDevices = new DispatcherCollectionEx<string>();
            // Fills the list with the display name of every ImageProcessorTargetType value, in the
            // order Enum.GetValues returns them. This matches the list offered when no device is
            // selected.
            TargetDevices.Update(target =>
            {
                foreach (ImageProcessorTargetType type in Enum.GetValues(typeof(ImageProcessorTargetType)))
                {
                    target.Add(EnumHelper.GetDisplayName(type));
                }
            });
            this.TargetDevices = TargetDevices;

            // Writes the field directly, so the initial All selection is set without going through
            // SetPropertyValue.
            selectedTarget = EnumHelper.GetDisplayName(ImageProcessorTargetType.All);
        }

        /// <summary>
        /// <see cref="ViewModelBase.IsClosedByPageNavigated"></see> の説明を参照。
        /// </summary>
        public bool IsClosedByPageNavigated
        {
            get
            {
                // ViewModelからの終了リクエスト(戻るボタン等)によって終了した際にウィンドウの閉じるアイコンを非表示にするため、
                // 従来時のウィンドウの終了リクエスト用のイベントは呼ばないように、ここでは黙示的にtrueを返す。
                return true;
            }
        }

        /// <summary>
        /// 探索済みの外部デバイス一覧
        /// </summary>
        private DispatcherCollectionEx<ExternalDeviceViewModel> _searchedDevices;
        public DispatcherCollectionEx<ExternalDeviceViewModel> SearchedDevices
        {
            get
            {
                return this._searchedDevices;
            }
            private set
            {
                // The callback given to SetPropertyValue calls Abandon on the collection held in
                // the field and sets the field to null once Abandon calls back.
                SetPropertyValue(value, ref _searchedDevices, () =>
                {
                    _searchedDevices?.Abandon(() =>
                    {
                        _searchedDevices = null;
                    });
                });
            }
        }

        private ExternalDeviceViewModel selectedDevice;
        /// <summary>
        /// 選択状態の外部デバイス
        /// </summary>
        public ExternalDeviceViewModel SelectedDevice
        {
            get
            {
                return selectedDevice;
            }
            set
            {
                selectedDevice = value;
                SetPropertyValue(value, ref selectedDevice);

                // Rebuilds the target choices on each assignment, even when the same device is
                // assigned again, and resets SelectedTarget to match. It becomes All when the full
                // list is shown, or code reader when that is the only entry offered.
                TargetDevices.Update(target =>
                {
                    target.Clear();
                    // A null selection takes this branch before ModelName is read, so clearing the
                    // selection restores the full list without dereferencing null.
                    if (selectedDevice == null || selectedDevice.ModelName.Equals(EnumHelper.GetDisplayName(ImageProcessorType.LPAB)))
                    {
                        foreach (ImageProcessorTargetType type in Enum.GetValues(typeof(ImageProcessorTargetType)))
                        {
                            target.Add(EnumHelper.GetDisplayName(type));
                        }
                        SelectedTarget = EnumHelper.GetDisplayName(ImageProcessorTargetType.All);
                    }
                    else
                    {
                        var name = EnumHelper.GetDisplayName(ImageProcessorTargetType.CodeReader);
                        target.Add(name);
                        SelectedTarget = name;
                    }
                });            
            }
        }

        private DispatcherCollectionEx<string> targetDevices;
        public DispatcherCollectionEx<string> TargetDevices
        {
            get
            {
                return targetDevices;
            }
            private set
            {
                SetPropertyValue(value, ref targetDevices, () =>
                {
                    targetDevices?.Abandon(() =>
                    {
                        targetDevices = null;
                    });
                });
            }
        }

        private string selectedTarget;
        public string SelectedTarget
        {
            get
            {
                return this.selectedTarget;
            }
            set
            {
                SetPropertyValue(value, ref selectedTarget);
            }
        }

        private ICommand activateCommand;
        /// <summary>
        /// 画面起動時にViewの一部の状態をViewModelで初期化するコマンド
        /// </summary>
        public ICommand ActivateCommand
        {
            get
            {
                // Bound to view activation and runs the same search as SearchCommand, so the list
                // is filled as soon as the dialog opens.
                return CreateRelayCommand(ref this.activateCommand, p => Activate());
            }
        }
        private bool isActivated;

        /// <summary>
        /// 画面が起動完了しているか
        /// </summary>
        public bool IsActivated
        {
            get
            {
                return this.isActivated;
            }
            set
            {
                this.isActivated = value;
            }
        }
        /// <summary>
        /// 起動時の処理
        /// </summary>
        private void Activate()
        {
            //起動時に画面に渡されるパラメータはない
            Search();
        }

        /// <summary>
        /// 反映ボタンで参照するメソッド
        /// </summary>
        public Action<ExternalDeviceViewModel,string> EditCommand
        {
            private get;
            set;
        }

        private ICommand searchCommand;
        /// <summary>
        /// 検索を実行するコマンド
        /// </summary>
        /// <value>検索ボタンのActionにバインドするコマンド</value>
        public ICommand SearchCommand
        {
            get
            {
                return CreateRelayCommand(ref this.searchCommand, p => Search());
            }
        }
        /// <summary>
        /// 反映ボタンを押下できるか
        /// </summary>
        /// <returns>反映ボタンを押下できるか</returns>
        private bool CanApply()
        {
            // Gates both the button state and Apply itself, so nothing happens without a selected
            // device.
            return SelectedDevice != null;
        }

        private ICommand applyCommand;
        /// <summary>
        /// 反映ボタンを設定するコマンド
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                return CreateRelayCommand(
                    ref applyCommand,
                    p => Apply(),
                    p => CanApply());
            }
        }

        private ICommand cancelCommand;
        /// <summary>
        /// 取消ボタンを設定するコマンド
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return CreateRelayCommand(ref cancelCommand, p => Cancel());
            }
        }

        /// <summary>
        /// バーコードリーダを探索
        /// </summary>
        private void Search()
        {
            _searchedDevices?.Update(target =>
            {
                target.ClearWithDispose();
                // Runs inside Update after the old entries have been cleared and disposed. Each
                // result's IPAddress and Port text must parse, because IPAddress.Parse and
                // ushort.Parse throw on malformed text or on a port above 65535.
                var list = ExternalDeviceSearcher.SearchLPABR30();
                foreach (var result in list)
                {
                    var type = result.Type;
                    var address = IPAddress.Parse(result.IPAddress);
                    var port = ushort.Parse(result.Port);
                    var createData = new ExternalDeviceViewModel(type, address, port);
                    target.Add(createData);    
                }
            });
        }

        /// <summary>
        /// 反映ボタンを押下した時の処理
        /// </summary>
        private void Apply()
        {
            if (!CanApply())
            {
                return;
            }

            // Without an assigned EditCommand the dialog stays open, because Cancel, which
            // requests the close, is only called after the callback runs.
            if (EditCommand != null)
            {
                EditCommand(SelectedDevice, SelectedTarget);
                Cancel();
            }
        }

        private void Cancel()
        {
            // Raises WindowCloseRequest with Cancel set to true; it is used both by the cancel
            // button and after a successful apply.
            RaiseWindowCloseRequest(this, new CancelEventArgs(true));
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            WindowCloseRequest?.Invoke(sender, e);
        }
    }
}
