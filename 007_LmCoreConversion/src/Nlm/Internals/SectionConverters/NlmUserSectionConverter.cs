/*
 * Reads the User section of an NLM input file and turns its integer flags into authority settings
 * on the target auth file. Power, MarkSpeed, MarkPulse and Offset become editable-setting entries,
 * and RegiNum, Save and PowerCheck become operation privileges. Each flag is read with a fallback
 * of 0 and checked by the context validator. An accepted flag is converted with Convert.ToBoolean,
 * and a rejected one is logged as an invalid value with a path trail and a name trail. LineSpeed
 * and MarkStr are only checked for presence, while a nonzero UserEditLine becomes an editable row
 * range on the lookup list.
 */
using System;
using LmCore.Conversion.Properties;
using LmCore.MarkingData;
using LmCore.Utility;
using Messages = LmData.Properties.Resources;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
  /// <summary>
  /// Only conversion is implemented: there is no initialization priority, and the initialization
  /// hook throws.
  /// </summary>
  internal class NlmUserSectionConverter : NlmSectionConverter
  {
    #region NLMセクション変換クラス実装
    /// <summary>
    /// Returns null, so this converter reports no initialization priority; OnInitialize throws
    /// InvalidOperationException if it is reached.
    /// </summary>
    internal override int? InitializationPriority
    {
      get { return null; }
    }

    /// <summary>
    /// Fixed conversion priority of 1 for this section converter.
    /// </summary>
    internal override int? ConversionPriority
    {
      get { return 1; }
    }

    protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
    {
      throw new InvalidOperationException("呼び出し不可");
    }

    protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
    {
      // The definition table is fetched once for the whole method. Laser-base definitions serve
      // Power, MarkSpeed and MarkPulse, and general-setting definitions serve Offset.
      var authEditableSettings = AuthEditableSettingDefinitionTable.GetInstance();
      var lsrBaseSetDefinitions = authEditableSettings.GetDefinitions(typeof(LaserBaseSetting));
      var genSetDefinitions = authEditableSettings.GetDefinitions(typeof(GeneralSetting));

      // Every accepted flag below is added to this auth file's Settings collection.
      var authFile = targets.Env.AuthFile;

      var sectionName = "User";

      // 0 is the fallback argument given to GetInt32. Convert.ToBoolean maps 0 to false and any
      // nonzero value to true, so 1 gives true.
      var power = context.InputData.GetInt32(sectionName, "Power", 0);

      if (context.Validator.IsBoolean(power))
      {
        var valPower = Convert.ToBoolean(power);
        // Find can return null, in which case the accepted flag is dropped without adding a
        // setting or writing a log.
        var settingDefLsrPwr = AuthEditableSettingDefinitionTable.Find(lsrBaseSetDefinitions, "LaserPower");

        if (settingDefLsrPwr != null)
          authFile.Settings.Add(settingDefLsrPwr, valPower, false);
      }
      else
      {
        // The paths trail locates the item in the source file's settings, and the names trail
        // locates the target setting. Both go into the invalid-value log together with the raw
        // integer read above.
        var paths = new[]
                    {
                      Resources.NLM_PCSetting,
                      Resources.NLM_SettingItemsSettings,
                      Resources.NLM_OperatorsViewerSettings,
                      Resources.NLM_LaserPower
                    };

        var names = new[]
                    {
                      Messages.RES_AccessAuthorities,
                      Messages.LsrBaseSetName,
                      Messages.RES_RestrictedUser,
                      Messages.LaserPowerName
                    };

        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, paths, names, power, false));
      }

      var markSpeed = context.InputData.GetInt32(sectionName, "MarkSpeed", 0);

      if (context.Validator.IsBoolean(markSpeed))
      {
        var valMarkSpeed = Convert.ToBoolean(markSpeed);
        // MarkSpeed maps to the ScanSpeed definition and follows the same accept, convert and log
        // pattern as Power.
        var settingDefScnSpd = AuthEditableSettingDefinitionTable.Find(lsrBaseSetDefinitions, "ScanSpeed");

        if (settingDefScnSpd != null)
          authFile.Settings.Add(settingDefScnSpd, valMarkSpeed, false);
      }
      else
      {
        var paths = new[]
                    {
                      Resources.NLM_PCSetting,
                      Resources.NLM_SettingItemsSettings,
                      Resources.NLM_OperatorsViewerSettings,
                      Resources.NLM_ScanSpeed
                    };

        var names = new[]
                    {
                      Messages.RES_AccessAuthorities,
                      Messages.LsrBaseSetName,
                      Messages.RES_RestrictedUser,
                      Messages.ScanSpeedName
                    };

        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, paths, names, markSpeed, false));
      }

      var markPulse = context.InputData.GetInt32(sectionName, "MarkPulse", 0);

      if (context.Validator.IsBoolean(markPulse))
      {
        var valMarkPulse = Convert.ToBoolean(markPulse);
        // MarkPulse maps to the PulseCycle3 definition, while its log entries use the pulse-cycle
        // path and the marking-condition pulse name.
        var settingDefPlsCycl3 = AuthEditableSettingDefinitionTable.Find(lsrBaseSetDefinitions, "PulseCycle3");

        if (settingDefPlsCycl3 != null)
          authFile.Settings.Add(settingDefPlsCycl3, valMarkPulse, false);
      }
      else
      {
        var paths = new[]
                    {
                      Resources.NLM_PCSetting,
                      Resources.NLM_SettingItemsSettings,
                      Resources.NLM_OperatorsViewerSettings,
                      Resources.NLM_PulseCycle
                    };

        var names = new[]
                    {
                      Messages.RES_AccessAuthorities,
                      Messages.LsrBaseSetName,
                      Messages.RES_RestrictedUser,
                      Messages.MarkingConditionPulse
                    };

        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, paths, names, markPulse, false));
      }

      int lineSpeed;

      // LineSpeed is not converted. Only its presence is checked, and if it is present its path is
      // logged as not a conversion target; the parsed value is never read.
      if (context.InputData.TryGetInt32(sectionName, "LineSpeed", out lineSpeed))
      {
        var paths = new[]
                    {
                      Resources.NLM_PCSetting,
                      Resources.NLM_SettingItemsSettings,
                      Resources.NLM_OperatorsViewerSettings,
                      Resources.NLM_IndTriggerSettingSpeed
                    };

        context.Logger2.LogNotConversionTarget(paths);
      }

      var offset = context.InputData.GetInt32(sectionName, "Offset", 0);

      if (context.Validator.IsBoolean(offset))
      {
        var valOffset = Convert.ToBoolean(offset);
        // A single Offset flag drives both XOffset and YOffset, and each is added only if its own
        // definition is found.
        var settingDefOfstX = AuthEditableSettingDefinitionTable.Find(genSetDefinitions, "XOffset");

        if (settingDefOfstX != null)
          authFile.Settings.Add(settingDefOfstX, valOffset, false);
          
        var settingDefOfstY = AuthEditableSettingDefinitionTable.Find(genSetDefinitions, "YOffset");

        if (settingDefOfstY != null)
          authFile.Settings.Add(settingDefOfstY, valOffset, false);
      }
      else
      {
        var paths = new[]
                    {
                      Resources.NLM_PCSetting,
                      Resources.NLM_SettingItemsSettings,
                      Resources.NLM_OperatorsViewerSettings,
                      Resources.NLM_Offset
                    };

        var names = new[]
                    {
                      Messages.RES_AccessAuthorities,
                      Messages.LsrBaseSetName,
                      Messages.RES_RestrictedUser,
                      Messages.RES_Offset
                    };

        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, paths, names, offset, false));
      }

      // MarkStr is handled like LineSpeed. The lineSpeed variable only receives the out value here
      // and is not read afterwards.
      if (context.InputData.TryGetInt32(sectionName, "MarkStr", out lineSpeed))
      {
        var paths = new[]
                    {
                      Resources.NLM_PCSetting,
                      Resources.NLM_SettingItemsSettings,
                      Resources.NLM_OperatorsViewerSettings,
                      Resources.NLM_RewriteMarkingText
                    };

        context.Logger2.LogNotConversionTarget(paths);
      }

      var regiNum = context.InputData.GetInt32(sectionName, "RegiNum", 0);

      if (context.Validator.IsBoolean(regiNum))
      {
        var valRegiNum = Convert.ToBoolean(regiNum);

        // Privilege flags use the overload of Add that takes an operation id and a boolean,
        // without the third argument passed for definition-based settings.
        authFile.Settings.Add(ExecutableOperationId.SelectFile, valRegiNum);
      }
      else
      {
        var paths = new[]
                    {
                      Resources.NLM_PCSetting,
                      Resources.NLM_SettingItemsSettings,
                      Resources.NLM_OperatorsViewerSettings,
                      Resources.NLM_RegistFileNumber
                    };

        // Privilege logs carry three names instead of four, and the last one is the operation's
        // enum display name.
        var names = new[]
                    {
                      Messages.RES_AccessAuthorities,
                      Messages.RES_OperationPrivilege,
                      EnumHelper.GetDisplayName(ExecutableOperationId.SelectFile),
                    };

        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, paths, names, regiNum, false));
      }

      var save = context.InputData.GetInt32(sectionName, "Save", 0);

      if (context.Validator.IsBoolean(save))
      {
        var valSave = Convert.ToBoolean(save);

        authFile.Settings.Add(ExecutableOperationId.SaveFile, valSave);
      }
      else
      {
        // Save maps to the SaveFile privilege, and its log uses the overwrite-file path.
        var paths = new[]
                    {
                      Resources.NLM_PCSetting,
                      Resources.NLM_SettingItemsSettings,
                      Resources.NLM_OperatorsViewerSettings,
                      Resources.NLM_OverwriteFile
                    };

        var names = new[]
                    {
                      Messages.RES_AccessAuthorities,
                      Messages.RES_OperationPrivilege,
                      EnumHelper.GetDisplayName(ExecutableOperationId.SaveFile),
                    };

        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, paths, names, save, false));
      }

      var powerCheck = context.InputData.GetInt32(sectionName, "PowerCheck", 0);

      if (context.Validator.IsBoolean(powerCheck))
      {
        var valPowerCheck = Convert.ToBoolean(powerCheck);

        // PowerCheck maps to the PointIrradiate privilege.
        authFile.Settings.Add(ExecutableOperationId.PointIrradiate, valPowerCheck);
      }
      else
      {
        var paths = new[]
                    {
                      Resources.NLM_PCSetting,
                      Resources.NLM_SettingItemsSettings,
                      Resources.NLM_OperatorsViewerSettings,
                      Resources.NLM_PointIrradiation
                    };

        var names = new[]
                    {
                      Messages.RES_AccessAuthorities,
                      Messages.RES_OperationPrivilege,
                      EnumHelper.GetDisplayName(ExecutableOperationId.PointIrradiate),
                    };

        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, paths, names, powerCheck, false));
      }

      var userEditLine = context.InputData.GetInt32(sectionName, "UserEditLine", 0);

      // A value of 0 means no editable line is configured, so nothing is added or logged. For
      // example, 5 yields the range text "-5".
      if (userEditLine != 0)
      {
        var editables = String.Format("-{0}", userEditLine);

        // The range text is parsed against the lookup list's first and last row indexes, both
        // fetched with the argument false.
        var firstRowIndex = LookupListSetting.GetFirstRowIndex(false);
        var lastRowIndex = LookupListSetting.GetLastRowIndex(false);
        string errorMessage;

        // Parse's return value is not used; only errorMessage decides the outcome, and a null or
        // empty message means the text was accepted.
        EditableRangeParser.Parse(editables, firstRowIndex, lastRowIndex, out errorMessage);

        const EditableRangeCollectionId EDITABLE_RANGES = EditableRangeCollectionId.LookupList;

        if (String.IsNullOrEmpty(errorMessage))
        {
          // The same text that passed parsing is stored as an edit range on the lookup list
          // collection. Returning here ends the method, because no step follows the range
          // handling.
          authFile.Settings.Add(EDITABLE_RANGES, EditableRangeType.ForEdit, editables);
          return;
        }
        else
        {
          var paths = new[]
                      {
                        Resources.NLM_PCSetting,
                        Resources.NLM_SettingItemsSettings,
                        Resources.NLM_OperatorsViewerSettings,
                        Resources.NLM_EditTextLine
                      };

          // The names trail here starts from the editable-range heading rather than the
          // access-authority heading used by the flags above.
          var names = new[]
                      {
                        Messages.RES_EditableRange,
                        EnumHelper.GetDisplayName(EDITABLE_RANGES),
                        Messages.RES_RestrictedUser,
                      };

          // On a parse failure the raw userEditLine is logged. The last argument is an empty
          // string, where the boolean flag logs pass false.
          context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, paths, names, userEditLine, ""));
        }
      }
    }
    #endregion
  }
}
