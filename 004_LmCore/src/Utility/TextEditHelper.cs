/*
 * String helpers for handling lines of text. They split text into rows, flatten line breaks to a
 * configured symbol, find the longest row, join non-blank parts and unify line endings to CRLF.
 */
using System;
using System.Linq;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// テキストを編集するヘルパクラス
    /// </summary>
    public static class TextEditHelper
    {
        /// <summary>
        /// テキストを行単位の文字列配列に分割します。空行を含めるかどうか指定できます。
        /// </summary>
        /// <param name="text">テキスト</param>
        /// <param name="includeEmptyEntries">空行を含めるかどうか</param>
        /// <returns>行単位の文字列の配列</returns>
        public static string[] SplitIntoRows(this string text, bool includeEmptyEntries = true)
        {
            var options = includeEmptyEntries ? StringSplitOptions.None : StringSplitOptions.RemoveEmptyEntries;
            // CRLF is listed before CR and LF so that a Windows line break splits once instead of
            // leaving an extra empty row. Null text is treated as empty, which gives one empty
            // row, or no rows when empty entries are dropped.
            var newLines = new string[] { "\r\n", "\r", "\n" };
            return (text ?? string.Empty).Split(newLines, options);
        }

        /// <summary>
        /// 改行を1行テキスト向けのシンボルに変換するメソッドです。
        /// 変換ルールはConstantsファイル NewLineSymbol に依存します。
        /// </summary>
        /// <param name="text">テキスト</param>
        /// <returns>変換結果テキスト</returns>
        public static string ToSingleLine(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            // CRLF is replaced first so that each Windows break becomes one symbol. Replacing CR
            // and LF separately first would produce two symbols.
            var newLoines = new string[] { "\r\n", "\r", "\n" };
            string SingleLineText = text;

            foreach (var newLine in newLoines)
            {
                SingleLineText = SingleLineText.Replace(newLine, Constants.Default.NewLineSymbol);
            }
            return SingleLineText;
        }

        /// <summary>
        /// テキスト配列の最大文字数を計算した結果を取得します。
        /// </summary>
        /// <param name="rows">行単位テキスト配列</param>
        /// <returns>最大文字数</returns>
        public static int CalcMaxLength(string[] rows)
        {
            // Throws InvalidOperationException when rows is empty, because Max has no element to
            // return. A null row also throws.
            return rows.Max(r => r.Length);
        }

        /// <summary>
        /// 指定された区切り文字でテキスト配列を連結します。ただし、空文字/空行/nullは除外します。
        /// </summary>
        /// <param name="separator">区切り文字</param>
        /// <param name="texts">テキスト配列</param>
        /// <returns>連結結果</returns>
        public static string JoinIgnoreEmpty(string separator, params string[] texts)
        {
            // Whitespace-only entries are dropped as well as null and empty ones. For example,
            // separator ", " with "a", " ", null, "b" gives "a, b".
            return string.Join(separator, texts.Where(text => !string.IsNullOrWhiteSpace(text)));
        }

        /// <summary>
        /// 改行コードをWindows形式で統一します。
        /// </summary>
        /// <param name="text">テキスト</param>
        /// <returns>変換結果</returns>
        /// <remarks>
        /// <para>
        /// テキスト中の改行コードが「CRLF」「LF」「CR」のどの形式であっても、
        /// 「LF」を挟んでWindows標準の「CRLF」に変換することで統一します。
        /// </para>
        /// </remarks>
        public static string LinefeedUnify(this string text)
        {
            // The order matters. Collapsing CRLF to LF first keeps it from becoming two breaks
            // once CR is replaced. For example, "a\r\nb\rc" becomes "a\nb\nc" and then
            // "a\r\nb\r\nc". Null text throws.
            string converted = // CRLF でもLFでもCRでも、一旦LFに統一する
                               text.Replace("\r\n", "\n")
                               .Replace("\r", "\n")
                               .Replace("\n", "\r\n"); // LF を Windows標準の「CRLF」に変換
            return converted;
        }
    }
}
