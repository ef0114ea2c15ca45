/*
 * Reads two DXF header variables from text with regular expressions, treating null text as empty:
 * the number after AC in $ACADVER, and an Encoding built from the code page in $DWGCODEPAGE, with
 * EncodingBox.SJIS as the fallback.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using LmCore.Utility;

namespace LmVect.LogoConv
{
    /// <summary>
    /// DXFファイルのヘッダ変数を読みます。
    /// </summary>
    internal static class DxfHelper
    {
        /// <summary>
        /// $ACADVER（例: AC1021）の番号を返します。無い場合は 0。
        /// </summary>
        internal static int GetAcadVer(string dxfText)
        {
            // The name must be followed by group code 1 on the next line and the value on the line
            // after; e.g. AC1021 yields 1021.
            var m = Regex.Match(dxfText ?? string.Empty, @"\$ACADVER\s*\r?\n\s*1\s*\r?\n\s*AC(\d+)");
            return m.Success ? int.Parse(m.Groups[1].Value) : 0;
        }

        /// <summary>
        /// $DWGCODEPAGE（例: ANSI_932）のコードページのエンコーディングを返します。
        /// 無い場合や扱えないコードページは Shift-JIS とします。
        /// </summary>
        internal static Encoding DetermineEncoding(string dxfText)
        {
            var m = Regex.Match(dxfText ?? string.Empty, @"\$DWGCODEPAGE\s*\r?\n\s*3\s*\r?\n\s*ANSI_(\d+)");
            if (m.Success)
            {
                try
                {
                    // An unknown or unsupported code page number throws; the catch swallows it,
                    // and the method falls through to SJIS.
                    return Encoding.GetEncoding(int.Parse(m.Groups[1].Value));
                }
                catch (Exception e) when (e is ArgumentException || e is NotSupportedException)
                {
                }
            }
            return EncodingBox.SJIS;
        }
    }
}
