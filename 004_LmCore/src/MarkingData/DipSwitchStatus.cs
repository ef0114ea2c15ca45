using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines the status of dip switch.
    /// </summary>
    public enum DipSwitchStatus
    {
        /// <summary>
        /// OFF is 0 and ON is 1, so the value reads as a bit.
        /// </summary>
        [FixedEnumDisplayName("OFF", false)]
        OFF = 0,

        [FixedEnumDisplayName("ON", false)]
        ON = 1,
    }
}
