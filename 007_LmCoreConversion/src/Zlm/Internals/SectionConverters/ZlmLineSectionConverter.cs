/*
 * Converts the Line section of a zlm input into trigger settings: the DT delay goes to the general
 * setting, and distance, speed and interval go to a flying setting that OnInitialize creates and
 * attaches to an individual marking file. OnConvert parses into ownerless temporary settings first
 * and copies values onto the real targets only when the whole section parses, so a bad entry never
 * leaves the targets half-updated.
 */
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
	// ※変換優先度
	//   個別装飾データが2コに別れているので、
	//   装飾単位なのに1つのファイルにあったころを基準に変えれば、2個になると片方をまだ変換出来ない可能性がある(あれば)。
	//
	// generalDelay		= 個別装飾への遅延は全体遅延設定へ

	internal class ZlmLineSectionConverter : ZlmSectionConverter
	{
		internal override int? InitializationPriority { get { return 3; } }
		internal override int? ConversionPriority { get { return 2; } }

		protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
		{
			var markingFile = targets.Owner as MarkingFile;
			if (markingFile != null)
			{
				// Stored in targets so OnConvert can fill it; owners that are not a MarkingFile
				// get no flying setting here.
				targets.Flying = new FlyingSetting(markingFile);
				markingFile.Add(targets.Flying);
			}
		}

		protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
		{
			// 全体遅延設定に追加される場合を見越してダミーを用意
			var tempGeneral = new GeneralSetting(null);
			// 流れてきた通りに入れる場合を見越して用意
			var tempFlying = new FlyingSetting(null);

			// Because of && short-circuiting, a failed flying parse skips OnConvertGeneral; either
			// failure falls to the else branch.
			if (OnConvertFlying(context, tempFlying) && OnConvertGeneral(context, tempGeneral))
			{
				// General may be null, in which case the parsed delay is discarded.
				var generalSetting = targets.General;
				if (generalSetting != null)
				{
					// 値は全体遅延設定へ
					generalSetting.TriggerDelayTime = tempGeneral.TriggerDelayTime;
				}

				var flyingSetting = targets.Flying as FlyingSetting;
				if (flyingSetting != null)
				{
					flyingSetting.WorkReferencePosition = tempFlying.WorkReferencePosition;
					flyingSetting.LineSpeed = tempFlying.LineSpeed;
					flyingSetting.MarkingInterval = tempFlying.MarkingInterval;
				}
			}
			else
			{
				// Earlier logs under the trigger-setting label, such as out-of-range notes, are
				// removed so the section reports one InvalidFormat entry named after the
				// GeneralSetting type.
				context.Logger2.RemoveLogs(Properties.Resources.ZLM_IndTriggerSetting);
				// LINE全体でエラー
				string[] targetNames = new string[] { Properties.Resources.ZLM_IndTriggerSetting };
				string[] names = new string[] { tempGeneral.GetType().ToDisplayName() };
				context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, targetNames, names, null, null));
			}
		}

		/// <summary>
		/// A missing DT entry succeeds without change; an unparsable one fails the whole section.
		/// Out-of-range values are logged but kept.
		/// </summary>
		bool OnConvertGeneral(FileConversionContext context, GeneralSetting general)
		{
			string section = "Line";
			if (context.InputData.HasEntry(section, "DT"))
			{
				int value;
				if (context.InputData.TryParse(section, "DT", out value))
				{
					var propertyDescriptor = PropertyNameHelper.GetPropertyDescriptor(general, nameof(general.TriggerDelayTime));
					if (!context.Validator.IsInRange(propertyDescriptor, value))
					{
						context.Logger2.LogOutOfRange(Properties.Resources.ZLM_IndTriggerSetting, Properties.Resources.ZLM_GeneralDelay);
					}

					general.TriggerDelayTime = value;
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Each optional entry must parse as int or the method returns false at once, skipping the
		/// remaining entries.
		/// </summary>
		bool OnConvertFlying(FileConversionContext context, FlyingSetting flying)
		{
			string section = "Line";
			if (context.InputData.HasEntry(section, "DL"))
			{
				int value;
				if (context.InputData.TryParse(section, "DL", out value))
				{
					int outValue;
					// DL is scaled by 10 before the range check, e.g. 25 becomes 250; a failed
					// multiplication fails the section.
					if (!TryMultiply(value, 10, out outValue))
						return false;

					var propertyDescriptor = PropertyNameHelper.GetPropertyDescriptor(flying, nameof(flying.WorkReferencePosition));
					if (!context.Validator.IsInRange(propertyDescriptor, outValue))
					{
						context.Logger2.LogOutOfRange(Properties.Resources.ZLM_IndTriggerSetting, Properties.Resources.ZLM_IndTriggerSettingDistance);
					}

					flying.WorkReferencePosition = outValue;
				}
				else
				{
					return false;
				}
			}
			if (context.InputData.HasEntry(section, "LS"))
			{
				int value;
				if (context.InputData.TryParse(section, "LS", out value))
				{

					// LS is stored without scaling.
					var propertyDescriptor = PropertyNameHelper.GetPropertyDescriptor(flying, nameof(flying.LineSpeed));
					if (!context.Validator.IsInRange(propertyDescriptor, value))
					{
						context.Logger2.LogOutOfRange(Properties.Resources.ZLM_IndTriggerSetting, Properties.Resources.ZLM_IndTriggerSettingSpeed);
					}

					flying.LineSpeed = value;
				}
				else
				{
					return false;
				}
			}
			if (context.InputData.HasEntry(section, "I"))
			{
				int value;
				if (context.InputData.TryParse(section, "I", out value))
				{
					int outValue;
					if (!TryMultiply(value, 100, out outValue))
						return false;

					var propertyDescriptor = PropertyNameHelper.GetPropertyDescriptor(flying, nameof(flying.MarkingInterval));
					if (!context.Validator.IsInRange(propertyDescriptor, outValue))
					{
						context.Logger2.LogOutOfRange(Properties.Resources.ZLM_IndTriggerSetting, Properties.Resources.ZLM_IndTriggerSettingInterval);
					}

					flying.MarkingInterval = outValue;
				}
				else
				{
					return false;
				}
			}
			if (context.InputData.HasEntry(section, "MW"))
			{
				int value;
				if (context.InputData.TryParse(section, "MW", out value))
				{
					// MW is only logged as unsupported along with its value; nothing is stored,
					// but a parse failure still fails the section.
					string[] targetNames = new string[] { Properties.Resources.ZLM_IndTriggerSetting, Properties.Resources.ZLM_IndTriggerSettingFlyingWait };
					context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, targetNames, null, value, null));
				}
				else
				{
					return false;
				}
			}
			if (context.InputData.HasEntry(section, "WA"))
			{
				int value;
				// WA is parsed only to validate it; the logged note names the area number, not the
				// value.
				if (context.InputData.TryParse(section, "WA", out value))
				{
					// データ格納場所が不明なので。ログの2項目目にAreaNoとしてダミーで表記していた文字列。
					context.Logger2.LogNotConversionTarget(Properties.Resources.ZLM_AreaNo);
				}
				else
				{
					return false;
				}
			}
			return true;
		}
	}
}
