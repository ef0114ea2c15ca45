using System;
using LmCore.Conversion.Properties;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
    /// <summary>
    /// Converts from NLM [Line] section.
    /// </summary>
    internal class NlmLineSectionConverter : NlmSectionConverter
    {
        #region Properties

        /// <summary>
        /// Gets the initialization priority value of this instance.
        /// </summary>
        internal override int? InitializationPriority
        {
            get { return 2; }
        }

        /// <summary>
        /// Gets the conversion priority value of this instance.
        /// </summary>
        internal override int? ConversionPriority
        {
            get { return 2; }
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
            // Only a MarkingFile owner gets a flying setting. OnConvert skips the flying part when
            // it is absent.
            var file = targets.Owner as MarkingFile;
            if (file == null)
                return;

            targets.Flying = new FlyingSetting(file);
            file.Add(targets.Flying);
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
            // [Line] section
            OnConvertGeneral(context, targets.General);

            // [Line] section
            var flying = targets.Flying as FlyingSetting;
            if (flying == null)
                return;

            OnConvertFlying(context, flying);
        }

        /// <summary>
        /// Converts from the value of [Line] to v5 general setting.
        /// </summary>
        /// 
        /// <param name="context">
        /// This instance is used to use services and retrieve resources.
        /// </param>
        /// <param name="general">
        /// The conversion target object.
        /// </param>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="context"/> or <paramref name="general"/> is null.
        /// </exception>
        private void OnConvertGeneral(FileConversionContext context, GeneralSetting general)
        {
            var section = "Line";

            // A missing DT keeps the current trigger delay.
            var value = context.InputData.GetInt32(section, "DT", general.TriggerDelayTime);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(general, nameof(general.TriggerDelayTime)), value))
                context.Logger2.LogOutOfRange(Resources.NLM_General, Resources.NLM_GeneralDelay);

            general.TriggerDelayTime = value;
        }

        /// <summary>
        /// Converts from the value of [Line] to v5 indivisual trigger setting.
        /// </summary>
        /// 
        /// <param name="context">
        /// This instance is used to use services and retrieve resources.
        /// </param>
        /// <param name="flying">
        /// The conversion target object.
        /// </param>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="context"/> or <paramref name="flying"/> is null.
        /// </exception>
        private void OnConvertFlying(FileConversionContext context, FlyingSetting flying)
        {
            ThrowIf.Null(flying, "flying");
            const string section = "Line";

            // NLMS unit: 0.01 mm
            var referenceDistance = context.InputData.GetInt32(section, "DL", flying.WorkReferencePosition/10) * 10; // -> LMM4U: 0.001mm
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(flying, nameof(flying.WorkReferencePosition)), referenceDistance))
                context.Logger2.LogOutOfRange(Resources.NLM_IndTriggerSetting, Resources.NLM_IndTriggerSettingDistance);

            flying.WorkReferencePosition = referenceDistance;

            // NLMS unit: mm/s
            var speed = context.InputData.GetInt32(section, "LS", flying.LineSpeed);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(flying, nameof(flying.LineSpeed)), speed))
                context.Logger2.LogOutOfRange(Resources.NLM_IndTriggerSetting, Resources.NLM_IndTriggerSettingSpeed);

            flying.LineSpeed = speed;

            // NLMS unit: 0.1 mm
            var tempDistance = context.InputData.GetInt32(section, "I", flying.MarkingInterval / 100);
            var distance = tempDistance * 100; // -> LMM4U: 0.001mm
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(flying, nameof(flying.MarkingInterval)), distance))
                context.Logger2.LogOutOfRange(Resources.NLM_IndTriggerSetting, Resources.NLM_IndTriggerSettingInterval);

            flying.MarkingInterval = distance;

            // Flying Wait
            int unused;

            // MW is logged as Unsupported with its value. WA is only logged as not converted.
            if (context.InputData.TryGetInt32(section, "MW", out unused))
            {
                var full = new[] { Resources.NLM_IndTriggerSetting, Resources.NLM_IndTriggerSettingFlyingWait };
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, full, null, unused, null));
            }

            if (context.InputData.TryGetInt32(section, "WA", out unused))
                context.Logger2.LogNotConversionTarget(Resources.NLM_AreaNo);
        }

        #endregion Methods
    }
}
