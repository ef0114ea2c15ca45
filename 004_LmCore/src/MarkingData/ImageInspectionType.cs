using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>画像検査のタイプ</summary>
    public enum ImageInspectionType
    {
        /// <summary>コード読み取り</summary>
        [LocalizedEnumDisplayName("RES_CodeVerifyTypeName")]
        CodeRead,

        /// <summary>文字読み取り</summary>
        [LocalizedEnumDisplayName("RES_CheckerVerifyTypeName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1500_1)]
        CharacterRead,

        /// <summary>撮像して検査</summary>
        [LocalizedEnumDisplayName("RES_CaptureAndInspect")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1500_1)]
        CaptureAndInspect,

        /// <summary>Verification.</summary>
        Verification,

        /// <summary>Comparison with a model.</summary>
        CompareModel,
    }
}
