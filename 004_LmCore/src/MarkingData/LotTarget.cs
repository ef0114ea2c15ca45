/*
 * Two lot start targets: a period date or a counter.
 */
namespace LmCore.MarkingData
{
	/// <summary>Lotファンクションの開始指定</summary>
	public enum LotTarget
	{
		PERIOD_DATE,

		COUNTER,
	}

}
