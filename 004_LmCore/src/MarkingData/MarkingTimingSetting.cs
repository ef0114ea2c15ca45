using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>「レーザーマーキング条件アイテム」に設定されている「マーキングタイプ」を分類する列挙型です。</summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum MarkingTimingSetting
    {
        /// <summary>[通常(Normal)] マーキングタイミングを意味します。</summary>
        [LocalizedEnumDisplayName("MarkingNormalName")]
        Normal,
        /// <summary>[成立不良(Bad)] マーキングタイミングを意味します。</summary>
        [LocalizedEnumDisplayName("MarkingBadName")]
        Bad,
    }
}
