using System;
using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines the basic shape of each figure object.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    [Serializable]
    public enum FigureType : byte
    {
        [LocalizedEnumDisplayName("FigureTypeStraightLineName")]
        STRAIGHT_LINE = 0x00,
        /// <summary>
        /// RECTANGLE, ELLIPSE, CIRCULAR_ARC, BEZIER_CURVE and REGULAR_POLYGON carry no display-name
        /// attribute; only STRAIGHT_LINE and POINT do.
        /// </summary>
        RECTANGLE = 0x01,
        ELLIPSE = 0x02,
        CIRCULAR_ARC = 0x03,
        BEZIER_CURVE = 0x04,

        [LocalizedEnumDisplayName("FigureTypePointName")]
        POINT = 0x05,

        REGULAR_POLYGON = 0x06,

        /// <summary>Point irradiation.</summary>
        PointIrradiation = 0x7,

        /// <summary>Plating mask ring.</summary>
        PlatingMaskRing = 0x8,

        /// <summary>Bit mask.</summary>
        BitMask = 0x9,
    }
}
