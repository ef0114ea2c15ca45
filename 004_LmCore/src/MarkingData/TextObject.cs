/*
 * Models one text item for marking: its raw text with function characters, its font, shape, origin
 * and layout, and its size and spacing values, each exposed to the property grid in a fixed order.
 * The raw text lives in Data, and its interpreted form is built lazily through a service and
 * cached until Data changes. Shape is a computed view: it combines a basic stored shape with an
 * interval type, so the two arc-by-length shapes are never stored directly. For curve shapes,
 * position writes go through the text-center properties, and BaseAngle aliases the inherited
 * Angle. Serialization hooks give fields missing from older streams fixed defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 文字オブジェクト。マーキングする文字列をファンクション文字を含むテキストで持ちます。
    /// </summary>
    /// <remarks>
    /// The character layout properties are those of <see cref="LookupTextObject"/>; the text itself
    /// is held in <see cref="Data"/> instead of lookup-list rows.
    /// </remarks>
    [Serializable]
    [TypeConverter(typeof(TextConverter))]
    [LocalizedDisplayName("RES_BasicTextObjectName")]
    public class TextObject : ResourcedObjectBase, IFunctionTextHandler, IFunctionTextMarkObject
    {
        /// <summary>
        /// 文字オブジェクトの表示順
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// The values run from 1 to 21 in the order shown and feed the PropertyOrder
            /// attributes. The grid therefore follows these numbers, not declaration order:
            /// TextWidth (9) is listed before CharInterval (11), although its property is declared
            /// after it.
            /// </summary>
            Data = 1,   ///< 表示文字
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
            CharIntervalAngle,  ///< 文字間隔角度
            TextOpenAngle,      ///< 文字列開放角度
            LineInterval,       ///< 改行間隔
            SpaceWidth, ///< スペース幅
            BoldWeight, ///< 太線幅
            BoldFillPitch,      ///< 太線埋めピッチ
            TextCenterX, ///< 文字中心X座標
            TextCenterY,    ///< 文字中心Y座標
            BaseAngle,  ///< 配置基準角
            TextLineWidth,      ///< 行間隔
        }

        /// <summary>表示文字(ファンクション文字を含む)</summary>
        private string text = string.Empty;
        /// <summary>文字種類</summary>
        private TextShape shape;
        /// <summary>水平原点基準</summary>
        private TextOrigin hOrigin;
        /// <summary>垂直原点基準</summary>
        private TextVertOrigin vOrigin;
        /// <summary>文字配置</summary>
        private TextLayout layout;
        /// <summary>文字高さ</summary>
        private int charHeight;
        /// <summary>文字幅</summary>
        private int charWidth;
        /// <summary>文字間隔</summary>
        private int charInterval;
        /// <summary>字送り幅</summary>
        private int textWidth;
        /// <summary>改行間隔</summary>
        private int lineInterval;
        /// <summary>太線幅</summary>
        private int boldWeight;
        /// <summary>スペース幅</summary>
        [OptionalField]
        private int spaceWidth;
        /// <summary>中心半径</summary>
        private int radius = Constants.Default.TextRadiusInit;
        /// <summary>文字間隔角度</summary>
        private int charIntervalAngle = Constants.Default.CharIntervalAngleInit;
        /// <summary>文字列開放角度</summary>
        private int textOpenAngle = Constants.Default.TextOpenAngleInit;
        /// <summary>文字配置：文字間指定</summary>
        [OptionalField]
        private int intervalType = Convert.ToInt32(CharIntervalType.Angle);
        /// <summary>斜体角度</summary>
        [OptionalField]
        private int obliqueAngle;
        /// <summary>太線の本数</summary>
        [OptionalField]
        private int boldLines;
        /// <summary>文字回転角度</summary>
        [OptionalField]
        private int charAngle;
        /// <summary>ファンクション文字の解釈結果</summary>
        [NonSerialized]
        private FuncCharInterpretedResults funcCharInterpretedResults;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TextObject() : base(MarkingObjectType.TEXT, string.Empty)
        {
            // The initial sizes come from the current machine parameters, as for LookupTextObject.
            var mp = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            // The environment settings provider picks the default font number for the current
            // machine parameters.
            var se = ServiceLocator.Instance.GetService<IEnvironmentSettingProvider>();

            // Font is set through the property because its storage is in the base class; the other
            // sizes are written straight to fields, so no change events fire during construction.
            Font = se.GetDefaultTextFontNumber(mp);
            charHeight = mp.TextCharHeightInitial;
            charWidth = mp.TextCharWidthInitial;
            charInterval = mp.TextCharIntervalInitial;
            lineInterval = mp.TextLineIntervalInitial;
            textWidth = mp.TextWidthInitial;
            // Integer division truncates: an initial character width of 2003 gives a space width
            // of 500.
            spaceWidth = mp.TextCharWidthInitial / 4;
        }

        /// <summary>
        /// 表示文字
        /// </summary>
        [MergableProperty(false)]
        [LocalizedCategoryName("TextSettingCat")]
        [PropertyOrder((int)DisplayOrder.Data)]
        [LocalizedDisplayName("MarkCharName")]
        [StringLengthEx("DecodeFuncCharMaxV1")]
        [TypeConverter(typeof(FunctionTextConverter))]
        public string Data
        {
            // Returns the raw text with function characters left uninterpreted;
            // GetFuncCharInterpretedResults gives the interpreted form.
            get => this.text;
            set
            {
                this.text = value;
                // Clearing the cache after storing the text makes the next
                // GetFuncCharInterpretedResults call interpret the new text. Because the cache is
                // cleared before the change event is raised, handlers that read results during the
                // event see fresh ones.
                this.funcCharInterpretedResults = null;
                this.RaisePropertyChanged("Data");
            }
        }

        /// <summary>
        /// 斜体角度(マーキングファイルとベクトル化で受け渡す値)
        /// </summary>
        [Browsable(false)]
        public int ObliqueAngle
        {
            // These three values are hidden from the grid and have no range attribute, so any int
            // is stored as given.
            get => this.obliqueAngle;
            set { this.obliqueAngle = value; this.RaisePropertyChanged("ObliqueAngle"); }
        }

        /// <summary>
        /// 太線の本数(マーキングファイルとベクトル化で受け渡す値)
        /// </summary>
        [Browsable(false)]
        public int BoldLines
        {
            get => this.boldLines;
            set { this.boldLines = value; this.RaisePropertyChanged("BoldLines"); }
        }

        /// <summary>
        /// 文字回転角度(マーキングファイルとベクトル化で受け渡す値)
        /// </summary>
        [Browsable(false)]
        public int CharAngle
        {
            get => this.charAngle;
            set { this.charAngle = value; this.RaisePropertyChanged("CharAngle"); }
        }

        /// <summary>
        /// ファンクション文字の解釈エラー
        /// </summary>
        [Browsable(false)]
        public string TextErrors { get; set; }

        /// <summary>
        /// 改行を含む文字列を編集できます。複数行は改行間隔で配置されます。
        /// </summary>
        public bool IsAcceptsReturnForEdit()
        {
            // Always true, so editors let the user enter line breaks in Data.
            return true;
        }

        /// <summary>
        /// ファンクション文字の解釈結果を取得します。未解釈の場合は解釈します。
        /// </summary>
        public FuncCharInterpretedResults GetFuncCharInterpretedResults()
        {
            // The cache is null at first, after every Data assignment, and after deserialization,
            // since the field is not serialized.
            if (this.funcCharInterpretedResults == null)
            {
                this.UpdateFuncCharInterpretedResults();
            }

            return this.funcCharInterpretedResults;
        }

        /// <summary>
        /// ファンクション文字の解釈結果を更新します。
        /// </summary>
        public void UpdateFuncCharInterpretedResults()
        {
            // The provider is resolved from the service locator on every call, not kept in a
            // field.
            var provider = ServiceLocator.Instance.GetService<IFuncCharInterpretationProvider>();
            // Replaces the cache even when Data has not changed, so calling this directly forces a
            // fresh interpretation.
            this.funcCharInterpretedResults = provider.InterpretFuncChar(this.Data);
        }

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
                // The override only attaches this class's grid attributes; both accessors defer to
                // the base implementation.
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
                // ShapeInternal holds only Straight, ArcInward or ArcOutward. The by-length
                // variants are derived here from IntervalType.
                var shape = this.ShapeInternal;
                // Example: ShapeInternal ArcOutward with IntervalType Length reads back as
                // ArcOutwardByLength. Straight stays Straight whatever the interval type.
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
                    case TextShape.ArcOutwardByLength:
                        // A by-length shape is stored as its basic arc plus the Length interval
                        // type, which the getter above turns back into the same by-length value.
                        this.ShapeInternal = TextShape.ArcOutward;
                        this.IntervalType = CharIntervalType.Length;
                        // 均等配置が指定されていたら、固定配置に変更する
                        if (Layout == TextLayout.Justified)
                        {
                            // Setting Layout here raises its own Layout change event before the
                            // Shape event below.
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
                    default:
                        // ShapeInternal throws ArgumentException for any value other than the
                        // three basic shapes. The throw comes before IntervalType is assigned, so
                        // a rejected value leaves the object unchanged and raises no events.
                        this.ShapeInternal = value;
                        // Every non-by-length shape resets the interval type to Angle, so a later
                        // read of Shape never returns a by-length variant for it.
                        this.IntervalType = CharIntervalType.Angle;
                        break;
                }

                // For curve shapes the PositionX and PositionY property errors are turned off,
                // since position writes then go to TextCenterX and TextCenterY with their own
                // ranges. Straight text turns them back on.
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

                // RefreshProperties.All on this property makes the grid re-read every property, so
                // values changed above, such as Layout, are redisplayed.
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
                // Stored with no check against the shape or layout.
                hOrigin = value;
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
                // Layout does not look at Shape. The change from Justified to Fixed happens only
                // when Shape is set to a by-length value, not when Layout is set later.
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
                // The setter stores any value. The MachineSpecificRange attribute is the only
                // range rule here, and this setter does not check it.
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
                // CharInterval, TextWidth and SpaceWidth all use the same TextCharInterval minimum
                // and maximum keys.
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
                // Stored as given, like the other size fields.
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
                // Starts at Constants.Default.TextRadiusInit, not at a machine-parameter value.
                return radius;
            }

            set
            {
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
                // The field is an int converted on each read, with Angle passed as the fallback
                // value.
                return intervalType.ConvertToEnum(CharIntervalType.Angle);
            }

            set
            {
                // Stores the enum's numeric value back into the int field.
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
                // Only the three basic shapes are accepted here. By-length values must go through
                // Shape, which splits them into a shape and an interval type.
                if ((value != TextShape.Straight)
                    && (TextShape.ArcInward != value)
                    && (TextShape.ArcOutward != value))
                {
                    throw new ArgumentException("ShapeInternalに指定できない値", value.ToString());
                }

                // Reached only for an accepted value; the field keeps its old value when the check
                // throws.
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
                // Normalized on write, so a read may return a different number than was assigned.
                // TextOpenAngle's setter, by contrast, stores its value as given.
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
                // Stored without normalization.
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
                // Marked OptionalField: streams without this field get 0 from OnDeserializing, not
                // the quarter-width the constructor computes.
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
                // Stored as given; BoldLines is a separate, hidden value.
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
                // Read-only and not stored on this object. A parent ObjectGroup supplies the value
                // when there is one, so changing the group's pitch changes what every text inside
                // it reports. No change event is ever raised for it.
                ObjectGroup objectGroup = this.GetParent<ObjectGroup>();
                if (objectGroup != null)
                {
                    return objectGroup.TextBoldFillPitch;
                }

                // With no parent group, the current machine parameters' initial pitch is used.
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
                // Reads through the PositionX override, which returns the base value; the text
                // center and the position are the same stored coordinate.
                return PositionX;
            }

            set
            {
                // Writes base.PositionX, not PositionX. For curve shapes, the PositionX setter
                // calls TextCenterX, so going through the override here would recurse without end.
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
                // Same stored coordinate as PositionY.
                return PositionY;
            }

            set
            {
                // Uses base.PositionY for the same reason as TextCenterX: the override would call
                // back into this setter.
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
                // An alias for the inherited Angle.
                return Angle;
            }

            set
            {
                // Normalized in the same way as CharIntervalAngle before being stored in Angle.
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
                // Checks Shape, not ShapeInternal. Straight text writes the base position directly
                // and raises no TextCenterX event.
                if (Shape.IsStraightText())
                {
                    base.PositionX = value;
                    return;
                }

                // Curve text goes through TextCenterX, which stores the same base coordinate and
                // also raises a TextCenterX change event.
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
                // Same routing as PositionX, using TextCenterY for curve shapes.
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
                // Only the base key is ever returned.
                return base.DataResourceKey;
            }

            // Assignments are discarded, so this object's resource key cannot be changed through
            // this property.
            set
            {
            }
        }
        #endregion

        /// <summary>
        /// 逆シリアル化開始直前に呼び出す処理
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // Runs before any field is read. The constructor and field initializers do not run
            // during this deserialization, so OptionalField fields missing from the stream keep
            // these values: Angle and 0.
            this.intervalType = Convert.ToInt32(CharIntervalType.Angle);
            this.spaceWidth = 0;
        }

        /// <summary>
        /// 逆シリアル化した後の処理
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // An int stored in the stream that names no CharIntervalType member falls back to
            // Angle, so IntervalType and Shape read it as angle spacing.
            if (!Enum.IsDefined(typeof(CharIntervalType), intervalType))
            {
                this.intervalType = Convert.ToInt32(CharIntervalType.Angle);
            }
        }
    }
}
