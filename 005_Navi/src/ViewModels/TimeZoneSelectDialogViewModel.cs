using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using LmCore.Utility;

namespace Navi.ViewModels
{
    /// <summary>
    /// Dialog view model that lists the time zones found on this machine, sorted by base UTC offset
    /// with localized names. Apply passes the chosen TimeZoneInfo to EditCommand and then asks the
    /// owner to close the window.
    /// </summary>
    public class TimeZoneSelectDialogViewModel : ViewModelBase, IWindowCloseRequester
    {
        private ICommand _applyCommand;
        private ICommand _cancelCommand;
        private static readonly IDictionary<string, string> TimeZoneResourceKeys;

        // Display timezone data.
        // Key : TimeZoneInfo.Id , Value : Display timezone name.
        private IDictionary<string, string> _timeZoneDispNames;

        // Display timezones.
        private IEnumerable<string> _dispTimeZones;

        // Selected timezone.
        private string _selectedTimeZone;

        /// <summary>
        /// Built once and shared by every instance. Keys are TimeZoneInfo ids and values are
        /// resource keys for the localized names.
        /// </summary>
        static TimeZoneSelectDialogViewModel()
        {
            TimeZoneResourceKeys = TimeZoneHelper.CreateTimeZoneInfoIdList();
        }

        public TimeZoneSelectDialogViewModel()
        {
        }

        #region Property

        // Whether closed by page navigated.
        // ( Implements IWindowCloseRequester interface. )
        public bool IsClosedByPageNavigated => true;

        // Whether window is closed.
        // ( NOTICE : Implements IWindowCloseRequester interface. )
        public event CancelEventHandler WindowCloseRequest;

        // Request command for setting operation.
        // ( This has to be fed by outside when Initializing this class. )
        public Action<TimeZoneInfo> EditCommand { private get; set; }

        // Request cancel command.
        public ICommand CancelCommand
        {
            get
            {
                return this.CreateRelayCommand(ref this._cancelCommand
                    , p => this.Cancel());
            }
        }

        // Request apply command.
        public ICommand ApplyCommand
        {
            get
            {
                return this.CreateRelayCommand(ref this._applyCommand
                    , p => this.Apply()
                    , p => this.CanApply());
            }
        }

        // Display timezones.
        public IEnumerable<string> DispTimeZones
        {
            get => this._dispTimeZones;
            set
            {
                this.SetPropertyValue(value, ref this._dispTimeZones);
            }
        }

        // Selected timezone.
        public string SelectedTimeZone
        {
            get => this._selectedTimeZone;
            set
            {
                this.SetPropertyValue(value, ref this._selectedTimeZone);
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Call this before the dialog is used, because _timeZoneDispNames is only filled here. If
        /// the PC zone is not in the list, the default pair gives a null Value, so nothing is
        /// selected and Apply stays disabled.
        /// </summary>
        public void Initialize()
        {
            // Create display timezone.
            this.CreateDispTimeZones();

            // Set pc timezone on initial selected item.
            var pcTimeZoneId = TimeZoneInfo.Local.Id;
            this.SelectedTimeZone = this._timeZoneDispNames
                .FirstOrDefault(item => item.Key == pcTimeZoneId)
                .Value;
        }

        // Cancel closed.
        private void Cancel()
        {
            // Cancel passes arguments with Cancel set to false, while Apply passes null, so close
            // handlers must accept both.
            var cancelArgs = new CancelEventArgs(false);
            this.RaiseWindowCloseRequest(this, cancelArgs);
        }

        // Whether apply command is available.
        private bool CanApply()
        {
            // The owner must set EditCommand, or Apply is never enabled.
            return (this.SelectedTimeZone != null)
                && (this.EditCommand != null);
        }

        // Apply command.
        private void Apply()
        {
            // Past this guard, the selected display name is mapped back to its id. This relies on
            // every display name in _timeZoneDispNames being distinct.
            if (this.CanApply() == false)
            {
                return;
            }

            // Get system timezone-id form display model.
            var systemTimeZoneId = this._timeZoneDispNames
                .FirstOrDefault(item => item.Value == this.SelectedTimeZone)
                .Key;

            // Generate selected timezone info.
            var selectedTimeZone = TimeZoneInfo
                .FindSystemTimeZoneById(systemTimeZoneId);

            // Execute command.
            this.EditCommand(selectedTimeZone);

            // Close window.
            this.RaiseWindowCloseRequest(this, null);
        }

        // Raise window close event. (sender is NOT 'this' but calling owner.)
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            // If nothing has subscribed, the request is silently dropped.
            this.WindowCloseRequest?.Invoke(sender, e);
        }

        // Create display timezones.
        private void CreateDispTimeZones()
        {
            // The list and the dictionary are filled in the same loop, so DispTimeZones keeps the
            // sorted offset order.
            var timeZoneNames = new List<string>();
            var timeZoneNameHash = new Dictionary<string, string>();

            // Gets a list of existing TimeZone structures.
            var allTimeZones = new List<TimeZoneInfo>(); 
            foreach (var item in TimeZoneResourceKeys)
            {
                // Ids that cannot be found on this machine make the lookup throw. They are
                // skipped, so those zones never appear.
                try
                {
                    var matchTimeZone = TimeZoneInfo.FindSystemTimeZoneById(item.Key);
                    allTimeZones.Add(matchTimeZone);
                }
                catch
                {
                    // Do nothing.
                }
            }

            // Sort the UTC difference in ascending order.
            allTimeZones.Sort((item1, item2) =>
            {
                // Only BaseUtcOffset is compared, and List.Sort is not stable, so zones with equal
                // offsets may appear in any order among themselves.
                return item1.BaseUtcOffset.CompareTo(item2.BaseUtcOffset);
            });

            // A time zone that can be linked with the UTC time resource is configured.
            foreach (var timeZone in allTimeZones)
            {
                // Extract (UTC+hh:mm) from the displayName acquired by TimeZoneInfo.DisplayName.
                var targetName = "";
                // For example, "(UTC+09:00) Osaka, Sapporo, Tokyo" yields "(UTC+09:00)". A name
                // without a digit before the closing parenthesis, such as "(UTC) Coordinated
                // Universal Time", gives no match and falls back to "(UTC)".
                var utcMatch = System.Text.RegularExpressions.Regex.Match(
                                            timeZone.DisplayName,
                                            @"\(UTC.+[0-9]\)",
                                            System.Text.RegularExpressions.RegexOptions.None);
                targetName = utcMatch.ToString();
                if (string.IsNullOrEmpty(targetName))
                {
                    targetName = "(UTC)";
                }

                // The display name of the wide character corresponding 
                // to TimeZoneInfo.Id is acquired from a wide resource.
                var alternateKey = string.Empty;
                // Only zones whose Id is a key in the resource list get a display entry.
                if (TimeZoneResourceKeys.TryGetValue(timeZone.Id, out alternateKey))
                {
                    var wideCharTimeName = StringHelper.FindStringResource(alternateKey, false);
                    // The final name is the offset prefix, a space, and the localized text, for
                    // example "(UTC+09:00)" followed by the resource string.
                    var finalTimeZoneName = targetName + " " + wideCharTimeName;
                    timeZoneNames.Add(finalTimeZoneName);

                    // Register a set of TimeZoneInfo.Id and display name in the dictionary.
                    timeZoneNameHash.Add(timeZone.Id, finalTimeZoneName);
                }
            }

            // Set display timezone.
            this.DispTimeZones = timeZoneNames;
            this._timeZoneDispNames = timeZoneNameHash;
        }

        #endregion
    }
}
