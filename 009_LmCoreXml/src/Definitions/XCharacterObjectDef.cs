/*
 * Declares the shared category, attribute and property definitions for character marking objects,
 * and a resolver that turns a text-object type into a dictionary of nested property definitions.
 * The static class builds every definition once in its static constructor.
 * XCharacterObjectDefResolver then reads those fields, along with three position defs from
 * XMarkObjectDef, to build name-keyed lists. The plain text object and the lookup text object
 * share most entries. They differ only in how the text itself is addressed.
 */
using LmCore.Xml.Definitions.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.Xml.Definitions
{
    /// <summary>
    /// Holds the definitions as static read-only fields so that the resolver and other callers
    /// share one instance of each.
    /// </summary>
    public static class XCharacterObjectDef
    {
        public static readonly XCategoryDef CharacterObject;
        public static readonly XCategoryDef CharacterFormat;
        public static readonly XAttributeDef Type;

        /// <summary>
        /// These two values are plain strings rather than definition objects, fixed in the static
        /// constructor alongside the Type attribute definition.
        /// </summary>
        public static readonly string TypeValue_Direct;
        public static readonly string TypeValue_Reference;

        public static readonly XPropertyDef CharacterFormat_Text;
        public static readonly XPropertyDef CharacterFormat_AppliedCharacterStringsFirstStringNo;
        public static readonly XPropertyDef CharacterFormat_AppliedCharacterStringsLastStringNo;
        public static readonly XPropertyDef CharacterFormat_Font;
        public static readonly XPropertyDef CharacterFormat_CharacterArrangement;
        public static readonly XPropertyDef CharacterFormat_HorizontalAlignment;
        public static readonly XPropertyDef CharacterFormat_VerticalAlignment;
        public static readonly XPropertyDef CharacterFormat_CharacterSpacingType;
        public static readonly XPropertyDef CharacterFormat_CharacterHeight;
        public static readonly XPropertyDef CharacterFormat_CharacterWidth;
        public static readonly XPropertyDef CharacterFormat_CharacterSpacing;
        public static readonly XPropertyDef CharacterFormat_CharacterStringWidth;
        public static readonly XPropertyDef CharacterFormat_ArcRadius;
        public static readonly XPropertyDef CharacterFormat_CharacterSpacingAngle;
        public static readonly XPropertyDef CharacterFormat_ArcAngle;
        public static readonly XPropertyDef CharacterFormat_LinefeedSpacing;
        public static readonly XPropertyDef CharacterFormat_SpaceWidth;
        public static readonly XPropertyDef CharacterFormat_BoldLineWidth;

        public static readonly XPropertyDef PositionRotation_CenterXPosition;
        public static readonly XPropertyDef PositionRotation_CenterYPosition;
        public static readonly XPropertyDef PositionRotation_StartAngle;

        /// <summary>
        /// Fields are assigned here rather than in initializers. The runtime runs this constructor
        /// before the first field access, so the resolver below always sees them filled in.
        /// </summary>
        static XCharacterObjectDef()
        {
            // Category names are produced with nameof, so renaming one of these fields also
            // changes the name its category is built with.
            CharacterObject = new XCategoryDef(nameof(CharacterObject));
            CharacterFormat = new XCategoryDef(nameof(CharacterFormat));

            TypeValue_Direct = "Direct";
            TypeValue_Reference = "Reference";

            Type = new XAttributeDef("type", "ObjectType");

            // Only Text sets AllowEmptyValue. Every other property in this class leaves it unset.
            CharacterFormat_Text = new XPropertyDef("Text", string.Empty) { AllowEmptyValue = true };
            // The two string-number properties appear only in the lookup-text list below, while
            // Text appears only in the plain text list.
            CharacterFormat_AppliedCharacterStringsFirstStringNo = new XPropertyDef("AppliedCharacterStringsFirstStringNo", string.Empty);
            CharacterFormat_AppliedCharacterStringsLastStringNo = new XPropertyDef("AppliedCharacterStringsLastStringNo", string.Empty);
            CharacterFormat_Font = new XPropertyDef("Font", string.Empty);
            CharacterFormat_CharacterArrangement = new XPropertyDef("CharacterArrangement", string.Empty);
            CharacterFormat_HorizontalAlignment = new XPropertyDef("HorizontalAlignment", string.Empty);
            CharacterFormat_VerticalAlignment = new XPropertyDef("VerticalAlignment", string.Empty);
            CharacterFormat_CharacterSpacingType = new XPropertyDef("CharacterSpacingType", string.Empty);
            CharacterFormat_CharacterHeight = new XPropertyDef("CharacterHeight", string.Empty);
            CharacterFormat_CharacterWidth = new XPropertyDef("CharacterWidth", string.Empty);
            CharacterFormat_CharacterSpacing = new XPropertyDef("CharacterSpacing", string.Empty);
            CharacterFormat_CharacterStringWidth = new XPropertyDef("CharacterStringWidth", string.Empty);
            CharacterFormat_ArcRadius = new XPropertyDef("ArcRadius", string.Empty);
            CharacterFormat_CharacterSpacingAngle = new XPropertyDef("CharacterSpacingAngle", string.Empty);
            CharacterFormat_ArcAngle = new XPropertyDef("ArcAngle", string.Empty);
            CharacterFormat_LinefeedSpacing = new XPropertyDef("LinefeedSpacing", string.Empty);
            CharacterFormat_SpaceWidth = new XPropertyDef("SpaceWidth", string.Empty);
            CharacterFormat_BoldLineWidth = new XPropertyDef("BoldLineWidth", string.Empty);

            // These three sit beside XMarkObjectDef's X, Y and rotation defs, and both resolver
            // lists add them right after those.
            PositionRotation_CenterXPosition = new XPropertyDef("CenterXPosition", string.Empty);
            PositionRotation_CenterYPosition = new XPropertyDef("CenterYPosition", string.Empty);
            PositionRotation_StartAngle = new XPropertyDef("StartAngle", string.Empty);
        }
    }

    /// <summary>
    /// Supplies the base resolver with a factory for a name-to-nested-definition dictionary, chosen
    /// by the marking object type passed in.
    /// </summary>
    public class XCharacterObjectDefResolver : XDefResolver
    {
        /// <summary>
        /// The type is captured in a delegate and handed to the base. An unsupported type therefore
        /// throws whenever the base invokes that delegate, which need not be during construction.
        /// </summary>
        public XCharacterObjectDefResolver(Type type) : base(() => CreateDefs(type))
        {
        }

        /// <summary>
        /// Chooses the entry list by exact type equality. A subclass of either supported type does
        /// not match and reaches the NotSupportedException branch.
        /// </summary>
        private static IDictionary<string, XPropertyDef> CreateDefs(Type type)
        {
            if (type == typeof(MarkingData.TextObject))
            {
                // ToDictionary keys each entry by Def.XmlName and stores NestedDef as the value.
                // If two entries share an XmlName, it throws ArgumentException, so each list must
                // keep names unique.
                return CreateForTextObject().ToDictionary(i => i.Def.XmlName, i => i.NestedDef);
            }
            else if (type == typeof(MarkingData.LookupTextObject))
            {
                return CreateForLookupTextObject().ToDictionary(i => i.Def.XmlName, i => i.NestedDef);
            }
            else
            {
                // Every type other than the two above ends here, including subclasses of them.
                throw new NotSupportedException("指定した印字オブジェクトはサポートしていません。");
            }
        }

        /// <summary>
        /// Pairs each character property with its nested name. For example,
        /// CharacterFormat_ArcAngle is paired with "TextOpenAngle". Because the results land in a
        /// dictionary, yield order does not affect lookups.
        /// </summary>
        private static IEnumerable<(XPropertyDef Def, XPropertyDef NestedDef)> CreateForTextObject()
        {
            // Text, paired with "Data", is the one entry this list has that the lookup list lacks.
            yield return Create(XCharacterObjectDef.CharacterFormat_Text, "Data");
            yield return Create(XCharacterObjectDef.CharacterFormat_Font, "Font");
            yield return Create(XCharacterObjectDef.CharacterFormat_CharacterArrangement, "Shape");
            yield return Create(XCharacterObjectDef.CharacterFormat_HorizontalAlignment, "HOrigin");
            yield return Create(XCharacterObjectDef.CharacterFormat_VerticalAlignment, "VOrigin");
            yield return Create(XCharacterObjectDef.CharacterFormat_CharacterSpacingType, "Layout");
            yield return Create(XCharacterObjectDef.CharacterFormat_CharacterHeight, "CharHeight");
            yield return Create(XCharacterObjectDef.CharacterFormat_CharacterWidth, "CharWidth");
            yield return Create(XCharacterObjectDef.CharacterFormat_CharacterSpacing, "CharInterval");
            yield return Create(XCharacterObjectDef.CharacterFormat_CharacterStringWidth, "TextWidth");
            yield return Create(XCharacterObjectDef.CharacterFormat_ArcRadius, "Radius");
            yield return Create(XCharacterObjectDef.CharacterFormat_CharacterSpacingAngle, "CharIntervalAngle");
            yield return Create(XCharacterObjectDef.CharacterFormat_ArcAngle, "TextOpenAngle");
            yield return Create(XCharacterObjectDef.CharacterFormat_LinefeedSpacing, "LineInterval");
            yield return Create(XCharacterObjectDef.CharacterFormat_SpaceWidth, "SpaceWidth");
            yield return Create(XCharacterObjectDef.CharacterFormat_BoldLineWidth, "BoldWeight");

            // The X, Y and rotation entries reuse XMarkObjectDef's shared defs and take the
            // single-argument Create overload. The center and start-angle entries that follow come
            // from this class with explicit nested names.
            yield return Create(XMarkObjectDef.PositionRotation_XPosition);
            yield return Create(XMarkObjectDef.PositionRotation_YPosition);
            yield return Create(XMarkObjectDef.PositionRotation_RotationAngle);
            yield return Create(XCharacterObjectDef.PositionRotation_CenterXPosition, "TextCenterX");
            yield return Create(XCharacterObjectDef.PositionRotation_CenterYPosition, "TextCenterY");
            yield return Create(XCharacterObjectDef.PositionRotation_StartAngle, "BaseAngle");
        }

        /// <summary>
        /// Matches the text-object list entry for entry, except that the leading Text entry is
        /// replaced by the first and last string number entries.
        /// </summary>
        private static IEnumerable<(XPropertyDef Def, XPropertyDef NestedDef)> CreateForLookupTextObject()
        {
            // "StartRowIndex" and "EndRowIndex" take the place of the single "Data" entry used by
            // the plain text object.
            yield return Create(XCharacterObjectDef.CharacterFormat_AppliedCharacterStringsFirstStringNo, "StartRowIndex");
            yield return Create(XCharacterObjectDef.CharacterFormat_AppliedCharacterStringsLastStringNo, "EndRowIndex");
            yield return Create(XCharacterObjectDef.CharacterFormat_Font, "Font");
            yield return Create(XCharacterObjectDef.CharacterFormat_CharacterArrangement, "Shape");
            yield return Create(XCharacterObjectDef.CharacterFormat_HorizontalAlignment, "HOrigin");
            yield return Create(XCharacterObjectDef.CharacterFormat_VerticalAlignment, "VOrigin");
            yield return Create(XCharacterObjectDef.CharacterFormat_CharacterSpacingType, "Layout");
            yield return Create(XCharacterObjectDef.CharacterFormat_CharacterHeight, "CharHeight");
            yield return Create(XCharacterObjectDef.CharacterFormat_CharacterWidth, "CharWidth");
            yield return Create(XCharacterObjectDef.CharacterFormat_CharacterSpacing, "CharInterval");
            yield return Create(XCharacterObjectDef.CharacterFormat_CharacterStringWidth, "TextWidth");
            yield return Create(XCharacterObjectDef.CharacterFormat_ArcRadius, "Radius");
            yield return Create(XCharacterObjectDef.CharacterFormat_CharacterSpacingAngle, "CharIntervalAngle");
            yield return Create(XCharacterObjectDef.CharacterFormat_ArcAngle, "TextOpenAngle");
            yield return Create(XCharacterObjectDef.CharacterFormat_LinefeedSpacing, "LineInterval");
            yield return Create(XCharacterObjectDef.CharacterFormat_SpaceWidth, "SpaceWidth");
            yield return Create(XCharacterObjectDef.CharacterFormat_BoldLineWidth, "BoldWeight");

            yield return Create(XMarkObjectDef.PositionRotation_XPosition);
            yield return Create(XMarkObjectDef.PositionRotation_YPosition);
            yield return Create(XMarkObjectDef.PositionRotation_RotationAngle);
            yield return Create(XCharacterObjectDef.PositionRotation_CenterXPosition, "TextCenterX");
            yield return Create(XCharacterObjectDef.PositionRotation_CenterYPosition, "TextCenterY");
            yield return Create(XCharacterObjectDef.PositionRotation_StartAngle, "BaseAngle");
        }
    }
}
