/*
 * Backs a dialog that sets a laser marker's clock and time zone. Date and time are edited as two
 * separate DateTime properties: GetDesignedDateTime recombines them, and SetDesignedDateTime
 * clamps a value to the validation attribute's range and writes it to both. Initialize must run
 * first. It decides whether the date/time and the time zone are editable, takes a clone of the
 * given time zone and records its offset, and subscribes to host connect, disconnect and
 * clock-change events. Applying the date/time sends it to the connected marker and blocks further
 * applies until the marker reports the change. Applying the time zone hands it to the marking-data
 * manager and then to EditCommand.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;
using Livet.Commands;
using Livet.Messaging;
using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>レーザマーカの時計設定ダイアログのViewModel</summary>
    public class MarkerClockViewModel : ViewModelBase, IWindowCloseRequester
    {
        /// <summary>
        /// One shared instance supplies both the MinDateTime/MaxDateTime bounds shown to the view
        /// and the IsValid check used before sending a date/time.
        /// </summary>
        private static readonly MarkerClockValidationAttribute MarkerClockValidationAttr = new MarkerClockValidationAttribute();

        private ICommand _applyPCSettingCommand;
        private ICommand _applyCommand;
        private ICommand _showSelectTimeZoneDialogCommand;
        private ICommand _closeCommand;

        private DateTime _date;
        private DateTime _time;
        private TimeZoneSetting _timeZone;

        /// <summary>
        /// UTC offset, in the same units as TimeZoneSetting.UtcOffset, that the displayed date/time
        /// is currently expressed in; OnTimeZoneSettingPropertyChanged converts from it and then
        /// replaces it.
        /// </summary>
        private int _oldUtcOffset;
        private bool _allowDateTime;
        private bool _allowTimeZone;

        /// <summary>
        /// Set while a time sent to the marker has not yet been confirmed; cleared by
        /// OnInnerClockChanged or when SetSystemTime throws, and while set CanApplyDateTime is
        /// false.
        /// </summary>
        private bool _isWaitClockChanged;

        /// <summary>編集操作を確定したときに呼出されるアクション</summary>
        internal Action<TimeZoneSetting> EditCommand { private get; set; }

        /// <summary>MarkerClockViewModelの新しいインスタンスを構築します</summary>
        public MarkerClockViewModel()
        {
        }

        /// <inheritdoc/>
        public event CancelEventHandler WindowCloseRequest;

        /// <inheritdoc/>
        public bool IsClosedByPageNavigated => true;

        #region Commands

        /// <summary>PCの日時を反映させるコマンドを取得します</summary>
        public ICommand ApplyPCSettingCommand => this.CreateRelayCommand(ref this._applyPCSettingCommand, p => ApplyPCSetting(), p => CanApplyPCSetting());

        /// <summary>日時を反映させるコマンドを取得します</summary>
        public ICommand ApplyCommand => this.CreateRelayCommand(ref this._applyCommand, p => Apply(), p => CanApply());

        /// <summary>タイムゾーンを選択するコマンドを取得します</summary>
        public ICommand ShowSelectTimeZoneDialogCommand => this.CreateRelayCommand(ref this._showSelectTimeZoneDialogCommand, p => ShowSelectTimeZoneDialog(), p => CanShowSelectTimeZoneDialog());

        /// <summary>ウィンドウを閉じるコマンドを取得します</summary>
        public ICommand CloseCommand => this.CreateRelayCommand(ref this._closeCommand, p => CloseWindow(), p => CanCloseWindow());

        #endregion

        #region Properties for Binding

        /// <summary>日付を取得または設定します</summary>
        public DateTime LocalDate
        {
            get => this._date;
            set { this.SetPropertyValue(value, ref this._date); }
        }

        /// <summary>設定可能な日付の最小値を取得します</summary>
        public DateTime MinDateTime => MarkerClockValidationAttr.MinDateTime;

        /// <summary>設定可能な日付の最大値を取得します</summary>
        public DateTime MaxDateTime => MarkerClockValidationAttr.MaxDateTime;

        /// <summary>時刻を取得または設定します</summary>
        public DateTime LocalTime
        {
            get => this._time;
            set { this.SetPropertyValue(value, ref this._time); }
        }

        /// <summary>設定可能な時刻の最小値を取得します</summary>
        public TimeSpan MinTimeSpan => new TimeSpan(this.MinDateTime.Hour, this.MinDateTime.Minute, this.MinDateTime.Second);

        /// <summary>設定可能な時刻の最大値を取得します</summary>
        public TimeSpan MaxTimeSpan => new TimeSpan(this.MaxDateTime.Hour, this.MaxDateTime.Minute, this.MaxDateTime.Second);

        /// <summary>タイムゾーンを取得または設定します</summary>
        public TimeZoneSetting TimeZone
        {
            get => this._timeZone;
            set { this.SetPropertyValue(value, ref this._timeZone); }
        }

        /// <summary>日時の変更が可能かどうかを示す値を取得します</summary>
        public bool AllowDateTime
        {
            get => this._allowDateTime;
            private set { this.SetPropertyValue(value, ref this._allowDateTime); }
        }

        /// <summary>タイムゾーンの変更が可能かどうかを示す値を取得します</summary>
        public bool AllowTimeZone
        {
            get => this._allowTimeZone;
            private set { this.SetPropertyValue(value, ref this._allowTimeZone); }
        }
        #endregion

        /// <summary>
        /// All three conditions must hold: no pending clock change, CommonFeatures.CanSave(false)
        /// allows it, and the attribute accepts the value.
        /// </summary>
        private bool CanApplyDateTime(DateTime dt)
        {
            return !this._isWaitClockChanged
                && CommonFeatures.CanSave(false)
                && MarkerClockValidationAttr.IsValid(dt);
        }

        /// <summary>
        /// Each failed precondition returns silently, so callers get no indication that nothing was
        /// sent.
        /// </summary>
        private void ApplyDateTime(DateTime dt)
        {
            if (!this.CanApplyDateTime(dt)) return;
            if (!SelectedHostHolder.IsOnline) return;

            // Only a LaserMarker host can take the time; any other selected host type is skipped.
            if (!(SelectedHostHolder.SelectedControlHost is LaserMarker marker)) return;

            // The flag is raised before the call so CanApply turns false immediately; if the call
            // throws, the flag is reset so the dialog is not left blocked, and the exception is
            // not rethrown.
            this._isWaitClockChanged = true;
            try
            {
                marker.SetSystemTime(dt);
            }
            catch
            {
                this._isWaitClockChanged = false;
            }
        }

        /// <summary>
        /// The time zone can be applied only when a setting exists, CanSave(true) allows it, and
        /// the setting reports no error.
        /// </summary>
        private bool CanApplyTimeZone(TimeZoneSetting timeZone)
        {
            return timeZone != null
                && CommonFeatures.CanSave(true)
                && !timeZone.HasError;
        }

        private void ApplyTimeZone(TimeZoneSetting timeZone)
        {
            if (!this.CanApplyTimeZone(timeZone)) return;

            // The same object that was stored by the manager is then passed to EditCommand, if one
            // is set.
            CommonFeatures.MarkingDataManager.SetTimeZone(timeZone, FunctionLimitChecker.Current);
            this.EditCommand?.Invoke(timeZone);
        }

        private bool CanApplyPCSetting()
        {
            // DateTime.Now is re-read on every CanExecute check; the command is enabled if either
            // the time or the time zone could be applied.
            return this.CanApplyDateTime(DateTime.Now)
                || this.CanApplyTimeZone(this.TimeZone);
        }

        private void ApplyPCSetting()
        {
            // Now is captured before the time-zone step, so the time that is sent reflects when
            // the command started.
            DateTime dt = DateTime.Now;

            if (this.AllowTimeZone)
            {
                TimeZoneInfo tzi = TimeZoneInfo.Local;
                // Only the local zone's base offset is taken, converted to whole seconds, so a
                // daylight-saving adjustment is not included; for example, a base offset of +9:00
                // gives 32400.
                this.TimeZone.UtcOffset = (int)tzi.BaseUtcOffset.TotalSeconds;
                this.ApplyTimeZone(this.TimeZone);
            }

            // The date/time is attempted whether or not the time-zone step applied, because each
            // part runs its own checks.
            this.ApplyDateTime(dt);
        }

        private bool CanApply()
        {
            DateTime dt = this.GetDesignedDateTime();

            return this.CanApplyDateTime(dt)
                || this.CanApplyTimeZone(this.TimeZone);
        }

        private void Apply()
        {
            // Uses the date from LocalDate and the time from LocalTime, not the current clock.
            DateTime dt = this.GetDesignedDateTime();

            if (this.AllowTimeZone)
            {
                this.ApplyTimeZone(this.TimeZone);
            }

            this.ApplyDateTime(dt);
        }

        private bool CanShowSelectTimeZoneDialog()
        {
            return this.AllowTimeZone;
        }

        private void ShowSelectTimeZoneDialog()
        {
            using (var vm = new TimeZoneSelectDialogViewModel())
            {
                vm.Initialize();
                // The chosen zone's base offset in seconds is written into this dialog's TimeZone
                // clone; the selection view-model is disposed when the using block ends, after
                // RaiseMessage returns.
                vm.EditCommand = result => { this.TimeZone.UtcOffset = (int)result.BaseUtcOffset.TotalSeconds; };
                var message = new GenericInteractionMessage<object>(vm); // 上記ViewModelを伝達します
                this.RaiseMessage("MK_ShowTimeZoneSelectDialog", message);
            }
        }

        internal void Initialize(DateTime? initialDateTime, TimeZoneSetting timeZone)
        {
            // Date/time editing depends on the online state at initialization; this class does not
            // update AllowDateTime on later connects or disconnects.
            this.AllowDateTime = SelectedHostHolder.IsOnline;
            // With no initial value, the PC's current time is shown, clamped to the valid range.
            this.SetDesignedDateTime(initialDateTime ?? DateTime.Now);

            this.SubscribeHostDisconnected(this.OnHostDisconnected);
            this.SubscribeHostConnected(this.OnHostConnected);

            IControlHost ctrlHost = SelectedHostHolder.SelectedControlHost;
            if (ctrlHost != null)
            {
                // A listener is attached only if a host is selected now; hosts that connect later
                // are picked up by OnHostConnected.
                this.SubscribeInnerClockChanged(ctrlHost);
            }

            bool allowTimeZone = false;
            if (timeZone != null)
            {
                // The time zone is editable only when online or in backup editing, and only if
                // FLK_TIMEZONE is supported. A null timeZone leaves it disabled and TimeZone unset.
                allowTimeZone = (SelectedHostHolder.IsOnline || SelectedHostHolder.IsBackupEdit) && FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_TIMEZONE);
                if (allowTimeZone)
                {
                    // Edits go to the object returned by CreateClone, not to the passed-in
                    // setting.
                    this.TimeZone = timeZone.CreateClone();
                    // The starting offset is recorded so the first offset change can convert the
                    // shown time from it.
                    this._oldUtcOffset = this.TimeZone.UtcOffset;
                    this.SubscribeTimeZoneEvents(this.TimeZone);
                }
            }
            this.AllowTimeZone = allowTimeZone;
        }

        private void SubscribeInnerClockChanged(IControlHost ctrlHost)
        {
            const string key = "LaserMarker_InnerClockChanged";

            // Any listener already stored under this key is removed first, so at most one host is
            // listened to; passing null only unsubscribes.
            this.RemoveTaggedDisposable(key);

            if (ctrlHost != null)
            {
                var listener = EventListenerFactory.CreateInnerClockChangedEventListener(ctrlHost, this.OnInnerClockChanged);
                this.AddTaggedDisposable(key, listener);
            }
        }


        private void OnHostDisconnected(object sender, EventArgs e)
        {
            this.SubscribeInnerClockChanged(null);
        }

        private void OnHostConnected(object sender, HostConnectedEventArgs e)
        {
            if (e.NewHost is IControlHost ctrlHost)
            {
                this.SubscribeInnerClockChanged(ctrlHost);
            }
        }


        private bool CanCloseWindow() => true;

        private void CloseWindow()
        {
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            if (this.WindowCloseRequest != null) this.WindowCloseRequest(sender, e);
        }

        private void OnInnerClockChanged(object sender, InnerClockChangedEventArgs e)
        {
            // A clock report from the marker ends the wait and replaces the fields with the
            // reported time, clamped.
            this._isWaitClockChanged = false;
            this.SetDesignedDateTime(e.NewValue);
        }

        private void SetDesignedDateTime(DateTime dt)
        {
            // Out-of-range values are pinned to the nearest bound, and then the same full value
            // goes to both LocalDate and LocalTime.
            if (dt < this.MinDateTime) dt = this.MinDateTime;
            if (dt > this.MaxDateTime) dt = this.MaxDateTime;

            this.LocalDate = dt;
            this.LocalTime = dt;
        }

        private DateTime GetDesignedDateTime()
        {
            try
            {
                // Takes year, month and day from LocalDate and hour, minute and second from
                // LocalTime; milliseconds are dropped and the kind is Local.
                return new DateTime(this.LocalDate.Year, this.LocalDate.Month, this.LocalDate.Day
                    , this.LocalTime.Hour, this.LocalTime.Minute, this.LocalTime.Second, DateTimeKind.Local);
            }
            catch
            {
                // If the DateTime constructor throws for a combination, MinDateTime is used
                // instead.
                return this.MinDateTime;
            }
        }

        private void SubscribeTimeZoneEvents(TimeZoneSetting setting)
        {
            const string key = "TimeZoneSettingPropertyChanged";

            this.RemoveTaggedDisposable(key);

            var listener = EventListenerFactory.CreatePropertyChangedEventListener(setting, this.OnTimeZoneSettingPropertyChanged, throwIfMarkingData: false);
            if (listener != null)
            {
                this.AddTaggedDisposable(key, listener);
            }
        }

        private void OnTimeZoneSettingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Offset changes are ignored when the time zone is not editable.
            if(this.AllowTimeZone)
            {
                if (sender is TimeZoneSetting setting)
                {
                    // The shown time is converted to UTC with the previous offset and then back to
                    // local time with the new one, so the fields follow the change of zone.
                    DateTime designedDt = this.GetDesignedDateTime();
                    DateTime utcDt = DateTimeHelper.ConvertToUtc(designedDt, this._oldUtcOffset);
                    DateTime newLocalDt = DateTimeHelper.ConvertToLocal(utcDt, setting.UtcOffset);

                    this.SetDesignedDateTime(newLocalDt);
                    // The offset is updated after conversion so the next change starts from this
                    // zone.
                    this._oldUtcOffset = setting.UtcOffset;
                }
            }
        }
    }
}
