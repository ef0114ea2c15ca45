/*
 * Builds one text marking object from an XML element and adds it to the target group once all its
 * values have been parsed. Parse picks the concrete object type from the element's type attribute
 * and opens a parse section on it. It then sets the object number and each category (general,
 * character format, position/rotation, laser correction) in a fixed order. Character format values
 * are set in stages, with property descriptors refreshed between them. For reference-type objects,
 * the parsed start and end row indexes are checked at the end.
 */
using System;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Parsers.Core;

namespace LmCore.Xml.Parsers
{
    internal class XCharacterObjectParser : XMarkObjectParser
    {
        protected override void Parse(XElement element, ObjectGroup targetGroup)
        {
            if (element is null) { return; }

            // CreateObj throws for an unknown or absent type, so nothing is parsed or added for
            // such an element.
            var obj = CreateObj(element);
            using (var sct = BeginParse(obj)) {
                ParseObjectNo(element, sct);
                ParseCategories(element, sct);
            }
            // The object is added only after the section is disposed without an exception, so a
            // failing element leaves the group unchanged.
            targetGroup.AddDirect(obj);
        }

        private MarkingObjectBase CreateObj(XElement element)
        {
            // A missing attribute yields null, which matches neither type value and falls through
            // to the InconvertibleValue exception.
            var typeStr = element.FindAttribute(XCharacterObjectDef.Type)?.Value;
            if (typeStr == XCharacterObjectDef.TypeValue_Direct) {
                return new TextObject();
            }
            if (typeStr == XCharacterObjectDef.TypeValue_Reference) {
                // The reference type is accepted only when the feature key is supported; otherwise
                // the element fails as InconsistentData rather than as an unknown type.
                if (Context.FuncLimChecker.IsNotSupported(FunctionLimitKeys.FLK_FEATURE_V1300_1)) {
                    throw element.CreateException(XMarkDataParseError.InconsistentData);
                }
                return new LookupTextObject();
            }
            throw element.CreateException(XMarkDataParseError.InconvertibleValue);
        }

        /// <summary>
        /// All four category children are loaded and validated together before any is parsed, so a
        /// structural error is raised before any value is set. Each ParseXxx receives null for an
        /// absent category.
        /// </summary>
        private void ParseCategories(XElement element, XMarkDataParseSection sct)
        {
            var loader = new ParsingElementLoader(element);
            loader.Load(XMarkObjectDef.General);
            loader.Load(XCharacterObjectDef.CharacterFormat);
            loader.Load(XMarkObjectDef.PositionRotation);
            loader.Load(XMarkObjectDef.LaserCorrection);
            // ValidateElements runs after every Load call, so each expected child is registered
            // before the element is checked.
            loader.ValidateElements();
            ParseGeneral(loader[XMarkObjectDef.General], sct);
            ParseCharacterFormat(loader[XCharacterObjectDef.CharacterFormat], sct);
            ParsePositionRotation(loader[XMarkObjectDef.PositionRotation], sct);
            ParseLaserCorrection(loader[XMarkObjectDef.LaserCorrection], sct);
        }

