/*
 * Turns a maintenance notice on or off on the control host for one item type. The type and the
 * on/off flag travel together in a small parameter object. The command runs only in Standby with
 * no extra status allowances and needs admin editing. It accepts only two item types; a null
 * parameter or any other type leaves it disabled.
 */
using static LmCore.CommonFeatures;
using LmCore.LoggingData;

namespace Navi.Commands
{
    internal class ApplyMaintenanceNoticeEnabledCommand
        : GenericMarkerOperationCommand<ApplyMaintenanceNoticeEnabledCommandParameter>
    {
        public ApplyMaintenanceNoticeEnabledCommand()
            : base(true)
        {
            this.AllowableStatus = AllowableStatusType.None;
            this.ToAllowStandbyOnly();
        }

        protected override bool CanOperate(ApplyMaintenanceNoticeEnabledCommandParameter parameter, Navi.Utilities.ObservableHostStatus hostStatus)
        {
            // Rejecting null here lets Operate read the parameter's members without its own null
            // check, because Execute calls CanExecute first.
            if (parameter is null || !MarkingDataManager.IsEditAsAdmin)
                return false;

            var itemType = parameter.ItemType;
            // Only EmissionPortCleaning and AirFilter notices can be toggled. Every other item type
            // leaves the command disabled.
            switch (itemType)
            {
            case MetricTypeEx.EmissionPortCleaning:
            case MetricTypeEx.AirFilter:
                return true;
            }

            return false;
        }

        protected override void Operate(ApplyMaintenanceNoticeEnabledCommandParameter parameter, Navi.Utilities.ObservableHostStatus hostStatus)
        {
            hostStatus?.ControlHost?.ApplyMaintenanceNoticeEnabled(parameter.ItemType, parameter.IsEnabled);
        }
    }

    /// <summary>
    /// Parameter object for the command above; only its constructor sets the item type and flag.
    /// </summary>
    internal class ApplyMaintenanceNoticeEnabledCommandParameter
    {
        public ApplyMaintenanceNoticeEnabledCommandParameter(MetricTypeEx itemType, bool isEnabled)
        {
            this.ItemType = itemType;
            this.IsEnabled = isEnabled;
        }

        public MetricTypeEx ItemType { get; private set; }
        public bool IsEnabled { get; private set; }
    }
}
