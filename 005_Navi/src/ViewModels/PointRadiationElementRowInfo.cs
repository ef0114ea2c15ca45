/*
 * Wraps one point radiation element as a display row: it exposes the element's ID as an index and
 * a formatted name, plus a one-line summary built by running each shown property through that
 * property's type converter. Validation errors reach the view through IDataErrorInfo, on the
 * Summary column only. Swapping the element through SourceItem raises a Summary change only when
 * the text differs. RefreshContents with the same instance raises it unconditionally, so edits
 * made in place still update the row.
 */
using LmData;
using LmData.Properties;
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;
using System;
using System.Linq;
using System.ComponentModel;
using System.Threading;


namespace Navi.ViewModels
{
    /// <summary>
    /// ポイント照射要素の情報を保持する行データ
    /// </summary>
    public class PointRadiationElementRowInfo : ObservableObject, IDataErrorInfo
    {
        #region メンバー

        /// <summary>
        /// 表示対象のPointRadiationElement
        /// </summary>
        private PointRadiationElement _sourceItem;
        #endregion

        #region コンストラクタ

        public PointRadiationElementRowInfo(PointRadiationElement sourceItem)
        {
            // This goes through the setter, where the previous summary is empty, so a notification
            // fires only if the new element yields non-empty text.
            SourceItem = sourceItem;
        }

        #endregion

        #region プロパティ

        [Browsable(false)]
        public int Index
        {
            // With no element, the row falls back to a configured initial index.
            get { return _sourceItem != null ? _sourceItem.ID : Constants.Default.PointRadElementIndexInit; }
        }

        [DisplayName("No.")]
        public string Name
        {
            get { return _sourceItem != null ? ConvertToName(_sourceItem.ID) : string.Empty; }
        }

        public string Summary
        {
            get { return BuildSummary(_sourceItem); }
            // Writes are ignored because the summary is always derived from the element.
            set { }
        }

        internal PointRadiationElement SourceItem
        {
            get { return _sourceItem; }
            set
            {
                // The old text is captured before the swap. For example, replacing one disabled
                // element with another gives empty text both times, so no event is raised.
                string prevSummary = Summary;

                _sourceItem = value;

                if (String.Compare(prevSummary, Summary) != 0)
                {
                    RaiseSummaryPropertyChanged();
                }
            }
        }

        [Browsable(false)]
        public string Error
        {
            get { return _sourceItem != null ? _sourceItem.Error : string.Empty; }
        }

        [Browsable(false)]
        public string this[string columnName]
        {
            get
            {
                // Every property error of the element surfaces on the single Summary cell; other
                // columns never report errors.
                if (_sourceItem != null && columnName == nameof(Summary))
                {
                    var errors = _sourceItem.GetPropertyErrorMessages();
                    var error = errors.FirstOrDefault(e => !String.IsNullOrEmpty(e));

                    // The first non-empty property message wins; otherwise the element-level error
                    // is shown.
                    return error ?? Error;
                }

                return String.Empty;
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 行データの情報を最新の状態に更新する
        /// </summary>
        /// <param name="newSourceItem">表示対象のPointRadiationElement</param>
        internal void RefreshContents(PointRadiationElement newSourceItem)
        {
            // For the same instance, the setter would compare text already computed from the
            // edited element, so it could miss the change; the event is raised directly instead.
            if (SourceItem == newSourceItem)
            {
                RaiseSummaryPropertyChanged();
            }
            else
            {
                //  インスタンスが異なる場合はSourceItemをまるごと入れ替えてPropertyChangedイベントを発火する
                SourceItem = newSourceItem;
            }
        }

        internal void RaiseSummaryPropertyChanged()
        {
            RaisePropertyChanged(nameof(Summary));
        }

        private string BuildSummary(PointRadiationElement sourceItem)
        {
            // Missing or disabled elements produce an empty summary.
            if (sourceItem != null && sourceItem.IsEnabled)
            {
                string format    = Constants.Default.PointRadElementSummaryFormat;
                string posX      = GetConvertedText(nameof(sourceItem.PositionX     ), sourceItem.PositionX     );
                string posY      = GetConvertedText(nameof(sourceItem.PositionY     ), sourceItem.PositionY     );
                string time      = GetConvertedText(nameof(sourceItem.RadiationTime ), sourceItem.RadiationTime );
                string timeUnit  = EnumHelper.GetDisplayName(sourceItem.TimeUnit);
                string laserPowerOffset = GetConvertedText(nameof(sourceItem.LaserPowerOffset), sourceItem.LaserPowerOffset);

                // Arguments fill placeholders 0 to 4 in order: X, Y, time, unit display name,
                // power offset.
                string summary   = string.Format(format, posX, posY, time, timeUnit, laserPowerOffset);

                return summary;
            }

            return string.Empty;
        }

        public string GetConvertedText(string propertyName, object value)
        {
            var destinationType = typeof(string);
            var culture = Thread.CurrentThread.CurrentUICulture;
            var convertedText = string.Empty;

            // The descriptor comes from the stored element, not from the value argument. Inside
            // BuildSummary both come from the same element, because Summary passes _sourceItem.
            var descriptor = PropertyNameHelper.GetPropertyDescriptor(_sourceItem, propertyName);
            var context = new ContextInformation(descriptor, _sourceItem);
            var converter = descriptor?.Converter;
            // Without a descriptor or a capable converter, the result stays an empty string.
            if (converter != null && converter.CanConvertTo(context, destinationType))
            {
                var convertedValue = converter.ConvertTo(context, culture, value, destinationType);
                if (convertedValue != null) convertedText = convertedValue.ToString();
            }

            return convertedText;
        }

        public static string ConvertToName(int index)
        {
            // The ID fills the configured format's first placeholder.
            string format = Constants.Default.PointRadElementIndexFormat;

            return string.Format(format, index);
        }

        #endregion
    }
}
