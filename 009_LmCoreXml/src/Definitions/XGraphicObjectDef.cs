/*
 * Defines names for a graphic object's settings: four categories plus the definitions for its
 * file, placement and size-and-filling groups. Three placement definitions are taken from
 * XMarkObjectDef rather than built here. Reading them therefore requires XMarkObjectDef's static
 * fields to be initialized first.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions
{
    public static class XGraphicObjectDef
    {
        public static readonly XCategoryDef GraphicObject = new XCategoryDef("GraphicObject");
        public static readonly XCategoryDef GraphicFile = new XCategoryDef("GraphicFile");
        public static readonly XCategoryDef PositionRotationScaling = new XCategoryDef("PositionRotationScaling");
        public static readonly XCategoryDef AdjustmentOfSizeAndFilling = new XCategoryDef("AdjustmentOfSizeAndFilling");

        /// <summary>
        /// The size-and-filling group has the only enabled attribute in this class, paired with
        /// "UseVariableParameters".
        /// </summary>
        public static readonly XAttributeDef AdjustmentOfSizeAndFilling_Enabled = new XAttributeDef("enabled", "UseVariableParameters");
        public static readonly XPropertyDef GraphicFile_GraphicFileName = new XPropertyDef("GraphicFileName", "DataResourceKey") { AllowEmptyValue = true };
        /// <summary>
        /// These three hold whatever XMarkObjectDef's PositionRotation fields contain when this
        /// class initializes. XScaling and YScaling below are constructed here instead.
        /// </summary>
        public static readonly XPropertyDef PositionRotationScaling_XPosition = XMarkObjectDef.PositionRotation_XPosition;
        public static readonly XPropertyDef PositionRotationScaling_YPosition = XMarkObjectDef.PositionRotation_YPosition;
        public static readonly XPropertyDef PositionRotationScaling_RotationAngle = XMarkObjectDef.PositionRotation_RotationAngle;
        public static readonly XPropertyDef PositionRotationScaling_XScaling = new XPropertyDef("XScaling", "ScaleX");
        public static readonly XPropertyDef PositionRotationScaling_YScaling = new XPropertyDef("YScaling", "ScaleY");
        /// <summary>
        /// SizeSpecification pairs with "AspectRatio" and Origin with "BasePosition", so the second
        /// names use different terms from the first.
        /// </summary>
        public static readonly XPropertyDef AdjustmentOfSizeAndFilling_SizeSpecifiation = new XPropertyDef("SizeSpecification", "AspectRatio");
        public static readonly XPropertyDef AdjustmentOfSizeAndFilling_Height = new XPropertyDef("Height", "Height");
        public static readonly XPropertyDef AdjustmentOfSizeAndFilling_Width = new XPropertyDef("Width", "Width");
        public static readonly XPropertyDef AdjustmentOfSizeAndFilling_Origin = new XPropertyDef("Origin", "BasePosition");
        public static readonly XPropertyDef AdjustmentOfSizeAndFilling_FillingLine = new XPropertyDef("FillingLine", "FillMethod");
        public static readonly XPropertyDef AdjustmentOfSizeAndFilling_FillingAngle = new XPropertyDef("FillingAngle", "FillAngle");
        public static readonly XPropertyDef AdjustmentOfSizeAndFilling_FillingLineSpacing = new XPropertyDef("FillingLineSpacing", "FillPitch");
        /// <summary>
        /// IgnoreLayers and GraphicFileName are the only definitions here with AllowEmptyValue set.
        /// </summary>
        public static readonly XPropertyDef AdjustmentOfSizeAndFilling_IgnoreLayers = new XPropertyDef("IgnoreLayers", "DxfLayers") { AllowEmptyValue = true };
        public static readonly XPropertyDef AdjustmentOfSizeAndFilling_FontInTheGraphic = new XPropertyDef("FontInTheGraphic", "Font");
    }
}
