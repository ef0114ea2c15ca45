using System;

namespace Navi.Commands
{
	/// <summary>
	/// データロード可能状態? / リモート可能状態? / 加工可能状態? / 手動調整中? などのステータスを示す
	/// 戻り値の論理和にて他のステータスと重複して戻す事もあり
	/// </summary>
	[Flags]
	public enum AllowableStatusType
	{
		/// <summary>
		/// 無し（ Ready 状態等 ）
		/// </summary>
		None = (0),

		/// <summary>
		/// データロード中
		/// </summary>
		DataLoad = (1 << 0),

		/// <summary>
		/// リモート制御中
		/// </summary>
		Remote = (1 << 1),

		/// <summary>
		/// リストア／バックアップ中
		/// </summary>
		BackupRestore = (1 << 2),

		/// <summary>
		/// 加工モード
		/// </summary>
		Kado = (1 << 3),

		/// <summary>
		/// オール
		/// </summary>
		All = (DataLoad | Remote | BackupRestore | Kado),
	}
}
