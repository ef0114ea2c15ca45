using LmCore.Utility;
using ResourceKeys = LmData.Properties.Resources;

namespace LmCore.MarkerUnitInfo {
    /// <summary>
    /// LD半導体レーザーモジュールの励起方式を表す型です。
    /// </summary>
    public enum LaserPumpType {

        /// <summary>
        /// 存在しない状態を表します。
        /// </summary>
        [LocalizedEnumDisplayName(nameof(ResourceKeys.NonePumpName))]
        None = 0,

        /// <summary>
        /// 直接励起を表します。
        /// </summary>
        [LocalizedEnumDisplayName(nameof(ResourceKeys.PumpingName))]
        Pumping,

        /// <summary>
        /// 間接励起を表します。
        /// </summary>
        [LocalizedEnumDisplayName(nameof(ResourceKeys.PumpedName))]
        Pumped,

        /// <summary>
        /// The pump follows a control signal (MOPA).
        /// </summary>
        ControlSignal,
    }
}
