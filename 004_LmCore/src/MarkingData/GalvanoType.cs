/*
 * Two-value galvano switch; the type converter shows each value by its fixed display name.
 */
using LmCore.Utility;

namespace LmCore.MarkingData
{
	/// <summary>ガルバノの種類</summary>
	[System.ComponentModel.TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum GalvanoType
	{
		[FixedEnumDisplayName("0", false)]
		OFF = 0,

		[FixedEnumDisplayName("1", false)]
		ON = 1
	}
}
