/*
 * Converts the NLM [Laser] section into two targets: a laser base setting on a marking file, and
 * the line-width and fill-pitch values of an object group. OnInitialize creates the laser setting,
 * but only when the owner is a MarkingFile. It passes the setting a function-limit checker bound
 * to the target machine parameters and adds the setting to the file. OnConvert needs both
 * targets.Laser and targets.Group to be set and throws if either is null. It then fills the laser
 * setting first and the group second. Most keys follow one pattern: read the value, range-check it
 * against the target property's descriptor, log it if out of range, then assign it anyway. Keys
 * with no counterpart in the target are only logged as not converted or unsupported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.Conversion.Properties;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
    /// <summary>
    /// Converts from NLM [Laser] section.
    /// </summary>
    internal class NlmLaserSectionConverter : NlmSectionConverter
    {
        #region Properties

        /// <summary>
        /// Gets the initialization priority value of this instance.
        /// </summary>
        internal override int? InitializationPriority
        {
            // Fixed value of 2, the same initialization priority the LIM converter in this
            // document returns.
            get { return 2; }
        }

        /// <summary>
        /// Gets the conversion priority value of this instance.
        /// </summary>
        internal override int? ConversionPriority
        {
            // Fixed value of 3, one higher than the LIM converter's conversion priority of 2.
            get { return 3; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Called when initializing for conversion.
        /// </summary>
        /// 
        /// <param name="context">
        /// The context of the conversion target.
        /// </param>
        /// <param name="targets">
        /// The section converter targets.
        /// </param>
        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // For any owner other than a MarkingFile, targets.Laser is left untouched; if it is
            // still null, OnConvert later throws.
            var file = targets.Owner as MarkingFile;
            if (file == null)
                return;

            // The checker only receives the target machine parameters before it is handed to the
            // new laser setting.
            var checker = new FunctionLimitChecker { MachineParams = context.TargetMachineParameters };
            // The setting is stored in targets so OnConvert can reach it, and it is added to the
            // file so it becomes part of the converted data.
            targets.Laser = new LaserBaseSetting(file, checker);
            file.Add(targets.Laser);
        }

        /// <summary>
        /// Converts value of the specified section in OLM format to value of v5 format.
        /// </summary>
        /// 
        /// <param name="context">
        /// This instance is used to use services and retrieve resources.
        /// </param>
        /// <param name="targets">
        /// The section converter targets.
        /// </param>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // Both targets must already be set; a null in either one stops conversion with
            // ArgumentException rather than ArgumentNullException.
            if (targets.Laser == null)
                throw new ArgumentException("targets.Laser is NULL.");

            if (targets.Group == null)
                throw new ArgumentException("targets.Group is NULL.");

            OnConvertLaser(context, targets.Laser);
            OnConvertObjectGroup(context, targets.Group);
        }

        /// <summary>
        /// Converts value of [Laser] section in OLM format to Object Group v5 format.
        /// </summary>
        /// 
        /// <param name="context">
        /// This instance is used to use services and retrieve resources.
        /// </param>
        /// <param name="group">
        /// The conversion target object.
        /// </param>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="context"/> or <paramref name="group"/> is null.
        /// </exception>
        private void OnConvertObjectGroup(FileConversionContext context, ObjectGroup group)
        {
            // Every key in this method is read from the same [Laser] section.
            const string section = "Laser";
            var machineParams = context.TargetMachineParameters;

            int value;
            
            // TargetName: GeneralSetting.LineWidth
            value = context.InputData.GetInt32(section, "LW", machineParams.LineWidthDefault);
            // If LW is absent, the machine's default line width is used, and that default still
            // goes through the range check.
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(group, nameof(group.LineWidth)), value))
                context.Logger2.LogOutOfRange(Resources.NLM_LaserSetting, Resources.NLM_GeneralLineWidth);

            // The value is assigned even when the range check failed; the log entry is the only
            // result of an out-of-range value.
            group.LineWidth = value;

            // TargetName: GeneralSetting.TextBoldFillPitch
            value = context.InputData.GetInt32(section, "LP", machineParams.TextBoldFillPitchInitial);
            // If LP is absent, the fallback is the machine's initial text bold fill pitch.
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(group, nameof(group.TextBoldFillPitch)), value))
                context.Logger2.LogOutOfRange(Resources.NLM_LaserSetting, Resources.NLM_GeneralFillPitch);

            group.TextBoldFillPitch = value;

            // TargetName: GeneralSetting.BarcodeFillPitch
            value = context.InputData.GetInt32(section, "LP", machineParams.BarcodeFillPitchInitial);
            // The same LP key is read a second time, now with the barcode initial pitch as
            // fallback. A present LP sets both pitches to one value, while an absent LP lets each
            // pitch keep its own machine initial value.
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(group, nameof(group.BarcodeFillPitch)), value))
                context.Logger2.LogOutOfRange(Resources.NLM_LaserSetting, Resources.NLM_GeneralFillPitch);

            // Out-of-range values are logged under the general fill-pitch name for both pitches,
            // but the value is still assigned.
            group.BarcodeFillPitch = value;
        }

        /// <summary>
        /// Converts from the value of [Laser] to v5 laser setting.
        /// </summary>
        /// 
        /// <param name="context">
        /// This instance is used to use services and retrieve resources.
        /// </param>
        /// <param name="laser">
        /// The conversion target object.
        /// </param>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="context"/> or <paramref name="laser"/> is null.
        /// </exception>
        private void OnConvertLaser(FileConversionContext context, LaserBaseSetting laser)
        {
            var section = "Laser";
            var objectName = PropertyNameHelper.ToDisplayName(laser.GetType());

            // Laser power
            int power;
            // If P is absent, LaserPower keeps whatever value the new setting already had.
            if (context.InputData.TryGetInt32(section, "P", out power))
            {
                // Scales by 5; for example, P = 20 becomes 100.
                var powerValue = power * 5; // NLM value -> v5 [0.0001W]
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(laser.LaserPower)), powerValue))
                    context.Logger2.LogOutOfRange(Resources.NLM_LaserSetting, Resources.NLM_LaserPower);

                // Assigned even when out of range.
                laser.LaserPower = powerValue;
            }

            // Scan speed
            int speed;
            // The scan speed is copied unscaled; only the range check sits between reading it and
            // assigning it.
            if (context.InputData.TryGetInt32(section, "S", out speed))
            {
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(laser.ScanSpeed)), speed))
                    context.Logger2.LogOutOfRange(Resources.NLM_LaserSetting, Resources.NLM_ScanSpeed);

                laser.ScanSpeed = speed;
            }

            // Pulse-width
            var pulseWidth = context.TargetMachineParameters.PulseWidthForLPVCompatibility;
            // The pulse width is never read from the file; it always comes from the target
            // machine. It must be assigned before F or W are handled, because both the initial
            // pulse cycle and the compatibility checks below depend on it.
            laser.PulseWidth = pulseWidth;

            // Laser frequency / Pulse cycle
            int frequencyCode;
            PulseCycleType value;

            // F takes precedence: W is read only when F is absent, and CW/CD are looked at only
            // when neither F nor W is present.
            if (context.InputData.TryGetInt32(section, "F", out frequencyCode))
            {
                // F: Laser frequency
                var initialValue = context.TargetMachineParameters.GetPulseCycleInitial(pulseWidth);

                // Only codes 0, 1 and 2 are in the dictionary. Any other code, for example 3 or
                // -1, goes to the invalid-value branch.
                if (!this.laserFrequencyDictionary.TryGetValue(frequencyCode, out value))
                {
                    // The log entry carries the source path (laser setting, marking quality, laser
                    // frequency), the target path (object, category, display name of PulseCycle3),
                    // the rejected code and the replacement value.
                    var section2 = new[] { Resources.NLM_LaserSetting, Resources.NLM_MarkingQltyAdj, Resources.NLM_LaserFrequency };
                    var objectName2 = PropertyNameHelper.ToDisplayName(laser.GetType());
                    var propertyName2 = PropertyNameHelper.GetCategoryName(() => laser.PulseCycle3);
                    var displayName = PropertyNameHelper.GetDisplayName(() => laser.PulseCycle3);
                    var full2 = new[] { objectName2, propertyName2, displayName };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, section2, full2, frequencyCode, initialValue));

                    // The replacement is the machine's initial pulse cycle for the pulse width set
                    // above.
                    laser.PulseCycle3 = initialValue;
                }
                else
                {
                    // TargetName: MarkingQualityAdjustmentSetting.PulseCycle
                    laser.PulseCycle3 = UnitConverter.InternalHzToNs(Convert.ToInt32(value));
                    // The enum value is converted as an integer from Hz to ns and assigned before
                    // the compatibility check with the pulse width. An incompatible pair is
                    // therefore logged but kept.
                    if (!ModelCompatibilityFilter.GetInstance().IsValidLaserFrequencyAndPulseCycle(laser.PulseCycle3, pulseWidth, context.TargetMachineParameters))
                        context.Logger2.LogOutOfRange(Resources.NLM_LaserSetting, Resources.NLM_MarkingQltyAdj, Resources.NLM_LaserFrequency);
                }
            }
            else if (context.InputData.TryGetInt32(section, "W", out frequencyCode))
            {
                // W: Pulse cycle
                // TargetName: MarkingQualityAdjustmentSetting.PulseCycle
                var pulseCycle = frequencyCode * 100;
                // W is multiplied by 100, so W = 50 gives a pulse cycle of 5000. This value is
                // stored in the same property that the F branch fills through the Hz-to-ns
                // conversion.
                if (!ModelCompatibilityFilter.GetInstance().IsValidLaserFrequencyAndPulseCycle(pulseCycle, pulseWidth, context.TargetMachineParameters))
                    context.Logger2.LogOutOfRange(Resources.NLM_LaserSetting, Resources.NLM_PulseCycle);

                // Assigned even if the compatibility check failed.
                laser.PulseCycle3 = pulseCycle;
            }
            else
            {
                // CW and CD are never converted; they are only logged, and only when neither F nor
                // W exists.
                if (context.InputData.TryGetInt32(section, "CW", out frequencyCode))
                    context.Logger2.LogNotConversionTarget(Resources.NLM_LaserSetting, Resources.NLM_CwPulseCycle);

                if (context.InputData.TryGetInt32(section, "CD", out frequencyCode))
                    context.Logger2.LogNotConversionTarget(Resources.NLM_LaserSetting, Resources.NLM_CwPulseDuty);
            }
            
            // Laser ON
            int laserTriggerDelay;
            // If ON is absent, StartPoint is not changed.
            if (context.InputData.TryGetInt32(section, "ON", out laserTriggerDelay))
            {
                // The source machine's head-type LaserOnDelay, defaulting to 0, is subtracted. For
                // example, ON = 120 with an offset of 20 gives StartPoint 100.
                var headOffset = context.SourceMachineParameters.GetInt32("HeadType", "LaserOnDelay", 0);
                var value2 = laserTriggerDelay - headOffset;
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(laser.StartPoint)), value2))
                    context.Logger2.LogOutOfRange(Resources.NLM_LaserSetting, Resources.NLM_MarkingQltyAdj, Resources.NLM_StartPoint);

                // Assigned even when out of range.
                laser.StartPoint = value2;
            }

            // Laser OFF
            int offDelay;
            if (context.InputData.TryGetInt32(section, "OF", out offDelay))
            {
                // Same pattern as ON, but using the head-type LaserOffDelay. For example, OF = 50
                // with an offset of 10 gives EndPoint 40.
                var headOffset = context.SourceMachineParameters.GetInt32("HeadType", "LaserOffDelay", 0);
                var value2 = offDelay - headOffset;
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(laser.EndPoint)), value2))
                    context.Logger2.LogOutOfRange(Resources.NLM_LaserSetting, Resources.NLM_MarkingQltyAdj, Resources.NLM_EndPoint);

                laser.EndPoint = value2;
            }

            // Start-point wait
            int pointWait;
            // SW, W1, W2 and JW are copied without scaling into the wait, edge, curve and jump
            // adjustments, each range-checked first.
            if (context.InputData.TryGetInt32(section, "SW", out pointWait))
            {
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(laser.StartPointWait)), pointWait))
                    context.Logger2.LogOutOfRange(Resources.NLM_LaserSetting, Resources.NLM_MarkingQltyAdj, Resources.NLM_WaitAdj);

                laser.StartPointWait = pointWait;
            }

            // Edge
            int edge;
            if (context.InputData.TryGetInt32(section, "W1", out edge))
            {
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(laser.Edge)), edge))
                    context.Logger2.LogOutOfRange(Resources.NLM_LaserSetting, Resources.NLM_MarkingQltyAdj, Resources.NLM_EdgeAdj);

                laser.Edge = edge;
            }

            // Curve
            int curve;
            if (context.InputData.TryGetInt32(section, "W2", out curve))
            {
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(laser.Curve)), curve))
                    context.Logger2.LogOutOfRange(Resources.NLM_LaserSetting, Resources.NLM_MarkingQltyAdj, Resources.NLM_CurveAdj);

                laser.Curve = curve;
            }

            // Jump
            int jump;
            if (context.InputData.TryGetInt32(section, "JW", out jump))
            {
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(laser.JumpAdjust)), jump))
                    context.Logger2.LogOutOfRange(Resources.NLM_LaserSetting, Resources.NLM_MarkingQltyAdj, Resources.NLM_JumpAdj);

                laser.JumpAdjust = jump;
            }

            // Preparatory laser emission
            int runTime;
            // RL uses the same ×5 scaling as P; for example, RL = 4 becomes PrepRun 20.
            if (context.InputData.TryGetInt32(section, "RL", out runTime))
            {
                var value2 = runTime * 5; // NLM value -> v5 [0.0001W]
                if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(laser, nameof(laser.PrepRun)), value2))
                    context.Logger2.LogOutOfRange(Resources.NLM_LaserSetting, Resources.NLM_MarkingQltyAdj, Resources.NLM_PrepRun);

                laser.PrepRun = value2;
            }

            // Unsupported parameters
            int unused;

            // SC and EC never change the laser setting; their presence only adds a not-converted
            // log entry.
            if (context.InputData.TryGetInt32(section, "SC", out unused))
                context.Logger2.LogNotConversionTarget(Resources.NLM_LaserSetting, Resources.NLM_MarkingQltyAdj, Resources.NLM_StartApproachCycle);

            if (context.InputData.TryGetInt32(section, "EC", out unused))
                context.Logger2.LogNotConversionTarget(Resources.NLM_LaserSetting, Resources.NLM_MarkingQltyAdj, Resources.NLM_EndApproachCycle);

            // NOTE: RS and RE are fixed values because differ from NLMS(old) "Conventional" spec.
            if (context.InputData.TryGetInt32(section, "RS", out unused))
            {
                // RS only adds an Unsupported log entry under the point-radiation ON adjustment,
                // with 0 as the logged value.
                var full = new[] { Resources.NLM_LaserSetting, Resources.NLM_PointRad, Resources.NLM_PointRadOnAdj};
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, full, null, 0, null));
            }

            if (context.InputData.TryGetInt32(section, "RE", out unused))
            {
                var full = new[] { Resources.NLM_LaserSetting, Resources.NLM_PointRad, Resources.NLM_PointRadOffAdj };
                // RE logs the value it read, under the point-radiation OFF adjustment, and leaves
                // the laser setting unchanged.
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, full, null, unused, null));
            }
        }

        #endregion Methods

        #region Fields

        /// <summary>
        /// Lookup from NLM frequency codes to pulse-cycle types, used only by the F branch; codes
        /// missing here are treated as invalid.
        /// </summary>
        private readonly Dictionary<int, PulseCycleType> laserFrequencyDictionary = new Dictionary<int, PulseCycleType>
                                                                                        {
                                                                                            { 0, PulseCycleType.FiveKHz },
                                                                                            { 1, PulseCycleType.TenKHz },
                                                                                            { 2, PulseCycleType.TwentyKHz }
                                                                                        };

        #endregion Fields
    }
}
