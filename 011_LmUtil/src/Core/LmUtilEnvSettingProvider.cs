/*
 * Exposes the connected marker's user environment settings through the environment setting
 * provider interface. Each getter follows a null-conditional chain from the marker to its user
 * environment, and usually on to the Compatibility or MarkerActionSetting section. If any link is
 * missing, for example when no session is open and the marker has no environment manager, the
 * getter returns null instead of throwing. No values are cached, so every call reads the current
 * environment object.
 */
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmUtil.Core
{
    internal class LmUtilEnvSettingProvider : IEnvironmentSettingProvider
    {
        /// <summary>
        /// The marker is held by reference, so later session changes on it show up here; a null
        /// marker makes every getter return null.
        /// </summary>
        private readonly LmUtilLaserMarker _marker;

        internal LmUtilEnvSettingProvider(LmUtilLaserMarker marker)
        {
            _marker = marker;
        }

        public EastAsianFontOptions? GetDefaultEastAsianFont()
        {
            return _marker?.UserEnvironment?.Compatibility?.DefaultEastAsianFont;
        }

        public int? GetDefaultTextFontNumber()
        {
            return _marker?.UserEnvironment?.Compatibility?.DefaultTextFont;
        }

        public int? GetDefaultHumanReadableFontNumber()
        {
            return _marker?.UserEnvironment?.Compatibility?.DefaultHumanReadableFont;
        }

        public ASCIICode5C? GetASCIICode5COption()
        {
            return _marker?.UserEnvironment?.Compatibility?.ASCIICode5COption;
        }

        public ASCIICode60? GetASCIICode60Option()
        {
            return _marker?.UserEnvironment?.Compatibility?.ASCIICode60Option;
        }

        public ASCIICode7E? GetASCIICode7EOption()
        {
            return _marker?.UserEnvironment?.Compatibility?.ASCIICode7EOption;
        }

        public bool? GetAdjustCharacterWidth()
        {
            return _marker?.UserEnvironment?.Compatibility?.AdjustCharacterWidth;
        }

        public bool? GetUnspecifiedLogoFileWarning()
        {
            return _marker?.UserEnvironment?.Compatibility?.UnspecifiedLogoFileWarning;
        }

        public bool? GetIsEnableDXFPathCheck()
        {
            return _marker?.UserEnvironment?.Compatibility?.IsEnableDXFPathCheck;
        }

        /// <summary>
        /// Unlike the other flags, this value comes from MarkerActionSetting and not from
        /// Compatibility.
        /// </summary>
        public PlatformCompatibleMode? GetPlatformCompatibleMode()
        {
            return _marker?.UserEnvironment?.MarkerActionSetting?.PlatformCompatibleMode;
        }

        /// <summary>
        /// Returns a whole settings object from the environment, not a single Compatibility value,
        /// so a caller gets null only when the marker or its environment is missing.
        /// </summary>
        public EnvironmentSysOffsetSetting GetSystemOffsetSetting()
        {
            return _marker?.UserEnvironment?.EnvironmentSysOffsetSetting;
        }

        public SystemInfo GetSystemInfo()
        {
            return _marker?.UserEnvironment?.SystemInfoSetting;
        }

        public bool? GetIsEnableWarningNoMarkingData()
        {
            return _marker?.UserEnvironment?.Compatibility?.IsEnableWarningNoMarkingData;
        }

        public bool? GetIsDisableTriggerDistance()
        {
            return _marker?.UserEnvironment?.Compatibility?.IsDisableTriggerDistance;
        }
    }
}
