/*
 * Serializes a GS1DataBarObject into XML by overriding the section hooks of XBarcodeObjectBuilder:
 * code, module, laser correction, 2D code settings, 2D laser correction and human-readable text.
 * Each hook calls the inherited Build for one XDataBarObjectDef entry and hands the result to
 * AddIfNotNull on the section element. The order of these calls is therefore the order in which
 * entries are appended. Only BuildCode resolves entries through a resolver keyed by the barcode's
 * Type; the other hooks build each entry directly from its definition.
 */
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Utilities;
using LmCore.Xml.Definitions.Barcode;

namespace LmCore.Xml.Builders.Barcode
{
    
    /// <summary>
    /// Supplies only the content of each section: the section elements arrive as parameters, except
    /// for laser correction, where the element comes from the base method.
    /// </summary>
    class XDataBarObjectBuilder : XBarcodeObjectBuilder<GS1DataBarObject>
    {
        #region XBarcodeObjectBuilder Implementation

        /// <summary>
        /// Fills the code section. The resolver is created on every call from the current object's
        /// Type, so the entries follow whatever type the object has at build time.
        /// </summary>
        protected override void BuildCode(XElement element)
        {
            XDataBarCodeDefResolver defRes = new XDataBarCodeDefResolver(BarcodeObj.Type);

            // The DataBar type entry is built without the resolver and ahead of every
            // resolver-based entry, so it is appended first.
            element.AddIfNotNull(Build(XDataBarObjectDef.Code_Gs1DataBarType));
            // The third argument is true only for CodeData and ModuleWidth and false for the six
            // other resolver-based entries. Keep this pairing when adding or reordering entries,
            // since the Build overload decides what the flag changes.
            element.AddIfNotNull(Build(defRes, XDataBarObjectDef.Code_CodeData, true));            
            element.AddIfNotNull(Build(defRes, XDataBarObjectDef.Code_CodeData2d, false));
            element.AddIfNotNull(Build(defRes, XDataBarObjectDef.Code_ModuleWidth, true));
            element.AddIfNotNull(Build(defRes, XDataBarObjectDef.Code_SegmentsPerRow, false));
            element.AddIfNotNull(Build(defRes, XDataBarObjectDef.Code_LowerBarcodeHeightToModuleWidthRatio, false));
            element.AddIfNotNull(Build(defRes, XDataBarObjectDef.Code_BarcodeRowHeightToModuleWidthRatio, false));
            element.AddIfNotNull(Build(defRes, XDataBarObjectDef.Code_BarcodeHeightToModuleWidthRatio, false));
            element.AddIfNotNull(Build(defRes, XDataBarObjectDef.Code_SeparatorHeightToModuleWidthRatio, false));
        }
        
        /// <summary>
        /// Module section: marking direction and inversion first, then the left and right guard
        /// widths, each given as a ratio to the module width.
        /// </summary>
        protected override void BuildModule(XElement element)
        {
            element.AddIfNotNull(Build(XDataBarObjectDef.Module_CodeMarkingDirection));
            element.AddIfNotNull(Build(XDataBarObjectDef.Module_Invert));
            
            element.AddIfNotNull(Build(XDataBarObjectDef.Module_LeftGuardWidthToModuleWidthRatio));
            element.AddIfNotNull(Build(XDataBarObjectDef.Module_RightGuardWidthToModuleWidthRatio));
        }

        /// <summary>
        /// Unlike the other hooks, this one returns its element. It takes what the base
        /// implementation builds, appends the three separator corrections after the base content,
        /// and hands the same element back.
        /// </summary>
        protected override XElement BuildLaserCorrection()
        {
            XElement lsrCorrection = base.BuildLaserCorrection();
            lsrCorrection.AddIfNotNull(Build(XDataBarObjectDef.LaserCorrection_SeparatorLaserPowerCorrection));
            lsrCorrection.AddIfNotNull(Build(XDataBarObjectDef.LaserCorrection_SeparatorScanSpeedCorrection));
            lsrCorrection.AddIfNotNull(Build(XDataBarObjectDef.LaserCorrection_SeparatorPulseCycleCorrection));
            return lsrCorrection;
        }
        
