using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 2次元コードのモードを表現する列挙型です。
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum IQRMode
    {
        /// <summary>数字モードを表します。</summary>
        [LocalizedEnumDisplayName("QRModeNumName")]
        Num,
        
        /// <summary>英数字モードを表します。</summary>
        [LocalizedEnumDisplayName("QRModeTextName")]
        Text,

        /// <summary>バイナリモードを表します。</summary>
        [LocalizedEnumDisplayName("QRModeBinaryName")]
        Binary,

        /// <summary>漢字モードを表します。</summary>
        [LocalizedEnumDisplayName("QRModeKanjiName")]
        Kanji,
    }
}
