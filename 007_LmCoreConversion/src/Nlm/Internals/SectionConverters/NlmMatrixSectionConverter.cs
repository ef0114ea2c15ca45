/*
 * Converts the "Matrix" section of NLM input into a step-repeat setup on a marking file, in two
 * phases. Initialization builds an object group that holds a step-repeat setting, creates one
 * step-adjust entry for each accepted numeric key, and attaches the group to the file. Conversion
 * then reads the bitmask and grid values, stops if the enable bit is clear, parses each
 * step-adjust line, drops entries that are switched off or malformed, and finally reads the group
 * offset. The targets object carries the group, the step-repeat setting and the id-keyed
 * step-adjust dictionary between the phases, so OnInitialize must run before OnConvert.
 * Out-of-range values are logged but still stored.
 */
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
    /// <summary>
    /// Defines conversion from NLM Matrix Data.
    /// </summary>
    internal class NlmMatrixSectionConverter : NlmSectionConverter
    {
        internal override int? InitializationPriority => 1;

        internal override int? ConversionPriority => 2;

        /// <summary>
        /// Builds the empty object tree that OnConvert later fills in; field values are not read
        /// here, only which step-adjust ids exist.
        /// </summary>
        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // Group, step-repeat and step-adjust entries are created only when the owner is a
            // MarkingFile; for any other owner this method leaves targets untouched.
            if(targets.Owner is MarkingFile markingFile)
            {
                targets.Group = new ObjectGroup(ObjectGroupType.Compatible_1);
                targets.StepRepeat = new StepRepeatSetting(targets.Group);

                // The pattern keeps only keys made entirely of digits, such as "3", so the
                // lettered keys of the same section ("M", "L", "C", "LP", "CP", "X", "Y") are
                // skipped here and read later by OnConvertStepRepeat and OnConvertObjectGroup.
                foreach(var entry in context.InputData.FindEntries("Matrix", @"^\d+$"))
                {
                    var id = ConvertToId("", entry);
                    // The setting is created before the id check so the invalid-format log below
                    // can name it; a rejected setting is not added anywhere afterwards.
                    var stepAdjustSetting = new StepAdjustSetting(targets.StepRepeat);

                    // Ids outside the allowed set are logged and skipped, so they never enter
                    // StepAdjusts and are never parsed by OnConvertStepAdjust.
                    if(!NlmFileDefinitions.StepAdjustEntryIds.Contains(id))
                    {
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat,
                                                                     new[]
                                                                     {
                                                                         Properties.Resources.NLM_StepRepeat,
                                                                         FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id)
                                                                     },
                                                                     new[]
                                                                     {
                                                                         PropertyNameHelper.ToDisplayName(targets.StepRepeat.GetType()),
                                                                         FileConversionLogFormatter.FormatIndexedName(stepAdjustSetting)
                                                                     }));
                        continue;
                    }

                    // The same instance goes into both the id dictionary and the step-repeat
                    // setting, and OnConvert relies on this pairing to remove an entry from both
                    // together.
                    targets.StepAdjusts.Add(id, stepAdjustSetting);
                    targets.StepRepeat.Add(stepAdjustSetting);
                }

                // The group is attached to the file only after every accepted entry has been added
                // to the step-repeat setting.
                targets.Group.Add(targets.StepRepeat);
                markingFile.Add(targets.Group);
            }
        }

        /// <summary>
        /// The step-repeat values must be converted first, because step-adjust types "3" and "4"
        /// copy the step-repeat column and row counts into their end positions.
        /// </summary>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            OnConvertStepRepeat(context, targets.StepRepeat);

            // When step-repeat is disabled, the step-adjust entries created during initialization
            // stay attached with their initial values, and the group offset is not read.
            if(!targets.StepRepeat.Enabled)
            {
                return;
            }

            // Iterating a snapshot lets entries be removed from the dictionary inside the loop
            // without touching the collection being enumerated.
            foreach(var pair in targets.StepAdjusts.ToArray())
            {
                var id = pair.Key;
                var stepAdjustSetting = pair.Value;
                var valid = OnConvertStepAdjust(context, targets.StepRepeat, stepAdjustSetting, id);
                if(!valid)
                {
                    // The entry is removed from both the step-repeat setting and the dictionary,
                    // so the two stay consistent for any later use of targets.
                    targets.StepRepeat.Remove(stepAdjustSetting);
                    targets.StepAdjusts.Remove(id);
                }
            }

            // The group offset is read last and only when step-repeat is enabled.
            OnConvertObjectGroup(context, targets.Group);
        }

        /// <summary>
        /// Parses one comma-separated line: type, row, column, X, Y, then optional angle and power.
        /// It returns false to tell OnConvert to drop the entry and true to keep it; a key with no
        /// line also returns true, so that entry keeps its initialization values.
        /// </summary>
        private bool OnConvertStepAdjust(FileConversionContext context, StepRepeatSetting stepRepeatSetting, StepAdjustSetting stepAdjustSetting, int id)
        {
            var section = "Matrix";
            var key = ConvertToKey("", id);
            if(context.InputData.TryGetString(section, key, out var line))
            {
                // Fields are compared as exact strings below, so a type field with surrounding
                // spaces, such as " 1", matches no case and takes the default branch.
                var values = line.Split(new[] { ',' });
                // A line with fewer fields than the required layout is logged as invalid format
                // and dropped.
                if(values.Length < NlmFileDefinitions.StepAdjustSettingLength.Count())
                {
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat,
                                                                 new[]
                                                                 {
                                                                     Properties.Resources.NLM_StepRepeat,
                                                                     FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id)
                                                                 },
                                                                 new[]
                                                                 {
                                                                     PropertyNameHelper.ToDisplayName(stepRepeatSetting.GetType()),
                                                                     FileConversionLogFormatter.FormatIndexedName(stepAdjustSetting)
                                                                 }));
                    return false;
                }

                // Type "0" drops the entry without any log message.
                if(values[0] == "0")
                {
                    return false;
                }

                // Row and column must both parse even for types that use only one of them; thanks
                // to the short-circuit, the column is not parsed when the row fails. Either
                // failure is logged and drops the entry.
                if(!int.TryParse(values[1], out var row) || !int.TryParse(values[2], out var col))
                {
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat,
                                                                 new[]
                                                                 {
                                                                     Properties.Resources.NLM_StepRepeat,
                                                                     FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id)
                                                                 },
                                                                 new[]
                                                                 {
                                                                     PropertyNameHelper.ToDisplayName(stepRepeatSetting.GetType()),
                                                                     FileConversionLogFormatter.FormatIndexedName(stepAdjustSetting)
                                                                 }));
                    return false;
                }

                stepAdjustSetting.ID = id;
                // Only type "2" yields MarkOff; every other type, including unknown ones that
                // reach the default branch, yields Adjust.
                stepAdjustSetting.AdjustKind = values[0] == "2" ? StepAdjustKind.MarkOff : StepAdjustKind.Adjust;
                switch(values[0])
                {
                    // Types "1" and "2" target the single cell at the parsed row and column; the
                    // range checks only log, and the values are assigned either way.
                    case "1":
                    case "2":
                        stepAdjustSetting.TargetKind = StepAdjustTargetKind.Single;
                        if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(StepAdjustSetting.TargetRow)), row))
                        {
                            context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                                          FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id),
                                                          Properties.Resources.NLM_StepAdjustRow);
                        }
                        stepAdjustSetting.TargetRow = row;
                        if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(StepAdjustSetting.TargetCol)), col))
                        {
                            context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                                          FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id),
                                                          Properties.Resources.NLM_StepAdjustCol);
                        }
                        stepAdjustSetting.TargetCol = col;
                        break;
                    // Type "3" ignores the parsed row and spans columns from the parsed column to
                    // the step-repeat column count, for example col 3 with Col 10 gives 3 to 10.
                    case "3":
                        stepAdjustSetting.TargetKind = StepAdjustTargetKind.Rows;
                        if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(StepAdjustSetting.StartCol)), col))
                        {
                            context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                                          FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id),
                                                          Properties.Resources.NLM_StepAdjustCol);
                        }
                        stepAdjustSetting.StartCol = col;
                        // The end value comes from the step-repeat setting, so a failure here is
                        // reported against the column count rather than against this entry.
                        if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(StepAdjustSetting.EndCol)), stepRepeatSetting.Col))
                        {
                            context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                                          Properties.Resources.NLM_ColumnsNum);
                        }
                        stepAdjustSetting.EndCol = stepRepeatSetting.Col;
                        break;
                    // Type "4" mirrors type "3" along the other axis: the parsed column is
                    // ignored, and rows span from the parsed row to the step-repeat row count.
                    case "4":
                        stepAdjustSetting.TargetKind = StepAdjustTargetKind.Cols;
                        if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(StepAdjustSetting.StartRow)), row))
                        {
                            context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                                          FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id),
                                                          Properties.Resources.NLM_StepAdjustRow);
                        }
                        stepAdjustSetting.StartRow = row;
                        if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(StepAdjustSetting.EndRow)), stepRepeatSetting.Row))
                        {
                            context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                                          Properties.Resources.NLM_StepRepeatRow);
                        }
                        stepAdjustSetting.EndRow = stepRepeatSetting.Row;
                        break;
                    // Type "5" spans a single column, using the parsed column as both start and
                    // end, for example col 4 gives 4 to 4.
                    case "5":
                        stepAdjustSetting.TargetKind = StepAdjustTargetKind.Rows;
                        if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(StepAdjustSetting.StartCol)), col))
                        {
                            context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                                          FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id),
                                                          Properties.Resources.NLM_StepAdjustCol);
                        }
                        stepAdjustSetting.StartCol = col;
                        if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(StepAdjustSetting.EndCol)), col))
                        {
                            context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                                          FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id),
                                                          Properties.Resources.NLM_StepAdjustCol);
                        }
                        stepAdjustSetting.EndCol = col;
                        break;
                    // Type "6" spans a single row, using the parsed row as both start and end.
                    case "6":
                        stepAdjustSetting.TargetKind = StepAdjustTargetKind.Cols;
                        if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(StepAdjustSetting.StartRow)), row))
                        {
                            context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                                          FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id),
                                                          Properties.Resources.NLM_StepAdjustRow);
                        }
                        stepAdjustSetting.StartRow = row;
                        if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(StepAdjustSetting.EndRow)), row))
                        {
                            context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                                          FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id),
                                                          Properties.Resources.NLM_StepAdjustRow);
                        }
                        stepAdjustSetting.EndRow = row;
                        break;
                    // An unknown type is logged as an out-of-range item and then handled like
                    // types "1" and "2", so the entry is kept as a single-cell Adjust.
                    default:
                        context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                                      FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id),
                                                      Properties.Resources.NLM_StepAdjustItem);
                        stepAdjustSetting.TargetKind = StepAdjustTargetKind.Single;
                        if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(StepAdjustSetting.TargetRow)), row))
                        {
                            context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                                          FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id),
                                                          Properties.Resources.NLM_StepAdjustRow);
                        }
                        stepAdjustSetting.TargetRow = row;
                        if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(StepAdjustSetting.TargetCol)), col))
                        {
                            context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                                          FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id),
                                                          Properties.Resources.NLM_StepAdjustCol);
                        }
                        stepAdjustSetting.TargetCol = col;
                        break;
                }

                // A non-numeric X leaves the current value in place without logging; a numeric
                // value is stored even when the range check fails.
                if(int.TryParse(values[3], out var x))
                {
                    if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(StepAdjustSetting.X)), x))
                    {
                        context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                                      FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id),
                                                      Properties.Resources.NLM_StepAdjustX);
                    }
                    stepAdjustSetting.X = x;
                }

                // Y follows the same rule as X: unparseable input is skipped silently, and
                // out-of-range input is logged and stored.
                if(int.TryParse(values[4], out var y))
                {
                    if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(StepAdjustSetting.Y)), y))
                    {
                        context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                                      FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id),
                                                      Properties.Resources.NLM_StepAdjustY);
                    }
                    stepAdjustSetting.Y = y;
                }

                // Angle and power are read only when the line has more fields than the required
                // layout.
                if(NlmFileDefinitions.StepAdjustSettingLength.Count() < values.Count())
                {
                    if(int.TryParse(values[5], out var angle))
                    {
                        // The file value is multiplied by ten before the range check, so the check
                        // applies to the scaled value, for example 45 becomes 450.
                        angle *= 10;
                        if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(StepAdjustSetting.Angle)), angle))
                        {
                            context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                                          FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id),
                                                          Properties.Resources.NLM_Rotation);
                        }
                        stepAdjustSetting.Angle = angle;
                    }

                    // Power needs a seventh field and is scaled like the angle, for example 80
                    // becomes 800; a line with only an angle leaves the power unchanged.
                    if(values.Length > 6 && int.TryParse(values[6], out var power))
                    {
                        power *= 10;
                        if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepAdjustSetting, nameof(StepAdjustSetting.Power)), power))
                        {
                            context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                                          FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_StepAdjust, id),
                                                          Properties.Resources.NLM_StepAdjustPower);
                        }
                        stepAdjustSetting.Power = power;
                    }
                }
            }

            // Reached after successful parsing and also when the key has no line.
            return true;
        }

        /// <summary>
        /// Reads the lettered keys of the section; "M" is a bitmask whose 0x10 bit enables
        /// step-repeat and whose lower bits choose the options set at the end.
        /// </summary>
        private void OnConvertStepRepeat(FileConversionContext context, StepRepeatSetting stepRepeatSetting)
        {
            var section = "Matrix";
            // A missing "M" key gives 0, which clears the enable bit, so step-repeat stays
            // disabled.
            var commonSetting = context.InputData.GetInt32(section, "M", 0);

            // When the bit is clear, the method returns before reading the grid, so the other
            // step-repeat properties keep their previous values.
            stepRepeatSetting.Enabled = (commonSetting & 0x10) != 0;
            if(!stepRepeatSetting.Enabled)
            {
                return;
            }

            // Absent keys default to a 2 by 2 grid with a step of 5000 in each direction.
            var row = context.InputData.GetInt32(section, "L", 2);
            // As elsewhere in this class, a failed range check only logs, and the read value is
            // still assigned.
            if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepRepeatSetting, nameof(StepRepeatSetting.Row)), row))
            {
                context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                              Properties.Resources.NLM_StepRepeatRow);
            }
            stepRepeatSetting.Row = row;
            var col = context.InputData.GetInt32(section, "C", 2);
            if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepRepeatSetting, nameof(StepRepeatSetting.Col)), col))
            {
                context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                              Properties.Resources.NLM_ColumnsNum);
            }
            stepRepeatSetting.Col = col;
            var rowStep = context.InputData.GetInt32(section, "LP", 5000);
            if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepRepeatSetting, nameof(StepRepeatSetting.RowStep)), rowStep))
            {
                context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                              Properties.Resources.NLM_StepRepeatRowStep);
            }
            stepRepeatSetting.RowStep = rowStep;
            var colStep = context.InputData.GetInt32(section, "CP", 5000);
            if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(stepRepeatSetting, nameof(StepRepeatSetting.ColStep)), colStep))
            {
                context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                              Properties.Resources.NLM_StepRepeatColStep);
            }
            stepRepeatSetting.ColStep = colStep;

            // (NOTE) So far only one setting can be selected
            stepRepeatSetting.BasePosition = StepRepeatAnchor.LeftTop;

            // Example: M = 0x15 (0x10 + 0x4 + 0x1) enables step-repeat and count-up each step,
            // keeps CountMarkOffStep because 0x8 is clear, anchors counting at BasePosition
            // because 0x2 is clear, and marks Horizontally because 0x1 is set.
            stepRepeatSetting.CountUpEachStep = (commonSetting & 0x4) != 0;
            stepRepeatSetting.MarkingOffCountAction = (commonSetting & 0x8) == 0
                                                    ? StepRepeatCountOption.CountMarkOffStep
                                                    : StepRepeatCountOption.None;
            stepRepeatSetting.CountStartPosition = (commonSetting & 0x2) == 0
                                                 ? StepRepeatCountAnchorOption.BasePosition
                                                 : StepRepeatCountAnchorOption.LeftTop;
            stepRepeatSetting.MarkingDirection = (commonSetting & 0x1) == 0
                                               ? StepRepeatMarkDirection.Vertical
                                               : StepRepeatMarkDirection.Horizontal;
        }

        /// <summary>
        /// Reads the group offset from keys "X" and "Y", each defaulting to 0; an out-of-range
        /// value is logged and still stored.
        /// </summary>
        private void OnConvertObjectGroup(FileConversionContext context, ObjectGroup group)
        {
            var section = "Matrix";
            var posX = context.InputData.GetInt32(section, "X", 0);
            if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(group, nameof(ObjectGroup.PositionX)), posX))
            {
                context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                              Properties.Resources.NLM_XOffset);
            }
            group.PositionX = posX;
            var posY = context.InputData.GetInt32(section, "Y", 0);
            if(!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(group, nameof(ObjectGroup.PositionY)), posY))
            {
                context.Logger2.LogOutOfRange(Properties.Resources.NLM_StepRepeat,
                                              Properties.Resources.NLM_YOffset);
            }
            group.PositionY = posY;
        }
    }
}
