using LmCore.MarkingData;

namespace Navi.ViewModels
{
    /// <summary>
    /// 使用期限設定
    /// </summary>
    public class LimitDateSettingContainer : FunctionSettingContainerBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LimitDateSettingContainer()
            : base(SettingType.FunctionDateSetting)
        {
        }
    }
}
