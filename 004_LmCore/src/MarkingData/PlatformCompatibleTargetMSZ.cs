/*
 * Three compatibility targets with fixed codes 0, 1 and 2, each shown by a localized model name.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PlatformCompatibleTargetMSZ
    {
        /// <summary>
        /// LpMSCompat is 0, so it is the default.
        /// </summary>
        [LocalizedEnumDisplayName( "RES_CompatibleModelMS")]
        LpMSCompat      = 0,    
        [LocalizedEnumDisplayName("RES_CompatibleModelZ130")]
        LpZ130Compat    = 1,    
        [LocalizedEnumDisplayName("RES_CompatibleModelZ250")]
        LpZ250Compat    = 2,    
    }
}
