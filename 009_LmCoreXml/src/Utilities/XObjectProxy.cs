using System.Xml;
using System.Xml.Linq;
using LmCore.Utility;

namespace LmCore.Xml.Utilities
{
    /// <summary>
    /// Gives element and attribute nodes one way to read their text and their line in the file.
    /// </summary>
    internal class XObjectProxy
    {
        private readonly XObject _xObject;

        internal XObjectProxy(XObject xObject)
        {
            ThrowIf.Null(xObject, nameof(xObject));
            _xObject = xObject;
        }

        /// <summary>
        /// The text of an attribute or element; other nodes have none and give an empty string.
        /// </summary>
        internal string Value
        {
            get
            {
                switch (_xObject)
                {
                    case XAttribute attribute: return attribute.Value;
                    case XElement element: return element.Value;
                    default: return string.Empty;
                }
            }
        }

        /// <summary>
        /// The 1-based line of the node, or null when the document was loaded without line
        /// information.
        /// </summary>
        internal int? GetLineNumber()
        {
            var info = (IXmlLineInfo)_xObject;
            return info.HasLineInfo() ? info.LineNumber : (int?)null;
        }
    }
}
