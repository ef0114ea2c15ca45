/*
 * Turns command results, marker details and marker file listings into the text printed on the
 * console and written to the log. The result formatters choose between the command's own output
 * text and a coded OK/NG line built from ResultInfo.ToExitCode, so they depend on LogOutputResult
 * already being set by the log write. The listing formatters share one header builder and
 * fixed-width format strings whose column widths match the padded header labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LmConv.Utility;
using LmCore;
using LmCore.Session;
using LmCore.Utility;

namespace LmUtil.Core
{
    /// <summary>
    /// コンソール表示・ログ出力用のテキストを整形するクラスです。
    /// </summary>
    internal static class LmUtilTextFormatter
    {
        /// <summary>
        /// LmUtilのアプリケーションバージョン情報を整形します。
        /// </summary>
        /// <param name="appVersion">LmUtilのアプリケーションバージョン情報</param>
        /// <returns>整形済みの文字列[LmUtil Version *.*.*.*]</returns>
        internal static string FormatAppVersion(this AppVersion appVersion) =>
            string.Format("LmUtil Version {0}", appVersion.ToString(false));

        /// <summary>
        /// ヘルプファイルに存在しないオプション名が指定されていることを示すメッセージを整形します。
        /// </summary>
        /// <param name="optionName">未知のオプション名</param>
        /// <returns>整形済みの文字列[Unknown option name: "オプション名"]</returns>
        internal static string FormatUnknownOptionPrompt(string optionName) =>
            new StringBuilder()
                .AppendFormat("Unknown option name: \"{0}\"", optionName ?? string.Empty).AppendLine()
                .Append("To know available option names, try \"LmUtil /Help\".")
                .ToString();

        /// <summary>
        /// コマンドの終了コードを文字列で整形します。
        /// </summary>
        /// <param name="info">整形する情報を保持したコンテナ</param>
        /// <returns>整形済みの文字列表現</returns>
        internal static string FormatResultForConsole(this ResultInfo info)
        {
            if (info == null) return string.Empty;
            // With ConsoleTextWithExitCode set, the command's text, if any, is printed and the
            // coded line always follows it on its own line.
            if (info.OutputMode.HasFlag(ResultOutputMode.ConsoleTextWithExitCode))
            {
                var result = new StringBuilder();
                if (!string.IsNullOrEmpty(info.ConsoleOutputText))
                    result = result.AppendLine(info.ConsoleOutputText);
                return result
                    .Append(FormatExitCode(info)).ToString();
            }
            else if ((ResultCode.OK == info.Code &&
                    1 != info.LogOutputResult &&
                    !string.IsNullOrEmpty(info.ConsoleOutputText)))
            {
                // Otherwise the command's own text replaces the coded line only when the result is
                // OK, the log write did not fail (LogOutputResult is not 1) and there is text to
                // show; any other case falls through to the coded line.
                return info.ConsoleOutputText;
            }
            return FormatExitCode(info);
        }

        /// <summary>
        /// コマンドの実行結果をログ出力テキストに変換します。
        /// </summary>
        /// <param name="info">整形する情報を保持したコンテナ</param>
        /// <returns>整形済みの文字列</returns>
        internal static string FormatResultForLog(this ResultInfo info)
        {
            if (null == info) return string.Empty;
            // Same choice as the console path, using the log text; the ConsoleTextWithExitCode
            // flag plays no part here.
            if (ResultCode.OK == info.Code &&
                1 != info.LogOutputResult &&
                !string.IsNullOrEmpty(info.LogOutputText))
                return info.LogOutputText;
            return FormatExitCode(info);
        }

        private static string FormatExitCode(this ResultInfo info)
        {
            // ToExitCode puts the log flag in front of the code padded to three digits, and
            // padding to four here keeps the width fixed: a code worth 12 gives 12 and prints
            // NG(0012) after a good log write, and 1012, printed NG(1012), after a failed one.
            int exitCode = info.ToExitCode();
            string paddedCode = exitCode.ToString().PadLeft(4, '0');
            // An OK code prints plain OK only when the exit code is zero; a nonzero one, such as
            // an OK whose log write failed, prints OK with the padded number.
            if (ResultCode.OK == info.Code)
                return 0 == exitCode ? "OK" : (0 != exitCode ? string.Format("OK({0})", paddedCode) : string.Empty);
            else
                return string.Format("NG({0})", paddedCode);
        }

        /// <summary>
        /// マーキングレーザーの情報を整形します。
        /// </summary>
        /// <param name="marker">LmUtilによって利用されるマーキングレーザー</param>
        /// <returns>整形済みの文字列</returns>
        internal static string FormatMarkerInfo(this LmUtilLaserMarker marker)
        {
            // Nothing is printed unless a connected marker exposes system info; missing individual
            // values print as empty after their label.
            if (null == marker || !marker.IsConnecting) return string.Empty;
            var info = marker.UserEnvironment?.SystemInfoSetting;
            if (null == info) return string.Empty;
            return new StringBuilder()
                .AppendFormat("Model        : {0}", info.ModelType ?? string.Empty).AppendLine()
                .AppendFormat("Serial Number: {0}", marker.SerialNumber ?? string.Empty).AppendLine()
                .AppendFormat("Version      : {0}", info.MainVersion ?? string.Empty).AppendLine()
                .AppendFormat("Name         : {0}", marker.MarkerName ?? string.Empty)
                .ToString();
        }

        /// <summary>
        /// レーザーマーカーに登録されている加工データの一覧情報を整形します。
        /// </summary>
        /// <param name="list">整形するデータリスト</param>
        /// <returns>整形済みの文字列</returns>
        internal static string FormatMarkingFileList(this IEnumerable<LmFileInfo> list)
        {
            // Each label is padded to its column width plus two spaces: "No.   " is 6 for D4, the
            // date label is 21 for the 19-character timestamp, and the size label is 13 for the
            // right-aligned width of 11.
            string[] header = new[]
            {
                "No.   ",
                "Change date          ",
                "Size (byte)  ",
                "File name",
            };
            StringBuilder result = new StringBuilder().AppendLine(FormatHeader(header));
            string format = "{0:D4}  {1:yyyy-MM-dd HH:mm:ss}  {2,11}  {3}";
            foreach (var item in list)
            {
                result = result
                    .AppendFormat(format, item.Fileno, item.DateModified, item.FileSize, item.Filename)
                    .AppendLine();
            }
            return result.ToString();
        }

        /// <summary>
        /// レーザーマーカーに登録されている画像/フォントデータの一覧情報を整形します。
        /// </summary>
        /// <param name="list">整形するデータリスト</param>
        /// <returns>整形済みの文字列</returns>
        internal static string FormatGraphicFileList(this IEnumerable<LmFileInfo> list)
        {
            string[] header = new[]
            {
                "Change date          ",
                "Size (byte)  ",
                "File name",
            };
            StringBuilder result = new StringBuilder().AppendLine(FormatHeader(header));
            string format = "{0:yyyy-MM-dd HH:mm:ss}  {1,11}  {2}";
            foreach (var item in list)
            {
                // Shows the name from BuildPublicFileName rather than the stored Filename.
                var visibleFileName = LmUtilResourceFileUtil.BuildPublicFileName(item);
                result = result
                    .AppendFormat(format, item.DateModified, item.FileSize, visibleFileName)
                    .AppendLine();
            }
            return result.ToString();
        }

        /// <summary>
        /// レーザーマーカーに登録されている文字フォントデータの一覧情報を整形します。
        /// </summary>
        /// <param name="list">整形するデータリスト</param>
        /// <returns>整形済みの文字列</returns>
        internal static string FormatFontFileList(this IDictionary<int, LmFileInfo> list)
        {
            // Rows are keyed by display order so they print in that order whatever the input
            // dictionary's order; two slots with the same display order make Add throw
            // ArgumentException.
            var orders = new SortedDictionary<int, (string displayName, LmFileInfo info)>();
            foreach (KeyValuePair<int, LmFileInfo> pair in list)
            {
                var slotKey = FontSlot.ConvertToDisplayName(FontSlot.ConvertToSlotKey(pair.Key));
                int order = FontSlot.ConvertToDisplayOrder(slotKey);
                orders.Add(order, (slotKey, pair.Value));
            }

            string[] header = new[]
            {
                "Slot  ",
                "Change date          ",
                "Size (byte)  ",
                "File name",
            };
            StringBuilder result = new StringBuilder().AppendLine(FormatHeader(header));
            // Slot name left-aligned in 4 characters, matching the 6-character "Slot  " label.
            string format = "{0,-4}  {1:yyyy-MM-dd HH:mm:ss}  {2,11}  {3}";
            foreach (var pair in orders.Values)
            {
                string slotKey = pair.displayName;
                LmFileInfo item = pair.info;
                // Font files are listed without their extension.
                string fileName = PathHelper.GetFileNameWithoutExtension(item.Filename);
                result = result
                    .AppendFormat(format, slotKey, item.DateModified, item.FileSize, fileName)
                    .AppendLine();
            }
            return result.ToString();
        }

        /// <summary>
        /// Concatenates the labels into one heading line and adds a rule; callers pass the result
        /// to AppendLine, so an empty line follows the rule before the first row.
        /// </summary>
        private static string FormatHeader(this IEnumerable<string> items) =>
            new StringBuilder()
                .AppendLine(items.Aggregate((partial, item) => partial + item))
                .AppendLine("===============================================================================")
                .ToString();

        /// <summary>
        /// 計算して得られたハッシュ値を整形します。
        /// </summary>
        /// <param name="hashOfLmFile">LM上のファイルについて計算して得られたハッシュ値</param>
        /// <param name="hashOfPcFile">PC上のファイルについて計算して得られたハッシュ値</param>
        /// <returns>整形済みの文字列</returns>
        internal static string FormatHash(byte[] hashOfLmFile, byte[] hashOfPcFile)
        {
            // Each byte becomes two lowercase hex digits, e.g. 10 becomes 0a, so a 16-byte MD5
            // digest gives 32 characters; the builder is sized for that up front.
            string toHexString(byte[] hash)
            {
                var hex = new StringBuilder(hash.Length * 2);
                return hash.Aggregate(hex, (partial, item) => partial.AppendFormat("{0:x2}", item)).ToString();
            }
            return new StringBuilder()
                .AppendFormat("MD5 hash of the file in LM: {0}", toHexString(hashOfLmFile)).AppendLine()
                .AppendFormat("MD5 hash of the file in PC: {0}", toHexString(hashOfPcFile)).AppendLine()
                .ToString();
        }

        /// <summary>
        /// 復元成功メッセージを整形します。
        /// </summary>
        /// <returns>整形済みの文字列</returns>
        internal static string FormatRestoreSuccessMessage() =>
            "For the configuration changes made to this program, restart the laser marker." +
            Environment.NewLine;
    }
}
