/*
 * Converts the fine adjustments of a step-and-repeat grid to and from parameter elements.
 * StepRepeatParamConverter writes one element per adjustment, right after the step-repeat element,
 * and passes the group ID. Reading builds a StepAdjustSetting and adds it to the first
 * StepRepeatSetting already in the scope, so that setting must have been read before any
 * adjustment arrives. Row and column numbers are one-based in the model and zero-based in the
 * file. Target kinds and adjust kinds are mapped both ways, and any unmapped value throws
 * ArgumentOutOfRangeException.
 */
using LmCore.MarkingData;
using System;
using System.Linq;

namespace LmConv.MarkFile.ElementConverters
{
    internal class StepRepeatAdjustParamConverter : ParamElementConverter
    {
        /// <summary>
        /// Writes a single adjustment. groupID ties the adjustment to the enclosing object group
        /// and is narrowed to ushort.
        /// </summary>
        public unsafe void WriteEntry(LmConv.Common.ExtendableBuffer buffer, ref int position, ref int count, int groupID, StepAdjustSetting adjust)
        {
            int size = sizeof(TStepRepeatAdjustParamElement);
            buffer.Alloc(size);
            fixed (byte* p = &buffer.Buffer[position])
            {
                var element = (TStepRepeatAdjustParamElement*)p;
                element->super.element.type = ELEMENT_TYPE.ELEMENT_TYPE_PARAM;
                element->super.element.size = (ushort)size;
                element->super.param_type = (ushort)GET_PARAM_TYPE.STEP_REPEAT_ADJUST;
                element->adjust_id = adjust.ID;
                element->group_id = (ushort)groupID;
                // Both kind conversions throw for unmapped values after the header bytes have
                // already been filled.
                element->target_type = ConvertTargetKind(adjust.TargetKind);
                element->adjust_type = ConvertAdjustKind(adjust.AdjustKind);
                // The file stores rows and columns zero-based. Example: StartRow 1 is written as
                // 0, and a stored 0 reads back as 1.
                element->start_row = (ushort)(adjust.StartRow - 1);
                element->start_col = (ushort)(adjust.StartCol - 1);
                element->end_row = (ushort)(adjust.EndRow - 1);
                element->end_col = (ushort)(adjust.EndCol - 1);
                element->x = adjust.X;
                element->y = adjust.Y;
                element->z = adjust.Z;
                element->angle = adjust.Angle;
                element->power = adjust.Power;
            }
            position += size;

            count++;
        }

        protected override void WriteEntry(SettingBase setting, LmConv.Common.ExtendableBuffer buffer, ref int position, ref int count)
        {
            // StepRepeatParamConverter から呼ぶ WriteEntry を使うので、この形での変換処理は不要です。
            throw new NotImplementedException();
        }

        protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope)
        {
            var element = (TStepRepeatAdjustParamElement*)paramEntry;
            // The type test makes FirstOrDefault return null when the scope has no
            // StepRepeatSetting, and the adjustment is then dropped.
            var target = (StepRepeatSetting)scope.Settings.FirstOrDefault(s => s is StepRepeatSetting);
            if (target != null)
            {
                var srAdjust = new StepAdjustSetting
                {
                    ID = element->adjust_id,
                    TargetKind = ConvertTargetKind(element->target_type),
                    AdjustKind = ConvertAdjustKind(element->adjust_type),
                    StartRow = element->start_row + 1,
                    StartCol = element->start_col + 1,
                    EndRow = element->end_row + 1,
                    EndCol = element->end_col + 1,
                    X = element->x,
                    Y = element->y,
                    Z = element->z,
                    Angle = element->angle,
                    Power = element->power,
                };
                target.Add(srAdjust);
            }
            // Returns null because the adjustment is stored through target.Add rather than
            // returned as a setting of its own.
            return null;
        }

        /// <summary>
        /// Stored FineAdjust becomes Adjust in the model, and MarkOff keeps its name; any other
        /// byte throws.
        /// </summary>
        private static StepAdjustKind ConvertAdjustKind(byte adjustKind)
        {
            switch ((TStepRepeatAdjustParamElement.AdjustKind)adjustKind)
            {
                case TStepRepeatAdjustParamElement.AdjustKind.FineAdjust:
                    return StepAdjustKind.Adjust;
                case TStepRepeatAdjustParamElement.AdjustKind.MarkOff:
                    return StepAdjustKind.MarkOff;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// This is the inverse of the mapping above, so a model value written and read back comes
        /// out unchanged.
        /// </summary>
        private static byte ConvertAdjustKind(StepAdjustKind kind)
        {
            switch (kind)
            {
                case StepAdjustKind.Adjust:
                    return (byte)TStepRepeatAdjustParamElement.AdjustKind.FineAdjust;
                case StepAdjustKind.MarkOff:
                    return (byte)TStepRepeatAdjustParamElement.AdjustKind.MarkOff;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Stored RectArea becomes Rect in the model, and Single, Rows and Cols keep their names;
        /// any other byte throws.
        /// </summary>
        private static StepAdjustTargetKind ConvertTargetKind(byte targetKind)
        {
            switch ((TStepRepeatAdjustParamElement.TargetKind)targetKind)
            {
                case TStepRepeatAdjustParamElement.TargetKind.Single:
                    return StepAdjustTargetKind.Single;
                case TStepRepeatAdjustParamElement.TargetKind.Rows:
                    return StepAdjustTargetKind.Rows;
                case TStepRepeatAdjustParamElement.TargetKind.Cols:
                    return StepAdjustTargetKind.Cols;
                case TStepRepeatAdjustParamElement.TargetKind.RectArea:
                    return StepAdjustTargetKind.Rect;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// This is the inverse of the mapping above, so Rect is written as RectArea.
        /// </summary>
        private static byte ConvertTargetKind(StepAdjustTargetKind kind)
        {
            switch (kind)
            {
                case StepAdjustTargetKind.Single:
                    return (byte)TStepRepeatAdjustParamElement.TargetKind.Single;
                case StepAdjustTargetKind.Rows:
                    return (byte)TStepRepeatAdjustParamElement.TargetKind.Rows;
                case StepAdjustTargetKind.Cols:
                    return (byte)TStepRepeatAdjustParamElement.TargetKind.Cols;
                case StepAdjustTargetKind.Rect:
                    return (byte)TStepRepeatAdjustParamElement.TargetKind.RectArea;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }
}
