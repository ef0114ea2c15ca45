using LmCore.MarkingData;

namespace Navi.ViewModels
{
    /// <summary>
    /// カウンタ設定
    /// </summary>
    public class CounterSettingContainer : FunctionSettingContainerBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CounterSettingContainer()
            : base(SettingType.FunctionCounterSetting)
        {
        }
    }
}
