namespace LmCore.LoggingData
{
    /// <summary>
    /// 機器保守ログ集合クラス
    /// </summary>
    internal class AggregatedMaintenanceLog
    {
        /// <summary>
        /// 機器保守ログ (CSV形式)
        /// </summary>
        internal MaintenanceLog MaintLog 
        {
            get;
            set;
        }

        /// <summary>
        /// 機器保守ログ (テキスト形式)
        /// </summary>
        internal Utility.PickedSystemConfig NoticeInfo 
        {
            get;
            set;
        }


        /// <summary>
        /// ログがあるか
        /// </summary>
        internal
        bool HasData()
        {
            // Either part alone counts as data; only when both are null is there nothing to
            // export.
            return (this.MaintLog != null) || (this.NoticeInfo != null);
        }
    }
}
