/*
 * Enumerates four option choices, None through LaserChemicalEtching, valued 0 to 3;
 * EnumDisplayNameConverter shows each member using the resource key on its attribute.
 */
namespace LmCore.Utility
{
    using System.ComponentModel;

    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DPMOptionType
    {
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30DPMOptionTypeNone")]
        None = 0,
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30DPMOptionTypeBlackOnWhite")]
        BlackOnWhite = 1,
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30DPMOptionTypeWhiteOnBlack")]
        WhiteOnBlack = 2,
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30DPMOptionTypeLaserChemicalEtching")]
        LaserChemicalEtching = 3,
    }
}
