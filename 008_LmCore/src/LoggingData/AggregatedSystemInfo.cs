/*
 * Groups the system identity, version and laser model records read for one unit; each part is
 * optional and may stay null.
 */
namespace LmCore.LoggingData
{
    /// <summary>
    /// システム情報集合クラス
    /// </summary>
    internal class AggregatedSystemInfo
    {
        /// <summary>
        ///  装置型番、一元管理番号、型式、装置シリアル
        /// </summary>
        internal MarkingData.SystemInfo SystemInfo 
        {
            get;
            set;
        }


        /// <summary>
        /// バージョン情報
        /// </summary>
        internal MarkingData.VersionInfo VersionInfo 
        {
            get;
            set;
        }


        /// <summary>
        /// レーザー機種
        /// </summary>
        internal MarkingData.OscillatorInfo LaserInfo 
        {
            get;
            set;
        }


        /// <summary>
        /// 情報があるか
        /// </summary>
        internal
        bool HasData()
        {
            // Reports data as soon as any one of the three parts is set, so callers must still
            // null-check each property before use.
            return (this.SystemInfo != null) || (this.VersionInfo != null) || (this.LaserInfo != null);
        }
    }
}
