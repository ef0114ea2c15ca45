using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
	/// <summary>
	/// 打点の照射時間単位を表現する単位
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum RadiationTimeUnitOptions
	{
		/// <summary>単位はms(ミリ秒)</summary>
		[FixedEnumDisplayName("ms", false)]
		Milliseconds,
		/// <summary>単位はs(秒)</summary>
		[FixedEnumDisplayName("s",false)]
		Seconds,
		/// <summary>単位はmin(分)</summary>
		[FixedEnumDisplayName("min",false)]
		Minutes,
		/// <summary>単位はh(時間)</summary>
		[FixedEnumDisplayName("h",false)]
		Hours,
		/// <summary>
		/// Unit is µs (microseconds), the unit of the times in legacy ZLM files.
		/// </summary>
		[FixedEnumDisplayName("µs", false)]
		Microseconds,
	}
}
