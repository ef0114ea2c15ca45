using System.Linq;
using System.Windows;

namespace Navi.Utilities
{
    /// <summary>
    /// メッセージ キーからメッセージ ボックスのアイコンを決めます。
    /// </summary>
    internal static class MessageIconHelper
    {
        /// <summary>
        /// メッセージのアイコンを取得します。確認を求めるメッセージ (Confirm…, Ask…) は
        /// <see cref="MessageBoxImage.Question"/>、エラー コード (E と数字) は
        /// <see cref="MessageBoxImage.Warning"/>、それ以外はアイコンなしです。
        /// </summary>
        /// <param name="messageKey">メッセージ キー (リソース名またはエラー コード)</param>
        /// <returns>アイコン</returns>
        internal static MessageBoxImage GetMessgeIcon(string messageKey)
        {
            if (string.IsNullOrEmpty(messageKey))
            {
                return MessageBoxImage.None;
            }
            if (messageKey.StartsWith("Confirm") || messageKey.StartsWith("Ask"))
            {
                return MessageBoxImage.Question;
            }
            if (messageKey.Length > 1 && messageKey[0] == 'E' && messageKey.Skip(1).All(char.IsDigit))
            {
                return MessageBoxImage.Warning;
            }
            return MessageBoxImage.None;
        }
    }
}
