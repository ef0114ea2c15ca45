/*
 * Reads the User section of a ZLM input file and turns its flags into access-authority entries on
 * targets.Env.AuthFile. OnConvertNotConversion first checks the keys that have no counterpart and
 * only logs them. OnConvertAuthSetting then maps the remaining flags onto a throwaway AuthFile. It
 * looks up editable settings by name in AuthEditableSettingDefinitionTable and uses fixed ids for
 * executable operations and for the lookup-list edit range. OnConvert copies a fixed list of
 * entries from that temporary file into the environment only when both passes succeed; a present
 * key that cannot be read as an int fails the section, which is then reported as one
 * invalid-format log.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmData;
using LmVect;

using resource = LmCore.Conversion.Properties.Resources;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    internal class ZlmUserSectionConverter : ZlmSectionConverter
    {
        /// <summary>
        /// Returns null, which matches OnInitialize: that method throws InvalidOperationException
        /// if called, so this converter does conversion work only.
        /// </summary>
        internal override int? InitializationPriority
        {
            get { return null; }
        }

        internal override int? ConversionPriority
        {
            get { return 1; }
        }

        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            throw new System.InvalidOperationException("呼び出し不可");
        }

        /// <summary>
        /// Runs the reading passes, then either copies staged entries or replaces this section's
        /// logs with one invalid-format entry. Each item is looked up in the temporary AuthFile and
        /// added to the environment only if it was staged, so an item whose key was absent or
        /// rejected leaves the environment's entry for it untouched.
        /// </summary>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // Local staging object. Entries written here during a failed read are never copied
            // anywhere.
            var auth = new AuthFile(null);

            // The && short-circuits, so OnConvertAuthSetting runs only when every not-converted
            // key parsed.
            var onConvertOk = this.OnConvertNotConversion(context) && this.OnConvertAuthSetting(context, auth);

            if (onConvertOk)
            {
                // Definitions are looked up again by the same names and setting types that
                // OnConvertAuthSetting used, and the staged entries are then found through each
                // definition's UnifiedId.
                var table = AuthEditableSettingDefinitionTable.GetInstance();
                var laserBaseDefinitions = table.GetDefinitions(typeof(LaserBaseSetting));
                var generalSettingDefinitions = table.GetDefinitions(typeof(GeneralSetting));

                // auth2 is the environment's AuthFile, the only place this converter's results are
                // written.
                var auth2 = targets.Env.AuthFile;

                // Each block below follows the same pattern: resolve the definition by name, find
                // the staged entry by its UnifiedId, and add it to auth2 only when both exist.
                var laserPowerDefinition = AuthEditableSettingDefinitionTable.Find(laserBaseDefinitions, "LaserPower");
                if (null != laserPowerDefinition)
                {
                    var editableSetting = auth.Settings.Find(laserPowerDefinition.UnifiedId);
                    if (null != editableSetting)
                    {
                        // IsEditable and IsBrowsable are carried over as stored. Entries created
                        // by OnConvertAuthSetting were all added with false as the third argument.
                        auth2.Settings.Add(laserPowerDefinition, editableSetting.IsEditable, editableSetting.IsBrowsable);
                    }
                }

                var scanSpeedDefinition = AuthEditableSettingDefinitionTable.Find(laserBaseDefinitions, "ScanSpeed");
                if (null != scanSpeedDefinition)
                {
                    var editableSetting = auth.Settings.Find(scanSpeedDefinition.UnifiedId);
                    if (null != editableSetting)
                    {
                        auth2.Settings.Add(scanSpeedDefinition, editableSetting.IsEditable, editableSetting.IsBrowsable);
                    }
                }

                var pulseCyclelaserDefinition = AuthEditableSettingDefinitionTable.Find(laserBaseDefinitions, "PulseCycle3");
                if (null != pulseCyclelaserDefinition)
                {
                    var editableSetting = auth.Settings.Find(pulseCyclelaserDefinition.UnifiedId);
                    if (null != editableSetting)
                    {
                        auth2.Settings.Add(pulseCyclelaserDefinition, editableSetting.IsEditable, editableSetting.IsBrowsable);
                    }
                }

                // X and Y offsets are copied separately, even though a single Offset key staged
                // both of them.
                var xOffsetDefinition = AuthEditableSettingDefinitionTable.Find(generalSettingDefinitions, "XOffset");
                if (null != xOffsetDefinition)
                {
                    var editableSetting = auth.Settings.Find(xOffsetDefinition.UnifiedId);
                    if (null != editableSetting)
                    {
                        auth2.Settings.Add(xOffsetDefinition, editableSetting.IsEditable, editableSetting.IsBrowsable);
                    }
                }

                var yOffsetDefinition = AuthEditableSettingDefinitionTable.Find(generalSettingDefinitions, "YOffset");
                if (null != yOffsetDefinition)
                {
                    var editableSetting = auth.Settings.Find(yOffsetDefinition.UnifiedId);
                    if (null != editableSetting)
                    {
                        auth2.Settings.Add(yOffsetDefinition, editableSetting.IsEditable, editableSetting.IsBrowsable);
                    }
                }

                // ZOffset comes from its own key, not from Offset.
                var zOffsetDefinition = AuthEditableSettingDefinitionTable.Find(generalSettingDefinitions, "ZOffset");
                if (null != zOffsetDefinition)
                {
                    var editableSetting = auth.Settings.Find(zOffsetDefinition.UnifiedId);
                    if (null != editableSetting)
                    {
                        auth2.Settings.Add(zOffsetDefinition, editableSetting.IsEditable, editableSetting.IsBrowsable);
                    }
                }

                // Executable operations carry only a CanExecute flag: SelectFile comes from
                // RegiNum, SaveFile from Save and PointIrradiate from PowerCheck.
                var registerSetting = auth.Settings.Find(ExecutableOperationId.SelectFile);
                if (null != registerSetting)
                {
                    auth2.Settings.Add(ExecutableOperationId.SelectFile, registerSetting.CanExecute);
                }

                var saveSetting = auth.Settings.Find(ExecutableOperationId.SaveFile);
                if (null != saveSetting)
                {
                    auth2.Settings.Add(ExecutableOperationId.SaveFile, saveSetting.CanExecute);
                }

                var irradiateSetting = auth.Settings.Find(ExecutableOperationId.PointIrradiate);
                if (null != irradiateSetting)
                {
                    auth2.Settings.Add(ExecutableOperationId.PointIrradiate, irradiateSetting.CanExecute);
                }

                // The lookup-list edit range is copied as its text, and it was staged only if
                // EditableRangeParser reported no error for it.
                var editRange = auth.Settings.Find(EditableRangeCollectionId.LookupList, EditableRangeType.ForEdit);
                if (null != editRange)
                {
                    auth2.Settings.Add(EditableRangeCollectionId.LookupList, EditableRangeType.ForEdit, editRange.RangeText);
                }
            }
            else
            {
                // Every log this section writes carries the ZLM_OperatorsViewerSettings category,
                // including the not-a-conversion-target entries. RemoveLogs is therefore given
                // that category before one InvalidFormat entry naming the AuthFile type is added.
                context.Logger2.RemoveLogs(resource.ZLM_OperatorsViewerSettings);
                var categories = new string[] { resource.ZLM_PCSetting, resource.ZLM_SettingItemsSettings, resource.ZLM_OperatorsViewerSettings };
                var contextParameters = new string[] { PropertyNameHelper.ToDisplayName(auth.GetType()) };
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, categories, contextParameters));
            }
        }

        /// <summary>
        /// Handles the User keys that have no target in the converted settings: LineSpeed, MarkStr
        /// and Energy. A readable value only adds a not-a-conversion-target log, and its number is
        /// not used. The first present key that fails to parse returns false and stops the scan.
        /// </summary>
        private bool OnConvertNotConversion(FileConversionContext context)
        {
            var sectionName = "User";

            if (context.InputData.HasEntry(sectionName, "LineSpeed"))
            {
                int lineSpeed;
                if (context.InputData.TryParse<int>(sectionName, "LineSpeed", out lineSpeed))
                {
                    context.Logger2.LogNotConversionTarget(
                        resource.ZLM_PCSetting,
                        resource.ZLM_SettingItemsSettings,
                        resource.ZLM_OperatorsViewerSettings,
                        resource.ZLM_IndTriggerSettingSpeed);
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "MarkStr"))
            {
                int markStr;
                if (context.InputData.TryParse<int>(sectionName, "MarkStr", out markStr))
                {
                    context.Logger2.LogNotConversionTarget(
                        resource.ZLM_PCSetting,
                        resource.ZLM_SettingItemsSettings,
                        resource.ZLM_OperatorsViewerSettings,
                        resource.ZLM_RewriteMarkingText);
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "Energy"))
            {
                int energy;
                if (context.InputData.TryParse<int>(sectionName, "Energy", out energy))
                {
                    context.Logger2.LogNotConversionTarget(
                        resource.ZLM_PCSetting,
                        resource.ZLM_SettingItemsSettings,
                        resource.ZLM_OperatorsViewerSettings,
                        resource.ZLM_PrintedEnergy);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Stages the remaining User keys onto auth in the order Power, MarkSpeed, MarkPulse,
        /// Offset, RegiNum, Save, PowerCheck, UserEditLine, ZOffset. Each flag must parse as an int
        /// and pass context.Validator.IsBoolean. A flag that parses but fails validation is logged
        /// as InvalidValue with the read number and false, nothing is staged for it, and the method
        /// continues. Only a parse failure returns false, which leaves the later keys unread.
        /// </summary>
        private bool OnConvertAuthSetting(FileConversionContext context, AuthFile auth)
        {
            // The table is queried once per call for the LaserBaseSetting and GeneralSetting
            // groups. Names such as LaserPower and XOffset are then searched within those lists,
            // and a name that is not found is skipped without a log.
            var table = AuthEditableSettingDefinitionTable.GetInstance();
            var laserBaseDefinitions = table.GetDefinitions(typeof(LaserBaseSetting));
            var generalSettingDefinitions = table.GetDefinitions(typeof(GeneralSetting));

            var sectionName = "User";

            if (context.InputData.HasEntry(sectionName, "Power"))
            {
                int power;
                if (context.InputData.TryParse<int>(sectionName, "Power", out power))
                {
                    // Once the validator accepts the number, Convert.ToBoolean turns 0 into false
                    // and any nonzero value into true, so Power=1 marks LaserPower as editable.
                    if (context.Validator.IsBoolean(power))
                    {
                        var isEditable = System.Convert.ToBoolean(power);
                        var definition = AuthEditableSettingDefinitionTable.Find(laserBaseDefinitions, "LaserPower");
                        if (null != definition)
                        {
                            // The third argument is false for every editable-setting entry this
                            // method adds.
                            auth.Settings.Add(definition, isEditable, false);
                        }
                    }
                    else
                    {
                        var categories = new string[] { resource.ZLM_PCSetting, resource.ZLM_SettingItemsSettings, resource.ZLM_OperatorsViewerSettings, resource.ZLM_LaserPower };
                        var contextParameters = new string[] { LmData.Properties.Resources.RES_AccessAuthorities, LmData.Properties.Resources.LsrBaseSetName, LmData.Properties.Resources.RES_RestrictedUser, LmData.Properties.Resources.LaserPowerName };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, categories, contextParameters, power, false));
                    }
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "MarkSpeed"))
            {
                int markSpeed;
                if (context.InputData.TryParse<int>(sectionName, "MarkSpeed", out markSpeed))
                {
                    if (context.Validator.IsBoolean(markSpeed))
                    {
                        var isEditable = System.Convert.ToBoolean(markSpeed);
                        var definition = AuthEditableSettingDefinitionTable.Find(laserBaseDefinitions, "ScanSpeed");
                        if (null != definition)
                        {
                            auth.Settings.Add(definition, isEditable, false);
                        }
                    }
                    else
                    {
                        var categories = new string[] { resource.ZLM_PCSetting, resource.ZLM_SettingItemsSettings, resource.ZLM_OperatorsViewerSettings, resource.ZLM_ScanSpeed };
                        var contextParameters = new string[] { LmData.Properties.Resources.RES_AccessAuthorities, LmData.Properties.Resources.LsrBaseSetName, LmData.Properties.Resources.RES_RestrictedUser, LmData.Properties.Resources.ScanSpeedName };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, categories, contextParameters, markSpeed, false));
                    }
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "MarkPulse"))
            {
                int markPulse;
                if (context.InputData.TryParse<int>(sectionName, "MarkPulse", out markPulse))
                {
                    if (context.Validator.IsBoolean(markPulse))
                    {
                        var isEditable = System.Convert.ToBoolean(markPulse);
                        var definition = AuthEditableSettingDefinitionTable.Find(laserBaseDefinitions, "PulseCycle3");
                        if (null != definition)
                        {
                            auth.Settings.Add(definition, isEditable, false);
                        }
                    }
                    else
                    {
                        var categories = new string[] { resource.ZLM_PCSetting, resource.ZLM_SettingItemsSettings, resource.ZLM_OperatorsViewerSettings, resource.ZLM_PulseCycle };
                        var contextParameters = new string[] { LmData.Properties.Resources.RES_AccessAuthorities, LmData.Properties.Resources.LsrBaseSetName, LmData.Properties.Resources.RES_RestrictedUser, LmData.Properties.Resources.MarkingConditionPulse };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, categories, contextParameters, markPulse, false));
                    }
                }
                else
                {
                    return false;
                }
            }

            // One Offset flag drives both XOffset and YOffset; for example, Offset=0 stages both
            // as not editable. Each is added only if its own definition is found, independently of
            // the other.
            if (context.InputData.HasEntry(sectionName, "Offset"))
            {
                int offset;
                if (context.InputData.TryParse<int>(sectionName, "Offset", out offset))
                {
                    if (context.Validator.IsBoolean(offset))
                    {
                        var isEditable = System.Convert.ToBoolean(offset);
                        var xOffsetDefinition = AuthEditableSettingDefinitionTable.Find(generalSettingDefinitions, "XOffset");
                        var yOffsetDefinition = AuthEditableSettingDefinitionTable.Find(generalSettingDefinitions, "YOffset");

                        if (null != xOffsetDefinition)
                        {
                            auth.Settings.Add(xOffsetDefinition, isEditable, false);
                        }

                        if (null != yOffsetDefinition)
                        {
                            auth.Settings.Add(yOffsetDefinition, isEditable, false);
                        }
                    }
                    else
                    {
                        var categories = new string[] { resource.ZLM_PCSetting, resource.ZLM_SettingItemsSettings, resource.ZLM_OperatorsViewerSettings, resource.ZLM_Offset };
                        var contextParameters = new string[] { LmData.Properties.Resources.RES_AccessAuthorities, LmData.Properties.Resources.LsrBaseSetName, LmData.Properties.Resources.RES_RestrictedUser, LmData.Properties.Resources.RES_Offset };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, categories, contextParameters, offset, false));
                    }
                }
                else
                {
                    return false;
                }
            }

            // RegiNum, Save and PowerCheck control executable operations (SelectFile, SaveFile,
            // PointIrradiate) rather than editable settings, so Add takes just the id and the
            // flag.
            if (context.InputData.HasEntry(sectionName, "RegiNum"))
            {
                int regiNum;
                if (context.InputData.TryParse<int>(sectionName, "RegiNum", out regiNum))
                {
                    if (context.Validator.IsBoolean(regiNum))
                    {
                        var isEditable = System.Convert.ToBoolean(regiNum);
                        auth.Settings.Add(ExecutableOperationId.SelectFile, isEditable);
                    }
                    else
                    {
                        var categories = new string[] { resource.ZLM_PCSetting, resource.ZLM_SettingItemsSettings, resource.ZLM_OperatorsViewerSettings, resource.ZLM_RegistFileNumber };
                        var contextParameters = new string[] { LmData.Properties.Resources.RES_AccessAuthorities, LmData.Properties.Resources.RES_OperationPrivilege, LmData.Properties.Resources.FileToMarkName };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, categories, contextParameters, regiNum, false));
                    }
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "Save"))
            {
                int save;
                if (context.InputData.TryParse<int>(sectionName, "Save", out save))
                {
                    if (context.Validator.IsBoolean(save))
                    {
                        var isEditable = System.Convert.ToBoolean(save);
                        auth.Settings.Add(ExecutableOperationId.SaveFile, isEditable);
                    }
                    else
                    {
                        var categories = new string[] { resource.ZLM_PCSetting, resource.ZLM_SettingItemsSettings, resource.ZLM_OperatorsViewerSettings, resource.ZLM_OverwriteFile };
                        var contextParameters = new string[] { LmData.Properties.Resources.RES_AccessAuthorities, LmData.Properties.Resources.RES_OperationPrivilege, LmData.Properties.Resources.SaveFileName };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, categories, contextParameters, save, false));
                    }
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "PowerCheck"))
            {
                int powerCheck;
                if (context.InputData.TryParse<int>(sectionName, "PowerCheck", out powerCheck))
                {
                    if (context.Validator.IsBoolean(powerCheck))
                    {
                        var isEditable = System.Convert.ToBoolean(powerCheck);
                        auth.Settings.Add(ExecutableOperationId.PointIrradiate, isEditable);
                    }
                    else
                    {
                        var categories = new string[] { resource.ZLM_PCSetting, resource.ZLM_SettingItemsSettings, resource.ZLM_OperatorsViewerSettings, resource.ZLM_PointIrradiation };
                        var contextParameters = new string[] { LmData.Properties.Resources.RES_AccessAuthorities, LmData.Properties.Resources.RES_OperationPrivilege, LmData.Properties.Resources.PointIrradiateName };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, categories, contextParameters, powerCheck, false));
                    }
                }
                else
                {
                    return false;
                }
            }

            // UserEditLine is a number rather than a flag, and it becomes the editable-range text
            // for the lookup list.
            if (context.InputData.HasEntry(sectionName, "UserEditLine"))
            {
                int userEditLine;
                if (context.InputData.TryParse<int>(sectionName, "UserEditLine", out userEditLine))
                {
                    // A nonzero value is written as a dash followed by the number, so 5 becomes
                    // "-5"; 0 becomes an empty string.
                    var userText = userEditLine != 0 ? string.Format("-{0}", userEditLine) : string.Empty;
                    var firstRowIndex = LookupListSetting.GetFirstRowIndex(false);
                    var lastRowIndex = LookupListSetting.GetLastRowIndex(false);
                    string errorMessage;
                    // The parse runs against the lookup list's first and last row indexes only to
                    // obtain errorMessage. The parsed result is not kept, and the raw text is what
                    // gets staged.
                    EditableRangeParser.Parse(userText, firstRowIndex, lastRowIndex, out errorMessage);
                    var id = EditableRangeCollectionId.LookupList;

                    // A null or empty errorMessage means the parser accepted the text. Otherwise
                    // an InvalidValue log reports the number with an empty string, and no range is
                    // staged.
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        auth.Settings.Add(id, EditableRangeType.ForEdit, userText);
                    }
                    else
                    {
                        var categories = new string[] { resource.ZLM_PCSetting, resource.ZLM_SettingItemsSettings, resource.ZLM_OperatorsViewerSettings, resource.ZLM_EditTextLine };
                        var contextParameters = new string[] { LmData.Properties.Resources.RES_EditableRange, EnumHelper.GetDisplayName(id), LmData.Properties.Resources.RES_RestrictedUser };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, categories, contextParameters, userEditLine, string.Empty));
                    }
                }
                else
                {
                    return false;
                }
            }

            // ZOffset is handled like Power but is looked up among the GeneralSetting definitions,
            // and it is read last, after UserEditLine.
            if (context.InputData.HasEntry(sectionName, "ZOffset"))
            {
                int zOffset;
                if (context.InputData.TryParse<int>(sectionName, "ZOffset", out zOffset))
                {
                    if (context.Validator.IsBoolean(zOffset))
                    {
                        var isEditable = System.Convert.ToBoolean(zOffset);
                        var definition = AuthEditableSettingDefinitionTable.Find(generalSettingDefinitions, "ZOffset");
                        if (null != definition)
                        {
                            auth.Settings.Add(definition, isEditable, false);
                        }
                    }
                    else
                    {
                        var categories = new string[] { resource.ZLM_PCSetting, resource.ZLM_SettingItemsSettings, resource.ZLM_OperatorsViewerSettings, resource.ZLM_ZOffset };
                        var contextParameters = new string[] { LmData.Properties.Resources.RES_AccessAuthorities, LmData.Properties.Resources.LsrBaseSetName, LmData.Properties.Resources.RES_RestrictedUser, LmData.Properties.Resources.RES_Offset };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, categories, contextParameters, zOffset, false));
                    }
                }
                else
                {
                    return false;
                }
            }

            // True means every present key parsed, even if some were logged as invalid and left
            // out of auth.
            return true;
        }
    }
}
