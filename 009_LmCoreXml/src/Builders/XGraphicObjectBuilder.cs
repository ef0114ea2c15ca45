/*
 * Turns a marking object into a GraphicObject XML element; LogoObject is the only type handled,
 * and any other type, or null, throws NotSupportedException. One build section opened over the
 * logo is passed to each group builder, and each appends property elements for general settings,
 * the graphic file, position/rotation/scaling and laser correction. The size-and-filling group and
 * its ignore-layers entry appear only when their properties are readable. The ignore-layers value
 * is computed from the logo's DXF layers as a compact range list rather than read directly.
 */
using LmCore.MarkingData;
using LmCore.Xml.Definitions;
using LmCore.Xml.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using XMark = LmCore.Xml.Definitions.XGraphicObjectDef;

namespace LmCore.Xml.Builders
{
    internal class XGraphicObjectBuilder : XMarkObjectBuilder
    {
        protected override XElement Build(MarkingObjectBase obj)
        {
            switch (obj)
            {
                case LogoObject: return Build((LogoObject)obj);

                default: throw new NotSupportedException("指定した印字オブジェクトはサポートしていません。");
            }
        }

        private XElement Build(LogoObject obj)
        {
            // Disposed at method end, after every group builder has read through it.
            using var sct = BeginBuild(obj);

            XElement result = Build(XMark.GraphicObject);
            result.AddIfNotNull(sct.Build(XMarkObjectDef.Id));
            result.AddIfNotNullOrEmpty(BuildGeneral(sct));
            result.AddIfNotNullOrEmpty(BuildGraphicFile(sct));
            result.AddIfNotNullOrEmpty(BuildPositionRotationScaling(sct));
            result.AddIfNotNullOrEmpty(BuildLaserCorrection(sct));

            return result;
        }

        private XElement BuildGraphicFile(XMarkDataBuildSection sct)
        {
            XElement result = Build(XMark.GraphicFile);
            result.AddIfNotNullOrEmpty(sct.Build(XMark.GraphicFile_GraphicFileName, true));

            return result;
        }

        protected XElement BuildPositionRotationScaling(XMarkDataBuildSection sct)
        {
            XElement result = Build(XMark.PositionRotationScaling);
            result.AddIfNotNullOrEmpty(sct.Build(XMark.PositionRotationScaling_XPosition, true));
            result.AddIfNotNullOrEmpty(sct.Build(XMark.PositionRotationScaling_YPosition, true));
            result.AddIfNotNullOrEmpty(sct.Build(XMark.PositionRotationScaling_RotationAngle, true));
            result.AddIfNotNullOrEmpty(sct.Build(XMark.PositionRotationScaling_XScaling, true));
            result.AddIfNotNullOrEmpty(sct.Build(XMark.PositionRotationScaling_YScaling, true));
            result.AddIfNotNull(BuildAdjustmentOfSizeAndFilling(sct));

            return result;
        }

        private XElement BuildAdjustmentOfSizeAndFilling(XMarkDataBuildSection sct)
        {
            // If the Enabled property is not readable, the whole group is skipped and null is
            // returned.
            if (!sct.IsReadableProperty(XMark.AdjustmentOfSizeAndFilling_Enabled))
                return null;

            XElement result = Build(XMark.AdjustmentOfSizeAndFilling);
            result.AddIfNotNull(sct.Build(XMark.AdjustmentOfSizeAndFilling_Enabled));
            result.AddIfNotNullOrEmpty(sct.Build(XMark.AdjustmentOfSizeAndFilling_SizeSpecifiation, true));
            result.AddIfNotNullOrEmpty(sct.Build(XMark.AdjustmentOfSizeAndFilling_Height, true));
            result.AddIfNotNullOrEmpty(sct.Build(XMark.AdjustmentOfSizeAndFilling_Width, true));
            result.AddIfNotNullOrEmpty(sct.Build(XMark.AdjustmentOfSizeAndFilling_Origin, true));
            result.AddIfNotNullOrEmpty(sct.Build(XMark.AdjustmentOfSizeAndFilling_FillingLine, true));
            result.AddIfNotNullOrEmpty(sct.Build(XMark.AdjustmentOfSizeAndFilling_FillingAngle, true));
            result.AddIfNotNullOrEmpty(sct.Build(XMark.AdjustmentOfSizeAndFilling_FillingLineSpacing, true));
            // Sits between FillingLineSpacing and FontInTheGraphic, which fixes the layer list's
            // position in the group.
            result.AddIfNotNullOrEmpty(BuildIgnoreLayers(sct));
            result.AddIfNotNullOrEmpty(sct.Build(XMark.AdjustmentOfSizeAndFilling_FontInTheGraphic, true));

            return result;
        }

        private XElement BuildIgnoreLayers(XMarkDataBuildSection sct)
        {
            if (!sct.IsReadableProperty(XMark.AdjustmentOfSizeAndFilling_IgnoreLayers))
                return null;

            var logo = sct.GetComponent<LogoObject>();
            var value = FormatIgnoreLayers(logo.DxfLayers);

            return Build(XMark.AdjustmentOfSizeAndFilling_IgnoreLayers, value);
        }

        /// <summary>
        /// Collects the indexes of layers whose IsUsed is false, sorts them and joins runs of
        /// consecutive indexes as Start-End; unused indexes 1,2,3,5,7,8 give "1-3,5,7-8". With no
        /// unused layers the result is an empty string.
        /// </summary>
        private static string FormatIgnoreLayers(IList<DxfLayer> layers)
        {
            // Deferred query: Any, First and Skip below each evaluate it again over layers.
            var ignoredIndexes = layers.Where(l => !l.IsUsed).Select(l => l.Index).OrderBy(i => i);
            if (!ignoredIndexes.Any()) return string.Empty;

            int? s = null;
            var results = new List<(int Start, int? End)>();

            int start = ignoredIndexes.First();
            results.Add((start, s));

            foreach (int index in ignoredIndexes.Skip(1))
            {
                // An index one above the previous extends the last run: after 1, index 2 turns
                // (1,null) into (1,2) and 3 makes it (1,3). A repeated index does not match, so
                // 4,4 gives "4,4".
                if (start + 1 == index)
                {
                    (int l, _) = results.Last();
                    results[results.Count - 1] = (l, index);

                    start = index;
                }
                else
                {
                    // A gap starts a new run with no End, which is written as a lone number.
                    results.Add((index, s));
                    start = index;
                }
            }

            var fragments = results.Select(
                g => g.End is null ? $"{g.Start}" : $"{g.Start}-{g.End}"
            );
            return string.Join(",", fragments);
        }
    }
}