        /// <summary>
        /// 2D stacked settings: row height and separator height as module-width ratios, plus the
        /// row count and the horizontal quiet zone.
        /// </summary>
        protected override void BuildCodeSettings2d(XElement element)
        {
            element.AddIfNotNull(Build(XDataBarObjectDef.CodeSettings2d_RowHeightToModuleWidthRatio));
            element.AddIfNotNull(Build(XDataBarObjectDef.CodeSettings2d_NumberOfRows));
            element.AddIfNotNull(Build(XDataBarObjectDef.CodeSettings2d_HorizontalQuietZoneToModuleWidthRatio));
            element.AddIfNotNull(Build(XDataBarObjectDef.CodeSettings2d_SeparatorHeightToModuleWidthRatio));
        }

        /// <summary>
        /// Main-bar corrections come first and separator corrections second, mirroring the split
        /// made in BuildLaserCorrection.
        /// </summary>
        protected override void BuildLaserCorrection2d(XElement element)
        {
            element.AddIfNotNull(Build(XDataBarObjectDef.LaserCorrection2d_LaserPowerCorrection));
            element.AddIfNotNull(Build(XDataBarObjectDef.LaserCorrection2d_ScanSpeedCorrection));
            element.AddIfNotNull(Build(XDataBarObjectDef.LaserCorrection2d_PulseCycleCorrection));

            element.AddIfNotNull(Build(XDataBarObjectDef.LaserCorrection2d_SeparatorLaserPowerCorrection));
            element.AddIfNotNull(Build(XDataBarObjectDef.LaserCorrection2d_SeparatorScanSpeedCorrection));
            element.AddIfNotNull(Build(XDataBarObjectDef.LaserCorrection2d_SeparatorPulseCycleCorrection));
        }

        /// <summary>
        /// Both forms are covered by one section: Enabled and Enabled2d, and separate relative X/Y
        /// positions for the linear and 2D layouts. These sit alongside a single shared set of
        /// font, size, spacing, line-feed, bold-width and correction entries.
        /// </summary>
        protected override void BuildHumanReadableText(XElement element)
        {
            element.AddIfNotNull(Build(XDataBarObjectDef.HumanReadableText_Enabled));
            element.AddIfNotNull(Build(XDataBarObjectDef.HumanReadableText_Enabled2d));
            element.AddIfNotNull(Build(XDataBarObjectDef.HumanReadableText_Font));
            element.AddIfNotNull(Build(XDataBarObjectDef.HumanReadableText_AutoPositioning));
            element.AddIfNotNull(Build(XDataBarObjectDef.HumanReadableText_RelativeXPosition));
            element.AddIfNotNull(Build(XDataBarObjectDef.HumanReadableText_RelativeYPosition));
            element.AddIfNotNull(Build(XDataBarObjectDef.HumanReadableText_RelativeXPosition2d));
            element.AddIfNotNull(Build(XDataBarObjectDef.HumanReadableText_RelativeYPosition2d));
            element.AddIfNotNull(Build(XDataBarObjectDef.HumanReadableText_CharacterHeight));
            element.AddIfNotNull(Build(XDataBarObjectDef.HumanReadableText_CharacterWidth));
            element.AddIfNotNull(Build(XDataBarObjectDef.HumanReadableText_CharacterSpacing));
            element.AddIfNotNull(Build(XDataBarObjectDef.HumanReadableText_Linefeed));
            element.AddIfNotNull(Build(XDataBarObjectDef.HumanReadableText_LinefeedSpacing));
            element.AddIfNotNull(Build(XDataBarObjectDef.HumanReadableText_BoldLineWidth));
            element.AddIfNotNull(Build(XDataBarObjectDef.HumanReadableText_LaserPowerCorrection));
            element.AddIfNotNull(Build(XDataBarObjectDef.HumanReadableText_ScanSpeedCorrection));
            element.AddIfNotNull(Build(XDataBarObjectDef.HumanReadableText_PulseCycleCorrection));
        }
        #endregion
    }
}
