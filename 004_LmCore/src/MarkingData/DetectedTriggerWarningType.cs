using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines whether to issue a warning when a trigger is detected.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DetectedTriggerWarningType
    {
        /// <summary>
        /// EXISTENCE (0) is shown with the enable-warning text and NON_EXISTENCE (1) with the
        /// disable text, so the default enables warnings.
        /// </summary>
        [LocalizedEnumDisplayName("RES_InvalidTriggerWarningEnable")]
        EXISTENCE = 0,

        [LocalizedEnumDisplayName("RES_InvalidTriggerWarningDisable")]
        NON_EXISTENCE = 1,
    }
}
