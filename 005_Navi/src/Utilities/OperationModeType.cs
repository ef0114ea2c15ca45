/*
 * Operating modes: none, setting, operating and remote. Each member names the localized resource
 * key for its display name.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace Navi.Utilities
{
    /// <summary>
    /// Because of this attribute, converting these values to and from text goes through
    /// EnumDisplayNameConverter rather than the default enum converter.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum OperationModeType
    {
        /// <summary>
        /// なし
        /// </summary>
        [LocalizedEnumDisplayName("OperatingStatus_None")]
        None,

        /// <summary>
        /// 設定中
        /// </summary>
        [LocalizedEnumDisplayName("OperatingStatus_Setting")]
        Setting,

        /// <summary>
        /// 運転中
        /// </summary>
        [LocalizedEnumDisplayName("OperatingStatus_Operating")]
        Operating,

        /// <summary>
        /// リモート運転中
        /// </summary>
        [LocalizedEnumDisplayName("OperatingStatus_Remote")]
        Remote,
    }
}
