using System;
using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>モード入力のタイプを定義する列挙型です。</summary>
    [Serializable]
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum InputModeType
    {
        /// <summary>塗りつぶし</summary>
        [LocalizedEnumDisplayName("InputModeFillName")]
        Fill,

        /// <summary>アウトライン</summary>
        [LocalizedEnumDisplayName("InputModeOutlineName")]
        Outline,

        /// <summary>疎ディザ</summary>
        [LocalizedEnumDisplayName("InputModeDitheringName")]
        Dithering,

        /// <summary>密ディザ</summary>
        [LocalizedEnumDisplayName("InputModeDiffusionName")]
        Diffusion,

        /// <summary>256 levels.</summary>
        B256,
    }
}
