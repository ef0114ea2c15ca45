/*
 * Edits a single maintenance interval, either air filter replacement or emission port cleaning,
 * and applies it through the ApplyMaintenanceIntervalCommand taken from MarkerOperationCommands.
 * The caller constructs the editor, assigns ApplyCompletedAction and calls Initialize. Until both
 * are done, CanApply returns false. Apply does not close the window itself. Closing happens when
 * the command reports that it operated: the completion action runs, and a close is requested with
 * Cancel false. Close requests a close with Cancel true instead.
 */
using System;
using System.Windows.Input;

using Livet.Commands;

using LmCore.LoggingData;

using Navi.Commands;
using Navi.Utilities;

using LmData.Properties;

namespace Navi.ViewModels
{
    public class MaintenanceIntervalEditorViewModel : ViewModelBase, IWindowCloseRequester
    {
        public event System.ComponentModel.CancelEventHandler WindowCloseRequest;

        public bool IsClosedByPageNavigated { get { return true; } }

        private readonly MetricTypeEx _itemType;
        private readonly string _itemName = string.Empty;

        private readonly uint _defaultInterval;
        /// <summary>
        /// These initializers are always replaced by the constructor arguments.
        /// </summary>
        private readonly uint _minInterval = 1;
        private readonly uint _maxInterval = (uint)int.MaxValue;

        private uint _interval;

        internal MaintenanceIntervalEditorViewModel(MetricTypeEx itemType, uint defaultInterval, uint minInterval, uint maxInterval, bool allow3dMarking)
        {
            _itemType = itemType;
            // The label depends on the item type and, for emission port cleaning, on
            // allow3dMarking.
            _itemName = GetItemName(itemType, allow3dMarking);

            _defaultInterval = defaultInterval;

            _minInterval = minInterval;
            _maxInterval = maxInterval;
        }

        private static string GetItemName(MetricTypeEx itemType, bool allow3dMarking)
        {
            switch (itemType)
            {
                case MetricTypeEx.AirFilter:
                    return LmData.Properties.Resources.RES_AirFiltersReplacementInterval;

                case MetricTypeEx.EmissionPortCleaning:
                    {
                        if (allow3dMarking == false)
                        {
                            return LmData.Properties.Resources.RES_EmissionPortCleaningIntervalPrompt;
                        }

                        return LmData.Properties.Resources.RES_EmissionPortProtectionGlassCleaningIntervalPrompt;
                    }
            }

            // Any item type other than the two handled cases gets an empty label.
            return string.Empty;
        }

        public string ItemName { get { return this._itemName; } }

        /// <summary>
        /// The bounds are exposed for the view; the Interval setter does not clamp to them.
        /// </summary>
        public uint MinInterval { get { return this._minInterval; } }
        public uint MaxInterval { get { return this._maxInterval; } }

        public uint Interval
        {
            get { return this._interval; }

            set
            {
                this.SetPropertyValue(value, ref this._interval, nameof(this.Interval));
            }
        }

        private ICommand _setDefaultIntervalCommand;
        public ICommand SetDefaultIntervalCommand
        {
            get
            {
                return CreateRelayCommand(ref _setDefaultIntervalCommand,
                    p => SetDefaultInterval(),
                    p => CanSetDefaultInterval());
            }
        }

        private bool CanSetDefaultInterval() { return true; }

        /// <summary>
        /// Restores the default passed to the constructor, not the value given to Initialize.
        /// </summary>
        private void SetDefaultInterval()
        {
            if (CanSetDefaultInterval() == false)
            {
                return;
            }

            this.Interval = this._defaultInterval;
        }


        private ICommand _applyCommand;
        public ICommand ApplyCommand
        {
            get
            {
                return CreateRelayCommand(ref _applyCommand,
                    p => Apply(),
                    p => CanApply());
            }
        }

        private ICommand _closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                return CreateRelayCommand(ref _closeCommand,
                    p => Close());
            }
        }

        internal Action ApplyCompletedAction { private get; set; }

        /// <summary>
        /// Initialize must run before Apply can be enabled, because it creates the command that
        /// CanApply checks.
        /// </summary>
        internal void Initialize(uint interval)
        {
            this.Interval = interval;

            this._applyIntervalCommand = CreateApplyIntervalCommand();
        }

        private System.Windows.Input.ICommand _applyIntervalCommand;
        private System.Windows.Input.ICommand CreateApplyIntervalCommand()
        {
            ApplyMaintenanceIntervalCommand command = MarkerOperationCommands.GetInstance().GetCommand<ApplyMaintenanceIntervalCommand>();
            // The fixed tag lets a repeated Initialize remove the earlier subscription before
            // adding a new one, so the handler is never attached twice.
            string tag = $"{nameof(ApplyMaintenanceIntervalCommand)}_Operated";
            this.RemoveTaggedDisposable(tag);
            this.AddTaggedDisposable(tag, command.SubscribeOperated(this.OnApplyMaintenanceIntervalCommandOperated));

            return command;
        }

        private void OnApplyMaintenanceIntervalCommandOperated(object sender, MarkerOperationCommandOperatedEventArgs e)
        {
            // Only an ApplyMaintenanceIntervalCommand sender triggers completion. The completion
            // action runs before the close request.
            if (sender is ApplyMaintenanceIntervalCommand)
            {
                this.ApplyCompletedAction?.Invoke();

                this.RaiseWindowCloseRequest(this, new System.ComponentModel.CancelEventArgs(false));
            }
        }

        /// <summary>
        /// The parameter is rebuilt from the current item type and Interval each time. The final
        /// decision belongs to the shared command's CanExecute.
        /// </summary>
        private bool CanApply()
        {
            if (this._applyIntervalCommand is null)
            {
                return false;
            }

            if (this.ApplyCompletedAction is null)
            {
                return false;
            }

            var param = new ApplyMaintenanceIntervalCommandParameter(this._itemType, this.Interval);

            return this._applyIntervalCommand.CanExecute(param);
        }

        private void Apply()
        {
            if (this.CanApply() == false)
            {
                return;
            }

            var param = new ApplyMaintenanceIntervalCommandParameter(this._itemType, this.Interval);
            // The window stays open here. It closes later, from
            // OnApplyMaintenanceIntervalCommandOperated.
            this._applyIntervalCommand?.Execute(param);
        }

        private void Close()
        {
            // Cancel is true here, unlike the false used after a completed apply.
            this.RaiseWindowCloseRequest(this, new System.ComponentModel.CancelEventArgs(true));
        }

        private void RaiseWindowCloseRequest(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.WindowCloseRequest?.Invoke(sender, e);
        }
    }
}
