namespace LmCore.MarkingData
{
	/// <summary>リソース種類を表す値</summary>
	public enum ResourceType
	{
		/// <summary>ロゴ</summary>
		Logo,
		/// <summary>フォント</summary>
		Font,
		/// <summary>スクリプト</summary>
		Script,
		/// <summary>その他</summary>
		Other,

		/// <summary>
		/// AlSetting comes last, after Other, with the implicit value 4.
		/// </summary>
		AlSetting,

		/// <summary>Default resource.</summary>
		Default,

		/// <summary>Local resource.</summary>
		Local,

		/// <summary>Marking data resource.</summary>
		MarkingData,

		/// <summary>Alt XYP information resource.</summary>
		AltXypInfo,

		/// <summary>UPdvs4 resource.</summary>
		UPdvs4,

		/// <summary>FSYS resource.</summary>
		FSYS,

		/// <summary>Setting table resource.</summary>
		SetTable,
	}
}
