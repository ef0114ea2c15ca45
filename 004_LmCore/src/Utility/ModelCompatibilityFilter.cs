/*
 * Checks laser settings and the line speed against a machine's parameter ranges and replaces
 * out-of-range values with initial values. The public Limit methods fetch the current machine
 * parameters through ServiceLocator and return one corrected value. The internal Filter methods
 * pass a FilteringArgs object through the private helpers, where each replaced property adds a
 * CHANGE message. They run validation when anything changed and return the messages. Pulse width
 * and cycle handling further depends on whether the destination laser group is 0 and whether the
 * file's group matches it.
 */
using LmCore.MarkingData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.Utility
{
    /// <summary>
    /// 機種互換範囲_ツール限定#3948
    /// </summary>
    public class ModelCompatibilityFilter
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private ModelCompatibilityFilter()
        {
        }

        /// <summary>
        /// インスタンスを取得します。
        /// </summary>
        /// <remarks>
        /// 本クラスはシングルトンです。
        /// </remarks>
        [System.Diagnostics.DebuggerStepThrough]
        public static ModelCompatibilityFilter GetInstance()
        {
            // Creates the instance on the first call; later calls return the stored one.
            return (instance == null) ? instance = new ModelCompatibilityFilter() : instance;
        }

        /// <summary>
        /// レーザパワーの制限を行ないます。
        /// </summary>
        /// <param name="laserPower">制限したいレーザパワー値</param>
        /// <returns>制限後のレーザパワー値</returns>
        public int LimitLaserPowerIfInvalid(int laserPower)
        {
            // Machine parameters are fetched anew on every call rather than cached.
            var cmp = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            if (!IsValidLaserPower(laserPower, cmp))
            {
                // Either branch leaves laserPower equal to LaserPowerInitial, so with a range of
                // 10–100 an input of 150 returns the initial power, while 50 returns 50.
                laserPower = (laserPower != cmp.LaserPowerInitial) ? cmp.LaserPowerInitial : laserPower;
            }
            return laserPower;
        }

        /// <summary>
        /// パルスサイクルの制限を行ないます。
        /// </summary>
        /// <param name="pulseCycle">制限したいパルスサイクル値</param>
        /// <param name="pulseWidth">パルス幅値</param>
        /// <returns>制限後のパルスサイクル値</returns>
        public int LimitPulseCycleIfInvalid(int pulseCycle, int pulseWidth)
        {
            var cmp = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            // pulseWidth matters only on machines without a frequency list, where it selects the
            // allowed cycle range; the replacement cycle is also derived from it.
            if (!IsValidLaserFrequencyAndPulseCycle(pulseCycle, pulseWidth, cmp))
            {
                pulseCycle = cmp.GetPulseCycleInitial(pulseWidth);
            }
            return pulseCycle;
        }

        /// <summary>
        /// パルス幅の制限を行ないます。
        /// </summary>
        /// <param name="pulseWidth">制限したいパルス幅値</param>
        /// <returns>制限後のパルス幅値</returns>
        public int LimitPulseWidthIfInvalid(int pulseWidth)
        {
            var cmp = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            // IsValidPulseWidth is false on machines without a pulse width array, so on those
            // machines any input returns PulseWidthInitial.
            if (!IsValidPulseWidth(pulseWidth, cmp))
            {
                pulseWidth = cmp.PulseWidthInitial;
            }
            return pulseWidth;
        }

        /// <summary>
        /// レーザ設定の機種渡りフィルタリングを行います。
        /// </summary>
        /// <param name="targetFile">対象</param>
        /// <param name="machineParameters">機種</param>
        /// <returns>フィルタリング結果</returns>
        internal List<FileConversionMessage> FilterLaserSetting(MarkingFile targetFile, MachineParameters machineParameters)
        {
            // Both arguments go through ThrowIf.Null before any setting is read.
            ThrowIf.Null(targetFile, nameof(targetFile));
            ThrowIf.Null(machineParameters, nameof(machineParameters));

            if (targetFile.LaserBaseSetting == null)
            {
                throw new ArgumentException("LaserBaseSetting is NULL.");
            }

            // The machine's laser group is the destination; the file's current LaserGroup is the
            // source compared against it.
            var dstGroup = machineParameters.LaserGroup;

            // IsConfirm is false here, so the helpers both record and apply each change.
            var args = new FilteringArgs
            {
                ChangedContents = new List<FileConversionMessage>(),
                IsConfirm = false,
                MachineParameters = machineParameters
            };

            FilterLaserSetting(targetFile.LaserBaseSetting, targetFile.LaserGroup, dstGroup, args);

            // Validation runs only when at least one value was replaced.
            if (0 < args.ChangedContents.Count)
            {
                // バリデートを行う
                PropertyNameHelper.ValidateAll(targetFile.LaserBaseSetting);
            }
            // The file takes on the destination group only when changes were applied, so filtering
            // again with the same machine sees matching groups.
            if (!args.IsConfirm)
            {
                targetFile.LaserGroup = dstGroup;
            }

            return args.ChangedContents;
        }

        /// <summary>
        /// 飛ばし打ち設定の機種渡りフィルタリングを行います。
        /// </summary>
        /// <param name="targetFile">対象</param>
        /// <param name="machineParameters">機種</param>
        /// <returns>フィルタリング結果</returns>
        internal List<FileConversionMessage> FilterFlyingSetting(MarkingFile targetFile, MachineParameters machineParameters)
        {
            ThrowIf.Null(targetFile, nameof(targetFile));
            ThrowIf.Null(machineParameters, nameof(machineParameters));

            var targetSetting = targetFile.FlyingSetting;
            // A file without a flying setting is rejected with ArgumentException.
            if (targetSetting == null)
            {
                throw new ArgumentException("FlyingSetting is NULL.");
            }

            var args = new FilteringArgs
            {
                ChangedContents = new List<FileConversionMessage>(),
                IsConfirm = false,
                MachineParameters = machineParameters
            };

            // Only the line speed is checked, so an empty result means the speed was already in
            // range.
            FilterFlyingSetting(targetSetting, args);

            if (0 < args.ChangedContents.Count)
            {
                // バリデートを行う
                PropertyNameHelper.ValidateAll(targetSetting);
            }

            return args.ChangedContents;
        }

        /// <summary>
        /// With a frequency list, the cycle in ns is converted by UnitConverter.NsToInternalHz and
        /// must equal a listed value exactly, and a missing or empty list makes every cycle
        /// invalid. Otherwise, the cycle must lie inclusively within the range
        /// GetTargetPulseCycleRange gives for pulseWidth.
        /// </summary>
        internal bool IsValidLaserFrequencyAndPulseCycle(int pulseCycle, int pulseWidth, MachineParameters cmp)
        {
            var isValid = true;
            if (cmp.IsDefinedLaserFrequencies)
            {
                var freqs = cmp.GetLaserFrequencies();
                var frequency = UnitConverter.NsToInternalHz(pulseCycle);
                if (freqs.IsNullOrEmpty() || !freqs.Any(f => f == frequency))
                {
                    isValid = false;
                }
            }
            else
            {
                int pulseCycleMin, pulseCycleMax;
                cmp.GetTargetPulseCycleRange(pulseWidth, out pulseCycleMin, out pulseCycleMax);
                if (pulseCycle < pulseCycleMin || pulseCycleMax < pulseCycle)
                {
                    isValid = false;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Power and scan speed are checked independently; the pulse checks then split into four
        /// cases by whether dstGroup is 0 and whether srcGroup matches it.
        /// </summary>
        private void FilterLaserSetting(LaserBaseSetting targetSetting, uint srcGroup, uint dstGroup, FilteringArgs args)
        {
            if (!IsValidLaserPower(targetSetting.LaserPower, args.MachineParameters))
            {
                InitLaserPowerWithMessage(targetSetting, args);
            }
            if (!IsValidScanSpeed(targetSetting.ScanSpeed, args.MachineParameters))
            {
                InitScanSpeedWithMessage(targetSetting, args);
            }

            // Read before any width reset; where the width is reset below, the local width follows
            // it, so the cycle is checked against the width now in the setting.
            var pulseCycle = targetSetting.PulseCycle3;
            var pulseWidth = targetSetting.PulseWidth;
            // Group 0 reports a reset cycle under the LaserFrequency display name, while other
            // groups report it under PulseCycle3.
            if (dstGroup == 0u)
            {
                if (srcGroup == dstGroup)
                {
                    // With no group change, only a cycle that fails the check against the file's
                    // own width is reset.
                    if (!IsValidLaserFrequencyAndPulseCycle(pulseCycle, pulseWidth, args.MachineParameters))
                    {
                        InitLaserFrequencyWithMessage(targetSetting, args);
                    }
                }
                else
                {
                    // Moving into group 0 resets the width, then the cycle. The width is written
                    // without a message and regardless of IsConfirm, and it must come first
                    // because the new cycle is derived from PulseWidth.
                    targetSetting.PulseWidth = args.MachineParameters.PulseWidthInitial;
                    InitLaserFrequencyWithMessage(targetSetting, args);
                }
            }
            else
            {
                if (srcGroup == dstGroup)
                {
                    // A width of 0, or a machine without a width array, cannot be checked against
                    // a list, so the else branch forces the initial width without a message.
                    if (args.MachineParameters.IsDefinedArrayOfPulseWidth && targetSetting.PulseWidth != 0)
                    {
                        if (!IsValidPulseWidth(targetSetting.PulseWidth, args.MachineParameters))
                        {
                            InitPulseWidthWithMessage(targetSetting, args);
                            // The local width follows the reset even in confirm mode, where the
                            // setting is left unchanged, so the cycle check below uses the width
                            // the machine would assign.
                            pulseWidth = args.MachineParameters.PulseWidthInitial;
                        }
                    }
                    else
                    {
                        targetSetting.PulseWidth = args.MachineParameters.PulseWidthInitial;
                        pulseWidth = args.MachineParameters.PulseWidthInitial;
                    }
                    // The original cycle is checked against the possibly reset width, so a cycle
                    // that was valid only for the old width is now reported and reset.
                    if (!IsValidLaserFrequencyAndPulseCycle(pulseCycle, pulseWidth, args.MachineParameters))
                    {
                        InitPulseCycleWithMessage(targetSetting, args);
                    }
                }
                else
                {
                    // Any group change into a nonzero group forces both width and cycle to initial
                    // values, but only the cycle is reported.
                    targetSetting.PulseWidth = args.MachineParameters.PulseWidthInitial;
                    InitPulseCycleWithMessage(targetSetting, args);
                }
            }
        }

        /// <summary>
        /// An out-of-range power that already equals LaserPowerInitial produces no message.
        /// </summary>
        private void InitLaserPowerWithMessage(LaserBaseSetting targetSetting, FilteringArgs args)
        {
            // 初期値と同じならば何もしない
            if (targetSetting.LaserPower != args.MachineParameters.LaserPowerInitial)
            {
                var key = GetLaserPowerName(targetSetting);
                AddChangedContent(key, args);
                if (!args.IsConfirm)
                {
                    targetSetting.LaserPower = args.MachineParameters.LaserPowerInitial;
                }
            }
        }

        /// <summary>
        /// An out-of-range speed that already equals ScanSpeedInitial produces no message.
        /// </summary>
        private void InitScanSpeedWithMessage(LaserBaseSetting targetSetting, FilteringArgs args)
        {
            // 初期値と同じならば何もしない
            if (targetSetting.ScanSpeed != args.MachineParameters.ScanSpeedInitial)
            {
                var key = GetScanSpeedName(targetSetting);
                AddChangedContent(key, args);
                if (!args.IsConfirm)
                {
                    targetSetting.ScanSpeed = args.MachineParameters.ScanSpeedInitial;
                }
            }
        }

        /// <summary>
        /// Always reports a change, with no comparison against the initial cycle; the new
        /// PulseCycle3 is computed from the width already in the setting, so callers set the width
        /// first.
        /// </summary>
        private void InitLaserFrequencyWithMessage(LaserBaseSetting targetSetting, FilteringArgs args)
        {
            var key = GetLaserFrequencyName(targetSetting);
            AddChangedContent(key, args);
            if (!args.IsConfirm)
            {
                targetSetting.PulseCycle3 = args.MachineParameters.GetPulseCycleInitial(targetSetting.PulseWidth);
            }
        }

        /// <summary>
        /// Works like InitLaserFrequencyWithMessage, except that the message key names PulseCycle3.
        /// </summary>
        private void InitPulseCycleWithMessage(LaserBaseSetting targetSetting, FilteringArgs args)
        {
            var key = GetPulseCycleName(targetSetting);
            AddChangedContent(key, args);
            if (!args.IsConfirm)
            {
                targetSetting.PulseCycle3 = args.MachineParameters.GetPulseCycleInitial(targetSetting.PulseWidth);
            }
        }

        /// <summary>
        /// In confirm mode only the message is added; the caller tracks the width it would have
        /// set.
        /// </summary>
        private void InitPulseWidthWithMessage(LaserBaseSetting targetSetting, FilteringArgs args)
        {
            var key = GetLaserPulseWidthName(targetSetting);
            AddChangedContent(key, args);
            if (!args.IsConfirm)
            {
                targetSetting.PulseWidth = args.MachineParameters.PulseWidthInitial;
            }
        }

        /// <summary>
        /// Bounds are inclusive: with a minimum of 0 and a maximum of 100, both 0 and 100 are valid
        /// and 101 is not.
        /// </summary>
        private bool IsValidLaserPower(int laserPower, MachineParameters cmp)
        {
            var isValid = true;
            if (laserPower < cmp.LaserPowerMin || cmp.LaserPowerMax < laserPower)
            {
                isValid = false;
            }
            return isValid;
        }

        private bool IsValidScanSpeed(int scanSpeed, MachineParameters cmp)
        {
            var isValid = true;
            if (scanSpeed < cmp.ScanSpeedMin || cmp.ScanSpeedMax < scanSpeed)
            {
                isValid = false;
            }
            return isValid;
        }

        private bool IsValidPulseWidth(int pulseWidth, MachineParameters cmp)
        {
            // False whenever the machine defines no width array, whatever the value.
            return (cmp.IsDefinedArrayOfPulseWidth && cmp.GetPulseWidths().Any(w => w == pulseWidth));
        }

        private void FilterFlyingSetting(FlyingSetting flyingSetting, FilteringArgs args)
        {
            if (!IsValidLineSpeed(flyingSetting.LineSpeed, args.MachineParameters))
            {
                InitLineSpeedWithMessage(flyingSetting, args);
            }
        }

        /// <summary>
        /// Bounds are inclusive, as with laser power and scan speed.
        /// </summary>
        private bool IsValidLineSpeed(int lineSpeed, MachineParameters cmp)
        {
            var isValid = true;
            if (lineSpeed < cmp.LineSpeedMin || cmp.LineSpeedMax < lineSpeed)
            {
                isValid = false;
            }
            return isValid;
        }

        private void InitLineSpeedWithMessage(FlyingSetting targetSetting, FilteringArgs args)
        {
            var key = GetLineSpeedName(targetSetting);
            AddChangedContent(key, args);
            if (!args.IsConfirm)
            {
                // The reset uses the LineSpeedInitial constant from LmData, not a machine
                // parameter, and a message is added even if the speed already equals it.
                targetSetting.LineSpeed = LmData.Properties.Constants.Default.LineSpeedInitial;
            }
        }

        private string GetLaserPowerName(LaserBaseSetting targetSetting)
        {
            return GetMultiLevelName(
                targetSetting.GetType(), () => targetSetting.LaserPower);
        }

        private string GetScanSpeedName(LaserBaseSetting targetSetting)
        {
            return GetMultiLevelName(
                targetSetting.GetType(), () => targetSetting.ScanSpeed);
        }

        private string GetPulseCycleName(LaserBaseSetting targetSetting)
        {
            return GetMultiLevelName(
                targetSetting.GetType(), () => targetSetting.PulseCycle3);
        }

        private string GetLaserFrequencyName(LaserBaseSetting targetSetting)
        {
            return GetMultiLevelName(
                targetSetting.GetType(), () => targetSetting.LaserFrequency);
        }

        private string GetLaserPulseWidthName(LaserBaseSetting targetSetting)
        {
            return GetMultiLevelName(
                targetSetting.GetType(), () => targetSetting.PulseWidth);
        }

        private string GetLineSpeedName(FlyingSetting targetSetting)
        {
            return GetMultiLevelName(
                targetSetting.GetType(), () => targetSetting.LineSpeed);
        }

        /// <summary>
        /// Builds the message key from the display name of the setting's runtime type and the
        /// property's display name, joined by PropertyFullPathDelimiter, so a derived setting class
        /// yields its own display name.
        /// </summary>
        private string GetMultiLevelName<T>(System.Type type, System.Linq.Expressions.Expression<Func<T>> e)
        {
            var classDisplayName = PropertyNameHelper.ToDisplayName(type);
            var propertyDisplayName = PropertyNameHelper.GetDisplayName(e);
            return 
                TextEditHelper.JoinIgnoreEmpty(
                    LmData.Properties.Constants.Default.PropertyFullPathDelimiter,
                    classDisplayName,
                    propertyDisplayName);
        }

        /// <summary>
        /// Each reset adds exactly one CHANGE message, so the list length equals the number of
        /// reported properties.
        /// </summary>
        private void AddChangedContent(string key, FilteringArgs args)
        {
            args.ChangedContents.Add(
                new FileConversionMessage(
                    key,
                    FileConversionMessage.FileConversionKind.CHANGE));
        }

        /// <summary>
        /// One instance is created per Filter call and shared by every helper that call invokes.
        /// </summary>
        private class FilteringArgs
        {
            public List<FileConversionMessage> ChangedContents { get; set; }
            public bool IsConfirm { get; set; }
            public MachineParameters MachineParameters { get; set; }
        }

        /// <summary>
        /// Holds the single instance created by GetInstance.
        /// </summary>
        private static ModelCompatibilityFilter instance;
    }
}
