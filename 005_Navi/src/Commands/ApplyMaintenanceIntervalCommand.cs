/*
 * A marker command whose parameter carries a metric item type and an unsigned interval, and which
 * forwards both to the connected host's ApplyMaintenanceInterval. CanOperate accepts only a
 * non-null parameter, only while MarkingDataManager reports admin editing, and only for the
 * AirFilter and EmissionPortCleaning item types. Operate passes the values through unchanged. The
 * parameter class is immutable outside its own constructor, so a markup-created parameter keeps
 * the values it was built with.
 */
using System.Windows.Markup;
using static LmCore.CommonFeatures;
using LmCore.LoggingData;
using LmCore.Session;
using Navi.Utilities;

namespace Navi.Commands
{
    /// <summary>
    /// メンテナンスのしきい値を変えるコマンドのインスタンスを生成する。
    /// </summary>
    /// <example>
    /// 　&lt;MenuItem Header="発振器保守 200MHz 0(未記録) ~(10.0Mhr)" Command="{contents:ApplyMaintenanceIntervalCommand}" CommandParameter="{contents:ApplyMaintenanceIntervalCommandParameter 10e8 0}" />
    /// </example>
    internal class ApplyMaintenanceIntervalCommand : GenericMarkerOperationCommand<ApplyMaintenanceIntervalCommandParameter>
    {
        public ApplyMaintenanceIntervalCommand()
            : base(true)
        {
            AllowableStatus = AllowableStatusType.None;
            ToAllowStandbyOnly();
        }
        protected override bool CanOperate(ApplyMaintenanceIntervalCommandParameter parameter, ObservableHostStatus hostStatus)
        {
            // A null parameter or a session without admin editing disables the command before the
            // item type is looked at.
            if (parameter == null || !MarkingDataManager.IsEditAsAdmin)
                return false;

            MetricTypeEx itemType = parameter.ItemType;

            // Only the air filter and emission port cleaning metrics may have their interval changed.
            switch (itemType)
            {
                case MetricTypeEx.AirFilter:
                case MetricTypeEx.EmissionPortCleaning:
                    return true;
                default:
                    return false;
            }
        }
        protected override void Operate(ApplyMaintenanceIntervalCommandParameter parameter, ObservableHostStatus hostStatus)
        {
            // When ControlHost is null the call is skipped silently, so Operate then has no effect
            // and reports nothing.
            hostStatus.ControlHost?.ApplyMaintenanceInterval(parameter.ItemType, parameter.Interval);
        }
    }
    /// <summary>
    /// コマンドのパラメータを表すクラス。
    /// </summary>
    internal class ApplyMaintenanceIntervalCommandParameter
    {
        /// <summary>
        /// No range check is made, so any uint, 0 included, reaches the host as given.
        /// </summary>
        public ApplyMaintenanceIntervalCommandParameter(MetricTypeEx itemType, uint interval)
        {
            ItemType = itemType;
            Interval = interval;
        }

        /// <summary>
        /// コマンドを実行する項目の種類。
        /// </summary>
        public MetricTypeEx ItemType { get; private set; }

        /// <summary>
        /// Passed as-is to ApplyMaintenanceInterval; this class fixes no unit for it.
        /// </summary>
        public uint Interval { get; private set; }
    }
}
