/*
 * Declares enums for the data access role, for whether deserialization reads local or external
 * data, and for the parts of a date offered through a sorted display list.
 */
using System.ComponentModel;
using Properties = LmData.Properties;

#pragma warning disable 1591
namespace LmCore.Utility
{
	/// <summary>
	/// ADMIN is 0 and the rest follow: OPERATOR 1, UNKNOWN 2, External 3. Appending new members
	/// keeps these numbers.
	/// </summary>
	public enum DataAccessMode
	{
		ADMIN = 0,
		OPERATOR,
		UNKNOWN,
		/// <summary>External.</summary>
		External,
	};

	public enum DeserializationUsage
	{
		LocalData = 0,
		ExternalData = 1,
	}

	[TypeConverter(typeof(SortedEnumDisplayNameConverter))]
	public enum DateParts
	{
		[LocalizedEnumDisplayName( nameof( Properties.Resources.DateUnitYearName ), 0 )]		Year = 0x00,
		/// <summary>
		/// EraYear keeps slot 1 but is hidden by Browsable(false), so Month stays 2 and later parts
		/// keep their numbers.
		/// </summary>
		[LocalizedEnumDisplayName( nameof( Properties.Resources.DateUnitEraYearName ) )]		[Browsable( false )]EraYear,
		[LocalizedEnumDisplayName( nameof( Properties.Resources.DateUnitMonthName ) )]			Month,
		[LocalizedEnumDisplayName( nameof( Properties.Resources.DateUnitDayName ) )]			Day,
		[LocalizedEnumDisplayName( nameof( Properties.Resources.DateUnitHour24Name ) )]			Hour24,
		[LocalizedEnumDisplayName( nameof( Properties.Resources.DateUnitHour12Name ) )]			Hour12,
		[LocalizedEnumDisplayName( nameof( Properties.Resources.DateUnitAmPmName ) )]			AmPm,
		[LocalizedEnumDisplayName( nameof( Properties.Resources.DateUnitMinName ) )]			Minute,
		[LocalizedEnumDisplayName( nameof( Properties.Resources.DateUnitSecondName ) )]			Second,
		[LocalizedEnumDisplayName( nameof( Properties.Resources.DateUnitWeekName ) )]			Week,
		[LocalizedEnumDisplayName( nameof( Properties.Resources.DateUnitDayOfYearName ) )]		DayOfYear,
		/// <summary>
		/// WeekBasedYear is 11 and tagged FLK_FEATURE_V1301_1. Apart from Year, it is the only
		/// member given an extra order argument.
		/// </summary>
		[TargetFunctionLimits(MarkingData.FunctionLimitKeys.FLK_FEATURE_V1301_1)]	
		[LocalizedEnumDisplayName( nameof( Properties.Resources.RES_WeekBasedYear ), 1 )]		WeekBasedYear,		// ISO8601の週番号ベースの年
		/// <summary>End of month.</summary>
		EndOfMonth,
	}
}
