/*
 * Computes the effective values a marking object uses once its group, file, repeat and system
 * offsets are applied. Offsets stored in thousandths are scaled by 0.001 and combined with the
 * file's base laser setting. The results are rounded away from zero and clamped to the current
 * machine parameters.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using LmCore.MarkingData;

#nullable enable
namespace LmCore.Utility
{
    /// <summary>
    /// マーキングオブジェクトのプロパティ値を補正後の値としてアクセスするための拡張メソッドを定義します。
    /// </summary>
    public static class MarkingObjectPropertyResolver
    {
        /// <summary>
        /// 補正後の線幅を取得します。
        /// </summary>
        internal static int GetLineWidthResolved(this MarkingObjectBase obj)
        {
            ThrowIf.Null(obj, nameof(obj));

            // A parent ObjectGroup supplies the width; only an object with no group falls back to
            // the machine's LineWidthDefault.
            return obj.GetParent<ObjectGroup>()?.LineWidth
                ?? ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters().LineWidthDefault;
        }

        /// <summary>
        /// 補正後のレーザーパワー値を取得します。
        /// </summary>
        internal static double GetLaserPowerResolved(this MarkingObjectBase obj)
        {
            ThrowIf.Null(obj, nameof(obj));

            // resolved is a product of factors: the object offset times 0.001, the repeat
            // setting's LaserPowerAdjust, the external CurrentPower times 0.001 and the system
            // LaserPowerOffset times 0.001. Each factor is skipped when its source is null.
            var resolved = obj.LaserPowerOffset * 0.001;

            var repeatSetting = obj.GetParent<ObjectGroup>()?.FindRepeatSetting();
            if (repeatSetting != null)
            {
                resolved *= repeatSetting.LaserPowerAdjust;
            }

            var file = obj.GetParent<MarkingFile>();
            var filePower = 0.0;

            if (file != null)
            {
                var baseSetting = file.LaserBaseSetting;
                if (baseSetting != null)
                {
                    // The file's base LaserPower is scaled by 0.1; without a file or base setting
                    // filePower stays 0.
                    filePower = baseSetting.LaserPower * 0.1;
                }

                var externalOffset = file.ExternalOffset;
                if (externalOffset != null)
                {
                    resolved *= (externalOffset.CurrentPower * 0.001);
                }
            }

            var envSetting = ServiceLocator.Instance.GetService<IEnvironmentSettingProvider>()?.GetSystemOffsetSetting();
            if (envSetting != null)
            {
                resolved *= (envSetting.LaserPowerOffset * 0.001);
            }

            // オフセット値が0の場合、0許容のステップの関係上、下限パワー値を超えてしまうため
            // 0の場合は丸めを行わない。
            var LaserPowerInt = (int)Math.Round(resolved * 1000, MidpointRounding.AwayFromZero);
            var LaserPowerResolved = 0.0;
            // Example: object offset 1000 and system offset 500, with no repeat or external
            // setting, give resolved 0.5. With LaserPower 800, filePower is 80.0 and the result is
            // 40.0, then clamped between LaserPowerMin and LaserPowerMax times 0.1. A resolved
            // value that rounds to 0 at three decimals returns 0 without clamping.
            if (LaserPowerInt > 0)
            {
                var machineParam = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
                var lower = (machineParam.LaserPowerMin * 0.1);
                var upper = (machineParam.LaserPowerMax * 0.1);
                LaserPowerResolved = filePower * resolved;
                LaserPowerResolved = Math.Round(LaserPowerResolved, 1, MidpointRounding.AwayFromZero);
                LaserPowerResolved = Math.Max(lower, Math.Min(upper, LaserPowerResolved));
            }
            return LaserPowerResolved;
        }

        /// <summary>
        /// 補正後のスキャン速度を取得します。
        /// </summary>
        internal static int GetScanSpeedResolved(this MarkingObjectBase obj)
        {
            ThrowIf.Null(obj, nameof(obj));

            var scanSpeedOffset = obj.ScanSpeedOffset * 0.001;
            var file = obj.GetParent<MarkingFile>();
            // A missing file or base setting gives a base speed of 0, which the lower bound below
            // raises to 1.
            var scanSpeed = file?.LaserBaseSetting?.ScanSpeed ?? 0;
            var resolved = scanSpeed * scanSpeedOffset;

            var machineParam = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            var limit = machineParam.ScanSpeedMax;
            // Example: ScanSpeed 2000 and offset 1500 give 3000, which is capped at ScanSpeedMax
            // if that is lower; any result below 1 becomes 1.
            if (resolved > limit)
            {
                resolved = limit;
            }
            else if (resolved < 1)
            {
                resolved = 1;
            }
            return (int)Math.Round(resolved, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 補正後の照射間隔を取得します。
        /// </summary>
        internal static int GetPulseCycleResolved(this MarkingObjectBase obj)
        {
            ThrowIf.Null(obj, nameof(obj));

            var file = obj.GetParent<MarkingFile>();
            var baseSetting = file?.LaserBaseSetting;
            if (baseSetting == null)
            {
                // Without a base setting no range can be looked up, and 0 is returned unclamped.
                return 0;
            }

            var resolved = ((double)baseSetting.PulseCycle3 * (double)obj.PulseCycleOffset * 0.001);
            var machineParam = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            // The allowed range depends on the base setting's pulse width. For example,
            // PulseCycle3 100 and offset 1200 give 120 before clamping to that range.
            machineParam.GetTargetPulseCycleRange(baseSetting.PulseWidth, out var lower, out var upper);
            if (resolved < lower)
            {
                resolved = lower;
            }
            else if (upper < resolved)
            {
                resolved = upper;
            }
            return (int)Math.Round(resolved, MidpointRounding.AwayFromZero); ;
        }

        /// <summary>
        /// 最終的なマーキング可否を取得します。
        /// </summary>
        public static bool GetIsMarkableResolved(this MarkingObjectBase obj)
        {
            if (obj == null)
            {
                return false;
            }

            // An object without a group counts as being in a markable group, so only its own flag
            // decides.
            var isGroupMarkable = obj.GetParent<ObjectGroup>()?.IsMarkable ?? true;
            return isGroupMarkable && obj.IsMarkable;
        }

        /// <summary>
        /// 最終的な作業画像イメージ出力可否を取得します。
        /// </summary>
        public static bool GetIsWorkImageResolved(this MarkingObjectBase obj)
        {
            if (obj == null)
            {
                return false;
            }

            var isGroupMarkable = obj.GetParent<ObjectGroup>()?.IsMarkable ?? true;
            // A work image applies only to an object that is not itself markable, sits in a
            // markable group and has IsWorkImage set.
            return isGroupMarkable && !obj.IsMarkable && obj.IsWorkImage;
        }
    }
}
