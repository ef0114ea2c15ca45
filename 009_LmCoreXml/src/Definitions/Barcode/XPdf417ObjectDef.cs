using LmCore.MarkingData;
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions.Barcode
{
    /// <summary>
    /// PDF417 バーコードの XML ファイル定義に定義されたプロパティ情報。
    /// </summary>
    public static class XPdf417ObjectDef
    {
        #region Code 関係

        /// <summary>
        /// バーコードデータ (PDF417) に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef Code_CodeData =
            new XPropertyDef("CodeData", "Data") { AllowEmptyValue = true };

        /// <summary>
        /// 圧縮モードに関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef Code_CompactionMode =
            new XPropertyDef("CompactionMode", "EncodeModeValue");

        /// <summary>
        /// モジュール幅に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef Code_ModuleWidth =
            new XPropertyDef("ModuleWidth", "ElementWidth");

        /// <summary>
        /// 行の高さのモジュール幅に対する比に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef Code_RowHeightToModuleWidthRatio =
            new XPropertyDef("RowHeightToModuleWidthRatio", "RowHeightRatio");

        /// <summary>
        /// 列数に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef Code_NumberOfColumns =
            new XPropertyDef("NumberOfColumns", "Columns");

        /// <summary>
        /// 行数を自動的に最小化するか否かの判断設定値に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef Code_MinimizeNumberOfRows =
            new XPropertyDef("MinimizeNumberOfRows", "AutoRowsSetting");

        /// <summary>
        /// 行数に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef Code_NumberOfRows =
            new XPropertyDef("NumberOfRows", "Rows");

        /// <summary>
        /// 左右余白のモジュール幅に対する比に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef Code_HorizontalQuietZoneToModuleWidthRatio =
            new XPropertyDef("HorizontalQuietZoneToModuleWidthRatio", "HorizontalQuietNarrowRatio");

        /// <summary>
        /// 上下余白のモジュール幅に対する比に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef Code_VerticalQuietZoneToModuleWidthRatio =
            new XPropertyDef("VerticalQuietZoneToModuleWidthRatio", "VerticalQuietNarrowRatio");

        /// <summary>
        /// 誤り訂正レベルに関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef Code_ErrorCorrectionLevel =
            new XPropertyDef("ErrorCorrectionLevel", "EcLevelValue");

        #endregion

        #region Module 関係

        /// <summary>
        /// バーコードを描画する向きに関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef Module_CodeMarkingDirection =
            new XPropertyDef("CodeMarkingDirection", "Bidirection");

        /// <summary>
        /// 白黒を反転するか否かの判断設定値に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef Module_Invert =
            new XPropertyDef("Invert", "Invert");

        #endregion

        #region Human readable text 関係

        /// <summary>
        /// 人間が判読可能な文字を表示するか否かの判断値に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_Enabled =
            new XPropertyDef("Enabled", "UseHumanReadable");

        /// <summary>
        /// 人間が判読可能な文字に適用するフォント情報に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_Font =
            new XPropertyDef("Font", "Font");

        /// <summary>
        /// 人間が判読可能な文字の位置情報の自動最適化に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_AutoPositioning =
            new XPropertyDef("AutoPositioning", "IsHumanReadableAutoAdjust");

        /// <summary>
        /// 人間が判読可能な文字の相対 X 座標に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_RelativeXPosition =
            new XPropertyDef("RelativeXPosition", "TextOffsetX");

        /// <summary>
        /// 人間が判読可能な文字の相対 Y 座標に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_RelativeYPosition =
            new XPropertyDef("RelativeYPosition", "TextOffsetY");

        /// <summary>
        /// 人間が判読可能な文字の高さに関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_CharacterHeight =
            new XPropertyDef("CharacterHeight", "CharHeight");

        /// <summary>
        /// 人間が判読可能な文字の幅に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_CharacterWidth =
            new XPropertyDef("CharacterWidth", "CharWidth");

        /// <summary>
        /// 人間が判読可能な文字の文字間に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_CharacterSpacing =
            new XPropertyDef("CharacterSpacing", "CharInterval");

        /// <summary>
        /// 人間が判読可能な文字に改行を挿入するか否かの判断値に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_Linefeed =
            new XPropertyDef("Linefeed", "IsInsertLineFeeds");

        /// <summary>
        /// 人間が判読可能な文字の改行間隔に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_LinefeedSpacing =
            new XPropertyDef("LinefeedSpacing", "LineInterval");

        /// <summary>
        /// 人間が判読可能な文字のビットマップを太らせる処理に用いる太さ値に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_BoldLineWidth =
            new XPropertyDef("BoldLineWidth", "BoldWeight");

        /// <summary>
        /// 人間が判読可能な文字のレーザーパワー補正値に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_LaserPowerCorrection =
            new XPropertyDef("LaserPowerCorrection", "HumanReadableLaserPowerOffset");

        /// <summary>
        /// 人間が判読可能な文字のスキャン速度補正値に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_ScanSpeedCorrection =
            new XPropertyDef("ScanSpeedCorrection", "HumanReadableScanSpeedOffset");

        /// <summary>
        /// 人間が判読可能な文字のパルス周期補正値に関するプロパティ情報を取得します。
        /// </summary>
        public static readonly XPropertyDef HumanReadableText_PulseCycleCorrection =
            new XPropertyDef("PulseCycleCorrection", "HumanReadablePulseCycleOffset");

        #endregion
    }
}
