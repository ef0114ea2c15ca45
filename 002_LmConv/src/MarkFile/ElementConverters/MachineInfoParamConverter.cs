/*
 * Writes a machine-information parameter element filled from the current machine parameters, and
 * on reading restores only the laser group. Writing goes through the static Write, because the
 * base dispatch has no writer for this type.
 */
using LmConv.Common;
using LmCore.MarkingData;
using LmCore.Utility;
using System;

namespace LmConv.MarkFile.ElementConverters
{
    internal class MachineInfoParamConverter : ParamElementConverter
    {
        internal static unsafe void Write(ExtendableBuffer buffer, ref int position, ref int count)
        {
            // Values come from the shared editing context resolved through ServiceLocator at write
            // time, not from any setting.
            var current = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            var size = sizeof(TMachineInfoParamElement);

            buffer.Alloc(size);
            fixed (byte* ptr = &buffer.Buffer[position])
            {
#pragma warning disable CA1416
                var entry = (TMachineInfoParamElement*)ptr;
                entry->super.element.type = (int)ElementType.ParamEntry;
                entry->super.element.size = (ushort)size;
                entry->super.param_type = (int)ParamType.MachineInfo;
                entry->model = current.ModelNumber;
                // The marking area size is reinterpreted as uint without overflow checking.
                entry->workarea = unchecked((uint)current.MarkingAreaSize);
                entry->min_z = current.PositionZMin;
                entry->max_z = current.PositionZMax;
                entry->laser_group = current.LaserGroup;
#pragma warning restore CA1416
            }

            position += size;
            count++;
        }

        protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope)
        {
            var entry = (TMachineInfoParamElement*)paramEntry;
            // The laser group is read only from files of version 121 or later, and only when the
            // scope is a MarkingFile. Model, work area and Z range are not read back.
            if (this.ReadingFileVersion >= 121)
            {
                var markingFile = scope as MarkingFile;
                if (markingFile != null)
                {
                    markingFile.LaserGroup = entry->laser_group;
                }
            }

            // Returns null, because the element updates the file scope instead of producing a
            // setting.
            return null;
        }

        protected override void WriteEntry(SettingBase setting, ExtendableBuffer buffer, ref int position, ref int count)
        {
            // Never reached through GetWriter, which has no machine-info case. The static Write
            // above is called directly.
            throw new NotImplementedException();
        }
    }
}
