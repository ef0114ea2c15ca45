using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>リモート時のインターロックの有効条件</summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum InterlockActivationUnderRemote
    {
        /// <summary>常に有効</summary>
        [LocalizedEnumDisplayName("RES_InterlockActivationAlwaysName")]
        Always,
        /// <summary>シャッター開時のみ有効</summary>
        [LocalizedEnumDisplayName("RES_InterlockActivationDuringShutterOpenName")]
        DuringShutterOpen,
    }
}
