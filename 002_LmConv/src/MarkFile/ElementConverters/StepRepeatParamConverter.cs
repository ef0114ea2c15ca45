/*
 * Converts an object group's step-and-repeat setting to and from a step-repeat parameter element.
 * Reading builds a new StepRepeatSetting for the scope from the grid size, step lengths, base
 * position and counting options. The count start anchor is read only for file versions 126 and
 * later. Writing takes the group ID from the setting's parent, which must be an ObjectGroup, fills
 * the element, and then calls StepRepeatAdjustParamConverter for each fine adjustment with that
 * ID. Base positions map one to one in both directions, while count start anchors map the four
 * corners to 0 to 3 and everything else to -1.
 */
using LmCore.MarkingData;
using System;

namespace LmConv.MarkFile.ElementConverters
{
    /// <summary>
    /// StepRepeatをLMF形式に変換するクラス
    /// </summary>
    internal class StepRepeatParamConverter : ParamElementConverter
    {
        protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope)
        {
            var element = (TStepRepeatParamElement*)paramEntry;

            // The flags are read as bytes: any nonzero enabled or count_each_step is true, and any
            // nonzero count_mark_off gives CountMarkOffStep.
            var setting = new StepRepeatSetting(scope)
            {
                Enabled = System.Convert.ToBoolean(element->enabled),

                // 原点、列、行、整数長、小数長
                Row = (int)element->rows,
                Col = (int)element->cols,
                BasePosition = ConvertBasePosition(element->base_position),
                RowStep = element->row_step,
                ColStep = element->col_step,

                // 各処理前にカウントアップするかどうか
                // 打刻(マーキング)OFFの場合はステップアンドリピートのカウントを行わないかどうか
                CountUpEachStep = Convert.ToBoolean(element->count_each_step),
                MarkingOffCountAction = element->count_mark_off != 0 ?
                    StepRepeatCountOption.CountMarkOffStep : StepRepeatCountOption.None,

                // 打刻方向
                MarkingDirection = element->count_direction == 0 ?
                    StepRepeatMarkDirection.Horizontal : StepRepeatMarkDirection.Vertical,
            };

            // For older files, CountStartPosition stays at whatever the constructor set.
            if (ReadingFileVersion >= 126)
            {
                // ver.1.2.6以降はカウント開始アンカーを読み込む
                setting.CountStartPosition = ConvertToStepRepeatCountAnchorOption(element->count_start_pos);
            }

            return setting;
        }

        protected override unsafe void WriteEntry(SettingBase setting,
            LmConv.Common.ExtendableBuffer buffer, ref int position, ref int count)
        {
            var srSetting = setting as StepRepeatSetting;
            if (srSetting == null)
            {
                throw new System.InvalidOperationException("setting isn't StepRepeatSetting.");
            }

            // This is an explicit cast, so a parent that is not an ObjectGroup throws
            // InvalidCastException here, before anything is written.
            var scopeObj = (ObjectGroup)srSetting.Parent;
            var groupID = scopeObj.ID;

            int size = sizeof(TStepRepeatParamElement);
            buffer.Alloc(size);
            fixed (byte* p = &buffer.Buffer[position])
            {
                var e = (TStepRepeatParamElement*)p;
                //EntryPtrのInit()で行う作業
                e->super.element.size = (ushort)size;
                e->super.element.type = ELEMENT_TYPE.ELEMENT_TYPE_PARAM;
                //冗長ですが
                //PARAM_TYPE代入部分
                e->super.param_type = (ushort)GET_PARAM_TYPE.STEP_REPEAT;
                //特有の項目
                e->group_id = (ushort)groupID;
                e->enabled = System.Convert.ToByte(srSetting.Enabled);
                // 原点、列、行、整数長、小数長
                e->base_position = (byte)ConvertBasePosition(srSetting.BasePosition);
                e->rows = (ushort)srSetting.Row;
                e->cols = (ushort)srSetting.Col;
                e->row_step = srSetting.RowStep;
                e->col_step = srSetting.ColStep;

                // 各処理前にカウントアップするかどうか
                // 打刻(マーキング)OFFの場合はステップアンドリピートのカウントを行わないかどうか
                e->count_each_step = Convert.ToByte(srSetting.CountUpEachStep);
                // Written as 1 or 0, which matches the nonzero test used when reading.
                e->count_mark_off = srSetting.MarkingOffCountAction == StepRepeatCountOption.CountMarkOffStep ? (byte)1 : (byte)0;
                e->count_direction = srSetting.MarkingDirection == StepRepeatMarkDirection.Horizontal ? (byte)0 : (byte)1;
                // The anchor is written for every file, whatever version was read; only the reader
                // checks the version.
                e->count_start_pos = ConvertFromStepRepeatCountAnchorOption(srSetting.CountStartPosition);
            }
            position += size;

            count++;

            // Adjustments are written after the step-repeat element so they follow it in the
            // buffer. The adjustment reader attaches each one to a StepRepeatSetting already in
            // scope, and each carries the same group ID.
            var adjustConverter = new StepRepeatAdjustParamConverter();
            foreach (var adjust in srSetting.FineAdjustment)
            {
                adjustConverter.WriteEntry(buffer, ref position, ref count, groupID, adjust);
            }
        }

