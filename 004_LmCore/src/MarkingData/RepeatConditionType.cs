using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>リセットの間隔</summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum RepeatConditionType : byte
    {
        /// <summary>日　：　00時00分00秒にリセットになります</summary>
        [LocalizedEnumDisplayName("毎日")]
        EveryDay,

        /// <summary>週　：　月曜日の00時00分00秒に リセットになります</summary>
        [LocalizedEnumDisplayName("毎週")]
        EveryWeek,

        /// <summary>月　：　1日の00時00分00秒に リセットになります</summary>
        [LocalizedEnumDisplayName("毎月")]
        EveryMonth,

        /// <summary>年　：　１月の1日00時00分00秒に リセットになります</summary>
        [LocalizedEnumDisplayName("毎年")]
        EveryYear,
    }
}
