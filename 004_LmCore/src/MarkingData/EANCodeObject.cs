/*
 * Holds the settings for a one-dimensional barcode of kind Jan, Code128 or GS1128, plus an
 * optional composite 2D symbol of type None, CC-A/CC-B or CC-C drawn with it. The constructor
 * hands the kind and the function-limit checker to the base class and keeps the composite type.
 * Nearly every composite property is a plain field behind a setter that raises a change
 * notification; attributes supply the grid order, units, ranges and function limits. IsValidText
 * first converts the input, then picks one of four private validators by Kind and by whether
 * composite data is being checked. GetMembers limits the Type choices by Kind, and the
 * serialization callbacks cut and restore the settings object's back-reference to this instance
 * when writing external data.
 */
namespace LmCore.MarkingData
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text.RegularExpressions;
    using LmData.Properties;
    using LmCore.Utility;

    /// <summary>
    ///     EANバーコード/UPCバーコードデータクラスオブジェクトを表すクラスを定義します。
    /// </summary>
    /// <remarks>
    ///     EANバーコード/UPCバーコード(GS1-128、Code128)データクラスオブジェクトを表すクラスを定義します。
    /// </remarks>
    [Serializable]
    [TypeConverter(typeof(EanObjectConverter))]
    [LocalizedDisplayName("ObjTypeBarEANName")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_BARCODE)]
    [CompatibilitySupport]
    public class EANCodeObject
        : OneDimBarcodeObject,
        IFunctionTextHandlerComposite2D, IEnumFilter
    {
        #region Constants

        /// <summary>
        /// エラー訂正レベル自動計算コード値。
        /// </summary>
        /// <remarks>
        /// 本フィールドは読み取り専用です。
        /// 
        /// 合成2次元バーコード設定値の「自動」に対応する値が格納されています。
        /// 
        /// データ受け渡し時などに本フィールドの値が参照された場合、適用する設定値を定められた式にもとづいて計算するための値として扱われます。
        /// </remarks>
        public static readonly int COMPOSITE_AUTO_ERROR_CORECTION_LEVEL = -1;

        /// <summary>
        /// JANのバー高さ。
        /// </summary>
        public static readonly int JAN_HEIGHT = 22850;
        /// <summary>
        /// JANのバー高さ。(ピッチがJAN13の場合)
        /// </summary>
        public static readonly int JAN8_HEIGHT = 18230;
        /// <summary>
        /// UPCのクワイエットゾーン。
        /// </summary>
        public static readonly int UPC_MIN_QUIET = 90;
        /// <summary>
        /// JANのクワイエットゾーン。
        /// </summary>
        public static readonly int JAN_MIN_QUIET = 110;
        /// <summary>
        /// JANのクワイエットゾーン。(ピッチがJAN13の場合)
        /// </summary>
        public static readonly int JAN8_MIN_QUIET = 70;

        #endregion

        #region Constructors

        /// <summary>
        /// <see cref="EANCodeObject"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="kind">バーコード種別。</param>
        /// <param name="type">合成2次元バーコード種別。</param>
        /// <param name="funcLimChecker">機能制限チェッカ。</param>
        public EANCodeObject(BarcodeKind kind, CompositeCodeType type, IFunctionLimitChecker funcLimChecker = null)
            : base(kind, funcLimChecker)
        {
            // Only the composite type is stored here; kind and checker go to the base constructor,
            // and the field initializers at the bottom of the class have already run by then, so
            // every composite setting starts at its declared default.
            this.type = type;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 合成2次元バーコード種別を取得または設定します。
        /// </summary>
        /// <value>
        /// 合成2次元バーコード種別( 無し、CC-A/CC-B、CC-C )。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコード種別( 無し、CC-A/CC-B、CC-C )を取得、設定します。
        /// </remarks>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(EnumFilterConverter))]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.Type)]
        [LocalizedDisplayName("RES_CompositeCodeName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public CompositeCodeType Type
        {
            // Returns the stored enum value as is; IsComposite and IsGS1_128_CC_C both derive
            // their answers from this property.
            get { return this.type; }
            set
            {
                // No check against GetMembers is made here, so code can set a type the grid would
                // not offer for the current Kind, such as CCC on a Jan object.
                this.type = value;
                // The string must match the property name exactly; RefreshProperties.All on this
                // property asks the property grid to reread every property after a change.
                this.RaisePropertyChanged("Type");
            }
        }

        /// <summary>
        /// 合成2次元バーコードデータを取得または設定します。
        /// </summary>
        /// <value>
        /// 合成2次元バーコードデータ。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードデータを取得、設定します。
        /// 
        /// 合成2次元バーコードデータには、数字「0‐9」、英大文字「A‐Z」、英小文字「a‐z」、半角記号「!&quot;%&amp;'()*+,-./:;&lt; =&gt;?_ 」、及び改行コード( 0x0d 0x0a )が使用できます。
        /// 
        /// </remarks>
        [MergableProperty(false)]
        [TypeConverter(typeof(FunctionTextConverter))]
        [BarcodeTextValid(true)]
        [DecodeFuncCharValidation]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.CompositeData)]
        [LocalizedDisplayName("RES_GS1DataBarObjectCompositeDataName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public string CompositeData
        {
            // Rejoins the two stored pieces so callers always see the whole text; if the setter
            // was given null, both pieces are null and the concatenation yields an empty string
            // rather than null.
            get { return this.compositeData + this.compositeDataAppx; }
            set
            {
                // Maximum length of the first piece; anything beyond it is kept separately in
                // compositeDataAppx.
                int whole = Constants.Default.DecodeFuncCharMaxV1;
                // Null and empty both count as length zero, which sends them down the else branch
                // without calling Substring on null.
                int minorLen = string.IsNullOrEmpty(value) ? 0 : value.Length;

                // Example with a limit of 10: a 13-character value puts characters 0 to 9 into
                // compositeData and the last 3 into compositeDataAppx, and the getter returns all
                // 13 again.
                if (minorLen > whole)
                {
                    this.compositeData = value.Substring(0, whole);
                    this.compositeDataAppx = value.Substring(whole);
                }
                else
                {
                    // Null is stored as is here; the getter turns it into an empty string when it
                    // concatenates.
                    this.compositeData = value;
                    // Clearing the tail matters when a long value is replaced by a short one,
                    // otherwise the old overflow would be appended to the new text.
                    this.compositeDataAppx = null;
                }
                // Raised once after both pieces are updated, so listeners never read a
                // half-written split.
                this.RaisePropertyChanged("CompositeData");
            }
        }

        /// <summary>
        /// 合成2次元バーコードのバー高さ比を取得または設定します。
        /// </summary>
        /// <value>
        /// 合成2次元バーコードのバー高さ比。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードのバー高さ比を取得、設定します。
        /// 
        /// 単位は「×10^-2」です。
        /// </remarks>
        [ShiftableRange("CompositeRowHeightRatioMin", "CompositeRowHeightRatioMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(2)]
        [LocalizedCategoryName("RES_CompositeSettingCat")]
        [PropertyOrder((int)DisplayOrder.CompositeRowHeightRatio)]
        [LocalizedDisplayName("RES_GS1DataBarObjectCompositeRowHeightRatioName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public int CompositeRowHeightRatio
        {
            // Stored in hundredths, so the default of 200 shows as 2.00 through FixedPoint(2).
            get { return this.compositeRowHeightRatio; }
            set
            {
                // The setter does not clamp; the bounds named in ShiftableRange are not applied
                // here, so any int is stored as given.
                this.compositeRowHeightRatio = value;
                this.RaisePropertyChanged("CompositeRowHeightRatio");
            }
        }

        /// <summary>
        /// 合成2次元バーコードの列数を取得または設定します。
        /// </summary>
        /// <value>
        /// 合成2次元バーコードの列数。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードの列数を取得、設定します。
        /// </remarks>
        [TypeConverter(typeof(GS1_128CompositeColumnsConverter))]
        [LocalizedCategoryName("RES_CompositeSettingCat")]
        [PropertyOrder((int)DisplayOrder.CompositeColumns)]
        [LocalizedDisplayName("RES_GS1DataBarObjectCompositeColumnsName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public int CompositeColumns
        {
            // The column count is a raw int; its choices in the grid come from
            // GS1_128CompositeColumnsConverter, not from this setter.
            get { return this.compositeColumns; }
            set
            {
                this.compositeColumns = value;
                this.RaisePropertyChanged("CompositeColumns");
            }
        }

        /// <summary>
        /// 合成2次元バーコードの行数を取得または設定します。
        /// </summary>
        /// <value>
        /// 合成2次元バーコードの行数。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードの行数を取得、設定します。
        /// </remarks>
        [TypeConverter(typeof(GS1_128CompositeRowsConverter))]
        [LocalizedCategoryName("RES_CompositeSettingCat")]
        [PropertyOrder((int)DisplayOrder.CompositeRows)]
        [LocalizedDisplayName("RES_GS1DataBarObjectCompositeRowsName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public int CompositeRows
        {
            // Per the CompositeMinimizeRow documentation, this value takes effect only when
            // CompositeMinimizeRow is false.
            get { return this.compositeRows; }
            set
            {
                this.compositeRows = value;
                this.RaisePropertyChanged("CompositeRows");
            }
        }

        /// <summary>
        /// 合成2次元バーコードの行数(CC-C用)を取得または設定します。
        /// </summary>
        /// <value>
        /// 合成2次元バーコードの行数(CC-C用)。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードの行数(CC-C用)を取得、設定します。
        /// </remarks>
        [ShiftableRange("CompositeRowsMin", "CompositeRowsMax")]
        [LocalizedCategoryName("RES_CompositeSettingCat")]
        [PropertyOrder((int)DisplayOrder.CompositeRows)]
        [LocalizedDisplayName("RES_GS1DataBarObjectCompositeRowsName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public int CompositeRowsCCC
        {
            // Kept in its own field, separate from compositeRows, so a CC-C row count and the
            // other row count do not overwrite each other; it starts at 3.
            get { return this.compositeRowsCCC; }
            set
            {
                this.compositeRowsCCC = value;
                this.RaisePropertyChanged("CompositeRowsCCC");
            }
        }

        /// <summary>
        /// 合成2次元バーコードの行数の種別を取得または設定します。
        /// </summary>
        /// <value>
        /// 合成2次元バーコードの行数の種別。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードの行数の種別( 呼びデータに合わせて自動的に決まる、自動により行数最小になる )を取得、設定します。
        /// 
        /// falseにした時は 「CompositeRows」属性 が有効になります。
        /// </remarks>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("RES_CompositeSettingCat")]
        [PropertyOrder((int)DisplayOrder.CompositeMinimizeRow)]
        [LocalizedDisplayName("RES_CompositeMinimizeRowName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public bool CompositeMinimizeRow
        {
            // Defaults to true; a change refreshes the whole grid because of
            // RefreshProperties.All.
            get { return this.compositeMinimizeRow; }
            set
            {
                this.compositeMinimizeRow = value;
                this.RaisePropertyChanged("CompositeMinimizeRow");
            }
        }

        /// <summary>
        /// 合成2次元バーコードのエラー訂正レベルを取得または設定します。
        /// </summary>
        /// <value>
        /// 合成2次元バーコードのエラー訂正レベル。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードのエラー訂正レベルを取得、設定します。
        /// </remarks>
        [TypeConverter(typeof(GS1_128CompositeErrorCorectionLevelConverter))]
        [LocalizedCategoryName("RES_CompositeSettingCat")]
        [PropertyOrder((int)DisplayOrder.CompositeErrorCorectionLevel)]
        [LocalizedDisplayName("RES_CompositeErrorCorectionLevel")]
        [LocalizedDescription("")]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public int CompositeErrorCorectionLevel
        {
            // Starts at COMPOSITE_AUTO_ERROR_CORECTION_LEVEL (-1), which per that constant's
            // remarks means the level is to be worked out by formula rather than taken literally.
            get { return this.compositeErrorCorectionLevel; }
            set
            {
                this.compositeErrorCorectionLevel = value;
                this.RaisePropertyChanged("CompositeErrorCorectionLevel");
            }
        }

        /// <summary>
        /// 合成2次元バーコードのクワイエットゾーン幅比(水平方向)を取得または設定します。
        /// </summary>
        /// <value>
        /// 合成2次元バーコードのクワイエットゾーン幅比(水平方向)。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードのクワイエットゾーン幅比(水平方向)を取得、設定します。
        /// 
        /// 単位は「×10^-1」です。
        /// </remarks>
        [ShiftableRange("BarcodeQuietNarrowRatioMin", "BarcodeQuietNarrowRatioMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1)]
        [LocalizedCategoryName("RES_CompositeSettingCat")]
        [PropertyOrder((int)DisplayOrder.CompositeHorizontalQuietNarrowRatio)]
        [LocalizedDisplayName("RES_GS1DataBarObjectCompositeHorizontalQuietNarrowRatioName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public int CompositeHorizontalQuietNarrowRatio
        {
            // Stored in tenths; the default of 10 shows as 1.0 through FixedPoint(1).
            get { return this.compositeHorizontalQuietNarrowRatio; }
            set
            {
                this.compositeHorizontalQuietNarrowRatio = value;
                this.RaisePropertyChanged("CompositeHorizontalQuietNarrowRatio");
            }
        }

        /// <summary>
        /// 合成2次元バーコードのクワイエットゾーン幅比(垂直方向)を取得または設定します。
        /// </summary>
        /// <value>
        /// 合成2次元バーコードのクワイエットゾーン幅比(垂直方向)。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードのクワイエットゾーン幅比(垂直方向)を取得、設定します。
        /// 
        /// 単位は「×10^-1」です。
        /// </remarks>
        [ShiftableRange("BarcodeQuietNarrowRatioMin", "BarcodeQuietNarrowRatioMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1)]
        [LocalizedCategoryName("RES_CompositeSettingCat")]
        [PropertyOrder((int)DisplayOrder.CompositeHorizontalQuietNarrowRatio)]
        [LocalizedDisplayName("RES_GS1DataBarObjectCompositeVerticalQuietNarrowRatioName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public int CompositeVerticalQuietNarrowRatio
        {
            // No initializer on its field, so it starts at 0, shown as 0.0, unlike the horizontal
            // ratio's 1.0.
            get { return this.compositeVerticalQuietNarrowRatio; }
            set
            {
                this.compositeVerticalQuietNarrowRatio = value;
                this.RaisePropertyChanged("CompositeVerticalQuietNarrowRatio");
            }
        }

        /// <summary>
        /// 合成2次元バーコードの区切り線の高さ比(JANとの間)を取得または設定します。
        /// </summary>
        /// <value>
        /// 合成2次元バーコードの区切り線の高さ比(JANとの間)。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードの区切り線の高さ比(JANとの間)を取得、設定します。
        /// 
        /// 単位は「×10^-1」です。
        /// </remarks>
        [ShiftableRange("GS1DataBarObjectCompositeSeparationPatternHeightMin", "GS1DataBarObjectCompositeSeparationPatternHeightMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1)]
        [LocalizedCategoryName("RES_CompositeSettingCat")]
        [PropertyOrder((int)DisplayOrder.CompositeSeparationPatternHeightRatio)]
        [LocalizedDisplayName("RES_GS1DataBarObjectSeparationPatternHeightName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public int CompositeSeparationPatternHeightRatio
        {
            // Tenths again; the default 10 reads as 1.0 in the grid.
            get { return this.compositeSeparationPatternHeightRatio; }
            set
            {
                this.compositeSeparationPatternHeightRatio = value;
                this.RaisePropertyChanged("CompositeSeparationPatternHeightRatio");
            }
        }

        /// <summary>
        /// 合成2次元バーコードのレーザパワー補正値(終端)を取得または設定します。
        /// </summary>
        /// <value>
        /// 合成2次元バーコードのレーザパワー補正値(終端)。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードのレーザパワー補正値(終端)を取得、設定します。
        /// 
        /// 単位は「×10^-1」[W]。
        /// </remarks>
        [ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [LocalizedCategoryName("RES_CompositeLaserCat")]
        [PropertyOrder((int)DisplayOrder.CompositeLaserPowerOffset)]
        [LocalizedDisplayName("LaserPowerOffsetName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public int CompositeLaserPowerOffset
        {
            // Defaults to 1000; the setter stores the value without checking the LaserPowerOffset
            // bounds named in ShiftableRange.
            get { return this.compositeLaserPowerOffset; }
            set
            {
                this.compositeLaserPowerOffset = value;
                this.RaisePropertyChanged("CompositeLaserPowerOffset");
            }
        }


        /// <summary>
        /// 合成2次元バーコードの走査速度補正値(終端)を取得または設定します。
        /// </summary>
        /// <value>
        /// 合成2次元バーコードの走査速度補正値(終端)。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードの走査速度補正値(終端)を取得、設定します。
        /// 
        /// 単位は0.1%。
        /// </remarks>
        [ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [LocalizedCategoryName("RES_CompositeLaserCat")]
        [PropertyOrder((int)DisplayOrder.CompositeScanSpeedOffset)]
        [LocalizedDisplayName("ScanSpeedOffsetName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public int CompositeScanSpeedOffset
        {
            // Stored in units of 0.1% per the remarks; the default is 1000.
            get { return this.compositeScanSpeedOffset; }
            set
            {
                this.compositeScanSpeedOffset = value;
                this.RaisePropertyChanged("CompositeScanSpeedOffset");
            }
        }

        /// <summary>
        /// 合成2次元バーコードのパルスサイクル補正値(終端)を取得または設定します。
        /// </summary>
        /// <value>
        /// Q-Switchの調整値。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードのパルスサイクル補正値(終端)を取得、設定します。
        /// </remarks>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
        [LocalizedCategoryName("RES_CompositeLaserCat")]
        [PropertyOrder((int)DisplayOrder.CompositePulseCycleOffset)]
        [LocalizedDisplayName("PulseCycleOffsetName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE, FunctionLimitKeys.FLK_CODE128_GS1128)]
        public int CompositePulseCycleOffset
        {
            // Listed under both FLK_PULSECYCLE and FLK_CODE128_GS1128 function limits; its default
            // comes from Constants.Default.PulseCycleOffsetInit.
            get { return this.compositePulseCycleOffset; }
            set
            {
                this.compositePulseCycleOffset = value;
                this.RaisePropertyChanged("CompositePulseCycleOffset");
            }
        }

        /// <summary>
        /// 合成2次元バーコードの区切り線のレーザパワー補正値(終端)を取得または設定します。
        /// </summary>
        /// <value>
        /// 合成2次元バーコードの区切り線のレーザパワー補正値(終端)。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードの区切り線のレーザパワー補正値(終端)を取得、設定します。
        /// 
        /// 単位は「×10^-1」[W]。
        /// </remarks>
        [ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [LocalizedCategoryName("RES_CompositeLaserCat")]
        [PropertyOrder((int)DisplayOrder.CompositeSeparationPatternLaserPowerOffset)]
        [LocalizedDisplayName("RES_GS1DataBarObjectSeparationPatternLaserPowerOffsetName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public int CompositeSeparationPatternLaserPowerOffset
        {
            // Same default and bounds as CompositeLaserPowerOffset, but stored separately for the
            // separator line.
            get { return this.compositeSeparationPatternLaserPowerOffset; }
            set
            {
                this.compositeSeparationPatternLaserPowerOffset = value;
                this.RaisePropertyChanged("CompositeSeparationPatternLaserPowerOffset");
            }
        }

        /// <summary>
        /// 合成2次元バーコードの区切り線の走査速度補正値(終端)を取得または設定します。
        /// </summary>
        /// <value>
        /// 合成2次元バーコードの区切り線の走査速度補正値(終端)。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードの区切り線の走査速度補正値(終端)を取得、設定します。
        /// 
        /// 単位は0.1%。
        /// </remarks>
        [ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [LocalizedCategoryName("RES_CompositeLaserCat")]
        [PropertyOrder((int)DisplayOrder.CompositeSeparationPatternScanSpeedOffset)]
        [LocalizedDisplayName("RES_GS1DataBarObjectSeparationPatternScanSpeedOffsetName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public int CompositeSeparationPatternScanSpeedOffset
        {
            // Separate separator-line copy of the scan speed offset, default 1000.
            get { return this.compositeSeparationPatternScanSpeedOffset; }
            set
            {
                this.compositeSeparationPatternScanSpeedOffset = value;
                this.RaisePropertyChanged("CompositeSeparationPatternScanSpeedOffset");
            }
        }

        /// <summary>
        /// 合成2次元バーコードの区切り線のパルスサイクル補正値(終端)を取得または設定します。
        /// </summary>
        /// <value>
        /// Q-Switchの調整値。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードの区切り線のパルスサイクル補正値(終端)を取得、設定します。
        /// </remarks>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
        [LocalizedCategoryName("RES_CompositeLaserCat")]
        [PropertyOrder((int)DisplayOrder.CompositeSeparationPatternPulseCycleOffset)]
        [LocalizedDisplayName("RES_GS1DataBarObjectSeparationPatternPulseCycleOffsetName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE, FunctionLimitKeys.FLK_CODE128_GS1128)]
        public int CompositeSeparationPatternPulseCycleOffset
        {
            // Separator-line pulse cycle offset; it starts from the same PulseCycleOffsetInit
            // constant as CompositePulseCycleOffset.
            get { return this.compositeSeparationPatternPulseCycleOffset; }
            set
            {
                this.compositeSeparationPatternPulseCycleOffset = value;
                this.RaisePropertyChanged("CompositeSeparationPatternPulseCycleOffset");
            }
        }

        /// <summary>
        /// 合成2次元バーコードの下部に応用データを印字するかどうかを取得または設定します。
        /// </summary>
        /// <value>
        /// TRUEの場合、下部に応用データを印字する。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードの下部に応用データを印字するかどうかを取得、設定します。
        /// </remarks>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.CompositeUseHumanReadable)]
        [LocalizedDisplayName("RES_GS1DataBarObjectCompositeUseHumanReadableName")]
        [LocalizedDescription("")]
        [TypeConverter(typeof(BoolToOnOffConverter))]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public bool CompositeUseHumanReadable
        {
            // Defaults to true; RefreshProperties.All makes the grid reread the text offset
            // properties when it is toggled.
            get { return this.compositeUseHumanReadable; }
            set
            {
                this.compositeUseHumanReadable = value;
                this.RaisePropertyChanged("CompositeUseHumanReadable");
            }
        }

        /// <summary>
        /// 合成2次元バーコードの応用データの印字位置のX方向オフセットを取得または設定します。
        /// </summary>
        /// <value>
        /// 合成2次元バーコードの応用データの印字位置のX方向オフセット量[mm]。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードの応用データの印字位置のX方向オフセットを取得、設定します。
        /// </remarks>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("TextOffsetXMin", "TextOffsetXMax")]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.CompositeTextOffsetX)]
        [LocalizedDisplayName("RES_GS1DataBarObjectCompositeTextOffsetXName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public int CompositeTextOffsetX
        {
            // Stored in thousandths via FixedPoint(3), so the default of -8100 shows as -8.100.
            get { return this.compositeTextOffsetX; }
            set
            {
                this.compositeTextOffsetX = value;
                this.RaisePropertyChanged("CompositeTextOffsetX");
            }
        }

        /// <summary>
        /// 合成2次元バーコードの応用データの印字位置のY方向オフセットを取得または設定します。
        /// </summary>
        /// <value>
        /// 合成2次元バーコードの応用データの印字位置のY方向オフセット量[mm]。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードの応用データの印字位置のY方向オフセットを取得、設定します。
        /// </remarks>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("TextOffsetYMin", "TextOffsetYMax")]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.CompositeTextOffsetY)]
        [LocalizedDisplayName("RES_GS1DataBarObjectCompositeTextOffsetYName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public int CompositeTextOffsetY
        {
            // Same scaling as X; the default 7600 shows as 7.600.
            get { return this.compositeTextOffsetY; }
            set
            {
                this.compositeTextOffsetY = value;
                this.RaisePropertyChanged("CompositeTextOffsetY");
            }
        }

        /// <summary>
        /// トラッキング対象データの文字列を挿入する行毎に改行するかどうかを取得または設定します。
        /// </summary>
        /// <value>
        /// トラッキング対象データの文字列を挿入する行毎に改行するかどうか。
        /// </value>
        /// <remarks>
        /// トラッキング対象データの文字列を挿入する行毎に改行するかどうかを取得、設定します。
        /// </remarks>
        /// <seealso cref="LineInterval"/>
        [TargetFunctionLimits((FunctionLimitKeys.FLK_CODE128_GS1128))]
        public override bool IsInsertLineFeeds
        {
            get
            {
                // Delegates straight to the base; the override only attaches the Code128/GS1-128
                // function limit to this property.
                return base.IsInsertLineFeeds;
            }

            set
            {
                base.IsInsertLineFeeds = value;
            }
        }

        /// <summary>
        /// トラッキング対象データの文字列の垂直間隔[mm]を取得または設定します。
        /// </summary>
        /// <value>
        /// トラッキング対象データの文字列の垂直間隔[mm]。
        /// </value>
        /// <remarks>
        /// トラッキング対象データの文字列の垂直間隔[mm]を取得、設定します。
        /// </remarks>
        /// <seealso cref="IsInsertLineFeeds"/>
        [TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_CODE128_GS1128 })]
        public override int LineInterval
        {
            // Pure pass-through, present so that the function-limit attribute applies to this
            // class's LineInterval.
            get { return base.LineInterval; }
            set { base.LineInterval = value; }
        }

        #endregion

        #region Browsable Properties

        /// <summary>
        /// 合成2次元バーコードかどうかを取得します。
        /// </summary>
        /// <value>
        /// TRUEの場合、合成2次元バーコード。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードかどうかを取得します。
        /// </remarks>
        [Browsable(false)]
        public bool IsComposite
        {
            get
            {
                // The flag is read from the IsCompositeCode attribute on the enum member of the
                // current Type, not from a switch.
                IsCompositeCodeAttribute ccAttribute =
                    CustomAttributeHelper.GetAttributeFrom<IsCompositeCodeAttribute>(this.Type);
                // None is marked false and CCA_CCB and CCC true; a value with no such attribute,
                // such as an undefined cast integer, counts as not composite.
                return ccAttribute == null ? false : ccAttribute.IsCompositeCode;
            }
        }

        /// <summary>
        /// 合成2次元バーコードがCC-Cかどうかを取得します。
        /// </summary>
        /// <value>
        /// TRUEの場合、合成2次元バーコード。
        /// </value>
        /// <remarks>
        /// 合成2次元バーコードがCC-Cかどうかを取得します。
        /// </remarks>
        [Browsable(false)]
        public bool IsGS1_128_CC_C
        {
            // Only CCC gives true; None and CCA_CCB both give false.
            get { return this.Type == CompositeCodeType.CCC; }
        }

        /// <summary>
        /// バーコードとして表現可できる文字のカテゴリを取得または設定します。
        /// </summary>
        /// <value>
        /// バーコードとして表現可できる文字のカテゴリ。
        /// </value>
        /// <remarks>
        /// バーコードとして表現可できる文字のカテゴリを取得、設定します。
        /// </remarks>
        [Browsable(false)]
        public override int WideNarrowRatio
        {
            get
            {
                // Unchanged base behaviour; the override exists only to hide this property from
                // the grid with Browsable(false).
                return base.WideNarrowRatio;
            }

            set
            {
                base.WideNarrowRatio = value;
            }
        }

        /// <summary>
        /// チェックディジットを付加するかどうかを取得または設定します。
        /// </summary>
        /// <value>
        /// チェックディジットを付加するかどうか。
        /// </value>
        /// <remarks>
        /// チェックディジットを付加するかどうかを取得、設定します。
        /// </remarks>
        [Browsable(false)]
        public override bool UseCheckChar
        {
            get
            {
                // Hidden from the grid for this class; get and set still reach the base value.
                return base.UseCheckChar;
            }

            set
            {
                base.UseCheckChar = value;
            }
        }

        /// <summary>
        /// NW-7バーコードオブジェクトのスタート／ストップ文字種を取得または設定します。
        /// </summary>
        /// <value>
        /// NW-7バーコードオブジェクトのスタート／ストップ文字種。
        /// </value>
        /// <remarks>
        /// NW-7バーコードオブジェクトのスタート／ストップ文字種を取得、設定します。
        /// </remarks>
        [Browsable(false)]
        public override NW7StartCharKind NW7StartChar
        {
            get
            {
                // Also hidden with Browsable(false); the value itself is still stored and read by
                // the base.
                return base.NW7StartChar;
            }

            set
            {
                base.NW7StartChar = value;
            }
        }

        /// <summary>
        /// EAN8/EAN13/UPCオブジェクトかどうかを取得します。
        /// </summary>
        /// <value>
        /// EAN8/EAN13/UPCオブジェクトの場合、TRUE。
        /// </value>
        /// <remarks>
        /// EAN8/EAN13/UPCオブジェクトかどうかを取得を設定します。
        /// </remarks>
        [Browsable(false)]
        public bool IsJanUpc
        {
            get
            {
                // The single Jan kind covers EAN8, EAN13 and UPC objects.
                return (this.Kind == BarcodeKind.Jan);
            }
        }

        /// <summary>
        /// Code128オブジェクトかどうかを取得します。
        /// </summary>
        /// <value>
        /// Code128オブジェクトの場合、TRUE。
        /// </value>
        /// <remarks>
        /// Code128オブジェクトかどうかを取得を設定します。
        /// </remarks>
        [Browsable(false)]
        public bool IsCode128
        {
            // True only for Kind Code128; GS1128 gives false here.
            get { return this.Kind == BarcodeKind.Code128; }
        }

        /// <summary>
        /// GS1-128オブジェクトかどうかを取得します。
        /// </summary>
        /// <value>
        /// GS1-128オブジェクトの場合、TRUE。
        /// </value>
        /// <remarks>
        /// GS1-128オブジェクトかどうかを取得を設定します。
        /// </remarks>
        [Browsable(false)]
        public bool IsGS1_128
        {
            // True only for Kind GS1128, which IsValidText and GetMembers treat differently from
            // plain Code128.
            get { return this.Kind == BarcodeKind.GS1128; }
        }

        #endregion

        /// <summary>
        /// 編集対象のプロパティの編集中にEnterキーの押下を受けたかどうかを判別します。
        /// </summary>
        /// <returns>
        /// 編集対象のプロパティの編集中にEnterキーの押下を受けた場合、<c>true</c>
        /// そうでない場合は<c>false</c>
        /// </returns>
        /// <remarks>
        /// <para>
        /// 編集対象のオブジェクトをjanとupcにした場合<c>false</c>を返します。
        /// それ以外の場合はbase.IsAcceptsReturnForEdit()の値を返します。
        /// </para>
        /// </remarks>
        public override bool IsAcceptsReturnForEdit()
        {
            // The base answer is kept for every kind except Jan.
            bool ret = base.IsAcceptsReturnForEdit();

            // Jan data is digits only, so Enter is refused while editing it whatever the base
            // says.
            if (this.Kind == BarcodeKind.Jan)
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// 編集対象のプロパティの編集中にEnterキーの押下を受けたかどうかを判別します。
        /// </summary>
        /// <returns>
        /// 編集対象のプロパティの編集中にEnterキーの押下を受けた場合、<c>true</c>
        /// そうでない場合は<c>false</c>
        /// </returns>
        /// <remarks>
        /// <para>
        /// 常に<c>true</c>を返します。
        /// </para>
        /// </remarks>
        public bool IsAcceptsReturnForEditComposite()
        {
            // Composite data allows line breaks (CR and LF are accepted by ValidateCompositeData),
            // so Enter is always taken while editing it.
            return true;
        }

        internal override bool IsValidText(string s, out string error, bool isCmp = false)
        {
            bool ret;
            string message = string.Empty;

            // Every validator below checks the converted text tmp, not the raw input s.
            string tmp = (s).FullwidthToHalfwidth();

            // isCmp picks composite data checks for Jan and GS1128; Code128 ignores it and always
            // checks its main data.
            switch (this.Kind)
            {
                case BarcodeKind.Jan:  // EAN8/EAN13/UPCのバーコードオブジェクトのとき
                    ret = isCmp ? ValidateCompositeData(out message, tmp) : ValidateEanUpcData(out message, tmp);
                    break;
                case BarcodeKind.Code128:  // Code128のバーコードオブジェクトのとき
                    ret = ValidateCode128Data(out message, tmp);
                    break;
                case BarcodeKind.GS1128: // GS1-128のバーコードオブジェクトのとき
                    ret = isCmp ? ValidateCompositeData(out message, tmp) : ValidateGS1_128Data(out message, tmp);
                    break;
                // An unknown kind fails without a message, so error ends up as the empty string,
                // not null.
                default:
                    ret = false;
                    break;
            }

            // On success error is null; on failure it carries the validator's message.
            error = ret ? null : message;

            return ret; 
        }

        /// <summary>
        /// These four must stay declared above the two pattern strings: static readonly fields
        /// initialize in text order, so moving them below would build the patterns from zeros.
        /// </summary>
        private static readonly int UPC_MIN = 6;
        private static readonly int UPC_MAX = 11;
        private static readonly int JAN_MIN = 7;
        private static readonly int JAN_MAX = 12;
        /// <summary>
        /// Matches an empty string or exactly 6 or 11 digits; for example 6 digits passes and 8
        /// digits fails.
        /// </summary>
        private static readonly string UPC_REGEX = "^(|[0-9]{" + UPC_MIN + "}|[0-9]{" + UPC_MAX + "})$";
        /// <summary>
        /// Matches an empty string or exactly 7 or 12 digits.
        /// </summary>
        private static readonly string JAN_REGEX = "^(|[0-9]{" + JAN_MIN + "}|[0-9]{" + JAN_MAX + "})$";

        private bool ValidateEanUpcData(out string message, string s)
        {
            // Either pattern may match, so the accepted lengths are 0, 6, 7, 11 and 12 digits;
            // "1234567" passes through the JAN pattern and a 9-digit string fails both.
            var ret = Regex.IsMatch(s, JAN_REGEX) || Regex.IsMatch(s, UPC_REGEX);

            // The message gets the kind's display name and the four lengths in the order UPC min,
            // JAN min, UPC max, JAN max.
            message = ret ? string.Empty : StringHelper.GetErrorMessage(
                "E2041", EnumHelper.GetDisplayName(this.Kind),
                UPC_MIN.ToString(), JAN_MIN.ToString(),
                UPC_MAX.ToString(), JAN_MAX.ToString());

            return ret;
        }

        /// <summary>
        /// Checks length first and characters second; the first bad character stops the scan and is
        /// reported.
        /// </summary>
        private bool ValidateCode128Data(out string message, string s)
        {
            var ret = true;
            var previousCharIsHex = false;
            message = string.Empty;

            // E2105 is the length error; errorCode is reused and set to E2040 for the character
            // check below.
            var errorCode = "E2105";
            var maxOneDimLength = Constants.Default.OneDimBarcodeCharMaxV2;
            // A string longer than OneDimBarcodeCharMaxV2 fails at once, before any character is
            // looked at.
            if (s.Length > maxOneDimLength)
            {
                message = StringHelper.GetErrorMessage(errorCode, maxOneDimLength.ToString());
                return false;
            }

            errorCode = "E2040";
            for (var i = 0; i < s.Length; i++)
            {
                var c = s[i];
                // A character is allowed if it is CR, LF, printable ASCII from space to '~', one
                // of the 34 code points 57360 to 57393 that the comment labels HEX, or 57394,
                // labelled [GS].
                if (c != '\r' && c != '\n' &&  // 改行
                    (c < ' ' || '~' < c) &&    // 半角記号
                    !(57360 <= c && c <= 57393) &&  // HEX
                    c != 57394)  // [GS]
                {
                    message = StringHelper.GetErrorMessage(errorCode, EnumHelper.GetDisplayName(this.Kind), c.ToString(), EnumHelper.GetDisplayName(this.Kind));
                    ret = false;
                    break;
                }

                // Despite its name, previousCharIsHex tracks whether the previous character was
                // [GS], so two [GS] in a row fail: "A[GS][GS]" stops at the third character while
                // "[GS]A[GS]" passes.
                if (c == 57394) // [GS]
                {
                    if (previousCharIsHex)
                    {
                        message = StringHelper.GetErrorMessage(errorCode, EnumHelper.GetDisplayName(this.Kind), c.ToString(), EnumHelper.GetDisplayName(this.Kind));
                        ret = false;
                        break;
                    }
                    previousCharIsHex = true;
                }
                else
                {
                    // Any other accepted character resets the flag, so only directly adjacent [GS]
                    // pairs are rejected.
                    previousCharIsHex = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Same structure and same length limit as ValidateCode128Data, with a narrower character
        /// set.
        /// </summary>
        private bool ValidateGS1_128Data(out string message, string s)
        {
            var ret = true;
            var previousCharIsHex = false;
            message = string.Empty;

            // E2105 and the OneDimBarcodeCharMaxV2 limit are shared with Code128.
            var errorCode = "E2105";
            var maxOneDimLength = Constants.Default.OneDimBarcodeCharMaxV2;
            if (s.Length > maxOneDimLength)
            {
                message = StringHelper.GetErrorMessage(errorCode, maxOneDimLength.ToString());
                return false;
            }

            errorCode = "E2040";
            for (var i = 0; i < s.Length; i++)
            {
                var c = s[i];
                // Accepted are CR, LF, digits, upper and lower case letters, 57394 ([GS]), 57389
                // ([SG]) and the listed symbols; unlike Code128, space and symbols such as '#',
                // '$' or '~' fail.
                if (c != '\r' && c != '\n' &&  // 改行
                    ('0' > c || c > '9') &&     // 数字
                    ('A' > c || c > 'Z') &&     // 英大文字
                    ('a' > c || c > 'z') &&     // 英小文字
                    c != 57394 &&    // [GS]
                    c != 57389 &&    // [SG]
                    !"!\"%&'()*+,-./:;<=>?_".Contains(c))
                {
                    message = StringHelper.GetErrorMessage(errorCode, EnumHelper.GetDisplayName(this.Kind), c.ToString(), EnumHelper.GetDisplayName(this.Kind));
                    ret = false;
                    break;
                }

                // The same adjacent [GS] rule as Code128; [SG] does not set the flag, so
                // "[GS][SG][GS]" passes.
                if (c == 57394) // [GS]
                {
                    if (previousCharIsHex)
                    {
                        message = StringHelper.GetErrorMessage(errorCode, EnumHelper.GetDisplayName(this.Kind), c.ToString(), EnumHelper.GetDisplayName(this.Kind));
                        ret = false;
                        break;
                    }
                    previousCharIsHex = true;
                }
                else
                {
                    // Any non-[GS] character, [SG] included, clears the flag.
                    previousCharIsHex = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Has no length check and no rule against adjacent [GS]; only the character set is tested.
        /// </summary>
        private bool ValidateCompositeData(out string message, string s)
        {
            char invalidChar;
            // Differs from the GS1-128 set: space is allowed and 57389 ([SG]) is not, while CR,
            // LF, letters, digits, [GS] and the listed symbols pass.
            var isValid = IsAcceptableChars(c => (('0' <= c && c <= '9') || ('A' <= c && c <= 'Z') ||       // 英数
                                                  ('a' <= c && c <= 'z') || c == 57394 ||               // 英小文字、[GS]
                                                  " !\"%&'()*+,-./:;<=>?_".Contains(c) || c == '\n' || c == '\r'), // 「[半角スペース]!&"%&'()*+,-./:;<=>?_」、改行コード( 0x0d 0x0a )
                                                        s, out invalidChar);
            // On failure IsAcceptableChars has reported the offending character through
            // invalidChar, which goes into the message.
            if (!isValid)
            {
                // ins stays null; it is only referenced inside the lambda that names the
                // CompositeData property for the message.
                EANCodeObject ins = null;

                // Uses error code E2040 like the other character checks, but the last argument is
                // the CompositeData display name rather than the kind name.
                message = StringHelper.GetErrorMessage("E2040",
                                            EnumHelper.GetDisplayName(this.Kind),
                                            invalidChar.ToString(),
                                            PropertyNameHelper.GetDisplayName(()=> ins.CompositeData));
                return false;
            }
            else
            {
                message = string.Empty;
                return true;
            }
        }

        /// <summary>
        /// 指定したプロパティで選択可能なメンバを返します。
        /// </summary>
        /// <param name="pd">プロパティ情報。</param>
        /// <returns>
        /// 選択可能なメンバの配列。
        /// <para>対象外のプロパティの場合はnull</para>
        /// </returns>
        /// <remarks>
        /// 合成2次元バーコード種別について、バーコード種別に応じて選択可能な値を返します。
        /// </remarks>
        public object[] GetMembers(PropertyDescriptor pd)
        {
            // Only the Type property is filtered; every other property gets null.
            if (pd.Name == "Type")
            {
                var l = new List<object>();
                // Code128 returns an empty array, so it offers no composite choice at all.
                if (this.Kind == BarcodeKind.Code128)
                {
                    // Code128オブジェクトのとき
                    // nop
                }
                else if (this.Kind == BarcodeKind.Jan)
                {
                    // EAN8/EAN13のバーコードオブジェクトのとき
                    l.Add(CompositeCodeType.None);
                    // Jan offers None and CCA_CCB but not CCC.
                    l.Add(CompositeCodeType.CCA_CCB);
                }
                else if (this.Kind == BarcodeKind.GS1128)
                {
                    // GS1-128のバーコードオブジェクトのとき

                    l.Add(CompositeCodeType.None);
                    l.Add(CompositeCodeType.CCA_CCB);
                    // GS1128 is the only kind that offers all three types, CCC included.
                    l.Add(CompositeCodeType.CCC);
                }

                // A kind matching none of the three branches also returns an empty array, not
                // null.
                return l.ToArray();
            }

            return null;
        }

        #region ISerializable メンバ

        /// <summary>
        /// Runs before stored field values are applied; compositeDataAppx is an OptionalField, so a
        /// stream without it leaves it null and the getter returns only compositeData.
        /// </summary>
        [OnDeserializing]
        void OnDeserializing(StreamingContext context)
        {
            this.compositeDataAppx = null;
        }

        /// <summary>
        /// デシリアライズ完了後のコールバック処理を行います。
        /// </summary>
        /// <param name="context">シリアライズストリームのコンテキスト情報。</param>
        /// <remarks>
        /// <para>
        /// デシリアライズが完了した後に自動的に呼び出されます。
        /// </para>
        /// </remarks>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            // The settings object may be null after deserialization, so the back-reference is set
            // only when it exists.
            if (this.settings != null)
            {
                this.settings.Owner = this;
            }
        }

        /// <summary>
        /// シリアライズ開始前のコールバック処理を行います。
        /// </summary>
        /// <param name="context">シリアライズストリームのコンテキスト情報。</param>
        /// <remarks>
        /// <para>
        /// シリアライズが開始される前に自動的に呼び出されます。
        /// </para>
        /// </remarks>
        [OnSerializing]
        protected void OnSerializing(StreamingContext context)
        {
            // ExternalDataの場合、親バーコードオブジェクトに対する参照を削除する
            if (SerializationUsage.ExternalData == context.ConvertToUsage() && this.settings != null)
            {
                // The back-reference is cut only for ExternalData usage and restored by
                // OnSerialized; other usages keep it.
                this.settings.Owner = null;
            }
        }

        /// <summary>
        /// Gives the settings their owner back once an external-data write is done.
        /// </summary>
        /// <param name="context">The serialization stream context.</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // Same condition as OnSerializing, so the Owner link is restored exactly when it was
            // removed.
            if (SerializationUsage.ExternalData == context.ConvertToUsage() && this.settings != null)
            {
                this.settings.Owner = this;
            }
        }

        #endregion

        /// <inheritdoc />
        protected override bool IsFuncCharContainingPropertyName(string propertyName)
        {
            // Adds CompositeData to the base list; the ordinal compare means the name must match
            // in exact case.
            return (base.IsFuncCharContainingPropertyName(propertyName)
                || StringHelper.CompareOrdinal("CompositeData", propertyName));
        }

        /// <inheritdoc />
        protected override Utility.FuncCharInterpretedResults CreateNewFuncCharInterpretedResults()
        {
            // The base result is built first, so that CompositeData's results can be merged into
            // it.
            var parentResult = base.CreateNewFuncCharInterpretedResults();

            // 結果を合体し新規のインスタンスに収める
            var fcip = ServiceLocator.Instance.GetService<IFuncCharInterpretationProvider>();
            // The getter supplies the full text, both stored pieces joined, so the overflow part
            // is interpreted too.
            var myResult = fcip.InterpretFuncChar(this.CompositeData);

            // With no base result, the composite result is returned alone rather than merged into
            // null.
            if (parentResult == null)
            {
                return myResult;
            }

            // Merge is called on the base result, which is what is returned; myResult is only the
            // source of the merge.
            parentResult.Merge(myResult);
            return parentResult;
        }

        /// <summary>
        /// 合成2次元バーコードの種別を表す列挙型を定義します。
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum CompositeCodeType
        {
            /// <summary>
            /// 合成2次元バーコードなし。
            /// </summary>
            [LocalizedEnumDisplayName("RES_CompositeCodeType_None")]
            [IsCompositeCode(false)]
            None = 0,

            /// <summary>
            /// 合成2次元バーコード( CC-A/CC-B )。
            /// </summary>
            [FixedEnumDisplayName("CC-A/CC-B", false)]
            [IsCompositeCode(true)]
            CCA_CCB,

            /// <summary>
            /// 合成2次元バーコード( CC-C )。
            /// </summary>
            [FixedEnumDisplayName("CC-C", false)]
            [IsCompositeCode(true)]
            CCC,
        };

        /// <summary>
        /// 表示順を表す列挙型を定義します。
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// 合成2次元バーコード。
            /// </summary>
            Type = 1,

            /// <summary>
            /// 合成2次元バーコードデータ。
            /// </summary>
            CompositeData = 3,

            /// <summary>
            /// 合成2次元バーコードのバー高さ比。
            /// </summary>
            CompositeRowHeightRatio = 4,

            /// <summary>
            /// 合成2次元バーコードの列数。
            /// </summary>
            CompositeColumns = 5,

            /// <summary>
            /// 合成2次元バーコードの行数の種別。
            /// </summary>
            CompositeMinimizeRow = 6,

            /// <summary>
            /// 合成2次元バーコードの行数。
            /// </summary>
            CompositeRows = 7,

            /// <summary>
            /// 合成2次元バーコードのエラー訂正レベル。
            /// </summary>
            CompositeErrorCorectionLevel = 8,

            /// <summary>
            /// 合成2次元バーコードのクワイエットゾーン幅比(水平方向)。
            /// </summary>
            CompositeHorizontalQuietNarrowRatio = 9,

            /// <summary>
            /// 合成2次元バーコードのクワイエットゾーン幅比(垂直方向)。
            /// </summary>
            CompositeVerticalQuietNarrowRatio = 10,

            /// <summary>
            /// 合成2次元バーコードの区切り線の高さ比(JANとの間)。
            /// </summary>
            CompositeSeparationPatternHeightRatio = 11,

            /// <summary>
            /// 合成2次元バーコードのレーザパワー補正値(終端)。
            /// </summary>
            CompositeLaserPowerOffset = 12,

            /// <summary>
            /// 合成2次元バーコードの走査速度補正値(終端)。
            /// </summary>
            CompositeScanSpeedOffset = 13,

            /// <summary>
            /// 合成2次元バーコードのパルスサイクル補正値(終端)。
            /// </summary>
            CompositePulseCycleOffset = 14,

            /// <summary>
            /// 合成2次元バーコードの区切り線のレーザパワー補正値(終端)。
            /// </summary>
            CompositeSeparationPatternLaserPowerOffset = 15,

            /// <summary>
            /// 合成2次元バーコードの区切り線の走査速度補正値(終端）。
            /// </summary>
            CompositeSeparationPatternScanSpeedOffset = 16,

            /// <summary>
            /// 合成2次元バーコードの区切り線のパルスサイクル補正値(終端)。
            /// </summary>
            CompositeSeparationPatternPulseCycleOffset = 17,

            /// <summary>
            /// 合成2次元バーコードの下部に応用データを印字するかどうか。
            /// </summary>
            CompositeUseHumanReadable = 104,

            /// <summary>
            /// 合成2次元バーコードの応用データの印字位置のX方向オフセット量。
            /// </summary>
            CompositeTextOffsetX = 109,

            /// <summary>
            /// 合成2次元バーコードの応用データの印字位置のY方向オフセット量。
            /// </summary>
            CompositeTextOffsetY = 110,
        };

        #region フィールドの定義 --------------------------------------------------------------

        /// <summary>
        /// Starts empty rather than null, so a new object's CompositeData reads as an empty string.
        /// </summary>
        private string compositeData = string.Empty;
        /// <summary>
        /// Overflow beyond DecodeFuncCharMaxV1 characters; null when the data fits in
        /// compositeData.
        /// </summary>
        [OptionalField]
        private string compositeDataAppx;
        /// <summary>
        /// Set by the constructor, not by an initializer.
        /// </summary>
        private CompositeCodeType type;
        /// <summary>
        /// 200 in hundredths, shown as 2.00.
        /// </summary>
        private int compositeRowHeightRatio = 200;
        /// <summary>
        /// No initializer, so both column count and the following non-CC-C row count start at 0.
        /// </summary>
        private int compositeColumns;
        /// <summary>
        /// Starts at 3, separate from compositeRows.
        /// </summary>
        private int compositeRowsCCC = 3;
        private int compositeRows;
        /// <summary>
        /// True by default, so the row count is chosen automatically unless changed.
        /// </summary>
        private bool compositeMinimizeRow = true;
        /// <summary>
        /// -1 marks the automatic error correction level.
        /// </summary>
        private int compositeErrorCorectionLevel = COMPOSITE_AUTO_ERROR_CORECTION_LEVEL;
        /// <summary>
        /// 10 in tenths, shown as 1.0.
        /// </summary>
        private int compositeHorizontalQuietNarrowRatio = 10;
        /// <summary>
        /// Starts at 0, shown as 0.0.
        /// </summary>
        private int compositeVerticalQuietNarrowRatio;
        /// <summary>
        /// 10 in tenths, shown as 1.0.
        /// </summary>
        private int compositeSeparationPatternHeightRatio = 10;
        /// <summary>
        /// Both laser power offsets, composite and separator line, start at 1000.
        /// </summary>
        private int compositeLaserPowerOffset = 1000;
        /// <summary>
        /// Both scan speed offsets start at 1000, that is 100.0% in 0.1% units.
        /// </summary>
        private int compositeScanSpeedOffset = 1000;
        /// <summary>
        /// Both pulse cycle offsets take their start value from the same PulseCycleOffsetInit
        /// constant.
        /// </summary>
        private int compositePulseCycleOffset = Constants.Default.PulseCycleOffsetInit;
        private int compositeSeparationPatternLaserPowerOffset = 1000;
        private int compositeSeparationPatternScanSpeedOffset = 1000;
        private int compositeSeparationPatternPulseCycleOffset = Constants.Default.PulseCycleOffsetInit;
        /// <summary>
        /// True by default, so the composite text is printed under the symbol unless turned off.
        /// </summary>
        private bool compositeUseHumanReadable = true;
        /// <summary>
        /// -8100 in thousandths of a millimetre, shown as -8.100.
        /// </summary>
        private int compositeTextOffsetX = -8100;
        /// <summary>
        /// 7600 in thousandths, shown as 7.600.
        /// </summary>
        private int compositeTextOffsetY = 7600;
        private string compositeDecodedData = string.Empty;

        #endregion
    }
}
