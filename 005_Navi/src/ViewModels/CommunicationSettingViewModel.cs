/*
 * Backs the communication settings page: it holds the Ethernet, serial, Bluetooth, Profinet,
 * EtherNet/IP and LP command settings taken from an EnvironmentSetting, and offers commands that
 * open dialog editors for some of them. UpdateLimitations fills the Allow flags from
 * FunctionLimitChecker. InternalRefreshContents then copies the settings in, setting Ethernet,
 * Profinet and EtherNet/IP to null when their flag is false. Each Show method builds a child
 * editor view model and gives it a precondition that blocks while marking data is being edited. It
 * also gives the editor a callback that raises a commit message, then raises a show message so the
 * view can open the editor.
 */
using System.ComponentModel;
using System.Windows.Input;

using Livet.Messaging;

using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;

using Navi.Messaging;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// 通信設定 ViewModel
    /// </summary>
    public class CommunicationSettingViewModel : EnvironmentSettingViewModelBase
    {
        public CommunicationSettingViewModel()
        {
        }

        #region プロパティ
        /// <summary>
        /// Ethernet 設定
        /// </summary>
        public EthernetSetting Ethernet
        {
            get { return ethernet; }
            // Only RefreshEthernet replaces this value, and it stores null when AllowEthernet is
            // false, so null means either no environment or a feature that is not allowed.
            private set { SetPropertyValue(value, ref ethernet, "Ethernet"); }
        }
        private EthernetSetting ethernet;

        /// <summary>
        /// シリアル 設定
        /// </summary>
        public RS232CSetting Serial
        {
            get { return serial; }
            // Only RefreshSerial replaces this value, and no Allow flag gates it, so it is null
            // only when the environment or its RS232C setting is null.
            private set { SetPropertyValue(value, ref serial, "Serial"); }
        }
        private RS232CSetting serial;

        /// <summary>
        /// Bluetooth 設定
        /// </summary>
        public BluetoothSetting Bluetooth
        {
            get { return bluetooth; }
            // RefreshBluetooth takes this value from the environment as it is; it does not consult
            // AllowBluetooth.
            private set { SetPropertyValue(value, ref bluetooth, "Bluetooth"); }
        }
        private BluetoothSetting bluetooth;

        /// <summary>
        /// プロフィネット設定
        /// </summary>
        public ProfinetSetting Profinet
        {
            get => profinet;
            // Null when AllowProfinet is false. The Profinet editor command also requires the
            // edited instance to be this same object.
            private set => SetPropertyValue(value, ref profinet, nameof(Profinet));
        }
        private ProfinetSetting profinet;

        /// <summary>
        /// EtherNet/IP設定
        /// </summary>
        public EtherNetIpSetting EtherNetIp
        {
            get => etherNetIp;
            // Null when AllowEtherNetIp is false. The EtherNet/IP editor command also requires the
            // edited instance to be this same object.
            private set => SetPropertyValue(value, ref etherNetIp, nameof(EtherNetIp));
        }
        private EtherNetIpSetting etherNetIp;


        /// <summary>
        /// LPコマンド 設定
        /// </summary>
        public LPCommandConnection LpCommand
        {
            get => lpCommand;
            // Both LP command editor commands accept only this object as the edited instance.
            // IsRebootRequired does not look at it.
            private set => SetPropertyValue(value, ref lpCommand, nameof(LpCommand));
        }
        private LPCommandConnection lpCommand;

        /// <summary>
        /// Set only by UpdateLimitations. RefreshEthernet reads it, so it must be up to date before
        /// InternalRefreshContents runs.
        /// </summary>
        public bool AllowEthernet
        {
            get => allowEthernet;
            private set => SetPropertyValue(value, ref allowEthernet, nameof(AllowEthernet));
        }
        private bool allowEthernet;

        /// <summary>
        /// Set by UpdateLimitations from the reserved system setting. It is false when the checker
        /// or its SysReserve is missing.
        /// </summary>
        public bool AllowBluetooth
        {
            get => allowBluetooth;
            private set => SetPropertyValue(value, ref allowBluetooth, nameof(AllowBluetooth));
        }
        private bool allowBluetooth;

        /// <summary>
        /// Set only by UpdateLimitations. RefreshProfinet reads it to decide whether to keep the
        /// Profinet setting or store null.
        /// </summary>
        public bool AllowProfinet
        {
            get => allowProfinet;
            private set => SetPropertyValue(value, ref allowProfinet, nameof(AllowProfinet));
        }
        private bool allowProfinet;

        /// <summary>
        /// Set only by UpdateLimitations. RefreshEtherNetIp reads it to decide whether to keep the
        /// EtherNet/IP setting or store null.
        /// </summary>
        public bool AllowEtherNetIp
        {
            get => allowEtherNetIp;
            private set => SetPropertyValue(value, ref allowEtherNetIp, nameof(AllowEtherNetIp));
        }
        private bool allowEtherNetIp;

        /// <summary>
        /// プロフィネットの端子制御設定エディタを表示するコマンド
        /// </summary>
        public ICommand ShowProfinetTerminalConnectionEditorCommand
        {
            get
            {
                // The backing field is passed by ref so CreateRelayCommand can keep the command it
                // builds there. Execution goes to ShowProfinetTerminalConnectionEditor and
                // enablement to CanShowProfinetTerminalConnectionEditor, and both receive the same
                // EditingPropertyCommandParameter.
                return CreateRelayCommand<EditingPropertyCommandParameter>(ref showProfinetTerminalConnectionEditorCommand,
                    p => ShowProfinetTerminalConnectionEditor(p),
                    p => CanShowProfinetTerminalConnectionEditor(p));
            }
        }
        private ICommand showProfinetTerminalConnectionEditorCommand;

        /// <summary>
        /// Ethernet/IPの端子制御設定エディタを表示するコマンド
        /// </summary>
        public ICommand ShowEtherNetIpTerminalConnectionEditorCommand
        {
            get
            {
                // Built the same way as the Profinet command, but it uses the EtherNet/IP show and
                // check methods.
                return CreateRelayCommand<EditingPropertyCommandParameter>(ref showEtherNetIpTerminalConnectionEditorCommand,
                    p => ShowEtherNetIpTerminalConnectionEditor(p),
                    p => CanShowEtherNetIpTerminalConnectionEditor(p));
            }
        }
        private ICommand showEtherNetIpTerminalConnectionEditorCommand;

        /// <summary>
        /// LPコマンドのサブコマンド選択画面を表示するコマンド
        /// </summary>
        public ICommand ShowSubCommandSelectorCommand
        {
            get
            {
                // Enabled under the same test as the control character editor command, so both LP
                // command editors are enabled together for a property.
                return CreateRelayCommand<EditingPropertyCommandParameter>(ref showSubCommandSelectorCommand,
                    p => ShowSubCommandSelector(p),
                    p => CanShowSubCommandSelector(p));
            }
        }
        private ICommand showSubCommandSelectorCommand;

        /// <summary>
        /// LPコマンドの制御文字入力モードエディタを表示するコマンド
        /// </summary>
        public ICommand ShowCtrlCharsInputModeEditorCommand
        {
            get
            {
                // Uses the LP command check, which compares the edited instance with the current
                // LpCommand.
                return CreateRelayCommand<EditingPropertyCommandParameter>(ref showCtrlCharsInputModeEditorCommand,
                    p => ShowCtrlCharsInputModeEditor(p),
                    p => CanShowCtrlCharsInputModeEditor(p));
            }
        }
        private ICommand showCtrlCharsInputModeEditorCommand;
        #endregion

        #region オーバーライド
        internal override void UpdateLimitations()
        {
            // FLK_ETHERNET, FLK_PROFINET and FLK_ETHERNETIP each map directly to one Allow flag.
            // The next refresh uses these flags to keep or null the matching setting.
            AllowEthernet = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_ETHERNET);
            AllowProfinet = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_PROFINET);
            AllowEtherNetIp = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_ETHERNETIP);

            // The null-conditional chain turns a missing checker or SysReserve into null, and
            // GetValueOrDefault then maps that null to false.
            AllowBluetooth = (FunctionLimitChecker.Current?.SysReserve?.IsBluetoothEnabled()).GetValueOrDefault();

        }

        protected override void InternalRefreshContents(EnvironmentSetting env)
        {
            // 通信設定
            RefreshEthernet(env);
            // Each step assigns one property on its own. The Ethernet, Profinet and EtherNet/IP
            // steps depend on the Allow flags, so their result follows the last UpdateLimitations
            // call. A null env sets all six properties to null.
            RefreshSerial(env);
            RefreshBluetooth(env);

            RefreshProfinet(env);
            RefreshEtherNetIp(env);
            RefreshLpCommand(env);
        }

        /// <summary>
        /// Reports whether any held setting needs a reboot. It checks Ethernet, serial, Bluetooth,
        /// Profinet and EtherNet/IP in that order and stops at the first true. Null settings are
        /// skipped, including those nulled because their feature is not allowed. Example: with
        /// Ethernet null and Serial.IsRebooted() true, it returns true without asking Bluetooth.
        /// </summary>
        internal override bool IsRebootRequired()
        {
            // Ethernet通信設定
            if ((Ethernet != null) && (Ethernet.IsRebooted()))
            {
                return true;
            }

            // シリアル通信設定
            if ((Serial != null) && (Serial.IsRebooted()))
            {
                return true;
            }

            // Bluetooth 通信設定
            if ((Bluetooth != null) && (Bluetooth.IsRebooted()))
            {
                return true;
            }

            // Profinet通信設定
            if ((Profinet != null) && (Profinet.IsRebooted()))
            {
                return true;
            }

            // Ethernet/IP通信設定
            if ((EtherNetIp != null) && (EtherNetIp.IsRebooted()))
            {
                return true;
            }

            // Reached only when every non-null setting returned false, or when all five are null.
            return false;
        }
        #endregion

        #region 環境情報によるプロパティの更新
        /// <summary>
        /// Ethernet 通信設定を環境情報から更新する
        /// </summary>
        /// <param name="env">環境情報</param>
        private void RefreshEthernet(EnvironmentSetting env)
        {
            // Example: with AllowEthernet false the result is null even when env.Ethernet exists;
            // with AllowEthernet true and a null env the result is also null.
            Ethernet = AllowEthernet ? env?.Ethernet : null;
        }

        /// <summary>
        /// シリアル 通信設定を環境情報から更新する
        /// </summary>
        /// <param name="env">環境情報</param>
        private void RefreshSerial(EnvironmentSetting env)
        {
            Serial = env?.RS232C;
        }

        /// <summary>
        /// Bluetooth 通信設定を環境情報から更新する
        /// </summary>
        /// <param name="env">環境情報</param>
        private void RefreshBluetooth(EnvironmentSetting env)
        {
            Bluetooth = env?.Bluetooth;
        }

        /// <summary>
        /// Profinet 通信設定を環境情報から更新する
        /// </summary>
        /// <param name="env">環境情報</param>
        private void RefreshProfinet(EnvironmentSetting env)
        {
            Profinet = AllowProfinet ? env?.Profinet : null;
        }

        /// <summary>
        /// EtherNet/IP 通信設定を環境情報から更新する
        /// </summary>
        /// <param name="env">環境情報</param>
        private void RefreshEtherNetIp(EnvironmentSetting env)
        {
            EtherNetIp = AllowEtherNetIp ? env?.EtherNetIp : null;
        }

        /// <summary>
        /// LPコマンド 通信設定を環境情報から更新する
        /// </summary>
        /// <param name="env">環境情報</param>
        private void RefreshLpCommand(EnvironmentSetting env)
        {
            LpCommand = env?.LpCommand;
        }
        #endregion

        #region コマンド実行の可否
        /// <summary>
        /// プロフィネットの端子制御設定エディタの表示が可能か取得する
        /// </summary>
        /// <param name="parameter">対象の情報</param>
        /// <returns>可否</returns>
        private bool CanShowProfinetTerminalConnectionEditor(EditingPropertyCommandParameter parameter)
        {
            // Enabled only for a writable property whose owning instance is a ProfinetSetting and
            // is the current Profinet. An instance left over from before the last refresh fails
            // the last test, and so does any instance while Profinet is null.
            return (parameter != null) &&
                (parameter.PropertyDescriptor != null) && !parameter.PropertyDescriptor.IsReadOnly &&
                (parameter.Instance is ProfinetSetting) &&
                (parameter.Instance == Profinet);
        }

        /// <summary>
        /// EtherNet/IPの端子制御設定エディタの表示が可能か取得する
        /// </summary>
        /// <param name="parameter">対象の情報</param>
        /// <returns>可否</returns>
        private bool CanShowEtherNetIpTerminalConnectionEditor(EditingPropertyCommandParameter parameter)
        {
            // Uses the same four conditions as the Profinet check, applied to EtherNetIpSetting
            // and the current EtherNetIp.
            return (parameter != null) &&
                (parameter.PropertyDescriptor != null) && !parameter.PropertyDescriptor.IsReadOnly &&
                (parameter.Instance is EtherNetIpSetting) &&
                (parameter.Instance == EtherNetIp);
        }

        /// <summary>
        /// LPコマンドのサブコマンド選択画面の表示が可能か取得する
        /// </summary>
        /// <param name="parameter">対象の情報</param>
        /// <returns>可否</returns>
        private bool CanShowSubCommandSelector(EditingPropertyCommandParameter parameter)
        {
            // Both LP command editors use this same test, so they are enabled together for the
            // same property.
            return (parameter != null) &&
                (parameter.PropertyDescriptor != null) && !parameter.PropertyDescriptor.IsReadOnly &&
                (parameter.Instance is LPCommandConnection) &&
                (parameter.Instance == LpCommand);
        }

        /// <summary>
        /// LPコマンドの制御文字入力モードエディタの表示が可能か取得する
        /// </summary>
        /// <param name="parameter">対象の情報</param>
        /// <returns>可否</returns>
        private bool CanShowCtrlCharsInputModeEditor(EditingPropertyCommandParameter parameter)
        {
            return (parameter != null) &&
                (parameter.PropertyDescriptor != null) && !parameter.PropertyDescriptor.IsReadOnly &&
                (parameter.Instance is LPCommandConnection) &&
                (parameter.Instance == LpCommand);
        }
        #endregion

        #region コマンド実行
        /// <summary>
        /// プロフィネットの端子制御設定エディタを表示する
        /// </summary>
        /// <param name="parameter">対象の情報</param>
        private void ShowProfinetTerminalConnectionEditor(EditingPropertyCommandParameter parameter)
        {
            // The pattern match checks the type and binds source in one step. A wrong type or a
            // missing descriptor returns without showing anything.
            PropertyDescriptor descriptor = parameter.PropertyDescriptor;
            if ((!(parameter.Instance is ProfinetSetting source)) || (descriptor == null))
            {
                return;
            }

            // ファイルが存在しない場合は新規作成を要求
            ConfirmMarkerConfig(source.GetParent<EnvironmentSetting>());

            // ConfirmMarkerConfig above only shows a notice; it does not stop the editor from
            // opening. The child view model is disposed when this block ends, right after
            // RaiseMessage returns, so the editor and its CompleteAction can be used only while
            // that call is still running.
            using (var viewModel = new TerminalConnectionEditorViewModel())
            {
                viewModel.CurrentNetworkType = ConnectionSettingPurpose.Profinet;
                // Loads the current TerminalConnections of the edited Profinet setting into the
                // editor.
                viewModel.InterpretFlags(source.TerminalConnections);

                // LaserStopに IOタイプをサポートしているモデルでは通常非表示だが、
                // サービスモード、開発モード、製造モードではLaserStopが復帰しているため
                // そのモードの時は表示させ設定できるように対応する
                ISystemReservedPasswordProvider passwordProvider = ServiceLocator.Instance.GetService<ISystemReservedPasswordProvider>();
                // The LaserStop IO entry is hidden unless at least one of service, development or
                // manufacture mode is on.
                if (!(passwordProvider.IsServiceMode || passwordProvider.IsDevelopmentMode || passwordProvider.IsManufactureMode))
                {
                    viewModel.HideTargetTerminalKey(TerminalConnectionTypeKey.LaserStop, TerminalConnectionType.IO);
                }

                // 実行可能判定
                viewModel.CheckPrecondition = () =>
                {
                    // The editor evaluates this itself; it returns false while marking data is
                    // being edited.
                    return !MarkingDataCondition.GetInstance().IsEditing;
                };

                // 設定値確定処理
                viewModel.CompleteAction = (p) =>
                {
                    // A null result commits nothing. Otherwise the commit message carries the
                    // captured source, descriptor and new value, so the change goes to the setting
                    // that was current when the editor opened.
                    if (p != null)
                    {
                        RaiseMessage("MK_CommitProfinetTerminalConnection", CreateCommitPropertyValueMessage(source, descriptor, p));
                    }
                };

                var message = new GenericInteractionMessage<object>(viewModel);
                // Both network types use this show key; only the commit key differs.
                RaiseMessage("MK_ShowTerminalConnectionEditor", message);
            }
        }

        /// <summary>
        /// EtherNet/IPの端子制御設定エディタを表示する
        /// </summary>
        /// <param name="parameter">対象の情報</param>
        private void ShowEtherNetIpTerminalConnectionEditor(EditingPropertyCommandParameter parameter)
        {
            PropertyDescriptor descriptor = parameter.PropertyDescriptor;
            if ((!(parameter.Instance is EtherNetIpSetting source)) || (descriptor == null))
            {
                return;
            }

            // ファイルが存在しない場合は新規作成を要求
            ConfirmMarkerConfig(source.GetParent<EnvironmentSetting>());

            // Follows the same flow as the Profinet editor, but without LaserStop filtering and
            // with its own commit key.
            using (var viewModel = new TerminalConnectionEditorViewModel())
            {
                viewModel.CurrentNetworkType = ConnectionSettingPurpose.EtherNetIp;
                viewModel.InterpretFlags(source.TerminalConnections);

                // 実行可能判定
                viewModel.CheckPrecondition = () =>
                {
                    return !MarkingDataCondition.GetInstance().IsEditing;
                };

                // 設定値確定処理
                viewModel.CompleteAction = (p) =>
                {
                    if (p != null)
                    {
                        RaiseMessage("MK_CommitEtherNetIpTerminalConnection", CreateCommitPropertyValueMessage(source, descriptor, p));
                    }
                };

                var message = new GenericInteractionMessage<object>(viewModel);
                RaiseMessage("MK_ShowTerminalConnectionEditor", message);
            }
        }

        /// <summary>
        /// マーカー制御情報(マスタ切替制御)の設定必須チェック
        /// </summary>
        private void ConfirmMarkerConfig(EnvironmentSetting env)
        {
            // Does nothing when env or its MarkerActionSetting is null. All four _Sel flags must
            // be true. Each false flag adds a line naming its terminal input to a notice whose
            // text and icon both come from the same error code.
            if ((env != null) && (env.MarkerActionSetting != null))
            {
                string errorCode = "E2220";
                bool r1 = env.MarkerActionSetting.Remote_Sel;
                bool r2 = env.MarkerActionSetting.Reiki_Sel;
                bool r3 = env.MarkerActionSetting.Shutter_Sel;
                bool r4 = env.MarkerActionSetting.Guide_Sel;
                // ガイドイン未サポートの場合は制限しない
                if (FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_GUIDELASER))
                {
                    // Forcing r4 to true turns off the guide check, so on such models only the
                    // first three flags can trigger the notice.
                    r4 = true;
                }

                // 判定
                if (!r1 || !r2 || !r3 || !r4)
                {
                    // Example: if only Reiki_Sel is false, the notice is the base message plus one
                    // line for LASER SUPPLY IN. If all four are false, it gets four lines in the
                    // order remote, laser supply, shutter, guide.
                    string message = StringHelper.GetErrorMessage(errorCode, new string[] { LmData.Properties.Resources.ControlSerialName, LmData.Properties.Resources.ControlNaviName });
                    if (!r1)
                    {
                        message += $"\r\n - {LmData.Properties.Resources.RemoteControledByTerminalName} (REMOTE IN)";
                    }
                    if (!r2)
                    {
                        message += $"\r\n - {LmData.Properties.Resources.LaserPumpControledByTerminalName} (LASER SUPPLY IN)";
                    }
                    if (!r3)
                    {
                        message += $"\r\n - {LmData.Properties.Resources.ShutterControledByTerminalName} (SHUTTER IN, SHUTTER ENABLE IN)";
                    }
                    if (!r4)
                    {
                        message += $"\r\n - {LmData.Properties.Resources.GuideViewControledByTerminalName} (GUIDE IN)";
                    }
                    
                    // The dialog has only an OK button, and its result is not read, so the caller
                    // always goes on to open the editor.
                    var messageParam = new ConfirmationMessage2(
                        // メッセージ
                        message,
                        // タイトル
                        LmData.Properties.Resources.Information,
                        // アイコン
                        MessageIconHelper.GetMessgeIcon(errorCode),
                        // ボタン
                        System.Windows.MessageBoxButton.OK,
                        // 既定ボタン
                        System.Windows.MessageBoxResult.OK);
                    // Raised through MessengerHelper, not through this view model's RaiseMessage.
                    MessengerHelper.Raise("MK_ShowMessage", messageParam);
                }
            }
        }

        /// <summary>
        /// LPコマンドのサブコマンド選択画面を表示する
        /// </summary>
        /// <param name="parameter">対象の情報</param>
        private void ShowSubCommandSelector(EditingPropertyCommandParameter parameter)
        {
            PropertyDescriptor descriptor = parameter.PropertyDescriptor;
            if ((!(parameter.Instance is LPCommandConnection source)) || (descriptor == null))
            {
                return;
            }

            // Initialize receives both the LP command setting and the descriptor of the property
            // being edited.
            using (var viewModel = new SubCommandSelectorViewModel())
            {
                viewModel.Initialize(source, descriptor);

                // 実行可能判定
                viewModel.CheckPrecondition = () =>
                {
                    return !MarkingDataCondition.GetInstance().IsEditing;
                };

                // サブコマンド適用処理
                viewModel.ApplyCodeAction = (p) =>
                {
                    // A null code commits nothing; otherwise its Value is written to the described
                    // property through the MK_CommitSubCommand key.
                    if (p != null)
                    {
                        RaiseMessage("MK_CommitSubCommand", CreateCommitPropertyValueMessage(source, descriptor, p.Value));
                    }
                };

                var message = new GenericInteractionMessage<object>(viewModel);
                RaiseMessage("MK_ShowSubCommandSelector", message);
            }
        }

        /// <summary>
        /// LPコマンドの制御文字入力モードエディタを表示する
        /// </summary>
        /// <param name="parameter">対象の情報</param>
        private void ShowCtrlCharsInputModeEditor(EditingPropertyCommandParameter parameter)
        {
            PropertyDescriptor descriptor = parameter.PropertyDescriptor;
            if ((!(parameter.Instance is LPCommandConnection source)) || (descriptor == null))
            {
                return;
            }

            using (var viewModel = new CtrlCharsInputModeEditorViewModel())
            {
                // Turns the stored CtrlCharsInputOptions flag value into the editor's three
                // boolean options.
                viewModel.InitializeContents(source.CtrlCharsInputOptions);

                // 実行可能判定
                viewModel.CheckPrecondition = () =>
                {
                    return !MarkingDataCondition.GetInstance().IsEditing;
                };

                // モード変更適用処理
                viewModel.ApplyModeAction = (p) =>
                {
                    // A null mode commits nothing; otherwise the integer flag value is written
                    // back to the described property.
                    if (p != null)
                    {
                        RaiseMessage("MK_CommitCtrlCharsInputOptions", CreateCommitPropertyValueMessage(source, descriptor, p.Value));
                    }
                };

                var message = new GenericInteractionMessage<object>(viewModel);
                RaiseMessage("MK_ShowCtrlCharsInputModeEditor", message);
            }
        }
        #endregion
    }
}
