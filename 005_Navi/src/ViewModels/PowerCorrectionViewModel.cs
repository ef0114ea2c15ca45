/*
 * Backs a dialog for editing laser power correction values and shows the result as a 5×5 grid of
 * percentage strings. The dialog edits PowerCorrectionParameter, a working copy, and compares it
 * with Owner.ParameterSetting, the committed setting. Every change to the working copy triggers
 * Update, which recomputes the grid through PowerCorrectionHelper. Apply copies the working values
 * into Owner and sends Owner to the control host, and it can also store them as the reserve
 * defaults. Opening the test-mark dialog or closing with unsaved edits first asks Yes/No/Cancel:
 * Yes applies, No restores Owner's values, and Cancel stops the action.
 */
using Navi.Commands;
using Navi.Utilities;
using Navi.Messaging;
using LmCore;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using Livet.EventListeners;
using Livet.Messaging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Navi.ViewModels {
    public class PowerCorrectionViewModel : ViewModelBase, IWindowCloseRequester, IWindowClosedHandler {
        /// <summary>
        /// The grid is paramCount × paramCount = 25 cells. The loops in Update take exactly five
        /// steps per axis (-100 to 100 by 50), so changing this constant also means changing those
        /// loop bounds.
        /// </summary>
        private const int paramCount = 5;

        /// <summary>
        /// Raised only by CloseView, and always with Cancel set to false.
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        /// <summary>
        /// Built once in the constructor from the four reserve curve values, so later changes to
        /// those reserve fields do not reach it.
        /// </summary>
        private readonly PowerCorrectionHelper _calculator;
        private readonly SystemReserveSetting _reserve;

        /// <summary>
        /// Grid cell texts in row-major order, created lazily by the Parameters getter.
        /// </summary>
        private DispatcherCollectionEx<string> _parameters;

        /// <summary>
        /// When true, Apply and CloseView also write the edited values into the reserve default
        /// fields.
        /// </summary>
        private bool _isApplyDefaultValue;

        /// <summary>
        /// Working copy bound to the editor; Owner.ParameterSetting is only changed through
        /// ApplyParameter or read by DiscardChanges.
        /// </summary>
        private PowerCorrectionParameterSetting _powerCorrectionParameter;
        private PowerCorrectionSetting          _owner;

        private bool _isAllowedMarkerOperations;

        private ICommand _openTestMarkDialogCommand;
        private ICommand _applyCommand;
        private ICommand _resetCommand;
        private ICommand _closeCommand;

        /// <summary>
        /// IsAllowedMarkerOperations is read once here from the connection type and is not updated
        /// again in this class. Every command's enable state depends on it.
        /// </summary>
        public PowerCorrectionViewModel(SystemReserveSetting reserve) {
            this._reserve = reserve;
            this._calculator = new PowerCorrectionHelper(
                this._reserve.altp_config_power_curve_0,
                this._reserve.altp_config_power_curve_1,
                this._reserve.altp_config_power_curve_2,
                this._reserve.altp_config_power_curve_3);

            var controlMode = HostStatusMonitor.GetInstance().HostStatus.ConnectionType;
            this.IsAllowedMarkerOperations = HostConnectionType.Online == controlMode;
        }

        /// <summary>
        /// isApplyDefaultValue decides whether applying or closing also overwrites the reserve
        /// defaults.
        /// </summary>
        public PowerCorrectionViewModel(SystemReserveSetting reserve, bool isApplyDefaultValue)
            : this(reserve) {
            this.IsApplyDefaultValue = isApplyDefaultValue;
        }

        
        #region Public Properties
        public bool IsClosedByPageNavigated { get { return true; } }
        /// <summary>
        /// Setting PowerCorrectionParameter to null removes its change listener and resets the grid
        /// to "0%". Owner must be assigned again before this instance is used.
        /// </summary>
        void IWindowClosedHandler.WindowClosed(CloseReason closeReason) {
            PowerCorrectionParameter = null;
            Owner = null;
        }
        #endregion

        #region Binding Properties
        #region Public Properties
        /// <summary>
        /// The first read fills the collection with 25 empty strings, and Update then overwrites
        /// them by index.
        /// </summary>
        public DispatcherCollectionEx<string> Parameters {
            get {
                if (this._parameters == null) {
                    var list = new List<string>();

                    for (var i = 0; i < paramCount * paramCount; i++) {
                        list.Add(string.Empty);
                    }

                    Parameters = new DispatcherCollectionEx<string>(list);
                }
                return this._parameters;
            }
            private set {
                // The callback calls Abandon on the collection held in _parameters and passes an
                // action that clears the field.
                SetPropertyValue(value, ref _parameters, () => { this._parameters.Abandon(() => this._parameters = null, true); }, true);
            }
        }

        internal bool IsApplyDefaultValue
        {
            get { return this._isApplyDefaultValue; }
            private set { this._isApplyDefaultValue = value; }
        }
        #endregion

        #region Internal properties
        /// <summary>
        /// The tagged listener is removed before a new one is added, so at most one subscription
        /// exists. Assigning null leaves no listener.
        /// </summary>
        public PowerCorrectionParameterSetting PowerCorrectionParameter {
            get { return this._powerCorrectionParameter; }
            set {
                const string tag = "PowerCorrectionParameter_PropertyChanged";
                RemoveTaggedDisposable(tag);

                // null でなければ、PropertyChanged を記録する
                if (value != null) {
                    var disposable = EventListenerFactory.CreatePropertyChangedEventListener(value, OnPowerCorrectionParameterChanged);
                    AddTaggedDisposable(tag, disposable);
                }

                // Update runs even when the same instance is assigned again, so the grid always
                // matches the current value.
                SetPropertyValue(value, ref this._powerCorrectionParameter);

                Update();
            }
        }

        /// <summary>
        /// Must be set before EndEdit, ApplyParameter, DiscardChanges or CloseCommandOperating run,
        /// because they read Owner.ParameterSetting without a null check.
        /// </summary>
        public PowerCorrectionSetting Owner {
            get { return this._owner; }
            set { this._owner = value; }
        }
        
        /// <summary>
        /// マーカーが動作可能か
        /// </summary>
        public bool IsAllowedMarkerOperations {
            get { return this._isAllowedMarkerOperations; }
            private set {
                SetPropertyValue(value, ref this._isAllowedMarkerOperations);
            }
        }
        #endregion
        #endregion

        #region Binding Command
        /// <summary>
        /// Enabled only while marker operations are allowed. Unsaved edits may be confirmed before
        /// the dialog opens.
        /// </summary>
        public ICommand OpenTestMarkDialogCommand {
            get {
                return CreateRelayCommand(
                    ref this._openTestMarkDialogCommand,
                    p => this.OpenTestMarkDialog(),
                    p => this.CanOpenTestMarkDialog());
            }
        }

        /// <summary>
        /// Apply(p) resolves to the one-argument overload, so the command parameter is used as the
        /// host status.
        /// </summary>
        public ICommand ApplyCommand {
            get {
                return this._applyCommand ??
                    (this._applyCommand = 
                        MarkerOperationCommands.GetInstance().CreateCommand<ApplyPowerCorrectionCommand>(p => Apply(p), p => CanApply()));
            }
        }

        public ICommand ResetCommand {
            get {
                return CreateRelayCommand(
                    ref this._resetCommand,
                    p => this.Reset(),
                    p => this.CanReset());
            }
        }

        /// <summary>
        /// Created once and cached. CreateCloseCommand also registers the operating hook that
        /// confirms unsaved edits.
        /// </summary>
        public ICommand CloseCommand {
            get {
                return this._closeCommand ??
                    (this._closeCommand = CreateCloseCommand());
            }
        }
        #endregion

        #region Private Methods
        private bool CanOpenTestMarkDialog() {
            return this.IsAllowedMarkerOperations;
        }

        private void OpenTestMarkDialog() {
            if (!CanOpenTestMarkDialog()) {
                return;
            }

            // EndEdit returns false only when the user cancels the confirmation, and in that case
            // the dialog is not opened.
            if (!EndEdit()) {
                return;
            }

            ShowTestMarkDialog();
        }

        /// <summary>
        /// Requires both an online connection and admin edit rights. CanClose reuses this check.
        /// </summary>
        private bool CanApply() {
            return this.IsAllowedMarkerOperations && CommonFeatures.CanEditByAdmin;
        }

        /// <summary>
        /// Used by the confirmation paths, which have no command parameter and so read the current
        /// host status.
        /// </summary>
        private void Apply() {
            var hostStatus = HostStatusMonitor.GetInstance().HostStatus;
            Apply(hostStatus);
        }

        private void Apply(ObservableHostStatus hostStatus) {
            // A null status leaves both Owner and the reserve unchanged.
            if (!CanApply() || (hostStatus == null)) {
                return;
            }
            // Owner is updated before the host call. If ControlHost is null, Owner keeps the new
            // values but nothing is sent.
            this.ApplyParameter();
            hostStatus.ControlHost?.ApplyPowerCorrectionValues(Owner, this.IsApplyDefaultValue);

            // The working values are written into the reserve defaults only after they have been
            // sent.
            if (this.IsApplyDefaultValue) {
                this.ApplyToDefaultValue();
            }
        }

        /// <summary>
        /// リセットコマンドが使用可能かどうかを取得します。
        /// </summary>
        /// <returns>リセットコマンドが使用可能な場合、true。</returns>
        private bool CanReset() {
            return this.IsAllowedMarkerOperations;
        }
        
        /// <summary>
        /// リセットを行います。
        /// </summary>
        private void Reset() {
            // Restores the reserve defaults into the working copy only; Owner keeps its values
            // until Apply.
            if (!CanReset()) {
                return;
            }

            if (PowerCorrectionParameter != null) {
                // The index-to-side mapping here (value 0–3 right, left, top, bottom; corner 0–3
                // left-top, right-top, left-bottom, right-bottom; curve 0–3 X+, X−, Y+, Y−) must
                // match ApplyToDefaultValue exactly, or a reset will restore swapped values.
                this.PowerCorrectionParameter.RightEdgePowerCorrectionValue = this._reserve.altp_config_def_power_value_0;
                this.PowerCorrectionParameter.LeftEdgePowerCorrectionValue = this._reserve.altp_config_def_power_value_1;
                this.PowerCorrectionParameter.TopEdgePowerCorrectionValue = this._reserve.altp_config_def_power_value_2;
                this.PowerCorrectionParameter.BottomEdgePowerCorrectionValue = this._reserve.altp_config_def_power_value_3;

                this.PowerCorrectionParameter.LeftTopCornerPowerCorrectionValue = this._reserve.altp_config_def_power_corner_0;
                this.PowerCorrectionParameter.RightTopCornerPowerCorrectionValue = this._reserve.altp_config_def_power_corner_1;
                this.PowerCorrectionParameter.LeftBottomCornerPowerCorrectionValue = this._reserve.altp_config_def_power_corner_2;
                this.PowerCorrectionParameter.RightBottomCornerPowerCorrectionValue = this._reserve.altp_config_def_power_corner_3;

                this.PowerCorrectionParameter.XPosCurvePowerCorrectionValue = this._reserve.altp_config_def_power_curve_0;
                this.PowerCorrectionParameter.XNegCurvePowerCorrectionValue = this._reserve.altp_config_def_power_curve_1;
                this.PowerCorrectionParameter.YPosCurvePowerCorrectionValue = this._reserve.altp_config_def_power_curve_2;
                this.PowerCorrectionParameter.YNegCurvePowerCorrectionValue = this._reserve.altp_config_def_power_curve_3;

                this.PowerCorrectionParameter.InitializeParameter();
            }
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e) {
            WindowCloseRequest?.Invoke(sender, e);
        }

        /// <summary>
        /// Returns true when opening may continue. It continues without asking when nothing differs
        /// or the user cannot apply. Yes applies, No discards, and Cancel (a null response) returns
        /// false.
        /// </summary>
        private bool EndEdit() {
            if (PowerCorrectionParameterSettingEqualityComparer.Default.Equals(PowerCorrectionParameter, Owner.ParameterSetting)) {
                return true;
            }
            else {
                if (!CanApply()) {
                    return true;
                }
                else {
                    bool? applyChecked = ConfirmApplySetting();
                    if (applyChecked.HasValue) {
                        if (applyChecked.GetValueOrDefault() == true) {
                            if (CanApply()) {
                                Apply();
                            }
                        }
                        else {  // no selected
                            DiscardChanges();
                        }
                        return true;
                    }
                    else {  // Cancel
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the percentage form of each edge and corner value, plus the four curve values,
        /// from Owner back into the working copy, then redraws the grid.
        /// </summary>
        private void DiscardChanges() {
            PowerCorrectionParameter.PercentRightEdgePowerCorrectionValue = Owner.ParameterSetting.PercentRightEdgePowerCorrectionValue;
            PowerCorrectionParameter.PercentLeftEdgePowerCorrectionValue = Owner.ParameterSetting.PercentLeftEdgePowerCorrectionValue;
            PowerCorrectionParameter.PercentTopEdgePowerCorrectionValue = Owner.ParameterSetting.PercentTopEdgePowerCorrectionValue;
            PowerCorrectionParameter.PercentBottomEdgePowerCorrectionValue = Owner.ParameterSetting.PercentBottomEdgePowerCorrectionValue;
            PowerCorrectionParameter.PercentRightTopCornerPowerCorrectionValue = Owner.ParameterSetting.PercentRightTopCornerPowerCorrectionValue;
            PowerCorrectionParameter.PercentRightBottomCornerPowerCorrectionValue = Owner.ParameterSetting.PercentRightBottomCornerPowerCorrectionValue;
            PowerCorrectionParameter.PercentLeftTopCornerPowerCorrectionValue = Owner.ParameterSetting.PercentLeftTopCornerPowerCorrectionValue;
            PowerCorrectionParameter.PercentLeftBottomCornerPowerCorrectionValue = Owner.ParameterSetting.PercentLeftBottomCornerPowerCorrectionValue;
            PowerCorrectionParameter.XPosCurvePowerCorrectionValue = Owner.ParameterSetting.XPosCurvePowerCorrectionValue;
            PowerCorrectionParameter.XNegCurvePowerCorrectionValue = Owner.ParameterSetting.XNegCurvePowerCorrectionValue;
            PowerCorrectionParameter.YPosCurvePowerCorrectionValue = Owner.ParameterSetting.YPosCurvePowerCorrectionValue;
            PowerCorrectionParameter.YNegCurvePowerCorrectionValue = Owner.ParameterSetting.YNegCurvePowerCorrectionValue;
            PowerCorrectionParameter.InitializeParameter();
            Update();
        }

        private void OnPowerCorrectionParameterChanged(object sender, PropertyChangedEventArgs e) {
            Update();
        }

        /// <summary>
        /// Samples the correction at x and y = -1.0, -0.5, 0, 0.5, 1.0. The y value is negated, so
        /// the first row is y = +1.0. With y outer, index 7 is row 1, column 2, which means x = 0
        /// and y = 0.5.
        /// </summary>
        private void Update() {
            var index = 0;

            var values = this.Parameters;
            if (null != values) {
                for (var y = -100; y < 150; y += 50) {
                    for (var x = -100; x < 150; x += 50) {
                        var power = 0.0;

                        if (null != PowerCorrectionParameter) {
                            // Without a working copy, every cell shows "0%".
                            power = _calculator.Original(PowerCorrectionParameter, x / 100.0, (-y / 100.0)) * 100.0;
                        }

                        // The cast truncates toward zero. For example, 0.876 × 100 = 87.6 gives
                        // "87%", and -12.7 gives "-12%".
                        values[index] = string.Format("{0}%", (int)power);
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Reverse of the mapping in Reset. It writes the non-percent properties of the working
        /// copy into the reserve default fields.
        /// </summary>
        private void ApplyToDefaultValue() {
            this._reserve.altp_config_def_power_value_0 = this.PowerCorrectionParameter.RightEdgePowerCorrectionValue;
            this._reserve.altp_config_def_power_value_1 = this.PowerCorrectionParameter.LeftEdgePowerCorrectionValue;
            this._reserve.altp_config_def_power_value_2 = this.PowerCorrectionParameter.TopEdgePowerCorrectionValue;
            this._reserve.altp_config_def_power_value_3 = this.PowerCorrectionParameter.BottomEdgePowerCorrectionValue;

            this._reserve.altp_config_def_power_corner_0 = this.PowerCorrectionParameter.LeftTopCornerPowerCorrectionValue;
            this._reserve.altp_config_def_power_corner_1 = this.PowerCorrectionParameter.RightTopCornerPowerCorrectionValue;
            this._reserve.altp_config_def_power_corner_2 = this.PowerCorrectionParameter.LeftBottomCornerPowerCorrectionValue;
            this._reserve.altp_config_def_power_corner_3 = this.PowerCorrectionParameter.RightBottomCornerPowerCorrectionValue;

            this._reserve.altp_config_def_power_curve_0 = this.PowerCorrectionParameter.XPosCurvePowerCorrectionValue;
            this._reserve.altp_config_def_power_curve_1 = this.PowerCorrectionParameter.XNegCurvePowerCorrectionValue;
            this._reserve.altp_config_def_power_curve_2 = this.PowerCorrectionParameter.YPosCurvePowerCorrectionValue;
            this._reserve.altp_config_def_power_curve_3 = this.PowerCorrectionParameter.YNegCurvePowerCorrectionValue;
        }

        private void ShowTestMarkDialog() {
            // The view model is passed to the view through the message. It is disposed here only
            // if its setup throws, and then the exception is rethrown.
            var testCheck = new MarkingQualityCheckerViewModel(true);
            try {
                testCheck.IsTestMarking = true;
                testCheck.Initialize();
            }
            catch {
                testCheck.Dispose();
                throw;
            }
            var msg = new GenericInteractionMessage<object>(testCheck);
            RaiseMessage(InteractionMessageType.ShowMarkingQualityChecker, msg);
        }

        /// <summary>
        /// Removing the tag first keeps only one operating subscription for this command.
        /// </summary>
        private ICommand CreateCloseCommand() {
            var tag = "FaybUnitCalibratorCloseCommand_Operating";
            RemoveTaggedDisposable(tag);
            var command = new OperatingDialogCloseCommand(p => CloseView(), p => CanClose());
            if (command != null) {
                var disposable = command.SubscribeOperating(CloseCommandOperating);
                AddTaggedDisposable(tag, disposable);
            }
            return command;
        }

        /// <summary>
        /// When IsApplyDefaultValue is true, the defaults are written again on close, even if Apply
        /// already wrote them.
        /// </summary>
        private void CloseView() {
            if (this.IsApplyDefaultValue) {
                ApplyToDefaultValue();
            }
            RaiseWindowCloseRequest(this, new CancelEventArgs(cancel: false));
        }

        /// <summary>
        /// Closing is enabled only when applying is allowed, that is, when the connection is online
        /// and the user has admin rights.
        /// </summary>
        private bool CanClose() {
            return CanApply();
        }

        /// <summary>
        /// Runs before the close command acts. Setting e.Cancel stops the close when the user
        /// cancels.
        /// </summary>
        private void CloseCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e) {
            // 閉じようとするページのマーカーオペレーションを実行する場合のみ

            if (PowerCorrectionParameterSettingEqualityComparer.Default.Equals(PowerCorrectionParameter, Owner.ParameterSetting)) {
                return;
            }

            bool? applyChecked = ConfirmApplySetting();
            if (applyChecked.HasValue) {
                if (applyChecked.GetValueOrDefault() == true) {
                    // Unlike EndEdit, this path calls Apply without checking CanApply first.
                    Apply();
                }
                else {  // no selected
                    DiscardChanges();
                }
            }
            else {  // Cancel
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// The callers treat true as Yes, false as No, and null, which includes a missing response
        /// message, as Cancel. Cancel is the default button.
        /// </summary>
        private bool? ConfirmApplySetting() {
            var msg = StringHelper.GetErrorMessage("E2086");
            var caption = LmData.Properties.Resources.RES_Confirmation;
            var image = MessageBoxImage.None;
            var button = MessageBoxButton.YesNoCancel;
            var defalut = MessageBoxResult.Cancel;
            var mssMsg = new ConfirmationMessage2(msg, caption, image, button, defalut);
            var retMsg = MessengerHelper.GetResponse<ConfirmationMessage2>(InteractionMessageType.ShowMessage, mssMsg);
            return retMsg?.Response;
        }

        // パラメータを適用します。
        private void ApplyParameter() {
            // Copies the percentage form of the edge and corner values and the four curve values
            // from the working copy into Owner's setting, the reverse of DiscardChanges.
            var oe = this.Owner.ParameterSetting;
            var ne = this.PowerCorrectionParameter;

            oe.PercentRightEdgePowerCorrectionValue = ne.PercentRightEdgePowerCorrectionValue;
            oe.PercentLeftEdgePowerCorrectionValue = ne.PercentLeftEdgePowerCorrectionValue;
            oe.PercentTopEdgePowerCorrectionValue = ne.PercentTopEdgePowerCorrectionValue;
            oe.PercentBottomEdgePowerCorrectionValue = ne.PercentBottomEdgePowerCorrectionValue;
            oe.PercentRightTopCornerPowerCorrectionValue = ne.PercentRightTopCornerPowerCorrectionValue;
            oe.PercentRightBottomCornerPowerCorrectionValue = ne.PercentRightBottomCornerPowerCorrectionValue;
            oe.PercentLeftTopCornerPowerCorrectionValue = ne.PercentLeftTopCornerPowerCorrectionValue;
            oe.PercentLeftBottomCornerPowerCorrectionValue = ne.PercentLeftBottomCornerPowerCorrectionValue;
            oe.XPosCurvePowerCorrectionValue = ne.XPosCurvePowerCorrectionValue;
            oe.XNegCurvePowerCorrectionValue = ne.XNegCurvePowerCorrectionValue;
            oe.YPosCurvePowerCorrectionValue = ne.YPosCurvePowerCorrectionValue;
            oe.YNegCurvePowerCorrectionValue = ne.YNegCurvePowerCorrectionValue;
        }
        #endregion
    }
}
