/*
 * Decides whether a function, identified by a FunctionLimitKeys value, is unavailable. A static
 * constructor reads the attributes on every enum value once. From them it builds a per-key
 * enable-version table and lists of the keys that opt into version, system-reserve and immutable
 * handling. DetermineIsLimited applies its checks in order: privileged password modes, the
 * machine's list of limited functions, the host version, then the system-reserve feature switches
 * in IsLimited. Callers set the inputs (machine parameters, host version, system reserve, force
 * flags), and a shared checker can be kept in Current.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LmCore.MarkingData;

namespace LmCore.Utility
{
    public class FunctionLimitChecker : IFunctionLimitChecker, ICloneable
    {

        /// <summary>
        /// Keys whose VersionFunctionLimit attribute gives a non-empty version string, mapped to
        /// that string. The string is parsed again each time a version check needs it.
        /// </summary>
        private static readonly IDictionary<FunctionLimitKeys, string> enableVersions = new Dictionary<FunctionLimitKeys, string>();
        /// <summary>
        /// Keys marked with VersionLimitBackupEdit; these get the version check even when
        /// IsForceVersionLimit is false.
        /// </summary>
        private static readonly IList<FunctionLimitKeys> backupVerLimitAttrDefinedKeys = new List<FunctionLimitKeys>();
        /// <summary>
        /// Keys marked with EnvironmentParameterLimitBackupEdit; these get the system-reserve check
        /// even when IsForceSysConfLimit is false.
        /// </summary>
        private static readonly IList<FunctionLimitKeys> backupEnvLimitAttrDefinedKeys = new List<FunctionLimitKeys>();
        /// <summary>
        /// Keys marked with ImmutableFunctionLimit. In manufacture, service or development mode
        /// these still go through the normal checks instead of being unlocked.
        /// </summary>
        private static readonly IList<FunctionLimitKeys> immutableAttrDefinedKeys = new List<FunctionLimitKeys>();

        /// <summary>
        /// Runs once before the class is first used. A single enum value can land in several of the
        /// tables at once.
        /// </summary>
        static FunctionLimitChecker()
        {
            foreach (FunctionLimitKeys key in Enum.GetValues(typeof(FunctionLimitKeys)))
            {
                var fver = CustomAttributeHelper.GetAttributeFrom<VersionFunctionLimitAttribute>(key);
                if (fver != null)
                {
                    string enableVersion = fver.EnableVersion;
                    if (!string.IsNullOrEmpty(enableVersion))
                    {
                        enableVersions.Add(key, enableVersion);
                    }
                }

                var vb = CustomAttributeHelper.GetAttributeFrom<VersionLimitBackupEditAttribute>(key);
                if (vb != null)
                {
                    backupVerLimitAttrDefinedKeys.Add(key);
                }

                var eb = CustomAttributeHelper.GetAttributeFrom<EnvironmentParameterLimitBackupEditAttribute>(key);
                if (eb != null)
                {
                    backupEnvLimitAttrDefinedKeys.Add(key);
                }

                var im = CustomAttributeHelper.GetAttributeFrom<ImmutableFunctionLimitAttribute>(key);
                if (im != null)
                {
                    immutableAttrDefinedKeys.Add(key);
                }
            }
        }


        public FunctionLimitChecker()
        {
        }

        public object Clone()
        {
            // MemberwiseClone makes the copy share MachineParams and SysReserve with the original.
            // Only HostVersion is replaced, by a CreateClone copy.
            object clone = MemberwiseClone();

            if (clone is FunctionLimitChecker checker)
            {
                checker.HostVersion = HostVersion?.CreateClone<ComponentVersion>();
            }

            return clone;
        }

        /// <summary>
        /// Process-wide checker slot. Nothing in this class assigns it, so callers must set it.
        /// </summary>
        public static IFunctionLimitChecker Current { get; set; }

        #region IFunctionLimitChecker メンバ

        /// <summary>
        /// Falls back to an empty string when no machine parameters are set.
        /// </summary>
        string IFunctionLimitChecker.ModelName => MachineParams?.ModelNameForTools ?? string.Empty;

        public MachineParameters MachineParams { get; set; }

        public ComponentVersion HostVersion { get; private set; }
        public bool IsForceVersionLimit { get; set; }
        public SystemReserveSetting SysReserve { get; set; }
        public bool IsForceSysConfLimit { get; set; }

        /// <summary>
        /// Write-only. It parses the text with ComponentVersion.Parse and replaces HostVersion,
        /// whose setter is private.
        /// </summary>
        public string HostVersionText
        {
            set => HostVersion = ComponentVersion.Parse(value);
        }

        void IFunctionLimitChecker.SyncSysReserve(EnvironmentSetting parent)
        {
            // A null environment clears SysReserve, which switches off the system-reserve step of
            // DetermineIsLimited.
            SysReserve = parent?.SystemReserveSetting;
        }

        bool IFunctionLimitChecker.DetermineIsLimited(FunctionLimitKeys key)
        {

            // The password modes come from the service locator. With no provider registered, all
            // three are false and the normal path runs.
            ISystemReservedPasswordProvider provider = ServiceLocator.Instance.GetService<ISystemReservedPasswordProvider>();
            bool mfgMode = provider?.IsManufactureMode ?? false;
            bool svrMode = provider?.IsServiceMode ?? false;
            bool devMode = provider?.IsDevelopmentMode ?? false;

            // In any privileged mode, keys not marked immutable are answered at once. Only
            // position correction stays limited, and only outside development mode. Immutable keys
            // fall through to the ordinary checks below.
            if (mfgMode || svrMode || devMode)
            {
                if (!immutableAttrDefinedKeys.Contains(key))
                {
                    if (key == FunctionLimitKeys.FLK_POSITIONCORRECTION)
                    {
                        if (!devMode)
                        {
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
            }
            else
            {
                // Outside the privileged modes this key is always limited, whatever the later
                // checks would say.
                if (key == FunctionLimitKeys.FLK_OPTIONAL_NETWORK_INSIDERS)
                {
                    return true;
                }
            }

            // A key listed by the machine parameters is limited regardless of version or reserve
            // settings. With no machine parameters the list is empty.
            var limitedFunctions = MachineParams?.LimitedFunctions ?? Enumerable.Empty<FunctionLimitKeys>();
            if (limitedFunctions.Contains(key))
            {
                return true;
            }

            // Version step: it runs only when a host version is set, the key has an enable
            // version, and either the force flag is on or the key opted in by attribute. The key
            // is limited when the comparer reports the host version as Old against the key's
            // enable version.
            if (HostVersion != null)
            {
                if (enableVersions.ContainsKey(key))
                {
                    if (IsForceVersionLimit || backupVerLimitAttrDefinedKeys.Contains(key))
                    {
                        var targetVersion = ComponentVersion.Parse(enableVersions[key]);
                        if (VersionCompareResult.Old == ComponentVersionComparer.Compare(HostVersion, targetVersion))
                        {
                            return true;
                        }
                    }
                }
            }

            // Reserve step: same gating pattern, using IsForceSysConfLimit and the
            // environment-backup attribute list.
            if (SysReserve != null)
            {
                if (IsForceSysConfLimit || backupEnvLimitAttrDefinedKeys.Contains(key))
                {
                    if (IsLimited(key, SysReserve))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Maps a key to its system-reserve feature tests. Each case ORs the negated test into
        /// flag, so a key is limited when any required feature is off. Keys with no case return
        /// false and are not limited by this step.
        /// </summary>
        private bool IsLimited(FunctionLimitKeys key, SystemReserveSetting sysReserve)
        {
            bool flag = false;

            switch (key)
            {
                case FunctionLimitKeys.FLK_POSITIONCORRECTION:
                    // Position correction needs both the Altpec feature and its option; if either
                    // is missing, it is limited.
                    flag |= !sysReserve.IsFeatureEnabled(SystemReservedFeatures.Altpec);
                    flag |= !sysReserve.IsAltpFeatureOptionEnabled();
                    break;

                case FunctionLimitKeys.FLK_POWERCORRECTION:
                    flag |= !sysReserve.IsPowerCorrectionEnabled();
                    break;

                case FunctionLimitKeys.FLK_TRUETYPE:
                case FunctionLimitKeys.FLK_DIRECTDXF:
                    flag |= !sysReserve.IsFeatureEnabled(SystemReservedFeatures.Dxftt);
                    break;

                case FunctionLimitKeys.FLK_OUTPUTSIMULATE:
                    flag |= !sysReserve.IsFeatureEnabled(SystemReservedFeatures.Outsim);
                    break;

                case FunctionLimitKeys.FLK_COUNTEREND:
                    flag |= !sysReserve.IsFeatureEnabled(SystemReservedFeatures.Instc);
                    break;

                case FunctionLimitKeys.FLK_GUIDEPOINTER:
                    flag |= !sysReserve.IsFeatureEnabled(SystemReservedFeatures.PointPrint);
                    break;

                case FunctionLimitKeys.FLK_SERIALDATA:
                    flag |= !sysReserve.IsFeatureEnabled(SystemReservedFeatures.SerialInput);
                    break;

                case FunctionLimitKeys.FLK_TRIGGERDELAY:
                    flag |= !sysReserve.IsFeatureEnabled(SystemReservedFeatures.TriggerCorrect);
                    break;

                case FunctionLimitKeys.FLK_DUALLASERSTOP1:
                    // Unlike the other cases this test is not negated. Dual laser stop 1 is
                    // limited when the info option flag is present, while remote interlock below
                    // is limited when the same flag is absent. For any one reserve setting,
                    // exactly one of the two keys is limited by this step.
                    flag |= sysReserve.HasInfoOptionFlag(InfoOptionFlags.dual_laser_stop1_forced_and_remote_interlock);
                    break;

                case FunctionLimitKeys.FLK_FLYING:
                    flag |= !sysReserve.IsFlyingEnabled();
                    break;

                case FunctionLimitKeys.FLK_REMOTE_INTERLOCK:
                    flag |= !sysReserve.HasInfoOptionFlag(InfoOptionFlags.dual_laser_stop1_forced_and_remote_interlock);
                    break;

                case FunctionLimitKeys.FLK_FAYB_CALIB:
                    flag |= !sysReserve.IsFaybUnitCalibrationEnabled();
                    break;

                case FunctionLimitKeys.FLK_FRONT_DISPLAY:
                    flag |= !sysReserve.IsDisplayConfigEnabled();
                    break;

                case FunctionLimitKeys.FLK_PROFINET:
                    flag |= !sysReserve.IsProfinetEnabled();
                    break;

                case FunctionLimitKeys.FLK_FEATURE_V1250_1:
                    flag |= !sysReserve.IsProcessingConfigEnabled();
                    break;

                case FunctionLimitKeys.FLK_FRONT_DISPLAY_LANG:
                    flag |= !sysReserve.IsDisplayConfigLanguageEnabled();
                    break;

                case FunctionLimitKeys.FLK_ETHERNETIP:
                    flag |= !sysReserve.IsEtherNetIpEnabled();
                    break;

                case FunctionLimitKeys.FLK_OSCILLATOR_UNIT_INFO:
                case FunctionLimitKeys.FLK_OSCILLATOR_INFO:
                    flag |= !sysReserve.IsOscillatorUnitEnabled();
                    break;

                case FunctionLimitKeys.FLK_CONSOLE:
                    flag |= !sysReserve.IsExtentionSubstrate();
                    break;

                case FunctionLimitKeys.FLK_EXTERNAL_AUTOFOCUS:
                    flag |= !sysReserve.IsExternalAutofocusEnabled();
                    break;

                case FunctionLimitKeys.FLK_MAINTENANCE_NOTIFICATION:
                    flag |= !sysReserve.IsMaintenanceNotificationEnabled();
                    break;

                // These four keys share one main-version test.
                case FunctionLimitKeys.FLK_PRESCAN_OPTIMIZATION:
                case FunctionLimitKeys.FLK_JUSTIFIED_TEXT_OPTION:
                case FunctionLimitKeys.FLK_DXF_HATCH_PATH_CHECK:
                case FunctionLimitKeys.FLK_TIMEHOLD_CONTROL:
                    flag |= !sysReserve.IsMainVersionLaterThan2100OrLaterThan3500();
                    break;

                case FunctionLimitKeys.FLK_LOGO_UNSPECIFIED:
                    flag |= !sysReserve.IsMainVersionLaterThan2033OrLaterThan3402();
                    break;
            }
            return flag;
        }

        #endregion

    }
}
