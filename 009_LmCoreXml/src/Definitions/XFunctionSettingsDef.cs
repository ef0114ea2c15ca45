/*
 * Defines names for function-level settings, split into six groups, each introduced by its own
 * comment. Most groups pair a container category with an item category, such as Counters with
 * Counter. Every group has at least one XAttributeDef whose first name is "id". All fields are
 * static readonly and built once, and nothing beyond the shared field-name prefix ties an item to
 * its container or members.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions
{
    public static class XFunctionSettingsDef
    {
        public static readonly XCategoryDef FunctionSettings = new XCategoryDef("FunctionSettings");

        // Counters

        public static readonly XCategoryDef Counters = new XCategoryDef("Counters");
        public static readonly XCategoryDef Counter = new XCategoryDef("Counter");
        /// <summary>
        /// Counter_Id, ExpiryTime_Id, LotConfiguration_Id and ReferenceCharacterStrings_Id all pair
        /// "id" with "ID", so they differ only as separate objects in separate fields. The other id
        /// attributes in this class use string.Empty as their second argument.
        /// </summary>
        public static readonly XAttributeDef Counter_Id = new XAttributeDef("id", "ID");
        public static readonly XPropertyDef Counter_StartingValue = new XPropertyDef("StartingValue", "InitialValue");
        public static readonly XPropertyDef Counter_EndValue = new XPropertyDef("EndValue", "EndValue");
        public static readonly XPropertyDef Counter_StepValue = new XPropertyDef("StepValue", "StepValue");
        /// <summary>
        /// CountTiming pairs with "CountSourceID" and ResetAtDateChange with "ResetEveryDay".
        /// StartingValue pairs with "InitialValue", while EndValue and StepValue keep the same
        /// string on both sides.
        /// </summary>
        public static readonly XPropertyDef Counter_CountTiming = new XPropertyDef("CountTiming", "CountSourceID");
        public static readonly XPropertyDef Counter_ResetAtDateChange = new XPropertyDef("ResetAtDateChange", "ResetEveryDay");

        // Expiry times

        public static readonly XCategoryDef ExpiryTimes = new XCategoryDef("ExpiryTimes");
        public static readonly XCategoryDef ExpiryTime = new XCategoryDef("ExpiryTime");
        public static readonly XAttributeDef ExpiryTime_Id = new XAttributeDef("id", "ID");
        public static readonly XPropertyDef ExpiryTime_NumberOfPeriods = new XPropertyDef("NumberOfPeriods", "Limit");
        public static readonly XPropertyDef ExpiryTime_PeriodUnit = new XPropertyDef("PeriodUnit", "DateUnitType");
        public static readonly XPropertyDef ExpiryTime_TodayIncluded = new XPropertyDef("TodayIncluded", "IsIncludeToday");

        // Lot settings

        public static readonly XCategoryDef Lot = new XCategoryDef("Lot");
        public static readonly XCategoryDef LotConfiguration = new XCategoryDef("LotConfiguration");
        public static readonly XAttributeDef LotConfiguration_Id = new XAttributeDef("id", "ID");
        public static readonly XPropertyDef LotConfiguration_LotType = new XPropertyDef("LotType", "Period");
        public static readonly XPropertyDef LotConfiguration_LotUnit = new XPropertyDef("LotUnit", "Unit");
        public static readonly XCategoryDef LotPeriodCharacters = new XCategoryDef("LotPeriodCharacters");
        public static readonly XCategoryDef LotPeriodCharacter = new XCategoryDef("LotPeriodCharacter");
        /// <summary>
        /// The id, From and To definitions of this item all take string.Empty as their second
        /// argument. Only LotCharacter has a non-empty second name.
        /// </summary>
        public static readonly XAttributeDef LotPeriodCharacter_Id = new XAttributeDef("id", string.Empty);
        public static readonly XPropertyDef LotPeriodCharacter_From = new XPropertyDef("From", string.Empty);
        public static readonly XPropertyDef LotPeriodCharacter_To = new XPropertyDef("To", string.Empty);
        /// <summary>
        /// AllowEmptyValue is set through an object initializer, so it is assigned after the
        /// constructor runs. The same flag is set on ReferenceCharacterString and
        /// RegisteredCharacter, and all three are paired with the second name "Data".
        /// </summary>
        public static readonly XPropertyDef LotPeriodCharacter_LotCharacter = new XPropertyDef("LotCharacter", "Data") { AllowEmptyValue = true };

        // Reference character strings

        public static readonly XCategoryDef ReferenceCharacterStrings = new XCategoryDef("ReferenceCharacterStrings");
        /// <summary>
        /// ReferenceCharacterStrings has no separate item category, so its id attribute and its
        /// single property both take the container's prefix.
        /// </summary>
        public static readonly XAttributeDef ReferenceCharacterStrings_Id = new XAttributeDef("id", "ID");
        public static readonly XPropertyDef ReferenceCharacterStrings_ReferenceCharacterString = new XPropertyDef("ReferenceCharacterString", "Data") { AllowEmptyValue = true };

        // Registered characters

        public static readonly XCategoryDef RegisteredCharacters = new XCategoryDef("RegisteredCharacters");
        public static readonly XCategoryDef RegistrationTables = new XCategoryDef("RegistrationTables");
        public static readonly XCategoryDef RegistrationTable = new XCategoryDef("RegistrationTable");
        public static readonly XAttributeDef RegistrationTable_Id = new XAttributeDef("id", string.Empty);
        public static readonly XAttributeDef RegisteredCharacter_Id = new XAttributeDef("id", string.Empty);
        /// <summary>
        /// InputMethod is used as a first name twice, with "ParallelInput" here and "Usage" for
        /// ExternalOffsets_InputMethod, so the first name alone cannot tell them apart.
        /// </summary>
        public static readonly XPropertyDef RegisteredCharacters_InputMethod = new XPropertyDef("InputMethod", "ParallelInput");
        public static readonly XPropertyDef RegistrationTable_RegisteredCharacter = new XPropertyDef("RegisteredCharacter", "Data") { AllowEmptyValue = true };

        // External offsets

        public static readonly XCategoryDef ExternalOffsets = new XCategoryDef("ExternalOffsets");
        public static readonly XCategoryDef ExternalOffsetList = new XCategoryDef("ExternalOffsetList");
        public static readonly XCategoryDef ExternalOffset = new XCategoryDef("ExternalOffset");
        public static readonly XAttributeDef ExternalOffset_Id = new XAttributeDef("id", string.Empty);
        public static readonly XPropertyDef ExternalOffsets_InputMethod = new XPropertyDef("InputMethod", "Usage");
        /// <summary>
        /// The first name "XMovement" also appears in XFileSettingsDef. There it pairs with
        /// "XOffset", while here the pairs are "OffsetX", "OffsetY" and "OffsetTheta".
        /// </summary>
        public static readonly XPropertyDef ExternalOffset_XMovement = new XPropertyDef("XMovement", "OffsetX");
        public static readonly XPropertyDef ExternalOffset_YMovement = new XPropertyDef("YMovement", "OffsetY");
        public static readonly XPropertyDef ExternalOffset_RotationMovement = new XPropertyDef("RotationMovement", "OffsetTheta");
        public static readonly XPropertyDef ExternalOffset_LaserPowerCorrection = new XPropertyDef("LaserPowerCorrection", "Power");
    }
}