        private void ParseCharacterFormat(XElement element, XMarkDataParseSection sct)
        {
            if (element is null) { return; }

            var loader = new ParsingElementLoader(element);
            loader.Load(XCharacterObjectDef.CharacterFormat_Text);
            loader.Load(XCharacterObjectDef.CharacterFormat_AppliedCharacterStringsFirstStringNo);
            loader.Load(XCharacterObjectDef.CharacterFormat_AppliedCharacterStringsLastStringNo);
            loader.Load(XCharacterObjectDef.CharacterFormat_Font);
            loader.Load(XCharacterObjectDef.CharacterFormat_CharacterArrangement);
            loader.Load(XCharacterObjectDef.CharacterFormat_HorizontalAlignment);
            loader.Load(XCharacterObjectDef.CharacterFormat_VerticalAlignment);
            loader.Load(XCharacterObjectDef.CharacterFormat_CharacterSpacingType);
            loader.Load(XCharacterObjectDef.CharacterFormat_CharacterHeight);
            loader.Load(XCharacterObjectDef.CharacterFormat_CharacterWidth);
            loader.Load(XCharacterObjectDef.CharacterFormat_CharacterSpacing);
            loader.Load(XCharacterObjectDef.CharacterFormat_CharacterStringWidth);
            loader.Load(XCharacterObjectDef.CharacterFormat_ArcRadius);
            loader.Load(XCharacterObjectDef.CharacterFormat_CharacterSpacingAngle);
            loader.Load(XCharacterObjectDef.CharacterFormat_ArcAngle);
            loader.Load(XCharacterObjectDef.CharacterFormat_LinefeedSpacing);
            loader.Load(XCharacterObjectDef.CharacterFormat_SpaceWidth);
            loader.Load(XCharacterObjectDef.CharacterFormat_BoldLineWidth);
            loader.ValidateElements();

            // The resolver is keyed on the runtime type created by CreateObj (TextObject or
            // LookupTextObject), so the same definitions can resolve differently per type.
            var resolver = new XCharacterObjectDefResolver(sct.GetComponent<MarkingObjectBase>().GetType());
            // Values are set in a deliberate order rather than load order. The block up to
            // BoldLineWidth is set first, and the refresh calls below depend on these values
            // already being on the object.
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_Text, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_AppliedCharacterStringsFirstStringNo, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_AppliedCharacterStringsLastStringNo, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_Font, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_CharacterArrangement, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_HorizontalAlignment, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_CharacterHeight, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_CharacterWidth, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_LinefeedSpacing, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_BoldLineWidth, false);
            // Refreshing here rebuilds the descriptors from the values set so far. Anything parsed
            // after this call is resolved against the updated set, so moving a property across a
            // refresh changes which descriptors it is parsed with.
            sct.RefreshPropertyDescriptors();
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_CharacterSpacingType, false);
            // A second refresh follows CharacterSpacingType, so the spacing, width, arc and
            // alignment values below are parsed with descriptors that reflect the chosen spacing
            // type.
            sct.RefreshPropertyDescriptors();
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_VerticalAlignment, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_CharacterSpacing, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_CharacterStringWidth, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_ArcRadius, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_CharacterSpacingAngle, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_ArcAngle, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.CharacterFormat_SpaceWidth, false);
            // The row check runs only after all format values are set, because it reads the start
            // and end row indexes from the finished object.
            if (!ValidateRowIndexes(sct)) {
                throw element.CreateException(XMarkDataParseError.UnimportableData);
            }
        }

        /// <summary>
        /// Overrides the shared position handling so that the arc-related center X/Y and start
        /// angle are loaded alongside the common X, Y and rotation values. All six are resolved
        /// through the character resolver.
        /// </summary>
        protected override void ParsePositionRotation(XElement element, XMarkDataParseSection sct)
        {
            if (element is null) { return; }

            var loader = new ParsingElementLoader(element);
            loader.Load(XMarkObjectDef.PositionRotation_XPosition);
            loader.Load(XMarkObjectDef.PositionRotation_YPosition);
            loader.Load(XMarkObjectDef.PositionRotation_RotationAngle);
            loader.Load(XCharacterObjectDef.PositionRotation_CenterXPosition);
            loader.Load(XCharacterObjectDef.PositionRotation_CenterYPosition);
            loader.Load(XCharacterObjectDef.PositionRotation_StartAngle);
            loader.ValidateElements();

            var resolver = new XCharacterObjectDefResolver(sct.GetComponent<MarkingObjectBase>().GetType());
            sct.ParseAndSetValue(loader, resolver, XMarkObjectDef.PositionRotation_XPosition, false);
            sct.ParseAndSetValue(loader, resolver, XMarkObjectDef.PositionRotation_YPosition, false);
            sct.ParseAndSetValue(loader, resolver, XMarkObjectDef.PositionRotation_RotationAngle, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.PositionRotation_CenterXPosition, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.PositionRotation_CenterYPosition, false);
            sct.ParseAndSetValue(loader, resolver, XCharacterObjectDef.PositionRotation_StartAngle, false);
        }

        /// <summary>
        /// Returns true for any object that is not a LookupTextObject, so the row index check
        /// applies only to the reference type.
        /// </summary>
        private bool ValidateRowIndexes(XMarkDataParseSection sct)
        {
            var obj = sct.GetComponent<LookupTextObject>();
            if (obj is null) { return true; }
            return LookupTextRowIndexesValidationAttribute.ValidateRowIndexes(obj.StartRowIndex, obj.EndRowIndex);
        }
    }
}
