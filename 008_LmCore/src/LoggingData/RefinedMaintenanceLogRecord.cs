using System.ComponentModel;
using LmCore.Utility;
using Properties = LmData.Properties;

namespace LmCore.LoggingData
{
    /// <summary>
    /// One row of the operation information (maintenance counters) for binding. The values are
    /// text already formatted by the builder; ResetType names the counter that a reset clears.
    /// </summary>
    public class RefinedMaintenanceLogRecord : ObservableObject
    {
        string _itemName = string.Empty;
        string _currentValue = string.Empty;
        string _threshold = string.Empty;

        internal RefinedMaintenanceLogRecord()
        {
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_OperationInfoItemHeader))]
        public string ItemName
        {
            get => _itemName;
            internal set => this.SetPropertyValue(value, ref _itemName);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_OperationInfoCurrentHeader))]
        public string CurrentValue
        {
            get => _currentValue;
            internal set => this.SetPropertyValue(value, ref _currentValue);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_OperationInfoMtncGuideHeader))]
        public string Threshold
        {
            get => _threshold;
            internal set => this.SetPropertyValue(value, ref _threshold);
        }

        [Browsable(false)]
        public MetricTypeEx ResetType { get; internal set; }
    }
}
