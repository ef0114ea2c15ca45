/*
 * Byte-backed set of lot change cycles, displayed through a sorting display-name converter. Most
 * members carry localized names, and the last three members carry none.
 */
using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
	/// <summary>Lotファンクションに設定する変化周期を表します。</summary>
	[TypeConverter(typeof(SortedEnumDisplayNameConverter))]
	public enum LotUnitType : byte
	{
		/// <summary>
		/// Only YEAR and WEEK_BASED_YEAR pass an explicit sort number, 0 and 1. Every other
		/// localized member passes none.
		/// </summary>
		[LocalizedEnumDisplayName("LotUnitYName", 0)]
		YEAR,

		[LocalizedEnumDisplayName("LotUnitMonName")]
		MONTH,

		[LocalizedEnumDisplayName("LotUnitDName")]
		DAY,

        [LocalizedEnumDisplayName("LotUnitYMName")]
        YEAR_MONTH,

        [LocalizedEnumDisplayName("LotUnitMDName")]
        MONTH_DAY,

        [LocalizedEnumDisplayName("LotUnitDayofWeekName")]
        DAY_OF_WEEK,


        [LocalizedEnumDisplayName("LotUnitHName")]
        HOUR,

        [LocalizedEnumDisplayName("LotUnitMinName")]
        MINUTE,

        [LocalizedEnumDisplayName("LotUnitHrMinName")]
        HOUR_MIN,

        [LocalizedEnumDisplayName("LotUnitWName")]
        WEEK,
        /// <summary>
        /// This is the only member in this enum gated by a function-limit attribute.
        /// </summary>
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1301_1)]
        [LocalizedEnumDisplayName("RES_WeekBasedYear", 1)]
        WEEK_BASED_YEAR,

        /// <summary>No unit.</summary>
        None,

        /// <summary>Second digit of the year.</summary>
        SecondDigitYear,

        /// <summary>Year, month and day.</summary>
        YMD,
    }
}
