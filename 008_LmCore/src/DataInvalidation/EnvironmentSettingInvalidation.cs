/*
 * Brings an environment setting loaded from a file into line with the functions this machine
 * allows, and records each field it had to change. InternalInvalidate visits ten sub-settings in a
 * fixed order. Each group method returns on a null sub-setting, asks the base class's IsLimited
 * about one or more function limit keys, and only then calls a field method. A field method
 * compares the field with the value allowed under that limit, writes that value when they differ,
 * and reports the change through JoinNames and Add using display names from PropertyNameHelper.
 * When two keys touch the same field, an earlier step can leave nothing for a later one to change.
 */
namespace LmCore.DataInvalidation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows;

    using LmCore.MarkingData;
    using LmCore.Utility;

    using LmData.Properties;

    /// <summary>
    /// Invalid information on environment setting class
    /// </summary>
    internal class EnvironmentSettingInvalidation : MarkingDataInvalidation<EnvironmentSetting>
    {
        #region Method

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="funcLimChecker">Function limit checker</param>
        internal EnvironmentSettingInvalidation( 
            IFunctionLimitChecker funcLimChecker)
            : base(funcLimChecker)
        {
        }

        /// <summary>
        /// Invalidate the values in the object
        /// </summary>
        /// <param name="envSetting">Environment setting</param>
        protected override void InternalInvalidate(
            EnvironmentSetting envSetting)
        {
            // The whole setting is checked through ThrowIf.Null before any part is read. Each
            // group method below tests its own sub-setting for null separately, so a file that
            // lacks one section only skips that section.
            ThrowIf.Null(
                envSetting,
                nameof(envSetting));

            // SYSTEM OFFSET
            this.InvalidateSysOffsetSetting(
                envSetting.EnvironmentSysOffsetSetting);

            // RS232C
            this.InvalidateRs232cSetting(
                envSetting.RS232C);

            // IO SETTING
            this.InvalidateIoSetting(
                envSetting.IOSetting);

            // AXIS TRANSFORM
            this.InvalidateAxisTransformSetting(
                envSetting.AxisTransformSetting);

            // COMPATIBILITY
            this.InvalidateCompatibilitySetting(
                envSetting.Compatibility);

            // MARKER ACTION
            this.InvalidateMarkerActionSetting(
                envSetting.MarkerActionSetting);

            // AUTH FILE SETTING
            this.InvalidateAuthFile(
                envSetting.AuthFile);

            // CodeReader setting
            this.InvalidateCodeReader(
                envSetting.CodeReaderConnectionSetting);

            // LP command setting
            this.InvalidateLpCommand(
                envSetting.LpCommand);

            // PV200
            this.InvalidateImageProcessor(
                envSetting.ImageProcessorCombinationSetting);
        }

        /// <summary>
        /// Restricts functions about system offset setting.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateSysOffsetSetting(
            EnvironmentSysOffsetSetting target)
        {
            // A missing system offset section has nothing to restrict, so no entry is added.
            if (target == null)
            {
                return;
            }

            // The Z offset is reset only when FLK_FOCALOFFSET is limited on this machine;
            // otherwise the file's value stays.
            if (this.IsLimited(
                FunctionLimitKeys.FLK_FOCALOFFSET))
            {
                this.InvalidateFocalOffset(target);
            }
        }

        /// <summary>
        /// Change the system offset Z value to 0.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateFocalOffset(
            EnvironmentSysOffsetSetting target)
        {
            ThrowIf.Null(
                target,
                nameof(target));

            // Only a nonzero Z offset counts as a change. For example, a value of 2 becomes 0 and
            // adds one entry, while a value already at 0 adds nothing.
            if (target.SysOffsetZ != 0)
            {
                target.SysOffsetZ = 0;
                // The entry name is built from the display name of the runtime type as the
                // category and the display name of the property from the lambda. JoinNames
                // combines them, and every field method in this class builds its entry the same
                // way.
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.SysOffsetZ);
                string fullName = this.JoinNames(
                    category,
                    name);
                // The CHANGE kind is recorded under the joined name. This is the only entry this
                // method can add.
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Restricts functions about Rs232c setting.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateRs232cSetting(
            RS232CSetting target)
        {
            // A missing RS232C section is skipped without an entry.
            if (target == null)
            {
                return;
            }

            // The port purpose is tied to the FLK_CODEREADER key, not to a key of its own.
            if (this.IsLimited(
                FunctionLimitKeys.FLK_CODEREADER))
            {
                this.InvalidateCodeReaderPort(target);
            }
        }

        /// <summary>
        /// Change the code reader port to None.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateCodeReaderPort(
            RS232CSetting target)
        {
            ThrowIf.Null(
                target,
                nameof(target));

            // Any purpose other than command control is turned back to command control, whatever
            // it was before. A port already set for command control is left unlogged.
            if (target.UsePurpose != RS232CPortUsePurpsoe.FOR_COMMAND_CONTROL)
            {
                target.UsePurpose = RS232CPortUsePurpsoe.FOR_COMMAND_CONTROL;
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.UsePurpose);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Restricts functions about IO setting.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateIoSetting(
            IOSetting target)
        {
            // A missing IO section skips all three IO checks below.
            if (target == null)
            {
                return;
            }

            // The counter finish output is nested inside the IO setting and can be null on its
            // own, so it gets its own null check before its key is consulted.
            CounterFinishOutputSetting counterEnd = target.CounterFinishOutput;
            if (counterEnd != null)
            {
                if (this.IsLimited(
                    FunctionLimitKeys.FLK_COUNTEREND))
                {
                    this.InvalidateCounterEnd(counterEnd);
                }
            }

            // The dual laser, counter end and work sensor keys are checked independently. Any
            // combination of them can apply in one pass, and each touches different fields.
            if (this.IsLimited(
                FunctionLimitKeys.FLK_DUALLASERSTOP1))
            {
                this.InvalidateDualLaser(target);
            }

            if (this.IsLimited(
                FunctionLimitKeys.FLK_DETECTWORKSENSORIN))
            {
                this.InvalidateWorkSensorIn(target);
            }
        }

        /// <summary>
        /// Change the counter off setting to unavailable.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateCounterEnd(
            CounterFinishOutputSetting target)
        {
            // Only a non-null counter section reaches this method, because InvalidateIoSetting
            // checks it first.
            ThrowIf.Null(
                target,
                nameof(target));

            // The counter section is reset as a whole through InitializeValue rather than field by
            // field. IsInitializeValue decides whether anything differs from that state.
            if (!target.IsInitializeValue())
            {
                target.InitializeValue();

                // The entry uses the parent IOSetting as its category and the counter section's
                // type as its name. One entry therefore stands for every field that
                // InitializeValue reset.
                string category = PropertyNameHelper.ToDisplayName(
                    typeof(IOSetting));
                string name = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Change "Use Stop1 as stop action" to not available.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateDualLaser(
            IOSetting target)
        {
            ThrowIf.Null(
                target,
                nameof(target));

            // The flag is not simply cleared. It is forced to follow the machine's dual_laser_stop1_forced_and_remote_interlock info
            // option: off when the option is absent and on when it is present. Under this limit
            // the file's own value never survives, and only a value that already matches is left
            // unlogged.
            bool isChanged = false;
            // The machine's reserve setting, reached through the function limit checker, decides
            // which way the flag is forced below.
            SystemReserveSetting sysReserve = _funcLimChecker?.SysReserve;
            bool hasInfoOptionFlag = sysReserve.HasInfoOptionFlag(
                InfoOptionFlags.dual_laser_stop1_forced_and_remote_interlock);
            if (!hasInfoOptionFlag)
            {
                if (target.IsDualLaserStop1Action)
                {
                    isChanged = true;
                    target.IsDualLaserStop1Action = false;
                }
            }
            else
            {
                if (!target.IsDualLaserStop1Action)
                {
                    isChanged = true;
                    target.IsDualLaserStop1Action = true;
                }
            }

            // One entry is added whichever direction the flag was flipped. No entry is added when
            // the file already matched the option.
            if (isChanged)
            {
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.IsDualLaserStop1Action);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Change the work sensor IN to invalid.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateWorkSensorIn(
            IOSetting target)
        {
            // This is reached only under FLK_DETECTWORKSENSORIN.
            ThrowIf.Null(
                target,
                nameof(target));

            // Only an enabled work sensor input is changed. It is switched off and logged, and a
            // disabled one adds nothing.
            if (target.SensorIn_Sel)
            {
                target.SensorIn_Sel = false;
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.SensorIn_Sel);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }


        /// <summary>
        /// Restricts functions about axis transform setting.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateAxisTransformSetting(
            AxisTransformSetting target)
        {
            // A missing axis transform section is skipped.
            if (target == null)
            {
                return;
            }

            // The transform type is reset only when FLK_AXISTRANSFORM is limited.
            if (this.IsLimited(
                FunctionLimitKeys.FLK_AXISTRANSFORM))
            {
                this.InvalidateAxisTransformType(target);
            }
        }

        /// <summary>
        /// change the value of the axis transform type to none.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateAxisTransformType(
            AxisTransformSetting target)
        {
            ThrowIf.Null(
                target,
                nameof(target));

            // Under the FLK_AXISTRANSFORM limit the only allowed transform is None.
            if (target.AxisTransformType != AxisTransformType.Degree_0)
            {
                // Degree_0 is written as the allowed value. A file that used any rotated transform
                // gets one entry naming AxisTransformType.
                target.AxisTransformType = AxisTransformType.Degree_0;
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.AxisTransformType);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Restricts functions about compatibility.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateCompatibilitySetting(
            CompatibilitySetting target)
        {
            // A missing compatibility section skips all eight checks below.
            if (target == null)
            {
                return;
            }

            // The eight compatibility keys are checked independently in a fixed order. Each helper
            // writes different fields, so their order does not change the result.
            if (this.IsLimited(
                FunctionLimitKeys.FLK_COMPATIBILITY))
            {
                this.InvalidateGraphicCache(target);
            }

            if (this.IsLimited(
                FunctionLimitKeys.FLK_FEATURE_V1301_1))
            {
                this.InvalidateDefaultFont(target);
            }

            if (this.IsLimited(
                FunctionLimitKeys.FLK_FEATURE_V1400_1))
            {
                this.InvalidateDefaultEastAsianFont(target);
            }

            if (this.IsLimited(
                FunctionLimitKeys.FLK_LATIN1))
            {
                this.InvalidateASCIICodeOption(target);
            }

            if (this.IsLimited(
                FunctionLimitKeys.FLK_PRESCAN_OPTIMIZATION))
            {
                this.InvalidatePrescanOptimization(target);
            }

            if (this.IsLimited(
                FunctionLimitKeys.FLK_JUSTIFIED_TEXT_OPTION))
            {
                this.InvalidateAdjustCharacterWidth(target);
            }

            if (this.IsLimited(
                FunctionLimitKeys.FLK_LOGO_UNSPECIFIED))
            {
                this.InvalidateUnspecifiedLogoFileWarning(target);
            }

            if (this.IsLimited(
                FunctionLimitKeys.FLK_DXF_HATCH_PATH_CHECK))
            {
                this.InvalidateCloseFilledLogoBoundary(target);
            }
        }

        /// <summary>
        /// Change graphic cache to unavailable.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateGraphicCache(
            CompatibilitySetting target)
        {
            // This is reached only under FLK_COMPATIBILITY.
            ThrowIf.Null(
                target,
                nameof(target));

            // An enabled graphic cache is turned off and logged. A cache that is already off adds
            // no entry.
            if (target.IsEnabledGraphicCache)
            {
                target.IsEnabledGraphicCache = false;
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.IsEnabledGraphicCache);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Change the default font setting to unavailable.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateDefaultFont(
            CompatibilitySetting target)
        {
            ThrowIf.Null(
                target,
                nameof(target));

            // The allowed defaults come from the machine parameters. If the checker or its
            // parameters are null, the method returns and leaves both font fields as the file had
            // them.
            MachineParameters machineParams =
                this._funcLimChecker?.MachineParams;
            if (machineParams == null)
            {
                return;
            }

            // The allowed text font is the machine's initial font slot. For example, a file with
            // slot 5 on a machine whose initial slot is 1 is set to 1 and logged.
            int defaultValue = machineParams.FontSlotNumberInitial;
            if (defaultValue != target.DefaultTextFont)
            {
                target.DefaultTextFont = defaultValue;
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.DefaultTextFont);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
            // The same local is reused for the barcode human-readable font. The two fonts are
            // compared separately, so this method can add zero, one or two entries.
            defaultValue = machineParams.BarcodeFontSlotNumberInitial;
            if (defaultValue != target.DefaultHumanReadableFont)
            {
                target.DefaultHumanReadableFont = defaultValue;
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.DefaultHumanReadableFont);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Change the default East Asian font setting to unavailable.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateDefaultEastAsianFont(
            CompatibilitySetting target)
        {
            // This is reached only under FLK_FEATURE_V1400_1, the same key that restricts the code
            // reader content and the LP command encoding.
            ThrowIf.Null(
                target,
                nameof(target));

            // Japanese is the only East Asian font allowed under this limit.
            const EastAsianFontOptions defaultValue =
                EastAsianFontOptions.Japanese;
            // Any East Asian font other than Japanese is replaced and logged once.
            if (defaultValue != target.DefaultEastAsianFont)
            {
                target.DefaultEastAsianFont = defaultValue;
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.DefaultEastAsianFont);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Change the AsciiCodePrintOption setting to unavailable.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateASCIICodeOption(
            CompatibilitySetting target)
        {
            // This is reached only under FLK_LATIN1, the same key that converts a LATIN1 LP
            // command encoding further down.
            ThrowIf.Null(
                target,
                nameof(target));

            // The three ASCII options (5C, 60 and 7E) are independent. Each is set to
            // its plain ASCII glyph and logged on its own.
            if (ASCIICode5C.ReverseSolidus != target.ASCIICode5COption)
            {
                // The 0x5C option is set to the reverse solidus glyph.
                target.ASCIICode5COption = ASCIICode5C.ReverseSolidus;
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.ASCIICode5COption);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
            // The 0x60 option is set to the grave accent glyph, independently of the 5C option
            // above.
            if (ASCIICode60.GraveAccent != target.ASCIICode60Option)
            {
                target.ASCIICode60Option = ASCIICode60.GraveAccent;
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.ASCIICode60Option);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
            // The 0x7E option is set to the tilde glyph. A file that changed all three options
            // gets three entries.
            if (ASCIICode7E.Tilde != target.ASCIICode7EOption)
            {
                target.ASCIICode7EOption = ASCIICode7E.Tilde;
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.ASCIICode7EOption);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Change the PrescanOptimization setting to unavailable.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidatePrescanOptimization(
            CompatibilitySetting target)
        {
            // Level2 is the only prescan level allowed under this limit; any other level is replaced.
            const PrescanOptimization defaultValue =
                PrescanOptimization.Level2;
            // For example, a file at any other prescan level is set to Level2 and logged once. A
            // file already at Level2 is left alone.
            if (defaultValue != target.PrescanOptimizationLevel)
            {
                target.PrescanOptimizationLevel = defaultValue;
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.PrescanOptimizationLevel);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Change the AdjustCharacterWidth setting to unavailable.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateAdjustCharacterWidth(
            CompatibilitySetting target)
        {
            // This is reached only under FLK_JUSTIFIED_TEXT_OPTION.
            ThrowIf.Null(
                target,
                nameof(target));

            // Here the allowed value is true. A file that turned character width adjustment off
            // has it turned back on, the reverse of the graphic cache case.
            if (!target.AdjustCharacterWidth)
            {
                target.AdjustCharacterWidth = true;
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.AdjustCharacterWidth);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Change the UnspecifiedLogoFileWarning setting to unavailable.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateUnspecifiedLogoFileWarning(
            CompatibilitySetting target)
        {
            // This is reached only under FLK_LOGO_UNSPECIFIED.
            ThrowIf.Null(
                target,
                nameof(target));

            // The unspecified logo file warning is forced on. Only a file that disabled it gets an
            // entry.
            if (!target.UnspecifiedLogoFileWarning)
            {
                target.UnspecifiedLogoFileWarning = true;
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.UnspecifiedLogoFileWarning);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Change the DXF path check setting back to enabled.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateCloseFilledLogoBoundary(
            CompatibilitySetting target)
        {
            // This is keyed on FLK_DXF_HATCH_PATH_CHECK and acts on IsEnableDXFPathCheck. The check
            // is forced back on, so only a disabled check is changed.
            if (!target.IsEnableDXFPathCheck)
            {
                // The DXF path check is switched back on and reported under its own property name.
                target.IsEnableDXFPathCheck = true;
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.IsEnableDXFPathCheck);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Restricts functions about marker action setting.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateMarkerActionSetting(
            MarkerActionSetting target)
        {
            // A missing marker action section skips all six checks below.
            if (target == null)
            {
                return;
            }

            // Six keys are checked in this order. FLK_FEATURE_V1300_1 and FLK_MSZ_COMPATIBILITY
            // both act on PlatformCompatibleMode, so their order matters.
            if (this.IsLimited(
                FunctionLimitKeys.FLK_FRONT_DISPLAY))
            {
                this.InvalidatePotSettings(target);
            }

            if (this.IsLimited(
                FunctionLimitKeys.FLK_FEATURE_V1300_1))
            {
                this.InvalidatePlatformCompatibleMode(target);
            }

            if (this.IsLimited(
                FunctionLimitKeys.FLK_FRONT_DISPLAY_LANG))
            {
                this.InvalidatePotLanguage(target);
            }

            if (this.IsLimited(
                FunctionLimitKeys.FLK_FEATURE_V2000_1))
            {
                this.InvalidateRemoteInterlock(target);
            }

            if (this.IsLimited(
                FunctionLimitKeys.FLK_MSZ_COMPATIBILITY))
            {
                this.InvalidateMSZCompatibility(target);
            }

            if (this.IsLimited(
                FunctionLimitKeys.FLK_TIMEHOLD_CONTROL))
            {
                this.InvalidateTimeHoldControl(target);
            }
        }

        /// <summary>
        /// Change the PotSetting setting to unavailable.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidatePotSettings(
            MarkerActionSetting target)
        {
            // This is reached only under FLK_FRONT_DISPLAY.
            ThrowIf.Null(
                target,
                nameof(target));

            // The front display settings are reset as a group through InitializePotSettings.
            // IsDefaultPotSettings decides whether the group differs from its defaults.
            if (!target.IsDefaultPotSettings())
            {
                target.InitializePotSettings();
                // The category is taken from the attribute category of PotBacklightColor_Normal.
                // JoinNames gets only this category, so the single entry names the group and not a
                // field.
                string category = PropertyNameHelper.GetCategoryName(
                    () => target.PotBacklightColor_Normal);
                string fullName = this.JoinNames(
                    category);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Change the "Platform compatible mode" setting under
        /// "Compatible mode for remote commands" to unavailable.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidatePlatformCompatibleMode(
            MarkerActionSetting target)
        {
            // This is reached only under FLK_FEATURE_V1300_1.
            ThrowIf.Null(
                target,
                nameof(target));

            // Any mode other than NotUsed is reset here, LpMSZCompat included.
            if (target.PlatformCompatibleMode !=
                PlatformCompatibleMode.NotUsed)
            {
                // NotUsed is the only mode left after this step. The category and name both come
                // from the PlatformCompatibleMode property's attributes.
                target.PlatformCompatibleMode =
                    PlatformCompatibleMode.NotUsed;
                string category = PropertyNameHelper.GetCategoryName(
                    () => target.PlatformCompatibleMode);
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.PlatformCompatibleMode);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Change the "Platform compatible mode" setting under
        /// "Marker display language" to unavailable.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidatePotLanguage(
            MarkerActionSetting target)
        {
            // This is reached only under FLK_FRONT_DISPLAY_LANG.
            ThrowIf.Null(
                target,
                nameof(target));

            // Any display language other than Japanese is replaced and logged once.
            if (target.PotLanguage != PotLanguages.Japanese)
            {
                target.PotLanguage = PotLanguages.Japanese;
                string category = PropertyNameHelper.GetCategoryName(
                    () => target.PotLanguage);
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.PotLanguage);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Change the "Interlock activation under remote" setting to unavailable.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateRemoteInterlock(
            MarkerActionSetting target)
        {
            // This is reached only under FLK_FEATURE_V2000_1.
            ThrowIf.Null(
                target,
                nameof(target));

            // Always is the only allowed value under this limit.
            if (target.InterlockActivationUnderRemote !=
                InterlockActivationUnderRemote.Always)
            {
                target.InterlockActivationUnderRemote =
                    InterlockActivationUnderRemote.Always;
                string category = PropertyNameHelper.GetCategoryName(
                    () => target.InterlockActivationUnderRemote);
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.InterlockActivationUnderRemote);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Change the "MSZ remote command setting" setting to unavailable.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateMSZCompatibility(
            MarkerActionSetting target)
        {
            // This is reached only under FLK_MSZ_COMPATIBILITY.
            ThrowIf.Null(
                target,
                nameof(target));

            // Only LpMSZCompat is removed here; every other platform mode is kept under this limit.
            if (PlatformCompatibleMode.LpMSZCompat ==
                target.PlatformCompatibleMode)
            {
                // InvalidatePlatformCompatibleMode runs before this step. When FLK_FEATURE_V1300_1
                // is also limited, the mode is already NotUsed here, so this step finds no
                // LpMSZCompat and adds no entry.
                target.PlatformCompatibleMode =
                    PlatformCompatibleMode.NotUsed;
                string category = PropertyNameHelper.GetCategoryName(
                    () => target.PlatformCompatibleMode);
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.PlatformCompatibleMode);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Change the TimeHoldControlType setting to unavailable.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateTimeHoldControl(
            MarkerActionSetting target)
        {
            // This is reached only under FLK_TIMEHOLD_CONTROL.
            ThrowIf.Null(
                target,
                nameof(target));

            // Default is the only allowed hold-control type under this limit.
            if (target.TimeHoldControlType != TimeHoldControlType.Default)
            {
                // Any hold-control type other than Default is replaced and logged once.
                target.TimeHoldControlType = TimeHoldControlType.Default;
                string category = PropertyNameHelper.GetCategoryName(
                    () => target.TimeHoldControlType);
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.TimeHoldControlType);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Restricts functions about auth file.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateAuthFile(
            AuthFile target)
        {
            // A missing auth file is skipped.
            if (target == null)
            {
                return;
            }

            // An auth file can have no settings, in which case there are no editable ranges to
            // remove.
            AuthSettings authSetting = target.Settings;
            if (authSetting != null)
            {
                // The editable ranges are tied to FLK_FEATURE_V1300_1, the same key that resets
                // the platform compatible mode.
                if (this.IsLimited(
                    FunctionLimitKeys.FLK_FEATURE_V1300_1))
                {
                    this.InvalidateLookupListEditableRange(authSetting);
                }
            }
        }

        /// <summary>
        /// Change RESData and LoginUserData in Lookup List
        /// Editable Index value to unavailable.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateLookupListEditableRange(
            AuthSettings target)
        {
            // This is reached only with non-null settings, because InvalidateAuthFile checks them
            // first.
            ThrowIf.Null(
                target,
                nameof(target));

            // The result of each RemoveAll is treated as a change flag and combined below.
            bool isChanged = false;

            // The non-short-circuit |= makes sure the LoginUserData removal runs even after the
            // ResData removal reported a change. With || it would be skipped.
            isChanged |= target.RemoveAll(
                EditableRangeCollectionId.ResData);
            isChanged |= target.RemoveAll(
                EditableRangeCollectionId.LoginUserData);

            if (isChanged)
            {
                // The entry category comes from a resource string and not from a property. One
                // entry covers both collections, however many items were removed.
                string category = Resources.RES_EditableRange;
                string fullName = this.JoinNames(
                    category);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Restricts the functions about Code Reader.
        /// </summary>
        /// <param name="target">CodeReader settings</param>
        private void InvalidateCodeReader(
            CodeReaderConnectionSetting target)
        {
            // A missing code reader connection section is skipped.
            if (target == null)
            {
                return;
            }

            // The code reader content check shares the FLK_FEATURE_V1400_1 limit with the
            // East Asian font and the LP command encoding.
            if (this.IsLimited(FunctionLimitKeys.FLK_FEATURE_V1400_1))
            {
                this.InvalidateCodeReaderControlContent(target);
            }
        }

        /// <summary>
        /// Control code contents and character string change.
        /// </summary>
        /// <param name="target">CodeReader settings</param>
        private void InvalidateCodeReaderControlContent(
            CodeReaderConnectionSetting target)
        {
            ThrowIf.Null(
                target,
                nameof(target));
            // The category is computed once and shared by up to three entries in either branch
            // below.
            string category = PropertyNameHelper.ToDisplayName(
                target.GetType());

            // Only the v10 content type is downgraded, to v00. The else branch handles every other
            // type.
            const ControlContentType type = ControlContentType.v10;
            if (type == target.ControlContentType)
            {
                // The type change is logged before the digit range is examined.
                target.ControlContentType = ControlContentType.v00;
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.ControlContentType);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);

                // Start and length are rewritten only when no cut-out range is in use. With any
                // other cut-out type the file's digits are kept as they are.
                if (target.CutOutRangeType ==
                    CutOutRangeType.NONE)
                {
                    // The start digit moves to the minimum only if it is not already there, so
                    // each field adds an entry only when it actually changes.
                    if (target.ReadStartDigit !=
                        Constants.Default.CodeReaderMinDigit)
                    {
                        target.ReadStartDigit = Constants.Default.CodeReaderMinDigit;
                        name = PropertyNameHelper.GetDisplayName(
                            () =>
                                target.ReadStartDigit);
                        fullName = this.JoinNames(
                            category,
                            name);
                        this.Add(
                            fullName,
                            FileConversionMessage.FileConversionKind.CHANGE);
                    }
                    // The length is set to FileNameMax, the same limit the else branch uses for
                    // v00. After the downgrade, the range therefore matches what a v00 file would
                    // be allowed.
                    if (Constants.Default.FileNameMax !=
                        target.ReadDigitLength)
                    {
                        target.ReadDigitLength =
                            Constants.Default.FileNameMax;
                        name = PropertyNameHelper.GetDisplayName(
                            () =>
                                target.ReadDigitLength);
                        fullName = this.JoinNames(
                            category,
                            name);
                        this.Add(
                            fullName,
                            FileConversionMessage.FileConversionKind.CHANGE);
                    }
                }
            }
            else
            {
                // For v00 the limit is FileNameMax, and for any other non-v10 type it is
                // CodeReaderOldMaxDigit.
                int maxDigit =
                    target.ControlContentType == ControlContentType.v00 ?
                    Constants.Default.FileNameMax :
                    Constants.Default.CodeReaderOldMaxDigit;
                // The end of the read range is start plus length. For example, with a limit of 20,
                // a start of 5 and a length of 18 give 23, and 23 - 1 = 22 exceeds 20, so the
                // range is reset.
                int max = target.ReadStartDigit +
                          target.ReadDigitLength;
                // A range whose end minus one fits within the limit is kept. As in the v10 branch,
                // only a range with no cut-out is reset.
                if (maxDigit < (max - 1) &&
                    target.CutOutRangeType ==
                    CutOutRangeType.NONE)
                {
                    if (Constants.Default.CodeReaderMinDigit !=
                        target.ReadStartDigit)
                    {
                        // The start returns to the minimum digit and is logged only if it
                        // differed.
                        target.ReadStartDigit = Constants.Default.CodeReaderMinDigit;
                        string name = PropertyNameHelper.GetDisplayName(
                            () => target.ReadStartDigit);
                        string fullName = this.JoinNames(
                            category,
                            name);
                        this.Add(
                            fullName,
                            FileConversionMessage.FileConversionKind.CHANGE);
                    }
                    if (target.ReadDigitLength != maxDigit)
                    {
                        // The length becomes the limit itself, and the change is logged only if it
                        // differed.
                        target.ReadDigitLength = maxDigit;
                        string name = PropertyNameHelper.GetDisplayName(
                            () => target.ReadDigitLength);
                        string fullName = this.JoinNames(
                            category,
                            name);
                        this.Add(
                            fullName,
                            FileConversionMessage.FileConversionKind.CHANGE);
                    }
                }
            }
        }

        /// <summary>
        /// Restricts the functions about LP command.
        /// </summary>
        /// <param name="target">LPCommand settings</param>
        private void InvalidateLpCommand(
            LPCommandConnection target)
        {
            // A missing LP command section is skipped.
            if (target == null)
            {
                return;
            }

            // Under FLK_FEATURE_V1400_1 the encoding is forced to UTF and the control character
            // options to 0. If FLK_LATIN1 is also limited, the encoding is already UTF when the
            // LATIN1 step runs, so that step adds no entry.
            if (this.IsLimited(
                FunctionLimitKeys.FLK_FEATURE_V1400_1))
            {
                this.InvalidateLpCommandEncoding(target);
                this.InvalidateCtrlCharsInputOptions(target);
            }
            if (this.IsLimited(
                FunctionLimitKeys.FLK_LATIN1))
            {
                this.InvalidateLatin1Encoding(target);
            }
        }

        /// <summary>
        /// Change encoding.
        /// </summary>
        /// <param name="target">LPCommand settings</param>
        private void InvalidateLpCommandEncoding(
            LPCommandConnection target)
        {
            ThrowIf.Null(
                target,
                nameof(target));

            const CommandEncodingOptions defaultValue =
                CommandEncodingOptions.UTF;
            // Every encoding other than UTF is replaced here, LATIN1 included.
            if (defaultValue != target.Encoding)
            {
                target.Encoding = defaultValue;
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.Encoding);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// ASCII code convert to origin text.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateCtrlCharsInputOptions(
            LPCommandConnection target)
        {
            ThrowIf.Null(
                target,
                nameof(target));

            // Zero is the only allowed value for the control character options. For example, a
            // file with 3 is set to 0 and logged once.
            const int defaultValue = 0;
            if (defaultValue != target.CtrlCharsInputOptions)
            {
                target.CtrlCharsInputOptions = defaultValue;
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.CtrlCharsInputOptions);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Change encoding.
        /// </summary>
        /// <param name="target">LPCommand settings</param>
        private void InvalidateLatin1Encoding(
            LPCommandConnection target)
        {
            ThrowIf.Null(
                target,
                nameof(target));

            const CommandEncodingOptions latin1 =
                CommandEncodingOptions.LATIN1;
            // Only LATIN1 is converted. Any other encoding the file uses passes through this step
            // unchanged.
            if (latin1 == target.Encoding)
            {
                const CommandEncodingOptions defaultValue =
                    CommandEncodingOptions.UTF;
                target.Encoding = defaultValue;
                string category = PropertyNameHelper.ToDisplayName(
                    target.GetType());
                string name = PropertyNameHelper.GetDisplayName(
                    () => target.Encoding);
                string fullName = this.JoinNames(
                    category,
                    name);
                this.Add(
                    fullName,
                    FileConversionMessage.FileConversionKind.CHANGE);
            }
        }

        /// <summary>
        /// Image processor correlation
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateImageProcessor(
            ImageProcessorSetting target)
        {
            // A missing image processor section is skipped.
            if (target == null)
            {
                return;
            }

            // Code reader
            ImageProcessorCombinationSetting codeReader = target.CodeReader;
            // ABR10 and ABR30 are limited by separate keys, and each helper acts only when the
            // code reader uses its own processor type. Both reset the type to PV230, so when both
            // limits apply, at most one of them changes anything.
            if (codeReader != null)
            {
                // Each ABR key is consulted only when a code reader combination exists.
                if (this.IsLimited(
                    FunctionLimitKeys.FLK_LPABR10))
                {
                    this.InvalidateAbr10(codeReader);
                }
                if (this.IsLimited(
                    FunctionLimitKeys.FLK_LPABR30))
                {
                    this.InvalidateAbr30(codeReader);
                }
            }
        }

        /// <summary>
        /// Change the processing method of the image processing correlation
        /// code reader to NONE when using ABR10.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateAbr10(
            ImageProcessorCombinationSetting target)
        {
            // This is reached only under FLK_LPABR10.
            ThrowIf.Null(
                target,
                nameof(target));

            // Other processor types, ABR30 included, are left to their own step.
            if (ImageProcessorType.ABR10 == target.ImageProcessorType)
            {
                this.InvalidateAbr(target);
            }
        }

        /// <summary>
        /// Change the processing method of the image processing correlation
        /// code reader to NONE when using ABR30.
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateAbr30(
            ImageProcessorCombinationSetting target)
        {
            // This is reached only under FLK_LPABR30.
            ThrowIf.Null(
                target,
                nameof(target));

            // When FLK_LPABR10 already changed the type to PV230, this comparison fails, so no
            // second entry is added.
            if (ImageProcessorType.ABR30 == target.ImageProcessorType)
            {
                this.InvalidateAbr(target);
            }
        }

        /// <summary>
        /// Invalidate ImageProcessor
        /// </summary>
        /// <param name="target">Target object</param>
        private void InvalidateAbr(
            ImageProcessorCombinationSetting target)
        {
            // The port comparison is taken before the type is changed. PortAbr is compared with
            // the number parsed from the PV200CommandPort resource, and int.Parse throws if that
            // resource is not a plain integer.
            bool isPort =
                       target.PortAbr !=
                       int.Parse(
                           Resources.PV200CommandPort);
            // This is reached only after a match on ABR10 or ABR30, so the type always differs
            // from PV230 here, and the change is logged without a further check.
            target.ImageProcessorType =
                ImageProcessorType.PV230;
            // The category is the ImageProcessorSetting type, not the runtime type of the code
            // reader combination passed in.
            string category =
                PropertyNameHelper.ToDisplayName(
                    typeof(ImageProcessorSetting));
            // A resource string names the code reader part and sits between the category and the
            // property name.
            string imageProcessor =
                Resources
                    .ImageProcessorCodeReaderName;
            string name =
                PropertyNameHelper
                    .GetDisplayName(
                        () =>
                            target
                                .ImageProcessorType);
            // This entry uses a three-part name, unlike the two-part names elsewhere in this
            // class.
            string fullName =
                this.JoinNames(
                    category,
                    imageProcessor,
                    name);
            this.Add(
                fullName,
                FileConversionMessage
                    .FileConversionKind
                    .CHANGE);
            // A second entry naming PortAbr is added only when the port differed from the parsed
            // resource value. With a matching port, only the type entry is recorded.
            if (isPort)
            {
                name =
                    PropertyNameHelper
                        .GetDisplayName(
                            () =>
                                target
                                    .PortAbr);
                fullName =
                    this.JoinNames(
                        category,
                        imageProcessor,
                        name);
                this.Add(
                    fullName,
                    FileConversionMessage
                        .FileConversionKind
                        .CHANGE);
            }
        }

        #endregion Method
    }
}
