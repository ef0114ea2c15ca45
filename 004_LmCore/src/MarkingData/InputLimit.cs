using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>入力制限</summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum InputLimit
    {
        /// <summary>全角文字</summary>
        ONLY_DOUBLE_BYTE_CHAR,

        /// <summary>半角文字</summary>
        ONLY_ONE_BYTE_CHAR,

        /// <summary>半角数字</summary>
        ONLY_NUM,

        /// <summary>全文字</summary>
        FREE
    }
}
