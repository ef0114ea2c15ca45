/*
 * Extension and parsing helpers for IPAddress and PhysicalAddress. Comparison treats two nulls as
 * equal, and Copy builds a new IPAddress from the address bytes. The two parsers join a fixed
 * number of parts into text and return null when the count or the parse is wrong.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace LmCore.Utility
{
    /// <summary>
    /// IP, MACAddressのヘルパー
    /// </summary>
    public static class AddressHelper
    {
        /// <summary>
        /// IPAddressの比較拡張メソッド
        /// </summary>
        /// <param name="addrA">比較するIPAddress</param>
        /// <param name="addrB">比較するIPAddress</param>
        /// <returns>比較結果</returns>
        public static Boolean Compare(this IPAddress addrA, IPAddress addrB)
        {
            // Two nulls are equal; a null and a non-null address are not equal, and Equals is
            // called only when both are set.
            return (((addrA == null) && (addrB == null)) || ((addrA != null) && (addrB != null) && addrA.Equals(addrB)));
        }

        /// <summary>
        /// IPAddressのコピー拡張メソッド
        /// </summary>
        /// <param name="orig">コピーもとのIPAddress</param>
        /// <returns>コピーされたIPAddress</returns>
        public static IPAddress Copy(this IPAddress orig)
        {
            // 複製を作る。
            return ((orig == null) ? null : new IPAddress(orig.GetAddressBytes()));
        }

        /// <summary>
        /// IPAddressのパーステキスト
        /// </summary>
        /// <param name="data">解釈したいテキストの列</param>
        /// <typeparam name="T">文字列に変換できるデータ型</typeparam>
        /// <returns>IPアドレス</returns>
        public static IPAddress ParseIPAddress<T>(IEnumerable<T> data)
        {
            if ((data != null) && (4 == data.Count()))
            {
                // 解釈する文字列を区切り文字で連結
                var addrString = string.Join(".", data);

                // 解釈後の結果を返す、できなければnullとなる
                IPAddress addr; if (IPAddress.TryParse(addrString, out addr)) { return addr; }
            }

            // Null data, a wrong part count or a failed TryParse all end here.
            return null;
        }

        /// <summary>
        /// MACAddressのパーステキスト
        /// </summary>
        /// <param name="data">解釈したいテキストの列</param>
        /// <typeparam name="T">文字列に変換できるデータ型</typeparam>
        /// <returns>MACアドレス</returns>
        public static PhysicalAddress ParsePhysicalAddress<T>(IEnumerable<T> data)
        {
            // Exactly six parts are required; an integer part is written as two hex digits, e.g.
            // {0, 17, 34, 51, 68, 85} becomes "001122334455".
            if ((data != null) && (6 == data.Count()))
            {
                // 解釈する文字列を16進数で連結
                var addrString = string.Concat(data.Select((d) => string.Format("{0:X2}", d)));

                // 解釈後の結果を返す、できなければnullとなる
                try
                {
                    // Parse throws on text it cannot read; the empty catch turns that into the
                    // null return below.
                    return PhysicalAddress.Parse(addrString);
                }
                catch
                {
                }
            }

            return null;
        }
    }
}
