namespace Navi.Process
{
	/// <summary>
	/// 工場出荷値復元対象
	/// </summary>
	internal enum ManufacturedDefaultsRestoreTarget
	{
		/// <summary>
		/// システム予約
		/// </summary>
		SystemReserve,

		/// <summary>
		/// ジャッキアップ
		/// </summary>
		JackUp,

		/// <summary>
		/// ジャッキダウン
		/// </summary>
		JackDown,
	}
}
