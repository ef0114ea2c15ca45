/*
 * Expands a set of referenced function-setting flags so that it also covers the settings those
 * references depend on. Resolve gathers lot and counter settings from the given marking file and
 * its parent RootFile. It first adds the limit date or counter that each referenced lot targets,
 * then follows each flagged counter's count-source chain and adds every counter reached.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 参照している機能設定を解決する方法を提供します。
    /// </summary>
    internal class ReferencedFuncSettingResolver
    {
        /// <summary>
        /// 指定したフラグに設定されているIDを元に、関連している全機能設定をフラグに設定して返却します。
        /// </summary>
        /// <param name="refFlags">フラグ。</param>
        /// <param name="targetFile">解決を行うマーキングファイル。</param>
        /// <returns>解決された機能設定のフラグ。</returns>
        internal ReferencedFuncSettingFlags Resolve(ReferencedFuncSettingFlags refFlags, MarkingFile targetFile)
        {
            ThrowIf.Null(targetFile, nameof(targetFile));

            var root = targetFile.GetParent<RootFile>();

            // Lots and counters defined on the file and on its root are searched together, so a
            // flagged ID can match a setting at either level.
            var lots = targetFile.FindLots(false).Union(root.FindLots(false));
            var resLot = this.ResolveLotRelated(refFlags, lots);

            var counters = targetFile.FindCounters(false).Union(root.FindCounters(false));
            // Counter resolution takes the lot result as input, so a counter added because a lot
            // targets it also has its source chain followed.
            var resCnt = this.ResolveCntRelated(resLot, counters);

            return resCnt;
        }

        private ReferencedFuncSettingFlags ResolveLotRelated(
            ReferencedFuncSettingFlags refFlags,
            IEnumerable<FunctionLotSetting> lots)
        {
            var result = refFlags;

            foreach (var id in ToLotIds(refFlags))
            {
                var target = lots.FirstOrDefault(s => s.ID == id);
                // A flagged ID with no matching lot is ignored.
                if (target == null)
                {
                    continue;
                }

                // 参照フラグへ変換しておく。
                switch (target.LotTargetType)
                {
                    case LotTarget.PERIOD_DATE:
                        result.LimDate |= ReferencedFuncSettingFlags.ToLimFlag(target.TargetID);
                        break;
                    case LotTarget.COUNTER:
                        result.Counter |= ReferencedFuncSettingFlags.ToFlag(target.TargetID);
                        break;
                    // Lot target types other than PERIOD_DATE and COUNTER add nothing.
                    default:
                        continue;
                }
            }

            return result;
        }

        private ReferencedFuncSettingFlags ResolveCntRelated(
            ReferencedFuncSettingFlags refFlags,
            IEnumerable<FunctionCounterSetting> counters)
        {
            var result = refFlags;
            var refIds = Enumerable.Empty<int>();
            var searched = new List<int>();

            foreach (var id in ToCounterIds(refFlags))
            {
                // ToArray runs the lazy walk now, so searched is filled before the next starting
                // ID is handled. The shared list stops a chain reached from an earlier counter
                // from being walked again.
                var targetIds = this.GetRefCounterIds(id, counters, searched).ToArray();
                refIds = refIds.Union(targetIds);
            }

            foreach (var id in refIds)
            {
                result.Counter |= ReferencedFuncSettingFlags.ToFlag(id);
            }

            return result;
        }

        /// <summary>
        /// Walks CountSourceID links from the given counter and yields each source reached, but not
        /// the start itself. For example, if counter 1 takes its source from 2, 2 from 3, and 3's
        /// source is at or below SOURCE_ID_TRIGGER, starting at 1 yields 2 then 3. The walk stops
        /// at a missing counter, a source at or below SOURCE_ID_TRIGGER, a self-reference, or an ID
        /// already in searched, so a loop from 1 to 2 and back to 1 ends after yielding 2.
        /// </summary>
        private IEnumerable<int> GetRefCounterIds(
            int id,
            IEnumerable<FunctionCounterSetting> counters,
            IList<int> searched)
        {
            searched.Add(id);

            var target = counters.FirstOrDefault(s => s.ID == id);
            if (target == null)
            {
                yield break;
            }

            var srcId = target.CountSourceID;
            if (FunctionCounterSetting.SOURCE_ID_TRIGGER >= srcId ||
                target.ID == srcId)
            {
                yield break;
            }

            if (searched.Contains(srcId))
            {
                yield break;
            }

            yield return srcId;
            foreach (var refId in this.GetRefCounterIds(srcId, counters, searched))
            {
                yield return refId;
            }
        }

        /// <summary>
        /// Yields the index of each set bit of Lot, lowest first; for example, Lot = 5 (binary 101)
        /// yields 0 and 2, which are then used as lot IDs.
        /// </summary>
        private static IEnumerable<int> ToLotIds(ReferencedFuncSettingFlags refFlags)
        {
            for (int i = 0; i < 32; i++)
            {
                var b = 1 << i;
                if ((0 < (refFlags.Lot & b)))
                {
                    yield return i;
                }
            }
        }

        private static IEnumerable<int> ToCounterIds(ReferencedFuncSettingFlags refFlags)
        {
            for (int i = 0; i < 32; i++)
            {
                var b = 1 << i;
                if ((0 < (refFlags.Counter & b)))
                {
                    yield return i;
                }
            }
        }
    }
}
