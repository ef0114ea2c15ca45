using System.Globalization;

namespace LmCore.Xml.Utilities
{
    /// <summary>
    /// Reads whole numbers the way the marking file writes them.
    /// </summary>
    internal static class Int32Util
    {
        /// <summary>
        /// Accepts an optional sign and digits only, read with the invariant culture.
        /// </summary>
        internal static bool TryParse(string text, out int value)
        {
            return int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
        }
    }
}
