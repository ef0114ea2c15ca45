/*
 * Models a lookup text mark object whose string comes from lookup list items selected by an
 * inclusive start–end row index range, and exposes its layout settings to a property grid through
 * ordering, range and localization attributes. The constructor seeds font and size values from the
 * current machine parameters and environment settings. The public Shape is split into a stored
 * base shape (Straight, ArcInward or ArcOutward) plus an interval type, so the length-based arc
 * shapes are rebuilt from two fields on every read. For curved shapes the position setters route
 * through the text center properties, which share base storage with PositionX and PositionY.
 * Serialization hooks reset optional fields and owner links, and GetFuncCharInterpretedResults
 * merges the interpreted results of the lookup items found in the marking file and its root file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// ルックアップテキストオブジェクト
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(LookupTextObjectConverter))]
    [LocalizedDisplayName("RES_LookupTextObjectName")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1300_1)]
    public class LookupTextObject : ResourcedObjectBase, IPlatformCompatibleObject, IFunctionTextMarkObject, IFunctionTextInterpretable
    {
        // プロパティ名
        public const string AnglePropName = nameof(Angle);
        /// <summary>
        /// Each constant equals its property's name through nameof, so renaming the property
        /// changes the string with it.
        /// </summary>
        public const string BaseAnglePropName = nameof(BaseAngle);
        public const string CharIntervalAnglePropName = nameof(CharIntervalAngle);
        public const string CharIntervalPropName = nameof(CharInterval);
        public const string PositionXPropName = nameof(PositionX);
        public const string PositionYPropName = nameof(PositionY);
        public const string RadiusPropName = nameof(Radius);
        public const string SpaceWidthPropName = nameof(SpaceWidth);
        public const string TextCenterXPropName = nameof(TextCenterX);
        public const string TextCenterYPropName = nameof(TextCenterY);
        public const string TextOpenAnglePropName = nameof(TextOpenAngle);
        public const string TextWidthPropName = nameof(TextWidth);
        public const string VOriginPropName = nameof(VOrigin);

        /// <summary>
        /// ルックアップテキストオブジェクトの表示順
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// These values feed PropertyOrder; starting at -4 gives ID, FormerObjectNumber1,
            /// FormerObjectNumber2 and LayerId the values -4 to -1, so Name lands on 0 and each
            /// later member counts up by one.
            /// </summary>
            ID = -4, ///< ID
            FormerObjectNumber1,    ///< MZ5000シリーズ上で表現するための参照用オブジェクト番号1
            FormerObjectNumber2,    ///< MZEdit独自に文字オブジェクトに存在するオブジェクト番号
            LayerId,    ///< レイヤID
            Name,   ///< オブジェクト名
            IsMarkable, ///<マーキング使用フラグ,
            IsWorkImage,///<作業用オブジェクトフラグ
            RowIndexes,         ///< 行インデックス
            Font,       ///< フォント番号
            Shape,      ///< 文字種類
            HOrigin,    ///< 水平原点基準
            VOrigin,    ///< 垂直原点基準
            Layout,     ///< 文字配置
            CharHeight, ///< 文字高さ
            CharWidth,  ///< 文字幅
            TextWidth,  ///< 字送り幅
            Radius,     ///< 中心半径
            CharInterval,       ///< 文字間隔
            /// <summary>
            /// The explicit CharInterval + 1 equals the value the member would get implicitly, so
            /// the order stays unbroken and the members after it keep counting from there.
            /// </summary>
            CharIntervalAngle = CharInterval + 1,   ///< 文字間隔角度
            TextOpenAngle,      ///< 文字列開放角度
            LineInterval,       ///< 改行間隔
            SpaceWidth, ///< スペース幅
            BoldWeight, ///< 太線幅
            BoldFillPitch,      ///< 太線埋めピッチ
            TextCenterX, ///< 文字中心X座標
            TextCenterY,    ///< 文字中心Y座標
            BaseAngle,  ///< 配置基準角
            PositionX,  ///< X座標
            PositionY ,  ///< Y座標
            Angle,      ///< 回転角
            LaserPowerOffset,   ///< レーザパワー補正データテーブルオフセット
            ScanSpeedOffset,    ///< スキャン速度補正データテーブルオフセット
            PulseCycleOffset,   ///< パルスサイクル速度補正データテーブルオフセット
            TextLineWidth,      ///< 行間隔
        }

        /// <summary>
        /// 文字種類
        /// </summary>
        private TextShape shape;

        /// <summary>
        /// 水平原点基準
        /// </summary>
        private TextOrigin hOrigin;

        /// <summary>
        /// 垂直原点基準
        /// </summary>
        private TextVertOrigin vOrigin;

        /// <summary>
        /// 文字配置
        /// </summary>
        private TextLayout layout;

        /// <summary>
        /// 文字高さ
        /// </summary>
        private int charHeight;

        /// <summary>
        /// 文字幅
        /// </summary>
        private int charWidth;

        /// <summary>
        /// 文字間隔
        /// </summary>
        private int charInterval;

        /// <summary>
        /// 字送り幅
        /// </summary>
        private int textWidth;

        /// <summary>
        /// 改行間隔
        /// </summary>
        private int lineInterval;

        /// <summary>
        /// 太線幅
        /// </summary>
        private int boldWeight;

        /// <summary>
        /// スペース幅
        /// </summary>
        [OptionalField]
        private int spaceWidth;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LookupTextObject() : this(string.Empty)
        {
        }

        /// <summary> 開始行インデックス </summary>
        private int startRowIndex = Constants.Default.StartRowIndexInit;
        /// <summary> 終了行インデックス </summary>
        private int endRowIndex = Constants.Default.EndRowIndexInit;
        /// <summary> 中心半径 </summary>
        private int radius = Constants.Default.TextRadiusInit;
        /// <summary> 文字間隔角度 </summary>
        private int charIntervalAngle = Constants.Default.CharIntervalAngleInit;
        /// <summary> 文字列開放角度 </summary>
        private int textOpenAngle = Constants.Default.TextOpenAngleInit;
        /// <summary> 文字配置：文字間指定 </summary>
        [OptionalField]
        private int intervalType = Convert.ToInt32(CharIntervalType.Angle);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">オブジェクト名</param>
        public LookupTextObject(string name) : base(MarkingObjectType.LOOKUP_TEXT, string.Empty)
        {
            // Name is set only after the base constructor has run with the LOOKUP_TEXT type; the
            // parameterless constructor reaches this point with an empty name.
            Name = name;
            // Machine parameters are read at construction time, so objects created under different
            // machine settings can start with different sizes and fonts.
            var mp = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            var se = ServiceLocator.Instance.GetService<IEnvironmentSettingProvider>();

            // テキストフォントの初期値を取得
            Font = se.GetDefaultTextFontNumber(mp);
            // Size fields are written directly rather than through their properties, so no change
            // notifications are raised while the object is being built.
            charHeight = mp.TextCharHeightInitial;
            charWidth = mp.TextCharWidthInitial;
            charInterval = mp.TextCharIntervalInitial;
            lineInterval = mp.TextLineIntervalInitial;
            textWidth = mp.TextWidthInitial;
            // Space width starts at a quarter of the initial character width with integer
            // division, e.g. an initial width of 2003 gives 500 and the remainder is dropped.
            spaceWidth = mp.TextCharWidthInitial / 4;
        }

        #region オブジェクト管理プロパティ

        /// <summary>
        /// ルックアップテキストオブジェクト番号
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.ID)]
        public override int ID
        {
            get
            {
                // Overridden only to attach the refresh and ordering attributes; reads and writes
                // pass straight through to the base ID.
                return base.ID;
            }

            set
            {
                base.ID = value;
            }
        }

        /// <summary>
        /// MZ5000シリーズ上で表現するための参照用オブジェクト番号1
        /// </summary>
        [TypeConverter(typeof(ReadOnlyNullableConverter))]
        [ReadOnly(true)]
        [MergableProperty(false)]
        [LocalizedCategoryName("ControlCat")]
        [PropertyOrder((int)DisplayOrder.FormerObjectNumber1)]
        [LocalizedDisplayName("RES_FormerTextObjectNumber1")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1300_1)]
        public int? FormerObjectNumber1
        {
            get
            {
                // Computed from ID on every read and never stored, so it follows any change of ID;
                // the nullable result of the converter is returned as is.
                LmdauObjectNumberConverter dauNumConverter = LmdauObjectNumberConverter.GetInstance();
                return dauNumConverter.TryConvertToFormerTextObjectNumber(ID);
            }
        }

        /// <summary>
        /// MZEdit独自に文字オブジェクトに存在するオブジェクト番号
        /// </summary>
        [TypeConverter(typeof(ReadOnlyNullableConverter))]
        [ReadOnly(true)]
        [MergableProperty(false)]
        [LocalizedCategoryName("ControlCat")]
        [PropertyOrder((int)DisplayOrder.FormerObjectNumber2)]
        [LocalizedDisplayName("RES_FormerTextObjectNumber2")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_MSZ_COMPATIBILITY)]
        public int? FormerObjectNumber2
        {
            get
            {
                // Same scheme as FormerObjectNumber1 but through LmuObjectNumberConverter and
                // under a different function limit key; the result is likewise recomputed from ID
                // on every read.
                LmuObjectNumberConverter dauNumConverter = LmuObjectNumberConverter.GetInstance();
                return dauNumConverter.TryConvertToFormerTextObjectNumber(ID);
            }
        }

        #endregion

        #region 可変データ 可変データ管理以外のプロパティ設定

        /// <summary>
        /// アプリケーション上行インデックス範囲
        /// </summary>
        [MergableProperty(false)]
        [LookupTextRowIndexesValidation]
        [TypeConverter(typeof(LookupTextRowIndexesConverter))]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.RowIndexes)]
        [LocalizedDisplayName("RES_RowIndexes")]
        [LocalizedDescription("")]
        public string RowIndexes
        {
            get
            {
                // Derived text with no storage of its own: built from the two row index fields
                // with the format string held in Constants.
                return FormatRowIndexes(StartRowIndex, EndRowIndex);
            }

            set
            {
                int ts;
                int te;

                // Text that does not split into exactly two numbers leaves both indexes unchanged
                // and raises no change notification; e.g. "3-7" stores 3 and 7, while "5" is
                // ignored.
                if (TryConvertToRowIndexes(value, out ts, out te))
                {
                    StartRowIndex = ts;
                    EndRowIndex = te;

                    // エディタのプロパティ更新
                    RaisePropertyChanged("RowIndexes");
                }
            }
        }

        /// <summary>
        ///     開始行インデックスを取得または設定します。 </summary>
        /// <value>開始行インデックス</value>
        [Browsable(false)]
        public int StartRowIndex
        {
            get
            {
                // Plain field access without notification; the setter does not compare start with
                // end, so a range such as 8 to 3 can be stored, and it then matches no lookup item
                // in GetFuncCharInterpretedResults.
                return startRowIndex;
            }

            set
            {
                startRowIndex = value;
            }
        }

        /// <summary>
        /// 終了行インデックスを取得または設定します。
        /// </summary>
        [Browsable(false)]
        public int EndRowIndex
        {
            get
            {
                // Same plain access as StartRowIndex; RowIndexes is the grid-visible way to change
                // both ends together.
                return endRowIndex;
            }

            set
            {
                endRowIndex = value;
            }
        }

        #endregion

        #region 文字設定

        /// <summary>
        /// フォント番号
        /// </summary>
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.Font)]
        [LocalizedDisplayName("TextFontName")]
        [LocalizedDescription("")]
        public override int Font
        {
            get
            {
                // Overridden only to attach the text-setting attributes; the font number itself
                // stays in the base class.
                return base.Font;
            }

            set
            {
                base.Font = value;
            }
        }

        /// <summary>
        /// 文字種類
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.Shape)]
        [LocalizedDisplayName("TextTypeName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public TextShape Shape
        {
            get
            {
                // The stored shape holds only base shapes; length-based arcs are rebuilt from
                // IntervalType, e.g. ArcOutward with Length reads back as ArcOutwardByLength,
                // while Straight is returned unchanged whatever the interval type.
                var shape = this.ShapeInternal;
                if (IntervalType == CharIntervalType.Length)
                {
                    if (shape == TextShape.ArcInward)
                    {
                        shape = TextShape.ArcInwardByLength;
                    }
                    else if (shape == TextShape.ArcOutward)
                    {
                        shape = TextShape.ArcOutwardByLength;
                    }
                }

                return shape;
            }

            set
            {
                // 文字タイプが長さ指定の円弧文字を指す場合は、内部文字タイプを外側・内側文字設定に変更する
                switch (value)
                {
                    // A length-based arc is stored as the plain arc plus a Length interval type;
                    // the getter reverses this split.
                    case TextShape.ArcOutwardByLength:
                        this.ShapeInternal = TextShape.ArcOutward;
                        this.IntervalType = CharIntervalType.Length;
                        // 均等配置が指定されていたら、固定配置に変更する
                        if (Layout == TextLayout.Justified)
                        {
                            // Justified layout is not kept for length-based arcs and is switched
                            // to Fixed; the Layout setter raises its own change notification
                            // before the Shape notification below.
                            Layout = TextLayout.Fixed;
                        }

                        break;
                    case TextShape.ArcInwardByLength:
                        this.ShapeInternal = TextShape.ArcInward;
                        this.IntervalType = CharIntervalType.Length;
                        // 均等配置が指定されていたら、固定配置に変更する
                        if (Layout == TextLayout.Justified)
                        {
                            Layout = TextLayout.Fixed;
                        }

                        break;
                    // Every other value selects angle spacing; ShapeInternal throws
                    // ArgumentException for anything but Straight, ArcInward or ArcOutward, and
                    // because it is assigned first, such a value changes neither the interval type
                    // nor raises a notification.
                    default:
                        this.ShapeInternal = value;
                        this.IntervalType = CharIntervalType.Angle;
                        break;
                }

                // Curved shapes disable the property errors of PositionX and PositionY, whose
                // values then come in through the text center; straight shapes enable them again.
                if (this.ShapeInternal.IsCurveText())
                {
                    this.DisablePropertyError("PositionX");
                    this.DisablePropertyError("PositionY");
                }
                else
                {
                    this.EnablePropertyError("PositionX");
                    this.EnablePropertyError("PositionY");
                }

                RaisePropertyChanged("Shape");
            }
        }

        /// <summary>
        /// 水平原点基準
        /// </summary>
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.HOrigin)]
        [LocalizedDisplayName("TextOriginName")]
        [LocalizedDescription("")]
        public TextOrigin HOrigin
        {
            get
            {
                return hOrigin;
            }

            set
            {
                hOrigin = value;
                // The field is written before the notification, so handlers that read HOrigin see
                // the new value; the other simple setters below follow the same order.
                RaisePropertyChanged("HOrigin");
            }
        }

        /// <summary>
        /// 垂直原点基準
        /// </summary>
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.VOrigin)]
        [LocalizedDisplayName("TextVertOriginName")]
        [LocalizedDescription("")]
        public TextVertOrigin VOrigin
        {
            get
            {
                return vOrigin;
            }

            set
            {
                vOrigin = value;
                RaisePropertyChanged("VOrigin");
            }
        }

        /// <summary>
        /// 文字配置
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(TextLayoutTypeConverter))]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.Layout)]
        [LocalizedDisplayName("TextLayoutTypeName")]
        [LocalizedDescription("")]
        public TextLayout Layout
        {
            get
            {
                return layout;
            }

            set
            {
                // No check against the shape is made here; the Shape setter is where Justified is
                // replaced by Fixed for length-based arcs.
                layout = value;
                RaisePropertyChanged("Layout");
            }
        }

        /// <summary>
        /// 文字高さ
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange("TextCharHeightMin", "TextCharHeightMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.CharHeight)]
        [LocalizedDisplayName("TextCharHeightName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int CharHeight
        {
            get
            {
                return charHeight;
            }

            set
            {
                // The value is stored without a range check; the MachineSpecificRange attribute
                // names the machine limits used for validation.
                charHeight = value;
                RaisePropertyChanged("CharHeight");
            }
        }

        /// <summary>
        /// 文字幅
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange("TextCharWidthMin", "TextCharWidthMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.CharWidth)]
        [LocalizedDisplayName("TextCharWidthName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int CharWidth
        {
            get
            {
                return charWidth;
            }

            set
            {
                charWidth = value;
                RaisePropertyChanged("CharWidth");
            }
        }

        /// <summary>
        /// 文字間隔
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange("TextCharIntervalMin", "TextCharIntervalMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.CharInterval)]
        [LocalizedDisplayName("TextCharIntName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int CharInterval
        {
            get
            {
                return charInterval;
            }

            set
            {
                // Stored as given; TextWidth and SpaceWidth are validated against the same
                // TextCharInterval min and max names as this property.
                charInterval = value;
                RaisePropertyChanged("CharInterval");
            }
        }

        /// <summary>
        /// 字送り幅
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange("TextCharIntervalMin", "TextCharIntervalMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.TextWidth)]
        [LocalizedDisplayName("TextStrWidthName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int TextWidth
        {
            get
            {
                return textWidth;
            }

            set
            {
                // Shares the TextCharInterval range names with CharInterval, so both are held to
                // the same machine limits.
                textWidth = value;
                RaisePropertyChanged("TextWidth");
            }
        }

        /// <summary>
        /// 改行間隔
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange("TextLineIntervalMin", "TextLineIntervalMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.LineInterval)]
        [LocalizedDisplayName("TextLineIntName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int LineInterval
        {
            get
            {
                return lineInterval;
            }

            set
            {
                lineInterval = value;
                RaisePropertyChanged("LineInterval");
            }
        }

        /// <summary>
        /// 中心半径
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("TextRadiusMin", "TextRadiusMax")]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.Radius)]
        [LocalizedDisplayName("TextRadiusName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int Radius
        {
            get
            {
                return radius;
            }

            set
            {
                // Stored as given; its limits come from the ShiftableRange names rather than a
                // machine-specific range.
                radius = value;
                RaisePropertyChanged("Radius");
            }
        }

        /// <summary>
        /// 文字配置：文字間指定
        /// </summary>
        internal CharIntervalType IntervalType
        {
            get
            {
                // Kept as an int field so an out-of-range serialized value can be held;
                // ConvertToEnum is given Angle as its default.
                return intervalType.ConvertToEnum(CharIntervalType.Angle);
            }

            set
            {
                // Writes the enum's numeric value without notification; the Shape setter raises
                // one change for both the shape and this value.
                intervalType = Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// 内部で保持する文字種類
        /// </summary>
        internal TextShape ShapeInternal
        {
            get
            {
                return this.shape;
            }

            set
            {
                // Only the three base shapes are accepted; length-based arcs have to go through
                // Shape, which splits them into a base arc plus IntervalType.
                if ((value != TextShape.Straight)
                    && (TextShape.ArcInward != value)
                    && (TextShape.ArcOutward != value))
                {
                    throw new ArgumentException("ShapeInternalに指定できない値", value.ToString());
                }

                // Written only after the check passes, so a rejected value leaves the previous
                // shape in place.
                this.shape = value;
            }
        }

        /// <summary>
        /// 文字間隔角度
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("CharIntervalAngleMin", "CharIntervalAngleMax")]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.CharIntervalAngle)]
        [LocalizedDisplayName("TextCharIntAngleName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int CharIntervalAngle
        {
            get
            {
                return charIntervalAngle;
            }

            set
            {
                // Stored after NormalizeMdegAngle, so the getter can return a value different from
                // the one assigned.
                this.charIntervalAngle = value.NormalizeMdegAngle();
                RaisePropertyChanged("CharIntervalAngle");
            }
        }

        /// <summary>
        /// 文字列開放角度
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("TextOpenAngleMin", "TextOpenAngleMax")]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.TextOpenAngle)]
        [LocalizedDisplayName("TextStrOpenAngleName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int TextOpenAngle
        {
            get
            {
                return textOpenAngle;
            }

            set
            {
                // Unlike CharIntervalAngle, this value is stored as given without
                // NormalizeMdegAngle.
                textOpenAngle = value;
                RaisePropertyChanged("TextOpenAngle");
            }
        }

        /// <summary>
        /// スペース幅
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange("TextCharIntervalMin", "TextCharIntervalMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.SpaceWidth)]
        [LocalizedDisplayName("RES_SpaceWidthName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
        public int SpaceWidth
        {
            get
            {
                return spaceWidth;
            }

            set
            {
                // The backing field is an OptionalField; streams without it come back as 0 through
                // OnDeserializing, not the constructor's quarter-width default.
                spaceWidth = value;
                RaisePropertyChanged("SpaceWidth");
            }
        }

        /// <summary>
        /// 太線幅
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange("TextBoldWeightMin", "TextBoldWeightMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.BoldWeight)]
        [LocalizedDisplayName("TextBoldWeightName")]
        [LocalizedDescription("")]
        public int BoldWeight
        {
            get
            {
                return boldWeight;
            }

            set
            {
                // Stored as given and validated through the TextBoldWeight machine range names.
                boldWeight = value;
                RaisePropertyChanged("BoldWeight");
            }
        }

        /// <summary>
        /// 太線埋めピッチ
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("TextBoldFillPitchMin", "TextBoldFillPitchMax")]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.BoldFillPitch)]
        [LocalizedDisplayName("TextFillPitchName")]
        [LocalizedDescription("")]
        public int BoldFillPitch
        {
            get
            {
                // Read-only: a parent ObjectGroup supplies its TextBoldFillPitch; without such a
                // parent the current machine parameters' initial pitch is returned, so the shown
                // value can change when the object's parent changes.
                ObjectGroup objectGroup = this.GetParent<ObjectGroup>();
                if (objectGroup != null)
                {
                    return objectGroup.TextBoldFillPitch;
                }

                MachineParameters machinePrams = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
                return machinePrams.TextBoldFillPitchInitial;
            }
        }

        /// <summary>
        /// 文字中心X座標
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("TextCenterMin", "TextCenterMax")]
        [LocalizedCategoryName("LayoutCat")]
        [PropertyOrder((int)DisplayOrder.TextCenterX)]
        [LocalizedDisplayName("TextCenterXPosName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int TextCenterX
        {
            get
            {
                // Alias of PositionX, so the center and the position share one base storage and
                // setting either changes both.
                return PositionX;
            }

            set
            {
                // Writes base.PositionX directly, skipping the PositionX override, which for
                // curved shapes calls back into this setter and would otherwise recurse.
                base.PositionX = value;
                RaisePropertyChanged("TextCenterX");
            }
        }

        /// <summary>
        /// 文字中心Y座標
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("TextCenterMin", "TextCenterMax")]
        [LocalizedCategoryName("LayoutCat")]
        [PropertyOrder((int)DisplayOrder.TextCenterY)]
        [LocalizedDisplayName("TextCenterYPosName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int TextCenterY
        {
            get
            {
                // Alias of PositionY, sharing its base storage in the same way as TextCenterX and
                // PositionX.
                return PositionY;
            }

            set
            {
                // Bypasses the PositionY override for the same recursion reason as TextCenterX.
                base.PositionY = value;
                RaisePropertyChanged("TextCenterY");
            }
        }

        /// <summary>
        /// 配置基準角
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("BaseAngleMin", "BaseAngleMax")]
        [LocalizedCategoryName("LayoutCat")]
        [PropertyOrder((int)DisplayOrder.BaseAngle)]
        [LocalizedDisplayName("TextBaseAngleName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int BaseAngle
        {
            get
            {
                // Alias of the base Angle; the setter stores the NormalizeMdegAngle result through
                // Angle and then raises the BaseAngle notification.
                return Angle;
            }

            set
            {
                Angle = value.NormalizeMdegAngle();
                RaisePropertyChanged("BaseAngle");
            }
        }

        /// <summary>
        /// X座標
        /// </summary>
        public override int PositionX
        {
            get
            {
                return base.PositionX;
            }

            set
            {
                // Straight text writes the base position directly; curved text goes through
                // TextCenterX so the TextCenterX change notification is raised as well. The branch
                // reads the current Shape, so changing the shape changes which path a later write
                // takes.
                if (Shape.IsStraightText())
                {
                    base.PositionX = value;
                    return;
                }

                TextCenterX = value;
            }
        }

        /// <summary>
        /// Y座標
        /// </summary>
        public override int PositionY
        {
            get
            {
                return base.PositionY;
            }

            set
            {
                // Same routing as PositionX: straight text writes base.PositionY, curved text goes
                // through TextCenterY.
                if (Shape.IsStraightText())
                {
                    base.PositionY = value;
                    return;
                }

                TextCenterY = value;
            }
        }

        /// <summary>
        /// 行間隔
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("TextLineWidthMin", "TextLineWidthMax")]
        [LocalizedCategoryName("QualityAdjustCat")]
        [PropertyOrder((int)DisplayOrder.TextLineWidth)]
        [LocalizedDisplayName("LineWidthName")]
        [LocalizedDescription("")]
        public int TextLineWidth { get { return MarkingObjectPropertyResolver.GetLineWidthResolved(this); } }

        #endregion

        #region IObjectRootResource メンバ
        /// <summary>
        /// リソースキー（設定値は無視する）
        /// </summary>
        [Browsable(false)]
        public override string DataResourceKey
        {
            get
            {
                // The key always comes from the base getter; the empty setter discards any value
                // assigned during editing or loading.
                return base.DataResourceKey;
            }

            set
            {
            }
        }
        #endregion

        #region 内部メソッド

        /// <summary>
        /// 有効なファンクションをリスト形式で取得
        /// </summary>
        /// <returns>有効なファンクションリスト</returns>
        internal override IList<CombCheckFunctions> GetMyValidFunction()
        {
            // Adds nothing to the base list, so the valid functions are exactly those of the base
            // class.
            return base.GetMyValidFunction();
        }

        /// <summary>
        /// 逆シリアル化開始直前に呼び出す処理
        /// </summary>
        /// <param name="context"></param>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // Runs before field data is read, and the constructor is not run during
            // deserialization, so these give the OptionalField values a fixed default when a
            // stream lacks them: Angle spacing and a space width of 0.
            this.intervalType = Convert.ToInt32(CharIntervalType.Angle);
            this.spaceWidth = 0;
        }

        /// <summary>
        /// 逆シリアル化した後の処理
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // The inner settings owner is pointed at this object after every load, including loads
            // of data written while OnSerializing had passed null.
            SetInnerSettingsOwner(this);

            if (!Enum.IsDefined(typeof(CharIntervalType), intervalType))
            {
                // 外部取込ファイルにより文字配置：文字間がEnum値(CharIntervalType)の範囲外になることがある
                // この場合には対象に合わせて値を設定をする
                this.intervalType = Convert.ToInt32(CharIntervalType.Angle);
            }
        }

        /// <summary>
        /// シリアル化開始直前に呼び出す処理
        /// </summary>
        /// <param name="context"></param>
        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // Only ExternalData serialization passes null to SetInnerSettingsOwner; other usages
            // keep the owner link as it is.
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context))
            {
                SetInnerSettingsOwner(null);
            }
        }

        /// <summary>
        /// 行インデックス範囲の文字列表現に変換する
        /// </summary>
        /// <param name="startIndex">[in] 開始行インデックス</param>
        /// <param name="endIndex">[in] 終了行インデックス</param>
        /// <returns>行インデックス範囲の文字列表現</returns>
        public static string FormatRowIndexes(int startIndex, int endIndex)
        {
            // Start is format argument 0 and end is argument 1; the RowIndexes getter relies on
            // this order.
            return string.Format(Constants.Default.LookupTextRowIndexesFormat, startIndex, endIndex);
        }

        /// <summary>
        /// 行インデックス範囲の文字列表現を行インデックスに変換する
        /// </summary>
        /// <param name="text">[in] 行インデックス範囲の文字列表現</param>
        /// <param name="startIndex">[out] 開始行インデックス</param>
        /// <param name="endIndex">[out] 終了行インデックス</param>
        /// <returns>成功/失敗</returns>
        internal static bool TryConvertToRowIndexes(string text, out int startIndex, out int endIndex)
        {
            // Both outputs are zeroed first, so every false return leaves them at 0.
            startIndex = 0;
            endIndex = 0;

            if (!string.IsNullOrEmpty(text))
            {
                // Splits on '-' and trims each part before parsing, so " 3 - 7 " yields 3 and 7;
                // one part or three parts fail the length check below.
                var convert = from s in text.Split('-') select int.Parse(s.Trim());
                int[] indexes = convert.ToArray();

                if (2 == indexes.Length)
                {
                    // Values are taken in text order, with no swap when the start is larger than
                    // the end.
                    startIndex = indexes[0];
                    endIndex = indexes[1];
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///  翻訳済み文字列は持っているFuncCharInterpretedResultsを返す
        /// </summary>
        /// <returns>文字列データ</returns>
        public FuncCharInterpretedResults GetFuncCharInterpretedResults()
        {
            // Starts null, so the method returns null when no lookup item matches the range.
            FuncCharInterpretedResults fcirSum = null;
            var mf = GetParent<MarkingFile>();
            var rs = mf?.GetParent<RootFile>();
            // Inclusive range on the item ID: with StartRowIndex 2 and EndRowIndex 4, items with
            // ID 2, 3 and 4 are taken.
            Func<LookupListItem, bool> pred = (s) => StartRowIndex <= s.ID && s.ID <= EndRowIndex;
            // Items from the marking file and its root file are combined with Union, which drops
            // duplicates under the default equality comparer, so an item found in both is merged
            // only once.
            var items = mf.FindLookupListItems(pred).Union(rs.FindLookupListItems(pred));

            foreach (var item in items)
            {
                var fcir = item.GetFuncCharInterpretedResults();
                if (fcirSum == null)
                {
                    // The first item's result becomes the accumulator, and every later result is
                    // merged into it in enumeration order.
                    fcirSum = fcir;
                }
                else
                {
                    fcirSum.Merge(fcir);
                }
            }

            return fcirSum;
        }

        /// <summary>
        /// 直接文字情報内保持している翻訳済み文字情報以外
        /// （プレースホルダ翻訳情報やカウンタ同期情報など）を文字情報に書き込む
        /// </summary>
        public void UpdateFuncCharInterpretedResults()
        {
            // Do nothing
        }
        #endregion
    }
}
