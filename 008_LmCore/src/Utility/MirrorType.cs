/*
 * Three mirroring choices, Normal as 0, Mirror as 1 and NormalAndMirror as 2, shown through
 * EnumDisplayNameConverter by their resource keys.
 */
namespace LmCore.Utility
{

    using System.ComponentModel;

    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum MirrorType
    {
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30MirrorTypeNormal")]
        Normal = 0,
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30MirrorTypeMirror")]
        Mirror = 1,
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30MirrorTypeNormalAndMirror")]
        NormalAndMirror = 2,
    }
}
