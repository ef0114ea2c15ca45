/*
 * Stores the counters in a flat UInt32 array of NumOfCounter × 2 entries. For each counter id,
 * index 2·id holds its enable flag and index 2·id+1 holds its current value. Create allocates the
 * array and lets the caller fill it. The three readers decode it as a single counter, as a map of
 * enabled values, or as a plain value list.
 */
using System;
using System.Collections.Generic;

namespace LmCore.Session
{
    /// <summary>
    /// カウンタごとの有効状態と現在値を交互に格納したテーブルを表します。
    /// </summary>
    internal class CounterCurrentValueTable
    {
        #region Fields

        private static readonly Int32 TableSize = CounterCurrentValueList.NumOfCounter * 2;

        private readonly UInt32[] _table;

        #endregion


        #region Constructor

        private CounterCurrentValueTable(UInt32[] table)
        {
            _table = table;
        }

        #endregion


        #region Static Method

        /// <summary>
        /// A null initTable leaves every entry 0, so every counter reads as disabled with value 0.
        /// </summary>
        internal static CounterCurrentValueTable Create(Action<UInt32[]> initTable)
        {
            UInt32[] table = new UInt32[TableSize];

            if (initTable != null) initTable(table);

            return new CounterCurrentValueTable(table);
        }

        #endregion


        #region Internal Method

        /// <summary>
        /// For example, id 3 reads indices 6 and 7. A negative id, or one at NumOfCounter or
        /// beyond, returns false with both outputs 0.
        /// </summary>
        internal Boolean TryGetValue(Int32 id, out Int32 enable, out Int32 value)
        {
            Int32 enableIndex = 2 * id;
            Int32 valueIndex = enableIndex + 1;

            if (0 > enableIndex || _table.Length <= valueIndex)
            {
                enable = 0;
                value = 0;
                return false;
            }

            enable = (Int32)_table[enableIndex];
            value = (Int32)_table[valueIndex];
            return true;
        }

        internal IDictionary<Int32, Int32?> GetEnabledValues()
        {
            Dictionary<Int32, Int32?> values = new Dictionary<Int32, Int32?>();

            for (Int32 id = 0; id < CounterCurrentValueList.NumOfCounter; id++)
            {
                Int32 enable = (Int32)_table[2 * id];
                Int32 value = (Int32)_table[2 * id + 1];

                // Every id appears as a key; a zero enable flag maps the id to null.
                values.Add(id, (enable == 0) ? (Int32?)null : value);
            }

            return values;
        }

        /// <summary>
        /// Keeps only the odd-index values, in id order, and ignores the enable flags.
        /// </summary>
        internal CounterCurrentValueList ToValueList()
        {
            List<Int32> values = new List<Int32>();

            for (Int32 id = 0; id < CounterCurrentValueList.NumOfCounter; id++)
            {
                values.Add((Int32)_table[2 * id + 1]);
            }

            return new CounterCurrentValueList(values);
        }

        #endregion
    }
}
