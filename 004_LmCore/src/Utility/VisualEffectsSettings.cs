/*
 * Holds the user-adjustable grid interval, colors and line styles for the marking display, and
 * exposes them both to a property grid and to XmlSerializer. For the property grid, each visible
 * setting carries LocalizedCategoryName, LocalizedDisplayName and a PropertyOrder number taken
 * from the private DisplayOrder enum, so that enum's member order sets where each setting appears.
 * For XML, each Color property is marked XmlIgnore, and a hidden string twin under the same
 * element name writes and reads it through the TypeConverter found for Color; the int and enum
 * settings are written directly. Every setter hands its value to the inherited SetPropertyValue,
 * equality compares property values, and Clone returns a member-wise copy.
 */
using LmData.Properties;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Windows.Media;

namespace LmCore.Utility
{
    /// <summary>
    /// アプリケーション視覚設定
    /// </summary>
    [System.Serializable]
    [XmlRoot(ElementName = "VisualEffectsSettings", IsNullable = true)]
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class VisualEffectsSettings : ObservableObject, System.ICloneable
    {
        #region Fields
        /// <summary>
        /// 視認性向上：デフォルトグリッド間隔[μs]
        /// </summary>
        public const int DefaultGridInterval = 5000;

        // フィールド
        private int    gridInterval               = DefaultGridInterval;
        /// <summary>
        /// Field initializers are the defaults a new instance starts with. Color.FromArgb takes
        /// alpha first, so this grid color is partly transparent, and when written through
        /// GridLineColorAsString it becomes the text #4CBBBBBB.
        /// </summary>
        private Color  gridLineColor              = Color.FromArgb(0x4C, 0xBB, 0xBB, 0xBB); // 薄いグレー
        private LineStyles gridLineStyle          = LineStyles.Solid;
        
        /// <summary>
        /// Unlike the grid color, the axis color has alpha 0xFF and so is fully opaque.
        /// </summary>
        private Color     axisLineColor           = Color.FromArgb(0xFF, 0x5B, 0x71, 0x9A); //薄い青
        private LineStyles axisLineStyle          = LineStyles.Solid;

        /// <summary>
        /// The marking-area background starts as opaque white, and the work reference line below
        /// starts as opaque black.
        /// </summary>
        private Color markingAreaBackgroundColor  = Color.FromArgb(0xff, 0xff, 0xff, 0xff);
        private Color workReferenceLineColor      = Color.FromArgb(0xFF, 0x00, 0x00, 0x00);
        /// <summary>
        /// The work reference line is the one line whose default style is Dashed; the grid and axis
        /// lines start as Solid.
        /// </summary>
        private LineStyles workReferenceLineStyle = LineStyles.Dashed;

        /// <summary>
        /// 視認性向上対応：選択区間の強調色
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private Color rangeSelectColor = System.Windows.Media.Colors.Aqua;

        /// <summary>目盛り線色</summary>
        private Color rulerTickColor              = Color.FromArgb(0xFF, 0x00, 0x00, 0x00);

        // 標線レイアウトの色設定
        /// <summary>標線の色</summary>
        private Color normalVectorLineColor    = Color.FromArgb(0xFF, 0x00, 0x00, 0x00);
        /// <summary>選択した標線の色</summary>
        private Color selectedVectorLineColor  = Colors.Blue;
        /// <summary>標線位置異常（未登録）の色</summary>
        private Color unmarkableVectorLineColor  = Color.FromArgb(0xFF, 0xDD, 0xDD, 0xDD);  
        /// <summary>標線連続入力（重複）の色</summary>
        private Color repeatedVectorLineColor    = Color.FromArgb(0xFF, 0x00, 0x00, 0x00);      
        /// <summary>標線枠の色</summary>
        private Color markingLayoutLineColor    = Color.FromArgb(0xFF, 0xFF, 0xA5, 0x00);       

        /// <summary>
        /// 列挙キー
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// Each member's integer value is passed to a PropertyOrder attribute, so declaration
            /// order is display order: GridInterval is 0, GridLineColor 1, GridLineStyle 2.
            /// Inserting a member here shifts the number of every member after it.
            /// </summary>
            GridInterval,
            GridLineColor,
            GridLineStyle,

            /// <summary>
            /// The marking-line colors are grouped here in their display order, which differs from
            /// the order their fields and properties are declared in, because the grid position
            /// comes from these numbers alone.
            /// </summary>
            NormalVectorLineColor,
            MarkingLayoutLineColor,
            SelectedVectorLineColor,
            UnmarkableVectorLineColor,
            RepeatedVectorLineColor,
            RangeSelectColor,

            MarkingAreaBackgroundColor,

            AxisLineColor,
            AxisLineStyle,

            RulerTickColor,
            RulerThumbColor,

            WorkReferenceLineColor,
            WorkReferenceLineStyle,

            AxisLabelForegroundColor,
            ScaleForegroundColor,

            EstimatedMarkingTimeForegroundColor,
            ErrorMessageForegroundColor,
        }

