/*
 * Holds, per owner file number, the font keys that a file references, and reads them back from a
 * managed text file. Each row there is "file number, file name, key, key, ...". The reader builds
 * a ReferenceFontEntry per row and stores it in a ReferenceFontList keyed by owner number.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.Session;

namespace LmCore.Packaging
{
    internal class ReferenceFontList : Dictionary<int, ReferenceFontEntry>
    {
        internal ReferenceFontList() { }

        /// <summary>
        /// Entries are keyed by owner file number, so a later entry for the same number replaces
        /// the earlier one; null is ignored.
        /// </summary>
        internal void AddOrUpdate(ReferenceFontEntry value)
        {
            if (null != value)
            {
                this[value.GetOwnerFileNo()] = value;
            }
        }

        /// <summary>
        /// An unknown file number gives an empty sequence rather than throwing.
        /// </summary>
        internal IEnumerable<int> GetReferenceKeys(int fno)
        {
            if (!ContainsKey(fno))
            {
                return Enumerable.Empty<int>();
            }

            return this[fno].GetReferenceKeys();
        }
    }

    internal class ReferenceFontEntry
    {
        private readonly int _ownerFileNo;
        private readonly string _ownerFileName = string.Empty;
        private readonly IEnumerable<int> _referenceKeys;

        /// <summary>
        /// A null name or null key list is replaced with an empty value, so the getters never
        /// return null.
        /// </summary>
        internal ReferenceFontEntry(int ownerFileNo , string ownerFileName , IEnumerable<int> referenceKeys)
        {
            _ownerFileNo = ownerFileNo;
            _ownerFileName = ownerFileName ?? string.Empty;
            _referenceKeys = referenceKeys ?? Enumerable.Empty<int>();
        }

        internal int GetOwnerFileNo()
        {
            return _ownerFileNo;
        }

        internal string GetOwnerFileName()
        {
            return _ownerFileName;
        }

        internal IEnumerable<int> GetReferenceKeys()
        {
            return _referenceKeys;
        }


    }

    internal class ReferenceFontListReader : ManageFileReader<ReferenceFontList>
    {
        internal ReferenceFontListReader() : base(ManageFileType.ReferenceFontList) { }
        /// <summary>
        /// Rows without a parsable file number, or with fewer than three fields, are skipped. Each
        /// key field is parsed on its own and unparsable keys are dropped, so
        /// ["5","a.x","12","z","7"] yields file 5 with keys 12 and 7. A row whose keys all fail to
        /// parse adds nothing, and a repeated file number keeps the last row.
        /// </summary>
        protected override ReferenceFontList Read(IEnumerable<string[]> rows)
        {
            var refFontList = new ReferenceFontList();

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

                int refFontNum = row.Length - 2;
                if (0 >= refFontNum)
                {
                    continue;
                }

                var refFontKeys = new List<int>();
                var refFontKeyStrs = row.Skip(2).Take(refFontNum);
                foreach (string refFontKeyStr in refFontKeyStrs)
                {
                    int refFontKey;
                    if (!TryParse<int>(refFontKeyStr , out refFontKey))
                    {
                        continue;
                    }

                    refFontKeys.Add(refFontKey);
                }

                if (0 < refFontKeys.Count)
                {
                    var refFontEntry = new ReferenceFontEntry(fno , fileName , refFontKeys);
                    refFontList.AddOrUpdate(refFontEntry);
                }
            }

            return refFontList;
        }
    }
}
