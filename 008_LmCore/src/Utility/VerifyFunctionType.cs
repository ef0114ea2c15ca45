/*
 * Three verification choices valued 0 to 2, shown through EnumDisplayNameConverter; the displayed
 * text comes from each attribute's resource key, not from the member name.
 */
using System.ComponentModel;

namespace LmCore.Utility
{
    /// <summary>
    /// Defines a verification function type.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum VerifyFunctionType
    {
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30VerifyFunctionTypeNone")]
        None = 0,

        [LocalizedEnumDisplayNameAttribute("RES_LPABR30VerifyFunctionTypeMatchWidthRegisteredData")]
        MatchWithRegisteredData = 1,

        [LocalizedEnumDisplayNameAttribute("RES_LPABR30VerifyFunctionTypeMactchWidthOtherResult")]
        MactchWidthOtherResult = 2
    }
}
