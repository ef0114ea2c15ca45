using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 操作条件設定モードを表す値
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum OperationSettingType
    {
        /// <summary>
        /// These members carry no display-name attribute, unlike most enums here.
        /// </summary>
        ON_CIRCLE,
        THREE_POINT,
        CENTER_POINT,
        TANGENT,
        /// <summary>User-specified values; the figure is computed when the values are set.</summary>
        USER,
    }
}
