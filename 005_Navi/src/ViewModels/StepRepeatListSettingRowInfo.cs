/*
 * Shows one step-and-repeat adjustment setting as a single summary row. RefreshContents lets the
 * base class refresh the row and then sets Index from the setting ID. BuildSummary writes the
 * target range, padded to a fixed width, followed by either the mark-off label or the X, Y, Z,
 * angle and power values in fixed-width columns. GetSummarizedPropertyErrorKeys lists the setting
 * property names used as error keys for the summary.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

namespace Navi.ViewModels
{
    /// <summary>
    /// ステップ＆リピート微調整設定の一覧の項目の表示モデルを提供します。
    /// </summary>
    public class StepRepeatListSettingRowInfo
        :
        SummarizedFunctionSettingBase
    {
        /// <summary>
        /// 行を表す文字列の書式を表します。
        /// </summary>
        private const string ROW_FORMAT = "R{0}";

        /// <summary>
        /// 列を表す文字列の書式を表します。
        /// </summary>
        private const string COL_FORMAT = "C{0}";

        /// <summary>
        /// 範囲のつなぎを表す文字列を表します。
        /// </summary>
        private const string CONNECTOR = "–";

        /// <summary>
        /// パディングを表す文字を表します。
        /// </summary>
        private const char PADDING = ' ';

        /// <summary>
        ///  <see cref="StepRepeatListSettingRowInfo"/> クラスの新しいインスタンスを生成します。
        /// </summary>
        public StepRepeatListSettingRowInfo()
        {
        }

        /// <summary>
        /// 現在の表示モデルの内容を更新します。
        /// </summary>
        /// 
        /// <param name="setting">
        /// 設定の内容を表す <see cref="SettingBase"/> オブジェクト。
        /// </param>
        internal override void RefreshContents(SettingBase setting)
        {
            // Index is set after the base refresh from GetIndex, which gives the setting ID or 0.
            base.RefreshContents(setting);
            Index = GetIndex(setting);
        }

        /// <summary>
        /// 要約のテキストを構築します。
        /// </summary>
        /// 
        /// <param name="setting">
        /// 設定の内容を表す <see cref="SettingBase"/> オブジェクト。
        /// </param>
        /// 
        /// <returns>
        /// 要約のテキスト
        /// </returns>
        protected override string BuildSummary(SettingBase setting)
        {
            // Any setting other than StepAdjustSetting falls through to the
            // NotImplementedException at the end.
            if (setting is StepAdjustSetting instance)
            {
                StringBuilder builder = new StringBuilder();

                // 範囲を表すテキストを構築します。
                string value = BuildRangeText(instance) + ",";
                // The range and its comma are padded to 19 characters so the values start in the
                // same column on each row, e.g. "R1C2–R3C4," is 10 characters and gets 9 spaces;
                // longer text is not cut.
                builder = builder.Append(value.PadRight(19, PADDING));

                // A mark-off adjustment shows only its label and none of the numeric values.
                if (instance.AdjustKind == StepAdjustKind.MarkOff)
                {
                    builder = builder.Append(Resources.MarkOffAdjustName);
                }
                else
                {
                    // 調整項目の表示を構築します。
                    List<string> targets = new List<string>();
                    // The UI culture of the current thread is passed to each value conversion.
                    CultureInfo culture = Thread.CurrentThread.CurrentUICulture;

                    // Each value is shown only when the descriptor list has an entry with its
                    // property name, so values without a descriptor are left out of the row.
                    IEnumerable<PropertyDescriptor> descripors =
                        PropertyNameHelper.GetCurrentPropertyDescriptors(setting);

                    PropertyDescriptor xdescriptor = descripors.FirstOrDefault(
                        d => d.Name == "X");
                    if (xdescriptor != null)
                    {
                        string text = GetConvertedText(instance, xdescriptor, culture, instance.X);
                        // The alignment width right-aligns the text, e.g. "1.5" gets five leading
                        // spaces, giving "X:      1.5 mm"; Z uses 6 characters, angle 8 and power
                        // 5.
                        targets.Add(string.Format("X: {0,8} mm", text));
                    }

                    PropertyDescriptor ydescriptor = descripors.FirstOrDefault(
                        d => d.Name == "Y");
                    if (ydescriptor != null)
                    {
                        string text = GetConvertedText(instance, ydescriptor, culture, instance.Y);
                        targets.Add(string.Format("Y: {0,8} mm", text));
                    }

                    PropertyDescriptor zdescriptor = descripors.FirstOrDefault(
                        d => d.Name == "Z");
                    if (zdescriptor != null)
                    {
                        string text = GetConvertedText(instance, zdescriptor, culture, instance.Z);
                        targets.Add(string.Format("Z: {0,6} mm", text));
                    }

                    PropertyDescriptor adescriptor = descripors.FirstOrDefault(
                        d => d.Name == "Angle");
                    if (adescriptor != null)
                    {
                        string text = GetConvertedText(instance, adescriptor, culture, instance.Angle);
                        targets.Add(string.Format("{0,8} °", text));
                    }

                    PropertyDescriptor pdescriptor = descripors.FirstOrDefault(
                        d => d.Name == "Power");
                    if (pdescriptor != null)
                    {
                        string text = GetConvertedText(instance, pdescriptor, culture, instance.Power);
                        targets.Add(string.Format("{0,5} %", text));
                    }

                    // With no values found, the row ends after the padded range text.
                    if (0 < targets.Count)
                    {
                        builder = builder.Append(string.Join(", ", targets));
                    }
                }
                return builder.ToString();
            }
            throw new NotImplementedException("ステップ＆リピート微調整設定が存在しません");
        }

        /// <summary>
        /// 適用範囲を表すテキストを構築します。
        /// </summary>
        /// 
        /// <param name="setting">
        /// ステップ＆リピート微調整設定を表す <see cref="StepAdjustSetting"/> オブジェクト。
        /// </param>
        /// 
        /// <returns>
        /// 適用範囲を表すテキスト
        /// </returns>
        private string BuildRangeText(StepAdjustSetting setting)
        {
            if (setting != null)
            {
                StringBuilder builder = new StringBuilder();

                // Examples: Single gives "R3C5", Rows gives "R2" or "R2–R4", Cols gives "C1" or
                // "C1–C6", and Rect gives "R1C1–R3C4". A TargetKind not listed here leaves the
                // text empty.
                switch (setting.TargetKind)
                {
                    // 対象が行列の場合。
                    case StepAdjustTargetKind.Single:
                        builder = builder.AppendFormat(ROW_FORMAT, setting.StartRow);
                        builder = builder.AppendFormat(COL_FORMAT, setting.StartCol);
                        break;

                    // 対象が行の場合。
                    case StepAdjustTargetKind.Rows:
                        builder = builder.AppendFormat(ROW_FORMAT, setting.StartRow);
                        if (setting.StartRow != setting.EndRow)
                        {
                            builder = builder.Append(CONNECTOR).AppendFormat(ROW_FORMAT, setting.EndRow);
                        }
                        break;

                    // 対象が列の場合。
                    case StepAdjustTargetKind.Cols:
                        builder = builder.AppendFormat(COL_FORMAT, setting.StartCol);
                        if (setting.StartCol != setting.EndCol)
                        {
                            builder = builder.Append(CONNECTOR).AppendFormat(COL_FORMAT, setting.EndCol);
                        }
                        break;

                    // 対象が範囲の場合。
                    case StepAdjustTargetKind.Rect:
                        // Rect always prints both corners, even when start and end are the same
                        // cell.
                        builder = builder.AppendFormat(ROW_FORMAT, setting.StartRow)
                            .AppendFormat(COL_FORMAT, setting.StartCol)
                            .Append(CONNECTOR)
                            .AppendFormat(ROW_FORMAT, setting.EndRow)
                            .AppendFormat(COL_FORMAT, setting.EndCol);
                        break;
                }
                return builder.ToString();
            }
            // A null setting throws instead of returning text.
            throw new NotImplementedException("ステップ＆リピート微調整設定が存在しません");
        }

        /// <summary>
        /// 設定の表示順の位置を取得します。
        /// </summary>
        /// 
        /// <param name="setting">
        /// 設定の内容を表す <see cref="SettingBase"/> オブジェクト。
        /// </param>
        /// 
        /// <returns>
        /// 設定の表示順の位置
        /// </returns>
        protected override int GetIndex(SettingBase setting)
        {
            // Feeds Index; settings other than StepAdjustSetting give 0.
            return (setting is StepAdjustSetting instance) ? instance.ID : 0;
        }

        /// <summary>
        /// 要約に使用されるプロパティの既定のキーを取得します。
        /// </summary>
        /// 
        /// <returns>
        /// プロパティと結び付けられたキー
        /// </returns>
        protected override IEnumerable<string> GetSummarizedPropertyErrorKeys()
        {
            List<string> result = new List<string>();
            // nameof reads only the member name at compile time, so the null variable is never
            // dereferenced.
            StepAdjustSetting setting = null;

            // The keys follow the order of the fields in the row: the range first, then the adjust
            // kind, then the values.
            result.Add(nameof(setting.TargetKind));
            result.Add(nameof(setting.StartRow));
            result.Add(nameof(setting.EndRow));
            result.Add(nameof(setting.StartCol));
            result.Add(nameof(setting.EndCol));
            result.Add(nameof(setting.AdjustKind));
            result.Add(nameof(setting.X));
            result.Add(nameof(setting.Y));
            result.Add(nameof(setting.Z));
            result.Add(nameof(setting.Angle));
            result.Add(nameof(setting.Power));

            return result;
        }
    }
}
