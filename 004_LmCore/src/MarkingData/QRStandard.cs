using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 2次元コードの規格を表現する列挙型
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum QRStandard
    {
        /// <summary>ISO/IEC 18004</summary>
        [FixedEnumDisplayName("ISO/IEC 18004", false)]
        IsoIec18004,

        /// <summary>GB/T 18284</summary>
        [FixedEnumDisplayName("GB/T 18284", false)]
        Gbt18284,
    }
}
