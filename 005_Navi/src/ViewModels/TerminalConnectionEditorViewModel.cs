/*
 * Backs a window that lets the user switch each external I/O terminal between I/O signal and
 * network input. Two collections of TerminalConnectionViewModel rows are built at construction:
 * one for the input terminals and one for the IO-in terminals. Each collection is packed into its
 * own 32-bit word through a shared key-to-bit table, so the editor exchanges a two-element uint
 * array with its caller. The caller sets CheckPrecondition and CompleteAction and can load
 * existing flags through InterpretFlags. Apply then hands the packed words to CompleteAction and
 * asks the window to close.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;


using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// 端子接続設定のViewModelを表します。
    /// </summary>
    public class TerminalConnectionEditorViewModel : ViewModelBase, IWindowCloseRequester
    {
        #region Constructors

        /// <summary>
        /// <see cref="TerminalConnectionEditorViewModel"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TerminalConnectionEditorViewModel()
        {
            Initialize();
        }

        #endregion

        #region Events

        /// <inheritdoc/>
        public event CancelEventHandler WindowCloseRequest;

        #endregion

        #region Properties

        /// <inheritdoc/>
        public bool IsClosedByPageNavigated
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Reads and writes the static TerminalConnectionViewModel.CurrentNetworkType, so setting
        /// it here changes the value seen by every row, by TerminalConnectionTypeConverter and by
        /// any other editor instance. SwitchAtOnceToNetworkExecute and
        /// SwitchAtOnceToNetworkCommandName both branch on it.
        /// </summary>
        internal ConnectionSettingPurpose CurrentNetworkType
        {
            get
            {
                return TerminalConnectionViewModel.CurrentNetworkType;
            }
            set
            {
                TerminalConnectionViewModel.CurrentNetworkType = value;
            }
        }

        private DispatcherCollectionEx<TerminalConnectionViewModel> _inputTerminals;
        /// <summary>
        /// <see cref="TerminalConnectionViewModel"/>を参照します。
        /// </summary>
        public DispatcherCollectionEx<TerminalConnectionViewModel> InputTerminals
        {
            get
            {
                return _inputTerminals;
            }
            private set
            {
                SetPropertyValue(value, ref _inputTerminals, () =>
                {
                    _inputTerminals.Abandon(() => _inputTerminals = null);
                });
            }
        }

        private DispatcherCollectionEx<TerminalConnectionViewModel> _ioInTerminals;
        /// <summary>
        /// <see cref="TerminalConnectionViewModel"/>を参照します。
        /// </summary>
        public DispatcherCollectionEx<TerminalConnectionViewModel> IoInTerminals
        {
            get
            {
                return _ioInTerminals;
            }
            private set
            {
                SetPropertyValue(value, ref _ioInTerminals, () =>
                {
                    _ioInTerminals.Abandon(() => _ioInTerminals = null);
                });
            }
        }
        #endregion

        #region Commands

        private ICommand _applyCommand;
        /// <summary>
        /// 設定を反映します。
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                // The command is enabled only while CanApply holds, and Apply checks CanApply
                // again before acting.
                return CreateRelayCommand(ref _applyCommand, p => Apply(), p => CanApply());
            }
        }

        private ICommand _closeCommand;
        /// <summary>
        /// ウィンドウを閉じます。
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                // Closing does not call CompleteAction, so the caller never receives the flags for
                // edits made before this command.
                return CreateRelayCommand(ref _closeCommand, p => CloseExecute());
            }
        }

        /// <summary>
        /// Supplied by the owner. When it is left null, CanApply returns false, so Apply stays
        /// disabled.
        /// </summary>
        internal Func<bool> CheckPrecondition
        {
            private get;
            set;
        }

        /// <summary>
        /// Receives the result of ConvertToFlags as a two-element array: index 0 for InputTerminals
        /// and index 1 for IoInTerminals. InterpretFlags reads the same layout.
        /// </summary>
        internal Action<uint[]> CompleteAction
        {
            private get;
            set;
        }

        #endregion

        #region internal methods

        private ICommand _switchAtOnceToIoSignalCommand;
        /// <summary>
        /// 端子設定の「I/O信号」一括切り替えコマンドを取得します。
        /// </summary>
        public ICommand SwitchAtOnceToIoSignalCommand
        {
            get
            {
                return CreateRelayCommand(ref _switchAtOnceToIoSignalCommand, p => SwitchAtOnceToIoSignalExecute());
            }
        }

        private ICommand _switchAtOnceToNetworkCommand;
        /// <summary>
        /// 端子設定の「ネットワーク」一括切り替えコマンドを取得します。
        /// </summary>
        public ICommand SwitchAtOnceToNetworkCommand
        {
            get
            {
                return CreateRelayCommand(ref _switchAtOnceToNetworkCommand, p => SwitchAtOnceToNetworkExecute());
            }
        }

        /// <summary>
        /// 端子設定の「ネットワーク」リソース（一括切り替えコマンドの文言）を取得します。
        /// </summary>
        public string SwitchAtOnceToNetworkCommandName
        {
            get
            {
                // Profinet gets its own caption. Any other type shows the EtherNet/IP caption,
                // including values that SwitchAtOnceToNetworkExecute ignores.
                if (CurrentNetworkType == ConnectionSettingPurpose.Profinet)
                {
                    return LmData.Properties.Resources.RES_SwitchAtOnceToProfinetName;
                }

                return LmData.Properties.Resources.RES_SwitchAtOnceToEtherNetIpName;
            }
        }
        #endregion

        /// <summary>
        /// Unpacks a flag array into the rows: data[0] drives InputTerminals and data[1] drives
        /// IoInTerminals. A row becomes Network when its key's bit is set and IO otherwise, and
        /// rows whose key has no bit always become IO. The array needs at least two elements
        /// whenever both collections exist. Example: data[0] = 33 sets bits 1 and 32, so RemoteIn
        /// and LaserStop become Network and the other input rows become IO.
        /// </summary>
        internal void InterpretFlags(uint[] data)
        {
            InputTerminals?.Update(target =>
            {
                var flags = data[0];
                foreach (var item in target)
                {
                    item.ConnectionType = ConvertToConnectionType(item.Key, flags);
                }
            }, true);

            IoInTerminals?.Update(target =>
            {
                var flags = data[1];
                foreach (var item in target)
                {
                    item.ConnectionType = ConvertToConnectionType(item.Key, flags);
                }
            }, true);
        }

        /// <summary>
        /// Removes from InputTerminals the first row whose key and connection type both match;
        /// IoInTerminals is not searched.
        /// </summary>
        internal void HideTargetTerminalKey(TerminalConnectionTypeKey targetKey, TerminalConnectionType targetType)
        {
            var terminals = InputTerminals;

            var hideTerminal = terminals.FirstOrDefault(p => p.Key == targetKey && p.ConnectionType == targetType);
            terminals.RemoveWithDispose(hideTerminal);
        }

        #region private methods

        /// <summary>
        /// Each word starts at zero and every row is folded in, so a bit ends up set only when its
        /// row is Network. Keys without a mask contribute nothing, and a null collection leaves its
        /// word at 0.
        /// </summary>
        private uint[] ConvertToFlags()
        {
            uint flags1 = 0;
            var inputTerminals = InputTerminals;
            if (inputTerminals != null)
            {
                foreach (var p in inputTerminals)
                {
                    flags1 = ConvertToFlags(p, flags1);
                }
            }

            uint flags2 = 0;
            var ioInTerminals = IoInTerminals;
            if (ioInTerminals != null)
            {
                foreach (var p in ioInTerminals)
                {
                    flags2 = ConvertToFlags(p, flags2);
                }
            }
            return new uint[] { flags1, flags2 };
        }

        /// <summary>
        /// Sets or clears the row's bit in source depending on whether the row is Network, and
        /// passes other bits through unchanged. Example: source 5 with a TrigIn row set to Network
        /// gives 5 | 2 = 7; with it set to IO the result is 5 &amp; ~2 = 5.
        /// </summary>
        private uint ConvertToFlags(TerminalConnectionViewModel parameter, uint source)
        {
            var mask = ConvertToMask(parameter.Key);
            if (mask != null)
            {
                var state = TerminalConnectionType.Network == parameter.ConnectionType;
                return SetFlag(source, mask.Value, state);
            }
            return source;
        }

        private TerminalConnectionType ConvertToConnectionType(TerminalConnectionTypeKey key, uint source)
        {
            var mask = ConvertToMask(key);
            if (mask != null)
            {
                var state = IsSetFlag(source, mask.Value);
                return state == false ? TerminalConnectionType.IO : TerminalConnectionType.Network;
            }
            return TerminalConnectionType.IO;
        }
        /// <summary>
        /// Maps a key to a single bit. Each bit is shared by one input key and one IO-in key
        /// (RemoteIn and SetIn share 1, TrigIn and DataIn share 2, and so on), which works because
        /// the two collections are packed into separate words. EncoderABIn, AlarmReset and
        /// TargetDetectionIn have no partner. Reserved and any unlisted key give null.
        /// </summary>
        private uint? ConvertToMask(TerminalConnectionTypeKey key)
        {
            uint? ret = null;
            switch (key)
            {
                case TerminalConnectionTypeKey.RemoteIn:
                case TerminalConnectionTypeKey.SetIn:
                    ret = 1;
                    break;
                case TerminalConnectionTypeKey.TrigIn:
                case TerminalConnectionTypeKey.DataIn:
                    ret = 2;
                    break;
                case TerminalConnectionTypeKey.LaserIn:
                case TerminalConnectionTypeKey.SelectIn:
                    ret = 4;
                    break;
                case TerminalConnectionTypeKey.ShutterA:
                case TerminalConnectionTypeKey.TimeHold:
                    ret = 8;
                    break;
                case TerminalConnectionTypeKey.ShutterB:
                case TerminalConnectionTypeKey.Guide:
                    ret = 16;
                    break;
                case TerminalConnectionTypeKey.LaserStop:
                case TerminalConnectionTypeKey.TimingIn:
                    ret = 32;
                    break;
                case TerminalConnectionTypeKey.EncoderABIn:
                    ret = 64;
                    break;
                case TerminalConnectionTypeKey.AlarmReset:
                    ret = 128;
                    break;
                case TerminalConnectionTypeKey.TargetDetectionIn:
                    ret = 256;
                    break;
                default:
                    break;
            }
            return ret;
        }
        private bool IsSetFlag(uint flags, uint flag)
        {
            return (flags & flag) != 0;
        }

        /// <summary>
        /// Example: flags 7, flag 2 and state false give 7 &amp; ~2 = 5; with state true the result
        /// is 7 | 2 = 7.
        /// </summary>
        private uint SetFlag(uint flags, uint flag, bool state)
        {
            return state == false ? flags & ~flag : flags | flag;
        }

        /// <summary>
        /// Chooses the terminal layout from the selected host's series name. When the name matches
        /// SeriesNameLpGs, terminals 7, 13-14 and 23 get the Reserved key, which makes those rows
        /// read-only and leaves them out of the flags. Otherwise they carry TargetDetectionIn,
        /// EncoderABIn and Guide.
        /// </summary>
        private void Initialize()
        {
            var name = LmCore.SelectedHostHolder.SelectedControlHost?.SeriesName ?? string.Empty;
            var isLp = LmCore.Utility.StringHelper.CompareOrdinal(LmData.Properties.Constants.Default.SeriesNameLpGs, name);

            TerminalConnectionTypeKey key7 = TerminalConnectionTypeKey.Reserved;
            TerminalConnectionTypeKey key13 = TerminalConnectionTypeKey.Reserved;
            TerminalConnectionTypeKey key16 = TerminalConnectionTypeKey.Reserved;
            if (!isLp)
            {
                key7 = TerminalConnectionTypeKey.TargetDetectionIn;
                key13 = TerminalConnectionTypeKey.EncoderABIn;
                key16 = TerminalConnectionTypeKey.Guide;
            }

            // IDs passed as numbers or as range text such as "10-11" both become the row's ID
            // string, and the order of the Add calls is the row order.
            var inputTerminals = new DispatcherCollectionEx<TerminalConnectionViewModel>();
            inputTerminals.Update(target =>
            {
                target.Add(new TerminalConnectionViewModel(4, TerminalConnectionTypeKey.RemoteIn));
                target.Add(new TerminalConnectionViewModel(5, TerminalConnectionTypeKey.TrigIn));
                target.Add(new TerminalConnectionViewModel(6, TerminalConnectionTypeKey.LaserIn));
                target.Add(new TerminalConnectionViewModel(7, key7));
                target.Add(new TerminalConnectionViewModel(8, TerminalConnectionTypeKey.ShutterA));
                target.Add(new TerminalConnectionViewModel(9, TerminalConnectionTypeKey.ShutterB));
                target.Add(new TerminalConnectionViewModel("10-11", TerminalConnectionTypeKey.LaserStop));
                target.Add(new TerminalConnectionViewModel("13-14", key13));
                target.Add(new TerminalConnectionViewModel(15, TerminalConnectionTypeKey.AlarmReset));
            }, true);

            var ioInTerminals = new DispatcherCollectionEx<TerminalConnectionViewModel>();
            ioInTerminals.Update(target =>
            {
                target.Add(new TerminalConnectionViewModel(2, TerminalConnectionTypeKey.SetIn));
                target.Add(new TerminalConnectionViewModel("3-18", TerminalConnectionTypeKey.DataIn));
                target.Add(new TerminalConnectionViewModel("19-21", TerminalConnectionTypeKey.SelectIn));
                target.Add(new TerminalConnectionViewModel(22, TerminalConnectionTypeKey.TimeHold));
                target.Add(new TerminalConnectionViewModel(23, key16));
                target.Add(new TerminalConnectionViewModel(24, TerminalConnectionTypeKey.TimingIn));
            }, true);

            InputTerminals = inputTerminals;
            IoInTerminals = ioInTerminals;
        }

        /// <summary>
        /// True only when the owner has set CompleteAction and CheckPrecondition returns true; a
        /// null CheckPrecondition counts as false.
        /// </summary>
        private bool CanApply()
        {
            if (CompleteAction == null)
            {
                return false;
            }

            return CheckPrecondition?.Invoke() ?? false;
        }

        /// <summary>
        /// Rechecks CanApply so direct calls also respect it. The packed flags go to CompleteAction
        /// before the close request is raised with Cancel set to false.
        /// </summary>
        private void Apply()
        {
            if (CanApply() == false)
            {
                return;
            }

            CompleteAction?.Invoke(ConvertToFlags());


            RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        private void CloseExecute()
        {
            RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }


        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            WindowCloseRequest?.Invoke(sender, e);
        }

        private void SwitchAtOnceToIoSignalExecute()
        {
            // A zeroed two-element array clears every bit, so every row becomes IO.
            InterpretFlags(new uint[2]);
        }

        private void SwitchAtOnceToNetworkExecute()
        {
            // Loads a fixed pattern per network type. For EtherNet/IP, 511 sets every input bit
            // from 1 to 256, so every input row with a mask becomes Network. Profinet's 479 is 511
            // without bit 32, so LaserStop stays IO. In both cases 63 sets bits 1 through 32,
            // which covers all six IO-in keys. Any other type changes nothing.
            switch (CurrentNetworkType)
            {
                case ConnectionSettingPurpose.Profinet:
                    InterpretFlags(new uint[] { 479, 63 });
                    break;

                case ConnectionSettingPurpose.EtherNetIp:
                    InterpretFlags(new uint[] { 511, 63 });
                    break;

                default:
                    break;
            }
        }

        #endregion
    }
}
