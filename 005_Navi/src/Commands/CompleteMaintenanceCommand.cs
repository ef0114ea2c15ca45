/*
 * Marks maintenance complete for one metric type on the control host. It runs in Standby only,
 * under the default error rejection. The command is enabled only when the type maps to at least
 * one metric type and admin editing is active.
 */
using static VeltaLor.Datalink;
using static LmCore.CommonFeatures;
using LmCore.LoggingData;

namespace Navi.Commands
{
    public class CompleteMaintenanceCommand
        : GenericMarkerOperationCommand<MetricTypeEx>
    {
        public CompleteMaintenanceCommand()
            : base(true)
        {
            this.AllowableStatus = AllowableStatusType.None;
            this.ToAllowStandbyOnly();
        }

        protected override bool CanOperate(MetricTypeEx parameter, Navi.Utilities.ObservableHostStatus hostStatus)
        {
            var metricTypes = parameter.ToMetricTypes();
            // A null or empty mapping leaves no metric to complete, so the command stays disabled.
            if (metricTypes is null || metricTypes.Length == 0)
                return false;

            return MarkingDataManager.IsEditAsAdmin;
        }

        protected override void Operate(MetricTypeEx parameter, Navi.Utilities.ObservableHostStatus hostStatus)
        {
            hostStatus.ControlHost?.CompleteMaintenance(parameter);
        }
    }
}