        /// <summary>
        /// 線種の設定値
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum LineStyles
        {
            /// <summary>
            /// XmlSerializer writes and reads these Name strings, not the member names. Renaming a
            /// member therefore leaves stored files readable, while changing a Name makes files
            /// holding the old text fail to deserialize.
            /// </summary>
            [System.Xml.Serialization.XmlEnum(Name = @"SOLID")]
            Solid,
            [System.Xml.Serialization.XmlEnum(Name = @"DASHED")]
            Dashed,
            [System.Xml.Serialization.XmlEnum(Name = @"DOTTED")]
            Dotted,
        }
        #endregion Fields

        #region Properties

        #region GridInterval
        
        /// <summary>
        /// グリッド間隔[μs]
        /// </summary>
        [XmlElement(@"GridInterval")]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3, 1)]
        [ShiftableRange(typeof(int), @"GridIntervalMin", @"GridIntervalMax",
                        ErrorMessageResourceName = nameof(LmData.Properties.Resources.E2018), ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [LocalizedCategoryName(@"GridLineCat")]
        [LocalizedDisplayName(@"GridIntervalName")]
        [LocalizedDescription(@"")]
        [PropertyOrder((int)DisplayOrder.GridInterval)]
        public int GridInterval
        {
            // The summary gives the unit as microseconds. The attribute above names
            // GridIntervalMin and GridIntervalMax, the same resource names that
            // MinGridIntervalValue and MaxGridIntervalValue parse. The setter code here passes the
            // value straight to SetPropertyValue without a range check of its own.
            get { return this.gridInterval; }
            // SetPropertyValue receives the new value, the backing field by reference and the
            // property name. Every setter in this class uses this same call, so all settings share
            // whatever change handling the base class provides.
            set { this.SetPropertyValue(value, ref this.gridInterval, nameof(this.GridInterval)); }
        }
        #endregion

        #region GridLineColor

        /// <summary>
        /// グリッド線色
        /// </summary>
        [XmlIgnore]
        [TypeConverter(typeof(System.Windows.Media.ColorConverter))]
        [LocalizedCategoryName(@"GridLineCat")]
        [LocalizedDisplayName(@"GridLineColorName")]
        [LocalizedDescription(@"")]
        [PropertyOrder((int)DisplayOrder.GridLineColor)]
        public Color GridLineColor
        {
            // The Color itself is excluded from XML and is persisted through
            // GridLineColorAsString. The ColorConverter attribute lets a property grid show and
            // edit the color as text.
            get { return this.gridLineColor; }
            set { this.SetPropertyValue(value, ref this.gridLineColor, nameof(this.GridLineColor)); }
        }

        /// <summary>
        /// Browsable(false) keeps this twin out of the property grid, but it stays public so
        /// XmlSerializer can reach it. It takes the element name GridLineColor that the Color
        /// property gives up, so the XML holds one element per color.
        /// </summary>
        [XmlElement(@"GridLineColor")]
        [System.ComponentModel.Browsable(false)]
        public string GridLineColorAsString
        {
            // The text is whatever the converter registered for Color produces. For the default
            // grid color this is #4CBBBBBB.
            get { return ConvertToString(this.GridLineColor); }
            // Loading assigns through GridLineColor rather than the field, so a value read from
            // XML goes through SetPropertyValue just like an edit. Text the converter cannot parse
            // throws from here and stops deserialization.
            set { this.GridLineColor = ConvertFromString<Color>(value); }
        }

        #endregion

        #region GridLineStyle

        /// <summary>
        /// グリッド線種
        /// </summary>
        [XmlElement(@"GridLineStyle")]
        [LocalizedCategoryName(@"GridLineCat")]
        [LocalizedDisplayName(@"GridLineStyleName")]
        [LocalizedDescription(@"")]
        [PropertyOrder((int)DisplayOrder.GridLineStyle)]
        public LineStyles GridLineStyle
        {
            // Because this setting is enum-typed, it is serialized directly under its XmlEnum
            // names and needs no string twin.
            get { return this.gridLineStyle; }
            set { this.SetPropertyValue(value, ref this.gridLineStyle, nameof(this.GridLineStyle)); }
        }

        #endregion

        #region AxisLineColor

        /// <summary>
        /// 軸線色
        /// </summary>
        [XmlIgnore]
        [TypeConverter(typeof(System.Windows.Media.ColorConverter))]
        [LocalizedCategoryName(@"MarkingAreaCat")]
        [LocalizedDisplayName(@"AxisLineColorName")]
        [LocalizedDescription(@"")]
        [PropertyOrder((int)DisplayOrder.AxisLineColor)]
        public Color AxisLineColor
        {
            get { return this.axisLineColor; }
            // Axis, background, work reference line and ruler tick settings share the
            // MarkingAreaCat category. The vector-line colors further down use MarkingDataCat.
            set { this.SetPropertyValue(value, ref this.axisLineColor, nameof(this.AxisLineColor)); }
        }

        /// <summary>
        /// This twin follows the same pattern as GridLineColorAsString: its element name matches
        /// the Color property, and it is hidden from the grid.
        /// </summary>
        [XmlElement(@"AxisLineColor")]
        [System.ComponentModel.Browsable(false)]
        public string AxisLineColorAsString
        {
            get { return ConvertToString(this.AxisLineColor); }
            set { this.AxisLineColor = ConvertFromString<Color>(value); }
        }

        #endregion

        #region AxisLineStyle

        /// <summary>
        /// 軸線種
        /// </summary>
        [XmlElement(@"AxisLineStyle")]
        [LocalizedCategoryName(@"MarkingAreaCat")]
        [LocalizedDisplayName(@"AxisLineStyleName")]
        [LocalizedDescription(@"")]
        [PropertyOrder((int)DisplayOrder.AxisLineStyle)]
        public LineStyles AxisLineStyle
        {
            get { return this.axisLineStyle; }
            set { this.SetPropertyValue(value, ref this.axisLineStyle, nameof(this.AxisLineStyle)); }
        }
        #endregion

        #region MarkingAreaBackgroundColor

        /// <summary>
        /// 標線表示レイアウト部の背景色
        /// </summary>
        [XmlIgnore]
        [TypeConverter(typeof(System.Windows.Media.ColorConverter))]
        [LocalizedCategoryName(@"MarkingAreaCat")]
        [LocalizedDisplayName(@"MarkingAreaBackgroundColorName")]
        [LocalizedDescription(@"")]
        [PropertyOrder((int)DisplayOrder.MarkingAreaBackgroundColor)]
        public Color MarkingAreaBackgroundColor
        {
            get { return this.markingAreaBackgroundColor; }
            set { this.SetPropertyValue(value, ref this.markingAreaBackgroundColor, nameof(this.MarkingAreaBackgroundColor)); }
        }

        [XmlElement(@"MarkingAreaBackgroundColor")]
        [System.ComponentModel.Browsable(false)]
        public string MarkingAreaBackgroundColorAsString
        {
            get { return ConvertToString(this.MarkingAreaBackgroundColor); }
            // An empty or missing element is handled by the converter, not by this class. Only
            // text the converter accepts ends up in MarkingAreaBackgroundColor.
            set { this.MarkingAreaBackgroundColor = ConvertFromString<Color>(value); }
        }
        #endregion

        #region WorkReferenceLineColor

        /// <summary>
        /// 作業基準線色
        /// </summary>
        [XmlIgnore]
        [TypeConverter(typeof(System.Windows.Media.ColorConverter))]
        [LocalizedCategoryName(@"MarkingAreaCat")]
        [LocalizedDisplayName(@"RES_WorkReferenceLineColorName")]
        [LocalizedDescription(@"")]
        [PropertyOrder((int)DisplayOrder.WorkReferenceLineColor)]
        public Color WorkReferenceLineColor
        {
            get { return this.workReferenceLineColor; }
            set { this.SetPropertyValue(value, ref this.workReferenceLineColor, nameof(this.WorkReferenceLineColor)); }
        }

        [XmlElement(@"WorkReferenceLineColor")]
        [System.ComponentModel.Browsable(false)]
        public string WorkReferenceLineColorAsString
        {
            get { return ConvertToString(this.WorkReferenceLineColor); }
            set { this.WorkReferenceLineColor = ConvertFromString<Color>(value); }
        }
        #endregion

        #region WorkReferenceLine

        /// <summary>
        /// 作業基準線線種
        /// </summary>
        [XmlElement(@"WorkReferenceLineStyle")]
        [LocalizedCategoryName(@"MarkingAreaCat")]
        [LocalizedDisplayName(@"RES_WorkReferenceLineStyleName")]
        [LocalizedDescription(@"")]
        [PropertyOrder((int)DisplayOrder.WorkReferenceLineStyle)]
        public LineStyles WorkReferenceLineStyle
        {
            get { return this.workReferenceLineStyle; }
            // The style is stored in XML as SOLID, DASHED or DOTTED through the LineStyles XmlEnum
            // names.
            set { this.SetPropertyValue(value, ref this.workReferenceLineStyle, nameof(this.WorkReferenceLineStyle)); }
        }
        #endregion

        #region RangeSelecterColor

        /// <summary>
        /// Start～End選択範囲表現色
        /// </summary>
        [XmlIgnore]
        [TypeConverter(typeof(System.Windows.Media.ColorConverter))]
        [LocalizedCategoryName(@"MarkingDataCat")]
        [LocalizedDisplayName(@"RES_RangeSelectColorName")]
        [LocalizedDescription(@"")]
        [PropertyOrder((int)DisplayOrder.RangeSelectColor)]
        public Color RangeSelectColor
        {
            // The backing field is marked OptionalField, so a formatter stream saved without that
            // field still deserializes. On the XML path, a missing RangeSelectColor element leaves
            // the initializer value Aqua, because XmlSerializer constructs the object first.
            get { return this.rangeSelectColor; }
            set { this.SetPropertyValue(value, ref this.rangeSelectColor, nameof(this.RangeSelectColor)); }
        }

        [XmlElement(@"RangeSelectColor")]
        [System.ComponentModel.Browsable(false)]
        public string RangeSelectColorAsString
        {
            get { return ConvertToString(this.RangeSelectColor); }
            // Assigning through RangeSelectColor sends values read from XML through
            // SetPropertyValue as well.
            set { this.RangeSelectColor = ConvertFromString<Color>(value); }
        }
        #endregion

        #region RulerTickColor

        /// <summary>
        /// 目盛り線色
        /// </summary>
        [XmlIgnore]
        [TypeConverter(typeof(System.Windows.Media.ColorConverter))]
        [LocalizedCategoryName(@"MarkingAreaCat")]
        [LocalizedDisplayName(@"RulerTickColorName")]
        [LocalizedDescription(@"")]
        [PropertyOrder((int)DisplayOrder.RulerTickColor)]
        public Color RulerTickColor
        {
            get { return this.rulerTickColor; }
            // Tick color shares the marking-area category even though its field is declared apart
            // from the other marking-area fields.
            set { this.SetPropertyValue(value, ref this.rulerTickColor, nameof(this.RulerTickColor)); }
        }

        [XmlElement(@"RulerTickColor")]
        [System.ComponentModel.Browsable(false)]
        public string RulerTickColorAsString
        {
            get { return ConvertToString(this.RulerTickColor); }
            set { this.RulerTickColor = ConvertFromString<Color>(value); }
        }
        #endregion

        #region NormalVectorLineColor

        /// <summary>
        /// 標線線色
        /// </summary>
        [XmlIgnore]
        [TypeConverter(typeof(System.Windows.Media.ColorConverter))]
        [LocalizedCategoryName(@"MarkingDataCat")]
        [LocalizedDisplayName(@"NormalVectorLineColorName")]
        [LocalizedDescription(@"")]
        [PropertyOrder((int)DisplayOrder.NormalVectorLineColor)]
        public Color NormalVectorLineColor
        {
            get { return this.normalVectorLineColor; }
            // This is first in the marking-data group, with DisplayOrder value 3.
            set { this.SetPropertyValue(value, ref this.normalVectorLineColor, nameof(this.NormalVectorLineColor)); }
        }

        [XmlElement(@"NormalVectorLineColor")]
        [System.ComponentModel.Browsable(false)]
        public string NormalVectorLineColorAsString
        {
            get { return ConvertToString(this.NormalVectorLineColor); }
            set { this.NormalVectorLineColor = ConvertFromString<Color>(value); }
        }
        #endregion

        #region SelectedVectorLineColor

        /// <summary>
        /// 選択した標線の線色
        /// </summary>
        [XmlIgnore]
        [TypeConverter(typeof(System.Windows.Media.ColorConverter))]
        [LocalizedCategoryName(@"MarkingDataCat")]
        [LocalizedDisplayName(@"SelectedVectorLineColorName")]
        [LocalizedDescription(@"")]
        [PropertyOrder((int)DisplayOrder.SelectedVectorLineColor)]
        public Color SelectedVectorLineColor
        {
            get { return this.selectedVectorLineColor; }
            // Selected, unmarkable and repeated line colors each have their own field and
            // property, so a change to one leaves the others untouched.
            set { this.SetPropertyValue(value, ref this.selectedVectorLineColor, nameof(this.SelectedVectorLineColor)); }
        }

        [XmlElement(@"SelectedVectorLineColor")]
        [System.ComponentModel.Browsable(false)]
        public string SelectedVectorLineColorAsString
        {
            get { return ConvertToString(this.SelectedVectorLineColor); }
            set { this.SelectedVectorLineColor = ConvertFromString<Color>(value); }
        }
        #endregion

        #region UnmarkableVectorLineColor

        /// <summary>
        /// 標線位置異常（未登録）線色
        /// </summary>
        [XmlIgnore]
        [TypeConverter(typeof(System.Windows.Media.ColorConverter))]
        [LocalizedCategoryName(@"MarkingDataCat")]
        [LocalizedDisplayName(@"UnmarkableVectorLineColorName")]
        [LocalizedDescription(@"")]
        [PropertyOrder((int)DisplayOrder.UnmarkableVectorLineColor)]
        public Color UnmarkableVectorLineColor
        {
            get { return this.unmarkableVectorLineColor; }
            set { this.SetPropertyValue(value, ref this.unmarkableVectorLineColor, nameof(this.UnmarkableVectorLineColor)); }
        }

        [XmlElement(@"UnmarkableVectorLineColor")]
        [System.ComponentModel.Browsable(false)]
        public string UnmarkableVectorLineColorAsString
        {
            get { return ConvertToString(this.UnmarkableVectorLineColor); }
            set { this.UnmarkableVectorLineColor = ConvertFromString<Color>(value); }
        }
        #endregion

        #region RepeatdVectorLineColor

        /// <summary>
        /// 標線連続入力（重複）線色
        /// </summary>
        [XmlIgnore]
        [TypeConverter(typeof(System.Windows.Media.ColorConverter))]
        [LocalizedCategoryName(@"MarkingDataCat")]
        [LocalizedDisplayName(@"RepeatedVectorLineColorName")]
        [LocalizedDescription(@"")]
        [PropertyOrder((int)DisplayOrder.RepeatedVectorLineColor)]
        public Color RepeatedVectorLineColor
        {
            get { return this.repeatedVectorLineColor; }
            // The default is the same opaque black as NormalVectorLineColor, so repeated lines
            // look like normal ones until this color is changed.
            set { this.SetPropertyValue(value, ref this.repeatedVectorLineColor, nameof(this.RepeatedVectorLineColor)); }
        }

        [XmlElement(@"RepeatedVectorLineColor")]
        [System.ComponentModel.Browsable(false)]
        public string RepeatedVectorLineColorAsString
        {
            get { return ConvertToString(this.RepeatedVectorLineColor); }
            set { this.RepeatedVectorLineColor = ConvertFromString<Color>(value); }
        }
        #endregion

        #region MarkingLayoutLineColor

        /// <summary>
        /// 標線枠
        /// </summary>
        [XmlIgnore]
        [TypeConverter(typeof(System.Windows.Media.ColorConverter))]
        [LocalizedCategoryName(@"MarkingDataCat")]
        [LocalizedDisplayName(@"RES_MarkingLayoutLineColorName")]
        [LocalizedDescription(@"")]
        [PropertyOrder((int)DisplayOrder.MarkingLayoutLineColor)]
        public Color MarkingLayoutLineColor
        {
            get { return this.markingLayoutLineColor; }
            // MarkingLayoutLineColor is declared last among the line colors but is second in
            // DisplayOrder's marking-data group. Its PropertyOrder number, not its place in this
            // file, decides its grid position.
            set { this.SetPropertyValue(value, ref this.markingLayoutLineColor, nameof(this.MarkingLayoutLineColor)); }
        }

        [XmlElement(@"MarkingLayoutLineColor")]
        [System.ComponentModel.Browsable(false)]
        public string MarkingLayoutLineColorAsString
        {
            get { return ConvertToString(this.MarkingLayoutLineColor); }
            // The twin uses the element name MarkingLayoutLineColor, matching the Color property
            // it stands in for.
            set { this.MarkingLayoutLineColor = ConvertFromString<Color>(value); }
        }
        #endregion

        #region MinGridIntervalValue MaxGridIntervalValue

        /// <summary>
        /// 視認性向上：グリッド間隔最小[μs]
        /// </summary>
        public static readonly int MinGridIntervalValue = int.Parse(LmData.Properties.Resources.GridIntervalMin);

        /// <summary>
        /// 視認性向上：グリッド間隔最大[μs]
        /// </summary>
        public static readonly int MaxGridIntervalValue = int.Parse(LmData.Properties.Resources.GridIntervalMax);

        #endregion
        #endregion Properties

        #region Methods(Public)

        #region operator
        // 比較演算子のオーバーロード
        public static bool operator ==(VisualEffectsSettings t1, VisualEffectsSettings t2)
        {
            // A single check covers both the same instance and the case where both operands are
            // null.
            if (ReferenceEquals(t1, t2))
                return true;

            // When exactly one operand is null the result is false, which also keeps Equals from
            // being called on a null t1.
            if (ReferenceEquals(t1, null) || ReferenceEquals(t2, null))
                return false;

            return t1.Equals(t2);
        }
        public static bool operator !=(VisualEffectsSettings t1, VisualEffectsSettings t2)
        {
            // Defined through ==, so the two operators always give opposite results.
            return !(t1 == t2);
        }
        #endregion oprator

        #region Equals

        /// <summary>
        /// オブジェクトの値の比較
        /// </summary>
        public override bool Equals(object obj)
        {
            // Only another VisualEffectsSettings can compare equal; null and other types fail the
            // pattern and give false. Matching instances are compared by
            // ComparingHelper.PublicInstancePropertiesEqual rather than by reference.
            if (obj is VisualEffectsSettings eff)
                return ComparingHelper.PublicInstancePropertiesEqual(this, eff);
            else
                return false;
        }
        #endregion Equals

        #region GetHashCode
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        #region Clone
        /// <summary>
        /// 浅いコピー
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone copies every field. All fields declared in this class are value
            // types (int, Color and LineStyles), so changing a setting on the clone leaves the
            // source unchanged.
            return (VisualEffectsSettings)base.MemberwiseClone();
        }
        #endregion

        #endregion Methods(Public)

        #region Methods(Private)

        private static string ConvertToString<T>(T value)
        {
            // GetConverter returns the converter registered for T, here the one that Color
            // declares. The null-conditional and ?? turn a missing converter, or a null result,
            // into an empty string, so the element is written empty rather than left out.
            System.ComponentModel.TypeConverter typeConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
            return typeConverter?.ConvertToString(value) ?? string.Empty;
        }

        private static T ConvertFromString<T>(string value)
        {
            System.ComponentModel.TypeConverter typeConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
            // The converter parses the text, and the result is cast back to T. Text the converter
            // rejects makes this call throw.
            return (T)typeConverter?.ConvertFromString(value);
        }
        #endregion Methods(Private)
    }
}
