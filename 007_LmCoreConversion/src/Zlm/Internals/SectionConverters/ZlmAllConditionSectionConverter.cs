/*
 * Reads the "AllCondition" section of a ZLM input and turns it into the output's general setting
 * and object groups. Initialization reads the 3D flag into the context, then builds either one
 * group per layer (3D) or a single group (2D), each with a step-repeat setting, and registers the
 * general setting and the groups with the owning file. Conversion parses the other keys into a
 * scratch GeneralSetting and ObjectGroup. Only when every present key parses are the values copied
 * onto the shared general setting and onto every group. A parse failure drops the whole section
 * with one InvalidFormat log, while out-of-range or non-boolean values are logged and conversion
 * goes on. The isSkipConvert flag carries the result of the 3D read from OnInitialize to
 * OnConvert, so both must run on the same instance in that order.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;

using LmCore.Conversion.Properties;
using Resources = LmCore.Conversion.Properties.Resources;
using LmCore.MarkingData;
using LmCore.Utility;

using LmData.Properties;


#endregion

namespace LmCore.Conversion.Zlm.Internals.SectionConverters {
    internal class ZlmAllConditionSectionConverter : ZlmSectionConverter {
        #region Member Variables

        /// <summary>
        /// Maps the file's P value to a kerning level: 0, 1 and 2 give Level1, Level2 and Level3.
        /// Any other value is not a key here, so OnConvertGeneralSetting falls back to Level3 and
        /// logs it.
        /// </summary>
        private readonly Dictionary<int, TextKerning> dictTextKerning = new Dictionary<int, TextKerning> {
            { 0, TextKerning.Level1 },
            { 1, TextKerning.Level2 },
            { 2, TextKerning.Level3 },
        };

        /// <summary>
        /// True only when the 3D entry exists but cannot be parsed. In that case OnConvert leaves
        /// the general setting and the groups at their initialized values.
        /// </summary>
        private bool isSkipConvert = false;

        #endregion

        #region Overrides

        internal override int? InitializationPriority => 1;
        internal override int? ConversionPriority => 3;

        protected override void OnInitialize(FileConversionContext context,
                                             SectionConverterTargets targets) {
            // ReadIs3D returns false only on a parse failure, and it has already logged that
            // failure. The skip flag adds no log of its own.
            isSkipConvert = !ReadIs3D(context);

            // Every layer id gets an empty object list up front, in both 2D and 3D mode, so later
            // converters can add to any layer without checking for the key first.
            foreach (var id in ZlmFileDefinitions.LayerIds) {
                targets.MarkingObjects[id] = new List<MarkingObjectBase>();
            }

            // context.Is3D has just been set by ReadIs3D when the 3D entry parsed. When the entry
            // is absent, the value already on the context is used as is.
            if (context.Is3D) {
                foreach (var id in ZlmFileDefinitions.LayerIds) {
                    // In 3D mode each layer gets its own group. The group ID is the layer id
                    // shifted by the configured start id, so for example layer 2 with a start id
                    // of 100 becomes group 102, while the dictionary key stays the plain layer id.
                    var group = new ObjectGroup(ObjectGroupType.Compatible_2) {
                        ID = id + Constants.Default.CompatibleMultiObjectGroupStartId,
                    };

                    // Each group owns its own step-repeat setting, created with the group as its
                    // parent.
                    group.Add(new StepRepeatSetting(group));

                    targets.Groups.Add(id, group);
                }
            } else {
                // In 2D mode the single group keeps its default ID and is stored under key 0, the
                // key the step-repeat lookup below reads.
                var group = new ObjectGroup(ObjectGroupType.Compatible_2);

                group.Add(new StepRepeatSetting(group));

                targets.Groups.Add(0, group);
            }

            // The step-repeat setting of the group under key 0 is exposed as the shared one. In 2D
            // mode that group always exists. In 3D mode this depends on 0 being one of the layer
            // ids, otherwise the indexer throws. First finds the setting added above.
            var stepRepeat = targets.Groups[0].Settings.First(
                                                              st => st.Type
                                                                      == SettingType.StepRepeatSetting)
                                    as StepRepeatSetting;

            targets.StepRepeat = stepRepeat;

            // The general setting is created and the groups are attached only when the owner is a
            // MarkingFile. For any other owner, targets.General must already be set before this
            // point, because the lines below dereference it.
            if (targets.Owner is MarkingFile file) {
                // IsFormerOffsetSpecEnabled is turned on for every file built here. The offsets
                // read later from X, Y, Z and S are stored in the Former-style fields this flag
                // refers to.
                targets.General = new GeneralSetting(file) {
                    IsFormerOffsetSpecEnabled = true,
                };
                // The general setting is added to the file before the groups, and the groups are
                // added in dictionary enumeration order.
                file.Add(targets.General);

                foreach (var pair in targets.Groups) {
                    file.Add(pair.Value);
                }
            }

            // The mode is copied from the context even when the 3D read failed, in which case
            // ReadIs3D has already forced it to false.
            targets.General.Is3DMode = context.Is3D;

            if (context.UseExternalSensor) {
                // 외부센서 마킹시 자동초점 옵션을 시스템연동으로 설정해야 합니다.(불가능-10020)
                targets.General.AutoFocus = (int)AutoFocusType.ExternalSensor;
            }
        }

        protected override void OnConvert(FileConversionContext context,
                                          SectionConverterTargets targets) {
            // Skipping here means no AllCondition key other than 3D is read, and no further log is
            // written, because ReadIs3D logged the reason.
            if (isSkipConvert) {
                return;
            }

            // A detached GeneralSetting (no owner) and a throwaway group act as staging areas. If
            // parsing stops partway, nothing half-read reaches the real targets.
            var general = new GeneralSetting(null);
            var group = new ObjectGroup(ObjectGroupType.Compatible_2);

            // The && short-circuits, so when the general keys fail the group keys are never read.
            // Either failure leads to the same single log below.
            if (OnConvertGeneralSetting(context, general)
             && OnConvertObjectGroup(context, group)) {
                // Only the fields parsed from this section are copied, so other settings already
                // on the shared general setting, such as Is3DMode and AutoFocus from
                // initialization, are kept.
                var dest = targets.General;

                dest.FlipVertical = general.FlipVertical;
                dest.FlipHorizontal = general.FlipHorizontal;
                dest.RotateOffset = general.RotateOffset;
                dest.XOffset = general.XOffset;
                dest.YOffset = general.YOffset;
                dest.ZOffset = general.ZOffset;
                dest.FormerBarcodeDirection = general.FormerBarcodeDirection;
                dest.FormerBarcodeSkipMarking = general.FormerBarcodeSkipMarking;
                dest.FormerTextKerning = general.FormerTextKerning;

                // The overwrite and fill-pitch values apply to every group, so in 3D mode all
                // layers share one value. Keys missing from the file copy the staging group's
                // defaults.
                foreach (var g in targets.Groups.Values) {
                    g.OverWritingNumOfTimes = group.OverWritingNumOfTimes;
                    g.OverWritingIntervalTime = group.OverWritingIntervalTime;
                    g.TextBoldFillPitch = group.TextBoldFillPitch;
                    g.BarcodeFillPitch = group.BarcodeFillPitch;
                }
            } else {
                // Logs already recorded under the general pattern are removed first, for example
                // out-of-range warnings from the keys that did parse. The section then ends with
                // exactly one InvalidFormat entry.
                context.Logger2.RemoveLogs(Resources.ZLM_General);

                var patternPaths = new[] { Resources.ZLM_General, };
                var args = new[] { general.GetType().ToDisplayName(), };

                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat,
                                                             patternPaths,
                                                             args,
                                                             null,
                                                             null));
            }
        }

        #endregion

        #region Others

        /// <summary>
        /// Reads R, T, LP and BP into the group. A missing key leaves the group's default. A key
        /// that fails to parse returns false at once, and later keys are not read. Out-of-range
        /// values are logged but still assigned unchanged.
        /// </summary>
        private bool OnConvertObjectGroup(FileConversionContext context, ObjectGroup group) {
            // Section name under which all keys of this converter are looked up.
            const string Pattern = "AllCondition";

            if (context.InputData.HasEntry(Pattern, "R")) {
                if (context.InputData.TryParse(Pattern,
                                               "R",
                                               out int value1) == false) {
                    return false;
                } else {
                    var descriptor = group.GetPropertyDescriptor(
                                                                 nameof(group
                                                                       .OverWritingNumOfTimes));

                    // The range comes from the property's descriptor. A value outside it produces
                    // a log entry, but the value is still stored on the next lines.
                    if (context.Validator.IsInRange(descriptor, value1) == false) {
                        var patterns = new[] {
                            Resources.ZLM_General,
                            Resources.ZLM_GeneralOverwritingNum,
                        };

                        context.Logger2.LogOutOfRange(patterns);
                    }

                    group.OverWritingNumOfTimes = value1;
                }
            }

            // T is parsed as an unsigned 16-bit value and stored scaled by 100: T=5 becomes 500. A
            // negative or non-numeric T fails the parse and aborts the group.
            if (context.InputData.HasEntry(Pattern, "T")) {
                if (context.InputData.TryParse(Pattern,
                                               "T",
                                               out ushort value) == false) {
                    return false;
                } else {
                    // The product must fit in a ushort, whose largest value is 65535. T=655 gives
                    // 65500 and fits, while T=656 would need 65600, so it cannot be stored. When
                    // TryMultiply returns false the whole group is rejected.
                    if (TryMultiply(value, 100, out ushort value2) == false) {
                        return false;
                    }

                    var descriptor =
                        group.GetPropertyDescriptor(nameof(
                                                            group.OverWritingIntervalTime));

                    // The range check runs on the scaled value, not on the raw T from the file.
                    if (context.Validator.IsInRange(descriptor, value2) == false) {
                        var patterns = new[] {
                            Resources.ZLM_General,
                            Resources.ZLM_GeneralOverwritingInterval,
                        };

                        context.Logger2.LogOutOfRange(patterns);
                    }

                    group.OverWritingIntervalTime = value2;
                }
            }

            // LP and BP use the same parse, range-check and assign steps. Their log paths differ
            // only in the text or barcode sub-section name.
            if (context.InputData.HasEntry(Pattern, "LP")) {
                if (context.InputData.TryParse(Pattern,
                                               "LP",
                                               out int value1) == false) {
                    return false;
                } else {
                    var descriptor = group.GetPropertyDescriptor(nameof(
                                                                         group
                                                                        .TextBoldFillPitch));

                    if (context.Validator.IsInRange(descriptor, value1) == false) {
                        var patterns = new[] {
                                                 Resources.ZLM_General,
                                                 Resources.ZLM_GeneralTextSetting,
                                                 Resources.ZLM_GeneralFillPitch,
                                             };

                        context.Logger2.LogOutOfRange(patterns);
                    }

                    group.TextBoldFillPitch = value1;
                }
            }

            if (context.InputData.HasEntry(Pattern, "BP")) {
                if (context.InputData.TryParse(Pattern,
                                               "BP",
                                               out int value1) == false) {
                    return false;
                } else {
                    var descriptor = group.GetPropertyDescriptor(
                                                                 nameof(group.BarcodeFillPitch));

                    if (context.Validator.IsInRange(descriptor, value1) == false) {
                        var patterns = new[] {
                                                 Resources.ZLM_General,
                                                 Resources.ZLM_GeneralBarcodeSetting,
                                                 Resources.ZLM_GeneralFillPitch,
                                             };

                        context.Logger2.LogOutOfRange(patterns);
                    }

                    group.BarcodeFillPitch = value1;
                }
            }

            // Reached only when every present key parsed. Range problems alone never make this
            // method return false.
            return true;
        }

        /// <summary>
        /// Reads MX, MY, S, X, Y, Z, WR and P into the staging general setting. Like the group
        /// reader, it returns false on the first key that fails to parse and replaces or logs bad
        /// values without failing.
        /// </summary>
        private bool OnConvertGeneralSetting(FileConversionContext context,
                                             GeneralSetting general) {
            const string Pattern = "AllCondition";

            if (context.InputData.HasEntry(Pattern, "MX")) {
                if (context.InputData.TryParse(Pattern,
                                               "MX",
                                               out int value) == false) {
                    return false;
                } else {
                    // A non-boolean flip value is logged as InvalidValue, with the file value and
                    // the replacement 0, and then treated as 0. For example, MX=2 leaves
                    // FlipVertical false.
                    if (context.Validator.IsBoolean(value) == false) {
                        int oldValue = value;
                        var patterns = new[] {
                                                 Resources.ZLM_General,
                                                 Resources.ZLM_GeneralFlipV,
                                             };

                        var categoryName = PropertyNameHelper.GetCategoryName(() => general
                                                                                .FlipVertical);

                        var propName = PropertyNameHelper.GetDisplayName(() => general
                                                                            .FlipVertical);

                        string[] args = { general.GetType().ToDisplayName(), categoryName, propName, };

                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults
                                                                    .InvalidValue,
                                                                     patterns,
                                                                     args,
                                                                     oldValue,
                                                                     0));

                        value = 0;
                    }

                    // After the check the value is 0 or 1 when IsBoolean accepts only those. Only
                    // 1 turns the flip on.
                    general.FlipVertical = value == 1;
                }
            }

            if (context.InputData.HasEntry(Pattern, "MY")) {
                if (context.InputData.TryParse(Pattern,
                                               "MY",
                                               out int value) == false) {
                    return false;
                } else {
                    // MY follows the same rules as MX but sets FlipHorizontal: a non-boolean value
                    // is logged and replaced by 0.
                    if (context.Validator.IsBoolean(value) == false) {
                        int oldValue = value;
                        var patterns = new[] {
                                                 Resources.ZLM_General,
                                                 Resources.ZLM_GeneralFlipH,
                                             };

                        var categoryName =
                            PropertyNameHelper.GetCategoryName(() => general.FlipHorizontal);

                        var propName =
                            PropertyNameHelper.GetDisplayName(() => general.FlipHorizontal);

                        string[] args = { general.GetType().ToDisplayName(), categoryName, propName, };

                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults
                                                                    .InvalidValue,
                                                                     patterns,
                                                                     args,
                                                                     oldValue,
                                                                     0));

                        value = 0;
                    }

                    general.FlipHorizontal = value == 1;
                }
            }

            // S is stored multiplied by 10: S=-15 becomes -150. The range check and the stored
            // value both use the scaled number.
            if (context.InputData.HasEntry(Pattern, "S")) {
                if (context.InputData.TryParse(Pattern,
                                               "S",
                                               out int value) == false) {
                    return false;
                } else {
                    // An int product out of range makes TryMultiply report failure, and the whole
                    // general section is then rejected like a parse error.
                    if (TryMultiply(value, 10, out int value2) == false) {
                        return false;
                    }

                    var descriptor = general.GetPropertyDescriptor(nameof(general.RotateOffset));

                    if (context.Validator.IsInRange(descriptor, value2) == false) {
                        var patterns = new[] {
                            Resources.ZLM_General,
                            Resources.ZLM_RotationOffset,
                        };

                        context.Logger2.LogOutOfRange(patterns);
                    }

                    general.RotateOffset = value2;
                }
            }

            // X, Y and Z are stored without scaling. An out-of-range offset is logged and kept as
            // read.
            if (context.InputData.HasEntry(Pattern, "X")) {
                if (context.InputData.TryParse(Pattern,
                                               "X",
                                               out int value) == false) {
                    return false;
                } else {
                    var descriptor = general.GetPropertyDescriptor(nameof(general.XOffset));

                    if (context.Validator.IsInRange(descriptor, value) == false) {
                        var patterns = new[] {
                                                 Resources.ZLM_General, Resources.ZLM_XOffset,
                                             };

                        context.Logger2.LogOutOfRange(patterns);
                    }

                    general.XOffset = value;
                }
            }

            if (context.InputData.HasEntry(Pattern, "Y")) {
                if (context.InputData.TryParse(Pattern,
                                               "Y",
                                               out int value) == false) {
                    return false;
                } else {
                    var descriptor = general.GetPropertyDescriptor(nameof(general.YOffset));

                    if (context.Validator.IsInRange(descriptor, value) == false) {
                        var patterns = new[] {
                                                 Resources.ZLM_General, Resources.ZLM_YOffset,
                                             };

                        context.Logger2.LogOutOfRange(patterns);
                    }

                    general.YOffset = value;
                }
            }

            if (context.InputData.HasEntry(Pattern, "Z")) {
                if (context.InputData.TryParse(Pattern,
                                               "Z",
                                               out int value) == false) {
                    return false;
                } else {
                    var descriptor = general.GetPropertyDescriptor(nameof(general.ZOffset));

                    if (context.Validator.IsInRange(descriptor, value) == false) {
                        var patterns = new[] {
                                                 Resources.ZLM_General, Resources.ZLM_ZOffset,
                                             };

                        context.Logger2.LogOutOfRange(patterns);
                    }

                    general.ZOffset = value;
                }
            }

            // WR is a bit field and needs no range check. Bit 0 sets FormerBarcodeDirection and
            // bit 1 sets FormerBarcodeSkipMarking; higher bits are ignored. WR=3 sets both, WR=2
            // sets only skip-marking, and WR=4 clears both.
            if (context.InputData.HasEntry(Pattern, "WR")) {
                if (context.InputData.TryParse(Pattern,
                                               "WR",
                                               out int value) == false) {
                    return false;
                } else {
                    if ((value & (1 << 0)) != 0) {
                        general.FormerBarcodeDirection = true;
                    } else {
                        general.FormerBarcodeDirection = false;
                    }

                    if ((value & (1 << 1)) != 0) {
                        general.FormerBarcodeSkipMarking = true;
                    } else {
                        general.FormerBarcodeSkipMarking = false;
                    }
                }
            }

            // P selects the kerning level through dictTextKerning. Values without a mapping are
            // replaced by Level3, which is the value written in the log as the replacement.
            if (context.InputData.HasEntry(Pattern, "P")) {
                if (context.InputData.TryParse(Pattern,
                                               "P",
                                               out int value) == false) {
                    return false;
                } else {
                    // The log records the raw file value, for example P=5, together with the
                    // substituted Level3, so the substitution can be traced.
                    if (dictTextKerning.TryGetValue(value, out TextKerning kerning) == false) {
                        kerning = TextKerning.Level3;

                        var patterns = new[] {
                                                 Resources.ZLM_General,
                                                 Resources.ZLM_Kerning,
                                             };

                        var categoryName =
                            PropertyNameHelper.GetCategoryName(() => general.FormerTextKerning);

                        var propName =
                            PropertyNameHelper.GetDisplayName(() => general.FormerTextKerning);

                        string[] args = { general.GetType().ToDisplayName(), categoryName, propName, };

                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults
                                                                    .InvalidValue,
                                                                     patterns,
                                                                     args,
                                                                     value,
                                                                     kerning));
                    }

                    // Always assigned, either the mapped level or the Level3 fallback.
                    general.FormerTextKerning = kerning;
                }
            }

            return true;
        }

        /// <summary>
        /// Sets context.Is3D from the 3D key. Returns false only when the key exists but does not
        /// parse, in which case 3D is forced off and an InvalidFormat log is added. A missing key
        /// leaves context.Is3D untouched and returns true.
        /// </summary>
        private bool ReadIs3D(FileConversionContext context) {
            const string Pattern = "AllCondition";

            if (context.InputData.HasEntry(Pattern,
                                           "3D")) {
                if (context.InputData.TryParse(Pattern,
                                               "3D",
                                               out int value) == false) {
                    // Falling back to 2D keeps initialization going, so the single group under key
                    // 0 is still built even though the section is skipped later.
                    context.Is3D = false;

                    var patterns = new[] { Resources.ZLM_General, };

                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults
                                                                .InvalidFormat,
                                                                 patterns,
                                                                 null,
                                                                 value,
                                                                 0));

                    return false;
                } else {
                    // A parsed value that is not boolean is logged but not rejected. It still
                    // reaches the comparison below, so any value other than 1, such as 2, selects
                    // 2D mode.
                    if (context.Validator.IsBoolean(value) == false) {
                        var patterns = new[] {
                                                 Resources.ZLM_General,
                                                 Resources.ZLM_IS3D,
                                             };

                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults
                                                                    .InvalidValue,
                                                                     patterns,
                                                                     null,
                                                                     value,
                                                                     0));
                    }

                    context.Is3D = value == 1;
                }
            }

            // Also returned when the 3D key is absent, so a file without it converts normally in
            // whatever mode the context already held.
            return true;
        }

        #endregion
    }
}
