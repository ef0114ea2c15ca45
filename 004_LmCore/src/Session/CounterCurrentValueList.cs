/*
 * Holds counter current values indexed by a combined counter ID, and answers each lookup with zero
 * when no value applies. The static Default instance has no list, so every lookup on it yields
 * zero.
 */
using System.Collections.Generic;
using System.Linq;

using model = LmData.Properties.Constants;

namespace LmCore.Session
{
	internal class CounterCurrentValueList
	{
		internal static readonly int NumOfCounter;
		internal const int DefaultValue = 0;

		static CounterCurrentValueList()
		{
			// CounterInfo.ID を添え字にしていたが、品番添え字対応で2倍。
			// IDを合成して格納するようにしたので、CounterInfo.IDができても互換性あり
			NumOfCounter = (model.Default.CounterCountMax * 2);
			// Valid IDs run from 0 to twice CounterCountMax minus one.
			Default = new CounterCurrentValueList(null);
		}

		readonly IList<int> _list;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="list">現在値使用可能な列番のコレクション</param>
		internal CounterCurrentValueList(IEnumerable<int> list)
		{
			// ToList builds a new list, so later changes to the caller's collection do not reach
			// this instance.
			_list = (null != list) ? list.ToList() : null;
		}

		internal static CounterCurrentValueList Default { get; private set; }

		internal int GetValueOrDefault(int id)
		{
			// 値がnullの場合、LMファイルがなかったので、CounterUse属性が無かった。
			// 現在値使用不可でもGetも行うし、現在値使用不可であれば次回起動時もfalse
			// この状態が起らないようにしていたが、
			// LMファイル一式読んで、MarkingDataHandlerを生成する前はカウンタ現在値の索引は作っておらず、
			// 古い情報を参照してしまう設計だった。（Ver.6.2.2.0時点）
			// sessionHelperとの連携で防止している。LMFileRefreshframeでのマーキングファイル再読込で作る。
			// LMFileConfigframeからAltp編集時、40前後の方向だけカウンタを初期化するようにしてカバーした。
			if ( (null == _list)
				|| (0 > id) || (_list.Count <= id) || (NumOfCounter <= id) ) {
				// Reached for a null list, a negative ID, or an ID at or past either the list
				// length or NumOfCounter; for example, a three-item list asked for ID 3 returns 0.
				return CounterCurrentValueList.DefaultValue;
			}

			return _list[id];
		}
	}
}
