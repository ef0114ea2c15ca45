using System;
using System.IO;
using System.Text;
using System.Xml.Linq;
using LmCore.Utility;
using LmCore.Xml.Builders.Core;
using LmCore.Xml.Definitions;

namespace LmCore.Xml
{
    /// <summary>
    /// Writes a marking file in its XML form.
    /// </summary>
    public class XMarkFileWriter
    {
        /// <summary>
        /// Writes the context's marking file to the given path.
        /// </summary>
        /// <param name="path">Path of the XML file to create or overwrite.</param>
        /// <param name="context">The marking file and the target settings.</param>
        /// <exception cref="XMarkFileWriteException">A value cannot be written or the file cannot be saved.</exception>
        public void Write(string path, XMarkFileWriteContext context)
        {
            ThrowIf.Null(context, nameof(context));

            try
            {
                var factory = new XMarkDataBuilderFactory();
                var buildContext = new XMarkDataBuildContext(factory, context);
                var root = factory.Create(XMarkFileDef.MarkFile).Build(buildContext);
                var document = new XDocument(new XDeclaration("1.0", "utf-8", null), root);
                Save(document, path);
            }
            catch (XMarkDataBuildException e)
            {
                throw new XMarkFileWriteException(e);
            }
        }

        private static void Save(XDocument document, string path)
        {
            try
            {
                using (var writer = new StreamWriter(path, false, new UTF8Encoding(false)))
                {
                    document.Save(writer);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException ||
                                      e is ArgumentException || e is NotSupportedException)
            {
                throw XMarkDataBuildError.InvalidFilePath.CreateException();
            }
        }
    }

    /// <summary>
    /// Thrown when a marking file cannot be written as XML.
    /// </summary>
    [Serializable]
    public class XMarkFileWriteException : Exception
    {
        internal XMarkFileWriteException(XMarkDataBuildException innerException)
            : base(innerException.Message, innerException)
        {
            ErrorType = innerException.ErrorType;
        }

        /// <summary>
        /// Gets the kind of error.
        /// </summary>
        public XMarkDataBuildError ErrorType { get; }
    }
}
