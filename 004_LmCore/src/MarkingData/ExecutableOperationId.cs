/*
 * Identifies operations a user can run, from file selection to power correction. Four members are
 * tied to function-limit keys, and the last three carry no display-name key.
 */
using LmCore.Utility;

namespace LmCore.MarkingData
{
    public enum ExecutableOperationId
    {
        /// <summary>
        /// Unknown is 0, so an unset field reads as Unknown; later values are implicit from 1, so
        /// inserting a member shifts every value after it.
        /// </summary>
        Unknown = 0,

        [LocalizedEnumDisplayName("FileToMarkName")]
        SelectFile,

        [LocalizedEnumDisplayName("SaveFileName")]
        SaveFile,

        [LocalizedEnumDisplayName("PointIrradiateName")]
        PointIrradiate,

        [LocalizedEnumDisplayName("TestMarkingName")]
        TestMarking,

        [LocalizedEnumDisplayName("GuideViewName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_GUIDELASER)]
        GuideView,

        [LocalizedEnumDisplayName("GuidePointerName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_GUIDEPOINTER)]
        GuidePointer,

        /// <summary>
        /// PowerMeasure and PowerCorrect share the FLK_POWERMONITOR key.
        /// </summary>
        [LocalizedEnumDisplayName("RES_PowerMeasureName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_POWERMONITOR)]
        PowerMeasure,

        [LocalizedEnumDisplayName("RES_PowerCorrectName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_POWERMONITOR)]
        PowerCorrect,

        /// <summary>Applying a file.</summary>
        CanExecuteApplyFile,

        /// <summary>The rotate angle function.</summary>
        CanExecuteRotateAngleFunction,

        /// <summary>No operation applies.</summary>
        NonOperationApplicable,
    }
}
