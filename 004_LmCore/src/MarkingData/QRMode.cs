using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>QRコードモードタイプを表すクラスです</summary>
    [TypeConverter(typeof(SortedEnumDisplayNameConverter))]
    public enum QRMode
    {
        /// <summary>数値モードを表します。</summary>
        [LocalizedEnumDisplayName("QRModeNumName", 1)]
        Num,
        
        /// <summary>英数字モードを表します。</summary>
        [LocalizedEnumDisplayName("QRModeAlnumName", 2)]
        Alnum,

        /// <summary>バイナリモードを表します。</summary>
        [LocalizedEnumDisplayName("QRModeBinaryName", 3)]
        Binary,

        /// <summary>漢字モードを表します。</summary>
        [LocalizedEnumDisplayName("QRModeKanjiName", 4)]
        Kanji,
		
		/// <summary>混在モードを表します。</summary>
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1350_1)]
        [LocalizedEnumDisplayName("QRModeMixedName", 0)]
        Auto,
    }
}
