/*
 * Wraps one custom-shape element as a list row, exposing its ID, display name, shape type, a
 * summary text and IDataErrorInfo validation. ShapeType and Summary are rebuilt from the wrapped
 * element on every read, so the row keeps no copy of the element's values. Assigning SourceItem,
 * directly or through RefreshContents, compares the old and new summary and type and raises
 * notifications for ShapeType, Summary and IsEnabled when they differ. The summary is assembled
 * per shape kind from the format constants, each value formatted by its property's type converter
 * and left-padded to a width taken from its Range attribute.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Navi.ViewModels
{
    /// <summary>
    /// CustomShapeElement の内容情報を保持する ViewModel です。
    /// </summary>
    public class CustomShapeElementRowInfo : ObservableObject, IDataErrorInfo
    {
        /* ******************************************************************************** */
        /*																					*/
        /*		CONSTANT																	*/
        /*																					*/
        /* ******************************************************************************** */
        #region CONSTANT

        public const string ARC_FORMAT = "Start({0}, {1}), End({2}, {3})\nR={4}, {5}, {6}, ";
        /// <summary>
        /// Each shape format ends where BuildSummary appends the dash text: after a line break for
        /// lines, after "R=..., " for circles and arcs. In ARC_FORMAT placeholders 0–3 are start
        /// and end coordinates, 4 the radius, 5 the direction text and 6 the open-angle text.
        /// </summary>
        public const string LINE_FORMAT = "Start({0}, {1}), End({2}, {3})\n";
        public const string CICLE_FORMAT = "Center({0}, {1})\nR={2}, ";
        /// <summary>
        /// DASH_FORMAT_1 takes the dash length and pitch of a dashed element; DASH_FORMAT_2 takes
        /// the on/off text of a solid one.
        /// </summary>
        public const string DASH_FORMAT_1 = "Dash({0}, {1})";
        public const string DASH_FORMAT_2 = "Dash={0}";

        #endregion

        /* ******************************************************************************** */
        /*																					*/
        /*		VARIABLE																	*/
        /*																					*/
        /* ******************************************************************************** */
        #region VARIABLE

        private CustomShapeElement _sourceItem;
        /// <summary>
        /// Written by BuildShapeType with the type of the last enabled element it saw; the
        /// ShapeType getter returns the freshly built value rather than this field.
        /// </summary>
        private CustomShapeType _shapeType;

        #endregion

        /* ******************************************************************************** */
        /*																					*/
        /*		CONSTRUCTOR, DECONSTRUCTOR													*/
        /*																					*/
        /* ******************************************************************************** */
        #region CONSTRUCTOR, DECONSTRUCTOR

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public CustomShapeElementRowInfo(CustomShapeElement sourceItem)
        {
            // Goes through the SourceItem setter, whose starting values are an empty summary and
            // Arc, so wrapping an enabled element already raises the notifications here.
            SourceItem = sourceItem;
        }

        #endregion

        /* ******************************************************************************** */
        /*																					*/
        /*		PROPERTY																	*/
        /*																					*/
        /* ******************************************************************************** */
        #region PROPERTY

        /// <summary>
        /// 形状のタイプ を取得します。
        /// </summary>
        public CustomShapeType ShapeType
        {
            // Assignments are ignored; a missing or disabled element reports Arc, otherwise the
            // element's own shape type.
            get { return BuildShapeType(_sourceItem); }
            set { }
        }

        /// <summary>
        /// ID を取得します。
        /// </summary>
        [Browsable(false)]
        public int Index
        {
            // Without a source item the row reports a configured initial index constant instead of
            // an ID.
            get { return _sourceItem == null ? LmData.Properties.Constants.Default.PointRadElementIndexInit : _sourceItem.ID; }
        }

        /// <summary>
        /// 名称 を取得します。
        /// </summary>
        [DisplayName("No.")]
        public string Name
        {
            get { return _sourceItem == null ? string.Empty : ConvertToName(_sourceItem.ID); }
        }

        /// <summary>
        /// 概要 を取得します。
        /// </summary>
        public string Summary
        {
            // Assignments are ignored; the text is rebuilt on each read, so it follows the
            // element's current values.
            get { return BuildSummary(_sourceItem); }
            set { }
        }

        /// <summary>
        /// 有効性 を取得します。
        /// </summary>
        public bool IsEnabled
        {
            get { return _sourceItem == null ? false : _sourceItem.IsEnabled; }
        }

        /// <summary>
        /// データソースで保持しているオブジェクトを取得または設定します。
        /// </summary>
        internal CustomShapeElement SourceItem
        {
            get { return _sourceItem; }
            set
            {
                // Old summary and type are captured before the field changes because both getters
                // read _sourceItem. Comparing afterwards suppresses notifications when the new
                // element displays identically, e.g. replacing one disabled element with another
                // (both give an empty summary and Arc).
                string summary = Summary;
                CustomShapeType shapeType = ShapeType;
                _sourceItem = value;
                if (0 != string.Compare(summary, Summary) || shapeType != ShapeType)
                {
                    RaiseSummaryPropertyChanged();
                }
            }
        }

        /// <summary>
        /// 無効値の場合のエラー情報を取得します。
        /// </summary>
        [Browsable(false)]
        public string Error
        {
            get
            {
                return _sourceItem == null ? string.Empty
                    : _sourceItem.Error;
            }
        }

        /// <summary>
        /// 指定されたプロパティのエラー メッセージを取得します。
        /// </summary>
        [Browsable(false)]
        public string this[string columnName]
        {
            get
            {
                // Only the Summary column reports validation: the element's first non-empty
                // property message, or the element-level Error when none exists; every other
                // column reports no error.
                if (_sourceItem != null && columnName == "Summary")
                {
                    var messages = _sourceItem.GetPropertyErrorMessages();
                    string firstText = messages.FirstOrDefault(e => !string.IsNullOrEmpty(e));
                    return firstText == null ? Error : firstText;
                }
                return string.Empty;
            }
        }

        #endregion

        /* ******************************************************************************** */
        /*																					*/
        /*		METHOD																		*/
        /*																					*/
        /* ******************************************************************************** */
        #region METHOD

        /// <summary>
        /// 表示されている情報を更新します。
        /// </summary>
        internal void RefreshContents(CustomShapeElement newSourceItem)
        {
            // For the same instance, changed in place, the setter would compute old and new
            // summaries from that one already changed object and see no difference, so
            // notifications are forced instead.
            if (SourceItem == newSourceItem)
            {
                RaiseSummaryPropertyChanged();
            }
            else
            {
                SourceItem = newSourceItem;
            }
        }

        /// <summary>
        /// SourceItem の Summary の変化を通知します。
        /// </summary>
        internal void RaiseSummaryPropertyChanged()
        {
            // IsEnabled is raised together with summary and type because a disabled element blanks
            // both.
            RaisePropertyChanged("ShapeType");
            RaisePropertyChanged("Summary");
            RaisePropertyChanged("IsEnabled");
        }

        /// <summary>
        /// 形状のタイプ 情報を作成 を表わす String 値を返します。
        /// </summary>
        private CustomShapeType BuildShapeType(CustomShapeElement sourceItem)
        {
            if (sourceItem != null && sourceItem.IsEnabled)
            {
                _shapeType = sourceItem.ShapeType;
                return _shapeType;
            }
            return CustomShapeType.Arc;
        }

        /// <summary>
        /// 情報を作成 を表わす String 値を返します。
        /// </summary>
        private string BuildSummary(CustomShapeElement sourceItem)
        {
            // Missing or disabled elements yield an empty summary. The element is cast to the
            // class matching its ShapeType; if the cast fails the shape part stays empty and only
            // the dash text is produced.
            if (sourceItem != null && sourceItem.IsEnabled)
            {
                string locationText = string.Empty;
                if (sourceItem.ShapeType == CustomShapeType.Line)
                {
                    var line = sourceItem as LineElement;
                    if (line != null)
                    {
                        string posX1 = GetConvertedText(nameof(LineElement.StartPositionX), line.StartPositionX);
                        string posY1 = GetConvertedText(nameof(LineElement.StartPositionY), line.StartPositionY);
                        string posX2 = GetConvertedText(nameof(LineElement.EndPositionX), line.EndPositionX);
                        string posY2 = GetConvertedText(nameof(LineElement.EndPositionY), line.EndPositionY);
                        locationText = string.Format(LINE_FORMAT, posX1, posY1, posX2, posY2);
                    }
                }
                else if (sourceItem.ShapeType == CustomShapeType.Circle)
                {
                    var circle = sourceItem as CircleElement;
                    if (circle != null)
                    {
                        string posX = GetConvertedText(nameof(CircleElement.CenterPositionX), circle.CenterPositionX);
                        string posY = GetConvertedText(nameof(CircleElement.CenterPositionY), circle.CenterPositionY);
                        string radius = GetConvertedText(nameof(CircleElement.Radius), circle.Radius);
                        locationText = string.Format(CICLE_FORMAT, posX, posY, radius);
                    }
                }
                else if (sourceItem.ShapeType == CustomShapeType.Arc)
                {
                    var arc = sourceItem as ArcElement;
                    if (arc != null)
                    {
                        string posX1 = GetConvertedText(nameof(ArcElement.StartPositionX), arc.StartPositionX);
                        string posY1 = GetConvertedText(nameof(ArcElement.StartPositionY), arc.StartPositionY);
                        string posX2 = GetConvertedText(nameof(ArcElement.EndPositionX), arc.EndPositionX);
                        string posY2 = GetConvertedText(nameof(ArcElement.EndPositionY), arc.EndPositionY);
                        string radius = GetConvertedText(nameof(ArcElement.Radius), arc.Radius);
                        // Direction and open-angle words come from configured constants, chosen by
                        // sweep direction and whether the arc opens over 180 degrees.
                        string direction = arc.Direction == LmCore.Utility.MySweepDirection.Clockwise ? LmData.Properties.Constants.Default.ClockWise : LmData.Properties.Constants.Default.CounterClockWise;
                        string openAngle = arc.OpenAngle == OpenAngleKind.Over180deg ? LmData.Properties.Constants.Default.Over180deg : LmData.Properties.Constants.Default.Under180deg;
                        locationText = string.Format(ARC_FORMAT, posX1, posY1, posX2, posY2, radius, direction, openAngle);
                    }
                }
                // Example: a solid line from (0, 0) to (10, 5) gives the LINE_FORMAT text followed
                // by "Dash=OFF"; a dashed element gets "Dash(length, pitch)" instead.
                string dashed = sourceItem.IsDashed ? " ON" : "OFF";
                if (sourceItem.IsDashed)
                {
                    string dashedLineLength = GetConvertedText(nameof(sourceItem.DashedLineLength), sourceItem.DashedLineLength);
                    string dashedLinePitch = GetConvertedText(nameof(sourceItem.DashedLinePitch), sourceItem.DashedLinePitch);
                    locationText = locationText + string.Format(DASH_FORMAT_1, dashedLineLength, dashedLinePitch);
                }
                else
                {
                    locationText = locationText + string.Format(DASH_FORMAT_2, dashed);
                }
                return locationText;
            }

            return string.Empty;
        }

        /// <summary>
        /// モデルの PropertyDescriptor に定義された Range 属性と 変換器 を使って、
        /// 文字列化した値を返します。
        /// </summary>
        private string GetConvertedText(string propertyName, object value)
        {
            // The descriptor is looked up on the wrapped element, not on the value passed in, so
            // propertyName must name a property of _sourceItem; an unknown name yields an empty
            // string.
            var propertyDescriptor = PropertyNameHelper.GetPropertyDescriptor(_sourceItem, propertyName);
            if (propertyDescriptor == null)
            {
                return string.Empty;
            }
            int pad = 0;
            // Width is the longer of the Range bounds as whole numbers: Range(-100, 100) gives
            // "-100" and "100", width 4. A bound that does not parse as an int counts as 0.
            var range = propertyDescriptor.Attributes.OfType<RangeAttribute>().FirstOrDefault();
            if (range != null)
            {
                int.TryParse(range.Minimum.ToString(), out int min);
                int.TryParse(range.Maximum.ToString(), out int max);
                pad = min.ToString().Length < max.ToString().Length ? max.ToString().Length : min.ToString().Length;
            }
            var attr = propertyDescriptor.Attributes.OfType<FixedPointAttribute>().FirstOrDefault();
            // A positive ShiftPointToLeft adds one column, so Range(0, 9999) gives width 5 and a
            // converted "12.5" becomes " 12.5".
            if (attr != null && 0 < attr.ShiftPointToLeft)
            {
                pad++;
            }
            string convertedText = string.Empty;
            var context = new Navi.Utilities.ContextInformation(propertyDescriptor, _sourceItem);
            var destinationType = typeof(string);
            var cultureInfo = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // If the converter cannot produce a string, or returns null, the result is empty
            // rather than the raw value's ToString.
            if (propertyDescriptor.Converter.CanConvertTo(context, destinationType))
            {
                object buf = propertyDescriptor.Converter.ConvertTo(context, cultureInfo, value, destinationType);
                if (buf != null)
                {
                    convertedText = buf.ToString().PadLeft(pad, ' ');
                }
            }
            return convertedText;
        }

        /// <summary>
        /// IDをNo.に変換します
        /// </summary>
        /// <param name="index">IDのNo.</param>
        /// <returns>No.</returns>
        public static string ConvertToName(int index)
        {
            string elementNameFormat = LmData.Properties.Constants.Default.PointRadElementIndexFormat;
            return string.Format(elementNameFormat, index);
        }

        #endregion
    }
}
