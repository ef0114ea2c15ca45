using LmCore.MarkingData;

namespace Navi.ViewModels
{
    /// <summary>
    /// カウンタ設定
    /// </summary>
    public class CounterSettingInfo : FunctionSettingInfoBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CounterSettingInfo()
        {
        }
    }
}
