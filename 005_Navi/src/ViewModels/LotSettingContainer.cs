using LmCore.MarkingData;

namespace Navi.ViewModels
{
    /// <summary>
    /// ロット設定
    /// </summary>
    public class LotSettingContainer : FunctionSettingContainerBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LotSettingContainer()
            : base(SettingType.FunctionLotSetting)
        {
        }
    }
}
