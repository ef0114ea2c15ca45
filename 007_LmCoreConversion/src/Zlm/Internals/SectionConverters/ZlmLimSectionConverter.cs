/*
 * Converts the LIM sections of a zlm input into expiry settings for either an individual marking
 * file or the common root file. OnInitialize runs first: it builds one setting per LIM section
 * whose id is in LimSectionIds and logs the others, then adds one setting to the owner for every
 * defined id, filling gaps with defaults. OnConvert later walks the collected settings, moves each
 * ID into its individual or common range, and reads the L, M and F entries through
 * OnConvertExpiry. The oldFunctionName field carries the log label from OnConvert into
 * OnConvertExpiry.
 */
using System;
using System.Linq;

using LmCore.MarkingData;
using LmCore.Utility;

using LmData.Properties;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
	// ※変換優先度
	//   ロードされた個別装飾.times/共通装飾.timesをメモりに配置して待機させておきたい(変えるならここ)。
	//   どちらのSettingを変えるかはここで動的に判断
	//   なので、メモり上から作られるMarkingFileの変換が終わってから変換されたら、コモンにそれが読み込まれない。

	internal class ZlmLimSectionConverter : ZlmSectionConverter
	{
		internal override int? InitializationPriority { get { return 3; } }
		internal override int? ConversionPriority { get { return 2; } }

		protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
		{
			var markingFile = targets.Owner as MarkingFile;
			if (markingFile != null)
			{
				foreach (var section in context.InputData.FindSections(@"^LIM\d+$"))
				{
					var oldId = ConvertToId("LIM", section);
					var expiry = new FunctionLimitDateSetting(markingFile);

					// An unknown id is only logged as InvalidFormat; the expiry built for it is
					// dropped and never added to the owner.
					if (!ZlmFileDefinitions.LimSectionIds.Contains(oldId))
					{
						int oldLimId = GetDisplayOldLimId(oldId, targets.Owner is RootFile);
						string[] oldFunctionNames = new string[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_Expiry, oldLimId) };
						string[] names = new string[] { FileConversionLogFormatter.FormatIndexedName(expiry) };
						context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, oldFunctionNames, names, null, null));
					}
					else
					{
						targets.Expiries.Add(oldId, expiry);
					}
				}
			}

			var rootFile = targets.Owner as RootFile;
			if (rootFile != null)
			{
				foreach (var section in context.InputData.FindSections(@"^LIM\d+$"))
				{
					var oldId = ConvertToId("LIM", section);
					var expiry = new FunctionLimitDateSetting(rootFile);

					if (!ZlmFileDefinitions.LimSectionIds.Contains(oldId))
					{
						int oldLimId = GetDisplayOldLimId(oldId, targets.Owner is RootFile);
						string[] oldFunctionNames = new string[] { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.ZLM_CommonExpiry, oldLimId) };
						string[] names = new string[] { FileConversionLogFormatter.FormatIndexedName(expiry) };
						context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, oldFunctionNames, names, null, null));
					}
					else
					{
						targets.Expiries.Add(oldId, expiry);
					}
				}
			}
			// Every defined id gets exactly one setting on the owner, even when the input lacks
			// its section; those gaps get CreateDefaultExpiry values and are never touched by
			// OnConvert, which only iterates targets.Expiries.
			foreach (var oldId in ZlmFileDefinitions.LimSectionIds)
			{
				var expiry = targets.Expiries.ContainsKey(oldId) ? targets.Expiries[oldId] : CreateDefaultExpiry(oldId, targets.Owner);
				targets.Owner.Add(expiry);
			}
		}

		protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
		{
			foreach (var item in targets.Expiries)
			{
				int oldId = item.Key;
				var expiry = item.Value;

				string oldFunctionNameFormat = string.Empty; // ログ用	"装飾有効期限設定{0}"or"共通装飾有効期限設定{0}"
				// keepId holds the raw section id for OnConvertExpiry's key lookup, because oldId
				// is overwritten below with the number shown in log text.
				int keepId = oldId; // 入れ替え前を覚えておく

				// names is built from expiry.ID before that ID is moved into the individual or
				// common range below.
				string[] names = new string[] { FileConversionLogFormatter.FormatIndexedName(expiry, expiry.ID) };

				if (targets.Owner is MarkingFile)
				{
					// 個別装飾
					oldFunctionNameFormat = Properties.Resources.ZLM_Expiry;
					// Example: section id 2 gets ID IndvidualLimitDateIDMin + 2 here and is shown
					// as 3 in logs.
					expiry.ID = Constants.Default.IndvidualLimitDateIDMin + oldId;      // 個別装飾の保存場所に入れる
					oldId = GetDisplayOldLimId(oldId, false); // ログ用にIDをzlmと同じにする
					oldFunctionName = FileConversionLogFormatter.FormatIndexedName(oldFunctionNameFormat, oldId); // ログ用
				}
				else if (targets.Owner is RootFile)
				{
					// 共通装飾：Dataの共通装飾保存場所に入れる
					oldFunctionNameFormat = Properties.Resources.ZLM_CommonExpiry;
					expiry.ID = Constants.Default.CommonLimitDateIDMin + oldId;
					oldId = GetDisplayOldLimId(oldId, true); // ログ用にIDをzlmと同じにする
					oldFunctionName = FileConversionLogFormatter.FormatIndexedName(oldFunctionNameFormat, oldId); // ログ用
					// Only common expiries get a HandlingChanged entry, and it is recorded before
					// parsing.
					var ret = FileConversionLog.Create(FileConversionResults.HandlingChanged, new string[] { oldFunctionName }, names, null, null);
					context.Logger2.Add(ret);
				}
				// On failure, entries logged under this expiry's label are removed first, so the
				// InvalidFormat entry replaces them.
				if (!OnConvertExpiry(context, expiry, keepId))
				{
					// 変換失敗
					context.Logger2.RemoveLogs(FileConversionLogFormatter.FormatIndexedName(oldFunctionNameFormat, oldId));
					context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new string[] { oldFunctionName }, names, null, null));
					continue;
				}
			}
		}

		/// <summary>
		/// Each of L, M and F is optional: a missing entry leaves the setting's current value. A
		/// present entry that does not parse as int returns false at once, so later entries are not
		/// read, while values already assigned stay on the setting.
		/// </summary>
		bool OnConvertExpiry(FileConversionContext context, FunctionLimitDateSetting expiry, int id)
		{
			var key = ConvertToKey("LIM", id);

			if (context.InputData.HasEntry(key, "L"))
			{
				int limit;
				if (context.InputData.TryParse(key, "L", out limit))
				{
					var propertyDescriptor = PropertyNameHelper.GetPropertyDescriptor(expiry, nameof(expiry.Limit));
					// An out-of-range limit is logged but still assigned as read.
					if (!context.Validator.IsInRange(propertyDescriptor, limit))
					{
						context.Logger2.LogOutOfRange(oldFunctionName, Properties.Resources.ZLM_ExpiryLimit);
					}

					expiry.Limit = limit;
				}
				else
				{
					return false;
				}
			}

			if (context.InputData.HasEntry(key, "M"))
			{
				int dateUnitType;
				if (context.InputData.TryParse(key, "M", out dateUnitType))
				{
					// An undefined unit is logged as InvalidValue and replaced with DAY, so
					// conversion continues.
					if (!context.Validator.IsEnumDefined(typeof(DateType), (byte)dateUnitType))
					{
						string[] oldFcuntionNames = new string[] { oldFunctionName, Properties.Resources.ZLM_ExpiryUnit };
						var oldFunctionCategoryName = PropertyNameHelper.GetCategoryName(() => expiry.DateUnitType);
						var oldFunctionDisplayName = PropertyNameHelper.GetDisplayName(() => expiry.DateUnitType);
						string[] propertyNames = new string[] { FileConversionLogFormatter.FormatIndexedName(expiry, expiry.ID), oldFunctionCategoryName, oldFunctionDisplayName };
						var logger = FileConversionLog.Create(FileConversionResults.InvalidValue, oldFcuntionNames, propertyNames, dateUnitType, DateType.DAY);
						context.Logger2.Add(logger);
						dateUnitType = (int)DateType.DAY;
					}

					expiry.DateUnitType = (DateType)(byte)dateUnitType;
				}
				else
				{
					return false;
				}
			}

			if (context.InputData.HasEntry(key, "F"))
			{
				int isIncludeToday;
				if (context.InputData.TryParse(key, "F", out isIncludeToday))
				{
					// A non-boolean value is logged and forced to 0; afterwards only 1 maps to
					// true.
					if (!context.Validator.IsBoolean(isIncludeToday))
					{
						int outValue = 0;
						string[] oldFcuntionNames = new string[] { oldFunctionName, Properties.Resources.ZLM_ExpiryIncToday };
						var oldFunctionCategoryName = PropertyNameHelper.GetCategoryName(() => expiry.IsIncludeToday);
						var oldFunctionDisplayName = PropertyNameHelper.GetDisplayName(() => expiry.IsIncludeToday);
						string[] propertyNames = new string[] { FileConversionLogFormatter.FormatIndexedName(expiry, expiry.ID), oldFunctionCategoryName, oldFunctionDisplayName };
						var logger = FileConversionLog.Create(FileConversionResults.InvalidValue, oldFcuntionNames, propertyNames, isIncludeToday, outValue);
						context.Logger2.Add(logger);
						isIncludeToday = outValue;
					}

					expiry.IsIncludeToday = isIncludeToday == 1;
				}
				else
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Defaults are limit 1, unit DAY, today included. The ID is offset into the individual or
		/// common range by owner type; other owners keep the constructor's ID.
		/// </summary>
		FunctionLimitDateSetting CreateDefaultExpiry(int id, MarkingDataBase data)
		{
			var outData = new FunctionLimitDateSetting(data);

			if (data is MarkingFile)
			{
				outData.ID = Constants.Default.IndvidualLimitDateIDMin + id;
			}
			else if (data is RootFile)
			{
				outData.ID = Constants.Default.CommonLimitDateIDMin + id;
			}

			outData.Limit = 1;
			outData.DateUnitType = DateType.DAY;
			outData.IsIncludeToday = true;

			return outData;
		}

		/// <summary>
		/// Turns a zero-based section id into the number shown in logs; common ids are also shifted
		/// past all defined individual ids. Example with three defined ids: id 0 shows as 1
		/// individually and as 4 in common.
		/// </summary>
		int GetDisplayOldLimId(int id, bool isCommon)
		{
			if (!isCommon)
			{
				return id + 1;
			}
			else
			{
				return id + ZlmFileDefinitions.LimSectionIds.Count() + 1;
			}
		}

		/// <summary>
		/// Set per item in OnConvert before OnConvertExpiry runs, which uses it as the label for
		/// out-of-range and invalid-value log entries.
		/// </summary>
		private string oldFunctionName = string.Empty; // ログ用
	}
}
