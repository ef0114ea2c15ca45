/*
 * Extension methods that enumerate a RootFile's counter, limit-date and lot settings and its
 * lookup list items as lazy iterators. The three setting finders share one pattern: read either
 * the collection the RootFile already keeps or filter all its Settings by type, then skip null
 * entries. A null RootFile or a null collection yields an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    public static class RootFileExtensionMethods
    {
        internal static IEnumerable<FunctionCounterSetting> FindCounters(this RootFile rootFile, bool useCache)
        {
            // Because this is an iterator, this check and the reads below run on first
            // enumeration, not when the method is called, and they run again on each new
            // enumeration.
            if (rootFile is null)
            {
                yield break;
            }

            var settings = useCache
                ? rootFile.Counters
                : rootFile.Settings.OfType<FunctionCounterSetting>();
            // Only the cached collection can be null here, because OfType always returns a
            // sequence.
            if (settings is null)
            {
                yield break;
            }

            foreach (var setting in settings)
            {
                if (setting is null)
                {
                    continue;
                }

                yield return setting;
            }
        }

        internal static IEnumerable<FunctionLimitDateSetting> FindLimitDates(this RootFile rootFile, bool useCache)
        {
            if (rootFile is null)
            {
                yield break;
            }

            var settings = useCache
                ? rootFile.FunctionLimitDates
                : rootFile.Settings.OfType<FunctionLimitDateSetting>();
            if (settings is null)
            {
                yield break;
            }

            foreach (var setting in settings)
            {
                if (setting is null)
                {
                    continue;
                }

                yield return setting;
            }
        }

        internal static IEnumerable<FunctionLotSetting> FindLots(this RootFile rootFile, bool useCache)
        {
            if (rootFile is null)
            {
                yield break;
            }

            var settings = useCache
                ? rootFile.LotSettings
                : rootFile.Settings.OfType<FunctionLotSetting>();
            if (settings is null)
            {
                yield break;
            }

            foreach (var setting in settings)
            {
                if (setting is null)
                {
                    continue;
                }

                yield return setting;
            }
        }

        internal static IEnumerable<LookupListItem> FindLookupListItems(this RootFile rootFile, Func<LookupListItem, bool> predicate = null)
        {
            // The null-conditional operator gives a null RootFile and a missing lookup list the
            // same empty result.
            var lookupList = rootFile?.LookupListSetting;
            if (lookupList is null)
            {
                yield break;
            }

            foreach (var item in lookupList.ListItems)
            {
                // A null predicate yields every item, in list order.
                if (predicate is null || predicate(item))
                {
                    yield return item;
                }
            }
        }
    }
}
