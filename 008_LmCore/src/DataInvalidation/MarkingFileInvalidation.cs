/*
 * Brings a MarkingFile into line with function limits: for each limit key where the inherited
 * IsLimited returns true, the matching groups, objects or 3D shapes are deleted and the matching
 * settings are reset to a fixed value. InternalInvalidate runs in a fixed order. First come the
 * whole-file removals of groups, objects and shapes. Then the file-level sections are handled:
 * general, laser, external offset, rank, flying, lookup list and lot. Last comes a walk over the
 * surviving groups and their objects. Most helpers change a value only when it differs from the
 * allowed one, then report it to Add under a name built with JoinNames, PropertyNameHelper and
 * AppendID, tagged CHANGE for a reset or DELETE for a removal. Section entry points skip a null
 * section silently, while the per-property helpers start with ThrowIf.Null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.DataInvalidation
{
    /// <summary>
    /// Provides methods to invalidate a MarkingFile instance.
    /// </summary>
    internal class MarkingFileInvalidation : MarkingDataInvalidation<LmCore.MarkingData.MarkingFile>
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="MarkingFileInvalidation"/> class.
        /// </summary>
        internal MarkingFileInvalidation(LmCore.Utility.IFunctionLimitChecker funcLimChecker) : base(funcLimChecker)
        {
        }
        #endregion

        #region Methods for inerhitance
        /// <summary>
        /// Performs concrete invalidation.
        /// </summary>
        protected override void InternalInvalidate(LmCore.MarkingData.MarkingFile markFile)
        {
            // Checked first because every step below dereferences markFile directly, unlike the
            // section helpers, which tolerate a null section.
            LmCore.Utility.ThrowIf.Null(markFile, nameof(markFile));

            // The removal passes run before any reset, so a deleted group, object or shape yields
            // only its DELETE message and is never given extra CHANGE messages by the per-group
            // walk at the end.
            InvalidateGroups(       markFile);
            InvalidateObjects(      markFile);
            // Shape removal depends only on FLK_3DMARKING; the groups' links to those shapes are
            // cleared separately in InvalidateGroup under the same key.
            InvalidateThreeDimensionalShapes(markFile);

            // Specific processing.
            InvalidateGeneralSetting(   markFile.General);
            // Each section is passed as it stands; a null section is skipped inside its own helper
            // rather than here.
            InvalidateLaserSetting(     markFile.LaserBaseSetting);
            InvalidateExternalOffsetSetting(markFile.ExternalOffset);
            InvalidateRankSetting(          markFile.Rank);
            InvalidateFlyingSetting(        markFile.FlyingSetting);
            InvalidateLookupListSetting(    markFile.LookupListSetting);
            // OfType keeps only the FunctionLotSetting entries of Settings; when Settings is null
            // the ?. yields null, which InvalidateLotSettings treats as an empty sequence.
            InvalidateLotSettings(          markFile.Settings?.OfType<LmCore.MarkingData.FunctionLotSetting>());

            // Per-group and per-object resets come last and work over what the removal passes
            // left, so the order of the calls above has to be kept.
            foreach (var group in markFile.FindGroups())
            {
                // InvalidateGroup returns at once on a null group, and InvalidateObject does the
                // same for a null object, so neither loop needs its own null test.
                InvalidateGroup(group);
                foreach (var mark in group.FindObjects())
                {
                    InvalidateObject(mark);
                }
            }
        }
        #endregion

        #region Private methods

        #region GeneralSetting
        /// <summary>
        /// Invalidates the data corresponding to the general setting.
        /// </summary>
        private void InvalidateGeneralSetting(LmCore.MarkingData.GeneralSetting target)
        {
            // A missing general section is not an error: nothing is reset and nothing is reported.
            if (target is null) return;
            // Each key below is tested on its own, so several resets can hit the same
            // GeneralSetting in one pass; order matters wherever two steps touch the same
            // property.
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_MIRRORTRANSFORM))
                InvalidateMirrorTransform(target);
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FOCALOFFSET))
            {
                // Only ZOffset is cleared here; the external offsets' Z and the groups' Z are
                // handled by the ExternalOffsetSetting and ObjectGroup overloads under the same
                // key.
                InvalidateFocalOffset(target);
                // Under FLK_FOCALOFFSET, Disabled is the only accepted auto-focus type.
                InvalidateAutoFocus(target, LmCore.MarkingData.AutoFocusType.Unused);
            }
            // This runs before the FLK_FEATURE_V1500_1 block further down. It sets PosCorDo
            // and IsEnabledImageInspection to DO_NOT, so if both keys are limited, the later
            // timeout and inspection checks see DO_NOT and change nothing.
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_CODEREADER))
                InvalidateImageProcessor(target);
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_TRIGGERDELAY))
                InvalidateTriggerDelay(target);
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FEATURE_V1250_1))
                InvalidateTriggerMode(target);
            // Restores IsFormerOffsetSpecEnabled to its configured initial value, in whichever
            // direction that needs.
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FEATURE_V1300_1))
                InvalidateFormerOffsetSpec(target);
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FEATURE_V1400_1))
                InvalidateEastAsianFont(target);
            // ABR10 and ABR30 share CodeReadImageProcessorType; each step resets only its own
            // type, so both keys must be limited to clear both.
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_LPABR10))
                InvalidateAbr10(target);
            // Both steps act only when their Do/Not switch is Do, so a file that already has
            // position correction and inspection turned off is left as it is.
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FEATURE_V1500_1))
            {
                InvalidatePosCorResponseTimeOut(target);
                InvalidateImageInspection(target);
            }
            // Clears Is3DMode; the laser spot mode, the shapes and the groups' 3D links are reset
            // under the same key elsewhere in this pass.
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_3DMARKING))
                Invalidate3DMode(target);
            // The allowed values narrow with each key: with AutoFocusEachJob limited, only Unused
            // and ContrastAutoAllJobs pass, so a value such as ContrastAutoEachMarkingData is
            // reset. If FLK_FOCALOFFSET was limited, AutoFocus was already reset above and this
            // check sees that value.
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.AutoFocusEachJob))
                InvalidateAutoFocus(target, LmCore.MarkingData.AutoFocusType.Unused, LmCore.MarkingData.AutoFocusType.ContrastAutoAllJobs);
            // With both AutoFocus keys limited, ContrastAutoAllJobs passes the previous check but
            // fails this one, because this list holds only Unused and ContrastAutoEachMarkingData.
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.AutoFocusEachMark))
                InvalidateAutoFocus(target, LmCore.MarkingData.AutoFocusType.Unused, LmCore.MarkingData.AutoFocusType.ContrastAutoEachMarkingData);
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_LPABR30))
                InvalidateAbr30(target);
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_IMAGEPROCESSOR))
                InvalidatePosCorImageProsessor(target);

            return;
        }

        /// <summary>
        /// Invalidates the data corresponding to the MirrorTransform.
        /// </summary>
        private void InvalidateMirrorTransform(LmCore.MarkingData.GeneralSetting target)
        {
            // The caller has already returned on null; this check keeps the helper's own
            // precondition explicit.
            LmCore.Utility.ThrowIf.Null(target, nameof(target)); 
            // The two flips are checked separately, so a file with both set yields two CHANGE
            // messages, one per flag.
            if (target.FlipVertical)
            {
                target.FlipVertical = false;
                // The message name is built from the setting type's display name and the
                // property's display name, both taken through PropertyNameHelper; the other
                // helpers in this section follow the same pattern.
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.FlipVertical)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
            if (target.FlipHorizontal)
            {
                target.FlipHorizontal = false;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.FlipHorizontal)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
            return;
        }

        /// <summary>
        /// Invalidates the data corresponding to the focal offset.
        /// </summary>
        private void InvalidateFocalOffset(LmCore.MarkingData.GeneralSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            // Any nonzero ZOffset, positive or negative, becomes 0; a zero value produces no
            // message.
            if (target.ZOffset != 0)
            {
                target.ZOffset = 0;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.ZOffset)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
            return;
        }

        /// <summary>
        /// Invalidates the data corresponding to the image processor/image inspection selection.
        /// </summary>
        private void InvalidateImageProcessor(LmCore.MarkingData.GeneralSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            // Both switches are forced to Not, and each one that actually changes reports its own
            // message.
            if (target.PosCorDo != LmCore.MarkingData.DisplayedDoNot.Not)
            {
                target.PosCorDo = LmCore.MarkingData.DisplayedDoNot.Not;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.PosCorDo)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
            if (target.IsEnabledImageInspection != LmCore.MarkingData.DisplayedDoNot.Not)
            {
                target.IsEnabledImageInspection = LmCore.MarkingData.DisplayedDoNot.Not;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.IsEnabledImageInspection)),
                    LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
            return;
        }

        /// <summary>
        /// Will initialize <see cref="LmCore.MarkingData.GeneralSetting.TriggerDelayTime"/> if it are different from the initial value.
        /// </summary>
        /// <param name="target">Target data to initialize. It must not be a null reference.</param>
        private void InvalidateTriggerDelay(LmCore.MarkingData.GeneralSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));

            // Zero counts as the initial value; because the test is != 0, negative delays are
            // reset as well.
            if (target.TriggerDelayTime != 0)
            {
                target.TriggerDelayTime = 0;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.TriggerDelayTime)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
            return;
        }

        /// <summary>
        /// Only TriggerModeOptions.Continuous is treated as disallowed. The reset is delegated to
        /// InitializeTriggerModeValues(true), so the mode afterwards is whatever that method
        /// assigns.
        /// </summary>
        private void InvalidateTriggerMode(LmCore.MarkingData.GeneralSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            if (LmCore.MarkingData.TriggerModeOptions.Continuous == target.TriggerMode)
            {
                target.InitializeTriggerModeValues(true);
                // This message puts the property's category name between the type name and the
                // property name, as do the other reports that call GetCategoryName.
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetCategoryName(() => target.TriggerMode),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.TriggerMode)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// The configured initial value is read from Constants.Default as a number, where any
        /// nonzero value means true. The flag is then set or cleared to match it, and a message is
        /// added only when it differed.
        /// </summary>
        private void InvalidateFormerOffsetSpec(LmCore.MarkingData.GeneralSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            bool enabled = LmData.Properties.Constants.Default.IsFormerOffsetSpecEnabledInit != 0;
            if (enabled != target.IsFormerOffsetSpecEnabled)
            {
                target.IsFormerOffsetSpecEnabled = enabled;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.IsFormerOffsetSpecEnabled)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// The reset goes through InitializeEastAsianFont(true, false), so the value afterwards
        /// comes from that method and not from this code.
        /// </summary>
        private void InvalidateEastAsianFont(LmCore.MarkingData.GeneralSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            // Any font option other than Japanese is reinitialised.
            if (target.EastAsianFont != LmCore.MarkingData.EastAsianFontOptions.Japanese)
            {
                target.InitializeEastAsianFont(true, false);
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.EastAsianFont)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        private void InvalidateAbr10(LmCore.MarkingData.GeneralSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            // Only the ABR10 processor type is reset to PV230. Other types stay.
            if (LmCore.MarkingData.ImageProcessorType.ABR10 == target.CodeReadImageProcessorType)
            {
                // PV230 is the fallback type for both the ABR10 and ABR30 steps.
                target.CodeReadImageProcessorType = LmCore.MarkingData.ImageProcessorType.PV230;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetCategoryName(() => target.CodeReadImageProcessorType),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.CodeReadImageProcessorType)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        private void InvalidateAbr30(LmCore.MarkingData.GeneralSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            // Only the ABR30 type is reset to PV230. Other types stay.
            if (LmCore.MarkingData.ImageProcessorType.ABR30 == target.CodeReadImageProcessorType)
            {
                target.CodeReadImageProcessorType = LmCore.MarkingData.ImageProcessorType.PV230;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetCategoryName(() => target.CodeReadImageProcessorType),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.CodeReadImageProcessorType)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Applies only when PosCorDo is Do. A timeout below Constants.Default.ResponseTimeOutMax
        /// is raised to that constant; with a constant of 10, for example, a timeout of 3 becomes
        /// 10, while 12 stays.
        /// </summary>
        private void InvalidatePosCorResponseTimeOut(LmCore.MarkingData.GeneralSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            if (LmCore.MarkingData.DisplayedDoNot.Do == target.PosCorDo)
            {
                int posCorResponseTimeOutMin = LmData.Properties.Constants.Default.ResponseTimeOutMax;
                if (target.PosCorResponseTimeOut < posCorResponseTimeOutMin)
                {
                    target.PosCorResponseTimeOut = posCorResponseTimeOutMin;
                    // The message uses the category of PosCorDo together with the display name of
                    // the timeout property.
                    Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                                  LmCore.Utility.PropertyNameHelper.GetCategoryName(() => target.PosCorDo),
                                  LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.PosCorResponseTimeOut)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
                }
            }
        }

        /// <summary>
        /// Applies only when inspection is Do. The timeout is raised as in
        /// InvalidatePosCorResponseTimeOut. A Verification inspection then keeps its mode but has
        /// its target numbers and readable-character check cleared, while any other inspection type
        /// is switched off and its type set back to Verification.
        /// </summary>
        private void InvalidateImageInspection(LmCore.MarkingData.GeneralSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            if (LmCore.MarkingData.DisplayedDoNot.Do == target.IsEnabledImageInspection)
            {
                int inspectionResponseTimeOutMin = LmData.Properties.Constants.Default.ResponseTimeOutMax;
                if (target.ImageInspectionResponseTimeOut < inspectionResponseTimeOutMin)
                {
                    target.ImageInspectionResponseTimeOut = inspectionResponseTimeOutMin;
                    Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                                  LmCore.Utility.PropertyNameHelper.GetCategoryName(() => target.IsEnabledImageInspection),
                                  LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.ImageInspectionResponseTimeOut)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
                }
                if (target.ImageInspectionType == LmCore.MarkingData.ImageInspectionType.Verification)
                {
                    // Only positive numbers are cleared; zero and negative values stay and raise
                    // no message.
                    if (0 < target.TargetObjectNo)
                    {
                        target.TargetObjectNo = 0;
                        Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                                  LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.TargetObjectNo)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
                    }
                    // Handled the same way as TargetObjectNo: a positive checker number is cleared
                    // and reported on its own.
                    if (0 < target.CodeOrCharacterObjectCheckerNo)
                    {
                        target.CodeOrCharacterObjectCheckerNo = 0;
                        Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                                  LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.CodeOrCharacterObjectCheckerNo)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
                    }
                    if (target.IsVerifyHumanReadableCharacter)
                    {
                        target.IsVerifyHumanReadableCharacter = false;
                        Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                                  LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.IsVerifyHumanReadableCharacter)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
                    }
                }
                else
                {
                    // Both properties change, but only one message is added, and it names
                    // IsEnabledImageInspection. The timeout raise above has already run for this
                    // case.
                    target.IsEnabledImageInspection = LmCore.MarkingData.DisplayedDoNot.Not;
                    target.ImageInspectionType = LmCore.MarkingData.ImageInspectionType.Verification;
                    Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                                  LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.IsEnabledImageInspection)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);

                }
            }

            return;
        }

        /// <summary>
        /// Turns 3D mode off. It pairs with InvalidateSpotAveMode,
        /// InvalidateRelatedThreeDimensionalShapeId, InvalidateWorkDefocus and
        /// InvalidateThreeDimensionalShapes, which all run under FLK_3DMARKING.
        /// </summary>
        private void Invalidate3DMode(LmCore.MarkingData.GeneralSetting target)
        {
            if (target.Is3DMode)
            {
                target.Is3DMode = false;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.Is3DMode)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Keeps AutoFocus when its value, cast to AutoFocusType, is in acceptableTypes; otherwise
        /// it writes 0 and reports. Contains is the LINQ array test, so an empty params list
        /// accepts nothing and any value gets reset.
        /// </summary>
        private void InvalidateAutoFocus(LmCore.MarkingData.GeneralSetting target, params LmCore.MarkingData.AutoFocusType[] acceptableTypes)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            LmCore.Utility.ThrowIf.Null(acceptableTypes, nameof(acceptableTypes));

            if (!acceptableTypes.Contains((LmCore.MarkingData.AutoFocusType)target.AutoFocus))
            {
                // The reset writes the raw value 0 rather than a named AutoFocusType member.
                target.AutoFocus = 0;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.AutoFocus)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Writes 0 on every call, without comparing first and without calling Add, so this reset
        /// leaves no entry among the messages.
        /// </summary>
        private void InvalidatePosCorImageProsessor(LmCore.MarkingData.GeneralSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            target.PosCorImageProsessor = 0;
        }
        #endregion

        #region LaserBaseSetting
        /// <summary>
        /// Invalidates the data corresponding to the laser setting.
        /// </summary>
        private void InvalidateLaserSetting(LmCore.MarkingData.LaserBaseSetting target)
        {
            // Same null rule as the general section: a missing laser section is skipped silently.
            if (target is null) return;

            // Each key is independent, and each helper below clears one laser option, reporting
            // only when the option was set.
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_POINTDETAIL))
                InvalidatePointDetail(target);
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FEATURE_V1400_1))
                InvalidateSeamlessLoop(target);
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_STARTPOINT_DOT_CONTROL))
                InvalidateDotAlignment(target);
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_3DMARKING))
                InvalidateSpotAveMode(target);
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_POWERMONITOR))
                InvalidateMarkingEnergyMeasure(target);
        }

        /// <summary>
        /// Invalidates the data corresponding to the point detail option of the laser setting.
        /// </summary>
        private void InvalidatePointDetail(LmCore.MarkingData.LaserBaseSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            // PointDetailBarcode true becomes false; false is left untouched and nothing is
            // reported.
            if (target.PointDetailBarcode)
            {
                target.PointDetailBarcode = false;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.PointDetailBarcode)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }

            return;
        }

        /// <summary>
        /// Invalidates the data corresponding to the seamless loop option of the laser setting.
        /// </summary>
        private void InvalidateSeamlessLoop(LmCore.MarkingData.LaserBaseSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            // A set seamless loop is switched off and reported; an unset one is left alone.
            if (target.IsSeamlessLoop)
            {
                target.IsSeamlessLoop = false;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.IsSeamlessLoop)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }

            return;
        }

        /// <summary>
        /// Invalidates the data corresponding to the dot-alignment option of the laser setting.
        /// </summary>
        private void InvalidateDotAlignment(LmCore.MarkingData.LaserBaseSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            if (target.IsAdjustDotAlignment)
            {
                target.IsAdjustDotAlignment = false;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.IsAdjustDotAlignment)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }

            return;
        }

        /// <summary>
        /// Invalidates the data corresponding to the spot avg mode of the laser setting.
        /// </summary>
        private void InvalidateSpotAveMode(LmCore.MarkingData.LaserBaseSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            // Any spot mode other than None is cleared to None.
            if (target.SpotAveMode != LmCore.MarkingData.SpotUniformityMode.None)
            {
                target.SpotAveMode = LmCore.MarkingData.SpotUniformityMode.None;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.SpotAveMode)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }

            return;
        }

        /// <summary>
        /// Invalidates the data corresponding to the <see cref="LmCore.MarkingData.LaserBaseSetting.MarkingEnergyThresholdEnable"/>.
        /// </summary>
        private void InvalidateMarkingEnergyMeasure(LmCore.MarkingData.LaserBaseSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            // Every enable type other than Disabled is forced to Disabled.
            if (target.MarkingEnergyThresholdEnable != LmCore.MarkingData.MarkingEnergyThresholdEnableType.Disabled)
            {
                target.MarkingEnergyThresholdEnable = LmCore.MarkingData.MarkingEnergyThresholdEnableType.Disabled;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.MarkingEnergyThresholdEnable)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }

            return;
        }
        #endregion

        #region ExternalOffsetSetting
        /// <summary>
        /// Invalidates the data corresponding to the external offset setting.
        /// </summary>
        private void InvalidateExternalOffsetSetting(LmCore.MarkingData.ExternalOffsetSetting target)
        {
            // A missing external offset section is skipped without a message.
            if (target is null) return;

            // The external offsets' Z values are cleared if either key is limited, not only
            // FLK_FOCALOFFSET.
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FOCALOFFSET) || IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_EXTERNAL_Z_OFFSET))
                InvalidateFocalOffset(target);
            // PositionOffsetUsage runs before FLK_EXTERNALOFFSET. If both are limited, Usage is
            // already NO_USED and InvalidateSerialData finds nothing to change.
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.PositionOffsetUsage))
                InvalidateExternalOffsetUsage(target);
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_EXTERNALOFFSET))
                InvalidateSerialData(target);
        }

        /// <summary>
        /// Invalidates the data corresponding to the focal offset.
        /// </summary>
        private void InvalidateFocalOffset(LmCore.MarkingData.ExternalOffsetSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));

            // Every entry of OffsetSettings with a nonzero OffsetZ is zeroed, but one message
            // covers them all, and a null OffsetSettings counts as empty. For example, three
            // entries with Z of 0, 5 and -2 all end at 0 with a single CHANGE.
            var initialized = false;
            foreach (var offsetAdjust in target.OffsetSettings ?? Enumerable.Empty<LmCore.MarkingData.OffsetAdjustSetting>())
            {
                if (offsetAdjust.OffsetZ != 0)
                {
                    initialized = true;
                    offsetAdjust.OffsetZ = 0;
                }
            }
            if (initialized)
            {
                // The property part of the name comes from the ExternalOffsetZName resource, since
                // the Z values sit on many entries rather than on one property.
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmData.Properties.Resources.ExternalOffsetZName), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Invalidates the data corresponding to the OffsetUsage.
        /// </summary>
        private void InvalidateExternalOffsetUsage(LmCore.MarkingData.ExternalOffsetSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));

            // Usage is reset and reported only when it differs from NO_USED.
            if (target.Usage != LmCore.MarkingData.ExternalOffsetUsage.NO_USED)
            {
                target.Usage = LmCore.MarkingData.ExternalOffsetUsage.NO_USED;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.Usage)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
            // Every adjust entry from GetAllExtAdjustList is reinitialised whether or not Usage
            // changed, and no message is added for it; a null list is skipped.
            foreach (var offsetAdjust in target.GetAllExtAdjustList() ?? Enumerable.Empty<LmCore.MarkingData.OffsetAdjustSetting>())
                offsetAdjust.InitializeValues();
        }

        /// <summary>
        /// Only SERIAL_DATA usage is turned off; any other usage stays as it is.
        /// </summary>
        private void InvalidateSerialData(LmCore.MarkingData.ExternalOffsetSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            if (LmCore.MarkingData.ExternalOffsetUsage.SERIAL_DATA == target.Usage)
            {
                target.Usage = LmCore.MarkingData.ExternalOffsetUsage.NO_USED;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.Usage)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }
        #endregion

        #region FunctionRankSetting
        /// <summary>
        /// Invalidates the data corresponding to the rank setting.
        /// </summary>
        private void InvalidateRankSetting(LmCore.MarkingData.FunctionRankSetting target)
        {
            if (target is null) return;
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_RANK))
                InvalidateRankText(target);
        }

        /// <summary>
        /// Invalidates the data corresponding to the rank text setting.
        /// </summary>
        private void InvalidateRankText(LmCore.MarkingData.FunctionRankSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));

            // Every non-empty rank text in every rank condition is emptied, and one message covers
            // all of them. Null conditions and null MarkingCharacter lists are skipped through ?.
            // and the empty fallback. For example, texts "A", "" and "B" end as three empty
            // strings with one CHANGE.
            var initialized = false;
            foreach (var condition in target.RankConditionSettings ?? Enumerable.Empty<LmCore.MarkingData.RankNumberSetting>())
            {
                foreach (var rankText in condition?.MarkingCharacter ?? Enumerable.Empty<LmCore.MarkingData.RankText>())
                {
                    if (!string.IsNullOrEmpty(rankText.Data))
                    {
                        initialized = true;
                        rankText.Data = string.Empty;
                    }
                }
            }
            if (initialized)
            {
                // The property part of the name is the RankMarkCharName resource, because the
                // texts are spread over many conditions.
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmData.Properties.Resources.RankMarkCharName), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }
        #endregion

        #region FlyingSetting
        /// <summary>
        /// Invalidates the data corresponding to the flying setting.
        /// </summary>
        private void InvalidateFlyingSetting(LmCore.MarkingData.FlyingSetting target)
        {
            // A missing flying section is skipped silently.
            if (target is null) return;
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FLYING))
                InvalidateFlyingMode(target);
        }

        /// <summary>
        /// Invalidates the data corresponding to the flying mode.
        /// </summary>
        private void InvalidateFlyingMode(LmCore.MarkingData.FlyingSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));

            // The mode is reset only when the Mode override flag is set. Without that flag, the
            // file's Mode is left as it is even when it is not STILL.
            bool overrideMode = target.OverrideFlags.HasFlag(LmCore.MarkingData.FlyingOverrideFlagOptions.Mode);
            if (overrideMode && target.Mode != LmCore.MarkingData.FlyingModeOptions.STILL)
            {
                target.Mode = LmCore.MarkingData.FlyingModeOptions.STILL;
                Add(JoinNames(LmCore.Utility.PropertyNameHelper.ToDisplayName(target.GetType()),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.Mode)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }
        #endregion

        #region LookupListSetting
        /// <summary>
        /// Invalidates the data corresponding to the lookup list setting.
        /// </summary>
        private void InvalidateLookupListSetting(LmCore.MarkingData.LookupListSetting target)
        {
            // A missing lookup list section is skipped silently.
            if (target is null) return;
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FEATURE_V1300_1))
                InvalidateLookupListText(target);
        }

        /// <summary>
        /// Invalidates the data corresponding to the lookup list text setting.
        /// </summary>
        private void InvalidateLookupListText(LmCore.MarkingData.LookupListSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            // IsEmpty guards Clear, so an empty list is neither cleared nor reported.
            if (!target.IsEmpty)
            {
                target.Clear();
                // The name here is the lookup-list resource string alone, with no type prefix.
                Add(JoinNames(LmData.Properties.Resources.RES_LookupList), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }
        #endregion

        #region FunctionLotSettings
        /// <summary>
        /// Invalidates the data corresponding to the lot setting.
        /// </summary>
        private void InvalidateLotSettings(IEnumerable<LmCore.MarkingData.FunctionLotSetting> targets)
        {
            // The key is read once, before the loop. When it is not limited, the loop still runs
            // but changes nothing.
            bool weekBasedYear = IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FEATURE_V1301_1);
            foreach (var target in targets ?? Enumerable.Empty<LmCore.MarkingData.FunctionLotSetting>())
            {
                if (weekBasedYear)
                    InvalidateWeekBasedYear(target);
            }
        }

        private void InvalidateWeekBasedYear(LmCore.MarkingData.FunctionLotSetting target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            // WEEK_BASED_YEAR becomes None and other units stay; the name is built from
            // AppendID(target) and the LotUnitName resource.
            if (LmCore.MarkingData.LotUnitType.WEEK_BASED_YEAR == target.Unit)
            {
                target.Unit = LmCore.MarkingData.LotUnitType.None;
                Add(JoinNames(AppendID(target),
                              LmData.Properties.Resources.LotUnitName), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }
        #endregion

        #region ObjectGroup
        /// <summary>
        /// Invalidates the group of the <see cref="LmCore.MarkingData.MarkingFile"/>. 
        /// </summary>
        private void InvalidateGroups(LmCore.MarkingData.MarkingFile markFile)
        {
            LmCore.Utility.ThrowIf.Null(markFile, nameof(markFile));

            // Two keys decide which group types are deleted whole: FLK_FEATURE_V1300_1 removes
            // Julian groups and FLK_MSZ_COMPATIBILITY removes Serial groups; every other type
            // stays.
            bool removeJulianDateGroup = IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FEATURE_V1300_1);
            bool limitSequenceNumberRange = IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_MSZ_COMPATIBILITY);
            // Deletions are collected first and applied after the scan, so markFile is not changed
            // while the sequence from FindGroups is being enumerated.
            var remGroups = new List<LmCore.MarkingData.ObjectGroup>();
            // Remove prohibited data.  
            foreach (var group in markFile.FindGroups())
            {
                var type = group.Type;
                if (removeJulianDateGroup && LmCore.MarkingData.ObjectGroupType.Julian == type)
                    remGroups.Add(group);
                else if (limitSequenceNumberRange && LmCore.MarkingData.ObjectGroupType.Serial == type)
                    remGroups.Add(group);
            }
            foreach (var group in remGroups)
            {
                markFile.Remove(group);
                // Each removed group gets one DELETE message, named only through AppendID.
                Add(JoinNames(AppendID(group)), LmCore.Utility.FileConversionMessage.FileConversionKind.DELETE);
            }
        }

        /// <summary>
        /// Invalidates the data corresponding to the ObjectGroup. 
        /// </summary>
        private void InvalidateGroup(LmCore.MarkingData.ObjectGroup target)
        {
            // A null group is skipped, which lets the walk in InternalInvalidate call this without
            // testing first.
            if (target is null) return;
            // FLK_3DMARKING below clears both the group's shape link and its work defocus.
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_STEPANDREPEAT))
                InvalidateStepAndRepeat(target);
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FOCALOFFSET))
                InvalidateFocalOffset(target);
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FEATURE_V1300_1))
                InvalidateCountStartPosition(target);
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_3DMARKING))
            {
                InvalidateRelatedThreeDimensionalShapeId(target);
                InvalidateWorkDefocus(target);
            }
        }

        /// <summary>
        /// Invalidates the data corresponding to the StepAndRepeat.
        /// </summary>
        private void InvalidateStepAndRepeat(LmCore.MarkingData.ObjectGroup target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            // Step and repeat is switched off only when enabled, with a message named by the
            // group's AppendID.
            if (target.Enabled)
            {
                target.Enabled = false;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.Enabled)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Invalidates the data corresponding to the focal offset.
        /// </summary>
        private void InvalidateFocalOffset(LmCore.MarkingData.ObjectGroup target)
        {
            // PositionZ and the Z of each fine adjustment are zeroed. The position gets its own
            // message, and all fine adjustments share one. For example, PositionZ 4 with
            // adjustments of Z 1, 0 and 3 gives two CHANGE messages and leaves every Z at 0.
            LmCore.Utility.ThrowIf.Null(target, nameof(target));

            // Computed once and reused by both messages below.
            string itemInfo = AppendID(target);
            if (target.PositionZ != 0)
            {
                target.PositionZ = 0;
                Add(JoinNames(itemInfo,
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.PositionZ)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
            var initialized = false;
            // FindFineAdjustments is given a predicate that picks only nonzero Z, so the flag is
            // set only when at least one entry really changes.
            foreach (var stepAdjust in target.FindFineAdjustments(_=>0 != _.Z))
            {
                initialized = true;
                stepAdjust.Z = 0;
            }
            if (initialized)
            {
                Add(JoinNames(itemInfo,
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.FineAdjustment),
                              LmData.Properties.Resources.ZFineAdjustValueName), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Invalidates the data corresponding to the count start position of the group.
        /// </summary>
        private void InvalidateCountStartPosition(LmCore.MarkingData.ObjectGroup target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));

            // Any anchor other than BasePosition is reset.
            if (target.CountStartPosition != LmCore.MarkingData.StepRepeatCountAnchorOption.BasePosition)
            {
                // The reset target is BasePosition, the one anchor the check above lets through.
                target.CountStartPosition = LmCore.MarkingData.StepRepeatCountAnchorOption.BasePosition;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.CountStartPosition)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Detaches the group from any 3D shape by setting UnassignableId. This matches
        /// InvalidateThreeDimensionalShapes, which deletes every shape under the same key.
        /// </summary>
        private void InvalidateRelatedThreeDimensionalShapeId(LmCore.MarkingData.ObjectGroup target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));

            if (LmCore.MarkingData.ThreeDimensionalShape.UnassignableId != target.RelatedThreeDimensionalShapeId)
            {
                target.RelatedThreeDimensionalShapeId = LmCore.MarkingData.ThreeDimensionalShape.UnassignableId;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.RelatedThreeDimensionalShapeId)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        private void InvalidateWorkDefocus(LmCore.MarkingData.ObjectGroup target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));

            // Any nonzero defocus, positive or negative, becomes 0.
            if (0 != target.WorkDefocus)
            {
                target.WorkDefocus = 0;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.WorkDefocus)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }
        #endregion

        #region MarkingObjectBase
        /// <summary>
        /// Invalidates the objects of the <see cref="LmCore.MarkingData.MarkingFile"/>. 
        /// </summary>
        private void InvalidateObjects(LmCore.MarkingData.MarkingFile markFile)
        {
            // All limit flags are read once up front and reused for every object in every group.
            LmCore.Utility.ThrowIf.Null(markFile, nameof(markFile));
            bool barcode    =  IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_BARCODE);
            bool truetype   =  IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_TRUETYPE);
            bool dxf        =  IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_DIRECTDXF);
            bool pdf417     =  IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_PDF417);
            bool gs1        =  IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_GS1DATABAR_1);
            bool radiation  =  IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FEATURE_V1250_1);
            bool lookup     =  IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FEATURE_V1300_1);
            bool code93     =  IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FEATURE_V1450_1);
            bool custom     =  IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FEATURE_V2000_1);
            bool gs1db      =  IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_GS1DATABAR_2);
            bool ean        =  IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_CODE128_GS1128);

            // Remove prohibited data.  
            foreach (var group in markFile.FindGroups())
            {
                // A fresh list is made per group, and removals are applied after the inner scan,
                // so the group's objects are not changed while being enumerated.
                var removes = new List<LmCore.MarkingData.MarkingDataBase>();
                foreach (var mark in group.FindObjects())
                {
                    // The chain is else-if, so the first matching rule wins. With FLK_GS1DATABAR_1
                    // limited, every GS1DataBarObject is taken by the gs1 branch, and the gs1db
                    // branch below is never reached for it.
                    if (barcode && mark is LmCore.MarkingData.BarcodeObject)
                        removes.Add(mark);
                    else if (truetype && mark is LmCore.MarkingData.TrueTypeObject)
                        removes.Add(mark);
                    else if (dxf && mark is LmCore.MarkingData.LogoObject logo && LmCore.MarkingData.LogoFileType.DXF != logo.FileType)
                        removes.Add(mark);
                    else if (pdf417 && mark is LmCore.MarkingData.PDF417Object)
                        removes.Add(mark);
                    else if (gs1 && mark is LmCore.MarkingData.GS1DataBarObject)
                        removes.Add(mark);
                    else if (radiation && mark is LmCore.MarkingData.PointRadiationObject)
                        removes.Add(mark);
                    else if (lookup && mark is LmCore.MarkingData.LookupTextObject)
                        removes.Add(mark);
                    else if (code93 && mark is LmCore.MarkingData.Code93Object)
                        removes.Add(mark);
                    else if (custom && mark is LmCore.MarkingData.CustomShapeObject)
                        removes.Add(mark);
                    else if (gs1db && mark is LmCore.MarkingData.GS1DataBarObject gs1Code)
                    {
                        // Under FLK_GS1DATABAR_2, a GS1 DataBar object is removed only if its Type
                        // value carries a TargetFunctionLimitsAttribute listing that key. A
                        // missing attribute makes the ?. chain null, so the comparison is false
                        // and the object stays.
                        if (LmCore.Utility.CustomAttributeHelper.GetAttributeFrom<LmCore.Utility.TargetFunctionLimitsAttribute>(gs1Code.Type)?.Keys.Contains(LmCore.MarkingData.FunctionLimitKeys.FLK_GS1DATABAR_2) == true)
                            removes.Add(mark);
                    }
                    else if (ean && mark is LmCore.MarkingData.EANCodeObject eanCode &&
                        (LmCore.MarkingData.BarcodeKind.GS1128 == eanCode.Kind || eanCode.IsComposite))
                        removes.Add(mark);
                }
                foreach (var r in removes)
                {
                    group.Remove(r);
                    // Object deletions are reported with AppendID alone, not passed through
                    // JoinNames.
                    Add(AppendID(r), LmCore.Utility.FileConversionMessage.FileConversionKind.DELETE);
                }
            }
        }

        /// <summary>
        /// Invalidates the data corresponding to the <see cref="LmCore.MarkingData.MarkingObjectBase"/>. 
        /// </summary>
        private void InvalidateObject(LmCore.MarkingData.MarkingObjectBase target)
        {
            // A null object is skipped without a message.
            if (null == target) return;

            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_TWODIM_QUIETZONE))
            {
                if (target is LmCore.MarkingData.TwoDimBarcodeObject twoDimCode)
                    InvalidateQuietZoneFillType(twoDimCode);
            }
            // TextObject is tested first, so an object that is a TextObject never reaches the
            // barcode branch.
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FEATURE_V1300_1))
            {
                if (target is LmCore.MarkingData.TextObject text)
                    InvalidateTextLength(text);
                else if (target is LmCore.MarkingData.BarcodeObject barcode)
                {
                    // Under the same key, barcodes also get their data truncated and their line
                    // feeds forced on.
                    InvalidateTextLength(barcode);
                    InvalidateInsertLineFeeds(barcode);
                }
            }
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FEATURE_V1350_1))
            {
                // Both the QR standard and the QR mode are reset under FLK_FEATURE_V1350_1.
                if (target is LmCore.MarkingData.QRCodeObject qrCode)
                {
                    InvalidateQrStandard(qrCode);
                    InvalidateQrMode(qrCode);
                }
            }
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_FEATURE_V2000_1))
            {
                // Only the first matching type is handled, in this order: text, lookup text, logo,
                // then barcode.
                if (target is LmCore.MarkingData.TextObject text)
                {
                    InvalidateIntervalType(text);
                    InvalidateSpaceWidth(text);
                }
                else if (target is LmCore.MarkingData.LookupTextObject lookup)
                {
                    InvalidateIntervalType(lookup);
                    InvalidateSpaceWidth(lookup);
                }
                else if (target is LmCore.MarkingData.LogoObject logo)
                    InvalidateUseVariableParameters(logo);
                else if (target is LmCore.MarkingData.BarcodeObject barcode)
                {
                    InvalidateHumanReadableAutoPosition(barcode);
                    // The QR and Data Matrix checks sit inside the BarcodeObject branch, so their
                    // repeat counts are reset only for objects that are also BarcodeObject, after
                    // the human-readable auto adjust.
                    if (target is LmCore.MarkingData.QRCodeObject qrCode)
                        InvalidateRepeatPrintCount(qrCode);
                    else if (target is LmCore.MarkingData.DataMatrixObject dataMatrix)
                        InvalidateRepeatPrintCount(dataMatrix);
                }
            }
            if (IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_GS1DATABAR_2))
            {
                // Only GS1 DataBar objects have their composite rows checked under this key.
                if (target is LmCore.MarkingData.GS1DataBarObject compositeCode)
                    InvalidateGS1DataBarCompositeRows(compositeCode);
            }
        }

        /// <summary>
        /// Invalidates the data corresponding to the human readable auto adjustment.
        /// </summary>
        private void InvalidateHumanReadableAutoPosition(LmCore.MarkingData.BarcodeObject target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));

            // Auto adjust is turned off only when set; an unset flag raises no message.
            if (target.IsHumanReadableAutoAdjust)
            {
                target.IsHumanReadableAutoAdjust = false;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.IsHumanReadableAutoAdjust)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Invalidates the data corresponding to the quietzone color.
        /// </summary>
        private void InvalidateQuietZoneFillType(LmCore.MarkingData.TwoDimBarcodeObject target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));

            // Any fill other than BLACK_IMAGE is forced to BLACK_IMAGE, and the message includes
            // the property's category name.
            if (LmCore.MarkingData.TwoDimCodeQuietZoneFill.BLACK_IMAGE != target.QuietZoneFillType)
            {
                target.QuietZoneFillType = LmCore.MarkingData.TwoDimCodeQuietZoneFill.BLACK_IMAGE;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetCategoryName(() => target.QuietZoneFillType),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.QuietZoneFillType)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
            return;
        }

        /// <summary>
        /// Invalidates the data corresponding to the string.
        /// </summary>
        private void InvalidateTextLength(LmCore.MarkingData.TextObject target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));

            // Text longer than Constants.Default.DecodeFuncCharMaxV1 is cut to its first maxLength
            // characters, and null or empty data is left alone. With a limit of 5, for example,
            // "ABCDEFG" becomes "ABCDE" while "ABC" is untouched.
            int maxLength = LmData.Properties.Constants.Default.DecodeFuncCharMaxV1;
            string data = target.Data;
            if (!string.IsNullOrEmpty(data) && data.Length > maxLength)
            {
                target.Data = data.Substring(0, maxLength);
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.Data)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }

            return;
        }
        /// <summary>
        /// Invalidates the data corresponding to the string.
        /// </summary>
        private void InvalidateTextLength(LmCore.MarkingData.BarcodeObject target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));

            // The main Data is truncated the same way as in the text overload. Then the composite
            // data of GS1 DataBar and EAN objects is cut to the same limit, each with its own
            // message.
            int maxLength = LmData.Properties.Constants.Default.DecodeFuncCharMaxV1;
            string data = target.Data;
            if (!string.IsNullOrEmpty(data) && data.Length > maxLength)
            {
                target.Data = data.Substring(0, maxLength);
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.Data)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
            // Composite Code
            if (target is LmCore.MarkingData.GS1DataBarObject gs1db)
            {
                string composite = gs1db.CompositeData;
                if (!string.IsNullOrEmpty(composite) && composite.Length > maxLength)
                {
                    gs1db.CompositeData = composite.Substring(0, maxLength);
                    Add(JoinNames(AppendID(gs1db),
                                  LmCore.Utility.PropertyNameHelper.GetDisplayName(() => gs1db.CompositeData)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
                }
            }
            // This is not an else-if: both type tests run, and each one trims only when its type
            // matches.
            if (target is LmCore.MarkingData.EANCodeObject eanCode)
            {
                string composite = eanCode.CompositeData;
                if (!string.IsNullOrEmpty(composite) && composite.Length > maxLength)
                {
                    eanCode.CompositeData = composite.Substring(0, maxLength);
                    Add(JoinNames(AppendID(eanCode),
                                  LmCore.Utility.PropertyNameHelper.GetDisplayName(() => eanCode.CompositeData)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
                }
            }
            return;
        }

        /// <summary>
        /// Invalidates the data corresponding to the IsInsertLineFeeds.
        /// </summary>
        private void InvalidateInsertLineFeeds(LmCore.MarkingData.BarcodeObject target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            // This reset goes the other way from most: IsInsertLineFeeds false is set to true.
            if (!target.IsInsertLineFeeds)
            {
                target.IsInsertLineFeeds = true;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.IsInsertLineFeeds)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Invalidates the data corresponding to the qr standard.
        /// </summary>
        private void InvalidateQrStandard(LmCore.MarkingData.QRCodeObject target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            // GB/T 18284 is changed to ISO/IEC 18004. Other standards are kept.
            if (LmCore.MarkingData.QRStandard.Gbt18284 == target.Standard)
            {
                target.Standard = LmCore.MarkingData.QRStandard.IsoIec18004;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.Standard)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Invalidates the data corresponding to the qr mode.
        /// </summary>
        private void InvalidateQrMode(LmCore.MarkingData.QRCodeObject target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            // Auto mode becomes Num; any mode chosen explicitly stays as it is.
            if (LmCore.MarkingData.QRMode.Auto == target.QRMode)
            {
                target.QRMode = LmCore.MarkingData.QRMode.Num;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.QRMode)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Applies only to Arc and ArcRev shapes. For them the interval type is set to CharStep and
        /// a message is added, even when CharStep was already set.
        /// </summary>
        private void InvalidateIntervalType(LmCore.MarkingData.TextObject target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            LmCore.MarkingData.TextShape shape = target.Shape;
            if (LmCore.MarkingData.TextShape.Arc == shape ||
                LmCore.MarkingData.TextShape.ArcRev == shape)
            {
                target.IntervalType = LmCore.MarkingData.CharIntervalType.CharStep;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.Shape)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }
        /// <summary>
        /// SpaceWidth is cleared only when the layout is proportional and the width is nonzero.
        /// </summary>
        private void InvalidateSpaceWidth(LmCore.MarkingData.TextObject target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            if (target.Layout.IsProportional() && 0 != target.SpaceWidth)
            {
                target.SpaceWidth = 0;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.SpaceWidth)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }
        /// <summary>
        /// Same rule as the TextObject overload, applied to LookupTextObject.
        /// </summary>
        private void InvalidateIntervalType(LmCore.MarkingData.LookupTextObject target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            LmCore.MarkingData.TextShape shape = target.Shape;
            if (LmCore.MarkingData.TextShape.Arc == shape ||
                LmCore.MarkingData.TextShape.ArcRev == shape)
            {
                target.IntervalType = LmCore.MarkingData.CharIntervalType.CharStep;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.Shape)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }
        /// <summary>
        /// Same rule as the TextObject overload: a proportional layout with a nonzero width has
        /// SpaceWidth cleared.
        /// </summary>
        private void InvalidateSpaceWidth(LmCore.MarkingData.LookupTextObject target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            if (target.Layout.IsProportional() && 0 != target.SpaceWidth)
            {
                target.SpaceWidth = 0;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.SpaceWidth)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Acts only when UseVariableParameters is true. The reset goes through
        /// SetIsFixedVecConvertParameter(true) rather than writing UseVariableParameters directly.
        /// </summary>
        private void InvalidateUseVariableParameters(LmCore.MarkingData.LogoObject target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            if (target.UseVariableParameters)
            {
                target.SetIsFixedVecConvertParameter(true);    // To disenable VectorConvert information,
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.UseVariableParameters)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Each of the five repeat print counts above 1 is clamped to 1 with its own message, while
        /// 0 and 1 stay. For example, Finder 3 and Margin 2 give two messages, and both end at 1.
        /// </summary>
        private void InvalidateRepeatPrintCount(LmCore.MarkingData.QRCodeObject target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));

            if (1 < target.MarginRepeatPrintCount)
            {
                target.MarginRepeatPrintCount = 1;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.MarginRepeatPrintCount)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
            if (1 < target.DarkModuleRepeatPrintCount)
            {
                target.DarkModuleRepeatPrintCount = 1;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.DarkModuleRepeatPrintCount)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
            if (1 < target.LightModuleRepeatPrintCount)
            {
                target.LightModuleRepeatPrintCount = 1;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.LightModuleRepeatPrintCount)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
            if (1 < target.AlignmentRepeatPrintCount)
            {
                target.AlignmentRepeatPrintCount = 1;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.AlignmentRepeatPrintCount)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
            if (1 < target.FinderRepeatPrintCount)
            {
                target.FinderRepeatPrintCount = 1;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.FinderRepeatPrintCount)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }
        /// <summary>
        /// The same clamp is applied to the four Data Matrix repeat counts, each reported
        /// separately.
        /// </summary>
        private void InvalidateRepeatPrintCount(LmCore.MarkingData.DataMatrixObject target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            if (1 < target.QuietZoneRepeatPrintCount)
            {
                target.QuietZoneRepeatPrintCount = 1;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.QuietZoneRepeatPrintCount)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
            if (1 < target.MarkModuleRepeatPrintCount)
            {
                target.MarkModuleRepeatPrintCount = 1;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.MarkModuleRepeatPrintCount)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
            if (1 < target.SpaceModuleRepeatPrintCount)
            {
                target.SpaceModuleRepeatPrintCount = 1;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.SpaceModuleRepeatPrintCount)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
            if (1 < target.BorderRepeatPrintCount)
            {
                target.BorderRepeatPrintCount = 1;
                Add(JoinNames(AppendID(target),
                              LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.BorderRepeatPrintCount)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Only the two stacked CCA/CCB types are checked, each with its own row limit: more than
        /// 12 rows for StackedOmnidirectionalCCACCB or more than 8 for ExpandedStackedCCACCB resets
        /// CompositeRows to 0. For example, 13 rows on the omnidirectional type resets while 12
        /// stays, and 9 on the expanded type resets while 8 stays.
        /// </summary>
        private void InvalidateGS1DataBarCompositeRows(LmCore.MarkingData.GS1DataBarObject target)
        {
            LmCore.Utility.ThrowIf.Null(target, nameof(target));
            if (LmCore.MarkingData.GS1DataBarObject.GS1DataBarType.StackedOmnidirectionalCCACCB == target.Type ||
                LmCore.MarkingData.GS1DataBarObject.GS1DataBarType.ExpandedStackedCCACCB == target.Type)
            {
                bool initialize = false;
                switch (target.Type)
                {
                    case LmCore.MarkingData.GS1DataBarObject.GS1DataBarType.StackedOmnidirectionalCCACCB:
                        initialize = 12 < target.CompositeRows;
                        break;
                    case LmCore.MarkingData.GS1DataBarObject.GS1DataBarType.ExpandedStackedCCACCB:
                        initialize = 8 < target.CompositeRows;
                        break;
                    default:
                        break;
                }
                if (initialize)
                {
                    target.CompositeRows = 0;
                    Add(JoinNames(AppendID(target),
                                  LmCore.Utility.PropertyNameHelper.GetDisplayName(() => target.CompositeRows)), LmCore.Utility.FileConversionMessage.FileConversionKind.CHANGE);
                }
            }
        }
        #endregion

        #region ThreeDimensionalShape
        /// <summary>
        /// Invalidates the three-dimensional shapes of the <see cref="LmCore.MarkingData.MarkingFile"/>.
        /// </summary>
        private void InvalidateThreeDimensionalShapes(LmCore.MarkingData.MarkingFile markFile)
        {
            LmCore.Utility.ThrowIf.Null(markFile, nameof(markFile));

            // The whole pass does nothing unless FLK_3DMARKING is limited.
            if (!IsLimited(LmCore.MarkingData.FunctionLimitKeys.FLK_3DMARKING))
                return; // Do nothing.

            // Remove prohibited data.
            foreach (var shape in markFile.FindShapes().ToArray())
            {
                // The ToArray above takes a snapshot, so markFile.Remove can run inside the loop.
                // Every shape is removed and reported as DELETE through AppendID.
                markFile.Remove(shape);
                Add(AppendID(shape), LmCore.Utility.FileConversionMessage.FileConversionKind.DELETE);
            }
        }
        #endregion

        #endregion
    }
}
