using System;

namespace DeleteUserData.Utility
{
    /// <summary>
    /// 前提条件チェック
    /// </summary>
    /// <remarks>
    /// このクラスは静的クラスであり、外部から生成できません。
    /// </remarks>
    public static class ThrowIf
    {
        /// <summary>
        /// 引数がnull指定でないかを確認する。
        /// </summary>
        /// <typeparam name="TType">引数の型</typeparam>
        /// <param name="arg">引数</param>
        /// <param name="parameterName">引数名</param>
        /// <exception cref="ArgumentNullException">引数がnullです。</exception>
        public static void Null<TType>(TType arg, string parameterName) where TType : class
        {
            if (null == arg)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        /// <summary>
        /// 引数がnullまたは空文字でないかを確認する。
        /// </summary>
        /// <param name="arg">引数</param>
        /// <param name="parameterName">引数名</param>
        /// <exception cref="ArgumentException">引数がnullまたは空文字です。</exception>
        public static void NullOrEmpty(string arg, string parameterName)
        {
            if (string.IsNullOrEmpty(arg))
            {
                string argumentDescription = string.Format("{0} is null or empty.", parameterName);
                throw new ArgumentException(argumentDescription, parameterName);
            }
        }
    }
}
