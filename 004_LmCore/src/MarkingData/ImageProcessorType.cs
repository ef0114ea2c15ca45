using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>認識ユニットのタイプ</summary>
    public enum ImageProcessorType
    {
        /// <summary>PV230</summary>
        [FixedEnumDisplayName("PV230", false)]
        PV230,

        /// <summary>DataMan</summary>
        [FixedEnumDisplayName("DataMan", false)]
        DataMan,

        /// <summary>ABR10・11・12</summary>
        [FixedEnumDisplayName("LP-ABR11/LP-ABR12", false)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_LPABR10)]
        ABR10,
        /// <summary>ABR30</summary>
        [FixedEnumDisplayName("LP-ABR30", false)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_LPABR30)]
        ABR30,

        /// <summary>ABR code reader.</summary>
        ABR,

        /// <summary>ABR code reader, stand-alone.</summary>
        ABRStandAlone,

        /// <summary>ABR1200 code reader.</summary>
        ABR1200,

        /// <summary>ABX code reader.</summary>
        ABX,

        /// <summary>DataMan code reader on its AUX port.</summary>
        DataManAUX,

        /// <summary>DC cast image processor.</summary>
        DCCast,

        /// <summary>Vision sensor.</summary>
        VisionSensor,

        /// <summary>LP-ABR code reader.</summary>
        LPABR,

        /// <summary>LP-AB device found by the external device search.</summary>
        LPAB,

        /// <summary>LP-ATT3 tap device.</summary>
        LPATT3_Tap,

        /// <summary>PV200 image processor.</summary>
        PV200,
    }

    /// <summary>認識ユニットの用途</summary>
    public enum ImageProcessorUse
    {
        /// <summary>位置補正用</summary>
        POSITION,

        /// <summary>１次元コード認識</summary>
        CODE_READER,
    }
}
