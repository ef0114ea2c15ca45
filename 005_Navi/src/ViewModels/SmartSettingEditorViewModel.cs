/*
 * A view model for an editor window where the user picks one SmartSettingModeOptions mode, each
 * backed by its own SmartSettingInfoBase, and works with it. From there the user can run a test
 * marking or guide view, see an estimated marking time, and apply the mode's settings to the
 * current marking file after a confirmation. Activate builds the state in a fixed order: radio
 * options, then one info per option, then permission flags and the estimate child view model, then
 * a waiter fed by host status refresh events. Selecting a radio item swaps CurrentInfo and moves
 * the estimate-request subscription to the new info. Event subscriptions are held as tagged
 * disposables, and each tag is removed before it is re-added, so repeated activation or command
 * creation replaces handlers instead of stacking them.
 */
using LmData.Properties;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using Livet.EventListeners;
using Livet.EventListeners.WeakEvents;
using Livet.Messaging;
using Navi.Commands;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace Navi.ViewModels
{
    /// <summary>
    /// Closing is never done directly; the view model raises WindowCloseRequest and leaves the
    /// actual close to whoever listens.
    /// </summary>
    public class SmartSettingEditorViewModel : ViewModelBase, IWindowCloseRequester, ISupportContentActivation
    {
        #region Pirvate/Internal fileds

        /// <summary>
        /// One radio item per mode value; the item whose value is the enum default starts selected.
        /// </summary>
        private DispatcherCollectionEx<RadioButtonInfo<SmartSettingModeOptions>> _modeOptions = null;
        /// <summary>
        /// Maps each mode offered in ModeOptions to the info object CreateInfo built for it;
        /// disposed as a whole when replaced through the InfoDict setter.
        /// </summary>
        private IDictionary<SmartSettingModeOptions, SmartSettingInfoBase> _infoDict = null;

        private SmartSettingInfoBase _currentInfo = null;
        /// <summary>
        /// Created in Activate before the host status subscription is made; OnHostStatusRefreshed
        /// dereferences it without a null check, so that order matters.
        /// </summary>
        private TestMarkingProcessingWaiter _testMarkingWaiter = null;

        private ICommand _activateCommand = null;

        private ICommand _startTestMarkingCommand = null;
        /// <summary>
        /// Built lazily by CreateStartTestMarkingCommand, which also attaches the operating and
        /// operated handlers; the public StartTestMarkingCommand delegates to it.
        /// </summary>
        private ICommand _internalStartTestMarkingCommand = null;

        private ICommand _startGuideViewCommand = null;
        /// <summary>
        /// Built lazily by CreateStartGuideViewCommand, which attaches only an operating handler.
        /// </summary>
        private ICommand _internalStartGuideViewCommand = null;

        private ICommand _applySettingCommand = null;

        private ICommand _closeCommand = null;

        private bool _isActivated = false;
        private bool _isEditableGuideViewCommandParameter = false;

        /// <summary>
        /// User's choice to fetch data at marking; StartTestMarking honours it only while
        /// AllowFetchAtMarking is true.
        /// </summary>
        private bool _fetchAtMarking = false;

        private bool _isAllowedModeOptions = false;
        private bool _isAllowedMarkerOperations = false;
        private bool _isAllowedGuideView = false;
        private bool _isAllowedGuidePointer = false;
        /// <summary>
        /// Backing field for AllowFetchAtMarking, computed from the current file's auto-focus
        /// setting in UpdateVisibilities.
        /// </summary>
        private bool _isAllowFetchAtMarking = false;

        #endregion

        #region Constructor

        internal SmartSettingEditorViewModel() : base()
        {
        }

        #endregion

        #region Window Close Request

        public event CancelEventHandler WindowCloseRequest;

        #endregion

        #region Override methods

        /// <summary>
        /// Returning true lets navigation away from the page close this editor.
        /// </summary>
        public bool IsClosedByPageNavigated => true;

        #endregion

        /// <summary>
        /// Every command check and ApplySetting resolves the file here, so a null result (no file
        /// open) disables test marking, guide view and apply.
        /// </summary>
        private MarkingFile GetTargetMarkingFile()
        {
            return CommonFeatures.MarkingDataManager.GetCurrentFile();
        }

        #region Activate Command


        /// <summary>
        /// ウインドウがアクティブ化されたとき（ロードされたとき）に実行するコマンドを取得する
        /// </summary>
        public ICommand ActivateCommand
        {
            get
            {
                // The command is cached in the ref field, so the same instance is returned on
                // later reads.
                return CreateRelayCommand(ref this._activateCommand,
                    p => this.Activate());
            }
        }


        public bool IsActivated
        {
            get { return _isActivated; }
            set { _isActivated = value; }
        }

        /// <summary>
        /// UpdateVisibilities runs first so ModeOptions, InfoDict and CurrentInfo exist before any
        /// host event can arrive; the waiter is assigned before subscribing because the refresh
        /// handler uses it.
        /// </summary>
        private void Activate()
        {
            UpdateVisibilities();
            this._testMarkingWaiter = new TestMarkingProcessingWaiter()
            {
                CompleteProcessing = this.MarkingCompleteProcessing,
                ErrorProcessing = this.MarkingErrorProcessing,
            };
            // With no selected host, no status events are received and the waiter never sees
            // refreshes.
            IControlHost host = SelectedHostHolder.SelectedControlHost;
            if (host != null)
            {
                this.SubscribeHostStatusRefreshed(host);
            }
        }

        /// <summary>
        /// Called by the waiter when a test marking finishes; shows the result dialog only when a
        /// host is given, the app config has IsTestDialogOpen set and the host returns a result.
        /// </summary>
        private void MarkingCompleteProcessing(IControlHost ctrlHost)
        {
            LmCore.Utility.BasicAppConfig config;
            if (ctrlHost == null)
            {
                return;
            }
            // The fetch flag is captured as it stands at completion and handed to the result view
            // model.
            bool fetch = this.FetchAtMarking;
            config = LmCore.Utility.BasicAppConfigHelper.GetInstance().GetCurrent();
            if (config == null || !config.IsTestDialogOpen)
            {
                return;
            }
            LmCore.MarkerUnitInfo.TestMarkingResult result = ctrlHost.GetTestMarkingResult();
            if (result == null)
            {
                return;
            }
            // The result view model is disposed when this block ends, right after the show message
            // is raised.
            using (var vm = new TestMarkingResultViewModel(result, fetch))
            {
                // General may be null when the manager or current file is missing; it is passed to
                // Initialize as is.
                var generalsetting = LmCore.CommonFeatures.MarkingDataManager?.GetCurrentFile()?.General;
                vm.Initialize(generalsetting);
                // "Do not show again" stores a clone of the config with IsTestDialogOpen false, so
                // later completions return early at the config check.
                vm.ApplyDoNotShowAgainAction = () =>
                {
                    using (var newInfo = config.CreateClone<LmCore.Utility.BasicAppConfig>())
                    {
                        if (newInfo != null)
                        {
                            newInfo.IsTestDialogOpen = false;
                            LmCore.Utility.BasicAppConfigHelper.GetInstance().SetCurrent(newInfo);
                        }
                    }
                };
                var msg = new GenericInteractionMessage<object>(vm);
                this.RaiseMessage("MK_ShowTestMarkingResultOnSmartSettingEditor", msg);
            }
        }

        /// <summary>
        /// On a marking error the host status subscription is dropped first, then the window is
        /// asked to close with Cancel false.
        /// </summary>
        private void MarkingErrorProcessing()
        {
            this.SubscribeHostStatusRefreshed(null);
            this.Close(false);
        }

        /// <summary>
        /// Replaces any existing status subscription under one tag; passing null only unsubscribes.
        /// </summary>
        private void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
        {
            const string StatusRefreshedTag = "IControlHost_HostStatusRefreshed";
            this.RemoveTaggedDisposable(StatusRefreshedTag);
            if (ctrlHost != null)
            {
                IDisposable disposalble = EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, this.OnHostStatusRefreshed);
                this.AddTaggedDisposable(StatusRefreshedTag, disposalble);
            }
        }

        /// <summary>
        /// Forwards each new host status to the waiter, which decides when marking completed or
        /// failed.
        /// </summary>
        private void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
        {
            this._testMarkingWaiter.RefreshStatus(e.NewStatus);
        }

        #endregion

        #region Close Command

        public ICommand CloseCommand
        {
            get
            {
                // The close command requests a close with Cancel true, unlike the error path,
                // which passes false.
                return this._closeCommand ?? (this._closeCommand = new OperatingDialogCloseCommand(p => Close(true)));
            }
        }

        private void Close(bool isCancel)
        {
            // The isCancel flag travels to listeners as CancelEventArgs.Cancel.
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(isCancel));
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            WindowCloseRequest?.Invoke(sender, e);
        }

        #endregion

        #region StartTestMarking Command

        public ICommand StartTestMarkingCommand
        {
            get
            {
                // Execution and availability both go through CanStartTestMarking, which consults
                // the shared internal command.
                return CreateRelayCommand(ref this._startTestMarkingCommand,
                    p => this.StartTestMarking(),
                    p => this.CanStartTestMarking());
            }
        }

        private ICommand InternalStartTestMarkingCommand
        {
            get
            {
                return this._internalStartTestMarkingCommand ?? (this._internalStartTestMarkingCommand = CreateStartTestMarkingCommand());
            }
        }

        #endregion /* StartTestMarking Command */

        #region StopTestMarking Command
        /// <summary>
        /// Stop is taken straight from the shared command registry with no local handlers attached.
        /// </summary>
        public ICommand StopTestMarkingCommand
        {
            get
            {
                return MarkerOperationCommands.GetInstance().GetCommand<StopTestMarkingCommand>();
            }
        }
        #endregion /* StopTestMarking Command */

        /// <summary>
        /// The command instance comes from the shared MarkerOperationCommands registry; the tagged
        /// subscriptions let this view model hook its own prompts and waiter into it without
        /// leaving a second pair of handlers if it is created again.
        /// </summary>
        private StartTestMarkingCommand CreateStartTestMarkingCommand()
        {
            StartTestMarkingCommand command = MarkerOperationCommands.GetInstance().GetCommand<StartTestMarkingCommand>();
            string operatingTag = nameof(StartTestMarkingCommand) + "_Operating";
            string operatedTag = nameof(StartTestMarkingCommand) + "_Operated";
            this.RemoveTaggedDisposable(operatingTag);
            this.RemoveTaggedDisposable(operatedTag);
            this.AddTaggedDisposable(operatingTag, command.SubscribeOperating(this.OnStartTestMarkingCommandOperating));
            this.AddTaggedDisposable(operatedTag, command.SubscribeOperated(this.OnStartTestMarkingCommandOperated));
            return command;
        }

        /// <summary>
        /// Cancels by default; only a StartTestMarkingCommand sender reaches the pre-start check.
        /// The file is taken from the tuple that StartTestMarking sends, else a bare MarkingFile
        /// parameter, else the current file.
        /// </summary>
        private void OnStartTestMarkingCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            bool handled = true;
            if (sender is StartTestMarkingCommand)
            {
                var file = (e.Parameter as Tuple<MarkingFile, bool, int>)?.Item1 ?? (e.Parameter as MarkingFile) ?? CommonFeatures.MarkingDataManager.GetCurrentFile();
                // Each process token is routed to a message key of this editor, so save, rename
                // and confirmation prompts raised during the pre-start check appear over this
                // window.
                var messengerProxy = this.CreateMessengerProxy();
                messengerProxy.Register(TrueTypeSaveProcessToken.Confirm, "MK_ShowMessageOnSmartSettingEditor");
                messengerProxy.Register(TrueTypeSaveProcessToken.Rename, "MK_ShowSimpleTextEditorOnSmartSettingEditor");
                messengerProxy.Register(SaveProcessToken.Confirm, "MK_ShowMessageOnSmartSettingEditor");
                messengerProxy.Register(TestMarkingProcessToken.Confirm, "MK_ShowMessageOnSmartSettingEditor");
                var proc = new TestMarkingProcess(messengerProxy);
                // Execution proceeds only when PreStartTestMarking returns true; false sets
                // Cancel.
                handled = !proc.PreStartTestMarking(file, e.HostStatus);
            }
            e.Cancel = handled;
        }

        /// <summary>
        /// After the command has run, the waiter starts tracking from the selected host's current
        /// status; with no host nothing is tracked.
        /// </summary>
        private void OnStartTestMarkingCommandOperated(object sender, MarkerOperationCommandOperatedEventArgs e)
        {
            IControlHost host = SelectedHostHolder.SelectedControlHost;
            if (host != null)
            {
                this._testMarkingWaiter?.StartMarking(host.Status);
            }
        }

        /// <summary>
        /// Requires a current mode info, an executable shared command (asked with a null parameter)
        /// and an open target file, checked in that order.
        /// </summary>
        private bool CanStartTestMarking()
        {
            if (this.CurrentInfo == null)
            {
                return false;
            }

            if (!this.InternalStartTestMarkingCommand.CanExecute(null))
            {
                return false;
            }

            if (this.GetTargetMarkingFile() == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The check is repeated because Execute can be called without the UI first asking
        /// CanExecute.
        /// </summary>
        private void StartTestMarking()
        {
            if (!this.CanStartTestMarking())
            {
                return;
            }

            MarkingFile originalFile = this.GetTargetMarkingFile();
            // PrepareTestMarking is applied to this copy, not to originalFile, so the test
            // settings are not written into the open file.
            MarkingFile file = MarkingFile.GetDeepCopyFile(originalFile);

            this.CurrentInfo.PrepareTestMarking(file);

            // Fetching needs both flags; for example AllowFetchAtMarking false with FetchAtMarking
            // true sends false.
            bool fetchData = this.AllowFetchAtMarking && this.FetchAtMarking;
            int currentPlaneIndex = 0;
            // The tuple shape (file, fetch, plane index) is the one
            // OnStartTestMarkingCommandOperating unpacks for its file.
            this.InternalStartTestMarkingCommand.Execute(Tuple.Create(file, fetchData, currentPlaneIndex));
        }

        #region IsEditableGuideViewCommandParameter

        /// <summary>
        /// Mirrors the last result of CanStartGuideView, so guide parameter inputs are editable
        /// exactly when guide view can start.
        /// </summary>
        public bool IsEditableGuideViewCommandParameter
        {
            get { return this._isEditableGuideViewCommandParameter; }
            private set { this.SetPropertyValue(value, ref this._isEditableGuideViewCommandParameter); }
        }

        #endregion /* IsEditableGuideViewCommandParameter */

        #region StartGuideView Command
        /// <summary>
        /// ガイド照射 開始コマンドを取得
        /// </summary>
        public ICommand StartGuideViewCommand
        {
            get
            {
                return CreateRelayCommand(ref this._startGuideViewCommand,
                              p => this.StartGuideView(),
                              p => this.CanStartGuideView());
            }
        }

        private ICommand InternalStartGuideViewCommand
        {
            get
            {
                return this._internalStartGuideViewCommand ?? (this._internalStartGuideViewCommand = CreateStartGuideViewCommand());
            }
        }

        #endregion /* StartGuideView Command */

        #region StopGuideView Command
        /// <summary>
        /// ガイド照射 終了コマンドを取得
        /// </summary>
        public ICommand StopGuideViewCommand
        {
            get
            {
                return MarkerOperationCommands.GetInstance().GetCommand<StopGuideViewCommand>();
            }
        }
        #endregion /* StopGuideView Command */


        /// <summary>
        /// Only the operating stage is hooked here, to run the guide view pre-start checks with
        /// this editor's prompts.
        /// </summary>
        private StartGuideViewCommand CreateStartGuideViewCommand()
        {
            StartGuideViewCommand command = MarkerOperationCommands.GetInstance().GetCommand<StartGuideViewCommand>();
            string operatingTag = nameof(StartGuideViewCommand) + "_Operating";
            this.RemoveTaggedDisposable(operatingTag);
            this.AddTaggedDisposable(operatingTag, command.SubscribeOperating(this.OnStartGuideViewCommandOperating));
            return command;
        }

        /// <summary>
        /// Cancels unless the sender is a StartGuideViewCommand and the parameter is the
        /// (parameter, int) tuple that StartGuideView sends.
        /// </summary>
        private void OnStartGuideViewCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            if (!(sender is StartGuideViewCommand) || !(e.Parameter is Tuple<GuideViewCommandParameter, int>))
            {
                e.Cancel = true;
                return;
            }
            var paramTuple = (Tuple<GuideViewCommandParameter, int>)e.Parameter;
            var messengerProxy = this.CreateMessengerProxy();
            messengerProxy.Register(SaveProcessToken.Confirm, "MK_ShowMessageOnSmartSettingEditor");
            messengerProxy.Register(TrueTypeSaveProcessToken.Confirm, "MK_ShowMessageOnSmartSettingEditor");
            messengerProxy.Register(TrueTypeSaveProcessToken.Rename, "MK_ShowSimpleTextEditorOnSmartSettingEditor");
            messengerProxy.Register(CameraConnectionProcessToken.Confirm, "MK_ShowMessageOnSmartSettingEditor");
            var proc = new GuideViewProcess(messengerProxy);
            // Cancel is set when PreStartGuideView returns false, including after a declined
            // prompt routed through the registered tokens.
            e.Cancel = !proc.PreStartGuideView(paramTuple.Item1);
        }

        /// <summary>
        /// Evaluating availability also updates IsEditableGuideViewCommandParameter, so each
        /// CanExecute query refreshes that property.
        /// </summary>
        private bool CanStartGuideView()
        {
            bool ret = this.CanInternalStartGuideView();
            this.IsEditableGuideViewCommandParameter = ret;
            return ret;
        }

        /// <summary>
        /// Needs a current info with a guide parameter, an executable shared command for that
        /// parameter with index 0, and an open target file.
        /// </summary>
        private bool CanInternalStartGuideView()
        {
            if (this.CurrentInfo == null || this.CurrentInfo.GuideViewCommandParameter == null)
            {
                return false;
            }

            if (!this.InternalStartGuideViewCommand.CanExecute(Tuple.Create(this.CurrentInfo.GuideViewCommandParameter, 0)))
            {
                return false;
            }

            if (this.GetTargetMarkingFile() == null)
            {
                return false;
            }

            return true;
        }

        private void StartGuideView()
        {
            if (!this.CanStartGuideView())
            {
                return;
            }
            this.InternalStartGuideViewCommand.Execute(Tuple.Create(this.CurrentInfo.GuideViewCommandParameter, 0));
        }

        /// <summary>
        /// Reads scan speed and height from the selected host; when the selected host is not an
        /// IControlHost both fall back to 0.
        /// </summary>
        private HostGuideParameters AcquireGuideParametersFromHost()
        {
            if (SelectedHostHolder.SelectedHost is IControlHost host)
            {
                host.GetGuideScanSpeed(out int speed, out int height);
                return new HostGuideParameters(speed, height);
            }
            else
            {
                return new HostGuideParameters(0, 0);
            }
        }

        /// <summary>
        /// Every call returns a fresh parameter object, so each mode info gets its own copy seeded
        /// with the same host values, with run-forever turned off.
        /// </summary>
        private GuideViewCommandParameter GenerateGuideCommandParameter(HostGuideParameters prevGuideParameter)
        {
            var ret = new GuideViewCommandParameter()
            {
                IsGuideConfigRunForever = false,
                GuideScanSpeed = prevGuideParameter.speed,
                Z_henni = prevGuideParameter.height,
            };
            return ret;
        }

        #region StartGuidePointer Command

        /// <summary>
        /// ガイドマーキング開始コマンドを取得
        /// </summary>
        public ICommand StartGuidePointerCommand
        {
            get
            {
                return MarkerOperationCommands.GetInstance().GetCommand<StartGuidePointerCommand>();
            }
        }

        #endregion /* StartGuidePointer Command */

        #region StopGuidePointer Command

        /// <summary>
        /// ガイドマーキング終了コマンドを取得
        /// </summary>
        public ICommand StopGuidePointerCommand
        {
            get
            {
                return MarkerOperationCommands.GetInstance().GetCommand<StopGuidePointerCommand>();
            }
        }

        #endregion /* StopGuidePointer Command */



        #region EstimatedMarkingTime

        /// <summary>
        /// Stored as a child view model through GetChildren/SetChildren rather than a field.
        /// </summary>
        public EstimatedMarkingTimeViewModel EstimatedMarkingTime
        {
            get { return this.GetChildren<EstimatedMarkingTimeViewModel>(); }
            private set { this.SetChildren(value); }
        }

        /// <summary>
        /// The first lambda tells the estimator whether a current info exists; the second lets the
        /// current info prepare the estimator. If Initialize throws, the new instance is disposed
        /// before the exception is rethrown, so it is not left undisposed.
        /// </summary>
        private EstimatedMarkingTimeViewModel CreateEstimatedMarkingTimeVM()
        {
            EstimatedMarkingTimeViewModel newVM = new EstimatedMarkingTimeViewModel(() => this.CurrentInfo != null,
                    estimator => this.CurrentInfo?.PrepareCalculateEstimatedMarkingTime(estimator));
            try
            {
                newVM.Initialize();
                return newVM;
            }
            catch
            {
                newVM.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Raised by the current info when its settings affect the estimate; only the current info
        /// is subscribed, see UpdateCurrentInfo.
        /// </summary>
        private void OnUpdateEstimatedMarkingTimeRequested(object sender, EventArgs e)
        {
            this.EstimatedMarkingTime?.RecomputeAsync();
        }

        #endregion /* EstimatedMarkingTime */

        #region ApplySetting Command

        public ICommand ApplySettingCommand
        {
            get
            {
                return CreateRelayCommand(ref this._applySettingCommand,
                              p => this.ApplySetting(),
                              p => this.CanApplySetting());
            }
        }

        /// <summary>
        /// Apply needs a current info, an open target file, CommonFeatures.CanSave(true, false),
        /// and no marking data edit in progress.
        /// </summary>
        private bool CanApplySetting()
        {
            return (this.CurrentInfo != null)
                && (this.GetTargetMarkingFile() != null)
                && CommonFeatures.CanSave(true, false)
                && !(MarkingDataCondition.GetInstance().IsEditing);
        }

        private void ApplySetting()
        {
            if (!this.CanApplySetting())
            {
                return;
            }
            // The settings are written only when the user confirms with OK.
            if (this.ConfirmApplySetting())
            {
                MarkingFile file = this.GetTargetMarkingFile();
                // Unlike test marking, this acts on the live current file rather than a copy.
                this.CurrentInfo.ApplySetting(file);
            }
        }

        /// <summary>
        /// The message lists the setting names the current info reports as affected; the default
        /// button is Cancel, and a missing response counts as declined.
        /// </summary>
        private bool ConfirmApplySetting()
        {
            var names = this.CurrentInfo.GetAffectedSettingNames();
            string msg = this.FormatConfirmationMessage(names);

            string caption = Resources.RES_Confirmation;
            MessageBoxImage icon = MessageIconHelper.GetMessgeIcon("ConfirmationMessage");
            var confirm = new ConfirmationMessage2(msg, caption, icon, MessageBoxButton.OKCancel, MessageBoxResult.Cancel);
            return this.GetMessageResponse("MK_ShowMessageOnSmartSettingEditor", confirm)?.Response ?? false;
        }

        /// <summary>
        /// For names {"A", "B"} the result is the header line, then " - A", a newline and " - B".
        /// Null gives an empty string; an empty list gives the header followed by a newline.
        /// </summary>
        private string FormatConfirmationMessage(IEnumerable<string> names)
        {
            if (names == null)
            {
                return string.Empty;
            }
            var items = names.Select(i => " - " + i);
            var ret = new StringBuilder().AppendLine(Resources.RES_ApplySmartSettingConfirmationMsgHeader).Append(string.Join(Environment.NewLine, items));
            return ret.ToString();
        }

        #endregion /* ApplySetting Command */

        #region FetchAtMarking

        public bool FetchAtMarking
        {
            get { return this._fetchAtMarking; }
            set { this.SetPropertyValue(value, ref this._fetchAtMarking); }
        }

        /// <summary>
        /// Set in UpdateVisibilities only; read by StartTestMarking to gate FetchAtMarking.
        /// </summary>
        public bool AllowFetchAtMarking
        {
            get { return this._isAllowFetchAtMarking; }
            private set { this.SetPropertyValue(value, ref this._isAllowFetchAtMarking); }
        }

        #endregion /* FetchAtMarking */

        #region ModeOptions


        public DispatcherCollectionEx<RadioButtonInfo<SmartSettingModeOptions>> ModeOptions
        {
            get { return _modeOptions; }
            // The lambda given to SetPropertyValue abandons the collection held in the field and
            // clears the field.
            private set
            {
                this.SetPropertyValue(value, ref this._modeOptions,
                    () =>
                    {
                        this._modeOptions.Abandon(() =>
                        {
                            this._modeOptions = null;
                        }, true);
                    });
            }
        }

        /// <summary>
        /// Only a transition to IsSelected true counts; the item being deselected also raises a
        /// change but is ignored, so each mode switch updates CurrentInfo and restarts the estimate
        /// once.
        /// </summary>
        private void OnModeOptionsItemPropertyChanged(object sender, ItemPropertyChangedEventArgs e)
        {
            var info = e.Item as RadioButtonInfo<SmartSettingModeOptions>;
            if (info != null && e.PropertyName == nameof(RadioButtonInfo<int>.IsSelected) && info.IsSelected)
            {
                this.UpdateCurrentInfo(info);
                this.EstimatedMarkingTime?.RecomputeAsync();
            }
        }

        /// <summary>
        /// Builds one enabled radio item per enum value, preselecting the default value. The item
        /// listener is replaced under a fixed tag before the collection is published, so only the
        /// newest collection drives UpdateCurrentInfo.
        /// </summary>
        private void InitializeModeOptions()
        {
            IEnumerable<SmartSettingModeOptions> rawOptions = EnumHelper.GetValues<SmartSettingModeOptions>();
            var res = new DispatcherCollectionEx<RadioButtonInfo<SmartSettingModeOptions>>();
            if (rawOptions != null)
            {
                res.Update(target =>
                {
                    foreach (var option in rawOptions)
                    {
                        var item = new RadioButtonInfo<SmartSettingModeOptions>()
                        {
                            Value = option,
                            DisplayName = EnumHelper.GetDisplayName(option),
                            IsSelected = (option == default(SmartSettingModeOptions)),
                            IsEnabled = true,
                        };
                        target.Add(item);
                    }
                });
            }
            string tag = nameof(this.OnModeOptionsItemPropertyChanged);
            this.RemoveTaggedDisposable(tag);
            IDisposable newDisp = EventListenerFactory.CreateItemPropertyChangedEventListener(res, this.OnModeOptionsItemPropertyChanged);
            this.AddTaggedDisposable(tag, newDisp);
            this.ModeOptions = res;
        }

        #endregion /* ModeOptions */

        #region InfoDict

        private IDictionary<SmartSettingModeOptions, SmartSettingInfoBase> InfoDict
        {
            get { return this._infoDict; }
            // The lambda given to SetPropertyValue detaches the dictionary from the field, empties
            // it and disposes every non-null info it held.
            set
            {
                this.SetPropertyValue(value, ref this._infoDict,
                    () =>
                    {
                        var dict = this._infoDict;
                        this._infoDict = null;
                        if (dict != null)
                        {
                            int count = dict.Count;
                            if (0 < count)
                            {
                                var items = dict.Values.ToArray();
                                dict.Clear();
                                foreach (var item in items)
                                {
                                    item?.Dispose();
                                }
                            }
                        }
                    }, false);
            }
        }

        /// <summary>
        /// Must run after InitializeModeOptions, because the keys come from ModeOptions. Every info
        /// gets its own guide parameter tied to the current file, and the initially selected radio
        /// item sets CurrentInfo.
        /// </summary>
        private void InitializeInfoDict()
        {
            var dict = new Dictionary<SmartSettingModeOptions, SmartSettingInfoBase>();
            var keys = this.ModeOptions?.Select(o => o.Value).ToArray();
            if (keys != null)
            {
                foreach (var key in keys)
                {
                    dict.Add(key, this.CreateInfo(key));
                }
            }

            this.InfoDict = dict;

            var targetFile = this.GetTargetMarkingFile();
            // Host guide values are read once and reused to seed every info's parameter.
            var prevGuideParam = this.AcquireGuideParametersFromHost();
            foreach (var info in dict.Values)
            {
                var newParam = this.GenerateGuideCommandParameter(prevGuideParam);
                newParam.ParentFile = targetFile;
                info.GuideViewCommandParameter = newParam;
            }

            var firstInfo = this.ModeOptions?.FirstOrDefault(m => m.IsSelected);
            this.UpdateCurrentInfo(firstInfo);
        }

        /// <summary>
        /// Marking and Processing map to their own info types; any other mode gets null.
        /// </summary>
        private SmartSettingInfoBase CreateInfo(SmartSettingModeOptions mode)
        {
            switch (mode)
            {
                case SmartSettingModeOptions.Marking:
                    return new SmartSettingInfoForMarking();
                case SmartSettingModeOptions.Processing:
                    return new SmartSettingInfoForProcessing();
                default:
                    return null;
            }
        }

        /// <summary>
        /// The new info is null when the dictionary or modeInfo is missing or the mode has no
        /// entry. The old estimate subscription is always removed first, so only the current info
        /// can trigger a recompute.
        /// </summary>
        private void UpdateCurrentInfo(RadioButtonInfo<SmartSettingModeOptions> modeInfo)
        {
            SmartSettingInfoBase newInfo = null;
            var infoDict = this.InfoDict;
            if (infoDict != null && modeInfo != null)
            {
                if (infoDict.ContainsKey(modeInfo.Value))
                {
                    newInfo = infoDict[modeInfo.Value];
                }
            }
            const string modeChangedTag = "OnUpdateEstimatedMarkingTimeRequested";
            this.RemoveTaggedDisposable(modeChangedTag);
            if (newInfo != null)
            {
                // Livet's weak listener keeps the info's event from holding this view model alive.
                var newDisp = new LivetWeakEventListener<EventHandler, EventArgs>(
                    h => new EventHandler(h.Invoke),
                    h => newInfo.UpdateEstimatedMarkingTimeRequested += h,
                    h => newInfo.UpdateEstimatedMarkingTimeRequested -= h,
                    this.OnUpdateEstimatedMarkingTimeRequested);
                this.AddTaggedDisposable(modeChangedTag, newDisp);
            }
            this.CurrentInfo = newInfo;
        }

        public SmartSettingInfoBase CurrentInfo
        {
            get { return this._currentInfo; }
            private set { this.SetPropertyValue(value, ref this._currentInfo); }
        }
        #endregion /* InfoDict */

        /// <summary>
        /// 設定モードを選択出来るか否かを取得・設定
        /// </summary>
        public bool IsAllowedModeOptions
        {
            get { return this._isAllowedModeOptions; }
            private set { this.SetPropertyValue(value, ref this._isAllowedModeOptions); }
        }

        /// <summary>
        /// マーカ動作可否を取得
        /// </summary>
        public bool IsAllowedMarkerOperations
        {
            get { return this._isAllowedMarkerOperations; }
            private set { this.SetPropertyValue(value, ref this._isAllowedMarkerOperations); }
        }

        /// <summary>
        /// ガイド照射機能が有効になっているかを取得
        /// </summary>
        public bool IsAllowedGuideView
        {
            get { return this._isAllowedGuideView; }
            private set { this.SetPropertyValue(value, ref this._isAllowedGuideView); }
        }

        /// <summary>
        /// ガイドマーキング機能が有効になっているかを取得
        /// </summary>
        public bool IsAllowedGuidePointer
        {
            get { return this._isAllowedGuidePointer; }
            private set { this.SetPropertyValue(value, ref this._isAllowedGuidePointer); }
        }

        /// <summary>
        /// Order matters: the options feed InitializeInfoDict, and CurrentInfo must be set before
        /// the estimate view model is built, since its predicate checks CurrentInfo.
        /// </summary>
        private void UpdateVisibilities()
        {
            this.InitializeModeOptions();
            this.InitializeInfoDict();
            // The mode selector is offered only when there are at least two modes.
            this.IsAllowedModeOptions = (this.ModeOptions?.Count ?? 0) > 1;
            // Marker operations need an online host connection; guide view and guide pointer
            // additionally need their function limit key to be supported.
            bool isAllowedMode = ((HostConnectionType.Online == HostStatusMonitor.GetInstance().HostStatus.ConnectionType));
            this.IsAllowedMarkerOperations = isAllowedMode;
            this.IsAllowedGuideView = isAllowedMode && FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.GuideView);
            this.IsAllowedGuidePointer = isAllowedMode && FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_GUIDEPOINTER);

            var manager = CommonFeatures.MarkingDataManager;
            this.EstimatedMarkingTime = this.CreateEstimatedMarkingTimeVM();
            this.EstimatedMarkingTime?.UpdateIsSupported(SelectedHostHolder.SelectedHost, manager?.MyRoot, manager?.GetCurrentFile());
            this.EstimatedMarkingTime?.RecomputeAsync();

            // Fetching is allowed only when the current file's auto-focus type differs from the
            // enum default; with no file or General it falls back to the default, which gives
            // false.
            this.AllowFetchAtMarking = (this.GetTargetMarkingFile()?.General?.GetAutoFocus() ?? default(AutoFocusType)) != default(AutoFocusType);
        }

        /// <summary>
        /// Scan speed and height read from the host in AcquireGuideParametersFromHost, used to seed
        /// each mode's guide parameter.
        /// </summary>
        private struct HostGuideParameters
        {
            public int speed;
            public int height;

            public HostGuideParameters(int speed, int height)
            {
                this.speed = speed;
                this.height = height;
            }
        }
    }
}
