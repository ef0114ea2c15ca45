using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines whether an arc is concave or convex.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ConcaveConvexType
    {
        /// <summary>
        /// Convex is 0, so a default value means convex; Concave is 1.
        /// </summary>
        [LocalizedEnumDisplayName("RES_Convex")]
        Convex = 0,

        [LocalizedEnumDisplayName("RES_Concave")]
        Concave = 1,
    }
}
