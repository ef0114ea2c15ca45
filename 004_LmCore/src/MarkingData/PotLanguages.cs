/*
 * Three interface languages: Japanese, English and simplified Chinese. Each name comes from
 * FixedEnumDisplayName with a second argument of true.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [TypeConverter( typeof( EnumDisplayNameConverter ) )]
    public enum PotLanguages
    {
        [FixedEnumDisplayName("LanguageMenuNameJPN", true)]
        Japanese,
        [FixedEnumDisplayName("LanguageMenuNameENU", true)]
        English,
        [FixedEnumDisplayName("LanguageMenuNameCHS", true)]
        SimplifiedChinese,
    }
}
