/*
 * Models a GS1 DataBar barcode object for marking. It holds the linear part's settings and a
 * composite 2D part: its data, rows, quiet zone, separation pattern and laser offsets. Each
 * setting is a notifying property that a property grid arranges by the DisplayOrder numbers. The
 * Type value steers behavior: it decides which text IsValidText accepts, whether multi-line
 * editing is allowed, and what the IsComposite and IsStacked flags report, and a Type change also
 * re-announces Data. CompositeData is split across two fields on set and rejoined on get, and its
 * function-character interpretation is merged into the base result. Serialization callbacks reset
 * the overflow field and move the settings Owner link.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData {
    /// <summary>
    /// GS1DataBarバーコードのオブジェクトを表します。
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(GS1DataBarConverter))]
    [LocalizedDisplayName("RES_ObjTypeBarGS1DataBarName")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_GS1DATABAR_1)]
    public class GS1DataBarObject : BarcodeObject, IFunctionTextHandlerComposite2D, ICompositeCode {
        /// <summary>
        /// Sort keys passed to PropertyOrder for each property; members without an explicit value
        /// take the previous one plus one, so CompositeData = 3 makes ElementWidth 4, Segments 5,
        /// HeightRatio 6 and SeparationPatternHeight 7, and UseHumanReadable = 103 makes
        /// CompositeUseHumanReadable 104. The gaps (7 to 20, 32 to 103, 104 to 106) leave room so
        /// properties from other sources can be ordered between groups; renumbering a member moves
        /// its row in the grid.
        /// </summary>
        private enum DisplayOrder {
            // 種類
            Type = 1,
            // データ
            CompositeData = 3,
            // 狭幅エレメント幅
            ElementWidth,
            // セグメント数 
            Segments,
            // バーの高さ
            HeightRatio,
            // 分離パターンバーの長さ
            SeparationPatternHeight,
            // 分離パターンパワー補正値
            SeparationPatternLaserPowerOffset = 20,
            // 分離パターンスキャンスピード補正値
            SeparationPatternScanSpeedOffset,
            // 分離パターンパルスサイクル補正値
            SeparationPatternPulseCycleOffset,
            // 行の高さ
            CompositeRowHeightRatio = 23,
            // 段数
            CompositeRows,
            // 左右のクワイエットゾーンの幅(10倍値)
            CompositeHorizontalQuietNarrowRatio,
            // 分離パターンに挿入する単一パターンの高さ(10倍値)
            CompositeSeparationPatternHeight,
            // 2次元部レーザパワー補正値
            CompositeLaserPowerOffset = 27,
            // 2次元部スキャンスピード補正値
            CompositeScanSpeedOffset,
            // 2次元部パルスサイクル補正値
            CompositePulseCycleOffset,
            // 分離パターンレーザパワー補正値
            CompositeSeparationPatternLaserPowerOffset = 30,
            // 分離パターンスキャンスピード補正値
            CompositeSeparationPatternScanSpeedOffset,
            // 分離パターンパルスサイクル補正値
            CompositeSeparationPatternPulseCycleOffset,
            // 可読文字を表示する
            UseHumanReadable = 103,
            // 2次元部可読文字を表示する
            CompositeUseHumanReadable,
            // 可読文字X方向オフセット
            TextOffsetX = 106,
            // 可読文字Y方向オフセット
            TextOffsetY,
            // 2次元部可読文字X方向オフセット
            CompositeTextOffsetX,
            // 2次元部可読文字Y方向オフセット
            CompositeTextOffsetY,
            // 左端ガードバーの長さ
            LeftGuard,
            // 右端ガードバーの長さ
            RightGuard,
        }

        /// <summary>
        /// GS1DataBarのパターン種類を表します。
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum GS1DataBarType {
            /// <summary>
            /// パターン種類：Omnidirectional, TruncatedのGS1 DataBarであることを表します。
            /// </summary>
            [LocalizedEnumDisplayName("RES_GS1DataBarType_OmnidirectionalAndTruncated")]
            [IsCompositeCode(false)]
            [TargetFunctionLimits(FunctionLimitKeys.FLK_GS1DATABAR_2)]
            OmnidirectionalAndTruncated = 0,

            /// <summary>
            /// パターン種類：StackedのGS1 DataBarであることを表します。
            /// </summary>
            [LocalizedEnumDisplayName("RES_GS1DataBarType_Stacked")]
            [IsCompositeCode(false)]
            Stacked = 1,

            /// <summary>
            /// パターン種類：Stacked OmnidirectionalのGS1 DataBarであることを表します。
            /// </summary>
            [LocalizedEnumDisplayName("RES_GS1DataBarType_StackedOmnidirectional")]
            [IsCompositeCode(false)]
            [TargetFunctionLimits(FunctionLimitKeys.FLK_GS1DATABAR_2)]
            StackedOmnidirectional = 2,

            /// <summary>
            /// パターン種類：LimitedのGS1 DataBarであることを表します。
            /// </summary>
            [LocalizedEnumDisplayName("RES_GS1DataBarType_Limited")]
            [IsCompositeCode(false)]
            Limited = 3,

            /// <summary>
            /// パターン種類：ExpandedのGS1 DataBarであることを表します。
            /// </summary>
            [LocalizedEnumDisplayName("RES_GS1DataBarType_Expanded")]
            [IsCompositeCode(false)]
            [TargetFunctionLimits(FunctionLimitKeys.FLK_GS1DATABAR_2)]
            Expanded = 4,

            /// <summary>
            /// パターン種類：Expanded StackedのGS1 DataBarであることを表します。
            /// </summary>
            [LocalizedEnumDisplayName("RES_GS1DataBarType_ExpandedStacked")]
            [IsCompositeCode(false)]
            [TargetFunctionLimits(FunctionLimitKeys.FLK_GS1DATABAR_2)]
            ExpandedStacked = 5,

            /// <summary>
            /// パターン種類：Omnidirectional, Truncated with CC-A or CC-BのGS1 DataBarであることを表します。
            /// </summary>
            [LocalizedEnumDisplayName("RES_GS1DataBarType_OmnidirectionalAndTruncatedCCACCB")]
            [IsCompositeCode(true)]
            [TargetFunctionLimits(FunctionLimitKeys.FLK_GS1DATABAR_2)]
            OmnidirectionalAndTruncatedCCACCB = 16,

            /// <summary>
            /// パターン種類：Stacked with CC-A or CC-BのGS1 DataBarであることを表します。
            /// </summary>
            [LocalizedEnumDisplayName("RES_GS1DataBarType_StackedCCACCB")]
            [IsCompositeCode(true)]
            StackedCCACCB = 17,

            /// <summary>
            /// パターン種類：Stacked Omnidirectional with CC-A or CC-BのGS1 DataBarであることを表します。
            /// </summary>
            [LocalizedEnumDisplayName("RES_GS1DataBarType_StackedOmnidirectionalCCACCB")]
            [IsCompositeCode(true)]
            [TargetFunctionLimits(FunctionLimitKeys.FLK_GS1DATABAR_2)]
            StackedOmnidirectionalCCACCB = 18,

            /// <summary>
            /// パターン種類：Limited with CC-A or CC-BのGS1 DataBarであることを表します。
            /// </summary>
            [LocalizedEnumDisplayName("RES_GS1DataBarType_LimitedCCACCB")]
            [IsCompositeCode(true)]
            LimitedCCACCB = 19,

            /// <summary>
            /// パターン種類：Expanded with CC-A or CC-BのGS1 DataBarであることを表します。
            /// </summary>
            [LocalizedEnumDisplayName("RES_GS1DataBarType_ExpandedCCACCB")]
            [IsCompositeCode(true)]
            [TargetFunctionLimits(FunctionLimitKeys.FLK_GS1DATABAR_2)]
            ExpandedCCACCB = 20,

            /// <summary>
            /// パターン種類：Expanded Stacked with CC-A or CC-BのGS1 DataBarであることを表します。
            /// </summary>
            [LocalizedEnumDisplayName("RES_GS1DataBarType_ExpandedStackedCCACCB")]
            [IsCompositeCode(true)]
            [TargetFunctionLimits(FunctionLimitKeys.FLK_GS1DATABAR_2)]
            ExpandedStackedCCACCB = 21,

            /// <summary>Composite expanded stacked, 5.88 mil.</summary>
            CompositeExpandedStacked_5_88mil = 22,
        }

        /// <summary>
        /// 桁数
        /// </summary>
        private static readonly int MIN = 13;

        /// <summary>
        /// テキストの正規表現オブジェクト
        /// </summary>
        private static readonly string REGEX = @"^(|[0-9]{" + MIN + "})$";

        /// <summary>
        /// Default pattern is Limited, but the constructor always overwrites it with its type
        /// argument, so this value only matters for paths that skip that constructor.
        /// </summary>
        private GS1DataBarType type = GS1DataBarType.Limited;

        /// <summary>
        /// Left at zero here and filled in the constructor from the current machine parameters, so
        /// the starting width follows the connected machine rather than a constant.
        /// </summary>
        private int elementWidth;

        /// <summary>
        /// Segment count for the Segments property; its allowed values are offered by
        /// SegmentsConverter, not checked in the setter.
        /// </summary>
        private int segments = 4;

        /// <summary>
        /// Bar height ratio stored as an integer; the FixedPoint(2) attribute on HeightRatio
        /// governs how it is shown, and ShiftableRange keys name its limits.
        /// </summary>
        private int heightRatio = 1000;

        /// <summary>
        /// Left guard bar length as an integer shown through FixedPoint(1, 1); the default here is
        /// half of the right guard default.
        /// </summary>
        private int leftGuard = 30;

        /// <summary>
        /// Right guard bar length, stored and bounded the same way as leftGuard.
        /// </summary>
        private int rightGuard = 60;

        /// <summary>
        /// Height of the linear part's separation pattern, stored as an integer that
        /// HeightRatio-like FixedPoint(1) formatting displays.
        /// </summary>
        private int separationPatternHeight = 10;

        // 分離パターンの標準レーザパワー補正値
        private int separationPatternLaserPowerOffset = 1000;

        // 分離パターンの標準スキャンスピード補正値
        private int separationPatternScanSpeedOffset = 1000;

        // 分離パターンの標準パルスサイクル補正値
        private int separationPatternPulseCycleOffset = Constants.Default.PulseCycleOffsetInit;

        /// <summary>
        /// First part of the composite text, holding at most Constants.Default.DecodeFuncCharMaxV1
        /// characters; the rest lives in compositeDataAppx and the CompositeData getter joins the
        /// two.
        /// </summary>
        private string compositeData = string.Empty;

        /// <summary>
        /// Row count for the composite part; starts at zero and its choices come from
        /// GS1DataBarCompositeRowsConverter.
        /// </summary>
        private int compositeRows;

        // 行の高さ
        private int compositeRowHeightRatio = 200;

        // 左右のクワイエットゾーンの幅(10倍値)
        private int compositeHorizontalQuietNarrowRatio = 10;

        // 分離パターンに挿入する単一パターンの高さ(10倍値)
        private int compositeSeparationPatternHeight = 10;

        // 標準レーザパワー補正値
        private int compositeLaserPowerOffset = 1000;

        // 標準スキャンスピード補正値
        private int compositeScanSpeedOffset = 1000;

        // 標準パルスサイクル補正値
        private int compositePulseCycleOffset = Constants.Default.PulseCycleOffsetInit;

        // 分離パターンの標準レーザパワー補正値
        private int compositeSeparationPatternLaserPowerOffset = 1000;

        // 分離パターンの標準スキャンスピード補正値
        private int compositeSeparationPatternScanSpeedOffset = 1000;

        // 分離パターンの標準パルスサイクル補正値
        private int compositeSeparationPatternPulseCycleOffset = Constants.Default.PulseCycleOffsetInit;

        // 可読文字を表示するか
        private bool compositeUseHumanReadable = true;

        // 可読文字X方向のオフセット
        private int compositeTextOffsetX = -8100;

        // 可読文字Y方向のオフセット
        private int compositeTextOffsetY = 7600;

        /// <summary>
        /// CompositeDataが一定長を超えた場合の拡張格納用変数です。
        /// 使い方を誤ると不具合の原因になるので触ってはいけません。
        /// </summary>
        [OptionalField]
        private string compositeDataAppx;

        /// <summary>
        /// Initialized to empty and not read or written anywhere else in this class.
        /// </summary>
        private string compositeDecodedData = string.Empty;

        /// <summary>
        /// GS1DataBarObjectクラスのインスタンスを初期化します。
        /// </summary>
        public GS1DataBarObject(BarcodeKind kind, GS1DataBarType type, IFunctionLimitChecker funcLimChecker = null) : base(kind, funcLimChecker) {
            // Requires an ISharedEditingContextProvider to be registered with ServiceLocator
            // before any instance is built, because the element width default is taken from it.
            var machineParams = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            // Field initializers have already run before the base constructor, so only
            // elementWidth and type differ from the declared defaults after construction.
            elementWidth = machineParams.ElementWidthInitial;
            // Overrides the Limited default with the caller's pattern; this assignment bypasses
            // the Type setter, so no change notification is raised during construction.
            this.type = type;
        }

        /// <summary>
        /// GS1DataBarのパターン"1D-Truncate", "1D-Stacked", "2D-StackedOmnidirectional", "1D-Limited", "1D-Expanded", "2D-ExpandedStacked"を取得または設定します。
        /// </summary>
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.Type)]
        [LocalizedDisplayName("RES_GS1DataBarObjectTypeName")]
        [LocalizedDescription("")]
        public GS1DataBarType Type {
            // Plain read of the current pattern; IsComposite, IsStacked, IsValidText and
            // IsAcceptsReturnForEdit all derive their answers from it.
            get {
                return type;
            }

            // No check is made on the value, so any GS1DataBarType member, including
            // CompositeExpandedStacked_5_88mil, can be stored.
            set {
                type = value;
                // RefreshProperties.All on this property makes the grid re-read all properties,
                // and DoValidateInstance reacts to this name by re-announcing Data.
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => Type));
            }
        }

        /// <summary>
        /// GS1DataBarのデータを取得または設定します。
        /// </summary>
        [System.ComponentModel.MergableProperty(false)]
        [System.ComponentModel.TypeConverter(typeof(FunctionTextConverter))]
        [BarcodeTextValid(true)]
        [DecodeFuncCharValidation]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.CompositeData)]
        [LocalizedDisplayName("RES_GS1DataBarObjectCompositeDataName")]
        [LocalizedDescription("")]
        public string CompositeData {
            // Joins the stored head and the overflow tail; C# string concatenation treats a null
            // part as empty, so a null value set earlier reads back as an empty string.
            get {
                // When compositeDataAppx is null (short text, or after deserializing a stream
                // without it) only compositeData is returned.
                return compositeData + compositeDataAppx;
            }

            // Splits long input at DecodeFuncCharMaxV1: for a value of that limit plus five
            // characters, the first limit characters go to compositeData and the last five to
            // compositeDataAppx.
            set {
                int lengthLimit = Constants.Default.DecodeFuncCharMaxV1;
                // A null or empty value counts as length zero and falls into the else branch, so
                // Substring is never called on null.
                int length = string.IsNullOrEmpty(value) ? 0 : value.Length;

                // Strictly greater than the limit: a value exactly at the limit is stored whole
                // and the overflow field is cleared.
                if (length > lengthLimit) {
                    // Substring(0, lengthLimit) keeps exactly the limit; both halves must be
                    // written together or the getter returns a mixed string.
                    compositeData = value.Substring(0, lengthLimit);
                    // Tail starting at lengthLimit, holding every remaining character; its length
                    // is value.Length minus the limit.
                    compositeDataAppx = value.Substring(lengthLimit);
                } else {
                    compositeData = value;
                    // Clearing the tail here is what keeps a shorter new value from picking up
                    // leftover characters from a previous long one.
                    compositeDataAppx = null;
                }

                // Raised after both fields are updated so listeners reading CompositeData see the
                // joined new text.
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => CompositeData));
            }
        }

        /// <summary>
        /// GS1DataBarの狭幅エレメント幅を取得または設定します。
        /// </summary>
        [ShiftableRange("BarcodeElementWidthMin", "BarcodeElementWidthMax")]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.ElementWidth)]
        [LocalizedDisplayName("RES_GS1DataBarObjectElementWidthName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int ElementWidth {
            // Raw integer width; FixedPoint(3) and ShiftableRange on the property control display
            // and limits, not this getter.
            get {
                return elementWidth;
            }

            // Stores without range checks and notifies; TrackerUpdateTarget marks this as a change
            // that affects the on-screen tracker.
            set {
                elementWidth = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => ElementWidth));
            }
        }

        /// <summary>
        /// GS1DataBarのセグメント数を取得または設定します。
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(SegmentsConverter))]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.Segments)]
        [LocalizedDisplayName("RES_GS1DataBarObjectSegmentsName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_GS1DATABAR_2)]
        public int Segments {
            // Returns the stored segment count as is.
            get {
                return segments;
            }

            // Notifies on every assignment, even when the value is unchanged.
            set {
                segments = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => Segments));
            }
        }

        /// <summary>
        /// GS1DataBarのバーの高さを取得または設定します。
        /// </summary>
        [ShiftableRange("GS1DataBarObjectHeightRatioMin", "GS1DataBarObjectHeightRatioMax")]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(2)]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.HeightRatio)]
        [LocalizedDisplayName("RES_GS1DataBarObjectHeightRatioName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int HeightRatio {
            // Returns the stored height ratio.
            get {
                return heightRatio;
            }

            // Stores the ratio with no clamping; limits come from the GS1DataBarObjectHeightRatio
            // range keys.
            set {
                heightRatio = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => HeightRatio));
            }
        }

        /// <summary>
        /// SeparationPatternのバーの高さを取得または設定します。
        /// </summary>
        [ShiftableRange("GS1DataBarObjectSeparationPatternHeightMin", "GS1DataBarObjectSeparationPatternHeightMax")]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1)]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.SeparationPatternHeight)]
        [LocalizedDisplayName("RES_GS1DataBarObjectSeparationPatternHeightName")]
        [LocalizedDescription("")]
        public int SeparationPatternHeight {
            // Returns the linear separation pattern height.
            get {
                return separationPatternHeight;
            }

            // Stores and notifies under the SeparationPatternHeight name.
            set {
                separationPatternHeight = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => SeparationPatternHeight));
            }
        }

        /// <summary>
        /// 分離パターンのレーザパワーの補正値を取得または設定します。
        /// </summary>
        [ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [LocalizedCategoryName("LaserCat")]
        [PropertyOrder((int)DisplayOrder.SeparationPatternLaserPowerOffset)]
        [LocalizedDisplayName("RES_GS1DataBarObjectSeparationPatternLaserPowerOffsetName")]
        [LocalizedDescription("")]
        public int SeparationPatternLaserPowerOffset {
            // Laser power offset applied to the linear separation pattern; the initial value is
            // 1000.
            get {
                return this.separationPatternLaserPowerOffset;
            }

            // Stores and notifies; the LaserPowerOffset range keys bound it in the grid.
            set {
                this.separationPatternLaserPowerOffset = value;
                this.RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => this.SeparationPatternLaserPowerOffset));
            }
        }

        /// <summary>
        /// 分離パターンのスキャンスピードの補正値を取得または設定します。
        /// </summary>
        [ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [LocalizedCategoryName("LaserCat")]
        [PropertyOrder((int)DisplayOrder.SeparationPatternScanSpeedOffset)]
        [LocalizedDisplayName("RES_GS1DataBarObjectSeparationPatternScanSpeedOffsetName")]
        [LocalizedDescription("")]
        public int SeparationPatternScanSpeedOffset {
            // Scan speed offset for the linear separation pattern, initially 1000.
            get {
                return this.separationPatternScanSpeedOffset;
            }

            // Stores and notifies under the SeparationPatternScanSpeedOffset name.
            set {
                this.separationPatternScanSpeedOffset = value;
                this.RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => this.SeparationPatternScanSpeedOffset));
            }
        }

        /// <summary>
        /// 分離パターンのパルスサイクルの補正値を取得または設定します。
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
        [LocalizedCategoryName("LaserCat")]
        [PropertyOrder((int)DisplayOrder.SeparationPatternPulseCycleOffset)]
        [LocalizedDisplayName("RES_GS1DataBarObjectSeparationPatternPulseCycleOffsetName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE)]
        public int SeparationPatternPulseCycleOffset {
            // Pulse cycle offset for the linear separation pattern, initially
            // Constants.Default.PulseCycleOffsetInit.
            get {
                return this.separationPatternPulseCycleOffset;
            }

            // The FLK_PULSECYCLE function limit on this property ties its availability to that
            // key.
            set {
                this.separationPatternPulseCycleOffset = value;
                this.RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => this.SeparationPatternPulseCycleOffset));
            }
        }

        /// <summary>
        /// GS1DataBarの左端ガードバーの長さを取得または設定します。
        /// </summary>
        [ShiftableRange("GS1DataBarObjectLeftGuardMin", "GS1DataBarObjectLeftGuardMax")]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 1)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.LeftGuard)]
        [LocalizedDisplayName("RES_GS1DataBarObjectLeftGuardName")]
        [LocalizedDescription("")]
        public int LeftGuard {
            // Returns the left guard length.
            get {
                return leftGuard;
            }

            // Stores and notifies; shown under the barcode pattern category with LeftGuard's order
            // 110.
            set {
                leftGuard = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => LeftGuard));
            }
        }

        /// <summary>
        /// GS1DataBarの右端ガードバーの長さを取得または設定します。
        /// </summary>
        [ShiftableRange("GS1DataBarObjectRightGuardMin", "GS1DataBarObjectRightGuardMax")]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 1)]
        [LocalizedCategoryName("BarcodePatternCat")]
        [PropertyOrder((int)DisplayOrder.RightGuard)]
        [LocalizedDisplayName("RES_GS1DataBarObjectRightGuardName")]
        [LocalizedDescription("")]
        public int RightGuard {
            // Returns the right guard length.
            get {
                return rightGuard;
            }

            // Stores and notifies; ordered at 111, directly after LeftGuard.
            set {
                rightGuard = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => RightGuard));
            }
        }

        /// <summary>
        /// 2次元部の行の高さを取得または設定します。
        /// </summary>
        [ShiftableRange("GS1DataBarObjectCompositeRowHeightRatioMin", "GS1DataBarObjectCompositeRowHeightRatioMax")]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(2)]
        [LocalizedCategoryName("RES_CompositeSettingCat")]
        [PropertyOrder((int)DisplayOrder.CompositeRowHeightRatio)]
        [LocalizedDisplayName("RES_GS1DataBarObjectCompositeRowHeightRatioName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int CompositeRowHeightRatio {
            // Row height of the composite part, initially 200.
            get {
                return compositeRowHeightRatio;
            }

            // Stores and notifies; marked as a tracker update target like the linear height ratio.
            set {
                compositeRowHeightRatio = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => CompositeRowHeightRatio));
            }
        }

        /// <summary>
        /// 2次元部の段数を取得または設定します。
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(GS1DataBarCompositeRowsConverter))]
        [LocalizedCategoryName("RES_CompositeSettingCat")]
        [PropertyOrder((int)DisplayOrder.CompositeRows)]
        [LocalizedDisplayName("RES_GS1DataBarObjectCompositeRowsName")]
        [LocalizedDescription("")]
        public int CompositeRows {
            // Returns the composite row count.
            get {
                return compositeRows;
            }

            // Stores any integer; the allowed choices come only from
            // GS1DataBarCompositeRowsConverter.
            set {
                compositeRows = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => CompositeRows));
            }
        }

        /// <summary>
        /// 左右クワイエットゾーンの幅を取得または設定します。(10倍値)
        /// </summary>
        [ShiftableRange("BarcodeQuietNarrowRatioMin", "BarcodeQuietNarrowRatioMax")]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1)]
        [LocalizedCategoryName("RES_CompositeSettingCat")]
        [PropertyOrder((int)DisplayOrder.CompositeHorizontalQuietNarrowRatio)]
        [LocalizedDisplayName("RES_GS1DataBarObjectCompositeHorizontalQuietNarrowRatioName")]
        [LocalizedDescription("")]
        public int CompositeHorizontalQuietNarrowRatio {
            // Quiet zone width on each side of the composite part, kept as ten times the displayed
            // value per the field comment.
            get {
                return this.compositeHorizontalQuietNarrowRatio;
            }

            // Stores and notifies under CompositeHorizontalQuietNarrowRatio.
            set {
                this.compositeHorizontalQuietNarrowRatio = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => CompositeHorizontalQuietNarrowRatio));
            }
        }

        /// <summary>
        /// SeparationPatternのバーの高さを取得または設定します。
        /// </summary>
        [ShiftableRange("GS1DataBarObjectCompositeSeparationPatternHeightMin", "GS1DataBarObjectCompositeSeparationPatternHeightMax")]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1)]
        [LocalizedCategoryName("RES_CompositeSettingCat")]
        [PropertyOrder((int)DisplayOrder.CompositeSeparationPatternHeight)]
        [LocalizedDisplayName("RES_GS1DataBarObjectSeparationPatternHeightName")]
        [LocalizedDescription("")]
        public int CompositeSeparationPatternHeight {
            // Height of the single pattern inserted in the composite separation pattern, also a
            // ten-times value.
            get {
                return this.compositeSeparationPatternHeight;
            }

            // Stores and notifies; it shares its display name resource with
            // SeparationPatternHeight but is ordered at 26.
            set {
                this.compositeSeparationPatternHeight = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => this.CompositeSeparationPatternHeight));
            }
        }

        /// <summary>
        /// 分離パターンのレーザパワーの補正値を取得または設定します。
        /// </summary>
        [ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [LocalizedCategoryName("RES_CompositeLaserCat")]
        [PropertyOrder((int)DisplayOrder.CompositeSeparationPatternLaserPowerOffset)]
        [LocalizedDisplayName("RES_GS1DataBarObjectSeparationPatternLaserPowerOffsetName")]
        [LocalizedDescription("")]
        public int CompositeSeparationPatternLaserPowerOffset {
            // Laser power offset for the composite separation pattern, separate from the linear
            // one at order 20.
            get {
                return compositeSeparationPatternLaserPowerOffset;
            }

            // Stores and notifies under its own name.
            set {
                compositeSeparationPatternLaserPowerOffset = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => CompositeSeparationPatternLaserPowerOffset));
            }
        }

        /// <summary>
        /// 分離パターンのスキャンスピードの補正値を取得または設定します。
        /// </summary>
        [ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [LocalizedCategoryName("RES_CompositeLaserCat")]
        [PropertyOrder((int)DisplayOrder.CompositeSeparationPatternScanSpeedOffset)]
        [LocalizedDisplayName("RES_GS1DataBarObjectSeparationPatternScanSpeedOffsetName")]
        [LocalizedDescription("")]
        public int CompositeSeparationPatternScanSpeedOffset {
            // Scan speed offset for the composite separation pattern.
            get {
                return compositeSeparationPatternScanSpeedOffset;
            }

            // Stores and notifies.
            set {
                compositeSeparationPatternScanSpeedOffset = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => CompositeSeparationPatternScanSpeedOffset));
            }
        }

        /// <summary>
        /// 分離パターンのパルスサイクルの補正値を取得または設定します。
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
        [LocalizedCategoryName("RES_CompositeLaserCat")]
        [PropertyOrder((int)DisplayOrder.CompositeSeparationPatternPulseCycleOffset)]
        [LocalizedDisplayName("RES_GS1DataBarObjectSeparationPatternPulseCycleOffsetName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE)]
        public int CompositeSeparationPatternPulseCycleOffset {
            // Pulse cycle offset for the composite separation pattern, also gated by
            // FLK_PULSECYCLE.
            get {
                return compositeSeparationPatternPulseCycleOffset;
            }

            // Stores and notifies.
            set {
                compositeSeparationPatternPulseCycleOffset = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => CompositeSeparationPatternPulseCycleOffset));
            }
        }

        /// <summary>
        /// 標準のレーザパワーの補正値を取得または設定します。
        /// </summary>
        [ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [LocalizedCategoryName("RES_CompositeLaserCat")]
        [PropertyOrder((int)DisplayOrder.CompositeLaserPowerOffset)]
        [LocalizedDisplayName("LaserPowerOffsetName")]
        [LocalizedDescription("")]
        public int CompositeLaserPowerOffset {
            // Laser power offset for the composite 2D part itself.
            get {
                return compositeLaserPowerOffset;
            }

            // Stores and notifies.
            set {
                compositeLaserPowerOffset = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => CompositeLaserPowerOffset));
            }
        }

        /// <summary>
        /// 標準のスキャンスピードの補正値を取得または設定します。
        /// </summary>
        [ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [LocalizedCategoryName("RES_CompositeLaserCat")]
        [PropertyOrder((int)DisplayOrder.CompositeScanSpeedOffset)]
        [LocalizedDisplayName("ScanSpeedOffsetName")]
        [LocalizedDescription("")]
        public int CompositeScanSpeedOffset {
            // Scan speed offset for the composite 2D part.
            get {
                return compositeScanSpeedOffset;
            }

            // Stores and notifies.
            set {
                compositeScanSpeedOffset = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => CompositeScanSpeedOffset));
            }
        }

        /// <summary>
        /// 標準のパルスサイクルの補正値を取得または設定します。
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
        [LocalizedCategoryName("RES_CompositeLaserCat")]
        [PropertyOrder((int)DisplayOrder.CompositePulseCycleOffset)]
        [LocalizedDisplayName("PulseCycleOffsetName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PULSECYCLE)]
        public int CompositePulseCycleOffset {
            // Pulse cycle offset for the composite 2D part.
            get {
                return compositePulseCycleOffset;
            }

            // Stores and notifies.
            set {
                compositePulseCycleOffset = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => CompositePulseCycleOffset));
            }
        }

        /// <summary>
        /// 1次元部可読文字を表示するか否かを取得または設定します。
        /// </summary>
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.UseHumanReadable)]
        [LocalizedDisplayName("RES_GS1DataBarObjectUseHumanReadable1DName")]
        [LocalizedDescription("")]
        [System.ComponentModel.TypeConverter(typeof(BoolToOnOffConverter))]
        public override bool UseHumanReadable {
            // Delegates to the base value; the override exists so this property gets its own
            // display name, order 103 and on/off converter.
            get {
                return base.UseHumanReadable;
            }

            // Writes through to the base property, which handles any notification.
            set {
                base.UseHumanReadable = value;
            }
        }

        /// <summary>
        /// 2次元部可読文字を表示するか否かを取得または設定します。
        /// </summary>
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.CompositeUseHumanReadable)]
        [LocalizedDisplayName("RES_GS1DataBarObjectCompositeUseHumanReadableName")]
        [LocalizedDescription("")]
        [System.ComponentModel.TypeConverter(typeof(BoolToOnOffConverter))]
        public bool CompositeUseHumanReadable {
            // Readable text flag for the composite part, independent of the linear flag above.
            get {
                return compositeUseHumanReadable;
            }

            // Stores and notifies; RefreshProperties.All makes the grid re-read the other
            // properties.
            set {
                compositeUseHumanReadable = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => CompositeUseHumanReadable));
            }
        }

        /// <summary>
        /// 可読文字のX方向のオフセットを取得または設定します。
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("TextOffsetXMin", "TextOffsetXMax")]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.TextOffsetX)]
        [LocalizedDisplayName("RES_GS1DataBarObjectTextOffsetX1DName")]
        [LocalizedDescription("")]
        public override int TextOffsetX {
            // Base X offset of the linear readable text, re-declared here only for attributes.
            get {
                return base.TextOffsetX;
            }
            // Writes through to base; AdjustHumanReadable sets this when edit2D is false.
            set {
                base.TextOffsetX = value;
            }
        }

        /// <summary>
        /// 可読文字のY方向のオフセットを取得または設定します。
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("TextOffsetYMin", "TextOffsetYMax")]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.TextOffsetY)]
        [LocalizedDisplayName("RES_GS1DataBarObjectTextOffsetY1DName")]
        [LocalizedDescription("")]
        public override int TextOffsetY {
            // Base Y offset of the linear readable text.
            get {
                return base.TextOffsetY;
            }
            // Writes through to base; AdjustHumanReadable sets it via CalcTextOffsetY.
            set {
                base.TextOffsetY = value;
            }
        }

        /// <summary>
        /// 2次元部可読文字のX方向のオフセットを取得または設定します。
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("TextOffsetXMin", "TextOffsetXMax")]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.CompositeTextOffsetX)]
        [LocalizedDisplayName("RES_GS1DataBarObjectCompositeTextOffsetXName")]
        [LocalizedDescription("")]
        public int CompositeTextOffsetX {
            // X offset of the composite readable text, initially -8100.
            get {
                return compositeTextOffsetX;
            }

            // Stores and notifies; AdjustHumanReadable writes here when edit2D is true.
            set {
                compositeTextOffsetX = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => CompositeTextOffsetX));
            }
        }

        /// <summary>
        /// 2次元部可読文字のY方向のオフセットを取得または設定します。
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("TextOffsetYMin", "TextOffsetYMax")]
        [LocalizedCategoryName("BarcodeHumanReadableCat")]
        [PropertyOrder((int)DisplayOrder.CompositeTextOffsetY)]
        [LocalizedDisplayName("RES_GS1DataBarObjectCompositeTextOffsetYName")]
        [LocalizedDescription("")]
        public int CompositeTextOffsetY {
            // Y offset of the composite readable text, initially 7600.
            get {
                return compositeTextOffsetY;
            }

            // Stores and notifies; set from CalcTextOffsetYFromHumanReadable unless only centering
            // is requested.
            set {
                compositeTextOffsetY = value;
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => CompositeTextOffsetY));
            }
        }

        /// <summary>
        /// Hidden from the grid because it is derived from Type rather than edited.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsComposite {
            // Reads the IsCompositeCode attribute on the current Type member: members 16 through
            // 21 carry true and members 0 through 5 carry false.
            get { return CustomAttributeHelper.GetAttributeFrom<IsCompositeCodeAttribute>(Type).IsCompositeCode; }
        }

        [System.ComponentModel.Browsable(false)]
        public bool IsStacked {
            // True for both the plain Stacked pattern and its CC-A/CC-B variant, false for every
            // other member.
            get { return Type == GS1DataBarType.Stacked || Type == GS1DataBarType.StackedCCACCB; }
        }

        [System.ComponentModel.Browsable(false)]
        public bool IsStackedOmnidirectional {
            // True for StackedOmnidirectional and its CC-A/CC-B variant only.
            get { return Type == GS1DataBarType.StackedOmnidirectional || Type == GS1DataBarType.StackedOmnidirectionalCCACCB; }
        }

        [System.ComponentModel.Browsable(false)]
        public bool IsExpandedStacked {
            // True for ExpandedStacked and its CC-A/CC-B variant only.
            get { return Type == GS1DataBarType.ExpandedStacked || Type == GS1DataBarType.ExpandedStackedCCACCB; }
        }

        /// <summary>
        /// Checks text for this barcode; isCmp marks text meant for the composite part, and on
        /// failure error holds a formatted message while the method returns false.
        /// </summary>
        internal override bool IsValidText(string s, out string error, bool isCmp = false) {

            // Cleared first so a successful check always leaves an empty message.
            error = string.Empty;
            // Every later test runs on the string returned by FullwidthToHalfwidth, not on the raw
            // input.
            string text = StringHelper.FullwidthToHalfwidth(s);

            // The permissive branch is used for composite text or any Expanded pattern, regardless
            // of the other Type values.
            if (isCmp || Type == GS1DataBarType.Expanded || Type == GS1DataBarType.ExpandedCCACCB || Type == GS1DataBarType.ExpandedStacked || Type == GS1DataBarType.ExpandedStackedCCACCB) {
                // Expandedの場合は桁数制限なし
                char invchar;
                // Allowed are ASCII letters and digits, one private-use character, the listed
                // punctuation, CR and LF, and a space only when isCmp; IsAcceptableChars reports
                // the first rejected character, so "AB#" fails on '#'.
                if (!IsAcceptableChars(c => (('0' <= c && c <= '9') || ('A' <= c && c <= 'Z') || ('a' <= c && c <= 'z') || c == '\uE032' || "!\"%&'()*+,-./:;<=>?_".Contains(c) || c == '\n' || c == '\r' || (c == ' ' && isCmp)), text, out invchar)) {
                    // temp is null and only serves inside the lambda that names the CompositeData
                    // property for the message.
                    GS1DataBarObject temp = null;
                    // E2040 receives the barcode kind's display name, the rejected character and
                    // the CompositeData display name.
                    error = StringHelper.GetErrorMessage("E2040",  EnumHelper.GetDisplayName(Kind), invchar.ToString(), PropertyNameHelper.GetDisplayName(() => temp.CompositeData));
                    return false;
                }

            } else {
                // REGEX accepts only an empty string or exactly MIN (13) digits: "" and
                // "0123456789012" pass, while "123" or fourteen digits fail.
                if (!Regex.IsMatch(text, REGEX)) {
                    GS1DataBarObject temp = null;
                    // E2045 names the Data property and the required digit count, built from MIN.
                    error = StringHelper.GetErrorMessage("E2045", EnumHelper.GetDisplayName(Kind), PropertyNameHelper.GetDisplayName(() => temp.Data), MIN.ToString());
                    return false;
                }
            }

            // Reached only when the chosen branch found nothing to reject.
            return true;
        }

        /// <summary>
        /// Recomputes readable-text placement; edit2D chooses the composite offsets over the linear
        /// ones, and centeringOnly limits the update to the X offset.
        /// </summary>
        public override void AdjustHumanReadable(string humanReadable, bool centeringOnly, bool edit2D = false) {
            // Character width, height and interval are derived from ElementWidth only when still
            // zero, so user-set sizes survive repeated calls.
            if (CharWidth == 0) {
                CharWidth = CalcCharWidth(ElementWidth);
            }

            if (CharHeight == 0) {
                CharHeight = CalcCharHeight(ElementWidth);
            }

            if (CharInterval == 0) {
                CharInterval = CalcCharInterval(ElementWidth);
            }

            // The same X computation serves both parts; only the target property differs.
            var textOffsetX = CalcTextOffsetXFromHumanReadable(humanReadable);

            if (edit2D) {
                // Assigning through the property raises a change notification for the composite X
                // offset.
                CompositeTextOffsetX = textOffsetX;

                if (!centeringOnly) {
                    // The composite Y offset accounts for the number of text lines, unlike the
                    // linear one below.
                    CompositeTextOffsetY = CalcTextOffsetYFromHumanReadable(WholeHeight, humanReadable);
                }
            } else {
                // Writes the linear X offset through the base property.
                TextOffsetX = textOffsetX;

                if (!centeringOnly) {
                    // The linear Y offset comes from the whole height alone, without counting
                    // lines.
                    TextOffsetY = CalcTextOffsetY(WholeHeight);
                }
            }
        }

        /// <summary>
        /// Places text below the barcode: half the height, plus half a character height, plus one
        /// LineInterval per line after the first.
        /// </summary>
        public int CalcTextOffsetYFromHumanReadable(int height, string humanReadable) {
            // Null is treated as empty, which counts as a single line.
            humanReadable = humanReadable ?? String.Empty;
            // Lines are counted as newline characters plus one, so "AB\nCD" gives 2; CR characters
            // are not counted.
            var lineCount = humanReadable.ToList<char>().Where<char>(c => c.Equals('\n')).Count() + 1;

            // 高さの半分 + 可読文字の半分 + lineIntervalの分
            var result = (height / 2) + (CharHeight / 2) + LineInterval * (lineCount - 1);

            // With height 10000, CharHeight 2000, LineInterval 500 and two lines the result is
            // 5000 + 1000 + 500 = 6500; integer division drops odd halves, so height 10001 also
            // gives 5000.
            return result;
        }

        /// <summary>
        /// 編集画面で改行を備えた複数行編集が許可されていることを示す値を返します。
        /// </summary>
        /// <returns>
        /// 改行を備えた複数行編集が許可されている場合は、true。それ以外の場合は、false 。
        /// </returns>
        public override bool IsAcceptsReturnForEdit() {
            // Only the plain Expanded and ExpandedStacked patterns allow line breaks in the data
            // editor; their CC-A/CC-B variants return false.
            return (Type == GS1DataBarType.Expanded || Type == GS1DataBarType.ExpandedStacked);
        }

        public bool IsAcceptsReturnForEditComposite() {
            // Composite text editing always permits line breaks, matching IsValidText's acceptance
            // of CR and LF when isCmp is set.
            return true;
        }

        /// <summary>
        /// プロパティが別のプロパティに影響を及ぼす場合に、他のプロパティに対する変更通知イベントを呼び出します。
        /// </summary>
        /// <param name="changedObject">変更があったオブジェクト</param>
        /// <param name="propertyName">プロパティ名</param>
        protected override void DoValidateInstance(object changedObject, string propertyName) {
            // The base checks run first so its notifications precede the extra one here.
            base.DoValidateInstance(changedObject, propertyName);

            // Only a Type change triggers this; other property names pass through untouched.
            if (propertyName == PropertyNameHelper.GetPropertyName(() => Type)) {
                // Re-announcing Data lets listeners revalidate it, since IsValidText applies
                // different rules depending on Type.
                RaisePropertyChanged(PropertyNameHelper.GetPropertyName(() => Data));
            }
        }

        /// <summary>
        /// デシリアル化中に呼び出されます。
        /// </summary>
        /// <param name="context">ストリーミング コンテキスト</param>
        [OnDeserializing()]
        private void OnDeserializing(StreamingContext context) {
            // Reset before the stream is read; because the field is OptionalField, a stream
            // without it leaves the value null and CompositeData then returns only the head part.
            compositeDataAppx = null;
        }

        /// <summary>
        /// デシリアル化したときに呼び出されます。
        /// </summary>
        /// <param name="context">ストリーミング コンテキスト</param>
        [OnDeserialized()]
        private void OnDeserialized(StreamingContext context) {
            // The settings object comes back without a valid owner, so it is linked back to the
            // newly built object.
            if (settings != null) {
                settings.Owner = this;
            }
        }

        /// <summary>
        /// シリアル化中に呼び出されます。
        /// </summary>
        /// <param name="context">ストリーミング コンテキスト</param>
        [OnSerializing()]
        protected void OnSerializing(StreamingContext context) {
            // The Owner link is dropped only when serializing for external data. OnSerialized
            // attaches settings to this object again, and OnDeserialized does so for the copy.
            if (SerializationUsage.ExternalData == context.ConvertToUsage() && settings != null) {
                // Cleared only for external-data serialization and only when settings exists;
                // other usages keep the link.
                settings.Owner = null;
            }
        }

        /// <summary>
        /// シリアル化したときに呼び出されます。
        /// </summary>
        /// <param name="context">ストリーミング コンテキスト</param>
        [OnSerialized()]
        private void OnSerialized(StreamingContext context) {
            // Mirrors the condition in OnSerializing so the link is restored exactly when it was
            // removed.
            if (SerializationUsage.ExternalData == context.ConvertToUsage() && settings != null) {
                settings.Owner = this;
            }
        }

        protected override bool IsFuncCharContainingPropertyName(string propertyName) {
            // Adds CompositeData to the names the base treats as holding function characters,
            // using an ordinal comparison.
            return base.IsFuncCharContainingPropertyName(propertyName) || "CompositeData".CompareOrdinal(propertyName);
        }

        protected override FuncCharInterpretedResults CreateNewFuncCharInterpretedResults() {
            // The base result covers the base-held text; the composite text is interpreted
            // separately and combined below.
            var result = base.CreateNewFuncCharInterpretedResults();
            var fcip = ServiceLocator.Instance.GetService<IFuncCharInterpretationProvider>();
            // CompositeData here is the joined head and overflow, so the whole composite text is
            // interpreted.
            var compositeResult = fcip.InterpretFuncChar(CompositeData);

            // When the base produced nothing, the composite result alone is returned.
            if (result == null) {
                return compositeResult;
            } else {
                // Otherwise the composite entries are merged into the base object, which is
                // returned in place.
                result.Merge(compositeResult);
                return result;
            }
        }
    }
}
