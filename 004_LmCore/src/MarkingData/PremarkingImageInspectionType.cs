/*
 * Pre-marking image processing types. The single member, PositionCorrection, is also the default
 * value of any field of this type.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 前画像処理タイプ
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PremarkingImageInspectionType
    {
        [LocalizedEnumDisplayName("ImageProcessorPosCorrectionName")]
        PositionCorrection,
    }
}
