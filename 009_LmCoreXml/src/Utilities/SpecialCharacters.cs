using System.Linq;

namespace LmCore.Xml.Utilities
{
    /// <summary>
    /// Characters with a meaning of their own in the marking file's XML texts.
    /// </summary>
    internal static class SpecialCharacters
    {
        /// <summary>
        /// Separates year and month, or month and day, in one lot period value, e.g. "2024/05".
        /// </summary>
        internal const char SPLITTER_YMD = '/';

        /// <summary>
        /// Separates hour and minute in one lot period value, e.g. "9:05".
        /// </summary>
        internal const char SPLITTER_HM = ':';

        /// <summary>
        /// First and last pattern code (JIS codes 0x2121 to 0x7E7E).
        /// </summary>
        internal const int StartOfPatternCode = 0x2121;
        internal const int EndOfPatternCode = 0x7E7E;

        /// <summary>
        /// The registered user characters, U+E0BC to U+E0ED.
        /// </summary>
        internal static readonly char[] UserDefinedChars =
            Enumerable.Range(0xE0BC, 50).Select(c => (char)c).ToArray();

        /// <summary>
        /// The control characters of barcode data: U+E010 (NUL) to U+E02F (US), U+E031 (DEL) and
        /// U+E032 (FNC1).
        /// </summary>
        internal static readonly char[] ControlCodes =
            Enumerable.Range(0xE010, 32).Select(c => (char)c).Concat(new[] { '\uE031', '\uE032' }).ToArray();

        internal static bool ContainsNewLineChars(string text)
        {
            return text != null && 0 <= text.IndexOfAny(new[] { '\r', '\n' });
        }

        /// <summary>
        /// Numbers are written with "." only, so a comma marks text written for another culture.
        /// </summary>
        internal static bool ContainsComma(string text)
        {
            return text != null && text.Contains(",");
        }
    }
}
