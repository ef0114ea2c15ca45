/*
 * Turns the user message of a MarkingDataFilterResults into the text shown on restore, mark-file
 * import, mark-file selection and load. Each builder returns an empty string when there is nothing
 * to show. Otherwise it wraps the message with a header or format from
 * StringHelper.GetErrorMessage and trims the result.
 */
using LmCore.MarkingData;
using System.Text;

namespace LmCore.Utility
{
    /// <summary>
    /// マーキングデータのフィルタの結果を
    /// 使用箇所ごとに整形するためのヘルパです。
    /// </summary>
    public class MarkingDataFilterResultsFormatter
    {
        /// <summary>
        /// 復元時に使用するメッセージを構築します。
        /// </summary>
        public static string BuildForRestore(MarkingDataFilterResults filterResults)
        {
            string build(string body)
            {
                // The header from key E2057 goes on its own line above the body, and the final
                // Trim strips leading and trailing whitespace from the whole text.
                return new StringBuilder()
                    .AppendLine(StringHelper.GetErrorMessage("E2057"))
                    .Append(body)
                    .ToString()
                    .Trim();
            }

            if (!TryTakeMessage(filterResults, out var msg))
            {
                return string.Empty;
            }

            return build(msg);
        }

        /// <summary>
        /// マークファイルのインポート時に使用するメッセージを構築します。
        /// </summary>
        public static string BuildForMarkFileImport(MarkingDataFilterResults filterResults, string fileName)
        {
            string build(string body)
            {
                // Same layout as BuildForRestore, with key E2058 and the file name passed as the
                // message argument.
                return new StringBuilder()
                    .AppendLine(StringHelper.GetErrorMessage("E2058", fileName))
                    .Append(body)
                    .ToString()
                    .Trim();
            }

            if (!TryTakeMessage(filterResults, out var msg))
            {
                return string.Empty;
            }

            return build(msg);
        }

        /// <summary>
        /// マークファイルの選択時に使用するメッセージを構築します。
        /// </summary>
        public static string BuildForMarkFileSelect(MarkingDataFilterResults filterResults)
        {
            string build(string body)
            {
                // Here the body is passed into the format resource instead of being appended after
                // a header line.
                return StringHelper.GetErrorMessage("RES_FileConversionMessageFormat_FileOpen", body).Trim();
            }

            if (!TryTakeMessage(filterResults, out var msg))
            {
                return string.Empty;
            }

            return build(msg);
        }

        /// <summary>
        /// マークファイルのロード時に使用するメッセージを構築します。
        /// </summary>
        public static string BuildForLoad(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return string.Empty;
            }

            // No header is added; the given message is only trimmed.
            return msg.Trim();
        }

        /// <summary>
        /// フィルタの結果からメッセージを取得します。
        /// </summary>
        private static bool TryTakeMessage(MarkingDataFilterResults filterResults, out string msg)
        {
            if (filterResults == null)
            {
                msg = string.Empty;
                return false;
            }

            // A null UserMessage becomes an empty string, so msg is never null, and both null and
            // empty count as having no message.
            msg = filterResults.UserMessage ?? string.Empty;
            return !string.IsNullOrEmpty(msg);
        }
    }
}
