/*
 * Checks port numbers, given as int or ushort, against a single blocked port read from resources,
 * and checks that two ports differ. It produces the E2043 and E2044 messages for these two checks.
 */
using System;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 通信ポートの検証に関する機能を提供します。
    /// </summary>
    public static class PortValidator
    {
        /// <summary>
        /// 使用不可ポート番号
        /// </summary>
        private static readonly int BlockedPort = int.Parse(LmData.Properties.Resources.UnUsablePort);

        /// <summary>
        /// ポートが使用不可であるかどうかを検証します。
        /// </summary>
        /// <param name="obj">検証対象のポートを指定します。</param>
        /// <returns>使用不可である場合はtrue、それ以外の場合はfalseを返します。</returns>
        public static bool IsBlockedPort(object obj)
        {
            var value = ConvertToInt(obj);

            // A ushort is widened to int before the comparison, so 502 as an int and 502 as a
            // ushort are treated the same.
            return BlockedPort == value;
        }

        /// <summary>
        /// 使用不可ポートのための検証結果メッセージを作成します。
        /// </summary>
        /// <returns>使用不可ポートのための検証結果メッセージを返します。</returns>
        public static string BuildIsBlockedPortErrorMessage()
        {
            return StringHelper.GetErrorMessage("E2043", BlockedPort.ToString());
        }

        /// <summary>
        /// 2つのポート間の複合条件に対する検証を行います。
        /// </summary>
        /// <param name="obj1">１つめの検証対象のポートを指定します。</param>
        /// <param name="obj2">２つめの検証対象のポートを指定します。</param>
        /// <returns>2つのポートが重複している場合はエラーを設定したタプルを返します。</returns>
        public static (string, string) ValidatePortComplex(object obj1, object obj2)
        {
            var value1 = ConvertToInt(obj1);
            var value2 = ConvertToInt(obj2);
            var errName = "E2044";

            // When the ports differ, the code comes back with an empty message, so the caller can
            // clear the error under that code.
            if (value1 != value2)
            {
                return (errName, string.Empty);
            }

            // The message argument is the blocked port number, not the duplicated value.
            return (errName, StringHelper.GetErrorMessage(errName, BlockedPort.ToString()));
        }

        private static int ConvertToInt(object obj)
        {
            switch (obj)
            {
                case int i32: return i32;
                case ushort u16: return u16;
                // Any other type, including null or long, throws, so both public checks throw for
                // such inputs as well.
                default: throw new NotSupportedException();
            }
        }
    }
}
