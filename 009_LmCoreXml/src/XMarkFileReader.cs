using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Parsers.Core;

namespace LmCore.Xml
{
    /// <summary>
    /// Reads a marking file from its XML form.
    /// </summary>
    public class XMarkFileReader
    {
        /// <summary>
        /// Reads the marking file at the given path.
        /// </summary>
        /// <param name="path">Path of the XML file.</param>
        /// <param name="context">The target settings; the file's format version is stored in it.</param>
        /// <returns>The marking file that was read.</returns>
        /// <exception cref="XMarkFileReadException">The file cannot be opened or is not a valid marking file.</exception>
        public MarkingFile Read(string path, XMarkFileReadContext context)
        {
            ThrowIf.Null(context, nameof(context));

            try
            {
                var root = Load(path).Root;
                // The root must be the marking file element itself.
                if (root.Name != XMarkFileDef.MarkFile.XmlName)
                {
                    throw XMarkDataParseError.UnknownData.CreateException(root);
                }

                var factory = new XMarkDataParserFactory();
                var parseContext = new XMarkDataParseContext(factory, context);
                factory.Create(XMarkFileDef.MarkFile).Parse(parseContext, root);
                return parseContext.MarkFile;
            }
            catch (XMarkDataParseException e)
            {
                throw new XMarkFileReadException(e);
            }
        }

        private static XDocument Load(string path)
        {
            try
            {
                return XDocument.Load(path, LoadOptions.SetLineInfo);
            }
            catch (XmlException e)
            {
                throw XMarkDataParseError.InvalidFormat.CreateException(e);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException ||
                                      e is ArgumentException || e is NotSupportedException)
            {
                throw XMarkDataParseError.InvalidFilePath.CreateException(e);
            }
        }
    }

    /// <summary>
    /// Thrown when a marking file cannot be read from XML.
    /// </summary>
    [Serializable]
    public class XMarkFileReadException : Exception
    {
        internal XMarkFileReadException(XMarkDataParseException innerException)
            : base(innerException.LineNumber.HasValue
                       ? $"{innerException.Message} (line {innerException.LineNumber})"
                       : innerException.Message, innerException)
        {
            ErrorType = innerException.ErrorType;
            LineNumber = innerException.LineNumber;
        }

        /// <summary>
        /// Gets the kind of error.
        /// </summary>
        public XMarkDataParseError ErrorType { get; }

        /// <summary>
        /// Gets the line of the file where the error was found, or null when it is not known.
        /// </summary>
        public int? LineNumber { get; }
    }
}
