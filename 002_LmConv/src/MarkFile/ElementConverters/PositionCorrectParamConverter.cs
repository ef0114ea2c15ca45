/*
 * Converts the position-correction settings of GeneralSetting (the PosCor fields) to and from the
 * TPositionCorrectParamElement layout. Write fills every field with param_type 16.
 * ReadTypeSpecified copies the fields back into the MarkingFile's General setting and gates the
 * newer ones by ReadingFileVersion, at 108 and 1501. Reading is skipped without an error when the
 * scope is not a MarkingFile or has no General setting. The generic WriteEntry throws.
 */
using System;
using LmConv.Common;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmConv.MarkFile.ElementConverters
{
    class PositionCorrectParamConverter : ParamElementConverter
    {
        internal unsafe void Write(ExtendableBuffer buffer, ref int position, ref int count, GeneralSetting setting)
        {
            var size = sizeof(TPositionCorrectParamElement);
            buffer.Alloc(size);

            fixed (byte* p = &buffer.Buffer[position])
            {
                var entry = (TPositionCorrectParamElement*)p;

                entry->super.element.type = 8195;
                entry->super.element.size = (ushort)size;
                entry->super.param_type = 16;
                // Reading treats zero as Not and any other byte as Do.
                entry->enabled = (byte)setting.PosCorDo;
                // 1 means EachAction. Reading maps any nonzero value back to EachAction and zero
                // to Once.
                entry->timing_in_enabled = (byte)(setting.PosCorBundleControl == SignalInputTiming.EachAction ? 1 : 0);
                entry->capture_times = (byte)setting.PosCorImagingTime;
                entry->target_device = (byte)setting.PosCorImageProcessorType;
                entry->product_type = setting.PosCorImageProsessor;
                entry->connect_timeout = setting.PosCorResponseTimeOut;
            }

            position += size;
            count += 1;
        }

        protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope)
        {
            TPositionCorrectParamElement* entry = (TPositionCorrectParamElement*)paramEntry;

            if (scope is MarkingFile file && file.General != null)
            {
                file.General.PosCorDo = entry->enabled == 0 ? DisplayedDoNot.Not : DisplayedDoNot.Do;
                file.General.PosCorBundleControl = entry->timing_in_enabled != 0 ? SignalInputTiming.EachAction : SignalInputTiming.Once;
                file.General.PosCorImageProsessor = entry->product_type;

                // The capture count and processor type exist only in files from version 108. Older
                // files leave these settings unchanged.
                if (ReadingFileVersion >= 108)
                {
                    file.General.PosCorImagingTime = entry->capture_times;

                    file.General.PosCorImageProcessorType = (ImageProcessorType)entry->target_device;
                }
                // The response timeout is read only from files of version 1501 or later.
                if (ReadingFileVersion >= 1501)
                    file.General.PosCorResponseTimeOut = entry->connect_timeout;
            }

            return null;
        }

        /// <summary>
        /// Callers use Write instead, so this path throws.
        /// </summary>
        protected override void WriteEntry(SettingBase setting, ExtendableBuffer buffer, ref int position, ref int count)
        {
            throw new NotSupportedException();
        }
    }

}
