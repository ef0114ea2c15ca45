namespace LmCore.MarkingData
{
	/// <summary>外部制御のRunオプション設定</summary>
	public enum RunOptionType
	{
		/// <summary>Runオプションを有効にする</summary>
		ENABLE,
		/// <summary>Runオプションを無効にする</summary>
		DISABLE
	}
}
