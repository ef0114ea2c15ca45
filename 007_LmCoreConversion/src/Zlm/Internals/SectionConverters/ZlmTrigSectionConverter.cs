/*
 * Reads the flying-mark direction, trigger, encoder signal and encoder pulse from the "Trig" group
 * into a temporary CommonFlyingSetting, and copies them onto the RootFile's FlyingSetting only
 * when every read succeeds. OnInitialize creates and attaches the setting for a RootFile owner,
 * and OnConvert later updates it in place. The three static tables map raw integers to enum
 * values. An unmapped integer is logged as invalid and the field is left unassigned, while a
 * present but unparsable entry fails the whole section. On failure, earlier Trig logs are removed
 * and replaced by a single invalid-format entry.
 */
using System;
using System.Collections.Generic;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Conversion.Properties;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
	/// <summary>
	/// ZLMファイルのTRIGセクションを読み込み、Rootデータに変換します。
	/// </summary>
	internal class ZlmTrigSectionConverter : ZlmSectionConverter
	{
		// ランク照合はマーキングデータの外部データに格納されているが、Trigには「マーキング方向」等データが残っている
		// Trigはマーキングファイルの外部データに含まれている項目
		// マーキング方向、フライング開始トリガー、エンコーダ信号、エンコーダパルス
		private static readonly Dictionary<int, Tuple<FlyingModeOptions, FlyingDirectionOptions>> dictDirectionOptions = new Dictionary<int, Tuple<FlyingModeOptions, FlyingDirectionOptions>>()
		{
			{ 0x00, Tuple.Create(FlyingModeOptions.STILL, FlyingDirectionOptions.None) },
			{ 0x01, Tuple.Create(FlyingModeOptions.FLYING, FlyingDirectionOptions.None) },
			{ 0x02, Tuple.Create(FlyingModeOptions.FLYING, FlyingDirectionOptions.Forward) },
			{ 0x03, Tuple.Create(FlyingModeOptions.FLYING, FlyingDirectionOptions.Backward) },
			{ 0x04, Tuple.Create(FlyingModeOptions.FLYING, FlyingDirectionOptions.Bidirectional) },
		};
		/// <summary>
		/// TrigMode accepts only 0 and 1; EncodMode below likewise accepts only 0 and 1.
		/// </summary>
		private static readonly Dictionary<int, FlyingTriggerOptions> dictTriggerOptions = new Dictionary<int, FlyingTriggerOptions>()
		{
			{ 0x00, FlyingTriggerOptions.TRIGGER },
			{ 0x01, FlyingTriggerOptions.EQUAL_INTERVAL },
		};
		private static readonly Dictionary<int, EncoderSignalOptions> dictEncoderSignalOptions = new Dictionary<int, EncoderSignalOptions>()
		{
			{ 0x00, EncoderSignalOptions.INTERNAL },
			{ 0x01, EncoderSignalOptions.EXTERNAL },
		};

		internal override int? InitializationPriority => 2;
		internal override int? ConversionPriority => 1;

		protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
		{
			// No flying setting is created for an owner that is not a RootFile.
			if(targets.Owner is RootFile root)
			{
				targets.Flying = new CommonFlyingSetting(root);
				root.Add(targets.Flying);
			}
		}

		protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
		{
			var flying = new CommonFlyingSetting(null);     // 従来は変換に失敗した時に設定値が壊れないように、一時データに格納する

			if(OnConvertFlying(context, flying))
			{
				// The owner is checked again; its existing FlyingSetting receives the values field
				// by field and is not replaced.
				if(targets.Owner is RootFile file)
				{
					var model = file.FlyingSetting;

					model.Mode = flying.Mode;
					model.Direction = flying.Direction;
					model.Trigger = flying.Trigger;
					model.EncoderSignal = flying.EncoderSignal;
					model.EncoderPulse = flying.EncoderPulse;
				}
			}
			else
			{
				// Drops the per-item Trig logs so that only the invalid-format entry remains.
				context.Logger2.RemoveLogs(Resources.ZLM_TriggerSettings);          // Trig
				context.Logger2.Add(FileConversionLog.Create
				(
					FileConversionResults.InvalidFormat,
					new[] { Resources.ZLM_TriggerAndVariousSettings, Resources.ZLM_TriggerSettings },	// Trig
					new[] { PropertyNameHelper.ToDisplayName(flying.GetType()) },
					default(object),
					default(object)
				));
			}
		}

		private bool OnConvertFlying(FileConversionContext context, CommonFlyingSetting flying)
		{
			const string kGroupName = "Trig";		// マーキング方向はTrigセクションに存在する

			// Each key is optional: a missing key keeps the constructed value, while a present key
			// that cannot be parsed returns false.
			if(context.InputData.HasEntry(kGroupName, "MarkDir"))
			{
				if(context.InputData.TryParse(kGroupName, "MarkDir", out int value))
				{
					// Example: MarkDir 3 sets Mode FLYING and Direction Backward; 0 sets STILL
					// with no direction.
					if(dictDirectionOptions.ContainsKey(value))
					{
						flying.Mode = dictDirectionOptions[value].Item1;
						flying.Direction = dictDirectionOptions[value].Item2;
					}
					else				// アドレスが異常な場合は方向の影響が無い「未使用」に設定する
					{
						// The log shows the raw value and the enum default as the result, while
						// neither Mode nor Direction is assigned.
						context.Logger2.Add(FileConversionLog.Create
						(
							FileConversionResults.InvalidValue,
							new[] { Resources.ZLM_TriggerAndVariousSettings, Resources.ZLM_TriggerSettings, Resources.ZLM_AllRegistrationNumberCommonSettings, Resources.ZLM_FlyingDirectionName },
							new[] { PropertyNameHelper.ToDisplayName(flying.GetType()), PropertyNameHelper.GetDisplayName(() => flying.Direction) },
							value,
							default(FlyingDirectionOptions)
						));
					}
				}
				else return false;      // 読み込み失敗
			}

			if(context.InputData.HasEntry(kGroupName, "TrigMode"))
			{
				if(context.InputData.TryParse(kGroupName, "TrigMode", out int value))
				{
					if(dictTriggerOptions.ContainsKey(value))
					{
						flying.Trigger = dictTriggerOptions[value];
					}
					else				// アドレスが異常な場合はトリガーが無い「エラー時自動開始／停止」に設定する
					{
						// As with direction, an unknown trigger value is logged with the enum
						// default and Trigger stays unassigned.
						context.Logger2.Add(FileConversionLog.Create
						(
							FileConversionResults.InvalidValue,
							new[] { Resources.ZLM_TriggerAndVariousSettings, Resources.ZLM_TriggerSettings, Resources.ZLM_AllRegistrationNumberCommonSettings, Resources.ZLM_Trigger },
							new[] { PropertyNameHelper.ToDisplayName(flying.GetType()), PropertyNameHelper.GetDisplayName(() => flying.Trigger) },
							value,
							default(FlyingTriggerOptions)
						));
					}
				}
				else return false;      // 読み込み失敗
			}

			if(context.InputData.HasEntry(kGroupName, "EncodMode"))
			{
				if(context.InputData.TryParse(kGroupName, "EncodMode", out int value))
				{
					if(dictEncoderSignalOptions.ContainsKey(value))
					{
						flying.EncoderSignal = dictEncoderSignalOptions[value];
					}
					else			// アドレスが異常な場合は エンコーダ信号無しの「フェーズ信号」に設定する
					{
						// An unknown encoder signal is logged the same way, and EncoderSignal
						// stays unassigned.
						context.Logger2.Add(FileConversionLog.Create
						(
							FileConversionResults.InvalidValue,
							new[] { Resources.ZLM_TriggerAndVariousSettings, Resources.ZLM_TriggerSettings, Resources.ZLM_AllRegistrationNumberCommonSettings, Resources.ZLM_EncoderSignal },
							new[] { PropertyNameHelper.ToDisplayName(flying.GetType()), PropertyNameHelper.GetDisplayName(() => flying.EncoderSignal) },
							value,
							default(EncoderSignalOptions)
						));
					}
				}
				else return false;      // 読み込み失敗
			}

			if(context.InputData.HasEntry(kGroupName, "EncodPulse"))
			{
				if(context.InputData.TryParse(kGroupName, "EncodPulse", out int value))
				{
					// The pulse is scaled by 10, e.g. 25 becomes 250; a failed multiply fails the
					// section, and an out-of-range result is logged but still stored.
					if(TryMultiply(value, 10, out int pulse) == false) return false;

					var pd = PropertyNameHelper.GetPropertyDescriptor(flying, nameof(flying.EncoderPulse));
					if(context.Validator.IsInRange(pd, pulse) == false)
					{
						context.Logger2.LogOutOfRange
						(
							Resources.ZLM_TriggerAndVariousSettings,
							Resources.ZLM_TriggerSettings,
							Resources.ZLM_AllRegistrationNumberCommonSettings,
							Resources.ZLM_EncoderPulse
						);
					}

					flying.EncoderPulse = pulse;
				}
				else return false;      // 読み込み失敗
			}

			// Reaching here means every present entry parsed, even if some values were logged as
			// invalid or out of range.
			return true;
		}
	}
}
