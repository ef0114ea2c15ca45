/*
 * Turns conversion log entries into display text. Static helpers format the names and values
 * stored in each FileConversionLog when it is created. The instance method Format builds a report
 * from log containers: failed entries first, then changed entries, then row-index duplication
 * entries, each block under its own heading and separated by blank lines. Entries are grouped per
 * file, ordered by file number and, within a file, sorted by ConversionLogComparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;
using LM3 = LmData.Properties;

namespace LmCore.Conversion
{
    /// <summary>
    /// <see cref="FileConversionLog"/>の項目を
    /// ログ画面やログファイル用に文字列化したりするクラス。
    /// </summary>
    /// <remarks>
    /// <see cref="FileConversionLogger"/>が生成した<see cref="FileConversionLog"/>は
    /// 画面表示向けにしか整形されていないため、特定の目的に応じた形に再整形する必要がある。
    /// このクラスは実装や使用の都合上、staticなクラスにはせず、インスタンスを取得する形で使うこととする。
    /// </remarks>
    public class FileConversionLogFormatter
    {
        /// <summary>
        /// One indentation level of four spaces; file headers get one level and their entries get
        /// two.
        /// </summary>
        private static readonly string TabSpace = new string(' ', 4);//4半角スペース
        private static readonly string EmptySetting = LM3.Resources.UnInputDataDispText;
        private static FileConversionLogFormatter instance = null;

        private FileConversionLogFormatter() { }

        /// <summary>
        /// オブジェクトを取得する
        /// </summary>
        /// <returns>取得したオブジェクト</returns>
        public static FileConversionLogFormatter GetInstance()
            => instance ?? (instance = new FileConversionLogFormatter());

        internal static string FormatIndexedName(MarkingDataBase data, int? index = null)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            var displayName = PropertyNameHelper.ToDisplayName(data.GetType());
            return FormatIndexedName(displayName, index);
        }
        internal static string FormatIndexedName(string name, int? index = null)
        {
            // Without an index, the unset-data placeholder text takes the index's place in the
            // format.
            if (!index.HasValue)
            {
                return string.Format(Constants.Default.FileConversionLogFormat3,name, EmptySetting);
            }
            return string.Format(Constants.Default.FileConversionLogFormat3, name, index);
        }

        internal static string FormatMergedValues(params object[] obj)
            => string.Join(",", obj);

        internal static string FormatDisplayNames(string[] names)
        {
            var ret = string.Empty;

            if (names != null)
            {
                // Null, empty and whitespace-only names are dropped before joining with the
                // property path delimiter, and a null array gives an empty string.
                ret = TextEditHelper.JoinIgnoreEmpty(Constants.Default.PropertyFullPathDelimiter, names.Where(t => !string.IsNullOrWhiteSpace(t)).ToArray());
            }

            return ret;
        }
        internal static string FormatValue(object value)
        {
            switch (value)
            {
                // Enum values are shown by their display name, null as an empty string, and
                // anything else by ToString.
                case Enum x:
                    return EnumHelper.GetDisplayName(x);
                default:
                    return value?.ToString() ?? string.Empty;
            }
        }

        /// <summary>
        /// <see cref="FileConversionLog"/>を整形した結果の文字列を取得する。
        /// </summary>
        /// <param name="devLogs">整形するログ。</param>
        /// <returns>整形した文字列。</returns>
        /// <remarks>
        /// 出力対象は変換失敗、変換時に変更、文字列の行Index重複のログのみ。
        /// </remarks>
        public string Format(IEnumerable<FileConversionLogContainer> devLogs)
        {
            // Null or empty input yields an empty string.
            if (devLogs == null || devLogs.Count() <= 0)
            {
                return string.Empty;
            }

            // Null containers are skipped and the rest are ordered by file number, so entries
            // appear per file in ascending number.
            var logs = devLogs.Where(l => l != null).OrderBy(l => l.FileNo).ToList();
            var keyA = Constants.Default.ConversionLogKindFailed;
            var logA = this.FormatCore(logs, c => this.IsMatchCodePrefix(c, keyA), isAppendCode: true);
            var keyB = Constants.Default.ConversionLogKindChanged;
            var logB = this.FormatCore(logs, c => this.IsMatchCodePrefix(c, keyB), isAppendCode: true);
            var keySp1 = Constants.Default.ConversionLogKindRowIndexesDuplicated;
            // The duplication block matches its code exactly and leaves the code out of each line,
            // while the other two blocks match by prefix and show the code.
            var logSp1 = this.FormatCore(logs, c => this.IsMatchSpecificCode(c, keySp1), isAppendCode: false);

            // イミュータブルなStringの操作に乗り気にならないので StringBuilder で攻める。
            var sb = new StringBuilder();
            var hasLog = false;
            if (!string.IsNullOrEmpty(logA))
            {
                sb = sb.AppendLine(Resources.RES_ConversionFailedMessage).Append(logA);
                hasLog = true;
            }

            // 空行を挟む
            if (hasLog && !string.IsNullOrEmpty(logB))
            {
                // A blank line separates the failed and changed blocks only when both have text;
                // hasLog is cleared here and set again by the changed block below.
                sb = sb.AppendLine();
                hasLog = false;
            }

            // 改変しただけの項目も出力
            if (!string.IsNullOrEmpty(logB))
            {
                sb = sb.AppendLine(Resources.RES_ConversionChangedMessage).Append(logB);
                hasLog = true;
            }

            // 空行を挟む
            if (hasLog && !string.IsNullOrEmpty(logSp1))
            {
                // hasLog is true here when either the failed or the changed block wrote text, so
                // the duplication block gets a separating blank line in both cases.
                sb = sb.AppendLine();
            }

            // 文字列の行Indexの重複
            if (!string.IsNullOrEmpty(logSp1))
            {
                sb = sb.AppendLine(Resources.RES_TextRowIndexesDuplicated).Append(logSp1);
            }

            return sb.ToString();
        }

        /// <summary>
        /// マッチングにより対象を絞り込む処理を切り分ける。
        /// </summary>
        /// <param name="code">変換したコード。</param>
        /// <param name="prefix">一部を表す文字列。</param>
        /// <returns>一致する = true、それ以外 = false。</returns>
        private bool IsMatchCodePrefix(string code, string prefix)
        {
            // The pattern is not anchored, so any code holding the prefix followed by at least
            // four digits matches. A code from ConvertToCode whose prefix was found has two digits
            // for the result and at least two for the detail.
            var expression = prefix + @"\d{4,}"; // 四桁以上であることを保障
            var result = System.Text.RegularExpressions.Regex.IsMatch(code, expression);

            return result;
        }

        /// <summary>
        /// A case-sensitive, culture-sensitive comparison against the full code.
        /// </summary>
        private bool IsMatchSpecificCode(string code, string key)
            => string.Compare(code, key, false) == 0;

        /// <summary>
        /// ログを整形した結果の文字列を取得するコアメソッド。
        /// </summary>
        /// <param name="devLogs">変換対象のコンテナ。</param>
        /// <param name="codeSelector">文字コード選択処理。</param>
        /// <param name="isAppendCode">文字コードを付加するか。</param>
        /// <returns>整形した汎用文字列。</returns>
        private string FormatCore(IEnumerable<FileConversionLogContainer> devLogs, Predicate<string> codeSelector, bool isAppendCode = true)
        {
            var sb = new StringBuilder();

            if (codeSelector != null)
            {
                foreach (var l in devLogs)
                {
                    if (l.Logs != null)
                    {
                        // Entries with a null or empty code are never selected, whatever the
                        // predicate.
                        var selected = l.Logs.Where(l2 => !string.IsNullOrEmpty(l2.Code) && codeSelector(l2.Code)).ToList();
                        if (selected.Count > 0)
                        {
                            // Sorting happens in place on the filtered copy, leaving the
                            // container's own list in its original order.
                            selected.Sort(Utilities.ConversionLogComparer.Default);

                            // A container with a non-negative file number gets a header line, and
                            // its entries are indented two levels. A negative number, such as the
                            // -1 set by FileConversionLogContainer's parameterless constructor,
                            // prints the entries one level deep with no header.
                            if (0 <= l.FileNo)
                            {
                                var numbering = string.Format(Constants.Default.MarkingFileNoFormat, l.FileNo);
                                // A null file name is shown as the unset-data placeholder.
                                var name = l.FileName ?? FileConversionLogFormatter.EmptySetting;
                                var container = FileConversionLogFormatter.TabSpace + string.Format(Constants.Default.FileConversionLogFormat1, numbering, name);
                                sb = sb.AppendLine(container);

                                foreach (var l2 in selected)
                                {
                                    sb = sb.Append(FileConversionLogFormatter.TabSpace).Append(FileConversionLogFormatter.TabSpace);
                                    sb = isAppendCode ? sb.Append(string.Format(Constants.Default.FileConversionLogFormat2, l2.Code, l2.OldNames))
                                        : sb.Append(string.Format(Constants.Default.FileConversionLogFormat4, l2.OldNames));
                                    sb = sb.AppendLine();
                                }
                            }
                            else
                            {
                                foreach (var l2 in selected)
                                {
                                    sb = sb.Append(FileConversionLogFormatter.TabSpace);
                                    sb = isAppendCode ? sb.Append(string.Format(Constants.Default.FileConversionLogFormat2, l2.Code, l2.OldNames))
                                         : sb.Append(string.Format(Constants.Default.FileConversionLogFormat4, l2.OldNames));
                                    sb = sb.AppendLine();
                                }
                            }
                        }
                    }
                }
            }

            return sb.ToString();
        }
    }
}
