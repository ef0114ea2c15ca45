/*
 * Inscribed or circumscribed polygon choice, with no display-name attributes.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PolygonType
    {
        Inscribed,
        Circumscribed,
    }
}
