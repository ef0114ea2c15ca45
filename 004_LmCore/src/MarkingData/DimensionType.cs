/*
 * Marks data as two- or three-dimensional, stored in a byte: TwoD is 0 and ThreeD is 1.
 */
using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines 2D or 3D data.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DimensionType : byte
    {
        [LocalizedEnumDisplayName("FileDim2DName")]
        TwoD = 0x00,

        [LocalizedEnumDisplayName("FileDim3DName")]
        ThreeD = 1,
    }
}
