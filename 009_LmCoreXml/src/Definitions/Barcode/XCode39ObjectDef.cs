using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions.Barcode
{
    /// <summary>
    /// CODE39オブジェクトXMLタグの定義を提供します。
    /// </summary>
    public static class XCode39ObjectDef
    {
        /// <summary>
        /// コード要素のコード項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef Code_CodeData;

        /// <summary>
        /// コード要素のチェック文字項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef Code_CheckCharacter;

        /// <summary>
        /// コード要素のバーコードの高さ項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef Code_BarcodeHeight;

        /// <summary>
        /// コード要素の細バー幅項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef Code_NarrowElementWidth;

        /// <summary>
        /// コード要素のクワイエットゾーン/細バー比項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef Code_QuietNarrowRatio;

        /// <summary>
        /// コード要素の細バー/太バー比項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef Code_WideNarrowRatio;

        /// <summary>
        /// モジュール要素のマーキング方向項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef Module_CodeMarkingDirection;

        /// <summary>
        /// モジュール要素の反転項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef Module_Invert;

        /// <summary>
        /// 人間が読めるテキスト要素の埋込み有無項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_Enabled;

        /// <summary>
        /// 人間が読めるテキスト要素の書体項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_Font;

        /// <summary>
        /// 人間が読めるテキスト要素の自動配置項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_AutoPositioning;

        /// <summary>
        /// 人間が読めるテキスト要素の相対位置X項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_RelativeXPosition;

        /// <summary>
        /// 人間が読めるテキスト要素の相対位置Y項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_RelativeYPosition;

        /// <summary>
        /// 人間が読めるテキスト要素の文字高さ項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_CharacterHeight;

        /// <summary>
        /// 人間が読めるテキスト要素の文字幅項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_CharacterWidth;

        /// <summary>
        /// 人間が読めるテキスト要素の文字間隔項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_CharacterSpacing;

        /// <summary>
        /// 人間が読めるテキスト要素の太さ項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_BoldLineWidth;

        /// <summary>
        /// 人間が読めるテキスト要素のレーザパワー補正値項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_LaserPowerCorrection;

        /// <summary>
        /// 人間が読めるテキスト要素の走査速度補正値項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_ScanSpeedCorrection;

        /// <summary>
        /// 人間が読めるテキスト要素のパルス周波数補正値項目に対するXMLタグの定義。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_PulseCycleCorrection;


        /// <summary>
        /// <see cref="XCode39ObjectDef"/> クラスの静的な初期化を行います。
        /// </summary>
        static XCode39ObjectDef()
        {
            // ===============================================
            // バーコードオブジェクトの要素属性
            // ===============================================
            // コード要素 -----------------
            // コード
            Code_CodeData
                = new XPropertyDef("CodeData", "Data")
                {
                    AllowEmptyValue = true
                };

            // チェック文字
            Code_CheckCharacter
                = new XPropertyDef("CheckCharacter", "UseCheckChar");

            // バーコードの高さ
            Code_BarcodeHeight
                = new XPropertyDef("BarcodeHeight", "Height");

            // 細バー幅
            Code_NarrowElementWidth
                = new XPropertyDef("NarrowElementWidth", "NarrowElementWidth");

            // クワイエットゾーン/細バー比
            Code_QuietNarrowRatio
                = new XPropertyDef("QuietNarrowRatio", "QuietNarrowRatio");

            // 細バー/太バー比
            Code_WideNarrowRatio
                = new XPropertyDef("WideNarrowRatio", "WideNarrowRatio");

            // モジュール要素 -----------------
            // マーキング方向
            Module_CodeMarkingDirection
                = new XPropertyDef("CodeMarkingDirection", "Bidirection");

            // 反転
            Module_Invert
                = new XPropertyDef("Invert", "Invert");

            // かんたんテキスト要素 -----------------
            // 有効／無効
            HumanReadableText_Enabled
                = new XPropertyDef("Enabled", "UseHumanReadable");

            // 書体
            HumanReadableText_Font
                = new XPropertyDef("Font", "Font");

            // かんたんテキストの自動配置
            HumanReadableText_AutoPositioning
                = new XPropertyDef("AutoPositioning", "IsHumanReadableAutoAdjust");

            // X座標
            HumanReadableText_RelativeXPosition
                = new XPropertyDef("RelativeXPosition", "TextOffsetX");

            // Y座標
            HumanReadableText_RelativeYPosition
                = new XPropertyDef("RelativeYPosition", "TextOffsetY");

            // 文字の高さ
            HumanReadableText_CharacterHeight
                = new XPropertyDef("CharacterHeight", "CharHeight");

            // 文字の幅
            HumanReadableText_CharacterWidth
                = new XPropertyDef("CharacterWidth", "CharWidth");

            // 文字の間隔
            HumanReadableText_CharacterSpacing
                = new XPropertyDef("CharacterSpacing", "CharInterval");

            // 太さ
            HumanReadableText_BoldLineWidth
                = new XPropertyDef("BoldLineWidth", "BoldWeight");

            // レーザパワー
            HumanReadableText_LaserPowerCorrection
                = new XPropertyDef("LaserPowerCorrection", "HumanReadableLaserPowerOffset");

            // 走査速度
            HumanReadableText_ScanSpeedCorrection
                = new XPropertyDef("ScanSpeedCorrection", "HumanReadableScanSpeedOffset");

            // パルス周波数
            HumanReadableText_PulseCycleCorrection
                = new XPropertyDef("PulseCycleCorrection", "HumanReadablePulseCycleOffset");

        }
    }
}
