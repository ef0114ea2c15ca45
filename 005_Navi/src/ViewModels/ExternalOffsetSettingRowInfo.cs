/*
 * Turns one OffsetAdjustSetting into a row for ExternalOffsetSettingInfo. The row's Index comes
 * from OffsetValue, and its Summary is one line of text with the X, Y, Z, angle and power values.
 * The same five property names are given to the base class, so their validation errors appear on
 * the Summary cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LmCore.MarkingData;
using LmCore.Utility;

namespace Navi.ViewModels
{
    /// <summary>
    /// <see cref="ExternalOffsetSettingInfo"/>の行
    /// </summary>
    public class ExternalOffsetSettingRowInfo : SummarizedFunctionSettingBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ExternalOffsetSettingRowInfo()
        {
        }

        /// <inheritdoc/>
        protected override int GetIndex(SettingBase setting)
        {
            // Rows built from any other setting type get Index 0.
            if (!(setting is OffsetAdjustSetting s))
            {
                return 0;
            }

            return s.OffsetValue;
        }

        /// <inheritdoc/>
        protected override string BuildSummary(SettingBase setting)
        {
            if (setting is OffsetAdjustSetting s)
            {
                var t = typeof(string);
                var cultureInfo = Thread.CurrentThread.CurrentUICulture;
                var lines = new List<string>();

                // A value is included only if the setting currently exposes a descriptor for that
                // property. If the descriptor is missing, that part is left out of the summary
                // rather than failing.
                var pds = PropertyNameHelper.GetCurrentPropertyDescriptors(setting);

                var pd1 = pds.FirstOrDefault(d => d.Name == nameof(s.OffsetX));
                if (pd1 != null)
                {
                    // Each value is converted through the property's own converter in the UI
                    // culture and then right-aligned to a fixed width, so a converted X of "1.500"
                    // becomes "X:    1.500 mm".
                    var value = GetConvertedText(s, pd1, cultureInfo, s.OffsetX);
                    lines.Add($"X: {value,8} mm");
                }

                var pd2 = pds.FirstOrDefault(d => d.Name == nameof(s.OffsetY));
                if (pd2 != null)
                {
                    var value = GetConvertedText(s, pd2, cultureInfo, s.OffsetY);
                    lines.Add($"Y: {value,8} mm");
                }

                var pd3 = pds.FirstOrDefault(d => d.Name == nameof(s.OffsetZ));
                if (pd3 != null)
                {
                    var value = GetConvertedText(s, pd3, cultureInfo, s.OffsetZ);
                    lines.Add($"Z: {value,6} mm");
                }

                var pd4 = pds.FirstOrDefault(d => d.Name == nameof(s.OffsetTheta));
                if (pd4 != null)
                {
                    var value = GetConvertedText(s, pd4, cultureInfo, s.OffsetTheta);
                    lines.Add($"{value,8} °");
                }

                var pd5 = pds.FirstOrDefault(d => d.Name == nameof(s.Power));
                if (pd5 != null)
                {
                    var value = GetConvertedText(s, pd5, cultureInfo, s.Power);
                    lines.Add($"{value,3} %");
                }

                // The parts are joined with commas, as in "X:    1.500 mm, Y:    0.000 mm". With
                // no parts, or with a setting of another type, the summary is an empty string.
                if (0 < lines.Count)
                {
                    return string.Join(", ", lines);
                }
            }

            return string.Empty;
        }

        /// <inheritdoc/>
        protected override IEnumerable<string> GetSummarizedPropertyErrorKeys()
        {
            var propNames = new List<string>();

            #pragma warning disable CS0219 // 変数に値が割り当てられましたが、変数が使用されていません。
            // The null local only supplies compile-time names to nameof and is never dereferenced.
            OffsetAdjustSetting o = null;
            #pragma warning restore CS0219 // 変数に値が割り当てられましたが、変数が使用されていません。
            // These are the same five properties that BuildSummary shows, so an error on any of
            // them is reported for the Summary column.
            propNames.Add(nameof(o.OffsetX));
            propNames.Add(nameof(o.OffsetY));
            propNames.Add(nameof(o.OffsetZ));
            propNames.Add(nameof(o.OffsetTheta));
            propNames.Add(nameof(o.Power));
            return propNames;
        }
    }
}
