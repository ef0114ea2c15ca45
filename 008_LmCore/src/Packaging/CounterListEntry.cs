/*
 * Pairs an owner file number with its counter values, and uses an empty dictionary when none is
 * given so the values are never null.
 */
using System.Collections.Generic;

namespace LmCore.Packaging
{
    /// <summary>
    /// カウンタリスト エントリー クラスです。
    /// </summary>
    public class CounterListEntry
    {
        #region Constructors

        internal CounterListEntry(int ownerFileNo, IDictionary<int, int?> currentValues)
        {
            _ownerFileNo = ownerFileNo;
            _currentValues = currentValues ?? new Dictionary<int, int?>();
        }

        #endregion

        #region Public Functions

        internal int GetOwnerFileNo()
        {
            return _ownerFileNo;
        }

        internal IDictionary<int, int?> GetCurrentValues()
        {
            // Returns the stored dictionary itself, so changes made through it alter this entry;
            // CounterList hands out copies instead.
            return _currentValues;
        }

        #endregion

        #region Fields

        private readonly int _ownerFileNo = 0;

        private readonly IDictionary<int, int?> _currentValues;

        #endregion
    }
}