        /// <summary>
        /// A stored base position outside the four corners throws ArgumentOutOfRangeException.
        /// </summary>
        private static StepRepeatAnchor ConvertBasePosition(byte basePosition)
        {
            switch ((TStepRepeatParamElement.BasePosition)basePosition)
            {
                case TStepRepeatParamElement.BasePosition.LeftTop:
                    return StepRepeatAnchor.LeftTop;
                case TStepRepeatParamElement.BasePosition.RightTop:
                    return StepRepeatAnchor.RightTop;
                case TStepRepeatParamElement.BasePosition.LeftBottom:
                    return StepRepeatAnchor.LeftBottom;
                case TStepRepeatParamElement.BasePosition.RightBottom:
                    return StepRepeatAnchor.RightBottom;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        private static TStepRepeatParamElement.BasePosition ConvertBasePosition(StepRepeatAnchor basePositionType)
        {
            switch (basePositionType)
            {
                case StepRepeatAnchor.LeftTop:
                    return TStepRepeatParamElement.BasePosition.LeftTop;
                case StepRepeatAnchor.RightTop:
                    return TStepRepeatParamElement.BasePosition.RightTop;
                case StepRepeatAnchor.LeftBottom:
                    return TStepRepeatParamElement.BasePosition.LeftBottom;
                case StepRepeatAnchor.RightBottom:
                    return TStepRepeatParamElement.BasePosition.RightBottom;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// ステップアンドリピートのカウント開始アンカー値を LMC, LMF 格納値に変換します
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static sbyte ConvertFromStepRepeatCountAnchorOption(StepRepeatCountAnchorOption value)
        {
            // Example: RightBottom is stored as 2. BasePosition, or any value not listed here, is
            // stored as -1, which reads back as BasePosition.
            switch (value)
            {
                case StepRepeatCountAnchorOption.LeftTop: return 0;
                case StepRepeatCountAnchorOption.RightTop: return 1;
                case StepRepeatCountAnchorOption.RightBottom: return 2;
                case StepRepeatCountAnchorOption.LeftBottom: return 3;
                default: return -1;
            }
        }

        /// <summary>
        /// ステップアンドリピートのカウント開始アンカー値を LMC, LMF から変換します
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static StepRepeatCountAnchorOption ConvertToStepRepeatCountAnchorOption(sbyte value)
        {
            // Any value outside 0 to 3, including -1, becomes BasePosition, so this conversion
            // never throws on read.
            switch (value)
            {
                case 0: return StepRepeatCountAnchorOption.LeftTop;
                case 1: return StepRepeatCountAnchorOption.RightTop;
                case 2: return StepRepeatCountAnchorOption.RightBottom;
                case 3: return StepRepeatCountAnchorOption.LeftBottom;
                default: return StepRepeatCountAnchorOption.BasePosition;
            }
        }
    }
}
