/*
 * Converts the CAD sections of an NLM input into logo objects in two passes. OnInitialize creates
 * one LogoObject for each CAD section whose number is among the defined CAD ids, gives it its new
 * number and registers it in two places: in targets.Logos, keyed by the old section number, and in
 * targets.Group. Other CAD sections are only logged. OnConvert later hands each registered logo to
 * OnConvertLogo and withdraws it from both collections when that call reports false. The private
 * helpers read one section's keys into the logo and log any value the validator rejects. Their log
 * entries use the logo ID that OnInitialize assigned, so initialization must run first.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
    internal partial class NlmCadSectionConverter : NlmSectionConverter
    {
        internal override int? InitializationPriority => 3;

        internal override int? ConversionPriority => 4;

        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // The pattern accepts only keys made of CAD followed by digits only, such as CAD3; a
            // name with a suffix or a different prefix is not picked up.
            var keys = context.InputData.FindSections("^CAD\\d+$");
            foreach (var key in keys)
            {
                var id = ConvertToId("CAD", key);
                // The logo is created before the id check because the rejection log below formats
                // the new object's name from it, even though that object is then dropped.
                var logoObject = new LogoObject();
                // A section with an undefined number produces an InvalidFormat entry naming the
                // old and the new item and is skipped, so nothing for it reaches Logos or Group.
                if (!NlmFileDefinitions.CadSectionIds.Contains(id))
                {
                    var oldFormat = new string[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_Logo, id) };
                    var newFormat = new string[] { FileConversionLogFormatter.FormatIndexedName(logoObject) };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, oldFormat, newFormat));
                    continue;
                }
                // The NLM number is mapped to the new object numbering here, before conversion, so
                // later log entries that format the logo with logoObject.ID show the new number.
                logoObject.ID = GetObjectNumberConverter().ConvertFromFormerLogoObjectNumber(id);
                // Logos keeps the old section number as its key because the helpers rebuild the
                // section key from it with ConvertToKey.
                targets.Logos.Add(id, logoObject);
                targets.Group.Add(logoObject);
            }
        }

        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // ToArray takes a snapshot so entries can be removed from targets.Logos inside the
            // loop without invalidating the enumeration.
            foreach (var pair in targets.Logos.ToArray())
            {
                var id = pair.Key;
                var logoObject = pair.Value;
                var result = OnConvertLogo(context, logoObject, id);
                // Only an explicit false drops the logo. It is removed from Group and from Logos
                // together so the two collections stay in step.
                if (result == false)
                {
                    targets.Group.Remove(logoObject);
                    targets.Logos.Remove(id);
                }
            }
        }

        /// <summary>
        /// Reads the keys that every CAD section shares. When a key is absent, its value defaults
        /// to the logo's current property. An out-of-range value is logged but still assigned, so
        /// nothing is clamped or rejected here.
        /// </summary>
        private void ConvertCommonSettings(FileConversionContext context, LogoObject logoObject, int id)
        {
            var sectionKey = ConvertToKey("CAD", id);

            var posX = context.InputData.GetInt32(sectionKey, "X", logoObject.PositionX);
            if (!context.Validator.IsInRange(logoObject.GetPropertyDescriptor(nameof(logoObject.PositionX)), posX))
                context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_Logo, id), Properties.Resources.NLM_XPos });
            logoObject.PositionX = posX;

            var posY = context.InputData.GetInt32(sectionKey, "Y", logoObject.PositionY);
            if (!context.Validator.IsInRange(logoObject.GetPropertyDescriptor(nameof(logoObject.PositionY)), posY))
                context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_Logo, id), Properties.Resources.NLM_YPos });
            logoObject.PositionY = posY;

            // The file stores the rotation in units ten times coarser than Angle, so a value of
            // S=9 becomes 90.
            var angle = context.InputData.GetInt32(sectionKey, "S", logoObject.Angle) * 10;
            if (!context.Validator.IsInRange(logoObject.GetPropertyDescriptor(nameof(logoObject.Angle)), angle))
                context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_Logo, id), Properties.Resources.NLM_Rotation });
            logoObject.Angle = angle;

            // The three correction offsets are stored in the file divided by ten, so PH=3 becomes
            // 30. The fallback is divided first, so a missing key round-trips the current value,
            // for example 30 to 3 and back to 30, with integer division dropping any remainder.
            var powerCor = context.InputData.GetInt32(sectionKey, "PH", logoObject.LaserPowerOffset / 10) * 10;
            if (!context.Validator.IsInRange(logoObject.GetPropertyDescriptor(nameof(logoObject.LaserPowerOffset)), powerCor))
                context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_Logo, id), Properties.Resources.NLM_PowerCor });
            logoObject.LaserPowerOffset = powerCor;

            var speedCor = context.InputData.GetInt32(sectionKey, "SH", logoObject.ScanSpeedOffset / 10) * 10;
            if (!context.Validator.IsInRange(logoObject.GetPropertyDescriptor(nameof(logoObject.ScanSpeedOffset)), speedCor))
                context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_Logo, id), Properties.Resources.NLM_ScanSpeedCor });
            logoObject.ScanSpeedOffset = speedCor;

            var pulseCycleCor = context.InputData.GetInt32(sectionKey, "WH", logoObject.PulseCycleOffset / 10) * 10;
            if (!context.Validator.IsInRange(logoObject.GetPropertyDescriptor(nameof(logoObject.PulseCycleOffset)), pulseCycleCor))
                context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_Logo, id), Properties.Resources.NLM_PulseCycleCor });
            logoObject.PulseCycleOffset = pulseCycleCor;

            // WA has no counterpart on the logo. If present, its value is only recorded as
            // Unsupported and nothing is assigned.
            if (context.InputData.TryGetInt32(sectionKey, "WA", out var areaNo))
            {
                var oldFormat = new string[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_Logo, id), Properties.Resources.NLM_AreaNo };
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, oldFormat, null, areaNo));
            }
        }

        /// <summary>
        /// Reads the MX and MY scale factors. Absent keys keep the current values, and out-of-range
        /// values are assigned after being logged.
        /// </summary>
        private void ConvertVecSettings(FileConversionContext context, LogoObject logoObject, int id)
        {
            var sectionKey = ConvertToKey("CAD", id);

            var scaleX = context.InputData.GetInt32(sectionKey, "MX", logoObject.ScaleX);
            if (!context.Validator.IsInRange(logoObject.GetPropertyDescriptor(nameof(logoObject.ScaleX)), scaleX))
                context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_Logo, id), Properties.Resources.NLM_ScaleX });
            logoObject.ScaleX = scaleX;

            var scaleY = context.InputData.GetInt32(sectionKey, "MY", logoObject.ScaleY);
            if (!context.Validator.IsInRange(logoObject.GetPropertyDescriptor(nameof(logoObject.ScaleY)), scaleY))
                context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_Logo, id), Properties.Resources.NLM_ScaleY });
            logoObject.ScaleY = scaleY;
        }

        /// <summary>
        /// Reads the DXF-specific keys. Unlike the common settings, every key here is optional
        /// through TryGetInt32, so an absent key leaves its property untouched and produces no log.
        /// </summary>
        private void ConvertDxfSettings(FileConversionContext context, LogoObject logoObject, int id)
        {

            var sectionKey = ConvertToKey("CAD", id);

            if (context.InputData.TryGetInt32(sectionKey, "O", out var origin))
            {
                // An undefined enum number is logged as InvalidValue with both the file value and
                // the replacement, and Center is then used instead. The R and D keys below follow
                // the same pattern with their own replacements.
                if (!context.Validator.IsEnumDefined(typeof(BasePosition), origin))
                {
                    var name = PropertyNameHelper.GetDisplayName<BasePosition>(() => logoObject.BasePosition);
                    var oldFormat = new string[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_Logo, id), Properties.Resources.NLM_Origin };
                    var newFormat = new string[] { FileConversionLogFormatter.FormatIndexedName(logoObject, logoObject.ID), name };
                    var entirelyNewValue = BasePosition.Center;
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, oldFormat, newFormat, origin, entirelyNewValue));
                    origin = (int)entirelyNewValue;
                }
                logoObject.BasePosition = (BasePosition)origin;
            }

            if (context.InputData.TryGetInt32(sectionKey, "R", out var ratio))
            {
                if (!context.Validator.IsEnumDefined(typeof(AspectRatioType), ratio))
                {
                    var name = PropertyNameHelper.GetDisplayName<AspectRatioType>(() => logoObject.AspectRatio);
                    var oldFormat = new string[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_Logo, id), Properties.Resources.NLM_Size };
                    var newFormat = new string[] { FileConversionLogFormatter.FormatIndexedName(logoObject, logoObject.ID), name };
                    var entirelyNewValue = AspectRatioType.Default;
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, oldFormat, newFormat, ratio, entirelyNewValue));
                    ratio = (int)entirelyNewValue;
                }
                logoObject.AspectRatio = (AspectRatioType)ratio;
            }

            if (context.InputData.TryGetInt32(sectionKey, "H", out var height))
            {
                if (!context.Validator.IsInRange(logoObject.GetPropertyDescriptor(nameof(logoObject.Height)), height))
                    context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_Logo, id), Properties.Resources.NLM_Height });
                logoObject.Height = height;
            }

            if (context.InputData.TryGetInt32(sectionKey, "W", out var width))
            {
                if (!context.Validator.IsInRange(logoObject.GetPropertyDescriptor(nameof(logoObject.Width)), width))
                    context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_Logo, id), Properties.Resources.NLM_Width });
                logoObject.Width = width;
            }

            // D is a direction enum but the logo stores an angle, so the checked or replaced
            // direction is translated through LogoObject.ConvertToFillAngle. The log therefore
            // names FillAngle.
            if (context.InputData.TryGetInt32(sectionKey, "D", out var direction))
            {
                if (!context.Validator.IsEnumDefined(typeof(FillDirectionType), direction))
                {
                    var name = PropertyNameHelper.GetDisplayName(() => logoObject.FillAngle);
                    var oldFormat = new string[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_Logo, id), Properties.Resources.NLM_FillDirection };
                    var newFormat = new string[] { FileConversionLogFormatter.FormatIndexedName(logoObject, logoObject.ID), name };
                    var entirelyNewValue = FillDirectionType.Horizontal;
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, oldFormat, newFormat, direction, entirelyNewValue));
                    direction = (int)entirelyNewValue;
                }
                logoObject.FillAngle = LogoObject.ConvertToFillAngle((FillDirectionType)direction);
            }

            if (context.InputData.TryGetInt32(sectionKey, "P", out var pitch))
            {
                if (!context.Validator.IsInRange(logoObject.GetPropertyDescriptor(nameof(logoObject.FillPitch)), pitch))
                    context.Logger2.LogOutOfRange(new[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_Logo, id), Properties.Resources.NLM_GeneralFillPitch });
                logoObject.FillPitch = pitch;
            }

            // The font number is only remapped to the new numbering; it is not range-checked here.
            if (context.InputData.TryGetInt32(sectionKey, "F", out var fontId))
                logoObject.Font = GetObjectNumberConverter().ConvertFromFormerFontNumber(fontId);

            // These four values are passed whichever keys were present, so the DXF layers are
            // rebuilt on every call.
            var x = uint.MaxValue;
            var y = uint.MaxValue;
            var z = uint.MaxValue;
            var w = uint.MaxValue;
            logoObject.SetDxfLayers(logoObject.DxfLayers.RebuildLayers(Tuple.Create(x, y, z, w)));
        }
    }
}
