/*
 * Reads a graphic-object XML element into a new LogoObject and adds that object to the target
 * group. Parse opens a parse section on the object, reads its object number, and then walks the
 * categories. Each category method loads the child names it expects into a ParsingElementLoader,
 * validates them, and sets values through the one shared section in a fixed order. The descriptors
 * are refreshed after the values that decide which later properties apply. The ignore-layers text
 * takes a custom route that turns a range list into a layer list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Parsers.Core;
using XMark = LmCore.Xml.Definitions.XGraphicObjectDef;

namespace LmCore.Xml.Parsers
{
    /// <summary>
    /// Reads a graphic (logo) object, the counterpart of XGraphicObjectBuilder, and adds it to the
    /// target group.
    /// </summary>
    internal class XGraphicObjectParser : XMarkObjectParser
    {
        protected override void Parse(XElement element, ObjectGroup targetGroup)
        {
            // A null element returns at once, so nothing is created or added.
            if (element == null)
                return;

            var obj = new LogoObject();
            // The using block disposes the section when the block ends, even when a parse error is
            // thrown, so cleanup happens before the exception leaves Parse.
            using (var sct = BeginParse(obj))
            {
                // The object number is set before any category value.
                ParseObjectNo(element, sct);
                ParseCategories(element, sct);
            }
            // Added only after the whole object parsed, so a failed object never enters the group.
            targetGroup.AddDirect(obj);
        }

        private void ParseCategories(XElement element, XMarkDataParseSection sct)
        {
            var loader = new ParsingElementLoader(element);
            loader.Load(XMarkObjectDef.General);
            loader.Load(XMark.GraphicFile);
            loader.Load(XMark.PositionRotationScaling);
            loader.Load(XMarkObjectDef.LaserCorrection);
            // All four category names are registered before one validation pass over the element's
            // children.
            loader.ValidateElements();
            ParseGeneral(loader[XMarkObjectDef.General], sct);
            // The file comes first: which of the remaining properties apply depends on it.
            ParseGraphicFile(loader[XMark.GraphicFile], sct);
            sct.RefreshPropertyDescriptors();
            ParsePositionRotationScaling(loader[XMark.PositionRotationScaling], sct);
            ParseLaserCorrection(loader[XMarkObjectDef.LaserCorrection], sct);
        }

        private void ParseGraphicFile(XElement element, XMarkDataParseSection sct)
        {
            // A missing graphic file element leaves the file name unset, and the refresh after
            // this call still runs.
            if (element == null)
                return;

            var loader = new ParsingElementLoader(element);
            loader.Load(XMark.GraphicFile_GraphicFileName);
            loader.ValidateElements();
            sct.ParseAndSetValue(loader, XMark.GraphicFile_GraphicFileName);
        }

        private void ParsePositionRotationScaling(XElement element, XMarkDataParseSection sct)
        {
            if (element == null)
                return;

            var loader = new ParsingElementLoader(element);
            loader.Load(XMark.PositionRotationScaling_XPosition);
            loader.Load(XMark.PositionRotationScaling_YPosition);
            loader.Load(XMark.PositionRotationScaling_RotationAngle);
            loader.Load(XMark.PositionRotationScaling_XScaling);
            loader.Load(XMark.PositionRotationScaling_YScaling);
            // The adjustment element is registered together with its Enabled name; the enabled
            // value is read later as an attribute of that element, not through the loader.
            loader.Load(XMark.AdjustmentOfSizeAndFilling, XMark.AdjustmentOfSizeAndFilling_Enabled);
            loader.ValidateElements();

            sct.ParseAndSetValue(loader, XMark.PositionRotationScaling_XPosition);
            sct.ParseAndSetValue(loader, XMark.PositionRotationScaling_YPosition);
            sct.ParseAndSetValue(loader, XMark.PositionRotationScaling_RotationAngle);
            sct.ParseAndSetValue(loader, XMark.PositionRotationScaling_XScaling);
            sct.ParseAndSetValue(loader, XMark.PositionRotationScaling_YScaling);
            // The nested adjustment element is read only after the five position, rotation and
            // scaling values are set.
            ParseAdjustmentOfSizeAndFilling(loader[XMark.AdjustmentOfSizeAndFilling], sct);
        }

        private void ParseAdjustmentOfSizeAndFilling(XElement element, XMarkDataParseSection sct)
        {
            if (element == null)
                return;

            var loader = new ParsingElementLoader(element);
            loader.Load(XMark.AdjustmentOfSizeAndFilling_SizeSpecifiation);
            loader.Load(XMark.AdjustmentOfSizeAndFilling_Height);
            loader.Load(XMark.AdjustmentOfSizeAndFilling_Width);
            loader.Load(XMark.AdjustmentOfSizeAndFilling_Origin);
            loader.Load(XMark.AdjustmentOfSizeAndFilling_FillingLine);
            loader.Load(XMark.AdjustmentOfSizeAndFilling_FillingAngle);
            loader.Load(XMark.AdjustmentOfSizeAndFilling_FillingLineSpacing);
            loader.Load(XMark.AdjustmentOfSizeAndFilling_IgnoreLayers);
            loader.Load(XMark.AdjustmentOfSizeAndFilling_FontInTheGraphic);
            loader.ValidateElements();

            // The enabled flag decides which of the values below apply, so the descriptors are
            // refreshed after it, and again after the size specification.
            var enabledAttr = ParsingElementResolver.FindAttribute(element, XMark.AdjustmentOfSizeAndFilling_Enabled);
            // FindAttribute reads the enabled value straight from the element's attributes; it is
            // not one of the names loaded above.
            sct.ParseAndSetValue(enabledAttr, XMark.AdjustmentOfSizeAndFilling_Enabled);
            sct.RefreshPropertyDescriptors();
            sct.ParseAndSetValue(loader, XMark.AdjustmentOfSizeAndFilling_SizeSpecifiation);
            sct.RefreshPropertyDescriptors();
            sct.ParseAndSetValue(loader, XMark.AdjustmentOfSizeAndFilling_Height);
            sct.ParseAndSetValue(loader, XMark.AdjustmentOfSizeAndFilling_Width);
            sct.ParseAndSetValue(loader, XMark.AdjustmentOfSizeAndFilling_Origin);
            sct.ParseAndSetValue(loader, XMark.AdjustmentOfSizeAndFilling_FillingLine);
            sct.ParseAndSetValue(loader, XMark.AdjustmentOfSizeAndFilling_FillingAngle);
            sct.ParseAndSetValue(loader, XMark.AdjustmentOfSizeAndFilling_FillingLineSpacing);
            // This takes SetValue with ParseIgnoreLayers instead of ParseAndSetValue, because the
            // text is a range list that must become a whole layer list built from the object's
            // current layers.
            sct.SetValue<LogoObject>(loader[XMark.AdjustmentOfSizeAndFilling_IgnoreLayers],
                XMark.AdjustmentOfSizeAndFilling_IgnoreLayers, ParseIgnoreLayers);
            sct.ParseAndSetValue(loader, XMark.AdjustmentOfSizeAndFilling_FontInTheGraphic);
        }

        /// <summary>
        /// Reads the ranges written by the builder, e.g. "1-3,5,7-8", and returns the object's
        /// layers with exactly those marked as unused. An empty text leaves every layer in use.
        /// </summary>
        private static object ParseIgnoreLayers(XElement element, LogoObject obj)
        {
            // Numbers are limited to 0 through MaxLayerNum - 1, and the HashSet merges duplicates,
            // so "1-3,2,5" gives {1,2,3,5}.
            var ignored = new HashSet<int>(EditableRangeParser.Parse(element.Value, 0, DxfLayer.MaxLayerNum - 1, out var invalidText));
            // Any unreadable part of the text fails the whole value, not just that part.
            if (invalidText.Length != 0)
            {
                throw element.CreateException(XMarkDataParseError.InconvertibleValue);
            }

            // Each listed layer is rebuilt through new DxfLayer(l) with IsUsed set from the set.
            // For layers 0, 1, 2 and the set {1,5}, layers 0 and 2 stay in use and layer 1 becomes
            // unused.
            var layers = obj.DxfLayers.Select(l => new DxfLayer(l) { IsUsed = !ignored.Contains(l.Index) }).ToList();
            // Ignored layers the object does not list yet are added as unused.
            layers.AddRange(ignored.Where(i => layers.All(l => l.Index != i))
                .Select(i => new DxfLayer { Index = i, IsUsed = false }));
            // Sorting by index puts the added layers in place, so the example above yields 0, 1,
            // 2, 5, with 5 unused.
            return layers.OrderBy(l => l.Index).ToList();
        }
    }
}
