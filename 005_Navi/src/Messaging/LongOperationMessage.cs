namespace Navi.Messaging
{
	/// <summary>
	/// 長時間処理を行う際の長時間処理オペレーションメッセージ ( 主に非同期通信を行う際の同期機構による待機メッセージ用 )
	/// </summary>
	public delegate void LongOperationEndAction(object result);

	/// <summary>
	/// ＵＩ上、長時間処理を行うメッセージ
	/// </summary>
	public delegate void LongOperationStartAction(LongOperationEndAction endOperation);
}
