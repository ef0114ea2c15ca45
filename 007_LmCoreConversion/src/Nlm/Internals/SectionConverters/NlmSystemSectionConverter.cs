/*
 * Converts the integer and string values under the section name "System" into the environment
 * model held by targets.Env. The user password goes into the auth file, and the scale, angle,
 * offset and power values go into the system offset setting. The one-shot time and the
 * trigger-warning flag go into the IO setting, and the week mode goes into the calendar's week.
 * Keys with no target here are only reported through LogNotConversionTarget, and only when they
 * are present. Range-checked values are logged when the validator rejects them but are still
 * written. Table-mapped values are written only for a known key; an unknown key logs InvalidValue
 * and leaves the target untouched.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using System;
using System.Collections.Generic;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
    internal class NlmSystemSectionConverter : NlmSectionConverter
    {
        /// <summary>
        /// A null initialization priority goes with OnInitialize below, which throws on every call,
        /// so all work happens in OnConvert.
        /// </summary>
        internal override int? InitializationPriority => null;
        internal override int? ConversionPriority => 1;

        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // Throws InvalidOperationException unconditionally, so this converter provides no
            // initialization step.
            throw new InvalidOperationException("呼び出し不可");
        }

        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // Every target is taken from targets.Env up front. calendar is dereferenced at once
            // for Week, so it must be non-null. The same Week object is reused by the WeekMode
            // step at the end of the method.
            var authFile = targets.Env.AuthFile;
            var sysOffset = targets.Env.EnvironmentSysOffsetSetting;
            var ioSetting = targets.Env.IOSetting;
            var calendar = targets.Env.Calendar;
            var week = calendar.Week;

            var sectionName = "System";

            // System
            {
                // Presence-only check: the value is discarded through out _, so any key that
                // TryGetInt32 accepts, including one set to 0, produces the not-converted log. A
                // key that is absent logs nothing.
                if (context.InputData.TryGetInt32(sectionName, "RemoteDisp", out _))
                {
                    context.Logger2.LogNotConversionTarget(
                        Properties.Resources.NLM_EnvironmentSettings,
                        Properties.Resources.NLM_Environment,
                        Properties.Resources.NLM_ScreenWhenRemot,
                        Properties.Resources.NLM_RemoteScreen
                        );
                }

                // Disp=0 本体の操作モード
                if (context.InputData.TryGetInt32(sectionName, "Disp", out _))
                {
                    // Same presence-only pattern as RemoteDisp. Only the last two resource names
                    // differ, and they identify the operation-screen view mode.
                    context.Logger2.LogNotConversionTarget(
                        Properties.Resources.NLM_EnvironmentSettings,
                        Properties.Resources.NLM_Environment,
                       Properties.Resources.NLM_OperationScreen,
                       Properties.Resources.NLM_ViewMode
                       );
                }
                // Refresh=0 本体の更新機能
                if (context.InputData.TryGetInt32(sectionName, "Refresh", out _))
                {
                    context.Logger2.LogNotConversionTarget(
                        Properties.Resources.NLM_EnvironmentSettings,
                        Properties.Resources.NLM_Environment,
                        Properties.Resources.NLM_OperationScreen,
                        Properties.Resources.NLM_UpdateFunctionText
                        );
                }

                // UserPassWord ユーザーパスワード
                {
                    // The empty-string default makes a missing key behave like an empty value.
                    var userPass = context.InputData.GetString(sectionName, "UserPassWord", string.Empty);
                    if (!string.IsNullOrEmpty(userPass))
                    {
                        // Only a non-empty password reaches the users collection. Otherwise the
                        // existing users are left as they were.
                        authFile.Users.SetLegacyUserPassword(userPass);
                    }
                }

                // Gengou=61450
                {
                    if (context.InputData.TryGetInt32(sectionName, "Gengou", out _))
                    {
                        context.Logger2.LogNotConversionTarget(
                            Properties.Resources.NLM_PreviousYearOfFirstEra
                            );
                    }
                }

                // GuideLdMode=0
                if (context.InputData.TryGetInt32(sectionName, "GuideLdMode", out _))
                {
                    context.Logger2.LogNotConversionTarget(
                       Properties.Resources.NLM_GuideView,
                       Properties.Resources.NLM_GuideViewMode
                       );
                }


                // MagX=100000
                {
                    // When the key is missing, 100000 is used. The range comes from the
                    // declaration on SysScaleOffsetX, looked up by property descriptor, so
                    // changing that declaration changes what is reported here.
                    var magX = context.InputData.GetInt32(sectionName, "MagX", 100000);
                    if (!context.Validator.IsInRange(
                        PropertyNameHelper.GetPropertyDescriptor(sysOffset, nameof(sysOffset.SysScaleOffsetX)),
                        magX
                        ))
                    {
                        context.Logger2.LogOutOfRange(
                        Properties.Resources.NLM_EnvironmentSettings,
                        Properties.Resources.NLM_Environment,
                        Properties.Resources.NLM_SystemOffset,
                        Properties.Resources.NLM_ScaleX
                        );
                    }
                    // The value is assigned even after an out-of-range log, so the stored value is
                    // the raw input and is not clamped.
                    sysOffset.SysScaleOffsetX = magX;
                }
                // MagY=100000
                {
                    // Mirrors MagX for the Y scale, with the same default of 100000 and the same
                    // log-then-assign behaviour.
                    var magY = context.InputData.GetInt32(sectionName, "MagY", 100000);
                    if (!context.Validator.IsInRange(
                       PropertyNameHelper.GetPropertyDescriptor(sysOffset, nameof(sysOffset.SysScaleOffsetY)),
                       magY
                       ))
                    {
                        context.Logger2.LogOutOfRange(
                        Properties.Resources.NLM_EnvironmentSettings,
                        Properties.Resources.NLM_Environment,
                        Properties.Resources.NLM_SystemOffset,
                        Properties.Resources.NLM_ScaleY
                        );
                    }
                    sysOffset.SysScaleOffsetY = magY;
                }

                // SOffset=0
                {
                    var sOffset = context.InputData.GetInt32(sectionName, "SOffset", 0);
                    // The stored angle is ten times the input, and the range check uses the scaled
                    // value. For example, SOffset=5 gives 50 and SOffset=-3 gives -30.
                    var sysAngleOffset = sOffset * 10;
                    if (!context.Validator.IsInRange(
                       PropertyNameHelper.GetPropertyDescriptor(sysOffset, nameof(sysOffset.SysAngleOffset)),
                       sysAngleOffset
                       ))
                    {
                        context.Logger2.LogOutOfRange(
                        Properties.Resources.NLM_EnvironmentSettings,
                        Properties.Resources.NLM_Environment,
                        Properties.Resources.NLM_SystemOffset,
                        Properties.Resources.NLM_RotationOffset
                        );
                    }
                    sysOffset.SysAngleOffset = sysAngleOffset;
                }
                // XOffset=0
                {
                    // Unlike SOffset and Power, XOffset and YOffset are validated and stored
                    // without scaling.
                    var xOffset = context.InputData.GetInt32(sectionName, "XOffset", 0);
                    if (!context.Validator.IsInRange(
                      PropertyNameHelper.GetPropertyDescriptor(sysOffset, nameof(sysOffset.SysOffsetX)),
                      xOffset
                      ))
                    {
                        context.Logger2.LogOutOfRange(
                       Properties.Resources.NLM_EnvironmentSettings,
                       Properties.Resources.NLM_Environment,
                       Properties.Resources.NLM_SystemOffset,
                       Properties.Resources.NLM_XOffset
                       );
                    }
                    sysOffset.SysOffsetX = xOffset;
                }
                // YOffset=0
                {
                    var yOffset = context.InputData.GetInt32(sectionName, "YOffset", 0);
                    if (!context.Validator.IsInRange(
                      PropertyNameHelper.GetPropertyDescriptor(sysOffset, nameof(sysOffset.SysOffsetY)),
                      yOffset
                      ))
                    {
                        context.Logger2.LogOutOfRange(
                       Properties.Resources.NLM_EnvironmentSettings,
                       Properties.Resources.NLM_Environment,
                       Properties.Resources.NLM_SystemOffset,
                       Properties.Resources.NLM_YOffset
                       );
                    }
                    sysOffset.SysOffsetY = yOffset;
                }

                // Power=100
                {
                    // The default Power=100 becomes 1000 after the tenfold scaling on the next
                    // line. It is then validated and assigned as 1000.
                    var laserPower = context.InputData.GetInt32(sectionName, "Power", 100);
                    var laserPowerOffset = laserPower * 10;
                    if (!context.Validator.IsInRange(
                     PropertyNameHelper.GetPropertyDescriptor(sysOffset, nameof(sysOffset.LaserPowerOffset)),
                     laserPowerOffset
                     ))
                    {
                        context.Logger2.LogOutOfRange(
                       Properties.Resources.NLM_EnvironmentSettings,
                       Properties.Resources.NLM_Environment,
                       Properties.Resources.NLM_SystemOffset,
                       Properties.Resources.NLM_LaserPower
                       );
                    }
                    sysOffset.LaserPowerOffset = laserPowerOffset;
                }

                // Language=2 初めて電源をONした時、ヘルプを表示する
                if (context.InputData.TryGetInt32(sectionName, "Language", out _))
                {
                    // Presence-only, like the other not-converted keys. This log names only the
                    // setup-language item.
                    context.Logger2.LogNotConversionTarget(
                        Properties.Resources.NLM_ChooseSetupLanguage
                        );
                }
            }

            // Trig
            {
                // OneshotTime=40 シャッター開き時間
                {
                    // 40（端子台IN5に-5Vを入力した時、1秒）
                    var oneShotTimeOld = context.InputData.GetInt32(sectionName, "OneshotTime", 40);
                    // Multiplied by 100000 before validation and assignment. The default 40
                    // becomes 4000000, and 2 becomes 200000.
                    var oneShotTime = oneShotTimeOld * 100000;
                    if (!context.Validator.IsInRange(
                      PropertyNameHelper.GetPropertyDescriptor(ioSetting, nameof(ioSetting.OneShotTime)),
                      oneShotTime
                      ))
                    {
                        context.Logger2.LogOutOfRange(
                        Properties.Resources.NLM_EnvironmentSettings,
                        Properties.Resources.NLM_Communication_IOSettings,
                        Properties.Resources.NLM_InputOutput,
                        Properties.Resources.NLM_OneShotTime
                        );
                    }
                    // As with the offsets, the scaled value is stored whether or not the range
                    // check passed.
                    ioSetting.OneShotTime = oneShotTime;
                }

                // TwoTrig=1 軸切信号出力OUT6にトリガ警告信号を割り当てない
                {
                    // A missing key defaults to 0, which maps to EXISTENCE. Any value other than 0
                    // or 1 leaves DetectedTriggerWarningType as it was.
                    var twoTrig = context.InputData.GetInt32(sectionName, "TwoTrig", 0);
                    if (dictTriggerWarningType.ContainsKey(twoTrig))
                    {
                        ioSetting.DetectedTriggerWarningType = dictTriggerWarningType[twoTrig];
                    }
                    else
                    {
                        var notCoversionNames = new string[]
                       {
                            Properties.Resources.NLM_EnvironmentSettings,
                            Properties.Resources.NLM_Communication_IOSettings,
                            Properties.Resources.NLM_InputOutput,
                            Properties.Resources.NLM_OutputTriggerWarning
                       };
                        // The display names come from the IO setting's type and the
                        // DetectedTriggerWarningType property, so the log points at the target
                        // model and not at the source key.
                        var notCoversionPropNames = new string[]
                        {
                            PropertyNameHelper.ToDisplayName(ioSetting.GetType()),
                            PropertyNameHelper.GetDisplayName(()=> ioSetting.DetectedTriggerWarningType),
                        };
                        // The raw value and EXISTENCE are both passed to the log; nothing in this
                        // method assigns EXISTENCE to the property.
                        context.Logger2.Add(FileConversionLog.Create(
                                 FileConversionResults.InvalidValue,
                                 notCoversionNames,
                                 notCoversionPropNames,
                                 twoTrig,
                                 DetectedTriggerWarningType.EXISTENCE
                                 ));
                    }
                }
                // COutMode=0 35番コネクタのモード
                if (context.InputData.TryGetInt32(sectionName, "COutMode", out _))
                {
                    // Presence-only check for COutMode; the IO connector item is reported as not
                    // converted.
                    context.Logger2.LogNotConversionTarget(
                      Properties.Resources.NLM_EnvironmentSettings,
                      Properties.Resources.NLM_Communication_IOSettings,
                      Properties.Resources.NLM_IOConnectorNo35
                      );
                }
                // GuideLdSpeed=1 ガイドのスキャン速度
                if (context.InputData.TryGetInt32(sectionName, "GuideLdSpeed", out _))
                {
                    // Presence-only check for GuideLdSpeed, reported under the guide view items.
                    context.Logger2.LogNotConversionTarget(
                       Properties.Resources.NLM_GuideView,
                       Properties.Resources.NLM_ScanSpeed
                       );
                }

                //以下はカレンダー機能のプロパティだが、NLMではトリガタブに設定されているためこちらで設定する
                // WeekMode=0
                var weekMode = context.InputData.GetInt32(sectionName, "WeekMode", 0);
                // One WeekMode value sets two week properties from a single tuple. For example, 2
                // gives RefreshTimingType.Change with FirstWeekType.FIRST_THU_WEEK.
                if (dictWeekMode.ContainsKey(weekMode))
                {
                    week.RefreshTiming = dictWeekMode[weekMode].Item1;
                    week.FirstWeek = dictWeekMode[weekMode].Item2;
                }
                else
                {
                    // For an unknown WeekMode, RefreshTiming and FirstWeek are both left
                    // unchanged. The log names the calendar type and its Week property, and passes
                    // 0 after the raw value.
                    var notCoversionNames = new string[]
                             {
                            Properties.Resources.NLM_TriggerAndVariousSettings,
                            Properties.Resources.NLM_WeekSettings
                             };
                    var notCoversionPropNames = new string[]
                    {
                            PropertyNameHelper.ToDisplayName(calendar.GetType()),
                            PropertyNameHelper.GetDisplayName(()=> calendar.Week),
                    };
                    context.Logger2.Add(FileConversionLog.Create(
                             FileConversionResults.InvalidValue,
                             notCoversionNames,
                             notCoversionPropNames,
                             weekMode,
                             0
                             ));
                }
            }
        }

        /// <summary>
        /// Accepts only 0 and 1; every other TwoTrig value falls to the InvalidValue branch.
        /// </summary>
        private static readonly Dictionary<int, DetectedTriggerWarningType> dictTriggerWarningType
          = new Dictionary<int, DetectedTriggerWarningType>{
              {0, DetectedTriggerWarningType.EXISTENCE},
              {1, DetectedTriggerWarningType.NON_EXISTENCE},
          };

        /// <summary>
        /// Keys 0 to 3 combine two choices. Even keys give Change and odd keys give Work; keys 0
        /// and 1 use JAN_1ST_WEEK, and keys 2 and 3 use FIRST_THU_WEEK.
        /// </summary>
        private static readonly Dictionary<int, Tuple<RefreshTimingType, FirstWeekType>> dictWeekMode
          = new Dictionary<int, Tuple<RefreshTimingType, FirstWeekType>>{
              {0, Tuple.Create(RefreshTimingType.Change,FirstWeekType.JAN_1ST_WEEK)}, //次週へ切替（現在のカレンダー）
              {1, Tuple.Create(RefreshTimingType.Work,FirstWeekType.JAN_1ST_WEEK)}, //最終加工開始（現在のカレンダー）
              {2, Tuple.Create(RefreshTimingType.Change,FirstWeekType.FIRST_THU_WEEK)},　//次週へ切替（次週のカレンダー）
              {3, Tuple.Create(RefreshTimingType.Work,FirstWeekType.FIRST_THU_WEEK)} //最終加工開始（次週のカレンダー）
          };
    }
}
