/*
 * Wraps the primary table. Find returns the first entry of a given type, or null when none
 * matches; a null list acts as empty.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace LmConv.Common
{
    internal class PrimEntries
    {
        #region Private Fields

        private readonly IEnumerable<PrimEntry> _entries;

        #endregion

        #region Ctor

        internal PrimEntries(IEnumerable<PrimEntry> entries)
        {
            _entries = (entries ?? Enumerable.Empty<PrimEntry>());
        }

        #endregion

        #region Methods

        internal PrimEntry Find(UInt16 type)
        {
            return _entries?.FirstOrDefault(e => (type == e.PrimaryType));
        }

        internal Int32 Count()
        {
            return _entries?.Count() ?? 0;
        }

        #endregion
    }
}
