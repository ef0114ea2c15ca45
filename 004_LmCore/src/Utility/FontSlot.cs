/*
 * Keeps the set of known font slot numbers and converts between slot numbers, slot keys (a prefix
 * plus the number), display names and a display sort order. The static constructor builds the slot
 * list once from configured constants: a contiguous range of original font slots plus six special
 * slots for the JIS, GB, user and 2D fonts. The classification methods compare a number against
 * these constants, and the string overloads parse the key back to a number first.
 */
using LmData.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace LmCore.Utility
{
    public static class FontSlot
    {
        static FontSlot()
        {
            var orgMin = Constants.Default.FontSlotNoOrigMin;
            var orgMax = Constants.Default.FontSlotNoOrigMax;
            // The range is inclusive, so min 1 and max 3 give a count of 3 and the slots 1, 2 and
            // 3.
            var orgRange = (orgMax - orgMin) + 1;
            cachedOriginalFontSlotNumbers = Enumerable.Range(orgMin, orgRange).ToList();

            var nums = new List<int>()
            {
                Constants.Default.FontSlotNoJIS1,
                Constants.Default.FontSlotNoJIS2,
                Constants.Default.FontSlotNoGB1,
                Constants.Default.FontSlotNoGB2,
                Constants.Default.FontSlotNoUSER,
                Constants.Default.FontSlotNo2D,
            };
            nums.AddRange(cachedOriginalFontSlotNumbers);
            // Sorted ascending, so the slot numbers and the keys built from them come out in
            // numeric order.
            cachedSlotNumbers = nums.OrderBy(n => n).ToList();

            cachedSlotKeys = cachedSlotNumbers.Select(n => ConvertToSlotKey(n)).ToList();
        }

        private static readonly IList<int> cachedSlotNumbers;

        private static readonly IList<int> cachedOriginalFontSlotNumbers;

        private static readonly IList<string> cachedSlotKeys;

        /// <summary>
        /// Supported means present in the combined cached list, so both original and special slots
        /// count.
        /// </summary>
        public static bool IsSupportedFont(int slotNo)
        {
            return cachedSlotNumbers.Contains(slotNo);
        }

        public static bool IsOriginalFont(int slotNo)
        {
            return cachedOriginalFontSlotNumbers.Contains(slotNo);
        }

        /// <summary>
        /// Covers every kind in the slot list except the two GB slots.
        /// </summary>
        public static bool IsPrimaryFont(int slotNo)
        {
            return IsOriginalFont(slotNo) || IsJisFont(slotNo) || IsUserFont(slotNo) || Is2dFont(slotNo);
        }

        private static bool IsJisFont(int slotNo)
        {
            return Constants.Default.FontSlotNoJIS1 == slotNo
                || Constants.Default.FontSlotNoJIS2 == slotNo;
        }

        public static bool IsGbFont(int slotNo)
        {
            return Constants.Default.FontSlotNoGB1 == slotNo
                || Constants.Default.FontSlotNoGB2 == slotNo;
        }

        /// <summary>
        /// The key is parsed first, so a key that cannot be parsed throws instead of returning
        /// false.
        /// </summary>
        public static bool IsGbFont(string slotKey)
        {
            var number = ConvertToSlotNumber(slotKey);
            return IsGbFont(number);
        }

        private static bool IsUserFont(int slotNo)
        {
            return Constants.Default.FontSlotNoUSER == slotNo;
        }

        internal static bool Is2dFont(int slotNo)
        {
            return Constants.Default.FontSlotNo2D == slotNo;
        }

        internal static bool Is2dFont(string slotKey)
        {
            var number = ConvertToSlotNumber(slotKey);
            return Is2dFont(number);
        }

        public static string ConvertToSlotKey(int slotNo)
        {
            return Constants.Default.FontSlotKeyNamePrefix + slotNo;
        }

        public static int ConvertToSlotNumber(string slotKey)
        {
            // The regex replacement removes the prefix and int.Parse reads the rest, throwing when
            // the remainder is not an integer.
            return int.Parse(Regex.Replace(slotKey, Constants.Default.FontSlotKeyNamePrefix + "(?<num>d*)", "${num}"));
        }

        public static string ConvertToDisplayName(string slotKey)
        {
            var number = ConvertToSlotNumber(slotKey);
            if (Constants.Default.FontSlotNo2D == number)
            {
                return Constants.Default.FontSlotName2D;
            }

            if (Constants.Default.FontSlotNoUSER == number)
            {
                return Constants.Default.FontSlotNameUSER;
            }

            if (Constants.Default.FontSlotNoJIS1 == number)
            {
                return Constants.Default.FontSlotNameJIS1;
            }
            if (Constants.Default.FontSlotNoJIS2 == number)
            {
                return Constants.Default.FontSlotNameJIS2;
            }

            if (Constants.Default.FontSlotNoGB1 == number)
            {
                return Constants.Default.FontSlotNameGB1;
            }
            if (Constants.Default.FontSlotNoGB2 == number)
            {
                return Constants.Default.FontSlotNameGB2;
            }

            // Original slots are shown with at least two digits; for example, 5 becomes "05" while
            // 123 stays "123".
            return number.ToString("00");
        }

        /// <summary>
        /// Puts the special names first, JIS1 through 2D as 0 to 5, then numeric names by value
        /// plus 5, so "05" gives 10; any other name gives -1.
        /// </summary>
        internal static int ConvertToDisplayOrder(string displayName)
        {
            if (StringHelper.CompareOrdinal(Constants.Default.FontSlotNameJIS1, displayName))
            {
                return 0;
            }

            if (StringHelper.CompareOrdinal(Constants.Default.FontSlotNameJIS2, displayName))
            {
                return 1;
            }

            if (StringHelper.CompareOrdinal(Constants.Default.FontSlotNameGB1, displayName))
            {
                return 2;
            }

            if (StringHelper.CompareOrdinal(Constants.Default.FontSlotNameGB2, displayName))
            {
                return 3;
            }

            if (StringHelper.CompareOrdinal(Constants.Default.FontSlotNameUSER, displayName))
            {
                return 4;
            }

            if (StringHelper.CompareOrdinal(Constants.Default.FontSlotName2D, displayName))
            {
                return 5;
            }

            int number;
            if (int.TryParse(displayName, out number))
            {
                return number + 5;
            }
            return -1;
        }

        /// <summary>
        /// Returns the cached list itself rather than a copy, so all callers share the same
        /// instance; GetSlotKeys does the same.
        /// </summary>
        public static IList<int> GetSlotNumbers(bool onlyOriginalFont)
        {
            if (!onlyOriginalFont)
            {
                return cachedSlotNumbers;
            }
            return cachedOriginalFontSlotNumbers;
        }

        internal static IList<string> GetSlotKeys()
        {
            return cachedSlotKeys;
        }
    }
}
