/*
 * Lists what to do when a barcode read fails or is judged NG, each value shown by the resource
 * name that EnumDisplayNameConverter looks up.
 */
using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
#pragma warning disable 1591
    /// <summary>
    /// バーコードの読取エラー・NG時の動作定義
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum BarcodeBadCheckOperationType
    {
        [LocalizedEnumDisplayName("BarcodeBadCheckOperationNone")]
        None =0,
        [LocalizedEnumDisplayName("BarcodeBadCheckOperationBadMarking")]
        BadMarking,
        [LocalizedEnumDisplayName("BarcodeBadCheckOperationNotice")]
        Notice
    }
#pragma warning restore 1591
}
