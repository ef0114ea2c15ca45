/*
 * A sorted map from owner file number to CounterListEntry, with the key CommonKey holding the
 * common counters. Values passed to AddOrUpdate and AddOrUpdateCommon are first reshaped to the
 * full ID range from Constants: missing common IDs become 0 and missing individual IDs become
 * null, which means disabled. GetEnableList turns each file entry into a 0/1 array of enabled
 * counters, and GetUsedCountNum adds these up. The copy constructor and SetCurrentValues rebuild
 * entries through the same path.
 */
using System.Collections.Generic;
using System.Linq;
using LmData.Properties;

namespace LmCore.Packaging
{
    /// <summary>
    /// カウンタリスト クラスです。
    /// </summary>
    public class CounterList : SortedList<int, CounterListEntry>
    {
        /// <summary>
        /// The key reserved for the common counters. GetEnableList skips it when building per-file
        /// arrays.
        /// </summary>
        internal const int CommonKey = -1;

        #region Constructors

        internal CounterList()
        {
        }

        internal CounterList(CounterList orig)
        {
            if (orig != null)
            {
                // Entries are rebuilt through SetCurrentValues, and WashCurrentValues creates new
                // value dictionaries, so the copy shares no dictionary with orig.
                SetCurrentValues(orig);
            }
        }

        #endregion

        #region QueryExtension

        internal void AddOrUpdateCommon(IDictionary<int, int?> currentValues)
        {
            if (currentValues != null)
            {
                int minIdx = Constants.Default.CommonCounterIDMin;
                int maxIdx = Constants.Default.CommonCounterIDMax;
                // Common IDs missing from the input become 0, so they count as enabled later. IDs
                // outside the range are dropped.
                currentValues = WashCurrentValues(currentValues, minIdx, maxIdx, 0);
            }

            // A null currentValues removes any existing common entry and adds nothing.
            InternalAddOrUpdate(CommonKey, currentValues);
        }

        internal void AddOrUpdate(int ownerFileNo, IDictionary<int, int?> currentValues)
        {
            if (currentValues != null)
            {
                int minIdx = Constants.Default.IndvidualCounterIDMin;
                int maxIdx = Constants.Default.IndvidualCounterIDMax;
                // Individual IDs missing from the input become null, meaning disabled.
                currentValues = WashCurrentValues(currentValues, minIdx, maxIdx, null);
            }

            InternalAddOrUpdate(ownerFileNo, currentValues);
        }

        private IDictionary<int, int?> WashCurrentValues(IDictionary<int, int?> currentValues, int minId, int maxId, int? defaultValue)
        {
            // For example, with minId 0, maxId 2, defaultValue null and input {1:5, 7:3}, the
            // result is {0:null, 1:5, 2:null}; ID 7 is dropped.
            Dictionary<int, int?> ret = new Dictionary<int, int?>();
            for (int i = minId; i <= maxId; i++)
            {
                if (currentValues.ContainsKey(i))
                {
                    ret.Add(i, currentValues[i]);
                }
                else
                {
                    ret.Add(i, defaultValue);
                }
            }
            return ret;
        }

        private void InternalAddOrUpdate(int ownerFileNo, IDictionary<int, int?> currentValues)
        {
            if (ContainsKey(ownerFileNo))
            {
                // Removing first is what lets a null currentValues delete the entry.
                Remove(ownerFileNo);
            }
            if (currentValues != null)
            {
                CounterListEntry counterListEntry = new CounterListEntry(ownerFileNo, currentValues);
                this[ownerFileNo] = counterListEntry;
            }
        }

        internal uint GetUsedCountNum()
        {
            // Each per-file array holds 1 for every enabled counter, the inner sum counts them,
            // and the outer sum adds up all files. For example, files with 3 and 2 enabled
            // counters give 5. Common counters are not included.
            return (uint)GetEnableList(false).Sum(i => (long)(uint)i.Value.Sum(j => (long)j));
        }

        internal void SetCurrentValues(IDictionary<int, CounterListEntry> list)
        {
            this.Clear();
            foreach (var kvp in list)
            {
                CounterListEntry entry = kvp.Value;

                int fno = entry.GetOwnerFileNo();
                // The entry's own owner number decides where it goes, not the key it has in the
                // source dictionary.
                if (CommonKey == fno)
                {
                    AddOrUpdateCommon(entry.GetCurrentValues());
                }
                else
                {
                    AddOrUpdate(fno, entry.GetCurrentValues());
                }
            }
        }

        internal IDictionary<int, int?> GetCommonCurrentValues()
        {
            return InternalGetCurrentValues(CommonKey);
        }

        internal IDictionary<int, int?> GetCurrentValues(int ownerFileNo)
        {
            return InternalGetCurrentValues(ownerFileNo);
        }

        private IDictionary<int, int?> InternalGetCurrentValues(int ownerFileNo)
        {
            if (ContainsKey(ownerFileNo))
            {
                CounterListEntry entry = this[ownerFileNo];
                if (entry != null)
                {
                    IDictionary<int, int?> dic = entry.GetCurrentValues();
                    if (dic != null)
                    {
                        // Returns a copy, and an empty dictionary rather than null when there is
                        // no entry.
                        return new Dictionary<int, int?>(dic);
                    }
                }
            }
            return new Dictionary<int, int?>();
        }

        internal IDictionary<int, uint[]> GetEnableList(bool withCommon)
        {
            IDictionary<int, int?> commonValues = null;
            if (withCommon)
            {
                commonValues = GetCommonCurrentValues();
            }

            Dictionary<int, uint[]> enableList = new Dictionary<int, uint[]>();
            foreach (int fno in Keys)
            {
                if (CommonKey == fno)
                {
                    continue;
                }

                CounterListEntry entry = this[fno];
                if (entry == null)
                {
                    continue;
                }

                // Array index i stands for counter ID i, and only IDs from 0 to arrayLength-1 are
                // checked. With common values included, the array is twice CounterCountMax long.
                int arrayLength = Constants.Default.CounterCountMax;
                if (withCommon)
                {
                    arrayLength *= 2;
                }

                var currentValues = entry.GetCurrentValues();
                if (commonValues != null)
                {
                    // ToDictionary throws on duplicate keys, so individual and common counter IDs
                    // must not overlap.
                    currentValues = currentValues.Concat(commonValues).ToDictionary(i => i.Key, i => i.Value);
                }

                uint[] counters = new uint[arrayLength];
                for (int i = 0; i < arrayLength; i++)
                {
                    uint val = 0;
                    if (currentValues.ContainsKey(i))
                    {
                        int? dum;
                        if (((dum = currentValues[i]) != null) && (dum.HasValue))
                        {
                            // A counter is enabled when its value is non-null; a value of 0 still
                            // counts.
                            val = 1;
                        }
                    }
                    counters[i] = val;
                }

                enableList.Add(fno, counters);
            }
            return enableList;
        }

        internal uint GetEnableCount(int fno)
        {
            var currentValues = GetCurrentValues(fno);
            if (currentValues != null)
            {
                // Counts the non-null values of one file, or of the common entry when fno is
                // CommonKey. For example, {0:5, 1:null, 2:0} gives 2.
                int count = currentValues.Values.Sum(v => ((v != null) && (v.HasValue)) ? 1 : 0);
                return (uint)count;
            }
            return 0u;
        }

        #endregion
    }
}
