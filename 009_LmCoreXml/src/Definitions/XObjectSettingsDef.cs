/*
 * Holds the XML definitions for object group settings as static read-only category, attribute and
 * property fields, all assigned together in the static constructor. Categories take a single name.
 * Attributes and properties take two strings, such as ("XMovement", "PositionX") or
 * ("MarkingOnOff", "IsMarkable"), and the two strings of a pair often differ. Field name prefixes
 * group the properties under General, PositionCorrection, RotationCorrection, StepAndRepeat,
 * Overwriting, FineAdjustment and StepAndRepeatFineAdjustment. None of the constructor calls
 * passes a category to a property, so that grouping exists only in the field names.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions
{
    public static class XObjectSettingsDef
    {
        /// <summary>
        /// Nine category definitions, each built from a single element name in the static
        /// constructor.
        /// </summary>
        public static readonly XCategoryDef ObjectSettings;
        public static readonly XCategoryDef ObjectGroup;
        public static readonly XCategoryDef General;
        public static readonly XCategoryDef PositionCorrection;
        public static readonly XCategoryDef RotationCorrection;
        public static readonly XCategoryDef StepAndRepeat;
        public static readonly XCategoryDef Overwriting;
        public static readonly XCategoryDef FineAdjustment;
        public static readonly XCategoryDef StepAndRepeatFineAdjustment;

        /// <summary>
        /// ObjectGroup_Id and StepAndRepeatFineAdjustment_Id are built from the same pair ("id",
        /// "ID") but are separate instances, so the field chosen decides which definition a caller
        /// holds.
        /// </summary>
        public static readonly XAttributeDef ObjectGroup_Id;
        public static readonly XAttributeDef ObjectGroup_Type;
        public static readonly XAttributeDef StepAndRepeat_Enabled;
        public static readonly XAttributeDef StepAndRepeatFineAdjustment_Id;

        public static readonly XPropertyDef General_ObjectGroupName;
        public static readonly XPropertyDef General_MarkingOnOff;
        public static readonly XPropertyDef General_Shape3D;
        /// <summary>
        /// PositionCorrection_XMovement and StepAndRepeatFineAdjustment_XMovement share the first
        /// string "XMovement" but pair it with "PositionX" and "X". The same holds for Y, Z and
        /// RotationMovement. A dictionary keyed on that shared string would therefore reject the
        /// second entry if both sets were put into one table.
        /// </summary>
        public static readonly XPropertyDef PositionCorrection_XMovement;
        public static readonly XPropertyDef PositionCorrection_YMovement;
        public static readonly XPropertyDef PositionCorrection_ZMovement;
        public static readonly XPropertyDef RotationCorrection_RotationMovement;
        public static readonly XPropertyDef StepAndRepeat_NumberOfRows;
        public static readonly XPropertyDef StepAndRepeat_NumberOfColumns;
        public static readonly XPropertyDef StepAndRepeat_RowStep;
        public static readonly XPropertyDef StepAndRepeat_ColumnStep;
        public static readonly XPropertyDef StepAndRepeat_BasePosition;
        public static readonly XPropertyDef StepAndRepeat_CountIndividually;
        public static readonly XPropertyDef StepAndRepeat_CountMarkingOff;
        public static readonly XPropertyDef StepAndRepeat_CounterStartingPosition;
        public static readonly XPropertyDef StepAndRepeat_CountDirection;
        public static readonly XPropertyDef Overwriting_NumberOfOverwritings;
        public static readonly XPropertyDef Overwriting_OverwritingInterval;
        public static readonly XPropertyDef FineAdjustment_Defocusing;
        public static readonly XPropertyDef FineAdjustment_LineWidth;
        public static readonly XPropertyDef FineAdjustment_BoldFillingLineSpacing;
        public static readonly XPropertyDef FineAdjustment_BarcodeFillingLineSpacing;

        public static readonly XPropertyDef AdjustmentNo;
        public static readonly XPropertyDef StepAndRepeatFineAdjustment_Item;
        public static readonly XPropertyDef StepAndRepeatFineAdjustment_Element;
        public static readonly XPropertyDef StepAndRepeatFineAdjustment_StartRow;
        public static readonly XPropertyDef StepAndRepeatFineAdjustment_StartColumn;
        public static readonly XPropertyDef StepAndRepeatFineAdjustment_LastRow;
        public static readonly XPropertyDef StepAndRepeatFineAdjustment_LastColumn;
        public static readonly XPropertyDef StepAndRepeatFineAdjustment_XMovement;
        public static readonly XPropertyDef StepAndRepeatFineAdjustment_YMovement;
        public static readonly XPropertyDef StepAndRepeatFineAdjustment_ZMovement;
        public static readonly XPropertyDef StepAndRepeatFineAdjustment_RotationMovement;
        public static readonly XPropertyDef StepAndRepeatFineAdjustment_LaserPowerCorrection;

        /// <summary>
        /// An explicit static constructor runs once, before the first access to any static member,
        /// so every field it assigns is set when a caller reads it. An exception thrown here would
        /// surface as TypeInitializationException on every later access to the class.
        /// </summary>
        static XObjectSettingsDef()
        {
            ObjectSettings = new XCategoryDef("ObjectSettings");
            ObjectGroup = new XCategoryDef("ObjectGroup");
            General = new XCategoryDef("General");
            PositionCorrection = new XCategoryDef("PositionCorrection");
            RotationCorrection = new XCategoryDef("RotationCorrection");
            StepAndRepeat = new XCategoryDef("StepAndRepeat");
            Overwriting = new XCategoryDef("Overwriting");
            FineAdjustment = new XCategoryDef("FineAdjustment");
            StepAndRepeatFineAdjustment = new XCategoryDef("StepAndRepeatFineAdjustment");

            ObjectGroup_Id = new XAttributeDef("id", "ID");
            ObjectGroup_Type = new XAttributeDef("type", "Type");
            StepAndRepeat_Enabled = new XAttributeDef("enabled", "Enabled");
            StepAndRepeatFineAdjustment_Id = new XAttributeDef("id", "ID");

            // Only this property sets AllowEmptyValue to true. All the others here keep whatever
            // default XPropertyDef gives them.
            General_ObjectGroupName = new XPropertyDef("ObjectGroupName", "Name") { AllowEmptyValue = true };
            General_MarkingOnOff = new XPropertyDef("MarkingOnOff", "IsMarkable");
            General_Shape3D = new XPropertyDef("Shape3D", "RelatedThreeDimensionalShapeId");
            PositionCorrection_XMovement = new XPropertyDef("XMovement", "PositionX");
            PositionCorrection_YMovement = new XPropertyDef("YMovement", "PositionY");
            PositionCorrection_ZMovement = new XPropertyDef("ZMovement", "PositionZ");
            RotationCorrection_RotationMovement = new XPropertyDef("RotationMovement", "AngleZ");
            // The step-and-repeat grid properties do not mirror their names exactly:
            // "NumberOfRows" pairs with "Row" and "NumberOfColumns" with "Col", while "RowStep"
            // repeats itself.
            StepAndRepeat_NumberOfRows = new XPropertyDef("NumberOfRows", "Row");
            StepAndRepeat_NumberOfColumns = new XPropertyDef("NumberOfColumns", "Col");
            StepAndRepeat_RowStep = new XPropertyDef("RowStep", "RowStep");
            StepAndRepeat_ColumnStep = new XPropertyDef("ColumnStep", "ColStep");
            StepAndRepeat_BasePosition = new XPropertyDef("BasePosition", "BasePosition");
            // "CountIndividually" pairs with "CountUpEachStep" and "CountDirection" with
            // "MarkingDirection", so code matching either string must use the exact pair shown
            // here.
            StepAndRepeat_CountIndividually = new XPropertyDef("CountIndividually", "CountUpEachStep");
            StepAndRepeat_CountMarkingOff = new XPropertyDef("CountMarkingOff", "MarkingOffCountAction");
            StepAndRepeat_CounterStartingPosition = new XPropertyDef("CounterStartingPosition", "CountStartPosition");
            StepAndRepeat_CountDirection = new XPropertyDef("CountDirection", "MarkingDirection");
            // The second names spell "OverWriting" with a capital W, while the first names use
            // "Overwriting". Any string match on them is therefore case-sensitive to that letter.
            Overwriting_NumberOfOverwritings = new XPropertyDef("NumberOfOverwritings", "OverWritingNumOfTimes");
            Overwriting_OverwritingInterval = new XPropertyDef("OverwritingInterval", "OverWritingIntervalTime");
            // The fine adjustment pairs keep "LineWidth" unchanged but map "Defocusing" to
            // "WorkDefocus" and the two filling spacings to "TextBoldFillPitch" and
            // "BarcodeFillPitch".
            FineAdjustment_Defocusing = new XPropertyDef("Defocusing", "WorkDefocus");
            FineAdjustment_LineWidth = new XPropertyDef("LineWidth", "LineWidth");
            FineAdjustment_BoldFillingLineSpacing = new XPropertyDef("BoldFillingLineSpacing", "TextBoldFillPitch");
            FineAdjustment_BarcodeFillingLineSpacing = new XPropertyDef("BarcodeFillingLineSpacing", "BarcodeFillPitch");

            // "Item" pairs with "AdjustKind" and "Element" with "TargetKind". Further down,
            // "LastRow" and "LastColumn" pair with "EndRow" and "EndCol", not with names that
            // repeat the first string.
            StepAndRepeatFineAdjustment_Item = new XPropertyDef("Item", "AdjustKind");
            StepAndRepeatFineAdjustment_Element = new XPropertyDef("Element", "TargetKind");
            StepAndRepeatFineAdjustment_StartRow = new XPropertyDef("StartRow", "StartRow");
            StepAndRepeatFineAdjustment_StartColumn = new XPropertyDef("StartColumn", "StartCol");
            StepAndRepeatFineAdjustment_LastRow = new XPropertyDef("LastRow", "EndRow");
            StepAndRepeatFineAdjustment_LastColumn = new XPropertyDef("LastColumn", "EndCol");
            StepAndRepeatFineAdjustment_XMovement = new XPropertyDef("XMovement", "X");
            StepAndRepeatFineAdjustment_YMovement = new XPropertyDef("YMovement", "Y");
            StepAndRepeatFineAdjustment_ZMovement = new XPropertyDef("ZMovement", "Z");
            StepAndRepeatFineAdjustment_RotationMovement = new XPropertyDef("RotationMovement", "Angle");
            // "LaserPowerCorrection" pairs with "Power" here, while XPointRadiationObjectDef pairs
            // the same first string with "LaserPowerOffset".
            StepAndRepeatFineAdjustment_LaserPowerCorrection = new XPropertyDef("LaserPowerCorrection", "Power");
        }
    }
}
