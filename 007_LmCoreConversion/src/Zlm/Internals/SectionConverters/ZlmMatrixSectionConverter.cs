/*
 * Converts the "Matrix" section of a ZLM input file into three things: the step-and-repeat grid,
 * numbered per-cell adjustments, and the X/Y offset of the first object group. OnInitialize runs
 * first and registers one empty StepAdjustSetting for each numeric key with an accepted ID, in
 * both targets.StepAdjusts and targets.StepRepeat. OnConvert later parses everything into detached
 * copies. It copies values into the targets only after the grid, every adjustment and the offsets
 * have all parsed, so a malformed field leaves the target repeat and offset values unchanged. When
 * parsing fails or repeat is disabled, the registered adjustments are removed again. Out-of-range
 * numbers are logged but still kept.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.Conversion.Properties;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    /// <summary>
    /// 変換用クラス
    /// </summary>
    internal class ZlmMatrixSectionConverter : ZlmSectionConverter
    {
        /// <summary>
        /// 初期化優先度を取得します。
        /// </summary>
        internal override int? InitializationPriority => 2;

        /// <summary>
        /// 変換優先度を取得します。
        /// </summary>
        internal override int? ConversionPriority => 2;

        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // The pattern selects keys made only of digits as adjustment entries. The named keys
            // M, L, C, LP, CP, X and Y are read later, in OnConvert.
            foreach (var entryName in context.InputData.FindEntries("Matrix", @"^\d+$"))
            {
                int id = ConvertToId(string.Empty, entryName);
                // The setting is created with the target repeat as its parent even when it is
                // rejected below, because the log entry formats its indexed name from this object.
                var stepAdjust = new StepAdjustSetting(targets.StepRepeat);
                // IDs not listed in ZlmFileDefinitions.StepAdjustEntryIds are logged as an invalid
                // format and skipped, so OnConvert never sees them.
                if (!ZlmFileDefinitions.StepAdjustEntryIds.Contains(id))
                {
                    context.Logger2.Add(FileConversionLog.Create(
                        FileConversionResults.InvalidFormat,
                        new[] { Resources.ZLM_StepRepeat, FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_StepAdjust, id) },
                        new[] { targets.StepRepeat.GetType().ToDisplayName(), FileConversionLogFormatter.FormatIndexedName(stepAdjust) }
                    ));
                    continue;
                }

                // Registering in both collections lets OnConvert find entries by ID and later
                // detach them from the repeat in one pass. These instances stay empty until
                // ApplyConvertedStepAdjusts copies the parsed values into them.
                targets.StepAdjusts.Add(id, stepAdjust);
                targets.StepRepeat.Add(stepAdjust);
            }
        }

        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // Parsing goes into a new setting with no parent rather than into targets.StepRepeat,
            // so a failure part-way through cannot leave half-written values in the target.
            var dstStepRepeat = new StepRepeatSetting(null);
            // This must run before the adjustments are parsed: rules 3 and 4 in
            // OnConvertStepAdjust read Col and Row from this setting as their end column or end
            // row.
            if (!OnConvertStepRepeat(context, dstStepRepeat))
            {
                OnFormatError(context, targets);
                return;
            }

            // This branch covers both a cleared enable bit in M and a 3D context, where
            // OnConvertStepRepeat switches repeat off but still returns true. Only the
            // placeholders are removed; the target repeat values are not overwritten on this path.
            if (!dstStepRepeat.Enabled)
            {
                foreach (var stepAdjust in targets.StepAdjusts)
                {
                    targets.StepRepeat.Remove(stepAdjust.Value);
                }
                targets.StepAdjusts.Clear();
                return;
            }

            var dstStepAdjusts = new List<StepAdjustSetting>();
            // Every registered ID is parsed, and a failure on any single one discards all of them
            // through OnFormatError.
            foreach (var stepAdjust in targets.StepAdjusts.ToArray())
            {
                var id = stepAdjust.Key;
                // Each parsed adjustment takes the detached repeat as its parent, never the
                // target.
                var dstStepAdjust = new StepAdjustSetting(dstStepRepeat);
                if (!OnConvertStepAdjust(context, dstStepRepeat, dstStepAdjust, id))
                {
                    OnFormatError(context, targets);
                    return;
                }
                dstStepAdjusts.Add(dstStepAdjust);
            }

            var dstObjectGroup = new ObjectGroup(ObjectGroupType.Compatible_2);
            if (!OnConvertObjectGroup(context, dstObjectGroup))
            {
                OnFormatError(context, targets);
                return;
            }

            // 全ての処理が成功した場合設定値を適用
            ApplyConvertedStepRepeat(dstStepRepeat, targets.StepRepeat);
            ApplyConvertedStepAdjusts(dstStepAdjusts, targets.StepAdjusts);
            // The offsets go to the first entry of targets.Groups; Enumerable.First throws if that
            // collection is empty.
            ApplyConvertedObjectGroup(dstObjectGroup, targets.Groups.First().Value);
        }

        /// <summary>
        /// Parses one numbered adjustment entry, which is a comma-separated list: field 0 is the
        /// rule, 1 a row, 2 a column, 3 X, 4 Y, 5 angle, 6 power and optionally 7 Z. Returns false
        /// on any unparsable field or too short a list, so OnConvert reports a format error.
        /// Out-of-range numbers are logged and still assigned.
        /// </summary>
        private bool OnConvertStepAdjust(FileConversionContext context, StepRepeatSetting stepRepeatSetting, StepAdjustSetting stepAdjustSetting, int id)
        {
            var section = "Matrix";
            var key = ConvertToKey(string.Empty, id);
            var value = string.Empty;
            if (context.InputData.HasEntry(section, key))
            {
                if (!context.InputData.TryGetString(section, key, out value))
                {
                    return false;
                }
            }
            else
            {
                // A missing key raises an exception instead of returning false, so it does not
                // become a format-error log.
                throw new System.ArgumentException("不正な微調整番号");
            }

            var entries = value.Split(',');
            // A list shorter than the length of ZlmFileDefinitions.StepAdjustSettingLength is a
            // format error. A longer list supplies Z from the extra field.
            if (entries.Length < ZlmFileDefinitions.StepAdjustSettingLength.Count())
            {
                return false;
            }

            stepAdjustSetting.TargetKind = StepAdjustTargetKind.Rows;
            var keyword = entries[0];
            int rule;
            if (TryParse(keyword, out rule))
            {
                // A rule outside 1 to 6 is logged as invalid and treated as 1. For example,
                // "9,3,4,..." becomes a Rows adjustment with TargetRow 3 and TargetCol 4.
                if (rule < 1 || 6 < rule)
                {
                    context.Logger2.Add(FileConversionLog.Create(
                        FileConversionResults.InvalidValue,
                        new[] { Resources.ZLM_StepRepeat, FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_StepAdjust, id), Resources.ZLM_StepAdjustItem},
                        new[] { stepRepeatSetting.GetType().ToDisplayName(), FileConversionLogFormatter.FormatIndexedName(stepAdjustSetting, id), PropertyNameHelper.GetDisplayName(() => stepAdjustSetting.TargetKind)},
                        rule, 1
                    ));
                    rule = 1;
                }
            }
            else
            {
                return false;
            }

            int password, targetPosition;
            // Field 1 is a row number and field 2 a column number; which of them are used depends
            // on the rule in the switch below.
            if (!TryParse(entries[1], out password)
                || !TryParse(entries[2], out targetPosition))
            {
                return false;
            }

            stepAdjustSetting.ID = id;
            // This compares the raw text, not the parsed rule, so only an exact "2" selects
            // MarkOff. A rule clamped from an invalid value therefore always becomes Adjust.
            stepAdjustSetting.AdjustKind = entries[0] == "2" ? StepAdjustKind.MarkOff : StepAdjustKind.Adjust;

            // Rules 1 and 2 give Rows with TargetRow and TargetCol. Rule 3 gives Rect from field 2
            // to the repeat Col, rule 4 Cols from field 1 to the repeat Row, rule 5 Rect with one
            // column (field 2), and rule 6 Cols with one row (field 1).
            switch (rule)
            {
                case 1:
                case 2:
                    stepAdjustSetting.TargetKind = StepAdjustTargetKind.Rows;

                    // A value outside the validator's range is only logged; the assignment after
                    // it still happens. Only a parse failure stops the conversion.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(stepAdjustSetting.TargetRow)), password))
                    {
                        context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_StepAdjust, id), Resources.ZLM_StepAdjustRow });
                    }
                    stepAdjustSetting.TargetRow = password;

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(stepAdjustSetting.TargetCol)), targetPosition))
                    {
                        context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_StepAdjust, id), Resources.ZLM_StepAdjustCol });
                    }
                    stepAdjustSetting.TargetCol = targetPosition;
                    break;
                case 3:
                    stepAdjustSetting.TargetKind = StepAdjustTargetKind.Rect;

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(stepAdjustSetting.StartCol)), targetPosition))
                    {
                        context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_StepAdjust, id), Resources.ZLM_StepAdjustCol });
                    }
                    stepAdjustSetting.StartCol = targetPosition;

                    // 元設定にマトリックスの列数が出てきていない場合があるのでバリデータでチェックできないの場合がある
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(stepAdjustSetting.EndCol)), stepRepeatSetting.Col))
                    {
                        // The warning names the matrix column count, because that is the value
                        // being stored as EndCol.
                        context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, Resources.ZLM_ColumnsNum });
                    }
                    // With C=8 in the file and field 2 = 3, this gives StartCol 3 and EndCol 8. If
                    // C is absent, EndCol takes whatever Col the new repeat setting started with.
                    stepAdjustSetting.EndCol = stepRepeatSetting.Col;
                    break;
                case 4:
                    stepAdjustSetting.TargetKind = StepAdjustTargetKind.Cols;

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(stepAdjustSetting.StartRow)), password))
                    {
                        context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_StepAdjust, id), Resources.ZLM_StepAdjustRow });
                    }
                    stepAdjustSetting.StartRow = password;

                    // 元設定にマトリックスの行数が出てきていない場合があるのでバリデータでチェックできないの場合がある
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(stepAdjustSetting.EndRow)), stepRepeatSetting.Row))
                    {
                        // The warning names the matrix row count, because that is the value being
                        // stored as EndRow.
                        context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, Resources.ZLM_StepRepeatRow });
                    }
                    // With L=5 in the file and field 1 = 2, this gives StartRow 2 and EndRow 5.
                    stepAdjustSetting.EndRow = stepRepeatSetting.Row;
                    break;
                case 5:
                    stepAdjustSetting.TargetKind = StepAdjustTargetKind.Rect;

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(stepAdjustSetting.StartCol)), targetPosition))
                    {
                        context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_StepAdjust, id), Resources.ZLM_StepAdjustCol });
                    }
                    stepAdjustSetting.StartCol = targetPosition;

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(stepAdjustSetting.EndCol)), targetPosition))
                    {
                        context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_StepAdjust, id), Resources.ZLM_StepAdjustCol });
                    }
                    // Start and end are the same column; for example, field 2 = 4 gives StartCol =
                    // EndCol = 4.
                    stepAdjustSetting.EndCol = targetPosition;
                    break;
                case 6:
                    stepAdjustSetting.TargetKind = StepAdjustTargetKind.Cols;

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(stepAdjustSetting.StartRow)), password))
                    {
                        context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_StepAdjust, id), Resources.ZLM_StepAdjustRow });
                    }
                    stepAdjustSetting.StartRow = password;

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(stepAdjustSetting.EndRow)), password))
                    {
                        context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_StepAdjust, id), Resources.ZLM_StepAdjustRow });
                    }
                    // Start and end are the same row; for example, field 1 = 6 gives StartRow =
                    // EndRow = 6.
                    stepAdjustSetting.EndRow = password;
                    break;
                default:
                    throw new System.ArgumentException("微調整のコマンド種別が不正");
            }

            int x;
            if (TryParse(entries[3], out x))
            {
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(stepAdjustSetting.X)), x))
                {
                    context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_StepAdjust, id), Resources.ZLM_StepAdjustX });
                }
                stepAdjustSetting.X = x;
            }
            else
            {
                return false;
            }

            int y;
            if (TryParse(entries[4], out y))
            {
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(stepAdjustSetting.Y)), y))
                {
                    context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_StepAdjust, id), Resources.ZLM_StepAdjustY });
                }
                stepAdjustSetting.Y = y;
            }
            else
            {
                return false;
            }
            int angle;
            if (TryParse(entries[5], out angle))
            {
                int angleResult;
                // The angle is stored at ten times the file value, so 45 becomes 450. If the
                // multiplication fails, the whole entry is rejected. The range check is made on
                // the value as read.
                if (!TryMultiply(angle, 10, out angleResult))
                {
                    return false;
                }
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(stepAdjustSetting.Angle)), angle))
                {
                    context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_StepAdjust, id), Resources.ZLM_Rotation });
                }
                stepAdjustSetting.Angle = angleResult;
            }
            else
            {
                return false;
            }
            int power;
            if (TryParse(entries[6], out power))
            {
                int powerResult;
                // Power uses the same tenfold scaling as the angle: 3 becomes 30.
                if (!TryMultiply(power, 10, out powerResult))
                {
                    return false;
                }
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(stepAdjustSetting.Power)), power))
                {
                    context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_StepAdjust, id), Resources.ZLM_StepAdjustPower });
                }
                stepAdjustSetting.Power = powerResult;
            }
            else
            {
                return false;
            }
            // Z is optional: it is read only when the list has more fields than the required
            // count, and it keeps its initial value otherwise.
            if (ZlmFileDefinitions.StepAdjustSettingLength.Count() < entries.Count())
            {
                int z;
                if (TryParse(entries[7], out z))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(stepAdjustSetting.Z)), z))
                    {
                        context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_StepAdjust, id), Resources.ZLM_StepAdjustZ });
                    }
                    stepAdjustSetting.Z = z;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads M, L, C, LP and CP into the detached repeat setting. Each key is optional and
        /// keeps the setting's initial value when absent. Returns false only when a key that is
        /// present fails to parse.
        /// </summary>
        private bool OnConvertStepRepeat(FileConversionContext context, StepRepeatSetting stepRepeatSetting)
        {
            var section = "Matrix";
            var value = 0;

            if (context.InputData.HasEntry(section, "M"))
            {
                if (context.InputData.TryParse(section, "M", out value))
                {
                    // Bit 0x20 of M enables repeat. Without M, value stays 0, so Enabled keeps its
                    // initial value and all flag bits below read as cleared.
                    stepRepeatSetting.Enabled = (value & 0b_0010_0000) != 0;
                }
                else
                {
                    return false;
                }
            }

            // When repeat is disabled, success is returned before any grid key is read; OnConvert
            // then drops the adjustments.
            if (!stepRepeatSetting.Enabled)
            {
                return true;
            }

            // In a 3D context, repeat is logged as an invalid value with false as its replacement
            // and is switched off. The method still returns true, so OnConvert takes its disabled
            // path.
            if (context.Is3D)
            {
                context.Logger2.Add(FileConversionLog.Create(
                    FileConversionResults.InvalidValue,
                    new[] { Resources.ZLM_StepRepeat },
                    new[] { stepRepeatSetting.GetType().ToDisplayName(), PropertyNameHelper.GetDisplayName(() => stepRepeatSetting.Enabled) },
                    stepRepeatSetting.Enabled,
                    false
                ));

                stepRepeatSetting.Enabled = false;
                return true;
            }

            if (context.InputData.HasEntry(section, "L"))
            {
                int val;
                if (context.InputData.TryParse(section, "L", out val))
                {
                    // Each grid value is range-checked and logged, but it is assigned even when
                    // out of range.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepRepeatSetting, nameof(stepRepeatSetting.Row)), val))
                    {
                        context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, Resources.ZLM_StepRepeatRow });
                    }
                    stepRepeatSetting.Row = val;
                }
                else
                {
                    return false;
                }
            }
            if (context.InputData.HasEntry(section, "C"))
            {
                int val;
                if (context.InputData.TryParse(section, "C", out val))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepRepeatSetting, nameof(stepRepeatSetting.Col)), val))
                    {
                        context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, Resources.ZLM_ColumnsNum });
                    }
                    stepRepeatSetting.Col = val;
                }
                else
                {
                    return false;
                }
            }
            if (context.InputData.HasEntry(section, "LP"))
            {
                int val;
                if (context.InputData.TryParse(section, "LP", out val))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepRepeatSetting, nameof(stepRepeatSetting.RowStep)), val))
                    {
                        context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, Resources.ZLM_StepRepeatRowStep });
                    }
                    stepRepeatSetting.RowStep = val;
                }
                else
                {
                    return false;
                }
            }
            if (context.InputData.HasEntry(section, "CP"))
            {
                int val;
                if (context.InputData.TryParse(section, "CP", out val))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepRepeatSetting, nameof(stepRepeatSetting.ColStep)), val))
                    {
                        context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, Resources.ZLM_StepRepeatColStep });
                    }
                    stepRepeatSetting.ColStep = val;
                }
                else
                {
                    return false;
                }
            }

            // The low two bits of M pick the anchor corner: 0 LeftTop, 1 RightTop, 2 LeftBottom, 3
            // RightBottom. Since value & 3 is always 0 to 3, exactly one branch applies.
            var repeatOptionValue = value & 3;
            if (repeatOptionValue == 0)
            {
                stepRepeatSetting.BasePosition = StepRepeatAnchor.LeftTop;
            }
            else if (1 == repeatOptionValue)
            {
                stepRepeatSetting.BasePosition = StepRepeatAnchor.RightTop;
            }
            else if (2 == repeatOptionValue)
            {
                stepRepeatSetting.BasePosition = StepRepeatAnchor.LeftBottom;
            }
            else if (3 == repeatOptionValue)
            {
                stepRepeatSetting.BasePosition = StepRepeatAnchor.RightBottom;
            }
            stepRepeatSetting.CountStartPosition = StepRepeatCountAnchorOption.BasePosition;
            // Bit 0x08 turns on counting up at each step.
            stepRepeatSetting.CountUpEachStep = (value & 0b_0000_1000) != 0;
            // A cleared 0x10 bit means mark-off steps are still counted; when the bit is set, no
            // count option applies.
            stepRepeatSetting.MarkingOffCountAction = (value & 0b_0001_0000) == 0 ? StepRepeatCountOption.CountMarkOffStep : StepRepeatCountOption.None;

            // Bit 0x04 selects vertical marking. Example: M = 45 (0b10_1101) enables repeat,
            // anchors RightTop, sets CountUpEachStep, counts mark-off steps and marks vertically.
            stepRepeatSetting.MarkingDirection = (value & 0b_0000_0100) == 0 ? StepRepeatMarkDirection.Horizontal : StepRepeatMarkDirection.Vertical;

            return true;
        }

        /// <summary>
        /// Reads the optional X and Y offsets into the detached group. Out-of-range values are
        /// logged and kept; a present value that does not parse returns false.
        /// </summary>
        private bool OnConvertObjectGroup(FileConversionContext context, ObjectGroup group)
        {
            var section = "Matrix";
            if (context.InputData.HasEntry(section, "X"))
            {
                int val;
                if (context.InputData.TryParse(section, "X", out val))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(group, nameof(group.PositionX)), val))
                    {
                        context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, Resources.ZLM_XOffset });
                    }
                    group.PositionX = val;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(section, "Y"))
            {
                int val;
                if (context.InputData.TryParse(section, "Y", out val))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(group, nameof(group.PositionY)), val))
                    {
                        context.Logger2.LogOutOfRange(new[] { Resources.ZLM_StepRepeat, Resources.ZLM_YOffset });
                    }
                    group.PositionY = val;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Undoes the registration made in OnInitialize. Each placeholder is removed from the
        /// target repeat and the lookup is cleared, so no adjustment stays attached without parsed
        /// values.
        /// </summary>
        private void OnFormatError(FileConversionContext context, SectionConverterTargets targets)
        {
            foreach (var stepAdjust in targets.StepAdjusts)
            {
                targets.StepRepeat.Remove(stepAdjust.Value);
            }
            targets.StepAdjusts.Clear();

            var dstSettingName = targets.StepRepeat.GetType().ToDisplayName();
            SetFormatErrorLog(context, dstSettingName);
        }

        private void SetFormatErrorLog(FileConversionContext context, string dstSettingName)
        {
            // Logs recorded under the step-repeat name, such as range warnings from the partial
            // parse, are cleared first, so the section ends with one invalid-format entry.
            context.Logger2.RemoveLogs(Resources.ZLM_StepRepeat);
            context.Logger2.Add(FileConversionLog.Create(
                FileConversionResults.InvalidFormat,
                new[] { Resources.ZLM_StepRepeat },
                new[] { dstSettingName }
            ));
        }

        /// <summary>
        /// Copies field by field into the existing target, so objects that already reference it,
        /// such as the adjustments created with it as their parent, see the new values.
        /// </summary>
        private void ApplyConvertedStepRepeat(StepRepeatSetting source, StepRepeatSetting dest)
        {
            dest.Enabled = source.Enabled;
            dest.Row = source.Row;
            dest.Col = source.Col;
            dest.RowStep = source.RowStep;
            dest.ColStep = source.ColStep;
            dest.BasePosition = source.BasePosition;
            dest.CountStartPosition = source.CountStartPosition;
            dest.CountUpEachStep = source.CountUpEachStep;
            dest.MarkingOffCountAction = source.MarkingOffCountAction;
            dest.MarkingDirection = source.MarkingDirection;
        }

        private void ApplyConvertedStepAdjusts(List<StepAdjustSetting> source, IDictionary<int, StepAdjustSetting> dest)
        {
            foreach (var stepAdjust in dest)
            {
                var id = stepAdjust.Key;
                var dstStepAdjust = stepAdjust.Value;
                // Parsed adjustments are matched to placeholders by ID, which OnConvertStepAdjust
                // sets from the dictionary key. A placeholder with no match keeps its values.
                var srcStepAdjust = source.FirstOrDefault(sa => sa.ID == id);
                if (srcStepAdjust != null)
                {
                    dstStepAdjust.ID = srcStepAdjust.ID;
                    dstStepAdjust.AdjustKind = srcStepAdjust.AdjustKind;
                    dstStepAdjust.TargetKind = srcStepAdjust.TargetKind;
                    dstStepAdjust.TargetRow = srcStepAdjust.TargetRow;
                    dstStepAdjust.TargetCol = srcStepAdjust.TargetCol;
                    dstStepAdjust.StartCol = srcStepAdjust.StartCol;
                    dstStepAdjust.EndCol = srcStepAdjust.EndCol;
                    dstStepAdjust.StartRow = srcStepAdjust.StartRow;
                    dstStepAdjust.EndRow = srcStepAdjust.EndRow;
                    dstStepAdjust.StartCol = srcStepAdjust.StartCol;
                    dstStepAdjust.EndCol = srcStepAdjust.EndCol;
                    dstStepAdjust.X = srcStepAdjust.X;
                    dstStepAdjust.Y = srcStepAdjust.Y;
                    dstStepAdjust.Angle = srcStepAdjust.Angle;
                    dstStepAdjust.Power = srcStepAdjust.Power;
                    dstStepAdjust.Z = srcStepAdjust.Z;
                }
            }
        }

        /// <summary>
        /// Only the position is copied; the group type chosen for the detached copy is not applied
        /// to the target.
        /// </summary>
        private void ApplyConvertedObjectGroup(ObjectGroup source, ObjectGroup dest)
        {
            dest.PositionX = source.PositionX;
            dest.PositionY = source.PositionY;
        }
    }
}
