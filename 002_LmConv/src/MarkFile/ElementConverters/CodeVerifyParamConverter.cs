/*
 * Converts the code-verify (image inspection) settings of GeneralSetting to and from the
 * TCodeVerifyParamElement layout. Write serialises every field with param_type 17 and no version
 * checks. ReadTypeSpecified restores the fields into the MarkingFile's General setting in groups
 * gated by version (108, 1501, 3010), so a field missing from an older file keeps its current
 * value. Reading does nothing when the scope is not a MarkingFile or has no General setting. The
 * generic WriteEntry throws, so callers must use Write.
 */
using System;
using LmConv.Common;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmConv.MarkFile.ElementConverters
{
    class CodeVerifyParamConverter : ParamElementConverter
    {
        internal unsafe void Write(ExtendableBuffer buffer, ref int position, ref int count, GeneralSetting setting)
        {
            var size = sizeof(TCodeVerifyParamElement);
            buffer.Alloc(size);

            fixed (byte* p = &buffer.Buffer[position])
            {
                var entry = (TCodeVerifyParamElement*)p;

                entry->super.element.type = 8195;
                entry->super.element.size = (ushort)size;
                entry->super.param_type = 17;
                // The enum is stored as a byte. Reading maps zero to Not and any nonzero byte to
                // Do.
                entry->enabled = (byte)setting.IsEnabledImageInspection;
                // Stored as 1 for EachAction and 0 otherwise. Reading turns any nonzero value back
                // into EachAction and zero into Once.
                entry->timing_in_enabled = (byte)(setting.CodeReadBundleControl == SignalInputTiming.EachAction ? 1 : 0);
                entry->capture_times = (byte)setting.CodeReadImagingTime;
                entry->target_device = (byte)setting.CodeReadImageProcessorType;
                entry->product_type = setting.CodeReadImageProsessor;
                entry->connect_timeout = setting.ImageInspectionResponseTimeOut;
                entry->target_obj_num = setting.TargetObjectNo;
                // Checker numbers are narrowed to 16 bits to fit the ushort fields.
                entry->check_num_code = (ushort)setting.CodeOrCharacterObjectCheckerNo;
                entry->enabled_human_readable = Convert.ToByte(
                    setting.IsVerifyHumanReadableCharacter);
                entry->enabled_human_readable_2D = Convert.ToByte(
                    setting.IsVerifyHumanReadableCharacterFor2D);
                entry->check_num_1d = (ushort)setting.HumanReadableCharacterCheckerNo;
                entry->check_num_2d = (ushort)setting.HumanReadableCharacterCheckerNoFor2D;
                entry->lpabr30_load_setup = Convert.ToByte(
                    setting.LPABR30LoadSetup);
                entry->lpabr30_setup_number = (ushort)setting.LPABR30SetupNo;
            }

            position += size;
            count += 1;
        }

        protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope)
        {
            TCodeVerifyParamElement* entry = (TCodeVerifyParamElement*)paramEntry;

            // Unlike the barcode converter, a wrong scope or a null General setting is skipped
            // without an error.
            if (scope is MarkingFile file && file.General != null)
            {
                file.General.IsEnabledImageInspection = entry->enabled == 0 ? DisplayedDoNot.Not : DisplayedDoNot.Do;
                file.General.CodeReadBundleControl = entry->timing_in_enabled != 0 ? SignalInputTiming.EachAction : SignalInputTiming.Once;
                file.General.CodeReadImageProsessor = entry->product_type;

                // Files from version 108 add the capture count and the image processor type.
                if (ReadingFileVersion >= 108)
                {
                    file.General.CodeReadImagingTime = entry->capture_times;

                    file.General.CodeReadImageProcessorType = (ImageProcessorType)entry->target_device;
                }
                // Files from version 1501 add the timeout, the target object and all checker
                // numbers.
                if (ReadingFileVersion >= 1501)
                {
                    file.General.ImageInspectionResponseTimeOut = entry->connect_timeout;
                    file.General.TargetObjectNo = entry->target_obj_num;
                    file.General.CodeOrCharacterObjectCheckerNo = entry->check_num_code;
                    file.General.IsVerifyHumanReadableCharacter = Convert.ToBoolean(entry->enabled_human_readable);
                    file.General.IsVerifyHumanReadableCharacterFor2D = Convert.ToBoolean(entry->enabled_human_readable_2D);
                    file.General.HumanReadableCharacterCheckerNo = entry->check_num_1d;
                    file.General.HumanReadableCharacterCheckerNoFor2D = entry->check_num_2d;
                }
                // Only files from version 3010 carry the LPABR30 setup fields.
                if (ReadingFileVersion >= 3010)
                {
                    file.General.LPABR30LoadSetup = Convert.ToBoolean(entry->lpabr30_load_setup);
                    file.General.LPABR30SetupNo = entry->lpabr30_setup_number;
                }
            }

            // Values land on file.General, so no setting object is returned.
            return null;
        }

        /// <summary>
        /// This converter is written only through Write, so the generic path throws.
        /// </summary>
        protected override void WriteEntry(SettingBase setting, ExtendableBuffer buffer, ref int position, ref int count)
        {
            throw new NotSupportedException();
        }
    }

}
