/*
 * Represents one XML-serializable entry describing how a value changed between the source and
 * converted files. The static factories build an entry from either a ready code or a result value,
 * format names and values through FileConversionLogFormatter, and reject an entry without old
 * names. Result values are turned into codes with the CodePrefixes table, whose offsets split the
 * result numbers into failed, changed and replaced ranges of 100.
 */
using System;
using System.Collections.Generic;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;
using System.Xml.Serialization;

namespace LmCore.Conversion
{
    /// <summary>
    /// 変換前後ファイルの差分情報を表す。
    /// </summary>
    public class FileConversionLog
    {
        static FileConversionLog()
        {
            // Each tuple pairs a code prefix with the offset subtracted from a result's numeric
            // value, and ConvertToCode tries them in this order.
            CodePrefixes = new List<Tuple<string, int>>
            {
                Tuple.Create(Constants.Default.ConversionLogKindFailed, 0),
                Tuple.Create(Constants.Default.ConversionLogKindChanged, 100),
                Tuple.Create(Constants.Default.ConversionLogKindReplaced, 200),
            };
        }

        internal static readonly List<Tuple<string, int>> CodePrefixes;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FileConversionLog()
        {
        }

        /// <summary>
        /// 指定したデータ、プロパティ名、集約オプションから下位互換で出力するログを作る際に使うファクトリ。
        /// </summary>
        /// <param name="result">変換結果。</param>
        /// <param name="oldNames">互換前プロパティ名セット。</param>
        /// <param name="newNames">互換後プロパティ名セット。</param>
        /// <param name="oldValue">互換前の値。</param>
        /// <param name="newValue">互換後の値。</param>
        /// <returns>下位互換ログ。</returns>
        public static FileConversionLog Create(FileConversionResults result, string[] oldNames, string[] newNames = null, object oldValue = null, object newValue = null)
        {
            // This overload always uses the Nothing detail for the last part of the code.
            var code = ConvertToCode(result, FileConversionResultDetails.Nothing);
            return Create(code, oldNames, newNames, oldValue, newValue);
        }

        /// <summary>
        /// 指定したコード、プロパティ名、集約オプションから下位互換で出力するログを作る際に使うファクトリ。
        /// </summary>
        /// <param name="code">ログの文字コード。</param>
        /// <param name="oldNames">互換前プロパティ名セット。</param>
        /// <param name="newNames">互換後プロパティ名セット。</param>
        /// <param name="oldValue">互換前の値。</param>
        /// <param name="newValue">互換後の値。</param>
        /// <returns>下位互換ログ。</returns>
        public static FileConversionLog Create(string code, string[] oldNames, string[] newNames = null, object oldValue = null, object newValue = null)
        {
            var log2 = new FileConversionLog
            {
                Code = code,
                OldNames = FileConversionLogFormatter.FormatDisplayNames(oldNames),
                NewNames = FileConversionLogFormatter.FormatDisplayNames(newNames),
                OldValue = FileConversionLogFormatter.FormatValue(oldValue),
                NewValue = FileConversionLogFormatter.FormatValue(newValue),
            };

            // Names are joined after blank entries are dropped, so a null array, or one holding
            // only empty or whitespace strings, throws here.
            if (string.IsNullOrEmpty(log2.OldNames))
                throw new ArgumentException($"{nameof(oldNames)}は空以外でなければならない。", nameof(oldNames));

            return log2;
        }

        /// <summary>
        /// コードを取得または設定する。
        /// </summary>
        [XmlAttribute("code")]
        public string Code { get; set; }

        /// <summary>
        /// 互換前プロパティ名セットを取得または設定する。
        /// </summary>
        /// <remarks>
        /// 複数項目がある場合はシリアライズ時にはカンマ区切りでシリアライズするので注意。
        /// </remarks>
        [XmlElement("OldNames")]
        public string OldNames { get; set; }

        /// <summary>
        /// 互換後プロパティ名セットを取得または設定する。
        /// </summary>
        /// <remarks>
        /// 複数項目がある場合はシリアライズ時にはカンマ区切りでシリアライズするので注意。
        /// </remarks>
        [XmlElement("NewNames")]
        public string NewNames { get; set; }

        /// <summary>
        /// 互換前の値を取得または設定する。
        /// </summary>
        /// <remarks>
        /// 複数項目がある場合はシリアライズ時にはカンマ区切りでシリアライズするので注意。
        /// </remarks>
        [XmlElement("OldValue")]
        public string OldValue { get; set; }

        /// <summary>
        /// 互換後の値を取得または設定する。
        /// </summary>
        /// <remarks>
        /// 複数項目がある場合はシリアライズ時にはカンマ区切りでシリアライズするので注意。
        /// </remarks>
        [XmlElement("NewValue")]
        public string NewValue { get; set; }

        /// <summary>
        /// 文字列表現を取得する。
        /// </summary>
        /// <returns>文字列表現。</returns>
        public override string ToString()
        {
            // Null fields are joined as empty strings, leaving consecutive separators.
            return string.Join(", ", this.Code, this.OldNames, this.NewNames, this.OldValue, this.NewValue);
        }

        /// <summary>
        /// ログの結果とそのプロパティとなる情報から文字コードを生成する。
        /// </summary>
        /// <param name="result">結果。</param>
        /// <param name="detail">詳細。</param>
        /// <returns>文字コード。</returns>
        private static string ConvertToCode(FileConversionResults result, FileConversionResultDetails detail)
        {
            // A Nothing result yields an empty code. FileConversionLogFormatter.FormatCore skips
            // entries with an empty code, so such entries never reach the formatted text.
            if (result != FileConversionResults.Nothing)
            {
                var primary = string.Empty;
                var secondary = string.Empty;
                var value = Convert.ToInt32(result);

                foreach (var p in CodePrefixes)
                {
                    var prefix = p.Item1;
                    var offset = p.Item2;
                    var sub = value - offset;
                    // Only differences of 1 to 99 match, giving a two-digit secondary part.
                    // Example: result value 105 gives 105 against offset 0, which is too large,
                    // then 5 against offset 100, so the code is the changed prefix, then 05, then
                    // the detail. A value of 100, 200, or 300 and above matches no prefix, and the
                    // code then holds only the detail digits.
                    if (0 < sub && sub < 100)
                    {
                        primary = prefix;
                        secondary = sub.ToString("D2");
                        break;
                    }
                }

                // The detail's numeric value is padded to at least two digits.
                var tertiary = Convert.ToUInt32(detail).ToString("D2");
                return primary + secondary + tertiary;
            }

            return string.Empty;
        }
    }
}
