using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>ExOutで出力可能なオシレータのエラー信号の設定</summary>
    public enum OscillatorErrorStatus
    {
        /// <summary>
        /// Low意味はhighの時がオシレータエラーあり
        /// </summary>
        [FixedEnumDisplayName("Low", false)]
        Low,
        /// <summary>
        /// High意味はlowの時がオシレータエラーあり
        /// </summary>
        [FixedEnumDisplayName("High", false)]
        High,
    }
}
