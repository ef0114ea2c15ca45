/*
 * Works out, for one property of a FlyingSetting, whether the property grid shows it as active and
 * which string goes into its descriptor. The setting's OverrideFlags gate most properties one by
 * one. The effective mode, trigger and encoder signal come from OverridingFlyingSetting, which
 * combines the root document's CommonFlyingSetting with this model. Returns null when the value is
 * not a FlyingSetting, or when the root document or its flying setting cannot be found.
 */
using System.ComponentModel;
using LmCore.MarkingData;
using LmData.Properties;

namespace LmCore.Utility
{
   #region クラス定義

   internal class FlyingSettingConverter : FlyingSettingConverterBase
   {
      #region メソッド

      protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
      {
         FlyingSetting model = value as FlyingSetting;
         if (model == null)
            return null;

         bool active = true;
         string readOnlyReason = string.Empty;

         // pnMultiTriggerTimeoutPeriod is never active here, whatever the flags or mode.
         if (item.Name == pnMultiTriggerTimeoutPeriod)
         {
            active = false;
         }
         else if (item.Name == pnMode)
         {
            // Mode is checked before the parent lookup, so it needs only its own override flag and
            // never depends on the root document.
            if (!model.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.Mode))
               active = false;
         }
         else
         {
            // Every other property depends on the effective mode, so it needs the root document's
            // common setting; without one, no descriptor is produced.
            RootFile document = model.GetParent<RootFile>();
            if (document == null)
               return null;

            CommonFlyingSetting rootFlyingSetting = document.FlyingSetting;
            if (rootFlyingSetting == null)
               return null;

            // STILL disables every remaining property, even ones whose override flag is set.
            FlyingModeOptions mode = OverridingFlyingSetting.GetMode(rootFlyingSetting, model);
            if (mode == FlyingModeOptions.STILL)
            {
               active = false;
            }
            else if (model.OverrideFlags == 0)
            {
               // With no override flag set at all, every remaining property is inactive, so the
               // per-flag checks below run only when at least one flag is set.
               active = false;
            }
            else if (item.Name == pnDirection)
            {
               if (!model.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.Direction))
                  active = false;
            }
            else if (item.Name == pnDelayDistance)
            {
               if (!model.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.DelayDistance))
                  active = false;
            }
            else if (item.Name == pnTrigger)
            {
               if (!model.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.Trigger))
                  active = false;
            }
            else if (item.Name == pnMarkingInterval)
            {
               if (!model.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.MarkingInterval))
               {
                  active = false;
               }
               else
               {
                  // Marking interval needs both its override flag and an effective trigger of
                  // EQUAL_INTERVAL; for example, a flagged interval with a non-equal-interval
                  // trigger is still hidden.
                  FlyingTriggerOptions trigger = OverridingFlyingSetting.GetTrigger(rootFlyingSetting, model);
                  if (FlyingTriggerOptions.EQUAL_INTERVAL != trigger)
                     active = false;
               }
            }
            else if (item.Name == pnEncoderSignal)
            {
               if (!model.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.EncoderSignal))
                  active = false;
            }
            else if (item.Name == pnLineSpeed)
            {
               if (!model.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.LineSpeed))
               {
                  active = false;
               }
               else
               {
                  // Line speed stays active even when the effective encoder signal is not
                  // INTERNAL, but it then carries RES_TestLineSpeedName as the descriptor's
                  // string.
                  EncoderSignalOptions signal = OverridingFlyingSetting.GetEncoderSignal(rootFlyingSetting, model);
                  if (EncoderSignalOptions.INTERNAL != signal)
                     readOnlyReason = Resources.RES_TestLineSpeedName;
               }
            }
            else if (item.Name == pnEncoderPulse)
            {
               if (!model.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.EncoderPulse))
                  active = false;
            }
            else if (item.Name == pnAutoEncoderDistance)
            {
               if (!model.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.AutoEncoderDistance))
                  active = false;
            }
            else if (item.Name == pnWorkReferencePosition)
            {
               if (!model.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.WorkReferencePosition))
                  active = false;
            }
            else if (item.Name == pnMarkingStartPosition)
            {
               if (!model.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.MarkingStartPosition))
                  active = false;
            }
            else if (item.Name == pnQualityAdjustment)
            {
               if (!model.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.QualityAdjustment))
                  active = false;
            }
         }

         // The item's own IsReadOnly is passed unchanged; readOnlyReason stays empty except in the
         // line-speed case.
         return new DynamicDisplayDescriptor(item, active, item.IsReadOnly, readOnlyReason);
      }

      #endregion
   }

   #endregion
}
