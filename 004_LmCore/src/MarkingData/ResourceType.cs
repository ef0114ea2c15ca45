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

		/// <summary>UPdvs4 resource.</summary>
		UPdvs4,
	}
}
