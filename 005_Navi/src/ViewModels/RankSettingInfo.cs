using System.ComponentModel;

using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;


namespace Navi.ViewModels
{
    /// <summary>
    /// ランク設定情報の定義を表すクラスです。
    /// </summary>
    [Localizable(false)]
    public class RankSettingInfo : FunctionSettingInfoBase
    {
        /// <summary>
        /// <see cref="RankSettingInfo"/>クラスのインスタンスを初期化します。
        /// </summary>
        public RankSettingInfo()
        {
        }
    }
}
