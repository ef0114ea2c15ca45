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

        /// <summary>Rectangle outline.</summary>
        RectOutline,

        /// <summary>Outline given by a file.</summary>
        RectFile,

        /// <summary>Outline of the inscribed ellipse.</summary>
        EllipseInscribed,

        /// <summary>Outline of the centred ellipse.</summary>
        EllipseCenter,

        /// <summary>256 levels.</summary>
        B256,
    }
}
