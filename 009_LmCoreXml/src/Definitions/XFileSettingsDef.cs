/*
 * Defines a fixed set of named definitions for file-level settings. Every field is static
 * readonly, so each one is built once during static initialization and never reassigned. A
 * category field carries one name. Each XPropertyDef and XAttributeDef carries two strings: a
 * first name that matches the field name after its prefix, and a second name that often differs,
 * such as "XMovement" with "XOffset". The grouping under a category such as General_ or Trigger_
 * is kept by field naming alone, since no code here links a definition object to its category.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions
{
    /// <summary>
    /// Static class with no instances. None of the field initializers reads another field, so their
    /// textual order carries no dependency.
    /// </summary>
    public static class XFileSettingsDef
    {
        /// <summary>
        /// No member field carries the FileSettings_ prefix, while the other six categories each
        /// have prefixed members below.
        /// </summary>
        public static readonly XCategoryDef FileSettings = new XCategoryDef("FileSettings");
        /// <summary>
        /// Every category string in this class equals its field name, which does not hold for the
        /// property and attribute definitions below.
        /// </summary>
        public static readonly XCategoryDef General = new XCategoryDef("General");
        public static readonly XCategoryDef Trigger = new XCategoryDef("Trigger");
        public static readonly XCategoryDef Autofocus = new XCategoryDef("Autofocus");
        public static readonly XCategoryDef ImageCheckingBeforeMarking = new XCategoryDef("ImageCheckingBeforeMarking");
        public static readonly XCategoryDef ImageCheckingAfterMarking = new XCategoryDef("ImageCheckingAfterMarking");
        public static readonly XCategoryDef CompatibilityWithFormerModels = new XCategoryDef("CompatibilityWithFormerModels");

        public static readonly XPropertyDef General_Marking3D = new XPropertyDef("Marking3D", "Is3DMode");
        public static readonly XPropertyDef General_XMovement = new XPropertyDef("XMovement", "XOffset");
        public static readonly XPropertyDef General_YMovement = new XPropertyDef("YMovement", "YOffset");
        public static readonly XPropertyDef General_ZMovement = new XPropertyDef("ZMovement", "ZOffset");
        public static readonly XPropertyDef General_RotationMovement = new XPropertyDef("RotationMovement", "RotateOffset");
        /// <summary>
        /// Mirroring about the X axis is paired with "FlipVertical" and about the Y axis with
        /// "FlipHorizontal". Reflecting across a horizontal axis turns an image top to bottom, so
        /// the crossed pairing agrees with the geometry.
        /// </summary>
        public static readonly XPropertyDef General_XAxisMirroring = new XPropertyDef("XAxisMirroring", "FlipVertical");
        public static readonly XPropertyDef General_YAxisMirroring = new XPropertyDef("YAxisMirroring", "FlipHorizontal");
        public static readonly XPropertyDef General_EastAsianCharacters = new XPropertyDef("EastAsianCharacters", "EastAsianFont");
        public static readonly XPropertyDef Trigger_DelayTime = new XPropertyDef("DelayTime", "TriggerDelayTime");
        /// <summary>
        /// TriggerMode and AllowToStopHalfway are the only definitions in this class whose two
        /// strings are equal.
        /// </summary>
        public static readonly XPropertyDef Trigger_TriggerMode = new XPropertyDef("TriggerMode", "TriggerMode");
        public static readonly XPropertyDef Trigger_AllowToStopHalfway = new XPropertyDef("AllowToStopHalfway", "AllowToStopHalfway");
        public static readonly XPropertyDef Trigger_MinimumNumberOfScans = new XPropertyDef("MinimumNumberOfScans", "MinScanningTimes");
        /// <summary>
        /// "IsMaxScanningTimesEnabled" is the flag form of the next definition's
        /// "MaxScanningTimes". The minimum scan count has no such flag.
        /// </summary>
        public static readonly XPropertyDef Trigger_LimitNumberOfScans = new XPropertyDef("LimitNumberOfScans", "IsMaxScanningTimesEnabled");
        public static readonly XPropertyDef Trigger_MaximumNumberOfScans = new XPropertyDef("MaximumNumberOfScans", "MaxScanningTimes");
        public static readonly XPropertyDef Trigger_ScanInterval = new XPropertyDef("ScanInterval", "ScanningInterval");

        /// <summary>
        /// The first name "enabled" recurs for both image-checking categories below. The three
        /// attributes differ only in their second names, "AutoFocus", "PosCorDo" and
        /// "IsEnabledImageInspection", and in the fields holding them.
        /// </summary>
        public static readonly XAttributeDef Autofocus_Enabled = new XAttributeDef("enabled", "AutoFocus");
        public static readonly XPropertyDef Autofocus_UpperLimitOfWorkpieceDisplacement = new XPropertyDef("UpperLimitOfWorkpieceDisplacement", "UpperValidDisplacement");
        public static readonly XPropertyDef Autofocus_LowerLimitOfWorkpieceDisplacement = new XPropertyDef("LowerLimitOfWorkpieceDisplacement", "LowerValidDisplacement");

        public static readonly XAttributeDef ImageCheckingBeforeMarking_Enabled = new XAttributeDef("enabled", "PosCorDo");
        /// <summary>
        /// The before-marking and after-marking groups reuse the first names Model, TypeNoSetOnPv,
        /// ResponseTimeout, TimingInSignalInput and Application. Those first names alone therefore
        /// do not identify a definition, while the second names differ, for example
        /// "PosCorResponseTimeOut" against "ImageInspectionResponseTimeOut".
        /// </summary>
        public static readonly XPropertyDef ImageCheckingBeforeMarking_Model = new XPropertyDef("Model", "PosCorImageProcessorType");
        public static readonly XPropertyDef ImageCheckingBeforeMarking_TypeNoSetOnPv = new XPropertyDef("TypeNoSetOnPv", "PosCorImageProsessor");
        public static readonly XPropertyDef ImageCheckingBeforeMarking_ResponseTimeout = new XPropertyDef("ResponseTimeout", "PosCorResponseTimeOut");
        public static readonly XPropertyDef ImageCheckingBeforeMarking_TimingInSignalInput = new XPropertyDef("TimingInSignalInput", "PosCorBundleControl");
        public static readonly XPropertyDef ImageCheckingBeforeMarking_Application = new XPropertyDef("Application", "PremarkingInspectionApplication");

        public static readonly XAttributeDef ImageCheckingAfterMarking_Enabled = new XAttributeDef("enabled", "IsEnabledImageInspection");
        public static readonly XPropertyDef ImageCheckingAfterMarking_Application = new XPropertyDef("Application", "ImageInspectionType");
        public static readonly XPropertyDef ImageCheckingAfterMarking_Model = new XPropertyDef("Model", "CodeReadImageProcessorType");
        public static readonly XPropertyDef ImageCheckingAfterMarking_TypeNoSetOnPv = new XPropertyDef("TypeNoSetOnPv", "CodeReadImageProsessor");
        public static readonly XPropertyDef ImageCheckingAfterMarking_ResponseTimeout = new XPropertyDef("ResponseTimeout", "ImageInspectionResponseTimeOut");
        public static readonly XPropertyDef ImageCheckingAfterMarking_ObjectNoToCheck = new XPropertyDef("ObjectNoToCheck", "TargetObjectNo");
        public static readonly XPropertyDef ImageCheckingAfterMarking_CdrCheckerNoSetOnPv = new XPropertyDef("CdrCheckerNoSetOnPv", "CodeOrCharacterObjectCheckerNo");
        public static readonly XPropertyDef ImageCheckingAfterMarking_CheckHumanReadableText = new XPropertyDef("CheckHumanReadableText", "IsVerifyHumanReadableCharacter");
        public static readonly XPropertyDef ImageCheckingAfterMarking_CheckHumanReadableTextOfCompositeCode2DPart = new XPropertyDef("CheckHumanReadableTextOfCompositeCode2DPart", "IsVerifyHumanReadableCharacterFor2D");
        /// <summary>
        /// This is the only definition in this class built with string.Empty as its second
        /// argument. Its 2D variant on the next line has a non-empty second name.
        /// </summary>
        public static readonly XPropertyDef ImageCheckingAfterMarking_OcrCheckerNoSetOnPv = new XPropertyDef("OcrCheckerNoSetOnPv", string.Empty);
        public static readonly XPropertyDef ImageCheckingAfterMarking_OcrCheckerNoSetOnPv2D = new XPropertyDef("OcrCheckerNoSetOnPv2D", "HumanReadableCharacterCheckerNoFor2D");
        public static readonly XPropertyDef ImageCheckingAfterMarking_TimingInSignalInput = new XPropertyDef("TimingInSignalInput", "CodeReadBundleControl");

        /// <summary>
        /// All four compatibility definitions pair a plain first name with a second name starting
        /// with "Is" or "Former", for example "ProportionalType" with "FormerTextKerning".
        /// </summary>
        public static readonly XPropertyDef CompatibilityWithFormerModels_ApplyFormerOffsetOrder = new XPropertyDef("ApplyFormerOffsetOrder", "IsFormerOffsetSpecEnabled");
        public static readonly XPropertyDef CompatibilityWithFormerModels_ProportionalType = new XPropertyDef("ProportionalType", "FormerTextKerning");
        public static readonly XPropertyDef CompatibilityWithFormerModels_CodeMarkingDirection = new XPropertyDef("CodeMarkingDirection", "FormerBarcodeDirection");
        public static readonly XPropertyDef CompatibilityWithFormerModels_CodeSkipMarking2D = new XPropertyDef("CodeSkipMarking2D", "FormerBarcodeSkipMarking");
    }
}
