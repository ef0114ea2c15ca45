/*
 * Small helpers for fixed-size string and byte fields: padding, decoding with a character limit,
 * truncation, and NUL terminators.
 */
using System;
using System.Text;
using LmCore.Utility;
using System.Diagnostics.CodeAnalysis;

namespace LmConv.Common
{
    internal static class OriginalFileUtil
    {
        internal static Int32 RoundTo4ByteBoundary(Int32 value)
        {
            if (0 != (value & 0x03))
            {
                // Rounds up to a multiple of 4: 5 becomes 8, while 8 stays 8.
                value = (value + 0x04) & ~0x03;
            }
            return value;
        }

        internal static String GetString(Byte[] bytes, UInt16 strLength, Encoding encoding)
        {
            ThrowIf.Null(encoding, nameof(encoding));

            if (bytes == null) { return String.Empty; }

            //[IMPORTANT]
            //バイト数と文字列長文字が一致しなければならない。

            var str = (encoding.GetString(bytes) ?? String.Empty); // 文字列取得
            // Decodes the whole array, keeps at most strLength characters, then drops trailing
            // NULs. For example, the decoded characters A, B, NUL, NUL with strLength 3 give AB.
            var length = Math.Max(0, Math.Min(str.Length, strLength)); // 取得できた文字列長をはみ出さない
            return str.Substring(0, length).TrimEnd('\0'); // strLength文字分の文字列を得る
        }

        internal static String Substring(String str, Int32 charLength)
        {
            // Null strings and strings no longer than charLength come back unchanged.
            if (!String.IsNullOrEmpty(str) && (str.Length > charLength))
            {
                return str.Substring(0, charLength);
            }
            return str;
        }

        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms, MessageA1", MessageId = "NullTerm", Justification = "変更しない")]
        internal static String TrimNullTerm(String str)
        {
            if (String.IsNullOrEmpty(str)) { return str; }

            return str.TrimEnd('\0');
        }

        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms, MessageA1", MessageId = "NullTerm", Justification = "変更しない")]
        internal static String AppendNullTerm(String str)
        {
            // A null input yields a string holding just one NUL.
            return new StringBuilder(str ?? String.Empty).Append('\0').ToString();
        }

        internal static Byte[] GetBytes(Array source, Int32 dstByteCount)
        {
            var srcByteCount = Buffer.ByteLength(source);
            var bytes = new Byte[dstByteCount];
            // Copies the raw bytes of a primitive array into a new array of exactly dstByteCount
            // bytes. The copy is truncated if too long, or left with zeros at the end if too
            // short.
            Buffer.BlockCopy(source, 0, bytes, 0, Math.Min(srcByteCount, dstByteCount));
            return bytes;
        }
    }
}
