/*
 * Converts the "Trig" section into a common flying setting attached to a root file, in two phases.
 * OnInitialize creates a CommonFlyingSetting for the root file, stores it in targets.Flying and
 * adds it to the root. OnConvert later reads the flying setting back through
 * rootFile.FlyingSetting and fills its mode, direction, trigger, encoder signal and encoder pulse.
 * Both phases do nothing when targets.Owner is not a RootFile. Table lookups leave a property
 * unchanged and log InvalidValue on an unknown key. The encoder pulse is scaled, range-checked and
 * then written whatever the check says.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using System;
using System.Collections.Generic;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
    internal class NlmTrigSectionConverter : NlmSectionConverter
    {
        /// <summary>
        /// Unlike the System and UserCom converters, this one has an initialization priority, so
        /// OnInitialize is meant to run.
        /// </summary>
        internal override int? InitializationPriority => 1;
        internal override int? ConversionPriority => 1;

        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            //NLMでの「トリガタブ」は、EVかRootで異なる。
            //Root.Flyingを新規作成し、ルートファイルに追加する。
            if (targets.Owner is RootFile rootFile)
            {
                // The root file is passed to the constructor, and the setting is also added to the
                // root. OnConvert reads the setting through rootFile.FlyingSetting and not through
                // targets.Flying, so it depends on this step having run first.
                targets.Flying = new CommonFlyingSetting(rootFile);
                rootFile.Add(targets.Flying);
            }
        }

        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // Owners that are not a RootFile are skipped entirely, and none of the Trig keys are
            // read for them.
            if (targets.Owner is RootFile rootFile)
            {
                // フライング設定
                var flying = rootFile.FlyingSetting;

                var sectionName = "Trig";

                //----------
                // Trug.MarkDir 左記の引数で定義されたフライングマーキング
                //----------

                // MarkDir=0 フライング
                var markDir = context.InputData.GetInt32(sectionName, "MarkDir", 0);

                // Mode 常駐、残らず、全て
                // Direction 順方向、逆方向1、逆方向２
                if (dictDirectionOptions.ContainsKey(markDir))
                {
                    // MarkDir picks mode and direction together. 0 gives FLYING with Forward, and
                    // 1 to 4 give Retour with Forward, First, Middle or Last in that order.
                    flying.Mode = dictDirectionOptions[markDir].Item1;
                    flying.Direction = dictDirectionOptions[markDir].Item2;
                }
                else
                {
                    // For an unknown MarkDir, both Mode and Direction keep their current values.
                    // The log names the Direction property and passes the raw value followed by
                    // Forward.
                    var notCoversionNames = new string[]
                   {
                    Properties.Resources.NLM_TriggerAndVariousSettings,
                    Properties.Resources.NLM_TriggerSettings,
                    Properties.Resources.NLM_AllRegistrationNumberCommonSettings,
                    Properties.Resources.NLM_FlyingDirectionName,
                   };
                    var notCoversionPropNames = new string[]
                    {
                        PropertyNameHelper.ToDisplayName(flying.GetType()),
                        PropertyNameHelper.GetDisplayName(()=> flying.Direction)
                    };
                    context.Logger2.Add(FileConversionLog.Create(
                             FileConversionResults.InvalidValue,
                             notCoversionNames,
                             notCoversionPropNames,
                             markDir,
                             FlyingDirectionOptions.Forward
                             ));
                }


                //----------
                // Trug.MarkingTiming マーキングのタイミング指定
                //----------

                // TrigMode=1
                var trigMode = context.InputData.GetInt32(sectionName, "TrigMode", 0);
                // A missing TrigMode defaults to 0, which maps to TRIGGER; 1 maps to
                // EQUAL_INTERVAL.
                if (dictTriggerOptions.ContainsKey(trigMode))
                {
                    flying.Trigger = dictTriggerOptions[trigMode];
                }
                else
                {
                    // Any other TrigMode leaves Trigger unchanged and logs the raw value together
                    // with TRIGGER.
                    var notCoversionNames = new string[]
                   {
                    Properties.Resources.NLM_TriggerAndVariousSettings,
                    Properties.Resources.NLM_TriggerSettings,
                    Properties.Resources.NLM_AllRegistrationNumberCommonSettings,
                    Properties.Resources.NLM_Trigger,
                   };
                    var notCoversionPropNames = new string[]
                    {
                        PropertyNameHelper.ToDisplayName(flying.GetType()),
                        PropertyNameHelper.GetDisplayName(()=> flying.Trigger)
                    };
                    context.Logger2.Add(FileConversionLog.Create(
                             FileConversionResults.InvalidValue,
                             notCoversionNames,
                             notCoversionPropNames,
                             trigMode,
                             FlyingTriggerOptions.TRIGGER
                             ));
                }

                // EncodMode=0
                var encodMode = context.InputData.GetInt32(sectionName, "EncodMode", 0);
                // EncodMode 0 maps to EXTERNAL and 1 to INTERNAL. Any other value keeps the
                // current EncoderSignal and is logged with EXTERNAL.
                if (dictEncoderSignals.ContainsKey(encodMode))
                {
                    flying.EncoderSignal = dictEncoderSignals[encodMode];
                }
                else
                {
                    var notCoversionNames = new string[]
                   {
                    Properties.Resources.NLM_TriggerAndVariousSettings,
                    Properties.Resources.NLM_TriggerSettings,
                    Properties.Resources.NLM_AllRegistrationNumberCommonSettings,
                    Properties.Resources.NLM_EncoderSignal,
                   };
                    var notCoversionPropNames = new string[]
                    {
                        PropertyNameHelper.ToDisplayName(flying.GetType()),
                        PropertyNameHelper.GetDisplayName(()=> flying.EncoderSignal)
                    };
                    context.Logger2.Add(FileConversionLog.Create(
                             FileConversionResults.InvalidValue,
                             notCoversionNames,
                             notCoversionPropNames,
                             encodMode,
                             EncoderSignalOptions.EXTERNAL
                             ));

                }

                //----------
                //             Miscellaneous
                //----------

                // EncodPulse=10000
                {
                    var encodPulseOld = context.InputData.GetInt32(sectionName, "EncodPulse", 10000);
                    // Scaled by ten before the range check, so the default 10000 becomes 100000.
                    var encodPulse = encodPulseOld * 10;
                    if (!context.Validator.IsInRange(
                        PropertyNameHelper.GetPropertyDescriptor(flying, nameof(flying.EncoderPulse)),
                        encodPulse
                        ))
                    {
                        var notCoversionNames = new string[]
                            {
                            Properties.Resources.NLM_TriggerAndVariousSettings,
                            Properties.Resources.NLM_TriggerSettings,
                            Properties.Resources.NLM_AllRegistrationNumberCommonSettings,
                            Properties.Resources.NLM_EncoderPulse,
                            };
                        // Unlike the lookup failures above, this uses LogOutOfRange with only the
                        // four screen-path names and no property names.
                        context.Logger2.LogOutOfRange(notCoversionNames);
                    }
                    // Written even when the check failed, so an out-of-range pulse is still stored
                    // scaled.
                    flying.EncoderPulse = encodPulse;
                }
            }
        }

        /// <summary>
        /// Each key yields a mode and a direction as a pair; only keys 0 to 4 are accepted.
        /// </summary>
        private static readonly Dictionary<int, Tuple<FlyingModeOptions, FlyingDirectionOptions>> dictDirectionOptions
           = new Dictionary<int, Tuple<FlyingModeOptions, FlyingDirectionOptions>>{
                    {0,  Tuple.Create(FlyingModeOptions.FLYING,FlyingDirectionOptions.Forward)},
                    {1,  Tuple.Create(FlyingModeOptions.Retour,FlyingDirectionOptions.Forward)},
                    {2,  Tuple.Create(FlyingModeOptions.Retour,FlyingDirectionOptions.First)},
                    {3,  Tuple.Create(FlyingModeOptions.Retour,FlyingDirectionOptions.Middle)},
                    {4,  Tuple.Create(FlyingModeOptions.Retour,FlyingDirectionOptions.Last)},
           };

        /// <summary>
        /// Two trigger choices only; TrigMode values other than 0 and 1 are logged.
        /// </summary>
        private static readonly Dictionary<int, FlyingTriggerOptions> dictTriggerOptions
            = new Dictionary<int, FlyingTriggerOptions> {
                    {0, FlyingTriggerOptions.TRIGGER },
                    {1, FlyingTriggerOptions.EQUAL_INTERVAL}
            };

        /// <summary>
        /// Two encoder sources only; EncodMode values other than 0 and 1 are logged.
        /// </summary>
        private static readonly Dictionary<int, EncoderSignalOptions> dictEncoderSignals
           = new Dictionary<int, EncoderSignalOptions> {
                    {0, EncoderSignalOptions.EXTERNAL },
                    {1, EncoderSignalOptions.INTERNAL}
           };
    }
}
