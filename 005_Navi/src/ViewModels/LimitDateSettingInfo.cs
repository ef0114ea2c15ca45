using LmCore.MarkingData;

namespace Navi.ViewModels
{
    /// <summary>
    /// 使用期限設定
    /// </summary>
    public class LimitDateSettingInfo : FunctionSettingInfoBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LimitDateSettingInfo()
        {
        }
    }
}
