namespace Navi.Process
{
	/// <summary>
	/// マーキングデータ絞り込み処理プロセストークン
	/// </summary>
	internal enum MarkingDataFilteringProcessToken
	{
		/// <summary>
		/// 完了確認
		/// </summary>
		Confirm,
	}
}
