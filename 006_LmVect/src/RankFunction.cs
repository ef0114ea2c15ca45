/*
 * Picks the marking text for one rank condition, using a field taken from the parallel input value
 * as an index into that condition's characters. Settings without conditions, or an id past the
 * conditions, give an empty string.
 */
using System;
using System.Linq;

using LmCore.MarkingData;

#nullable restore

namespace LmVect
{
	internal static class RankFunction
	{
		#region Method

		internal static string GetRankString(FunctionRankSetting? rank, int id, int parallel)
		{
			var rankConditionSettings = rank?.RankConditionSettings;
			if (rankConditionSettings == default)
			{
				return string.Empty;
			}
			var rankNumberText = string.Empty;
			if (id < rankConditionSettings.Count)
			{
				var offset = 0;
				if (rank?.ParallelInput == ParallelInputType.FOUR_BITS)
				{
					// Each condition id reads its own field. With FOUR_BITS, parallel 0x52 and id
					// 1 give (0x52>>4)&0xF = 5, which selects MarkingCharacter[5]. Other input
					// types use offset 0.
					offset = (parallel >> (id * 4)) & 0b1111;
				}
				else if (rank?.ParallelInput == ParallelInputType.EIGHT_BITS)
				{
					offset = (parallel >> (id * 8)) & 0b1111_1111;
				}
				var markingCharacter = rankConditionSettings[id].MarkingCharacter;
				rankNumberText = markingCharacter?[offset]?.Data ?? string.Empty;
			}
			return rankNumberText;
		}

		#endregion
	}
}
