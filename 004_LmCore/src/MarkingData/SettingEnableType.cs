using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
	/// <summary>各設定項目で有効or無効を表す値</summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum SettingEnableType
	{
		/// <summary>無効</summary>
		[LocalizedEnumDisplayName("RES_SettingDisable")]
		Disable,
		/// <summary>有効</summary>
		[LocalizedEnumDisplayName("RES_SettingEnable")]
		Enable
	}
	
}
