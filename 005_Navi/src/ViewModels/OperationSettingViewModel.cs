/*
 * Backs the operation settings page, which shows week, marker action and console settings plus an
 * extra group of clock, marker name and compatibility values read from an EnvironmentSetting.
 * UpdateLimitations sets the Allow flags from the online or backup-edit state and from function
 * limits. InternalRefreshContents then rebuilds each section, and the extra group and console read
 * those flags as they stand, so they follow the last UpdateLimitations call. Marker action and
 * console keep clones taken at refresh time, which IsRebootRequired compares with the live
 * objects. Three commands open editor dialogs through messages, and ExtraSettingInfo is the
 * observable holder for the extra group.
 */
using Livet;
using Livet.EventListeners;
using Livet.Messaging;
using LmCore;
using LmCore.LoggingData;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using Navi.Commands;
using Navi.Models;
using Navi.Utilities;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Navi.ViewModels
{
    /// <summary>
    /// OperationSetting Page の ViewModel。
    /// </summary>
    public class OperationSettingViewModel : EnvironmentSettingViewModelBase
    {
        // ===== field ===== //

        public OperationSettingViewModel()
        {
        }

        // ===== property ===== //

        private bool isVisible;
        /// <summary>
        /// Writing true rebuilds ExtraSetting from EditingTarget, and writing false clears it; the
        /// getter is private, so outside code can only set the value.
        /// </summary>
        public bool IsVisible
        {
            private get => isVisible;
            set
            {
                isVisible = value;
                OnVisibleChanged(value);
            }
        }

        private WeekSetting week;
        public WeekSetting Week
        {
            get => week;
            private set => SetPropertyValue(value, ref week);
        }

        /// <summary>
        /// Stored by name through GetChildren and SetChildren rather than in a backing field. Null
        /// means the extra group is unavailable, and every editor command's CanExecute checks for
        /// that.
        /// </summary>
        public ExtraSettingInfo ExtraSetting
        {
            get => this.GetChildren<ExtraSettingInfo>(nameof(ExtraSetting));
            private set => SetChildren(value, nameof(ExtraSetting), true);
        }

        private MarkerActionSetting markerAction;
        public MarkerActionSetting MarkerAction
        {
            get => markerAction;
            private set => SetPropertyValue(value, ref markerAction);
        }

        /// <summary>
        /// Snapshot cloned from MarkerAction at refresh time; IsRebootRequired compares the
        /// possibly edited MarkerAction against it.
        /// </summary>
        private MarkerActionSetting MarkerActionForComparison { get; set; }

        private ConsoleSetting console;
        public ConsoleSetting Console
        {
            get => console;
            private set => SetPropertyValue(value, ref console);
        }

        /// <summary>
        /// Snapshot cloned from Console at refresh time and used by IsRebootRequired in the same
        /// way as MarkerActionForComparison.
        /// </summary>
        private ConsoleSetting ConsoleForComparison { get; set; }

        private bool allowMarkerName;

        private bool allowInternalClock;
        public bool AllowInternalClock
        {
            get => allowInternalClock;
            private set => SetPropertyValue(value, ref allowInternalClock);
        }

        private bool allowDispInternalClockText;
        public bool AllowDispInternalClockText
        {
            get => allowDispInternalClockText;
            private set => SetPropertyValue(value, ref allowDispInternalClockText);
        }

        public bool AllowMarkerName
        {
            get => allowMarkerName;
            private set => SetPropertyValue(value, ref allowMarkerName);
        }

        private bool allowCompatibility;
        public bool AllowCompatibility
        {
            get => allowCompatibility;
            private set => SetPropertyValue(value, ref allowCompatibility);
        }

        private bool allowConsole;
        public bool AllowConsole
        {
            get => allowConsole;
            private set => SetPropertyValue(value, ref allowConsole);
        }

        // ===== command ===== //

        private ICommand showMarkerClockEditorCommand;
        /// <summary>
        /// The CanExecute predicate is the same check that ShowMarkerClockEditor repeats before it
        /// opens the dialog.
        /// </summary>
        public ICommand ShowMarkerClockEditorCommand => this.CreateRelayCommand(ref showMarkerClockEditorCommand,
            p => ShowMarkerClockEditor(),
            p => CanShowMarkerClockEditor()
            );

        private ICommand showMarkerNameEditorCommand;
        public ICommand ShowMarkerNameEditorCommand => this.CreateRelayCommand(ref showMarkerNameEditorCommand,
            p => ShowMarkerNameEditor(),
            p => CanShowMarkerNameEditor()
            );

        private ICommand showCompatibilityEditorCommand;
        public ICommand ShowCompatibilityEditorCommand => this.CreateRelayCommand(ref showCompatibilityEditorCommand,
            p => ShowCompatibilityEditor(),
            p => CanShowCompatibilityEditor()
            );

        // ===== method ===== //

        internal override void UpdateLimitations()
        {
            // The clock text is shown only while online, but editing the clock is also allowed in
            // backup-edit mode when SysClock_Edit is supported.
            AllowDispInternalClockText = SelectedHostHolder.IsOnline;

            // && binds tighter than ||, so being online is enough on its own. For example, offline
            // with backup edit and support gives true, and offline without backup edit gives
            // false.
            AllowInternalClock = SelectedHostHolder.IsOnline || SelectedHostHolder.IsBackupEdit && FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.SysClock_Edit);
            AllowMarkerName = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_MARKERNAME);
            // Each entry is true when that compatibility function is not supported.
            var compatibilities = new[] {
                FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.CompatibilityLaserRotationReverse_Set),
                FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.CompatibilityToneCutPosition_Set),
                FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.CompatibilityLaserStatus_Set),
            };
            // Any(f => !f) is true when at least one function is supported. For example, {true,
            // true, false} gives true, and all three unsupported gives false.
            AllowCompatibility = compatibilities.Any(f => !f);//いずれかが有効ならば表示する
            AllowConsole = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_CONSOLE);
        }

        /// <summary>
        /// ExtraSetting and Console depend on the Allow flags, and MarkerAction and Console also
        /// take fresh comparison snapshots here.
        /// </summary>
        protected override void InternalRefreshContents(EnvironmentSetting env)
        {
            RefreshWeek(env);
            RefreshExtraSetting(env);
            RefreshMarkerAction(env);
            RefreshConsole(env);
        }

        internal override bool IsRebootRequired()
        {
            // Comparing with true turns a null result from a missing section into false, so an
            // absent MarkerAction or Console never requires a reboot.
            return MarkerAction?.IsRebootRequired(MarkerActionForComparison) == true
                || Console?.IsRebootRequired(ConsoleForComparison) == true;
        }

        private void RefreshWeek(EnvironmentSetting env)
        {
            Week = env?.Calendar?.Week;
        }

        private void RefreshExtraSetting(EnvironmentSetting env)
        {
            // The extra group is built only when at least one of its three parts is allowed and
            // env is not null. Every other path falls through to the null assignment at the end.
            if (AllowInternalClock || AllowMarkerName || AllowCompatibility)
            {
                if (env != null)
                {
                    var item = new ExtraSettingInfo();
                    // If reading env throws, the half-built item is disposed before the exception
                    // propagates, and ExtraSetting keeps its earlier value.
                    try
                    {
                        var calendar = env.Calendar;
                        if (AllowInternalClock && calendar != null)
                        {
                            item.InternalClock = calendar.MachineDate;
                        }
                        if (AllowMarkerName)
                        {
                            // A null name becomes an empty string, which matches the field's
                            // default in ExtraSettingInfo.
                            item.MarkerName = env.MarkerName ?? string.Empty;
                        }
                        if (AllowCompatibility)
                        {
                            item.Compatibility = env.Compatibility;
                        }
                    }
                    catch
                    {
                        item.Dispose();
                        throw;
                    }
                    ExtraSetting = item;
                    // Returning here skips the null assignment below.
                    return;
                }
            }
            ExtraSetting = null;
        }

        private void RefreshMarkerAction(EnvironmentSetting env)
        {
            if (env != null)
            {
                // MarkerAction holds env's own object, so edits go straight into the environment
                // setting, while the clone keeps the refresh-time values.
                MarkerAction = env.MarkerActionSetting;
                MarkerActionForComparison = MarkerAction.CreateClone<MarkerActionSetting>();
            }
            else
            {
                MarkerAction = null;
                MarkerActionForComparison = null;
            }
        }

        private void RefreshConsole(EnvironmentSetting env)
        {
            // The console section is loaded only when the console function is supported; otherwise
            // both the live setting and its snapshot are cleared.
            if (AllowConsole && env != null)
            {
                Console = env.ConsoleSetting;
                ConsoleForComparison = Console.CreateClone<ConsoleSetting>();
            }
            else
            {
                Console = null;
                ConsoleForComparison = null;
            }
        }

        private bool CanShowMarkerClockEditor() =>
            ExtraSetting != null
            && AllowInternalClock
            && CommonFeatures.CanSave(true, false);

        private void ShowMarkerClockEditor()
        {
            if (!CanShowMarkerClockEditor())
            {
                return;
            }
            // The dialog view model is disposed when the using block ends, after RaiseMessage
            // returns.
            using (var vm = new MarkerClockViewModel())
            {
                // This is the editing target's live TimeZone object, and it may be null.
                var timeZone = this.EditingTarget?.Calendar?.TimeZone;
                vm.Initialize(ExtraSetting.InternalClock, timeZone);
                // Only UtcOffset from the editor result is written back, into the editing target's
                // time zone. The clock value itself is not assigned here, and nothing changes when
                // either the time zone or the result is null.
                vm.EditCommand = result =>
                {
                    if (timeZone != null && result != null)
                    {
                        timeZone.UtcOffset = result.UtcOffset;
                    }
                };

                var message = new GenericInteractionMessage<object>(vm);
                this.RaiseMessage("MK_ShowMarkerClockEditor", message);
            }
        }

        /// <summary>
        /// Unlike the clock editor, this also requires an editing target and an online or
        /// backup-edit host.
        /// </summary>
        private bool CanShowMarkerNameEditor() =>
            this.EditingTarget != null
            && this.ExtraSetting != null
            && AllowMarkerName
            && CommonFeatures.CanSave(true, false)
            && (SelectedHostHolder.IsOnline || SelectedHostHolder.IsBackupEdit);

        private void ShowMarkerNameEditor()
        {
            if (!this.CanShowMarkerNameEditor())
            {
                return;
            }
            using (var vm = new SimpleTextEditorViewModel(Resources.RES_MarkerName))
            {
                vm.InputText = this.ExtraSetting.MarkerName;
                vm.ValidateText = this.ValidateMarkerName;
                vm.CheckPrecondition = () => true;
                // ValidateMarkerName checks each input; on commit, CommitMarkerName stores the
                // accepted text.
                vm.EditCommand = this.CommitMarkerName;

                var message = new GenericInteractionMessage<object>(vm);
                MessengerHelper.Raise("MK_ShowSimpleTextEditor", message);
            }
        }

        /// <summary>
        /// Refreshes the displayed clock from a host status. The call is ignored when the extra
        /// group is absent or the status has no operational part.
        /// </summary>
        internal void SetInternalClock(HostStatus newStatus)
        {
            if (this.ExtraSetting != null && newStatus != null && newStatus.OperationalStatus != null)
            {
                this.ExtraSetting.InternalClock = newStatus.OperationalStatus.MachineDateTime;
            }
        }

        /// <summary>
        /// Updates only the displayed copy; CommitMarkerName also writes the name into
        /// EditingTarget.
        /// </summary>
        internal void SetMarkerName(string newName)
        {
            if (this.ExtraSetting != null)
            {
                this.ExtraSetting.MarkerName = newName;
            }
        }

        /// <summary>
        /// Requires compatibility data both on the editing target and in the displayed extra group.
        /// </summary>
        private bool CanShowCompatibilityEditor() =>
            this.EditingTarget != null
            && this.EditingTarget.Compatibility != null
            && this.ExtraSetting != null
            && this.ExtraSetting.Compatibility != null
            && AllowCompatibility
            && CommonFeatures.CanSave(true, false);

        private void ShowCompatibilityEditor()
        {
            if (!CanShowCompatibilityEditor())
            {
                return;
            }
            using (var vm = new CompatibilityEditorViewModel())
            {
                vm.Initialize(this.ExtraSetting.Compatibility);

                var message = new GenericInteractionMessage<object>(vm);
                this.RaiseMessage("MK_ShowCompatibilityEditor", message);
            }
        }

        /// <summary>
        /// A hidden page drops its extra group, and showing the page rebuilds it from the current
        /// editing target.
        /// </summary>
        private void OnVisibleChanged(bool newValue)
        {
            if (newValue)
            {
                RefreshExtraSetting(this.EditingTarget);
            }
            else
            {
                RefreshExtraSetting(null);
            }
        }

        private void ValidateMarkerName(SimpleTextValidationResult result)
        {
            string message = string.Empty;
            // On failure, the editor gets the helper's message and rolls back to the name
            // currently in ExtraSetting, which is the last committed or refreshed value.
            if (!StringHelper.CheckValidMarkerName(result.InputText, out message))
            {
                result.ErrorMessage = message;
                result.IsRollback = true;
                result.RollbackText = this.ExtraSetting.MarkerName;
                result.IsValid = false;
            }
            else
            {
                result.IsValid = true;
            }
        }

        /// <summary>
        /// Writes the name into the editing target when there is one, and then into the displayed
        /// group when that exists.
        /// </summary>
        private void CommitMarkerName(SimpleTextCommitResult result)
        {
            if (this.EditingTarget != null)
            {
                this.EditingTarget.MarkerName = result.InputText;
            }
            SetMarkerName(result.InputText);
        }
    }

    /// <summary>
    /// OperationSetting で取り扱う項目の一覧を表すクラス。
    /// </summary>
    public class ExtraSettingInfo : ObservableObject
    {
        public ExtraSettingInfo()
        {
        }

        private DateTime? internalClock;
        [LocalizedDisplayName("SysDateName")]
        [LocalizedDescription("")]
        public DateTime? InternalClock
        {
            get => internalClock;
            internal set
            {
                // A null value counts as 0 ticks on both sides, so a change between null and
                // DateTime.MinValue is ignored.
                long oldTicks = 0;
                if (internalClock.HasValue)
                {
                    oldTicks = internalClock.Value.Ticks;
                }
                long newTicks = 0;
                if (value.HasValue)
                {
                    newTicks = value.Value.Ticks;
                }
                var diff = new TimeSpan(newTicks - oldTicks);
                // Any nonzero tick difference raises a change. For example, 10:00:00 to 10:00:00.5
                // gives 0.5 seconds and is stored, while the same instant again gives 0 and is
                // skipped.
                if (0 < Math.Abs(diff.TotalSeconds))
                {
                    SetPropertyValue(value, ref internalClock);
                }
            }
        }

        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        private string markerName = string.Empty;
        [LocalizedDisplayName("RES_MarkerName")]
        [LocalizedDescription("")]
        public string MarkerName
        {
            get => markerName;
            internal set => SetPropertyValue(value, ref markerName);
        }

        private CompatibilitySetting compatibility;
        [TypeConverter(typeof(NonExpandableTypeConverter))]
        [LocalizedDisplayName("RES_CompatibilitySettingName")]
        [LocalizedDescription("")]
        public CompatibilitySetting Compatibility
        {
            get => compatibility;
            internal set => SetPropertyValue(value, ref compatibility);
        }
    }
}
