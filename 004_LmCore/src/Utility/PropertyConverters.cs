/*
 * Property-grid converters for marking settings. Most derive from SortedPropertyConverter and
 * override GetDynamicDisplayDescriptor, which receives one model object and one property
 * descriptor. From other values on the same model, or on its parent file, it returns a
 * DynamicDisplayDescriptor that marks the property active or inactive, read-only, or given a
 * string. Some converters return null for a value of the wrong type, while others still return a
 * default descriptor. PulseWidthConverter and LaserFrequencyConverter are plain TypeConverters:
 * they offer standard values from the current machine parameters and scale between the stored int
 * and the displayed text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using LmCore.MarkingData;
using LmData.Properties;

namespace LmCore.Utility
{
   #region クラス定義
   internal class ExternalOffsetConverter : SortedPropertyConverter
   {
      #region メソッド

      /// <summary>
      /// Returns null unless the value is an ExternalOffsetSetting. OffsetSettings is inactive for
      /// NO_USED and SERIAL_DATA usage, while ParallelValue is inactive only for SERIAL_DATA.
      /// </summary>
      protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
      {
         ExternalOffsetSetting model = value as ExternalOffsetSetting;
         if (model == null)
            return null;

         bool active = true;

         if (item.Name == ExternalOffsetSetting.pnOffsetSettings)
         {
            if (model.Usage == ExternalOffsetUsage.NO_USED || model.Usage == ExternalOffsetUsage.SERIAL_DATA)
               active = false;
         }

         // A separate if rather than else-if; the two names differ, so at most one of the two
         // checks applies to a given item.
         if (item.Name == ExternalOffsetSetting.pnParallelValue)
         {
            if (model.Usage == ExternalOffsetUsage.SERIAL_DATA)
               active = false;
         }

         return new DynamicDisplayDescriptor(item, active);
      }
      #endregion
   }

   internal class LotSettingConverter : SortedPropertyConverter
   {
      #region メソッド

      /// <summary>
      /// Unit is inactive when the lot target is COUNTER. A value that is not a FunctionLotSetting
      /// still gets an active descriptor, not null.
      /// </summary>
      protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
      {
         bool active = true;

         FunctionLotSetting model = value as FunctionLotSetting;
         if (model != null)
         {
            if (item.Name == FunctionLotSetting.pnUnit)
            {
               if (model.LotTargetType == LotTarget.COUNTER)
                  active = false;
            }
         }

         return new DynamicDisplayDescriptor(item, active);
      }

      #endregion
   }

   internal class CounterResetSettingConverter : SortedPropertyConverter
   {
      #region メソッド

      /// <summary>
      /// Returns null unless the value is a CounterResetSetting. Every listed property is passed as
      /// read-only while Enabled is false. All of them except Trigger are inactive when the trigger
      /// is FileToMarked. Any other property gets readOnly false. Example: with Enabled true and
      /// RepeatCondition EveryYear, RepeatMonth and RepeatDay are active and RepeatDayOfWeek is
      /// inactive.
      /// </summary>
      protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
      {
         CounterResetSetting model = value as CounterResetSetting;
         if (model == null)
            return null;

         bool active = true;
         bool readOnly = false;

         if (item.Name == CounterResetSetting.pnTrigger)
         {
            readOnly = !model.Enabled;
         }
         else if (item.Name == CounterResetSetting.pnRepeatCondition)
         {
            readOnly = !model.Enabled;
            if (model.Trigger == ResetTriggerType.FileToMarked)
            {
               active = false;
            }
         }
         else if (item.Name == CounterResetSetting.pnStartingTime)
         {
            readOnly = !model.Enabled;
            if (model.Trigger == ResetTriggerType.FileToMarked)
            {
               active = false;
            }
         }
         else if (item.Name == CounterResetSetting.pnRepeatMonth)
         {
            // The month only matters for a yearly repeat.
            readOnly = !model.Enabled;
            if (model.Trigger == ResetTriggerType.FileToMarked)
            {
               active = false;
            }
            else if (model.RepeatCondition != RepeatConditionType.EveryYear)
            {
               active = false;
            }
         }
         else if (item.Name == CounterResetSetting.pnRepeatDay)
         {
            readOnly = !model.Enabled;
            if (model.Trigger == ResetTriggerType.FileToMarked)
            {
               active = false;
            }
            else if (model.RepeatCondition == RepeatConditionType.EveryDay || model.RepeatCondition == RepeatConditionType.EveryWeek)
            {
               // The day is hidden for daily and weekly conditions, and shown for all
               // other conditions.
               active = false;
            }
         }
         else if (item.Name == CounterResetSetting.pnRepeatDayOfWeek)
         {
            // The day of week only matters for a weekly repeat.
            readOnly = !model.Enabled;
            if (model.Trigger == ResetTriggerType.FileToMarked)
            {
               active = false;
            }
            else if (model.RepeatCondition != RepeatConditionType.EveryWeek)
            {
               active = false;
            }
         }
         else if (item.Name == CounterResetSetting.pnRepeatInterval)
         {
            readOnly = !model.Enabled;
            if (model.Trigger == ResetTriggerType.FileToMarked)
            {
               active = false;
            }
         }

         return new DynamicDisplayDescriptor(item, active, readOnly);
      }

      #endregion
   }

   internal class ObjectGroupConverter : SortedPropertyConverter
   {
      #region メソッド

      /// <summary>
      /// Returns null unless the value is an ObjectGroup; any property not hidden or changed by the
      /// branches below gets a plain descriptor built from the item.
      /// </summary>
      protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
      {
         ObjectGroup model = value as ObjectGroup;
         if (model != null)
         {
            // These layout and step properties are inactive while the group is disabled.
            if (item.Name == ObjectGroup.pnRow ||
                item.Name == ObjectGroup.pnCol ||
                item.Name == ObjectGroup.pnRowStep ||
                item.Name == ObjectGroup.pnColStep ||
                item.Name == ObjectGroup.pnBasePosition ||
                item.Name == ObjectGroup.pnCountUpEachStep ||
                item.Name == ObjectGroup.pnFineAdjustment)
            {
               if (!model.Enabled)
               {
                  return new DynamicDisplayDescriptor(item, false);
               }
            }
            else if (item.Name == ObjectGroup.pnMarkingOffCountAction ||
                     item.Name == ObjectGroup.pnCountStartPosition ||
                     item.Name == ObjectGroup.pnMarkingDirection)
            {
               // Count-order properties need both the group enabled and CountUpEachStep on.
               if (!model.Enabled || !model.CountUpEachStep)
               {
                  return new DynamicDisplayDescriptor(item, false);
               }
            }
            else if (item.Name == ObjectGroup.pnObjectGroupID)
            {
               if (model.Type.IsCompatible())
               {
                  // For a compatible group type, the ID is passed as read-only while the item's
                  // own browsability is kept.
                  return new DynamicDisplayDescriptor(item, item.IsBrowsable, true);
               }
            }
            else if (item.Name == ObjectGroup.pnFormerCompatType)
            {
               if (!model.Type.IsCompatible())
               {
                  // The former compatible type only shows when the group type is compatible.
                  return new DynamicDisplayDescriptor(item, false);
               }
            }
            else if (item.Name == ObjectGroup.pnPositionZ)
            {
               // PositionZ is hidden in 3D mode. With no parent MarkingFile or no general setting,
               // `?? false` treats the file as not 3D, so the property stays shown.
               MarkingFile file = model.GetParent<MarkingFile>();
               if (file != null)
               {
                  var setting = file.FindGeneralSetting();
                  bool is3dMode = setting?.Is3DMode ?? false;
                  if (is3dMode)
                  {
                     return new DynamicDisplayDescriptor(item, false);
                  }
               }

            }
            return new DynamicDisplayDescriptor(item);
         }

         return null;
      }

      #endregion
   }

   internal class ScriptConverter : MarkingObjectBaseConveter
   {
      #region メソッド

      protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
      {
         // Any non-null descriptor from MarkingObjectBaseConveter wins outright; the script rules
         // below run only when the base returns null.
         DynamicDisplayDescriptor descriptor = base.GetDynamicDisplayDescriptor(value, properties, item);
         if (descriptor != null)
            return descriptor;

         bool active = true;
         // Never changed below, so every script descriptor from this method has readOnly false.
         bool readOnly = false;

         ScriptObject model = value as ScriptObject;
         if (model != null)
         {
            if(item.Name == nameof(ScriptObject.DataResourceKey)) 
            {
               // DataResourceKey is active only for Custom scripts.
               if(model.Type!=ScriptType.Custom)
               {
                  active=false;
               }
            }
            else if (item.Name == nameof(ScriptObject.OutputTerminal))
            {
               // The output terminal applies only to output scripts.
               if (ScriptType.Output != model.Type)
               {
                  active = false;
               }
            }
         }

         return new DynamicDisplayDescriptor(item, active, readOnly);
      }

      #endregion
   }

   internal class MarkerActionConverter : SortedPropertyConverter
   {
      #region メソッド
      protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
      {
         MarkerActionSetting model = value as MarkerActionSetting;
         if (model != null)
         {
            // Three properties depend on sibling values. DisplayedDip2 is read-only when the
            // remote selection is Terminal. PlatformCompatibleTargetMSZ is hidden unless the mode
            // is LpMSZCompat. TimeHoldEndTime is hidden unless the control type is TimeSpecified.
            // A break falls through to the plain descriptor.
            switch (item.Name)
            {
               case nameof(MarkerActionSetting.DisplayedDip2):
                  if (DisplayedRemoteSel.Terminal == model.DisplayedRemote_Sel)
                  {
                     return new DynamicDisplayDescriptor(item, item.IsBrowsable, true);
                  }
                  break;
               case nameof(MarkerActionSetting.PlatformCompatibleTargetMSZ):
                  if (PlatformCompatibleMode.LpMSZCompat != model.PlatformCompatibleMode)
                  {
                     return new DynamicDisplayDescriptor(item, false);
                  }
                  break;
               case nameof(MarkerActionSetting.TimeHoldEndTime):
                  if(TimeHoldControlType.TimeSpecified != model.TimeHoldControlType)
                  {
                     return new DynamicDisplayDescriptor(item, false);
                  }
                  break;
            }
         }

         // Also reached for a value that is not a MarkerActionSetting, so this converter never
         // returns null.
         return new DynamicDisplayDescriptor(item);
      }
      #endregion
   }

   internal class ImageProcessorCombinationConverter : SortedPropertyConverter
   {
      #region メソッド
      protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
      {
         bool active = true;
         bool readOnly = false;
         ImageProcessorCombinationSetting model = value as ImageProcessorCombinationSetting;
         if (model != null)
         {
            if (item.Name == nameof(ImageProcessorCombinationSetting.ImageProcessorType))
            {
               // The processor type is locked when the model reports the machine type cannot be
               // selected.
               if (!model.CanSelectMachineType)
                  readOnly = true;
            }
            else if (item.Name == nameof(ImageProcessorCombinationSetting.PortA) || item.Name == nameof(ImageProcessorCombinationSetting.PortB) )
            {
               // PV230 keeps PortA and PortB visible but read-only. DataMan, ABR10 and ABR30 hide
               // them and use their own port properties instead.
               if (ImageProcessorType.PV230 == model.ImageProcessorType)
               {
                  readOnly = true;
               }
               else if(ImageProcessorType.DataMan == model.ImageProcessorType
                  || ImageProcessorType.ABR10 == model.ImageProcessorType
                  || ImageProcessorType.ABR30 == model.ImageProcessorType)
               {
                  active = false;
               }
            }
            else if (item.Name == nameof(ImageProcessorCombinationSetting.PortDataMan))
            {
               // Example: for ABR30, PortA, PortB and PortDataMan are inactive and PortAbr is
               // active.
               active = (ImageProcessorType.DataMan == model.ImageProcessorType);
            }
            else if (item.Name == nameof(ImageProcessorCombinationSetting.PortAbr))
            {
               active =  (ImageProcessorType.ABR10 == model.ImageProcessorType || ImageProcessorType.ABR30 == model.ImageProcessorType);
            }
         }

         return new DynamicDisplayDescriptor(item, active, readOnly);
      }
      #endregion
   }

   internal class CodeReaderConnectionSettingConverter : SortedPropertyConverter
   {
      #region メソッド

      protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
      {
         bool active = true;
         bool readOnly = false;

         CodeReaderConnectionSetting model = value as CodeReaderConnectionSetting;
         if (model != null)
         {
            // When the cut-out range is not SET, start digit and length are inactive. When it is
            // SET and the control content is FileSelectBySpecifyFileNo, only the length is
            // read-only.
            if (model.CutOutRangeType != CutOutRangeType.SET)
            {
               if ((item.Name == CodeReaderConnectionSetting.pnReadStartDigit)
                   || (item.Name == CodeReaderConnectionSetting.pnReadDigitLength))
               {
                  active = false;
               }
            }
            else
            {
               if (model.ControlContentType == ControlContentType.FileSelectBySpecifyFileNo)
               {
                  if (item.Name == CodeReaderConnectionSetting.pnReadDigitLength)
                  {
                     readOnly = true;
                  }
               }
            }

            // Checked after the range rules and independent of them; the target object number is
            // active only for ObjectSend.
            if ((model.ControlContentType != ControlContentType.ObjectSend)
                && (item.Name == CodeReaderConnectionSetting.pnTargetObjNum))
            {
               active = false;
            }
         }

         return new DynamicDisplayDescriptor(item, active, readOnly);
      }

      #endregion
   }

   public class GeneralSettingConverter : SortedPropertyConverter
   {
      #region メソッド

      protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
      {
         bool active = true;

         GeneralSetting model = value as GeneralSetting;
         if (model != null)
         {
            // The flying mode is read once from the parent MarkingFile and shared by the branches
            // below.
            FlyingModeOptions flyingMode = model.GetParent<MarkingFile>().GetFlyingMode();
            if (item.Name == nameof(GeneralSetting.TriggerDelayTime))
            {
               // The trigger delay time is active only in STILL mode.
               active = flyingMode == FlyingModeOptions.STILL;
            }
            else if (item.Name == nameof(GeneralSetting.IsFormerOffsetSpecEnabled) ||
               item.Name == nameof(GeneralSetting.FormerTextKerning))
            {
               var mode = MarkerActionSetting.GetPlatformCompatibleModeFrom(model);
               // The former offset spec and kerning are active for any platform compatible mode
               // except NotUsed.
               active = (PlatformCompatibleMode.NotUsed != mode);
            }
            else if (item.Name == nameof(GeneralSetting.TriggerMode))
            {
               active = flyingMode == FlyingModeOptions.STILL;
            }
            else if (item.Name == nameof(GeneralSetting.AllowToStopHalfway) ||
               item.Name == nameof(GeneralSetting.MinScanningTimes) ||
               item.Name == nameof(GeneralSetting.IsMaxScanningTimesEnabled) ||
               item.Name == nameof(GeneralSetting.ScanningInterval)
               )
            {
               // Continuous-scan items need both the Continuous trigger mode and STILL.
               active = (model.TriggerMode == TriggerModeOptions.Continuous) && (flyingMode == FlyingModeOptions.STILL);
            }
            else if (item.Name == nameof(GeneralSetting.MaxScanningTimes))
            {
               // Example: Continuous, STILL and IsMaxScanningTimesEnabled false leave
               // IsMaxScanningTimesEnabled active and MaxScanningTimes inactive.
               active = (model.TriggerMode == TriggerModeOptions.Continuous) && (flyingMode == FlyingModeOptions.STILL) && model.IsMaxScanningTimesEnabled;
            }
            else if (item.Name == nameof(GeneralSetting.PosCorBundleControl) ||
               item.Name == nameof(GeneralSetting.PosCorImageProsessor) ||
               item.Name == nameof(GeneralSetting.PosCorImagingTime) ||
               item.Name == nameof(GeneralSetting.PosCorImageProcessorType) ||
               item.Name == nameof(GeneralSetting.PosCorResponseTimeOut) ||
               item.Name == nameof(GeneralSetting.PremarkingInspectionApplication)
               )
            {
               // These position-correction items are hidden when PosCorDo is not Do.
               if (model.PosCorDo != DisplayedDoNot.Do)
               {
                  active = false;
                  // Returns at once. When PosCorDo is Do, the branch falls through to the final
                  // descriptor with active still true.
                  return new DynamicDisplayDescriptor(item, active);
               }

            }
            else if (item.Name == nameof(GeneralSetting.FormerBarcodeDirection) ||
               item.Name == nameof(GeneralSetting.FormerBarcodeSkipMarking) 
               )
            {
               var mode = MarkerActionSetting.GetPlatformCompatibleModeFrom(model);
               // The former barcode direction and skip properties are active only for LpMSZCompat.
               active = (PlatformCompatibleMode.LpMSZCompat == mode);
            }
            else if (item.Name == nameof(GeneralSetting.UpperValidDisplacement) ||
                     item.Name == nameof(GeneralSetting.LowerValidDisplacement))
            {
               var status = model.GetAutoFocus();
               if (status == AutoFocusType.Unused)
               {
                  // The displacement limits are hidden when autofocus is Unused.
                  return new DynamicDisplayDescriptor(item, false);
               }
            }
            else
            {
               // Gathers the current values that other properties depend on, keyed by property
               // name. IsEnabledImageInspection is stored as a bool comparison with Do, and the
               // rest as raw values. The inherited IsEditableProperty checks the item against
               // them.
               var requiredDictionaryProperty = new Dictionary<string, object> {
               {nameof(GeneralSetting.IsEnabledImageInspection), DisplayedDoNot.Do==model.IsEnabledImageInspection }, 
               {nameof(GeneralSetting.CodeReadImageProcessorType), model.CodeReadImageProcessorType },
               {nameof(GeneralSetting.ImageInspectionType), model.ImageInspectionType},
               {nameof(GeneralSetting.IsVerifyHumanReadableCharacter),model.IsVerifyHumanReadableCharacter},
               {nameof(GeneralSetting.IsVerifyHumanReadableCharacterFor2D),model.IsVerifyHumanReadableCharacterFor2D },
               {nameof(GeneralSetting.LPABR30LoadSetup),model.LPABR30LoadSetup}
                };
               if (!IsEditableProperty(item, requiredDictionaryProperty))
               {
                  // A property that IsEditableProperty rejects is hidden, and none of the later
                  // checks run.
                  return new DynamicDisplayDescriptor(item, false);
               };
               if (item.Name == nameof(GeneralSetting.CodeOrCharacterObjectCheckerNo))
               {
                  if (ImageInspectionType.CharacterRead == model.ImageInspectionType)
                  {
                     // For CharacterRead inspection, the checker number keeps its browsability and
                     // receives RES_CharacterCheckerNoName as the descriptor's string.
                     return new DynamicDisplayDescriptor(item, item.IsBrowsable, Resources.RES_CharacterCheckerNoName);
                  }
               }
               else if (!item.IsReadOnly)
               {
                  // Once a code-read image processor other than PV230 is chosen, the inspection
                  // type becomes read-only.
                  if (nameof(GeneralSetting.ImageInspectionType) == item.Name && ImageProcessorType.PV230 != model.CodeReadImageProcessorType)
                  {
                     // The inspection type is passed as read-only for any code-read processor
                     // other than PV230; an item already read-only skips this branch.
                     return new DynamicDisplayDescriptor(item, item.IsBrowsable, true);
                  }
               }
            }
         }

         return new DynamicDisplayDescriptor(item, active);
      }

      #endregion
   }

   internal class TestMarkingCommandParameterConverter : SortedPropertyConverter
   {
      #region メソッド

      protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
      {
         bool active = true;
         // Starts from the item's own read-only state, so a read-only item never becomes editable
         // here.
         bool readOnly = item.IsReadOnly;

         TestMarkingCommandParameter model = value as TestMarkingCommandParameter;
         if (model != null)
         {
            if (item.Name == TestMarkingCommandParameter.pnLaserPower ||
                item.Name == TestMarkingCommandParameter.pnScanSpeed ||
                item.Name == TestMarkingCommandParameter.pnPulseCycle ||
                item.Name == TestMarkingCommandParameter.pnPulseWidth)
            {
               // A read-only model locks all four laser properties before any permission is
               // checked.
               if (model.IsReadOnly)
               {
                  readOnly = true;
               }
               else if (active && model.IsOperatorEdit )
               {
                  if (item.Name == TestMarkingCommandParameter.pnLaserPower)
                  {
                     // For operator edits, each property is editable only when
                     // DataAccessManager.Current exists and CanEdit returns true for the matching
                     // LaserBaseSetting property. With no current manager, `?? false` makes it
                     // read-only.
                     readOnly =
                        (DataAccessManager.Current?.CanEdit(typeof(LaserBaseSetting),
                        nameof(LaserBaseSetting.LaserPower))
                        ?? false) == false;
                  }
                  else if (item.Name == TestMarkingCommandParameter.pnScanSpeed)
                  {
                     readOnly =
                        (DataAccessManager.Current?.CanEdit(typeof(LaserBaseSetting),
                        nameof(LaserBaseSetting.ScanSpeed))
                        ?? false) == false;
                  }
                  else if (item.Name == TestMarkingCommandParameter.pnPulseCycle)
                  {
                     readOnly =
                        (DataAccessManager.Current?.CanEdit(typeof(LaserBaseSetting),
                        nameof(LaserBaseSetting.PulseCycle3))
                        ?? false) == false;
                  }
                  else if (item.Name == TestMarkingCommandParameter.pnPulseWidth)
                  {
                     readOnly =
                        (DataAccessManager.Current?.CanEdit(typeof(LaserBaseSetting),
                        nameof(LaserBaseSetting.PulseWidth))
                        ?? false) == false;
                  }
               }
            }
         }

         return new DynamicDisplayDescriptor(item, active, readOnly);
      }

      #endregion
   }

   /// <summary>
   /// Shows pulse widths scaled down by 1000 and scales typed values back up, using integer
   /// arithmetic in both directions.
   /// </summary>
   public sealed class PulseWidthConverter : TypeConverter
   {
      #region 型変換の設定

      // 標準値のリストをサポートするかどうか
      public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
      {
         return true;
      }

      // 標準値のリストを返す
      public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
      {
         // Machine parameters are read only when a property descriptor is in the context. Without
         // one, or when the list is null or empty, an empty collection is returned.
         if (context != null && context.PropertyDescriptor != null)
         {
            var machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            var pulseWidths = machineParameters.GetPulseWidths();
            if (!pulseWidths.IsNullOrEmpty())
            {
               return new StandardValuesCollection(pulseWidths.ToArray());
            }
         }

         return new StandardValuesCollection(new int[] { });
      }

      // 文字列へ変換できるかどうか
      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
         return (typeof(string) == destinationType) || base.CanConvertTo(context, destinationType);
      }

      // 文字列から変換できるかどうか
      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
         return (typeof(string) == sourceType) || base.CanConvertFrom(context, sourceType);
      }

      // 文字列へ変換
      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
         // Scales only int values of int-typed properties; anything else goes to the base
         // TypeConverter.
         if ((typeof(string) == destinationType) && (value is int) 
            && (context != null && context.PropertyDescriptor != null && typeof(int) == context.PropertyDescriptor.PropertyType))
         {
            int propertyValue = Convert.ToInt32(value);
            // Integer division drops the remainder: for example, 12500 displays as "12", and
            // typing "12" stores 12000.
            propertyValue = propertyValue / 1000;

            return propertyValue.ToString();
         }

         return base.ConvertTo(context, culture, value, destinationType);
      }

      // 文字列から変換
      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
      {
         if (value is string && (context != null && context.PropertyDescriptor != null && typeof(int) == context.PropertyDescriptor.PropertyType))
         {
            string propertyValue = Convert.ToString(value);
            // Text that int.TryParse rejects falls through to the base ConvertFrom.
            if (int.TryParse(propertyValue, out int result))
            {
               return result * 1000;
            }
         }

         return base.ConvertFrom(context, culture, value);
      }

      #endregion
   }

   /// <summary>
   /// Same pattern as PulseWidthConverter, but scaling uses UnitConverter between the internal
   /// value and kilohertz.
   /// </summary>
   public sealed class LaserFrequencyConverter : TypeConverter
   {

      #region 型変換の設定

      // 標準値のリストをサポートするかどうか
      public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
      {
         return true;
      }

      // 標準値のリストを返す
      public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
      {
         // Returns an empty list when there is no property descriptor in the context or no
         // frequencies.
         if (context != null && context.PropertyDescriptor != null)
         {
            var machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            var frequencies = machineParameters.GetLaserFrequencies();
            if (!frequencies.IsNullOrEmpty())
            {
               return new StandardValuesCollection(frequencies.ToArray());
            }
         }

         return new StandardValuesCollection(new int[] { });
      }

      // 文字列へ変換できるかどうか
      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
         return (typeof(string) == destinationType) || base.CanConvertTo(context, destinationType);
      }

      // 文字列から変換できるかどうか
      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
         return (typeof(string) == sourceType) || base.CanConvertFrom(context, sourceType);
      }

      // 文字列へ変換
      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
         if ((typeof(string) == destinationType) && (value is int)
            && (context != null && context.PropertyDescriptor != null && typeof(int) == context.PropertyDescriptor.PropertyType))
         {
            int propertyValue = Convert.ToInt32(value);
            propertyValue = UnitConverter.InternalHzToKiloHz(propertyValue);

            // "D" formats the scaled value as plain decimal digits with no group separators.
            return propertyValue.ToString("D");
         }

         return base.ConvertTo(context, culture, value, destinationType);
      }

      // 文字列から変換
      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
      {
         if (value is string && (context != null && context.PropertyDescriptor != null && typeof(int) == context.PropertyDescriptor.PropertyType))
         {
            string propertyValue = Convert.ToString(value);
            if (int.TryParse(propertyValue, out int result))
            {
               // The parsed kilohertz text is converted back to the internal unit before it is
               // returned.
               result = UnitConverter.KiloHzToInternalHz(result);
               return result;
            }
         }

         return base.ConvertFrom(context, culture, value);
      }

      #endregion
   }

   internal sealed class CounterFinishOutputSettingConverter : SortedPropertyConverter
   {
      #region メソッド

      protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
      {
         bool active = true;

         if (value is CounterFinishOutputSetting model)
         {
            // Each of the four finish-terminal properties is mapped to a terminal number and name.
            // Example: pnFinishTerminal2 gives number 32 with TerminalNameCountEndC.
            if (item.Name == CounterFinishOutputSetting.pnFinishTerminal0
               || item.Name == CounterFinishOutputSetting.pnFinishTerminal1
               || item.Name == CounterFinishOutputSetting.pnFinishTerminal2
               || item.Name == CounterFinishOutputSetting.pnFinishTerminal3)
            {
               int terminalNumber = 0;
               string terminalName = string.Empty;
               if (item.Name == CounterFinishOutputSetting.pnFinishTerminal0)
               {
                  terminalNumber = 30;
                  terminalName = Constants.Default.TerminalNameCountEndA;
               }
               if (item.Name == CounterFinishOutputSetting.pnFinishTerminal1)
               {
                  terminalNumber = 31;
                  terminalName = Constants.Default.TerminalNameCountEndB;
               }
               if (item.Name == CounterFinishOutputSetting.pnFinishTerminal2)
               {
                  terminalNumber = 32;
                  terminalName = Constants.Default.TerminalNameCountEndC;
               }
               if (item.Name == CounterFinishOutputSetting.pnFinishTerminal3)
               {
                  terminalNumber = 33;
                  terminalName = Constants.Default.TerminalNameCountEndD;
               }

               // 端子名と端子番号を表示名に付ける
               var displayInfo =
                  string.Format(Constants.Default.CounterFinishOutputFormat, terminalName, Resources.TerminalNo,
                        terminalNumber);
               // The composed text goes into the descriptor's string argument, while the item's
               // own browsable and read-only states are kept.
               return new DynamicDisplayDescriptor(item, item.IsBrowsable, item.IsReadOnly, displayInfo);
            }
         }

         // Every other property, and any value that is not a CounterFinishOutputSetting, gets an
         // active descriptor.
         return new DynamicDisplayDescriptor(item, active);
      }

      #endregion
   }

   /// <summary>
   /// Adds nothing, so I/O settings follow SortedPropertyConverter's behavior unchanged.
   /// </summary>
   internal sealed class IOSettingConverter : SortedPropertyConverter
   {
   }

   internal class PowerCorrectionSettingConverter : SortedPropertyConverter
   {
      #region メソッド

      protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
      {
         bool active = true;

         PowerCorrectionSetting model = value as PowerCorrectionSetting;
         if (model != null)
         {
            if (item.Name == PowerCorrectionSetting.pnParameterSetting)
            {
               // The parameter setting is active only when power correction is set to Do.
               active = model.Enable == DisplayedDoNot.Do;
            }
         }

         return new DynamicDisplayDescriptor(item, active);
      }

      #endregion
   }

   internal class GuideViewCommandParameterConverter : SortedPropertyConverter
   {
      #region メソッド

      protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
      {
         bool active = true;
         bool readOnly = item.IsReadOnly;

         GuideViewCommandParameter model = value as GuideViewCommandParameter;
         if (model != null)
         {
            // NONE counts as area view, alongside AREA_VIEW.
            bool guideViewModeIsAreaView =
            model.GuideViewMode == GuideViewMode.NONE ||
            model.GuideViewMode == GuideViewMode.AREA_VIEW;

            if (item.Name == GuideViewCommandParameter.pnGuideScanSpeed)
            {
               // Scan speed is limited only in FLYING mode; in other modes it stays active.
               if (FlyingModeOptions.FLYING == model.ParentFile.GetFlyingMode())
               {
                  active = guideViewModeIsAreaView;
               }
            }
            // A separate if, not an else-if; the guide view mode is always active, and Z
            // displacement is active only in area-view modes.
            if(  item.Name == GuideViewCommandParameter.pnGuideViewMode)
            {
               //ベクトルガイドは常に有効
               active = true;
            }
            else if(item.Name == GuideViewCommandParameter.pnZ_henni)
            {
               active = guideViewModeIsAreaView;
            }
         }

         return new DynamicDisplayDescriptor(item, active, readOnly);
      }

      #endregion
   }

   #region FixedPointConsverter

   /// <summary>
   /// Adds nothing to FixedPointConverter; it only gives slider-bound properties their own
   /// converter type.
   /// </summary>
   public class SliderFixedPointConverter : FixedPointConverter
   {
      #region コンストラクタ
      #endregion

      #region メソッド

      #endregion
   }

   #endregion

   /// <summary>
   /// A bare TypeConverter. Its inherited GetPropertiesSupported returns false, so a property using
   /// it shows no expandable sub-properties.
   /// </summary>
   public class NonExpandableTypeConverter : TypeConverter
   {
      #region コンストラクタ
      #endregion
   }
   #endregion
}
