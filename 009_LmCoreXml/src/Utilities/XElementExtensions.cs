using System.Xml.Linq;

namespace LmCore.Xml.Utilities
{
    /// <summary>
    /// Helpers the builders use to leave out parts that have nothing to write, and the parsers use
    /// to test for such parts.
    /// </summary>
    internal static class XElementExtensions
    {
        /// <summary>
        /// Adds the child unless it is null.
        /// </summary>
        internal static void AddIfNotNull(this XElement element, XObject child)
        {
            if (child != null)
            {
                element.Add(child);
            }
        }

        /// <summary>
        /// Adds the child unless it is null or has no attributes, child elements or text.
        /// </summary>
        internal static void AddIfNotNullOrEmpty(this XElement element, XElement child)
        {
            if (!child.IsNullOrEmpty())
            {
                element.Add(child);
            }
        }

        /// <summary>
        /// True for a missing element and for one without attributes, child elements and text.
        /// </summary>
        internal static bool IsNullOrEmpty(this XElement element)
        {
            return element == null ||
                   (!element.HasAttributes && !element.HasElements && string.IsNullOrEmpty(element.Value));
        }
    }
}
