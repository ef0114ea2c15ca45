/*
 * Null-safe readers for GeneralSetting: the auto-focus mode with Unused as the fallback, and a
 * range check for a displacement.
 */
using LmCore.MarkingData;

namespace LmCore.Utility
{
    public static class GeneralSettingExtensionMethods
    {
        public static AutoFocusType GetAutoFocus(this GeneralSetting setting)
        {
            if (null != setting)
            {
                return EnumHelper.ConvertToEnum(setting.AutoFocus, AutoFocusType.Unused);
            }

            return AutoFocusType.Unused;
        }

        public static bool IsValidDisplacement(this GeneralSetting setting, int displacement)
        {
            if (null != setting)
            {
                // Both bounds are inclusive: with limits -10 and 10, a displacement of 10 passes
                // and 11 fails.
                return ((setting.LowerValidDisplacement <= displacement) && (displacement <= setting.UpperValidDisplacement));
            }

            return false;
        }
    }
}
