using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines the type of a single element in a custom-shape list.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum CustomShapeType
    {
        /// <summary>
        /// Each element of a custom-shape list is one of these three kinds, numbered 0 to 2.
        /// </summary>
        [LocalizedEnumDisplayName("RES_LineElementName")]
        Line = 0,

        [LocalizedEnumDisplayName("RES_CircleElementName")]
        Circle = 1,

        [LocalizedEnumDisplayName("RES_ArcElementName")]
        Arc = 2,

        /// <summary>Polyline.</summary>
        PolyLine = 3,
    }
}
