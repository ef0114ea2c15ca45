/*
 * Same structure as the font reference list, but with string logo keys. It is a dictionary of
 * entries keyed by owner file number, filled by a reader of rows "file number, file name, key,
 * key, ...".
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.Session;

namespace LmCore.Packaging
{
    internal class ReferenceLogoList : Dictionary<int, ReferenceLogoEntry>
    {
        internal ReferenceLogoList() { }

        internal void AddOrUpdate(ReferenceLogoEntry value)
        {
            if (null != value)
            {
                // A later entry with the same owner number replaces the earlier one; null is
                // ignored.
                this[value.GetOwnerFileNo()] = value;
            }
        }

        /// <summary>
        /// An unknown file number gives an empty sequence.
        /// </summary>
        internal IEnumerable<string> GetReferenceKeys(int fno)
        {
            if (!ContainsKey(fno))
            {
                return Enumerable.Empty<string>();
            }

            return this[fno].GetReferenceKeys();
        }
    }

    internal class ReferenceLogoEntry
    {
        private readonly int _ownerFileNo;
        private readonly string _ownerFileName = string.Empty;
        private readonly IEnumerable<string> _referenceKeys;

        /// <summary>
        /// A null name or null key list becomes an empty value.
        /// </summary>
        internal ReferenceLogoEntry(int ownerFileNo , string ownerFileName , IEnumerable<string> referenceKeys)
        {
            _ownerFileNo = ownerFileNo;
            _ownerFileName = ownerFileName ?? string.Empty;
            _referenceKeys = referenceKeys ?? Enumerable.Empty<string>();
        }

        internal int GetOwnerFileNo()
        {
            return _ownerFileNo;
        }

        internal string GetOwnerFileName()
        {
            return _ownerFileName;
        }

        internal IEnumerable<string> GetReferenceKeys()
        {
            return _referenceKeys;
        }
    }

    internal class ReferenceLogoListReader : ManageFileReader<ReferenceLogoList>
    {
        internal ReferenceLogoListReader() : base(ManageFileType.ReferenceLogoList) { }
        /// <summary>
        /// Rows with a missing or unparsable file number, or with fewer than three fields, are
        /// skipped. Unlike the font reader, key fields are kept as raw strings without parsing, so
        /// any text, including an empty field, becomes a key. For example, ["3","b","L1",""] gives
        /// file 3 with keys "L1" and "". A repeated file number keeps the last row.
        /// </summary>
        protected override ReferenceLogoList Read(IEnumerable<string[]> rows)
        {
            var refLogoList = new ReferenceLogoList();

            foreach (var row in rows)
            {
                string fnoStr = row.ElementAtOrDefault(0) ?? string.Empty;
                if (string.IsNullOrEmpty(fnoStr))
                {
                    continue;
                }

                int fno;
                if (!TryParse<int>(fnoStr , out fno))
                {
                    continue;
                }

                string fileName = row.ElementAtOrDefault(1) ?? string.Empty;

                int refLogoNum = row.Length - 2;
                if (0 >= refLogoNum)
                {
                    continue;
                }

                string[] refLogoKeys = row.Skip(2).Take(refLogoNum).ToArray();
                if (0 >= refLogoKeys.Length)
                {
                    continue;
                }

                var refLogoEntry = new ReferenceLogoEntry(fno , fileName , refLogoKeys);
                refLogoList.AddOrUpdate(refLogoEntry);
            }

            return refLogoList;
        }
    }
}
