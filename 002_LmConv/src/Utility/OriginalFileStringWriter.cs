/*
 * Sizes and writes string blocks for the original file format. Each block is the encoded text plus
 * room for a terminating \0, rounded up to a 4-byte multiple. The length methods compute the same
 * size the write methods emit, so a caller can put it in an element size before writing.
 */
using System;
using System.IO;
using System.Text;
using LmConv.Common;

namespace LmConv.Utility
{
    /// <summary>
    /// オリジナルフォーマットの要素に、終端 \0 付きで 4byte 境界まで詰めた文字列を書き込みます。
    /// <see cref="OriginalFileUtil.GetString"/> で読める形です。
    /// </summary>
    internal static class OriginalFileStringWriter
    {
        /// <summary>
        /// UTF-16 の文字列ブロック（(文字数 + 1) * 2 を 4byte 境界に切り上げ）のバイト数を返します。
        /// </summary>
        internal static Int32 GetUnicodeBlockLength(String str)
        {
            // Null counts as empty: (0+1)*2 = 2, rounded to 4. For "abcd", 10 rounds to 12.
            return OriginalFileUtil.RoundTo4ByteBoundary(((str ?? String.Empty).Length + 1) * 2);
        }

        /// <summary>
        /// ASCII の文字列ブロック（文字数 + 1 を 4byte 境界に切り上げ）のバイト数を返します。
        /// </summary>
        internal static Int32 GetAsciiBlockLength(String str)
        {
            return OriginalFileUtil.RoundTo4ByteBoundary((str ?? String.Empty).Length + 1);
        }

        internal static void WriteUnicodeBlock(BinaryWriter bw, String str)
        {
            // Encoding.Unicode gives 2 bytes per UTF-16 char, so the text always ends at least 2
            // bytes before the block does, leaving room for the terminator.
            var bytes = OriginalFileUtil.GetBytes(Encoding.Unicode.GetBytes(str ?? String.Empty), GetUnicodeBlockLength(str));
            bw.Write(bytes);
        }

        internal static void WriteAsciiBlock(BinaryWriter bw, String str)
        {
            // Encoding.ASCII writes one byte per char and turns non-ASCII chars into '?'.
            var bytes = OriginalFileUtil.GetBytes(Encoding.ASCII.GetBytes(str ?? String.Empty), GetAsciiBlockLength(str));
            bw.Write(bytes);
        }
    }
}
