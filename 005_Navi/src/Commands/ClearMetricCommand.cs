/*
 * Clears the maintenance log for one metric type on the control host. It runs in Standby only,
 * under the default error rejection. The command is enabled only when the type maps to at least
 * one metric type and admin editing is active.
 */
using static VeltaLor.Datalink;
using static LmCore.CommonFeatures;
using LmCore.LoggingData;

namespace Navi.Commands
{
    /// <summary>
    /// 交換部品メトリック取得履歴をクリアする
    /// </summary>
    public class ClearMetricCommand
        : GenericMarkerOperationCommand<MetricTypeEx>
    {
        public ClearMetricCommand()
            : base(true)
        {
            this.AllowableStatus = AllowableStatusType.None;
            this.ToAllowStandbyOnly();
        }

        protected override bool CanOperate(MetricTypeEx parameter, Navi.Utilities.ObservableHostStatus hostStatus)
        {
            // A null or empty mapping means there is nothing to clear, so the command stays
            // disabled.
            var metricTypes = parameter.ToMetricTypes();
            if (metricTypes is null || metricTypes.Length == 0)
                return false;

            return MarkingDataManager.IsEditAsAdmin;
        }

        protected override void Operate(MetricTypeEx parameter, Navi.Utilities.ObservableHostStatus hostStatus)
        {
            hostStatus.ControlHost?.ClearMaintenanceLog(parameter);
        }
    }
}
