using System.ComponentModel;

namespace LmCore.Utility
{
    /// <summary>
    /// OSCエラーログProperty型コンバーター
    /// </summary>
    public class OscillatorErrorLogConverter : TypeConverter
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OscillatorErrorLogConverter()
        {
        }
    }
}
