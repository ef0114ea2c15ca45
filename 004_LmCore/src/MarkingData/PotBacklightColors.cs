/*
 * Three backlight colours, white, pink and red, each localized. White is 0, so it is the default.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PotBacklightColors
    {
        [ LocalizedEnumDisplayName( "RES_PotBacklightColor_White" ) ]
        White,
        [LocalizedEnumDisplayName("RES_PotBacklightColor_Pink")]
        Pink,
        [LocalizedEnumDisplayName("RES_PotBacklightColor_Red")]
        Red
    }
}
