/*
 * Converts the trigger settings of GeneralSetting (trigger mode, stop halfway, and scan count
 * limits and interval) to and from the TTriggerParamElement layout with param_type 24. A
 * continuous_max of zero marks the maximum as disabled: Write stores zero when
 * IsMaxScanningTimesEnabled is false, and reading derives the flag from a nonzero value. Reading
 * is skipped when the scope is not a MarkingFile or has no General setting. The generic WriteEntry
 * throws.
 */
using System;
using LmConv.Common;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmConv.MarkFile.ElementConverters
{
    class TriggerParamConverter : ParamElementConverter
    {
        protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope)
        {
            TTriggerParamElement* entry = (TTriggerParamElement*)paramEntry;

            if (scope is MarkingFile file && file.General != null)
            {
                // The stored byte is converted through EnumHelper.ConvertToEnum, with the current
                // TriggerMode passed as the second argument.
                file.General.TriggerMode = EnumHelper.ConvertToEnum(Convert.ToInt32(entry->file_continuous), file.General.TriggerMode);

                file.General.AllowToStopHalfway = Convert.ToBoolean(entry->suspend_enable);
                file.General.IsMaxScanningTimesEnabled = entry->continuous_max != 0;
                // When the entry holds zero, MaxScanningTimes keeps its current value. An enabled
                // maximum of 0 therefore reads back as disabled.
                if (file.General.IsMaxScanningTimesEnabled)
                    file.General.MaxScanningTimes = Convert.ToInt32(entry->continuous_max);
                file.General.MinScanningTimes = Convert.ToInt32(entry->continuous_min);
                file.General.ScanningInterval = Convert.ToInt32(entry->continuous_interval);
            }

            return null;
        }

        protected override void WriteEntry(SettingBase setting, ExtendableBuffer buffer, ref int position, ref int count)
        {
            throw new NotSupportedException();
        }

        internal unsafe void Write(ExtendableBuffer buffer, ref int position, ref int count, GeneralSetting setting)
        {
            int size = sizeof(TTriggerParamElement);
            buffer.Alloc(size);
            fixed (byte* p = &buffer.Buffer[position])
            {
                TTriggerParamElement* entry = (TTriggerParamElement*)p;
                entry->super.element.type = 8195;
                entry->super.element.size = (ushort)size;
                entry->super.param_type = 24;

                // generate_mode is always written as zero.
                entry->generate_mode = 0;
                entry->file_continuous = Convert.ToByte(setting.TriggerMode);
                entry->suspend_enable = Convert.ToByte(setting.AllowToStopHalfway);
                // For example, enabled with 5 is stored as 5, and disabled is stored as 0.
                // Convert.ToUInt16 throws OverflowException for values below 0 or above 65535.
                entry->continuous_max =
                    setting.IsMaxScanningTimesEnabled
                    ? Convert.ToUInt16(setting.MaxScanningTimes)
                    : (ushort)0;
                entry->continuous_min = Convert.ToUInt16(setting.MinScanningTimes);
                entry->continuous_interval = Convert.ToUInt32(setting.ScanningInterval);
            }

            position += size;
            count += 1;
        }
    }

}
