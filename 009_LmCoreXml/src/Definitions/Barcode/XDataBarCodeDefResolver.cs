/*
 * Builds the table of XML property definitions for a GS1 DataBar code element, with its contents
 * chosen by the DataBar variant. The constructor gives the base resolver a factory that switches
 * on the variant and picks one of the generator methods. Each pair yielded by Create becomes one
 * dictionary entry, keyed by the first definition's XmlName with the second definition as the
 * value. Each CCACCB variant yields the same list as its plain counterpart, with Code_CodeData2d
 * inserted right after Code_CodeData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static LmCore.MarkingData.GS1DataBarObject;
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions.Barcode
{
    /// <summary>
    /// GS1 DataBarコード要素のXML定義のリゾルバを提供します。
    /// </summary>
    internal class XDataBarCodeDefResolver : XDefResolver
    {
        /// <summary>
        /// The variant is captured in the lambda, so the dictionary is built only when the base
        /// class invokes the factory, not here.
        /// </summary>
        public XDataBarCodeDefResolver(GS1DataBarType dataBarType)
            : base(() => CreateDefs(dataBarType))
        {
        }

        /// <summary>
        /// Several variants share one property list; unknown variants throw instead of returning an
        /// empty table.
        /// </summary>
        private static IDictionary<string, XPropertyDef> CreateDefs(GS1DataBarType type)
        {
            switch (type)
            {
                case GS1DataBarType.OmnidirectionalAndTruncated:
                case GS1DataBarType.Limited:
                case GS1DataBarType.Expanded:
                    // ToDictionary throws ArgumentException if two yielded pairs share an XmlName,
                    // so every generator must list distinct properties. For example,
                    // OmnidirectionalAndTruncated yields three entries keyed by the XmlNames of
                    // code data, module width and the height-to-module-width ratio.
                    return CreateForNotStacked().ToDictionary(i => i.Item1.XmlName, i => i.Item2);
                case GS1DataBarType.OmnidirectionalAndTruncatedCCACCB:
                case GS1DataBarType.LimitedCCACCB:
                case GS1DataBarType.ExpandedCCACCB:
                    return CreateForNotStackedCCA_CCB().ToDictionary(i => i.Item1.XmlName, i => i.Item2);
                case GS1DataBarType.Stacked:
                    return CreateForStacked().ToDictionary(i => i.Item1.XmlName, i => i.Item2);
                case GS1DataBarType.StackedCCACCB:
                    return CreateForStackedCCA_CCB().ToDictionary(i => i.Item1.XmlName, i => i.Item2);
                case GS1DataBarType.StackedOmnidirectional:
                    return CreateForStackedOmnidirectional().ToDictionary(i => i.Item1.XmlName, i => i.Item2);
                case GS1DataBarType.StackedOmnidirectionalCCACCB:
                    return CreateForStackedOmnidirectionalCCA_CCB().ToDictionary(i => i.Item1.XmlName, i => i.Item2);
                case GS1DataBarType.ExpandedStacked:
                    return CreateForExpandedStacked().ToDictionary(i => i.Item1.XmlName, i => i.Item2);
                case GS1DataBarType.ExpandedStackedCCACCB:
                    return CreateForExpandedStackedCCA_CCB().ToDictionary(i => i.Item1.XmlName, i => i.Item2);
                // Reached for any GS1DataBarType value without a case above, including values
                // added to the enum later.
                default:
                    throw new NotSupportedException("指定したGS1 DataBarタイプはサポートしていません。");
            }
        }

        /// <summary>
        /// Used by the three non-stacked variants: code data, module width and a single barcode
        /// height ratio.
        /// </summary>
        private static IEnumerable<(XPropertyDef, XPropertyDef)> CreateForNotStacked()
        {
            yield return Create(XDataBarObjectDef.Code_CodeData);
            yield return Create(XDataBarObjectDef.Code_ModuleWidth);
            yield return Create(XDataBarObjectDef.Code_BarcodeHeightToModuleWidthRatio);
        }

        /// <summary>
        /// Same as CreateForNotStacked with the 2D code data after the code data, giving four
        /// entries.
        /// </summary>
        private static IEnumerable<(XPropertyDef, XPropertyDef)> CreateForNotStackedCCA_CCB()
        {
            yield return Create(XDataBarObjectDef.Code_CodeData);
            yield return Create(XDataBarObjectDef.Code_CodeData2d);
            yield return Create(XDataBarObjectDef.Code_ModuleWidth);
            yield return Create(XDataBarObjectDef.Code_BarcodeHeightToModuleWidthRatio);
        }

        /// <summary>
        /// Stacked replaces the single height ratio with a lower-barcode height ratio plus a
        /// separator height ratio.
        /// </summary>
        private static IEnumerable<(XPropertyDef, XPropertyDef)> CreateForStacked()
        {
            yield return Create(XDataBarObjectDef.Code_CodeData);
            yield return Create(XDataBarObjectDef.Code_ModuleWidth);
            yield return Create(XDataBarObjectDef.Code_LowerBarcodeHeightToModuleWidthRatio);
            yield return Create(XDataBarObjectDef.Code_SeparatorHeightToModuleWidthRatio);
        }

        /// <summary>
        /// Five entries: the Stacked list with the 2D code data inserted after the code data.
        /// </summary>
        private static IEnumerable<(XPropertyDef, XPropertyDef)> CreateForStackedCCA_CCB()
        {
            yield return Create(XDataBarObjectDef.Code_CodeData);
            yield return Create(XDataBarObjectDef.Code_CodeData2d);
            yield return Create(XDataBarObjectDef.Code_ModuleWidth);
            yield return Create(XDataBarObjectDef.Code_LowerBarcodeHeightToModuleWidthRatio);
            yield return Create(XDataBarObjectDef.Code_SeparatorHeightToModuleWidthRatio);
        }

        /// <summary>
        /// Uses a per-row height ratio rather than the lower-barcode ratio that Stacked uses, still
        /// with a separator ratio.
        /// </summary>
        private static IEnumerable<(XPropertyDef, XPropertyDef)> CreateForStackedOmnidirectional()
        {
            yield return Create(XDataBarObjectDef.Code_CodeData);
            yield return Create(XDataBarObjectDef.Code_ModuleWidth);
            yield return Create(XDataBarObjectDef.Code_BarcodeRowHeightToModuleWidthRatio);
            yield return Create(XDataBarObjectDef.Code_SeparatorHeightToModuleWidthRatio);
        }

        private static IEnumerable<(XPropertyDef, XPropertyDef)> CreateForStackedOmnidirectionalCCA_CCB()
        {
            yield return Create(XDataBarObjectDef.Code_CodeData);
            yield return Create(XDataBarObjectDef.Code_CodeData2d);
            yield return Create(XDataBarObjectDef.Code_ModuleWidth);
            yield return Create(XDataBarObjectDef.Code_BarcodeRowHeightToModuleWidthRatio);
            yield return Create(XDataBarObjectDef.Code_SeparatorHeightToModuleWidthRatio);
        }

        /// <summary>
        /// Among the lists here, only the ExpandedStacked variants include SegmentsPerRow.
        /// </summary>
        private static IEnumerable<(XPropertyDef, XPropertyDef)> CreateForExpandedStacked()
        {
            yield return Create(XDataBarObjectDef.Code_CodeData);
            yield return Create(XDataBarObjectDef.Code_ModuleWidth);
            yield return Create(XDataBarObjectDef.Code_SegmentsPerRow);
            yield return Create(XDataBarObjectDef.Code_BarcodeRowHeightToModuleWidthRatio);
            yield return Create(XDataBarObjectDef.Code_SeparatorHeightToModuleWidthRatio);
        }

        /// <summary>
        /// With six entries this is the largest list: the ExpandedStacked list plus the 2D code
        /// data.
        /// </summary>
        private static IEnumerable<(XPropertyDef, XPropertyDef)> CreateForExpandedStackedCCA_CCB()
        {
            yield return Create(XDataBarObjectDef.Code_CodeData);
            yield return Create(XDataBarObjectDef.Code_CodeData2d);
            yield return Create(XDataBarObjectDef.Code_ModuleWidth);
            yield return Create(XDataBarObjectDef.Code_SegmentsPerRow);
            yield return Create(XDataBarObjectDef.Code_BarcodeRowHeightToModuleWidthRatio);
            yield return Create(XDataBarObjectDef.Code_SeparatorHeightToModuleWidthRatio);
        }
    }
}
