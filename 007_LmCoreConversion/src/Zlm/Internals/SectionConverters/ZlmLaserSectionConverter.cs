/*
 * Converts the ZLM "Laser" section into the marking file's laser base setting and the line width
 * of every object group. OnInitialize creates targets.Laser and adds it to the MarkingFile owner.
 * OnConvert then parses into a throwaway LaserBaseSetting and ObjectGroup through OnConvertLaser
 * and OnConvertObjectGroup. Only when both return true are the parsed fields copied onto
 * targets.Laser and the line width onto every group in targets.Groups. Any entry that is present
 * but unparsable, or that overflows when scaled, rejects the whole section. Out-of-range values
 * are logged but still kept. Pulse width comes from lookup tables keyed by the source laser type
 * and is snapped to the nearest value the target machine offers.
 */
namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using LmCore.MarkingData;
    using LmCore.Utility;
    using Properties;
    using Utility;

    /// <summary>
    /// ZLMレーザ情報セクション用コンバータ。
    /// </summary>
    internal class ZlmLaserSectionConverter : ZlmSectionConverter
    {
        /// <summary>
        /// そのコンバータが変換作業を行う処理の進行度の優先度を取得する。
        /// </summary>
        /// <value>優先度番号。小さいほど優先。</value>
        internal override int? InitializationPriority
        {
            // Initialization priority 3 places this converter after converters with smaller
            // numbers, such as the font converter.
            get { return 3; }
        }

        /// <summary>
        /// そのコンバータが変換作業を行う処理の進行度の優先度を取得する。
        /// </summary>
        /// <value>優先度番号。小さいほど優先。</value>
        internal override int? ConversionPriority
        {
            // Conversion priority 3 also runs after the font converter's conversion priority of 1.
            get { return 3; }
        }

        /// <summary>
        /// Maps the ZLM PW index 0 to 2 to a pulse width for the LP-Z130 source laser type. These
        /// values are compared with the target's PulseWidthContainer entries.
        /// </summary>
        private readonly Dictionary<int, int> lpZ130PWDictionary = new Dictionary<int, int>
        {
            { 0, 30000 },
            { 1, 100000 },
            { 2, 200000 },
        };

        /// <summary>
        /// PW index to pulse width table for the LP-Z250 source laser type.
        /// </summary>
        private readonly Dictionary<int, int> lpZ250PWDictionary = new Dictionary<int, int>
        {
            { 0, 50000 },
            { 1, 100000 },
            { 2, 200000 },
        };

        /// <summary>
        /// PW index to pulse width table for the LP-Z256 source laser type; it holds the same
        /// values as the LP-Z250 table.
        /// </summary>
        private readonly Dictionary<int, int> lpZ256PWDictionary = new Dictionary<int, int>
        {
            { 0, 50000 },
            { 1, 100000 },
            { 2, 200000 },
        };

        /// <summary>
        /// Selects a PW table by the source machine's LaserType/Name string. Only the three laser
        /// types listed in the constructor get PW mapping.
        /// </summary>
        private readonly Dictionary<string, Dictionary<int, int>> lpZPWDictionary;

        /// <summary>
        /// 初期化します。
        /// </summary>
        internal ZlmLaserSectionConverter()
        {
            // Built in the constructor, because a field initializer cannot refer to the other
            // instance fields.
            this.lpZPWDictionary = new Dictionary<string, Dictionary<int, int>>
            {
                { "LP-Z130", lpZ130PWDictionary },
                { "LP-Z250", lpZ250PWDictionary },
                { "LP-Z256", lpZ256PWDictionary },
            };
        }

        /// <summary>
        /// セクションコンバーター変換作業を初期化する時に呼ばれる。
        /// </summary>
        /// <param name="context">変換作業のオペレーションコンテキスト。</param>
        /// <param name="targets">変換作業の対象。</param>
        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // A laser setting is only created when the owner is a MarkingFile. Otherwise
            // targets.Laser stays null and OnConvert throws.
            if (targets.Owner is MarkingFile markingFile)
            {
                targets.Laser = new LaserBaseSetting(markingFile, null);
                markingFile.Add(targets.Laser);
            }
        }

        /// <summary>
        /// セクションコンバーターによる変換作業を行う時に呼ばれる。
        /// </summary>
        /// <param name="context">変換作業のオペレーションコンテキスト。</param>
        /// <param name="targets">変換作業の対象。</param>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // Requires OnInitialize to have set targets.Laser; the null check turns a missing
            // setup into an ArgumentException.
            if (targets.Laser == null)
            {
                throw new ArgumentException("targets.Laser is NULL.");
            }

            // targets.Groups must already exist, because the line width is written into every
            // group it holds.
            if (targets.Groups == null)
            {
                throw new ArgumentException("targets.Groups is NULL.");
            }

            // Parsing goes into temporaries so that a rejected section leaves targets.Laser and
            // the groups untouched.
            var tLaser = new LaserBaseSetting(null, null);
            var tGroup = new ObjectGroup(ObjectGroupType.Compatible_2);
            // Short-circuit: OnConvertObjectGroup only runs if the laser entries all parsed.
            if (this.OnConvertLaser(context, tLaser) && this.OnConvertObjectGroup(context, tGroup))
            {
                // Field-by-field copy onto the existing setting, so the object added to the
                // marking file in OnInitialize is the one that gets updated.
                LaserBaseSetting eLaser = targets.Laser;
                eLaser.LaserPower = tLaser.LaserPower;
                eLaser.ScanSpeed = tLaser.ScanSpeed;
                eLaser.SpotAveMode = tLaser.SpotAveMode;
                eLaser.PulseWidth = tLaser.PulseWidth;
                eLaser.PulseCycle3 = tLaser.PulseCycle3;
                eLaser.StartPoint = tLaser.StartPoint;
                eLaser.EndPoint = tLaser.EndPoint;
                eLaser.StartPointWait = tLaser.StartPointWait;
                eLaser.Edge = tLaser.Edge;
                eLaser.Curve = tLaser.Curve;
                eLaser.JumpAdjust = tLaser.JumpAdjust;
                eLaser.PrepRun = tLaser.PrepRun;
                eLaser.MarkingEnergyThresholdEnable = tLaser.MarkingEnergyThresholdEnable;
                eLaser.MarkingEnergyThresholdMax = tLaser.MarkingEnergyThresholdMax;
                eLaser.MarkingEnergyThresholdMin = tLaser.MarkingEnergyThresholdMin;
                // Every group gets the same width. When LW is absent, this is the width of a
                // freshly constructed Compatible_2 group.
                foreach (KeyValuePair<int, ObjectGroup> kv in targets.Groups)
                {
                    ObjectGroup group = kv.Value;
                    group.LineWidth = tGroup.LineWidth;
                }
            }
            else
            {
                // Earlier entries logged under the laser category are removed and replaced by one
                // InvalidFormat entry for the whole setting.
                context.Logger2.RemoveLogs(Resources.ZLM_LaserSetting);
                var categoryNames = new string[] { Resources.ZLM_LaserSetting };
                var displayNames = new string[] { PropertyNameHelper.ToDisplayName(tLaser.GetType()) };
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, categoryNames, displayNames));
            }
        }

        /// <summary>
        /// オブジェクトグループ設定を変換する。
        /// </summary>
        /// <param name="context">変換作業のオペレーションコンテキスト。</param>
        /// <param name="group">格納先オブジェクトグループ設定。</param>
        /// <returns>成功すればTrue。</returns>
        private bool OnConvertObjectGroup(FileConversionContext context, ObjectGroup group)
        {
            const string kSectionLaser = "Laser";
            // LW is optional; if it is absent the method succeeds and the group keeps its
            // constructed width.
            if (context.InputData.HasEntry(kSectionLaser, "LW"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "LW", out var lw))
                {
                    // An out-of-range width is only logged; the value is still stored.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(group, nameof(ObjectGroup.LineWidth)), lw))
                    {
                        context.Logger2.LogOutOfRange(Resources.ZLM_LaserSetting, Resources.ZLM_GeneralLineWidth);
                    }

                    group.LineWidth = lw;
                }
                else
                {
                    // A present but unparsable LW fails the conversion, which rejects the entire
                    // laser section in OnConvert.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// レーザ設定を変換する。
        /// </summary>
        /// <param name="context">変換作業のオペレーションコンテキスト。</param>
        /// <param name="laser">格納先レーザ設定。</param>
        /// <returns>成功すればTrue。</returns>
        private bool OnConvertLaser(FileConversionContext context, LaserBaseSetting laser)
        {
            const string kSectionLaser = "Laser";
            string categoryName = PropertyNameHelper.ToDisplayName(laser.GetType());
            // Parameters of the machine being converted to; used below for the pulse width array,
            // the pulse width container and the initial pulse width.
            var machineParam = context.TargetMachineParameters;
            if (context.InputData.HasEntry(kSectionLaser, "P"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "P", out var p))
                {
                    // ZLM power is scaled by 5, for example P=20 gives LaserPower 100. Overflow in
                    // TryMultiply rejects the section.
                    if (!TryMultiply(p, 5, out int lp))
                    {
                        return false;
                    }

                    // The range is checked on the scaled value; out of range is logged but still
                    // kept.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(LaserBaseSetting.LaserPower)), lp))
                    {
                        context.Logger2.LogOutOfRange(Resources.ZLM_LaserSetting, Resources.ZLM_LaserPower);
                    }

                    laser.LaserPower = lp;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(kSectionLaser, "S"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "S", out var s))
                {
                    // Scan speed is taken unscaled and, like the other values, is kept even if out
                    // of range.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(LaserBaseSetting.ScanSpeed)), s))
                    {
                        context.Logger2.LogOutOfRange(Resources.ZLM_LaserSetting, Resources.ZLM_ScanSpeed);
                    }

                    laser.ScanSpeed = s;
                }
                else
                {
                    return false;
                }
            }

            byte uniformSpotMode;
            // SM_M takes precedence; SM is only read when SM_M is absent.
            if (context.InputData.HasEntry(kSectionLaser, "SM_M"))
            {
                if (context.InputData.TryParse<byte>(kSectionLaser, "SM_M", out uniformSpotMode))
                {
                    // A value that is not in SpotUniformityMode, or is TapDelayControl, is
                    // replaced by None and logged as Unsupported with the original and the
                    // substituted value.
                    if (!context.Validator.IsEnumDefined(typeof(SpotUniformityMode), uniformSpotMode) || uniformSpotMode == (byte)SpotUniformityMode.TapDelayControl)
                    {
                        var categoryNames = new string[] { Resources.ZLM_LaserSetting, Resources.ZLM_UniformSpotMode, Resources.ZLM_UniformSportModeMode };
                        var displayNames = new string[] { PropertyNameHelper.GetCategoryName<SpotUniformityMode>(() => laser.SpotAveMode), PropertyNameHelper.GetDisplayName<SpotUniformityMode>(() => laser.SpotAveMode) };

                        const byte defaultValue = (int)SpotUniformityMode.None;
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, categoryNames, displayNames, uniformSpotMode, defaultValue));
                        uniformSpotMode = defaultValue;
                    }

                    laser.SpotAveMode = (SpotUniformityMode)uniformSpotMode;
                }
                else
                {
                    return false;
                }
            }
            else if (context.InputData.HasEntry(kSectionLaser, "SM"))
            {
                if (context.InputData.TryParse<byte>(kSectionLaser, "SM", out uniformSpotMode))
                {
                    // Same replacement as for SM_M, but logged as InvalidValue instead of
                    // Unsupported.
                    if (!context.Validator.IsEnumDefined(typeof(SpotUniformityMode), uniformSpotMode) || uniformSpotMode == (byte)SpotUniformityMode.TapDelayControl)
                    {
                        var categoryNames = new string[] { Resources.ZLM_LaserSetting, Resources.ZLM_UniformSpotMode, Resources.ZLM_UniformSportModeMode };
                        var displayNames = new string[] { PropertyNameHelper.GetCategoryName<SpotUniformityMode>(() => laser.SpotAveMode), PropertyNameHelper.GetDisplayName<SpotUniformityMode>(() => laser.SpotAveMode) };

                        const byte defaultValue = (int)SpotUniformityMode.None;
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, categoryNames, displayNames, uniformSpotMode, defaultValue));
                        uniformSpotMode = defaultValue;
                    }

                    laser.SpotAveMode = (SpotUniformityMode)uniformSpotMode;
                }
                else
                {
                    return false;
                }
            }

            // SM_L is only parsed for validity and then logged as Unsupported; a parse failure
            // still rejects the section.
            if (context.InputData.HasEntry(kSectionLaser, "SM_L"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "SM_L", out var maL))
                {
                    // ZLMやLMZでは、XY面の補正値を指定することでスポット均一化のタップディレイの値を指定できた。
                    // しかし、現在のマーカーはタップディレイコントロールそのものが対応していないので変換はしない。
                    var categoryNames = new string[] { Resources.ZLM_LaserSetting, Resources.ZLM_UniformSpotMode, Resources.ZLM_UniformSpotModeXYField };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, categoryNames, null, maL));
                }
                else
                {
                    return false;
                }
            }

            // SM_Z is handled like SM_L: logged as Unsupported when it parses, and it rejects the
            // section when it does not.
            if (context.InputData.HasEntry(kSectionLaser, "SM_Z"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "SM_Z", out var mz))
                {
                    // ZLMやLMZでは、Z置の補正値を指定することでスポット均一化のタップディレイの値を指定できた。
                    // しかし、現在のマーカーはタップディレイコントロールそのものが対応していないので変換はしない。
                    var categoryNames = new string[] { Resources.ZLM_LaserSetting, Resources.ZLM_UniformSpotMode, Resources.ZLM_UniformSpotModeZPos };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, categoryNames, null, mz));
                }
                else
                {
                    return false;
                }
            }

            // LPシリーズとLPMシリーズではパルス幅配列上のデフォルトの値が異なるケース(LP_ZV100Pなど)は、
            // AとLP-325MBに同じデータを送ると意図しないパルス幅になってしまう。
            // これはPulseWidthInitialを直接指定する変換時には起こらないので、LPM側からパルス幅を入力させて
            // 挙動は壊れないように対策しておく(ZLMコンバートの基本方針と反しているのは認識しているが…)。
            var pulseWidth = context.TargetMachineParameters.PulseWidthForLPMSCompatibility;
            // PW mapping applies only when the target defines a pulse width array, the source
            // laser type can be read, and that type has a table. Otherwise the compatibility value
            // above is used unchanged. The laserType declared here stays in scope and is
            // reassigned at the later LaserType lookup.
            if (machineParam.IsDefinedArrayOfPulseWidth && context.SourceMachineParameters.TryGetString("LaserType", "Name", out var laserType) && lpZPWDictionary.ContainsKey(laserType))
            {
                if (context.InputData.HasEntry(kSectionLaser, "PW"))
                {
                    if (context.InputData.TryParse<int>(kSectionLaser, "PW", out var pwValue))
                    {
                        var pwDict = lpZPWDictionary[laserType];    // 引数チェックによってKeyがなければ値が取れない時が来る。
                        // A PW index outside 0 to 2 takes the target's PulseWidthInitial and is
                        // logged as InvalidValue.
                        if (pwDict.ContainsKey(pwValue))
                        {
                            var targetPwValue = pwDict[pwValue];
                            // Picks the container entry closest to the mapped value. For example,
                            // LP-Z250 with PW=0 maps to 50000; container values 40000, 60000 and
                            // 100000 give differences of 10000, 10000 and 50000. OrderBy keeps
                            // input order on ties, so index 0 (40000) wins.
                            var sortingPws = machineParam.PulseWidthContainer
                                .Select((x, index) =>
                                {
                                    int diff = Math.Abs(x.Value - targetPwValue);
                                    return (index: index, diffX: diff);
                                })
                                .OrderBy(d => d.diffX);
                            var sortedTuple = sortingPws.First();
                            int pulseWidthIndex = sortedTuple.index;
                            pulseWidth = machineParam.PulseWidthContainer[pulseWidthIndex].Value;
                        }
                        else
                        {
                            int defaultValue = machineParam.PulseWidthInitial;
                            var categoryNames = new string[] { Resources.ZLM_LaserSetting, Resources.ZLM_LaserPulseWidth };
                            var displayNames = new string[] { PropertyNameHelper.GetCategoryName<int>(() => laser.PulseWidth), PropertyNameHelper.GetDisplayName<int>(() => laser.PulseWidth) };
                            context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, categoryNames, displayNames, pulseWidth, defaultValue));
                            pulseWidth = defaultValue;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // This order matters because the pulse-cycle validation and the target pulse-cycle
            // range below both read laser.PulseWidth.
            laser.PulseWidth = pulseWidth;   // パルス幅を先に更新して以降の処理へ進ませる。

            if (context.InputData.HasEntry(kSectionLaser, "W"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "W", out var w))
                {
                    // W is scaled by 100, for example W=25 gives PulseCycle3 2500. Overflow
                    // rejects the section.
                    if (!TryMultiply(w, 100, out int pulseCycle))
                    {
                        return false;
                    }

                    // The pulse cycle is checked together with the pulse width just set; if
                    // invalid it is logged but still stored.
                    if (!ModelCompatibilityFilter.GetInstance().IsValidLaserFrequencyAndPulseCycle(pulseCycle, laser.PulseWidth, context.TargetMachineParameters))
                    {
                        context.Logger2.LogOutOfRange(Resources.ZLM_LaserSetting, Resources.ZLM_PulseCycle);
                    }

                    laser.PulseCycle3 = pulseCycle;
                }
            }
            else
            {
                // Without W, the F, CW and CD entries are only parsed to confirm their format and
                // are logged as not converted; a parse failure still rejects the section.
                if (context.InputData.HasEntry(kSectionLaser, "F"))
                {
                    if (context.InputData.TryParse<int>(kSectionLaser, "F", out var f))
                    {
                        context.Logger2.LogNotConversionTarget(Resources.ZLM_LaserSetting, Resources.ZLM_LaserFrequency);
                    }
                    else
                    {
                        return false;
                    }
                }

                if (context.InputData.HasEntry(kSectionLaser, "CW"))
                {
                    if (context.InputData.TryParse<int>(kSectionLaser, "CW", out var cw))
                    {
                        context.Logger2.LogNotConversionTarget(Resources.ZLM_LaserSetting, Resources.ZLM_CwPulseCycle);
                    }
                    else
                    {
                        return false;
                    }
                }

                if (context.InputData.HasEntry(kSectionLaser, "CD"))
                {
                    if (context.InputData.TryParse<int>(kSectionLaser, "CD", out var cd))
                    {
                        context.Logger2.LogNotConversionTarget(Resources.ZLM_LaserSetting, Resources.ZLM_CwPulseDuty);
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // For an LP-S500W or LP-S505W source converted to LP-ZV500P, LP-ZV505P or LP-ZV506P,
            // this overwrites any pulse cycle taken from W.
            if (context.SourceMachineParameters.TryGetString("LaserType", "Name", out laserType))
            {
                if (StringHelper.CompareOrdinal(laserType, "LP-S500W") || StringHelper.CompareOrdinal(laserType, "LP-S505W"))
                {
                    if (StringHelper.CompareOrdinal(context.TargetMachineParameters.ModelName, "LP-ZV500P")
                        || StringHelper.CompareOrdinal(context.TargetMachineParameters.ModelName, "LP-ZV505P")
                        || StringHelper.CompareOrdinal(context.TargetMachineParameters.ModelName, "LP-ZV506P"))
                    {
                        // The overwrite uses the minimum of the target's pulse-cycle range for the
                        // chosen pulse width; the maximum is read but not used.
                        context.TargetMachineParameters.GetTargetPulseCycleRange(laser.PulseWidth, out int minPulseCycle, out int maxPulseCycle);
                        laser.PulseCycle3 = minPulseCycle;
                    }
                }
            }

            if (context.InputData.HasEntry(kSectionLaser, "SD"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "SD", out var sd))
                {
                    // SD, ED, SW, W1, W2 and JW each copy an unscaled value into a
                    // quality-adjustment field. An out-of-range value is logged but kept, and a
                    // parse failure rejects the section.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(LaserBaseSetting.StartPoint)), sd))
                    {
                        context.Logger2.LogOutOfRange(Resources.ZLM_LaserSetting, Resources.ZLM_MarkingQltyAdj, Resources.ZLM_StartPoint);
                    }

                    laser.StartPoint = sd;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(kSectionLaser, "ED"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "ED", out var ed))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(LaserBaseSetting.EndPoint)), ed))
                    {
                        context.Logger2.LogOutOfRange(Resources.ZLM_LaserSetting, Resources.ZLM_MarkingQltyAdj, Resources.ZLM_EndPoint);
                    }

                    laser.EndPoint = ed;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(kSectionLaser, "SW"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "SW", out var sw))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(LaserBaseSetting.StartPointWait)), sw))
                    {
                        context.Logger2.LogOutOfRange(Resources.ZLM_LaserSetting, Resources.ZLM_MarkingQltyAdj, Resources.ZLM_WaitAdj);
                    }

                    laser.StartPointWait = sw;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(kSectionLaser, "W1"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "W1", out var w1))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(LaserBaseSetting.Edge)), w1))
                    {
                        context.Logger2.LogOutOfRange(Resources.ZLM_LaserSetting, Resources.ZLM_MarkingQltyAdj, Resources.ZLM_EdgeAdj);
                    }

                    laser.Edge = w1;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(kSectionLaser, "W2"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "W2", out var w2))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(LaserBaseSetting.Curve)), w2))
                    {
                        context.Logger2.LogOutOfRange(Resources.ZLM_LaserSetting, Resources.ZLM_MarkingQltyAdj, Resources.ZLM_CurveAdj);
                    }

                    laser.Curve = w2;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(kSectionLaser, "JW"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "JW", out var jw))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(LaserBaseSetting.JumpAdjust)), jw))
                    {
                        context.Logger2.LogOutOfRange(Resources.ZLM_LaserSetting, Resources.ZLM_MarkingQltyAdj, Resources.ZLM_JumpAdj);
                    }

                    laser.JumpAdjust = jw;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(kSectionLaser, "RL"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "RL", out var rl))
                {
                    // The preparatory run is scaled by 5 like laser power, for example RL=4 gives
                    // PrepRun 20. Overflow rejects the section.
                    if (!TryMultiply(rl, 5, out int lrl))
                    {
                        return false;
                    }

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(LaserBaseSetting.PrepRun)), lrl))
                    {
                        context.Logger2.LogOutOfRange(Resources.ZLM_LaserSetting, Resources.ZLM_MarkingQltyAdj, Resources.ZLM_PrepRun);
                    }

                    laser.PrepRun = lrl;
                }
                else
                {
                    return false;
                }
            }

            // RS and RE are only validated by parsing and then logged as Unsupported with their
            // values.
            if (context.InputData.HasEntry(kSectionLaser, "RS"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "RS", out var rs))
                {
                    var categoryNames = new string[] { Resources.ZLM_LaserSetting, Resources.ZLM_PointRad, Resources.ZLM_PointRadOnAdj };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, categoryNames, null, rs));
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(kSectionLaser, "RE"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "RE", out var re))
                {
                    var categoryNames = new string[] { Resources.ZLM_LaserSetting, Resources.ZLM_PointRad, Resources.ZLM_PointRadOffAdj };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, categoryNames, null, re));
                }
                else
                {
                    return false;
                }
            }

            // Stays false when EL is absent or 0; it feeds the enable type computed after EH.
            bool isFillSensorRangeMin = false;
            if (context.InputData.HasEntry(kSectionLaser, "EL"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "EL", out var el))
                {
                    // Zero means no lower limit. The 0 is still stored as the threshold, but the
                    // lower side is left disabled.
                    if (el == 0)
                    {
                        isFillSensorRangeMin = false;
                    }
                    else
                    {
                        isFillSensorRangeMin = true;
                        // A nonzero lower limit enables the lower side. Out of range is logged as
                        // not converted, yet the value is still stored.
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(LaserBaseSetting.MarkingEnergyThresholdMin)), el))
                        {
                            context.Logger2.LogNotConversionTarget(Resources.ZLM_LaserSetting, Resources.ZLM_MarkingEnergy, Resources.ZLM_LowerLimit);
                        }
                    }

                    laser.MarkingEnergyThresholdMin = el;
                }
                else
                {
                    return false;
                }
            }

            bool isFillSensorRangeMax = false;
            if (context.InputData.HasEntry(kSectionLaser, "EH"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "EH", out var eh))
                {
                    // Zero leaves the upper side disabled in the same way as for EL.
                    if (eh == 0)
                    {
                        isFillSensorRangeMax = false;
                    }
                    else
                    {
                        isFillSensorRangeMax = true;
                        if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(LaserBaseSetting.MarkingEnergyThresholdMin)), eh))
                        {
                            context.Logger2.LogNotConversionTarget(Resources.ZLM_LaserSetting, Resources.ZLM_MarkingEnergy, Resources.ZLM_UpperLimit);
                        }
                    }

                    laser.MarkingEnergyThresholdMax = eh;
                }
                else
                {
                    return false;
                }
            }

            // The two flags are combined into one enable type. For example, EL=0 and EH=500 gives
            // an enable type with only the upper side set.
            laser.MarkingEnergyThresholdEnable = MarkingEnergyThresholdEnableTypeHelper.ConvertToType(isFillSensorRangeMin, isFillSensorRangeMax);

            // DO is only parsed and logged as Unsupported; a parse failure rejects the section.
            if (context.InputData.HasEntry(kSectionLaser, "DO"))
            {
                if (context.InputData.TryParse<int>(kSectionLaser, "DO", out var dw))
                {
                    var categoryNames = new string[] { Resources.ZLM_LaserSetting, Resources.ZLM_WorkDistance };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, categoryNames, null, dw));
                }
                else
                {
                    return false;
                }
            }

            // Reaching here means every present entry parsed and every scaling stayed within int
            // range.
            return true;
        }
    }
}
