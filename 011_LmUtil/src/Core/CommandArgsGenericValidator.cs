/*
 * Validates command arguments that several commands share: marking file numbers, file number
 * patterns and file paths. Each method returns a ResultCode and passes the parsed or resolved
 * value through an out parameter, which is assigned even when validation fails.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using LmCore;
using LmCore.Session;
using LmCore.Utility;

namespace LmUtil.Core
{
    /// <summary>
    /// コマンドで指定された引数が固有値ではない汎用的なケースの検証を行う。
    /// </summary>
    internal static class CommandArgsGenericValidator
    {
        /// <summary>
        /// The longest file number text accepted; numeric patterns are also padded with zeros to
        /// this width.
        /// </summary>
        private const int MarkFileNoMaxTextLength = 4;

        /// <summary>
        /// Text longer than 4 characters gives ParameterError before any parsing, as does
        /// non-numeric text. A number outside FirstMarkingFileNo..LastMarkingFileNo gives
        /// ParameterOutOfRange. In all three cases fileNo stays -1. Null is treated as an empty
        /// string, which fails parsing.
        /// </summary>
        internal static ResultCode ValidateMarkFileNo(string text, out int fileNo)
        {
            text = text ?? string.Empty;

            fileNo = -1;

            if (MarkFileNoMaxTextLength < text.Length)
            {
                // 5桁以上はNG
                return ResultCode.ParameterError;
            }

            int no;
            if (int.TryParse(text, out no))
            {
                if ((LmFileSpec.FirstMarkingFileNo > no) || (LmFileSpec.LastMarkingFileNo < no))
                {
                    // first～last以外はNG
                    return ResultCode.ParameterOutOfRange;
                }
            }
            else
            {
                return ResultCode.ParameterError;
            }

            fileNo = no;
            return ResultCode.OK;
        }

        /// <summary>
        /// A numeric pattern must lie in the marking file number range; any other pattern is
        /// accepted only if it contains * or ?.
        /// </summary>
        internal static ResultCode ValidateMarkFileNoPatternText(string pattern, out Regex regex)
        {
            pattern = pattern ?? string.Empty;

            regex = null;

            if (MarkFileNoMaxTextLength < pattern.Length)
            {
                // 5桁以上はNG
                return ResultCode.ParameterError;
            }

            // 数字or"?"or　"*"のいずれかであるか検証。（記号をいれたらエラー）
            int apartNo;
            if (int.TryParse(pattern, out apartNo))
            {
                // fileには使われない範囲の数値はNG
                if ((LmFileSpec.FirstMarkingFileNo > apartNo) || (LmFileSpec.LastMarkingFileNo < apartNo))
                {
                    return ResultCode.ParameterOutOfRange;
                }
            }
            else
            {
                if (!pattern.Contains("*") && !(pattern.Contains("?")))
                {
                    // 記号入りでNG
                    return ResultCode.ParameterError;
                }
            }

            // ファイル番号のパターン文字列に対して"*"のっている場合は正規表現化して汎用的なパターン文字列にする
            // 何も記号がない場合は指定の数値の文字列に対する完全一致判定にする
            if (pattern.Contains("*"))
            {
                // Escaping first keeps every character literal except the wildcards replaced
                // below. With *, the text is anchored at both ends: 1* becomes ^1\*$ and then
                // ^1.*$. Without *, it is zero-padded to 4 characters and left unanchored: 1?
                // becomes 001\? and then 001., and 12 becomes 0012.
                pattern = "^" + (Regex.Escape(pattern)) + "$";
            }
            else
            {
                // 4桁以下であることは直前で検証済み
                pattern = Regex.Escape(pattern.PadLeft(MarkFileNoMaxTextLength, '0'));
            }

            // 記号を正規表現の記号に置き換え
            pattern = (pattern.Replace("\\?", ".")).Replace("\\*", (".*"));

            // 正規表現オブジェクトを生成
            regex = new Regex(pattern);

            return ResultCode.OK;
        }
        /// <summary>
        /// Environment variables are expanded into resolved. If resolved names an existing
        /// directory, isDirectory is set and writability is checked for defaultFileName inside it,
        /// while resolved keeps the directory path. Otherwise resolved itself must be a writable
        /// file path. A failed check gives FailedSavingFile.
        /// </summary>
        internal static ResultCode ValidateDirectoryOrFilePath(string path, string defaultFileName, out string resolved, out bool isDirectory)
        {
            resolved = WinFilePath.ExpandEnvironmentVariables(path);

            isDirectory = false;

            string filePath = resolved;
            bool? dir = WinFileSystemHelper.PathIsDirectory(resolved);
            if ((null != dir) && dir.Value)
            {
                isDirectory = true;
                filePath = Path.Combine(resolved, defaultFileName);
            }

            if (false == WinFilePath.IsWritableFilePath(filePath))
            {
                return ResultCode.FailedSavingFile;
            }

            return ResultCode.OK;
        }

        /// <summary>
        /// Readability is checked on the expanded path, giving FileNotExist on failure. The
        /// extension is checked on path as passed in, giving FileNameError.
        /// </summary>
        internal static ResultCode ValidateReadingMarkFilePath(string path, NaviFileType[] supportedFileTypes, out string resolved)
        {
            resolved = WinFilePath.ExpandEnvironmentVariables(path);

            if (false == WinFilePath.IsReadableFilePath(resolved))
            {
                return ResultCode.FileNotExist;
            }

            if (false == supportedFileTypes.IsValidExtension(path))
            {
                return ResultCode.FileNameError;
            }

            return ResultCode.OK;
        }
    }
}
