/*
 * Label or projection choice, each localized. Label is 0, so it is the default.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ProjectionType
    {
        [LocalizedEnumDisplayName( "RES_Label" )]
        Label,
        [LocalizedEnumDisplayName("RES_Projection")]
        Projection
    }
}
