using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// アクセス権設定のコンバーター
    /// </summary>
    internal class AccessAuthoritySettingConverter : SortedPropertyConverter
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public AccessAuthoritySettingConverter()
            : base()
        {
        }

    }
}
