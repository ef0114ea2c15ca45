/*
 * Exposes one settable pulse width value for laser settings.
 */
namespace LmCore.MarkingData
{
    public interface ILaserSettingInfo
    {
        /// <summary>パルス幅の最小値または最大値を取得または設定</summary>
        int PulseWidth { get; set; }
    }
}
