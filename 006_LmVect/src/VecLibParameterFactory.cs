/*
 * Builds a VecLibParameter for one marking object from function limits, machine parameters,
 * environment settings, volatile memory and the root and marking files. Create runs its steps in a
 * fixed order. Capability flags and machine limits come first, then root-file data, then
 * marking-file data. Lot strings follow, because they read CounterValues and must come after both
 * counter steps. Per-object line and laser values and the product information come last. The root
 * and marking steps write into the shared arrays at ID ranges defined in Constants.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Session;
using LmData.Properties;

namespace LmVect
{
    /// <summary>
    /// VecLibParameterを構築するファクトリクラス
    /// </summary>
    internal class VecLibParameterFactory
    {
        [DebuggerStepThrough]
        private VecLibParameterFactory() { }

        private static VecLibParameterFactory _instance;

        /// <summary>
        /// インスタンスを取得する
        /// </summary>
        [DebuggerStepThrough]
        internal static VecLibParameterFactory GetInstance()
        {
            // The single instance is created on the first call and reused on later calls.
            return _instance = _instance ?? new VecLibParameterFactory();
        }

        internal VecLibParameter Create(MarkingObjectBase obj, MarkingFile markFile, RootFile rootFile, IFunctionLimitChecker funcLimChecker)
        {
            var param = new VecLibParameter();

            // The marking date is read once, so every expiry date and lot string built by this
            // call uses the same moment.
            var markingDate = InnerClock.MarkingDate;
            // Without a root file, a WeekSetting built from null is still passed to the lot-string
            // steps.
            WeekSetting weekSetting = rootFile?.Week ?? new WeekSetting(null);

            // Both providers are used later without null checks.
            var envSettingProvider = ServiceLocator.Instance.GetService<IEnvironmentSettingProvider>();
            var volatileMemoryDataProvider = ServiceLocator.Instance.GetService<IVolatileMemoryDataProvider>();

            var machineParameters = funcLimChecker?.MachineParams;
            // A null checker leaves every capability enabled, and null machine parameters give
            // zero limits.
            Take(param, funcLimChecker);
            Take(param, machineParameters);

            // Falls back to the default list when volatile memory returns no counter values.
            var currentValues = volatileMemoryDataProvider.GetCounterCurrentValues() ?? CounterCurrentValueList.Default;

            if (rootFile != null)
            {
                Take(param, weekSetting);
                // Character-code options, the justified-text option and the logo and DXF flags are
                // read only when a root file is given. Otherwise the property defaults remain.
                Take(param, envSettingProvider, funcLimChecker);
                Take(param, rootFile);
                this.TakeExpiryDate(param, rootFile, markingDate);
                this.TakeCounterCurrentValue(param, rootFile, currentValues);
                this.TakeLookupListStrings(param, rootFile);
            }
            if (markFile != null)
            {
                Take(param, markFile);
                this.TakeExpiryDate(param, markFile, markingDate);
                this.TakeCounterCurrentValue(param, markFile, currentValues);
                this.TakeRankString(param, markFile);
                this.TakeSerialDataStrings(param, volatileMemoryDataProvider.GetSerialData());
                this.TakeLookupListStrings(param, markFile);
                this.TakeStepAdjustListSettings(param, markFile);
            }
            // Lot strings come after both counter steps because LotFunction.GetLotString receives
            // param.CounterValues.
            if (rootFile != null)
            {
                this.TakeLotString(param, rootFile, markingDate, markFile, weekSetting);
            }
            if (markFile != null)
            {
                this.TakeLotString(param, markFile, markingDate, rootFile, weekSetting);
            }

            // Without an object, the constructor defaults for line width and pitches remain and
            // laser power, speed and pulse cycle stay 0.
            if (obj != null)
            {
                Take(param, obj, machineParameters);
            }
            // A null SystemInfo leaves the three product strings empty, as the constructor set
            // them.
            SystemInfo systemInfo = envSettingProvider.GetSystemInfo();
            if (systemInfo != null)
            {
                param.ProductModel = systemInfo.ModelType;
                param.ProductSerial = systemInfo.HeadSerial;
                param.ProductLot = systemInfo.HeadLot;
            }

            return param;
        }

        private void Take(VecLibParameter param, IFunctionLimitChecker funcLimChecker)
        {
            // Each capability starts enabled and with the V2 decode limit. Each unsupported key
            // turns off only its own flag, and the decode key falls back to the V1 limit.
            bool isPulseCycleCharEnabled = true;
            bool isDataMatrixMacroEnabled = true;
            int decodeFuncCharMax = Constants.Default.DecodeFuncCharMaxV2;
            bool isGs1SeparatorGsAllow = true;
            bool enableCompositeCCB = true;
            if (funcLimChecker != null)
            {
                if (funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_PULSECYCLE))
                {
                    isPulseCycleCharEnabled = false;
                }
                if (funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_DATAMATRIX_MACRO))
                {
                    isDataMatrixMacroEnabled = false;
                }
                if (funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_DECODE_FUNC_15CHARS_UNFOLD))
                {
                    decodeFuncCharMax = Constants.Default.DecodeFuncCharMaxV1;
                }
                if (funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_GS1_SEPARATOR_GS_ALLOW))
                {
                    isGs1SeparatorGsAllow = false;
                }
                if (funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_COMPOSITE_CCB))
                {
                    enableCompositeCCB = false;
                }
            }

            param.EnablePulseCycleChar = isPulseCycleCharEnabled;
            param.IsDataMatrixMacroEnabled = isDataMatrixMacroEnabled;
            param.DecodeFuncCharMax = decodeFuncCharMax;
            param.IsGS1SeparatorGSAllowed = isGs1SeparatorGsAllow;
            param.EnableCompositeCCB = enableCompositeCCB;
        }

        private void Take(VecLibParameter param, MachineParameters machineParameters)
        {
            // Null machine parameters give a marking area and Z limits of 0 and turn off both
            // flags.
            param.MarkingAreaSize = machineParameters?.MarkingAreaSize ?? 0;
            param.ZMin = machineParameters?.PositionZMin ?? 0;
            param.ZMax = machineParameters?.PositionZMax ?? 0;
            param.IsEnableVecScale = machineParameters?.IsEnableVecScale ?? false;
            param.IsAlternateMarking = machineParameters?.IsAlternateMarking ?? false;
        }

        private void Take(VecLibParameter param, RootFile rootFile)
        {
            // A missing root file or marker action setting gives NotUsed.
            param.PlatformCompatibleMode = rootFile?.MarkerActionSetting?.PlatformCompatibleMode ?? PlatformCompatibleMode.NotUsed;
        }

        private void Take(VecLibParameter param, WeekSetting weekSetting)
        {
            // Missing settings default to JAN_1ST_WEEK and SUNDAY before VectorEngine converts
            // them to the library's enums.
            var firstWeekType = weekSetting?.FirstWeek ?? FirstWeekType.JAN_1ST_WEEK;
            var refreshTimingType = weekSetting?.RefreshTiming ?? RefreshTimingType.SUNDAY;
            param.FirstWeek = VectorEngine.ConvertFirstWeek(firstWeekType);
            param.WeekStartDay = VectorEngine.ConvertWeekStartDay(refreshTimingType);
        }

        private void Take(VecLibParameter param, IEnvironmentSettingProvider envSettingProvider, IFunctionLimitChecker funcLimChecker)
        {
            ThrowIf.Null(envSettingProvider, "envSettingProvider");

            // When FLK_LATIN1 is unsupported, the three character-code options are forced to fixed
            // values whatever the environment holds. Otherwise the environment values apply, with
            // the defaults below used for any unset value.
            if (funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_LATIN1))
            {
                param.ASCIICode5COption = ASCIICode5C.ReverseSolidus;
                param.ASCIICode60Option = ASCIICode60.GraveAccent;
                param.ASCIICode7EOption = ASCIICode7E.Tilde;
            }
            else
            {
                param.ASCIICode5COption = envSettingProvider.GetASCIICode5COption() ?? ASCIICode5C.YenSign;
                param.ASCIICode60Option = envSettingProvider.GetASCIICode60Option() ?? ASCIICode60.LeftSingleQuatationMark;
                param.ASCIICode7EOption = envSettingProvider.GetASCIICode7EOption() ?? ASCIICode7E.Overline;
            }
            // An unsupported justified-text option forces true. Otherwise the environment value
            // applies, and true is used when it is unset.
            param.AdjustCharacterWidth = funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_JUSTIFIED_TEXT_OPTION) ? true : envSettingProvider.GetAdjustCharacterWidth() ?? true;
            // The negation applies to the nullable setting before the ?? fallback. For example,
            // with the feature supported, a warning setting of true gives false and an unset value
            // gives false. With the feature unsupported, the result is always false.
            param.AllowLogoUnspecified = funcLimChecker.IsSupported(FunctionLimitKeys.FLK_LOGO_UNSPECIFIED) ? !envSettingProvider.GetUnspecifiedLogoFileWarning() ?? false : false;
            // Same pattern as above: a supported feature inverts the DXF path-check setting, and
            // both an unset value and an unsupported feature give false.
            param.DisableHatchPathCheck = funcLimChecker.IsSupported(FunctionLimitKeys.FLK_DXF_HATCH_PATH_CHECK) ? !envSettingProvider.GetIsEnableDXFPathCheck() ?? false : false;
        }

        private void Take(VecLibParameter param, MarkingFile markFile)
        {
            param.IsSeamlessLoop = markFile.GetIsSeamlessLoop() ? 1 : 0;

            GeneralSetting generalSetting = markFile?.General;
            param.FormerTextKerning = generalSetting?.FormerTextKerning ?? TextKerning.NoKerning;
            param.FormerBarcodeDirection = generalSetting?.FormerBarcodeDirection ?? false;
            param.FormerBarcodeSkipMarking = generalSetting?.FormerBarcodeSkipMarking ?? false;
            // The East Asian font enum is stored as its integer value, with Japanese as the
            // default.
            param.SystemFontType = Convert.ToInt32(generalSetting?.EastAsianFont ?? EastAsianFontOptions.Japanese);
            param.SpotUniformityMode = markFile?.LaserBaseSetting?.SpotAveMode ?? SpotUniformityMode.None;
        }

        private void TakeExpiryDate(VecLibParameter param, MarkingFile markFile, DateTime markingDate)
        {
            // Slot 0 always receives the marking date. The marking file's array is read at id - 1,
            // so its first entry belongs to ID 1.
            param.DateTimeValues[0] = markingDate;

            int minID = Constants.Default.IndvidualLimitDateIDMin;
            int maxID = Constants.Default.IndvidualLimitDateIDMax;
            FunctionLimitDateSetting[] limitDates = markFile?.FunctionLimitDates;
            for (int id = minID; id <= maxID; id++)
            {
                FunctionLimitDateSetting limitDate = (limitDates != null) ? limitDates[id - 1] : null;
                // With no array or a null entry, the expiry date equals the marking date.
                param.DateTimeValues[id] = CalcExpiryDate(markingDate, limitDate);
            }
        }

        private void TakeExpiryDate(VecLibParameter param, RootFile rootFile, DateTime markingDate)
        {
            int minID = Constants.Default.CommonLimitDateIDMin;
            int maxID = Constants.Default.CommonLimitDateIDMax;
            FunctionLimitDateSetting[] limitDates = rootFile?.FunctionLimitDates;
            for (int id = minID; id <= maxID; id++)
            {
                // The root file's array is indexed from CommonLimitDateIDMin, so entry 0 belongs
                // to the first common ID and entry 1 to the next one.
                FunctionLimitDateSetting limitDate = (limitDates != null) ? limitDates[id - minID] : null;
                param.DateTimeValues[id] = CalcExpiryDate(markingDate, limitDate);
            }
        }

        private void TakeCounterCurrentValue(VecLibParameter param, MarkingFile markFile, CounterCurrentValueList currentValues)
        {
            int minIndex = Constants.Default.IndvidualCounterIDMin;
            int maxIndex = Constants.Default.IndvidualCounterIDMax;
            FunctionCounterSetting[] counters = markFile?.Counters;
            for (int i = minIndex; i <= maxIndex; i++)
            {
                // The marking file's counters are indexed directly by counter ID, unlike the root
                // file's counters, which are offset by the minimum ID. A value set in the file
                // wins. Otherwise the volatile-memory value for that ID is used, and both are cast
                // to uint.
                FunctionCounterSetting counter = (counters != null) ? counters[i] : null;
                param.CounterValues[i] = (uint)(counter?.CurrentValue ?? currentValues.GetValueOrDefault(i));
            }
        }

        private void TakeCounterCurrentValue(VecLibParameter param, RootFile rootFile, CounterCurrentValueList currentValues)
        {
            int minIndex = Constants.Default.CommonCounterIDMin;
            int maxIndex = Constants.Default.CommonCounterIDMax;
            FunctionCounterSetting[] counters = rootFile?.Counters;
            for (int i = minIndex; i <= maxIndex; i++)
            {
                // Entry 0 belongs to CommonCounterIDMin. The fallback to volatile memory works the
                // same way as for individual counters.
                FunctionCounterSetting counter = (counters != null) ? counters[i - minIndex] : null;
                param.CounterValues[i] = (uint)(counter?.CurrentValue ?? currentValues.GetValueOrDefault(i));
            }
        }

        private void TakeLotString(VecLibParameter param, MarkingFile markFile, DateTime markingDate, RootFile rootFile, WeekSetting weekSetting)
        {
            int minID = Constants.Default.IndvidualLotIDMin;
            int maxID = Constants.Default.IndvidualLotIDMax;
            FunctionLotSetting[] lots = markFile?.LotSettings;
            for (int id = minID; id <= maxID; id++)
            {
                // Lots are indexed directly by ID, and a missing entry leaves a null string in
                // that slot.
                FunctionLotSetting lot = (lots != null) ? lots[id] : null;
                param.LotStrings[id] = (lot != null) ? LotFunction.GetLotString(markingDate, rootFile, markFile, lot, weekSetting, param.CounterValues) : null;
            }
        }

        private void TakeLotString(VecLibParameter param, RootFile rootFile, DateTime markingDate, MarkingFile markFile, WeekSetting weekSetting)
        {
            int minID = Constants.Default.CommonLotIDMin;
            int maxID = Constants.Default.CommonLotIDMax;
            FunctionLotSetting[] lots = rootFile?.LotSettings;
            for (int id = minID; id <= maxID; id++)
            {
                // The root lots are offset by CommonLotIDMin. Both overloads pass the same
                // argument order to GetLotString, with the root file before the marking file.
                FunctionLotSetting lot = (lots != null) ? lots[id - minID] : null;
                param.LotStrings[id] = (lot != null) ? LotFunction.GetLotString(markingDate, rootFile, markFile, lot, weekSetting, param.CounterValues) : null;
            }
        }

        private void TakeRankString(VecLibParameter param, MarkingFile markFile)
        {
            FunctionRankSetting rankSetting = markFile?.Rank;
            int? externalOffsetParallelValue = markFile?.ExternalOffset?.ParallelValue;

            // Exactly four rank slots are filled. Without an external offset parallel value, every
            // rank string is null.
            for (int rankIndex = 0; rankIndex < 4; ++rankIndex)
            {
                param.RankStrings[rankIndex] = (externalOffsetParallelValue != null)
                    ? RankFunction.GetRankString(rankSetting, rankIndex, externalOffsetParallelValue.Value)
                    : null;
            }
        }

        private void TakeSerialDataStrings(VecLibParameter param, string[] serialData)
        {
            // Sixteen slots are copied from the serial data, and a null array gives all nulls.
            for (int index = 0; index < 16; index++)
            {
                param.SerialDataStrings[index] = serialData?[index];
            }
        }

        private void TakeLookupListStrings(VecLibParameter param, MarkingFile markFile)
        {
            // lackIndexes starts with every marking-file slot from 0 to N-1. Slots that receive an
            // item are removed, and the leftovers are set to null so values from earlier files do
            // not remain. For example, an item whose ID is firstRowIndex + 3 fills slot 3. A
            // duplicate ID overwrites the earlier data, and removing it again has no effect.
            List<int> lackIndexes = Enumerable.Range(0, Constants.Default.NumOfLookupListItems).ToList();

            int firstRowIndex = LookupListSetting.GetFirstRowIndex(isCommon: false);

            var listItems = markFile?.LookupListSetting?.ListItems;
            if (listItems != null)
            {
                foreach (LookupListItem item in listItems)
                {
                    int index = item.ID - firstRowIndex;

                    param.LookupListStrings[index] = item.Data;
                    lackIndexes.Remove(index);
                }
            }

            foreach (int index in lackIndexes)
            {
                param.LookupListStrings[index] = null;
            }
        }

        private void TakeLookupListStrings(VecLibParameter param, RootFile rootFile)
        {
            int halfOfNum = Constants.Default.NumOfLookupListItems;
            // Only the upper-half slots from N to 2N-1 are cleared when missing. Item slots are
            // computed with the same first row index as in the marking-file overload.
            List<int> lackIndexes = Enumerable.Range(halfOfNum, halfOfNum).ToList();

            int firstRowIndex = LookupListSetting.GetFirstRowIndex(isCommon: false);

            var listItems = rootFile?.LookupListSetting?.ListItems;
            if (listItems != null)
            {
                foreach (LookupListItem item in listItems)
                {
                    int index = item.ID - firstRowIndex;

                    param.LookupListStrings[index] = item.Data;
                    lackIndexes.Remove(index);
                }
            }

            foreach (int index in lackIndexes)
            {
                param.LookupListStrings[index] = null;
            }
        }

        private void TakeStepAdjustListSettings(VecLibParameter param, MarkingFile markFile)
        {
            ObservableCollection<ObjectGroup> objGroups = markFile?.ObjectGroups;
            if (objGroups != null)
            {
                // Entries from all groups are packed one after another in group order. allCount
                // ends up equal to the number of entries written.
                int allIndex = 0;
                int allCount = 0;

                foreach (ObjectGroup objGroup in objGroups)
                {
                    ReadOnlyCollection<StepAdjustSetting> fineAdjustments = objGroup.FineAdjustment;

                    if (!fineAdjustments.IsNullOrEmpty())
                    {
                        allCount += fineAdjustments.Count();

                        foreach (StepAdjustSetting setting in fineAdjustments)
                        {
                            // Convert.ToUInt16 and Convert.ToByte throw OverflowException for
                            // values outside their range.
                            param.StepAdjust[allIndex].group_id = Convert.ToUInt16(objGroup.ID);
                            param.StepAdjust[allIndex].target_type = this.StepAdjustEnumToByte(setting.TargetKind);
                            param.StepAdjust[allIndex].adjust_type = Convert.ToByte(setting.AdjustKind);
                            // Settings use 1-based rows and columns, and the library receives
                            // 0-based ones. For example, TargetRow 1 becomes 0, and a value of 0
                            // would give -1, which makes Convert throw.
                            param.StepAdjust[allIndex].target_row = Convert.ToUInt16(setting.TargetRow - 1);
                            param.StepAdjust[allIndex].target_col = Convert.ToUInt16(setting.TargetCol - 1);
                            param.StepAdjust[allIndex].end_row = Convert.ToUInt16(setting.EndRow - 1);
                            param.StepAdjust[allIndex].end_col = Convert.ToUInt16(setting.EndCol - 1);
                            param.StepAdjust[allIndex].x_adjust = setting.X;
                            param.StepAdjust[allIndex].y_adjust = setting.Y;
                            param.StepAdjust[allIndex].z_adjust = setting.Z;
                            param.StepAdjust[allIndex].angle = setting.Angle;
                            param.StepAdjust[allIndex].power_adjust = setting.Power;
                            ++allIndex;
                        }
                    }
                }

                // The count is set only when ObjectGroups exists. Otherwise it keeps the
                // constructor's 0.
                param.StepAdjustCounts = allCount;
            }
        }

        private void Take(VecLibParameter param, MarkingObjectBase obj, MachineParameters machineParameters)
        {
            // Values from the owning group win. Machine defaults apply when there is no group, and
            // the constructor defaults apply when neither exists.
            ObjectGroup belongingGroup = obj.GetParent<ObjectGroup>();
            if (belongingGroup != null)
            {
                param.LineWidth = belongingGroup.LineWidth;
                param.BoldFillPitch = belongingGroup.TextBoldFillPitch;
                param.BarcodeFillPitch = belongingGroup.BarcodeFillPitch;
            }
            else if (machineParameters != null)
            {
                param.LineWidth = machineParameters.LineWidthDefault;
                param.BoldFillPitch = machineParameters.TextBoldFillPitchInitial;
                param.BarcodeFillPitch = machineParameters.BarcodeFillPitchInitial;
            }

            // Laser power is scaled by 10 and cast to int, so a resolved power of 50 becomes 500.
            param.LaserPower = (int)(obj.GetLaserPowerResolved() * 10);
            param.ScanSpeed = obj.GetScanSpeedResolved();
            param.PulseCycle = obj.GetPulseCycleResolved();
        }

        private DateTime CalcExpiryDate(DateTime baseDate, FunctionLimitDateSetting limitDate)
        {
            // Without a limit setting, the base date is returned unchanged.
            return (limitDate != null)
                ? VectorEngine.CalcExpiryDate(baseDate, limitDate.DateUnitType, limitDate.Limit, limitDate.IsIncludeToday)
                : baseDate;
        }

        private byte StepAdjustEnumToByte(StepAdjustTargetKind kind)
        {
            // Maps the four target kinds to the library codes 1 to 4, and any other kind maps to
            // 0.
            switch (kind)
            {
                case StepAdjustTargetKind.Single:             return 1;
                case StepAdjustTargetKind.Rows:              return 2;
                case StepAdjustTargetKind.Cols:          return 3;
                case StepAdjustTargetKind.Rect:      return 4;
                default:                                        return 0;
            }
        }
    }
}
