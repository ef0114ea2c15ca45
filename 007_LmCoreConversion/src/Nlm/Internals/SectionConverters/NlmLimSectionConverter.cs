/*
 * Builds limit-date (expiry) settings from numbered NLM [LIMn] sections, either for a marking file
 * (individual) or a root file (common). OnInitialize puts each LIMn section whose number is listed
 * in NlmFileDefinitions.LimSectionIds into targets.Expiries and logs the others as invalid format.
 * It then adds one setting per listed id to the owner, using a default setting where no section
 * was found. OnConvert walks only targets.Expiries: it sets each setting's ID from an individual
 * or common base, stores a display name in the oldFunctionName field, then reads the limit, date
 * unit and include-today keys. That field is shared state, so it must be set before each
 * OnConvertExpiry call. Ids shown in logs are 1-based, and common ones are shifted past the count
 * of listed ids.
 */
using System;
using System.Linq;
using LmCore.Conversion.Properties;
using Resources = LmCore.Conversion.Properties.Resources;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
    /// <summary>
    /// Converts from NLM [LIM*] section.
    /// </summary>
    internal class NlmLimSectionConverter : NlmSectionConverter
    {
        #region Properties

        /// <summary>
        /// Gets the initialization priority value of this instance.
        /// </summary>
        internal override int? InitializationPriority
        {
            // Same initialization priority as the laser converter.
            get { return 2; }
        }

        /// <summary>
        /// Gets the conversion priority value of this instance.
        /// </summary>
        internal override int? ConversionPriority
        {
            // One lower than the laser converter's conversion priority of 3.
            get { return 2; }
        }

        /// <summary>
        /// Holds the display name of the expiry currently being converted; every log call in
        /// OnConvertExpiry uses it.
        /// </summary>
        private string oldFunctionName = string.Empty;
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
            var file = targets.Owner as MarkingFile;
            if (file != null)
            {
                // Matches only names that are "LIM" followed by digits alone, such as LIM3; a name
                // such as LIMA is not returned.
                var sections = context.InputData.FindSections(@"^LIM\d+$");
                foreach (var section in sections)
                {
                    var id = ConvertToId("LIM", section);
                    // The setting is created before the id check so that its formatted name can
                    // appear in the log even when the section is rejected.
                    var expiry = new FunctionLimitDateSetting(file);
                    if (!NlmFileDefinitions.LimSectionIds.Contains(id))
                    {
                        var displayingOldLimId = GetDisplayOldLimId(id, targets.Owner is RootFile);
                        string[] targetName = {FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Expiry, displayingOldLimId)};
                        string[] full = {FileConversionLogFormatter.FormatIndexedName(expiry)};
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, targetName, full, null, null));
                        // A rejected section gets no entry in targets.Expiries, so OnConvert never
                        // reads it.
                        continue;
                    }

                    // Each accepted id is stored with its setting; OnConvert later reads these
                    // pairs.
                    targets.Expiries.Add(id, expiry);
                }
            }

            var root = targets.Owner as RootFile;
            if (root != null)
            {
                // Same as the marking-file branch, except that the settings belong to the root
                // file and rejected sections are logged under the common-expiry label.
                var sections = context.InputData.FindSections(@"^LIM\d+$");
                foreach (var section in sections)
                {
                    var id = ConvertToId("LIM", section);
                    var expiry = new FunctionLimitDateSetting(root);
                    if (!NlmFileDefinitions.LimSectionIds.Contains(id))
                    {
                        var displayingOldLimId = GetDisplayOldLimId(id, targets.Owner is RootFile);
                        string[] targetName = {FileConversionLogFormatter.FormatIndexedName(Resources.NLM_CommonExpiry, displayingOldLimId)};
                        string[] full = {FileConversionLogFormatter.FormatIndexedName(expiry)};
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, targetName, full, null, null));
                        continue;
                    }

                    targets.Expiries.Add(id, expiry);
                }
            }

            // Every listed id ends up on the owner, in the order of LimSectionIds.
            foreach (var id in NlmFileDefinitions.LimSectionIds)
            {
                // A default setting is not put into targets.Expiries, so OnConvert never touches
                // it and it keeps its default values.
                var expiry = targets.Expiries.ContainsKey(id) ? targets.Expiries[id] : CreateDefaultExpiry(id, targets.Owner);
                targets.Owner.Add(expiry);
            }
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
            // Only the settings parsed from the input are visited here; defaults were already
            // finalized in OnInitialize.
            foreach (var pair in targets.Expiries)
            {
                var id = pair.Key;
                var expiry = pair.Value;
                var categoryName = string.Empty;
                // For an owner that is neither type, the ID stays unset, the category is empty,
                // and the raw id is used in log names.
                var displayingOldLimId = id;

                if (targets.Owner is MarkingFile)
                {
                    categoryName = Resources.NLM_Expiry;
                    // For example, individual id 2 gets IndvidualLimitDateIDMin + 2 and is shown
                    // as 3 in logs.
                    expiry.ID = Constants.Default.IndvidualLimitDateIDMin + id;
                    displayingOldLimId = GetDisplayOldLimId(id, false);
                }
                else if (targets.Owner is RootFile)
                {
                    categoryName = Resources.NLM_CommonExpiry;
                    // The common base keeps root-file IDs separate from individual ones.
                    expiry.ID = Constants.Default.CommonLimitDateIDMin + id;
                    displayingOldLimId = GetDisplayOldLimId(id, true);
                    string[] targetName = { FileConversionLogFormatter.FormatIndexedName(Resources.NLM_CommonExpiry, displayingOldLimId) };
                    string[] full = { FileConversionLogFormatter.FormatIndexedName(expiry, expiry.ID) };
                    // Each converted common expiry is also logged as HandlingChanged, together
                    // with its new ID.
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.HandlingChanged, targetName, full, null, null));
                }

                // Must be set before the call below, which reads it for all of its log entries.
                this.oldFunctionName = FileConversionLogFormatter.FormatIndexedName(categoryName, displayingOldLimId);
                OnConvertExpiry(context, expiry, id);
            }
        }

        /// <summary>
        /// Converts value of [LIM*] section in OLM format to v5 format.
        /// </summary>
        /// 
        /// <param name="context">
        /// This instance is used to use services and retrieve resources.
        /// </param>
        /// <param name="expiry">
        /// The conversion target object.
        /// </param>
        /// <param name="id">
        /// The identifierof the conversion target object.
        /// </param>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="context"/> or <paramref name="expiry"/> is null.
        /// </exception>
        private void OnConvertExpiry(FileConversionContext context, FunctionLimitDateSetting expiry, int id)
        {
            #region LMC

            // The section key is rebuilt from the id for this expiry.
            var section = ConvertToKey("LIM", id);

            // TargetName: FunctionLimitNumSetting.Limit
            var limit = context.InputData.GetInt32(section, "L", expiry.Limit);
            // If L is absent, the fallback is the setting's current Limit; an out-of-range value
            // is logged but still assigned.
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(expiry, nameof(expiry.Limit)), limit))
                context.Logger2.LogOutOfRange(this.oldFunctionName, Resources.NLM_ExpiryLimit);

            expiry.Limit = limit;

            // TargetName: FunctionLimitDateSetting.DateUnitType
            var timing = context.InputData.GetInt32(section, "M", (int)DateType.DAY);
            // The unit is checked as a byte-sized DateType. An undefined value is logged with DAY
            // as the replacement, and DAY is then used.
            if (!context.Validator.IsEnumDefined(typeof(DateType), (byte)timing))
            {
                var full = new[] { this.oldFunctionName, Resources.NLM_ExpiryUnit };
                var objectName = PropertyNameHelper.GetCategoryName(() => expiry.DateUnitType);
                var propertyName = PropertyNameHelper.GetDisplayName(() => expiry.DateUnitType);
                var target = new[] { FileConversionLogFormatter.FormatIndexedName(expiry, expiry.ID), objectName, propertyName };
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, full, target, timing, DateType.DAY));
                timing = (int)DateType.DAY;
            }

            expiry.DateUnitType = (DateType)(byte)timing;

            // TargetName: FunctionLimitDateSetting.IsIncludeToday
            var includeToday = context.InputData.GetInt32(section, "F", 0);
            // F must pass the boolean check; otherwise it is logged and treated as 0. An absent F
            // also gives 0, so IsIncludeToday becomes true only when F is exactly 1.
            if (!context.Validator.IsBoolean(includeToday))
            {
                var full = new[] { this.oldFunctionName, Resources.NLM_ExpiryIncToday };
                var objectName = PropertyNameHelper.GetCategoryName(() => expiry.IsIncludeToday);
                var propertyName = PropertyNameHelper.GetDisplayName(() => expiry.IsIncludeToday);
                var target = new[] { FileConversionLogFormatter.FormatIndexedName(expiry, expiry.ID), objectName, propertyName };
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, full, target, includeToday, 0));
                includeToday = 0;
            }

            expiry.IsIncludeToday = includeToday == 1;

            #endregion LMC
        }

        /// <summary>
        /// Creates an instance of <see cref="FunctionLimitDateSetting"/>.
        /// </summary>
        /// 
        /// <param name="id">
        /// The index of the instance.
        /// </param>
        /// <param name="data">
        /// The owner of the instance.
        /// </param>
        /// <returns>
        /// The <see cref="FunctionLimitDateSetting"/> instance.
        /// </returns>
        private FunctionLimitDateSetting CreateDefaultExpiry(int id, MarkingDataBase data)
        {
            // Builds the fallback for a listed id that has no section: limit 1, unit DAY, today
            // included, and the same ID bases as OnConvert.
            var expiry = new FunctionLimitDateSetting(data);
            if (data is MarkingFile)
            {
                expiry.ID = Constants.Default.IndvidualLimitDateIDMin + id;
            }
            else if (data is RootFile)
            {
                expiry.ID = Constants.Default.CommonLimitDateIDMin + id;
            }
            expiry.Limit = 1;
            expiry.DateUnitType = DateType.DAY;
            expiry.IsIncludeToday = true;
            return expiry;
        }

        /// <summary>
        /// Individual ids show as id + 1. Common ids show as id + count of listed ids + 1; for
        /// example, with 5 listed ids, common id 0 shows as 6.
        /// </summary>
        private int GetDisplayOldLimId(int id, bool isCommon)
        {
            if (!isCommon)
            {
                return id + 1;
            }
            return id + NlmFileDefinitions.LimSectionIds.Count() + 1;
        }
        #endregion Methods
    }
}
