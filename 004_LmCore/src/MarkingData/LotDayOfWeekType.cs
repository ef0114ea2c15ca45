using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
	/// <summary>曜日を扱うファンクションコードのグループを除外する設定</summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum LotDayOfWeekType : byte
	{

		/// <summary>日曜日</summary>
		[LocalizedEnumDisplayName("Sunday")]
		Sunday,

		/// <summary>月曜日</summary>
		[LocalizedEnumDisplayName("Monday")]
		Monday,

		/// <summary>火曜日</summary>
		[LocalizedEnumDisplayName("Tuesday")]
		Tuesday,

		/// <summary>水曜日</summary>
		[LocalizedEnumDisplayName("Wednesday")]
		Wednesday,

		/// <summary>木曜日</summary>
		[LocalizedEnumDisplayName("Thursday")]
		Thursday,

		/// <summary>金曜日</summary>
		[LocalizedEnumDisplayName("Friday")]
		Friday,

		/// <summary>土曜日</summary>
		[LocalizedEnumDisplayName("Saturday")]
		Saturday,

		/// <summary>未設定</summary>
		[LocalizedEnumDisplayName("NoSetting")]
		None
	}
}
