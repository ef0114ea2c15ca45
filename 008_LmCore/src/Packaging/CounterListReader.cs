/*
 * Parses counter-list rows into a CounterList. It returns null when the used-count row is missing
 * or its value does not parse, or when any counter row has an unparsable counter ID or value. Rows
 * keyed by the common key fill the common values, shifted by CommonCounterIDMin, and rows keyed by
 * an integer fill that file's values. The results go through AddOrUpdateCommon and AddOrUpdate,
 * which reshape them to the configured ID ranges.
 */
using System.Collections.Generic;
using System.Linq;

namespace LmCore.Packaging
{
    /// <summary>
    /// カウンタリスト ファイル解析クラスです。
    /// </summary>
    internal class CounterListReader : ManageFileReader<CounterList>
    {
        internal CounterListReader()
            : base(ManageFileType.CounterList)
        {
        }

        protected override CounterList Read(IEnumerable<string[]> rows)
        {
            CounterList ret = null;

            string countNumKey = BackupFileSpec.CounterListUsedCountNumKey;
            string[] countRow = rows.FirstOrDefault(i => LmCore.Utility.StringHelper.CompareOrdinal(countNumKey, i.ElementAtOrDefault(0) ?? string.Empty));
            if (countRow == null)
            {
                return ret;
            }

            uint usedCount;
            // A used-count value that does not parse makes the whole read return null.
            if (!TryParse(countRow.ElementAtOrDefault(1), out usedCount))
            {
                return ret;
            }

            Dictionary<int, int?> commonValues = new Dictionary<int, int?>();
            Dictionary<int, Dictionary<int, int?>> fileSpecificValues = new Dictionary<int, Dictionary<int, int?>>();
            string commonKey = BackupFileSpec.CounterListCommonKey;
            int commonIdMin = LmData.Properties.Constants.Default.CommonCounterIDMin;

            foreach (string[] row in rows)
            {
                string str = row.ElementAtOrDefault(0) ?? string.Empty;
                if (string.IsNullOrEmpty(str))
                {
                    continue;
                }
                if (Utility.StringHelper.CompareOrdinal(countNumKey, str))
                {
                    continue;
                }

                Dictionary<int, int?> currentValues = null;
                int offset = 0;
                if (LmCore.Utility.StringHelper.CompareOrdinal(commonKey, str))
                {
                    currentValues = commonValues;
                    // The counter column of a common row is relative. If CommonCounterIDMin were
                    // 100, a common row with counter 3 would be stored under ID 103.
                    offset = commonIdMin;
                }
                else
                {
                    int key;
                    // Keys that are neither the common key nor an integer are skipped silently.
                    if (TryParse(str, out key))
                    {
                        Dictionary<int, int?> dic;
                        if (!fileSpecificValues.TryGetValue(key, out dic))
                        {
                            dic = new Dictionary<int, int?>();
                            fileSpecificValues.Add(key, dic);
                        }
                        currentValues = dic;
                    }
                }

                if (currentValues != null)
                {
                    int counter;
                    if (!TryParse(row.ElementAtOrDefault(1), out counter))
                    {
                        // One bad counter or value abandons the whole list; no partial result is
                        // returned.
                        return ret;
                    }

                    int val;
                    if (!TryParse(row.ElementAtOrDefault(2), out val))
                    {
                        return ret;
                    }

                    counter += offset;
                    // When the same counter appears more than once, the first value wins.
                    if (!currentValues.ContainsKey(counter))
                    {
                        currentValues.Add(counter, val);
                    }
                }
            }

            ret = new CounterList();
            // The common entry is always added, even with no common rows, and then every common ID
            // holds 0.
            ret.AddOrUpdateCommon(commonValues);

            foreach (KeyValuePair<int, Dictionary<int, int?>> kvp in fileSpecificValues)
            {
                int fileNo = kvp.Key;
                Dictionary<int, int?> values = kvp.Value;
                ret.AddOrUpdate(fileNo, values);
            }

            return ret;
        }
    }
}
