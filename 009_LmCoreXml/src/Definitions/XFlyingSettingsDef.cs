/*
 * Defines on-the-fly marking names: two categories and five property definitions, built once at
 * static initialization. Unlike the property fields, whose first strings follow the field name,
 * the FlyingSettings field holds the name "OnTheFlyMarkingSettings".
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions
{
    public static class XFlyingSettingsDef
    {
        public static readonly XCategoryDef FlyingSettings = new XCategoryDef("OnTheFlyMarkingSettings");
        public static readonly XCategoryDef FlyingSettingsForOneFile = new XCategoryDef("OnTheFlySettingsForOneFile");

        public static readonly XPropertyDef FlyingSettingsForOneFile_WorkpieceSpacing = new XPropertyDef("WorkpieceSpacing", "MarkingInterval");
        public static readonly XPropertyDef FlyingSettingsForOneFile_LineSpeed = new XPropertyDef("LineSpeed", "LineSpeed");
        public static readonly XPropertyDef FlyingSettingsForOneFile_WorkpieceReferenceBoundary = new XPropertyDef("WorkpieceReferenceBoundary", "WorkReferencePosition");
        public static readonly XPropertyDef FlyingSettingsForOneFile_LasingStartBoundary = new XPropertyDef("LasingStartBoundary", "MarkingStartPosition");
        public static readonly XPropertyDef FlyingSettingsForOneFile_OverrunCorrection = new XPropertyDef("OverrunCorrection", "QualityAdjustment");
    }
}
