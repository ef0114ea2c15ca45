using System.ComponentModel;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// IPアドレス値タイプコンバーター
    /// </summary>
    public class ReadOnlyIpAddressConverter : TypeConverter
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ReadOnlyIpAddressConverter()
        {
        }
    }
}
