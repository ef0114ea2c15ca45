/*
 * Defines the exception raised for parse failures, which carries an error category and an optional
 * source line number. Extension methods build it either from an XML node, whose line is looked up,
 * or from an underlying exception.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.Parsers.Core
{
    internal class XMarkDataParseException : Exception
    {
        /// <summary>
        /// Chains to the other constructor with no inner exception, then stores the given line,
        /// which may be null.
        /// </summary>
        internal XMarkDataParseException(XMarkDataParseError errorType, int? lineNumber) : this(errorType, (Exception)null)
        {
            LineNumber = lineNumber;
        }

        internal XMarkDataParseError ErrorType { get; private set; } = XMarkDataParseError.Unknown;
        internal int? LineNumber { get; private set; }

        internal XMarkDataParseException(XMarkDataParseError errorType, Exception innerException) : 
            base($"Parse error occurred. ({errorType})", innerException)
        {
            ErrorType = errorType;
            var inner = innerException as XmlException;
            if (inner != null)
            {
                var xmlException = inner;
                // A line number of 0 means the XmlException has no position, so LineNumber stays
                // null in that case.
                if (xmlException.LineNumber != 0)
                    LineNumber = xmlException.LineNumber;
            }
        }
    }

    internal static class XMarkDataParseExtensionMethods
    {
        internal static XMarkDataParseException CreateException(
            this XMarkDataParseError errorType, XObject xObject)
        {
            var lineNumber = new XObjectProxy(xObject).GetLineNumber();
            return new XMarkDataParseException(errorType, lineNumber);
        }
        /// <summary>
        /// Same as the method above with the arguments swapped, so it can be called on the node.
        /// </summary>
        internal static XMarkDataParseException CreateException(
            this XObject xObject, XMarkDataParseError errorType)
        {
            return errorType.CreateException(xObject);
        }
        internal static XMarkDataParseException CreateException(
            this XMarkDataParseError errorType, Exception innerException)
        {
            return new XMarkDataParseException(errorType, innerException);
        }
    }
}
