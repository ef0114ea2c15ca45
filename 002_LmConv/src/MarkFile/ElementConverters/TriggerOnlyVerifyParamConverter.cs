/*
 * Converts the trigger-only verify variant of the image inspection settings, using the same
 * GeneralSetting code-read fields as the code-verify converter but a smaller layout with
 * param_type 26. Write stores the enable flag, timing, capture count, processor type and model,
 * and the timeout. Reading has no version gates, and it also sets ImageInspectionType to
 * CaptureAndInspect, a value the entry does not store. The generic WriteEntry throws.
 */
using System;
using LmConv.Common;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmConv.MarkFile.ElementConverters
{
    class TriggerOnlyVerifyParamConverter : ParamElementConverter
    {
        internal unsafe void Write(ExtendableBuffer buffer, ref int position, ref int count, GeneralSetting setting)
        {
            var size = sizeof(TTrigerOnlyVerifyParamElement);
            buffer.Alloc(size);

            fixed (byte* p = &buffer.Buffer[position])
            {
                var entry = (TTrigerOnlyVerifyParamElement*)p;

                entry->super.element.type = 8195;
                entry->super.element.size = (ushort)size;
                entry->super.param_type = 26;
                // Reading maps zero to Not and any nonzero byte to Do.
                entry->enabled = (byte)setting.IsEnabledImageInspection;
                // 1 stands for EachAction and 0 for anything else. Reading maps nonzero back to
                // EachAction.
                entry->timing_in_enabled = (byte)(setting.CodeReadBundleControl == SignalInputTiming.EachAction ? 1 : 0);
                entry->capture_times = (byte)setting.CodeReadImagingTime;
                entry->target_device = (byte)setting.CodeReadImageProcessorType;
                entry->product_type = setting.CodeReadImageProsessor;
                entry->connect_timeout = setting.ImageInspectionResponseTimeOut;
            }

            position += size;
            count += 1;
        }

        protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope)
        {
            TTrigerOnlyVerifyParamElement* entry = (TTrigerOnlyVerifyParamElement*)paramEntry;

            // Skipped without an error when the scope is not a MarkingFile or has no General
            // setting.
            if (scope is MarkingFile file && file.General != null)
            {
                file.General.IsEnabledImageInspection = entry->enabled == 0 ? DisplayedDoNot.Not : DisplayedDoNot.Do;
                file.General.CodeReadBundleControl = entry->timing_in_enabled != 0 ? SignalInputTiming.EachAction : SignalInputTiming.Once;
                file.General.CodeReadImageProsessor = entry->product_type;
                file.General.CodeReadImagingTime = entry->capture_times;

                file.General.CodeReadImageProcessorType = (ImageProcessorType)entry->target_device;
                file.General.ImageInspectionResponseTimeOut = entry->connect_timeout;
                // The entry type itself implies the inspection type, so it is set here and never
                // read from a field.
                file.General.ImageInspectionType = ImageInspectionType.CaptureAndInspect;
            }

            return null;
        }

        protected override void WriteEntry(SettingBase setting, ExtendableBuffer buffer, ref int position, ref int count)
        {
            throw new NotSupportedException();
        }
    }
}
