using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>不等号を表す列挙型</summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum InequalitySign
    {
        /// <summary>未満</summary>
        LESS_THAN,

        /// <summary>超え</summary>
        GREATER_THAN,

        /// <summary>含む</summary>
        EQUAL,
    }
}
