/*
 * Reads the "AllCondition" section of an NLM input into the file's general settings and its object
 * group. OnInitialize creates the GeneralSetting, adds it to the owning MarkingFile and selects
 * external-sensor autofocus when the context asks for it. OnConvert then relies on that
 * targets.General instance being set. Each value is read with a fallback, scaled where the file
 * uses coarser units, and range-checked. An out-of-range value is logged but still assigned; an
 * invalid flag or kerning key is logged and replaced by a default.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.Conversion.Properties;
using LmCore.Conversion.Utilities;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
	internal class NlmAllConditionSectionConverter : NlmSectionConverter
	{
		// 座標取得は一つのセクションからだけで、初期化の中で、AutoFocusをするので。
		// Y取得はNLMFile初期化の直後にしたい。
		// Converterで個別にやらずにConvert時に一括してやりたかったんだけど、
		// 格納先のオブジェクトが種類別に分かれてしまったので、
		// こういう形式にした。

		/// <summary>
		/// 初期化の実行優先度を取得します。
		/// </summary>
		internal override int? InitializationPriority => 2;

		/// <summary>
		/// 読み込みの実行優先度を取得します。
		/// </summary>
		internal override int? ConversionPriority => 3;

		/// <summary>
		/// 旧OlmとNlmにおけるTextKerningのディクショナリ。
		/// </summary>
		private readonly Dictionary<int, TextKerning> dictTextKerning =
			new Dictionary<int, TextKerning>
		{
			{ 0, TextKerning.Level1 },
			{ 1, TextKerning.Level2 },
			{ 2, TextKerning.Level3 }
		};

		/// <summary>
		/// 初期化時の読み込みを実行します。
		/// </summary>
		protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
		{
			// GeneralSetting is created and attached only when the owner is a MarkingFile, and
			// OnConvert later reads it from targets.General.
			var markingFile = targets.Owner as MarkingFile;
			if (markingFile != null)
			{
				targets.General = new GeneralSetting(markingFile) { IsFormerOffsetSpecEnabled = true };
				markingFile.Add(targets.General);
			}

			// 属性が妥当かどうかのチェックは略。

			// 外部センサ接続をするかどうか。

			if (context.UseExternalSensor)
			{
				targets.General.AutoFocus = (int)AutoFocusType.ExternalSensor;
			}
		}

		/// <summary>
		/// 読み込みを実行します。
		/// </summary>
		protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
		{
			// Both steps read from the same section; the general settings come first, then the
			// group's repeat values.
			OnConvertGeneralSetting(context, targets.General);

			OnConvertObjectGroup(context, targets.Group);
		}

		/// <summary>
		/// グループオブジェクトの読み込みを行います。
		/// </summary>
		private void OnConvertObjectGroup(FileConversionContext context, ObjectGroup group)
		{
			var sectionName = "AllCondition";

			// 繰り返し回数など
			var over = context.InputData.GetInt32(sectionName, "R", group.OverWritingNumOfTimes);
			// A value outside the property's range is only logged and is still stored below.
			if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(group, nameof(group.OverWritingNumOfTimes)), over) == false)
				context.Logger2.LogOutOfRange(Resources.NLM_General, Resources.NLM_GeneralOverwritingNum);
			group.OverWritingNumOfTimes = over;

			// The file stores the interval in units of 100, so T=5 becomes 500. The fallback is
			// the current value divided by 100, so a missing key keeps it, rounded down to a
			// multiple of 100 (250 becomes 200).
			var overIntervalRead = context.InputData.GetInt32(sectionName, "T", group.OverWritingIntervalTime / 100);
			var overInterval = overIntervalRead * 100;
			if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(group, nameof(group.OverWritingIntervalTime)), overInterval) == false)
				context.Logger2.LogOutOfRange(Resources.NLM_General, Resources.NLM_GeneralOverwritingInterval);
			group.OverWritingIntervalTime = overInterval;
		}

		/// <summary>
		/// 全般の読み込みを行います。
		/// </summary>
		private void OnConvertGeneralSetting(FileConversionContext context, GeneralSetting general)
		{
			var sectionName = "AllCondition";

			// 上下反転。
			var mirrorV = context.InputData.GetInt32(sectionName, "MX", 0);

			// Only a boolean value is accepted here; anything else, such as 2, is logged with the
			// value read and the fallback 0, and then replaced by 0.
			if (context.Validator.IsBoolean(mirrorV) == false)
			{
				context.Logger2.Add(FileConversionLog.Create(
					FileConversionResults.InvalidValue,
					new[] { Resources.NLM_General, Resources.NLM_GeneralFlipV },
					new[] { PropertyNameHelper.ToDisplayName(general.GetType()), PropertyNameHelper.GetCategoryName<bool>(() => general.FlipVertical), PropertyNameHelper.GetDisplayName<bool>(() => general.FlipVertical) },
					mirrorV,
					0));
				mirrorV = 0;
			}
			// Only 1 sets the flag; 0, including the substituted fallback, clears it.
			general.FlipVertical = (mirrorV == 1);

			// 左右反転。
			var mirrorH = context.InputData.GetInt32(sectionName, "MY", 0);
			if (context.Validator.IsBoolean(mirrorH) == false)
			{
				context.Logger2.Add(FileConversionLog.Create(
					FileConversionResults.InvalidValue,
					new[] { Resources.NLM_General, Resources.NLM_GeneralFlipH },
					new[] { PropertyNameHelper.ToDisplayName(general.GetType()), PropertyNameHelper.GetCategoryName<bool>(() => general.FlipHorizontal), PropertyNameHelper.GetDisplayName<bool>(() => general.FlipHorizontal) },
					mirrorH,
					0));
				mirrorH = 0;
			}
			general.FlipHorizontal = (mirrorH == 1);

			// 回転。

			var rotationInDegree = context.InputData.GetInt32(sectionName, "S", general.RotateOffset / 10);
			// The file holds whole degrees while RotateOffset is in tenths, so S=90 becomes 900;
			// the fallback is divided by 10 in the same way.
			var rotation = rotationInDegree * 10;
			if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(general, nameof(general.RotateOffset)), rotation) == false)
				context.Logger2.LogOutOfRange(Resources.NLM_General, Resources.NLM_RotationOffset);
			general.RotateOffset = rotation;

			// オフセット。

			var offsetX = context.InputData.GetInt32(sectionName, "X", general.XOffset);
			if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(general, nameof(general.XOffset)), offsetX) == false)
				context.Logger2.LogOutOfRange(Resources.NLM_General, Resources.NLM_XOffset);
			general.XOffset = offsetX;

			var offsetY = context.InputData.GetInt32(sectionName, "Y", general.YOffset);
			if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(general, nameof(general.YOffset)), offsetY) == false)
				context.Logger2.LogOutOfRange(Resources.NLM_General, Resources.NLM_YOffset);
			general.YOffset = offsetY;

			// テキストの詰め方。

			var tempKerning = TextKerning.Level3;
			// The default key is found by looking up Level3 in the table, which gives 2.
			var defaultKerningKey = dictTextKerning.First(i => i.Value == TextKerning.Level3).Key;
			var kerningKey = context.InputData.GetInt32(sectionName, "P", defaultKerningKey);
			// An unknown key, such as 5, falls back to Level3, and the log records both the key
			// read and the replacement.
			if (dictTextKerning.TryGetValue(kerningKey, out tempKerning) == false)
			{
				tempKerning = TextKerning.Level3;
				context.Logger2.Add(FileConversionLog.Create(
					FileConversionResults.InvalidValue,
					new[] { Resources.NLM_General, Resources.NLM_Kerning },
					new[] { PropertyNameHelper.ToDisplayName(general.GetType()), PropertyNameHelper.GetCategoryName<TextKerning>(() => general.FormerTextKerning), PropertyNameHelper.GetDisplayName<TextKerning>(() => general.FormerTextKerning) },
					kerningKey,
					tempKerning));
			}
			// 後方互換用プロパティ。
			general.FormerTextKerning = tempKerning;
		}
	}
}
