/*
 * Serialises a counter list as rows. The first row gives the used count, then the common counter
 * values follow under a shared key, then each remaining entry's values follow under its numeric
 * key. WriteLines emits one row per counter that is set.
 */
using System.Collections.Generic;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.Packaging
{
    internal class CounterListWriter : ManageFileWriter
    {
        internal override ManageFileType GetFileType()
        {
            return ManageFileType.CounterList;
        }

        protected override void Write(ArchivedFileWriteData data)
        {
            ThrowIf.Null(data , "data");
            var counterList = data.GetCounterList();
            Write(counterList);
        }

        private void Write(CounterList counterList)
        {
            if (null == counterList)
            {
                return;
            }

            WriteRow(BackupFileSpec.CounterListUsedCountNumKey , counterList.GetUsedCountNum());

            // The common section is written only when the list supplies a dictionary; null skips
            // it.
            IDictionary<int , int?> commonCurrentValues = counterList.GetCommonCurrentValues();
            if (null != commonCurrentValues)
            {
                int minId = Constants.Default.CommonCounterIDMin;
                int maxId = Constants.Default.CommonCounterIDMax;
                WriteLines(BackupFileSpec.CounterListCommonKey , commonCurrentValues , minId , maxId);
            }

            foreach (KeyValuePair<int , CounterListEntry> pair in counterList)
            {
                // Entries keyed -1 are not written in this loop.
                if (-1 == pair.Key)
                {
                    continue;
                }

                string key = pair.Key.ToString();
                var value = pair.Value;

                IDictionary<int , int?> currentValues = value.GetCurrentValues();

                // Individual entries are bounded by the individual id range, not the common one.
                int minId = Constants.Default.IndvidualCounterIDMin;
                int maxId = Constants.Default.IndvidualCounterIDMax;

                WriteLines(key , currentValues , minId , maxId);
            }
        }

        /// <summary>
        /// Walks ids from minId to maxId and writes a row "key, localIndex, value" for each id that
        /// is present with a non-null value. localIndex is the offset from minId, so with minId 100
        /// the id 102 is written as index 2. Absent and null ids are skipped, which leaves gaps in
        /// the index sequence, and ids outside the range are never written.
        /// </summary>
        private void WriteLines(string key , IDictionary<int , int?> currentValues , int minId , int maxId)
        {
            ThrowIf.NullOrEmpty(key , "key");
            ThrowIf.Null(currentValues , "currentValues");

            for (int id = minId, localIndex = 0; id <= maxId; id++, localIndex++)
            {
                if (!currentValues.ContainsKey(id))
                {
                    continue;
                }

                bool hasValue = currentValues[id].HasValue;
                if (!hasValue)
                {
                    continue;
                }

                var values = new List<object>()
                {
                    localIndex , currentValues[id].Value
                };
                WriteRow(key , values);
            }
        }
    }
}
