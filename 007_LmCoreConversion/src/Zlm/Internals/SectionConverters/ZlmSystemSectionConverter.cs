/*
 * Converts the "System" section of a ZLM input into environment settings: the administrator
 * password, system offsets, I/O settings, week settings and compatibility settings. OnConvert runs
 * LogNotCoveredEntries and then the four OnConvert* readers as a short-circuit chain. Each reader
 * fills a scratch setting object and returns false as soon as a present entry cannot be parsed or
 * fails a hard check. Only when every step succeeds are the scratch values copied onto
 * targets.Env. Otherwise some earlier logs are removed and an InvalidFormat log is added for each
 * of the five setting groups. Out-of-range numbers and unknown codes only add log entries and do
 * not stop the conversion.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ExpContext = System.Linq.Expressions.Expression<System.Func<LmCore.MarkingData.DetectedTriggerWarningType>>;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    /// <summary>
    /// Section converter that takes part only in the conversion pass; calling its initialization
    /// step throws.
    /// </summary>
    internal class ZlmSystemSectionConverter : ZlmSectionConverter
    {
        /// <summary>
        /// Reports no initialization priority, which fits OnInitialize below having no usable body.
        /// </summary>
        internal override int? InitializationPriority => null;

        internal override int? ConversionPriority => 1;

        /// <summary>
        /// Throws InvalidOperationException whenever it is called, so nothing may rely on this
        /// converter initializing any target.
        /// </summary>
        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets) =>
            throw new InvalidOperationException("呼び出し不可");

        /// <summary>
        /// Reads into scratch objects first, so targets.Env is written only after the whole chain
        /// has succeeded; a failure anywhere leaves every target value untouched and replaces
        /// detailed logs with format errors.
        /// </summary>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // Scratch auth object built from the target's auth file; OnConvertAuthSetting stores
            // the read password here, and the success branch reads it back from here.
            var sysAuth = new AuthFile(targets.Env.AuthFile); // ユーザパス取得用
            // The remaining scratch settings are built with a null argument and hold defaults
            // until the readers overwrite them; any entry that is absent keeps that default, and
            // the default is later copied to the target.
            var sysOffset = new EnvironmentSysOffsetSetting(null);
            var io = new IOSetting(null);
            var calendar = new CalendarSetting(null);
            // Taken from the calendar, not created alone, so that week.Parent is available for the
            // log key names in the failure branch.
            var week = calendar.Week;
            var compat = new CompatibilitySetting(null);

            // Order matters: && stops at the first false, so once a step fails the later readers
            // never run. LogNotCoveredEntries goes first, so an unparsable display entry blocks
            // every setting.
            var isOk = LogNotCoveredEntries(context)
                    && OnConvertAuthSetting(context, sysAuth)
                    && OnConvertSysOffset(context, sysOffset)
                    && OnConvertIOSetting(context, io)
                    && OnConvertWeekSetting(context, week)
                    && OnConvertCompatibilitySetting(context, compat);

            if (isOk)
            {
                // Targets are fetched only here, after all reads succeeded.
                var auth = targets.Env.AuthFile;
                var sysOffsetNew = targets.Env.EnvironmentSysOffsetSetting;
                var ioNew = targets.Env.IOSetting;
                var weekNew = targets.Env.Calendar.Week;
                var compatNew = targets.Env.Compatibility;

                // When UserPassWord was absent or empty, this copies whatever password sysAuth
                // already returned, not a new value.
                var adminUserPass = sysAuth.Users.GetLegacyUserPassword();
                auth.Users.SetLegacyUserPassword(adminUserPass);

                // Values are copied even if they were logged as out of range, because the readers
                // assign after logging rather than rejecting.
                sysOffsetNew.SysScaleOffsetX = sysOffset.SysScaleOffsetX;
                sysOffsetNew.SysScaleOffsetY = sysOffset.SysScaleOffsetY;
                sysOffsetNew.SysAngleOffset = sysOffset.SysAngleOffset;
                sysOffsetNew.SysOffsetX = sysOffset.SysOffsetX;
                sysOffsetNew.SysOffsetY = sysOffset.SysOffsetY;
                sysOffsetNew.SysOffsetZ = sysOffset.SysOffsetZ;
                sysOffsetNew.LaserPowerOffset = sysOffset.LaserPowerOffset;

                // OneShotTime here is already scaled by 100000. DetectedTriggerWarningType keeps
                // the scratch object's initial value when the TwoTrig code was unknown.
                ioNew.OneShotTime = io.OneShotTime;
                ioNew.DetectedTriggerWarningType = io.DetectedTriggerWarningType;

                // Both week fields come from one WeekMode code, so they are always copied
                // together.
                weekNew.RefreshTiming = week.RefreshTiming;
                weekNew.FirstWeek = week.FirstWeek;

                // Already scaled by 10 in OnConvertCompatibilitySetting.
                compatNew.PowerDropDetectionLevel = compat.PowerDropDetectionLevel;
            }
            else
            {
                // なんか変なデータだったことをログに記録する
                context.Logger2.RemoveLogs(Properties.Resources.ZLM_SystemOffset);
                // Together with the call above, this drops logs filed under the system offset,
                // input/output and week section names, which the readers may have added before the
                // failing step.
                context.Logger2.RemoveLogs(Properties.Resources.ZLM_InputOutput);
                context.Logger2.RemoveLogs(Properties.Resources.ZLM_WeekSettings);

                // Reused for each of the five InvalidFormat logs that follow. Every group is
                // logged, not only the one whose reader failed, because the chain does not record
                // which step returned false.
                string[] sectionNames;
                string[] keyNames;

                sectionNames = new[]
                {
                    Properties.Resources.ZLM_PCSetting,
                    Properties.Resources.ZLM_SettingItemsSettings,
                    Properties.Resources.ZLM_Password,
                };
                // The key name is the display name of the setting type, not of a single property.
                keyNames = new[]
                {
                    PropertyNameHelper.ToDisplayName(sysAuth.GetType()),
                };
                // Password group log, filed under the PC setting path.
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, sectionNames, keyNames));

                sectionNames = new[]
                {
                    Properties.Resources.ZLM_EnvironmentSettings,
                    Properties.Resources.ZLM_Environment,
                    Properties.Resources.ZLM_SystemOffset,
                };
                keyNames = new[]
                {
                    PropertyNameHelper.ToDisplayName(sysOffset.GetType()),
                };
                // System offset group log.
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, sectionNames, keyNames));

                sectionNames = new[]
                {
                    Properties.Resources.ZLM_EnvironmentSettings,
                    Properties.Resources.ZLM_Communication_IOSettings,
                    Properties.Resources.ZLM_InputOutput,
                };
                keyNames = new[]
                {
                    PropertyNameHelper.ToDisplayName(io.GetType()),
                };
                // Input/output group log.
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, sectionNames, keyNames));

                sectionNames = new string[]
                {
                    Properties.Resources.ZLM_TriggerAndVariousSettings,
                    Properties.Resources.ZLM_WeekSettings,
                };
                // Two key names, the calendar parent's type and then the week type, matching the
                // key names used in OnConvertWeekSetting.
                keyNames = new string[]
                {
                    PropertyNameHelper.ToDisplayName(week.Parent.GetType()),
                    PropertyNameHelper.ToDisplayName(week.GetType()),
                };
                // Week group log.
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, sectionNames, keyNames));

                sectionNames = new[]
                {
                    Properties.Resources.ZLM_Maintenance,
                    Properties.Resources.ZLM_PowerCheck,
                };
                keyNames = new[]
                {
                    PropertyNameHelper.ToDisplayName(compat.GetType())
                };
                // Compatibility group log, filed under the maintenance power check path, which is
                // the same path used for PowerDecLimit.
                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, sectionNames, keyNames));
            }
        }

        /// <summary>
        /// Handles System entries that are not converted. Each one, if present, must still parse as
        /// an int, or the whole conversion fails. An absent entry is skipped. A parsable entry only
        /// adds a not-a-conversion-target log, or an Unsupported log for MeasurePower and
        /// EnergyMeasure. Returns true only when every present entry parses.
        /// </summary>
        private bool LogNotCoveredEntries(FileConversionContext context)
        {
            // 読み取り必須でない属性はここでログを出力する
            const string sectionSystem = "System";

            // リモート用画面
            if (context.InputData.HasEntry(sectionSystem, "RemoteDisp"))
            {
                // The parsed value is discarded; only the parse result matters, and a non-integer
                // such as "abc" makes the method return false.
                if (context.InputData.TryParse(sectionSystem, "RemoteDisp", out int _))
                {
                    // The string array is the path of display names the log is filed under.
                    context.Logger2.LogNotConversionTarget(new[]
                    {
                        Properties.Resources.ZLM_EnvironmentSettings,
                        Properties.Resources.ZLM_Environment,
                        Properties.Resources.ZLM_ScreenWhenRemot,
                        Properties.Resources.ZLM_RemoteScreen
                    });
                }
                else
                {
                    // Returning here skips every later check and makes OnConvert take the failure
                    // branch.
                    return false;
                }
            }

            // 操作画面->表示モード
            if (context.InputData.HasEntry(sectionSystem, "Disp"))
            {
                if (context.InputData.TryParse(sectionSystem, "Disp", out int _))
                {
                    context.Logger2.LogNotConversionTarget(new[]
                    {
                        Properties.Resources.ZLM_EnvironmentSettings,
                        Properties.Resources.ZLM_Environment,
                        Properties.Resources.ZLM_OperationScreen,
                        Properties.Resources.ZLM_ViewMode
                    });
                }
                else
                {
                    return false;
                }
            }

            // 操作画面->機能テキストの更新
            if (context.InputData.HasEntry(sectionSystem, "Refresh"))
            {
                if (context.InputData.TryParse(sectionSystem, "Refresh", out int _))
                {
                    context.Logger2.LogNotConversionTarget(new[]
                    {
                        Properties.Resources.ZLM_EnvironmentSettings,
                        Properties.Resources.ZLM_Environment,
                        Properties.Resources.ZLM_OperationScreen,
                        Properties.Resources.ZLM_UpdateFunctionText
                    });
                }
                else
                {
                    return false;
                }
            }

            // 元号
            if (context.InputData.HasEntry(sectionSystem, "Gengou"))
            {
                // Logged under a single display name, unlike the entries above that carry a full
                // settings path.
                if (context.InputData.TryParse(sectionSystem, "Gengou", out int _))
                {
                    context.Logger2.LogNotConversionTarget(new[]
                    {
                        Properties.Resources.ZLM_PreviousYearOfFirstEra,
                    });
                }
                else
                {
                    return false;
                }
            }

            // ガイド表示: 描画モード
            if (context.InputData.HasEntry(sectionSystem, "GuideLdMode"))
            {
                if (context.InputData.TryParse(sectionSystem, "GuideLdMode", out int _))
                {
                    context.Logger2.LogNotConversionTarget(new[]
                    {
                        Properties.Resources.ZLM_GuideView,
                        Properties.Resources.ZLM_GuideViewMode,
                    });
                }
                else
                {
                    return false;
                }
            }

            // セットアップ言語
            if (context.InputData.HasEntry(sectionSystem, "Language"))
            {
                if (context.InputData.TryParse(sectionSystem, "Language", out int _))
                {
                    context.Logger2.LogNotConversionTarget(new[]
                    {
                        Properties.Resources.ZLM_ChooseSetupLanguage,
                    });
                }
                else
                {
                    return false;
                }
            }

            // I/Oコネクタ35番
            if (context.InputData.HasEntry(sectionSystem, "COutMode"))
            {
                if (context.InputData.TryParse(sectionSystem, "COutMode", out int _))
                {
                    context.Logger2.LogNotConversionTarget(new[]
                    {
                        Properties.Resources.ZLM_EnvironmentSettings,
                        Properties.Resources.ZLM_Communication_IOSettings,
                        Properties.Resources.ZLM_IOConnectorNo35,
                    });
                }
                else
                {
                    return false;
                }
            }

            // ガイド表示: スキャンスピード
            if (context.InputData.HasEntry(sectionSystem, "GuideLdSpeed"))
            {
                if (context.InputData.TryParse(sectionSystem, "GuideLdSpeed", out int _))
                {
                    context.Logger2.LogNotConversionTarget(new[]
                    {
                        Properties.Resources.ZLM_GuideView,
                        Properties.Resources.ZLM_ScanSpeed,
                    });
                }
                else
                {
                    return false;
                }
            }

            // 変換非対応の値をログに記録する
            if (context.InputData.HasEntry(sectionSystem, "MeasurePower"))
            {
                // Unlike the entries above, the parsed value is kept so the Unsupported log can
                // report it.
                if (context.InputData.TryParse(sectionSystem, "MeasurePower", out int val))
                {
                    var sectionNames = new[]
                    {
                        Properties.Resources.ZLM_Maintenance,
                        Properties.Resources.ZLM_PowerCheck,
                        Properties.Resources.ZLM_MeasurePower,
                    };
                    // The key names are null, and the value read is passed as the reported value.
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, sectionNames, null, val));
                }
                else
                {
                    return false;
                }
            }

            // Same handling as MeasurePower, under the energy measure name.
            if (context.InputData.HasEntry(sectionSystem, "EnergyMeasure"))
            {
                if (context.InputData.TryParse(sectionSystem, "EnergyMeasure", out int val))
                {
                    var sectionNames = new[]
                    {
                        Properties.Resources.ZLM_Maintenance,
                        Properties.Resources.ZLM_PowerCheck,
                        Properties.Resources.ZLM_EnergyMeasure,
                    };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, sectionNames, null, val));
                }
                else
                {
                    return false;
                }
            }

            // Reached only when no present entry failed to parse.
            return true;
        }

        /// <summary>
        /// Stores UserPassWord in the scratch auth object when it is non-empty, made only of digits
        /// and at most 10 characters. A non-empty value that breaks either rule returns false. An
        /// absent or empty value sets nothing and still returns true.
        /// </summary>
        private bool OnConvertAuthSetting(FileConversionContext context, AuthFile auth)
        {
            const string sectionSystem = "System";

            // 管理ユーザパスワード
            if (context.InputData.HasEntry(sectionSystem, "UserPassWord"))
            {
                // Read as a string, not parsed as a number, so leading zeros such as "0012" are
                // kept.
                var userPassWord = context.InputData.GetString(sectionSystem, "UserPassWord", string.Empty);
                if (!string.IsNullOrEmpty(userPassWord))
                {
                    // The pattern matches any single non-digit character anywhere. For example,
                    // "12a4" and "-5" are rejected, "0123456789" (10 digits) passes, and an
                    // 11-digit value is rejected by the length check.
                    if (Regex.IsMatch(userPassWord, @"[^0-9]+") || userPassWord.Length > 10)
                        return false;

                    auth.Users.SetLegacyUserPassword(userPassWord);
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the seven system offset entries. Each present entry must parse as an int, or the
        /// method returns false. A range failure only logs and the value is still stored. The
        /// rotation offset and laser power are stored multiplied by 10; the other entries are
        /// stored as read.
        /// </summary>
        private bool OnConvertSysOffset(FileConversionContext context, EnvironmentSysOffsetSetting sysOffset)
        {
            const string sectionSystem = "System";

            // システムオフセット->倍率X
            if (context.InputData.HasEntry(sectionSystem, "MagX"))
            {
                if (context.InputData.TryParse(sectionSystem, "MagX", out int val))
                {
                    // The range comes from the validator for the target property's descriptor, and
                    // it is checked against the value as it will be stored.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(sysOffset, nameof(EnvironmentSysOffsetSetting.SysScaleOffsetX)), val))
                    {
                        var systemOffset = new[]
                        {
                            Properties.Resources.ZLM_EnvironmentSettings,
                            Properties.Resources.ZLM_Environment,
                            Properties.Resources.ZLM_SystemOffset,
                            Properties.Resources.ZLM_ScaleX,
                        };
                        context.Logger2.LogOutOfRange(systemOffset);
                    }
                    // Assigned even when the range check above failed, so an out-of-range value
                    // still reaches the target if the conversion succeeds.
                    sysOffset.SysScaleOffsetX = val;
                }
                else
                {
                    return false;
                }
            }

            // システムオフセット->倍率Y
            if (context.InputData.HasEntry(sectionSystem, "MagY"))
            {
                if (context.InputData.TryParse(sectionSystem, "MagY", out int val))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(sysOffset, nameof(EnvironmentSysOffsetSetting.SysScaleOffsetY)), val))
                    {
                        var systemOffset = new[]
                        {
                            Properties.Resources.ZLM_EnvironmentSettings,
                            Properties.Resources.ZLM_Environment,
                            Properties.Resources.ZLM_SystemOffset,
                            Properties.Resources.ZLM_ScaleY,
                        };
                        context.Logger2.LogOutOfRange(systemOffset);
                    }
                    sysOffset.SysScaleOffsetY = val;
                }
                else
                {
                    return false;
                }
            }

            // システムオフセット->回転オフセット
            if (context.InputData.HasEntry(sectionSystem, "SOffset"))
            {
                if (context.InputData.TryParse(sectionSystem, "SOffset", out int val))
                {
                    // Stored as a tenfold integer; for example SOffset 15 is checked and stored as
                    // 150. If TryMultiply reports failure, the whole conversion fails rather than
                    // logging.
                    if (!TryMultiply(val, 10, out int val10))
                        return false;

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(sysOffset, nameof(EnvironmentSysOffsetSetting.SysAngleOffset)), val10))
                    {
                        var systemOffset = new[]
                        {
                            Properties.Resources.ZLM_EnvironmentSettings,
                            Properties.Resources.ZLM_Environment,
                            Properties.Resources.ZLM_SystemOffset,
                            Properties.Resources.ZLM_RotationOffset,
                        };
                        context.Logger2.LogOutOfRange(systemOffset);
                    }
                    // The multiplied value is stored, not the raw one.
                    sysOffset.SysAngleOffset = val10;
                }
                else
                {
                    return false;
                }
            }

            // システムオフセット->Xオフセット
            if (context.InputData.HasEntry(sectionSystem, "XOffset"))
            {
                if (context.InputData.TryParse(sectionSystem, "XOffset", out int val))
                {
                    // X, Y and Z offsets follow the magnification pattern with no scaling.
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(sysOffset, nameof(EnvironmentSysOffsetSetting.SysOffsetX)), val))
                    {
                        var systemOffset = new[]
                        {
                            Properties.Resources.ZLM_EnvironmentSettings,
                            Properties.Resources.ZLM_Environment,
                            Properties.Resources.ZLM_SystemOffset,
                            Properties.Resources.ZLM_XOffset,
                        };
                        context.Logger2.LogOutOfRange(systemOffset);
                    }
                    sysOffset.SysOffsetX = val;
                }
                else
                {
                    return false;
                }
            }

            // システムオフセット->Yオフセット
            if (context.InputData.HasEntry(sectionSystem, "YOffset"))
            {
                if (context.InputData.TryParse(sectionSystem, "YOffset", out int val))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(sysOffset, nameof(EnvironmentSysOffsetSetting.SysOffsetY)), val))
                    {
                        var systemOffset = new[]
                        {
                            Properties.Resources.ZLM_EnvironmentSettings,
                            Properties.Resources.ZLM_Environment,
                            Properties.Resources.ZLM_SystemOffset,
                            Properties.Resources.ZLM_YOffset,
                        };
                        context.Logger2.LogOutOfRange(systemOffset);
                    }
                    sysOffset.SysOffsetY = val;
                }
                else
                {
                    return false;
                }
            }

            // システムオフセット->Zオフセット
            if (context.InputData.HasEntry(sectionSystem, "ZOffset"))
            {
                if (context.InputData.TryParse(sectionSystem, "ZOffset", out int val))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(sysOffset, nameof(EnvironmentSysOffsetSetting.SysOffsetZ)), val))
                    {
                        var systemOffset = new[]
                        {
                            Properties.Resources.ZLM_EnvironmentSettings,
                            Properties.Resources.ZLM_Environment,
                            Properties.Resources.ZLM_SystemOffset,
                            Properties.Resources.ZLM_ZOffset,
                        };
                        context.Logger2.LogOutOfRange(systemOffset);
                    }
                    sysOffset.SysOffsetZ = val;
                }
                else
                {
                    return false;
                }
            }

            // システムオフセット->レーザパワーオフセット
            if (context.InputData.HasEntry(sectionSystem, "Power"))
            {
                if (context.InputData.TryParse(sectionSystem, "Power", out int val))
                {
                    // Laser power is scaled by 10 like the rotation offset; for example Power -3
                    // becomes -30 before the range check.
                    if (!TryMultiply(val, 10, out int val10))
                        return false;

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(sysOffset, nameof(EnvironmentSysOffsetSetting.LaserPowerOffset)), val10))
                    {
                        var systemOffset = new[]
                        {
                            Properties.Resources.ZLM_EnvironmentSettings,
                            Properties.Resources.ZLM_Environment,
                            Properties.Resources.ZLM_SystemOffset,
                            Properties.Resources.ZLM_LaserPower,
                        };
                        context.Logger2.LogOutOfRange(systemOffset);
                    }
                    sysOffset.LaserPowerOffset = val10;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the one-shot time, scaled by 100000, and the two-trigger code mapped through
        /// dictTriggerWarningType. A parse failure or a failed multiplication returns false. Range
        /// and code problems only log.
        /// </summary>
        private bool OnConvertIOSetting(FileConversionContext context, IOSetting io)
        {
            const string sectionSystem = "System";

            // ワンショット時間
            if (context.InputData.HasEntry(sectionSystem, "OneshotTime"))
            {
                if (context.InputData.TryParse(sectionSystem, "OneshotTime", out int val))
                {
                    // For example OneshotTime 2 becomes 200000. A value of 21475 or more would
                    // give a product above int.MaxValue (2147483647), so the outcome then rests on
                    // TryMultiply reporting failure, which returns false.
                    if (!TryMultiply(val, 100000, out int val100000))
                        return false;

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(io, nameof(IOSetting.OneShotTime)), val100000))
                    {
                        var systemOffset = new[]
                        {
                            Properties.Resources.ZLM_EnvironmentSettings,
                            Properties.Resources.ZLM_Communication_IOSettings,
                            Properties.Resources.ZLM_InputOutput,
                            Properties.Resources.ZLM_OneShotTime,
                        };
                        context.Logger2.LogOutOfRange(systemOffset);
                    }
                    // The scaled value is stored even when it was logged as out of range.
                    io.OneShotTime = val100000;
                }
                else
                {
                    return false;
                }
            }

            // 検出トリガ警告タイプ
            if (context.InputData.HasEntry(sectionSystem, "TwoTrig"))
            {
                if (context.InputData.TryParse(sectionSystem, "TwoTrig", out int val))
                {
                    // Only codes 0 and 1 are known. Any other code, for example 2, leaves io
                    // unchanged and logs InvalidValue with the read code and EXISTENCE as the
                    // reported value.
                    if (dictTriggerWarningType.ContainsKey(val))
                    {
                        io.DetectedTriggerWarningType = dictTriggerWarningType[val];
                    }
                    else
                    {
                        var systemOffset = new[]
                        {
                            Properties.Resources.ZLM_EnvironmentSettings,
                            Properties.Resources.ZLM_Communication_IOSettings,
                            Properties.Resources.ZLM_InputOutput,
                            Properties.Resources.ZLM_OutputTriggerWarning,
                        };
                        var keyNames = new[]
                        {
                            PropertyNameHelper.ToDisplayName(io.GetType()),
                            PropertyNameHelper.GetDisplayName<DetectedTriggerWarningType>(
                                    (ExpContext)(() => io.DetectedTriggerWarningType)),
                        };
                        var log = FileConversionLog.Create(FileConversionResults.InvalidValue, systemOffset, keyNames, val, DetectedTriggerWarningType.EXISTENCE);
                        context.Logger2.Add(log);
                    }
                }
                else
                {
                    // Only a non-integer TwoTrig fails the conversion; an unknown integer is
                    // merely logged.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Maps WeekMode through dictWeekMode onto both the refresh timing and the first weekday.
        /// An unparsable value returns false. An unknown code logs InvalidValue with 0 as the
        /// reported value and leaves the week settings unchanged.
        /// </summary>
        private bool OnConvertWeekSetting(FileConversionContext context, WeekSetting week)
        {
            const string sectionSystem = "System";

            // 週切り替えモード
            if (context.InputData.HasEntry(sectionSystem, "WeekMode"))
            {
                if (context.InputData.TryParse(sectionSystem, "WeekMode", out int val))
                {
                    if (dictWeekMode.ContainsKey(val))
                    {
                        // For example, code 3 sets RefreshTiming to Execute and FirstWeek to
                        // Monday.
                        week.RefreshTiming = dictWeekMode[val].Item1;
                        week.FirstWeek = dictWeekMode[val].Item2;
                    }
                    else
                    {
                        var systemOffset = new[]
                        {
                            Properties.Resources.ZLM_TriggerAndVariousSettings,
                            Properties.Resources.ZLM_WeekSettings,
                        };
                        var keyNames = new[]
                        {
                            PropertyNameHelper.ToDisplayName(week.Parent.GetType()),
                            PropertyNameHelper.ToDisplayName(week.GetType()),
                        };

                        // This 0 is only the value reported in the log; nothing is assigned to
                        // week in this branch.
                        int result2 = 0;
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, systemOffset, keyNames, val, result2));
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads PowerDecLimit, scales it by 10 into PowerDropDetectionLevel, and follows the same
        /// rules as the scaled system offsets.
        /// </summary>
        private bool OnConvertCompatibilitySetting(FileConversionContext context, CompatibilitySetting compat)
        {
            const string sectionSystem = "System";

            // PDN下限値
            if (context.InputData.HasEntry(sectionSystem, "PowerDecLimit"))
            {
                if (context.InputData.TryParse(sectionSystem, "PowerDecLimit", out int val))
                {
                    // For example PowerDecLimit 5 is checked and stored as 50.
                    if (!TryMultiply(val, 10, out int val10))
                        return false;

                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(compat, nameof(CompatibilitySetting.PowerDropDetectionLevel)), val10))
                    {
                        var systemOffset = new[]
                        {
                            Properties.Resources.ZLM_Maintenance,
                            Properties.Resources.ZLM_PowerCheck,
                            Properties.Resources.ZLM_PowerDecLimit,
                        };
                        context.Logger2.LogOutOfRange(systemOffset);
                    }
                    // Assigned after any out-of-range log, as in the other readers.
                    compat.PowerDropDetectionLevel = val10;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Two-trigger codes as read from the file: 0 maps to EXISTENCE and 1 to NON_EXISTENCE.
        /// Other codes are absent from the table and are handled as invalid values.
        /// </summary>
        private static readonly Dictionary<int, DetectedTriggerWarningType> dictTriggerWarningType =
            new Dictionary<int, DetectedTriggerWarningType>
            {
                { 0, DetectedTriggerWarningType.EXISTENCE },
                { 1, DetectedTriggerWarningType.NON_EXISTENCE },
            };

        /// <summary>
        /// WeekMode codes 0 to 3: even codes give StartUp and odd codes give Execute, while 0 and 1
        /// give Sunday and 2 and 3 give Monday. In other words, bit 0 selects the refresh timing
        /// and bit 1 selects the first weekday.
        /// </summary>
        private static readonly Dictionary<int, Tuple<RefreshTimingType, FirstWeekType>> dictWeekMode =
            new Dictionary<int, Tuple<RefreshTimingType, FirstWeekType>>
            {
                { 0, Tuple.Create(RefreshTimingType.StartUp,       FirstWeekType.Sunday) },
                { 1, Tuple.Create(RefreshTimingType.Execute,     FirstWeekType.Sunday) },
                { 2, Tuple.Create(RefreshTimingType.StartUp,       FirstWeekType.Monday) },
                { 3, Tuple.Create(RefreshTimingType.Execute,     FirstWeekType.Monday) },
            };
    }
}
