/*
 * Collects the child elements of one XML element that the caller declares as expected, each paired
 * with the attribute definitions allowed on it, and then checks that the element holds nothing
 * beyond them. Callers first register definitions through Load, which looks up a single child, or
 * LoadCollection, which takes every matching child. Each call appends to one shared list of
 * (definition, element, attribute definitions) entries. ValidateElements has to run after all
 * registrations, because it rejects any child element whose name was not loaded. The loaded
 * elements are then read back through the indexer or GetLoadedItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using LmCore.Utility;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.Parsers.Core
{
    /// <summary>
    /// XMLのパース対象要素をロードするためのクラスです。
    /// </summary>
    /// <remarks>
    /// 本クラスは、XMLにのパース対象要素として定義されているが、実際にはXMLに存在しない要素を見逃さないように設計されています。
    /// </remarks>
    internal class ParsingElementLoader
    {
        private readonly XElement _element;

        /// <summary>
        /// Every registration appends here in call order. An entry's element is null when an
        /// optional single element was absent, and the same definition can appear several times
        /// after LoadCollection.
        /// </summary>
        private readonly IList<(XObjectDef objectDef, XElement loadedElement, XAttributeDef[] attributeDefs)> _loadedItems =
            new List<(XObjectDef objectDef, XElement loadedElement, XAttributeDef[] attributeDefs)>();

        internal ParsingElementLoader(XElement element)
        {
            this._element = element;
        }

        internal void Load(XCategoryDef categoryDef, params XAttributeDef[] attributeDefs)
        {
            this.LoadCore(categoryDef, attributeDefs);
        }

        internal void Load(XPropertyDef propertyDef, params XAttributeDef[] attributeDefs)
        {
            this.LoadCore(propertyDef, attributeDefs);
        }

        /// <see cref="ParsingElementLoader.LoadCollectionCore(XObjectDef, XAttributeDef[])"/>
        internal void LoadCollection(XCategoryDef categoryDef, params XAttributeDef[] attributeDefs)
        {
            this.LoadCollectionCore(categoryDef, attributeDefs);
        }

        /// <see cref="ParsingElementLoader.LoadCollectionCore(XObjectDef, XAttributeDef[])"/>
        internal void LoadCollection(XPropertyDef propertyDef, params XAttributeDef[] attributeDefs)
        {
            this.LoadCollectionCore(propertyDef, attributeDefs);
        }

        internal void LoadCollection(
            Func<XName, XObjectDef> defResolver, Func<XObjectDef, XAttributeDef[]> attributeDefsResolver)
        {
            this.LoadCollectionCore(defResolver, attributeDefsResolver);
        }

        private void LoadCore(XObjectDef objectDef, params XAttributeDef[] attributeDefs)
        {
            // FindElement throws if a required child is missing or if the child occurs more than
            // once. A missing optional child yields null, which is still recorded so that the
            // indexer later returns null for it.
            var element = ParsingElementResolver.FindElement(this._element, objectDef);
            this._loadedItems.Add((objectDef, element, attributeDefs));
        }

        private void LoadCollectionCore(XObjectDef objectDef, params XAttributeDef[] attributeDefs)
        {
            // Wraps the single definition in resolvers. A child whose name equals the definition's
            // XmlName maps to that definition, and any other name maps to null and is skipped. The
            // attribute resolver hands back attributeDefs only for that same instance.
            this.LoadCollectionCore(
                xName => objectDef.XmlName == xName ? objectDef : null, 
                def => ReferenceEquals(def, objectDef) ? attributeDefs : null);
        }

        private void LoadCollectionCore(
            Func<XName, XObjectDef> defResolver, Func<XObjectDef, XAttributeDef[]> attributeDefsResolver)
        {
            // Children are visited in document order, so entries for repeated elements keep that
            // order. A parent with no matching children adds nothing, which is not an error here.
            foreach (var childElement in this._element.Elements())
            {
                var def = defResolver(childElement.Name);
                if (def == null)
                    continue;

                var attributeDefs = attributeDefsResolver(def);
                this._loadedItems.Add((def, childElement, attributeDefs));
            }
        }

        /// <summary>
        /// Returns the first element recorded for the same definition instance. It returns null
        /// when nothing was recorded or the recorded element was absent. Matching is by reference,
        /// so an equal but distinct definition object finds nothing.
        /// </summary>
        internal XElement this[XObjectDef def] => this.GetLoadedItems(def).FirstOrDefault();

        internal IEnumerable<(XObjectDef objectDef, XElement loadedElement)> GetLoadedItems()
        {
            return this._loadedItems.Select(i => (i.objectDef, i.loadedElement));
        }

        internal IEnumerable<XElement> GetLoadedItems(XObjectDef def)
        {
            return this._loadedItems.Where(i => ReferenceEquals(i.objectDef, def)).Select(i => i.loadedElement);
        }

        internal void ValidateElements()
        {
            // Names of the elements actually found, with the null entries for absent optional
            // elements dropped. The query is lazy and is evaluated again for each child checked
            // below.
            var objectDefElementNames = this._loadedItems.Select(i => i.loadedElement).Where(e => e != null).Select(
                                            e => e.Name).Distinct();

            // 要素を走査して、読み込まれていない対象要素が存在するかチェックする
            foreach (var node in this._element.Nodes())
            {
                // Only elements and comments may appear directly under the parent, so a text,
                // CDATA or processing-instruction node throws UnknownData. For example, with two
                // definitions loaded, a child whose name matches neither of them throws at that
                // child.
                switch (node.NodeType)
                {
                    case XmlNodeType.Element:
                        var childElement = node as XElement;
                        if (childElement == null)
                            break;

                        if (!objectDefElementNames.Any(n => n == childElement.Name))
                            throw XMarkDataParseError.UnknownData.CreateException(childElement);

                        break;
                    case XmlNodeType.Comment:
                        break;
                    default:
                        throw XMarkDataParseError.UnknownData.CreateException(node);
                }
            }

            // 要素を走査して、存在しない属性を含めていないかチェック
            foreach (var loadedItem in this._loadedItems)
            {
                var objectDef = loadedItem.objectDef;
                var element = loadedItem.loadedElement;
                var attributeDefs = loadedItem.attributeDefs;
                // Absent optional elements have nothing to check.
                if (element == null) 
                    continue;

                // Validate attributes
                ValidateAttributes(element, attributeDefs);

                // Validate element
                if (!objectDef.AllowEmpty && element.IsEmpty)
                    throw XMarkDataParseError.InvalidFormat.CreateException(element);
                // This runs after the emptiness test. A self-closing element fails with
                // InvalidFormat first. An element with start and end tags but no text passes that
                // test and fails here unless AllowEmptyValue is set. Value joins all descendant
                // text, so an element holding only child elements also counts as empty.
                if (!objectDef.AllowEmptyValue && string.IsNullOrEmpty(element.Value))
                    throw XMarkDataParseError.InconvertibleValue.CreateException(element);
            }
        }

        /// <summary>
        /// Checks the attributes of the parent element itself; ValidateElements checks only the
        /// loaded children.
        /// </summary>
        internal void ValidateAttributes(params XAttributeDef[] attributeDefs)
        {
            ValidateAttributes(this._element, attributeDefs);
        }

        private static void ValidateAttributes(XElement element, IEnumerable<XAttributeDef> attributeDefs)
        {
            if (element == null) 
                return;

            // A null list allows no attributes at all, so any attribute present throws.
            var validAttributeDefs = (attributeDefs ?? new XAttributeDef[] { }).Distinct();

            // 属性を走査して、存在しない属性を属性に含めていないかチェック
            foreach (var attribute in element.Attributes())
            {
                // Attributes match by full XName, namespace included, and the first matching
                // definition supplies the AllowEmptyValue rule. Both errors are reported against
                // the element, not the attribute.
                var matchedDef = validAttributeDefs.FirstOrDefault(d => d.XmlName == attribute.Name);
                if (matchedDef == null)
                    throw XMarkDataParseError.UnknownData.CreateException(element);
                if (!matchedDef.AllowEmptyValue && string.IsNullOrEmpty(attribute.Value))
                    throw XMarkDataParseError.InconvertibleValue.CreateException(element);
            }
        }
    }

}
