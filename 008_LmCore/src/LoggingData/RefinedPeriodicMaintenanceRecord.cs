/*
 * A bindable row that this assembly fills through internal setters. Each displayed property stores
 * its value through SetPropertyValue into its backing field, and takes its column header from the
 * resource key named in LocalizedDisplayName. ItemType, ResetType and Interval are kept out of
 * property-based displays by Browsable(false).
 */
using System.ComponentModel;
using LmCore.Utility;
using Properties = LmData.Properties;

namespace LmCore.LoggingData
{
    /// <summary>
    /// One row of the periodic maintenance (air filter, emission port) for binding: whether its
    /// notice is enabled, the next-maintenance message and the last maintenance date. Interval is
    /// the notice cycle in seconds.
    /// </summary>
    public class RefinedPeriodicMaintenanceRecord : ObservableObject
    {
        /// <summary>
        /// Strings start empty rather than null, so an unset column shows blank text.
        /// </summary>
        string _itemName = string.Empty;
        bool _isEnabled;
        string _message = string.Empty;
        string _prevDate = string.Empty;

        /// <summary>
        /// Internal, so only this assembly and its friend assemblies create rows.
        /// </summary>
        internal RefinedPeriodicMaintenanceRecord()
        {
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_MaintenanceItemHeader))]
        public string ItemName
        {
            get => _itemName;
            internal set => this.SetPropertyValue(value, ref _itemName);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_MaintenanceAnnouncementHeader))]
        public bool IsEnabled
        {
            get => _isEnabled;
            internal set => this.SetPropertyValue(value, ref _isEnabled);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_MaintenanceNextMtncHeader))]
        public string Message
        {
            get => _message;
            internal set => this.SetPropertyValue(value, ref _message);
        }

        [LocalizedDisplayName(nameof(Properties.Resources.RES_MaintenanceLastMtncHeader))]
        public string PrevDate
        {
            get => _prevDate;
            internal set => this.SetPropertyValue(value, ref _prevDate);
        }

        /// <summary>
        /// RefinedPeriodicMaintenanceBuilder sets this and ResetType to the same value.
        /// </summary>
        [Browsable(false)]
        public MetricTypeEx ItemType { get; internal set; }

        [Browsable(false)]
        public MetricTypeEx ResetType { get; internal set; }

        [Browsable(false)]
        public uint Interval { get; internal set; }
    }
}
