/*
 * Extension lookups that fetch at most one direct child element or attribute with a given name,
 * turning duplicates and missing required items into parse exceptions tied to the offending node.
 * FindElement and FindAttribute are the entry points. Both go through an OrNull helper that throws
 * on duplicates, and the strict helpers add the missing-data error on top.
 */
using System.Linq;
using System.Xml.Linq;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.Parsers.Core
{
    internal static class ParsingElementResolver
    {
        /// <summary>
        /// A missing attribute throws MissingRequiredData, reported against the element.
        /// </summary>
        internal static XAttribute FindAttribute(this XElement element, XAttributeDef def)
        {
            Utility.ThrowIf.Null(def, "def");
            return FindUniqueAttribute(element, def.XmlName);
        }

        private static XAttribute FindUniqueAttribute(XElement element, XName searchName)
        {
            XAttribute uniqueAttribute = FindUniqueAttributeOrNull(element, searchName);
            if (uniqueAttribute != null)
                return uniqueAttribute;
            throw XMarkDataParseError.MissingRequiredData.CreateException(element);
        }

        private static XAttribute FindUniqueAttributeOrNull(XElement element, XName searchName)
        {
            Utility.ThrowIf.Null(element, "element");
            Utility.ThrowIf.Null(searchName, "searchName");
            XAttribute[] array = element.Attributes(searchName).ToArray();
            // With two or more matches, the error points at the second one, which is the first
            // duplicate after the valid occurrence.
            if (1 < array.Length)
                throw XMarkDataParseError.DuplicateUniqueData.CreateException(array[1]);
            if (array.Length != 0)
                return array[0];
            return null;
        }

        internal static XElement FindElement(this XElement element, XObjectDef def)
        {
            Utility.ThrowIf.Null(def, "def");
            // An optional definition yields null when the child is absent, while a required one
            // throws MissingRequiredData against the parent. Duplicates throw in both cases.
            if (!def.Required)
                return FindUniqueElementOrNull(element, def.XmlName);
            return FindUniqueElement(element, def.XmlName);
        }

        private static XElement FindUniqueElement(XElement element, XName searchName)
        {
            XElement uniqueElement = FindUniqueElementOrNull(element, searchName);
            if (uniqueElement != null)
                return uniqueElement;
            throw XMarkDataParseError.MissingRequiredData.CreateException(element);
        }

        private static XElement FindUniqueElementOrNull(XElement element, XName searchName)
        {
            Utility.ThrowIf.Null(element, "element");
            Utility.ThrowIf.Null(searchName, "searchName");
            // Only direct children are searched, and they are matched by full XName.
            XElement[] array = element.Elements(searchName).ToArray();
            if (1 < array.Length)
                throw XMarkDataParseError.DuplicateUniqueData.CreateException(array[1]);
            if (array.Length != 0)
                return array[0];
            return null;
        }
    }
}
