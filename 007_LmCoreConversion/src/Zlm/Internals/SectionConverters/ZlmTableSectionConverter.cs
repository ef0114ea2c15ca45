/*
 * Reads the rank-matching and external-offset entries of the "Table" group into temporary
 * FunctionRankSetting and ExternalOffsetSetting objects, and copies them onto the file's real
 * settings only when both reads succeed. OnInitialize creates the real settings and attaches them
 * to a MarkingFile owner. OnConvert later fills them through targets.Rank and targets.External, so
 * it depends on OnInitialize having set them. A single "Mode" integer feeds both parts: its low
 * byte selects the parallel input width and its second byte selects the external offset usage. On
 * failure, earlier logs for both areas are replaced by one invalid-format entry each.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Conversion.Properties;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
	/// <summary>
	/// ZLMファイルのTABLEセクションを読み込み、Rootデータに変換します。
	/// </summary>
	internal class ZlmTableSectionConverter : ZlmSectionConverter
	{
		internal override int? InitializationPriority => 3;
		internal override int? ConversionPriority => 2;

		protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
		{
			// Settings are created only for a MarkingFile owner; for any other owner targets.Rank
			// and targets.External are not set here, yet the apply step in OnConvert writes
			// through them.
			if(targets.Owner is MarkingFile file)
			{
				targets.Rank = new FunctionRankSetting(file);
				targets.External = new ExternalOffsetSetting(file);
				file.Add(targets.Rank);
				file.Add(targets.External);
			}
		}
		protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
		{
			var rank = new FunctionRankSetting(null);       // 従来は変換に失敗した時に設定値が壊れないように、一時データに格納する
			var ext = new ExternalOffsetSetting(null);      // 従来は変換に失敗した時に設定値が壊れないように、一時データに格納する

			// The && short-circuits, so a failed rank read skips the external offset read
			// entirely, and neither target is touched.
			if(OnConvertRank(context, rank) && OnConvertExternalOffset(context, ext))
			{
				ApplyConvertedRank(rank, targets.Rank);
				ApplyConvertedExternal(ext, targets.External);
			}
			else
			{
				// Removes the per-item logs already written under both names, so only the two
				// invalid-format entries below describe this section.
				context.Logger2.RemoveLogs(Resources.ZLM_Rank);                                        // ランク照合データ
				context.Logger2.RemoveLogs(Resources.ZLM_ExtOffset);                                   // 外部オフセットの調整設定

				context.Logger2.Add(FileConversionLog.Create
				(
					FileConversionResults.InvalidFormat,
					new[] { Resources.ZLM_Rank },
					new[] { PropertyNameHelper.ToDisplayName(rank.GetType()) },
					default(object),
					default(object)
				));

				context.Logger2.Add(FileConversionLog.Create
				(
					FileConversionResults.InvalidFormat,
					new[] { Resources.ZLM_ExtOffset },
					new[] { PropertyNameHelper.ToDisplayName(ext.GetType()) },
					default(object),
					default(object)
				));
			}
		}

		/// <summary>
		/// ランク照合データに関連するデータのコンバートを行います。
		/// </summary>
		private bool OnConvertRank(FileConversionContext context, FunctionRankSetting rank)
		{
			const string kGroupName = "Table";      // ランク照合設定はTABLEセクションに保存されているらしい

			if(context.InputData.HasEntry(kGroupName, "Mode"))
			{
				if(context.InputData.TryParse(kGroupName, "Mode", out int value) == false) return false;

				// Example: Mode 0x0104 has low byte 0x04, giving FOUR_BITS; the upper byte 0x01 is
				// read separately by OnConvertExternalOffset.
				int mode = (value >> 0) & 0xff;     // 下位バイト。システムを使用する加工機指定のビット
				switch(mode)
				{
				case 0x04:      // 二加工機指定
					rank.ParallelInput = ParallelInputType.FOUR_BITS;
					break;

				case 0x08:      // 四加工機指定
					rank.ParallelInput = ParallelInputType.EIGHT_BITS;
					break;

				// An unknown low byte leaves ParallelInput as constructed, and the log reports
				// that unchanged value as the result; reading continues and is not a failure.
				default:		// 指定は無効
					context.Logger2.Add(FileConversionLog.Create
					(
						FileConversionResults.InvalidValue,
						new[] { Resources.ZLM_Rank, Resources.ZLM_ParallelInput },
						new[] { PropertyNameHelper.ToDisplayName(rank.GetType()), PropertyNameHelper.GetDisplayName(() => rank.ParallelInput) },
						value,
						rank.ParallelInput
					));
					break;
				}
			}

			// FOUR_BITS reads only conditions FIRST and SECOND; any other width reads FIRST
			// through FOURTH. The loop steps id by integer increments and uses (int)id as the
			// index into RankConditionSettings.
			var end = rank.ParallelInput == ParallelInputType.FOUR_BITS ? RankIDType.SECOND : RankIDType.FOURTH;
			for(RankIDType id = RankIDType.FIRST; id <= end; id++)
			{
				int index = (int)id;
				var condition = rank.RankConditionSettings[index];
				var rankName = Resources.ZLM_Rank;
				var rankNo = FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_RankNo, index);
				var typeName = PropertyNameHelper.ToDisplayName(rank.GetType());
				var idName = RankIdToDisplayName(id);

				for(int i = 0; i < rank.RankTextCount; i++)
				{
					// Key numbers run flat across conditions: with RankTextCount 8, condition
					// index 1 and text 2 give x = 2 + 1 * 8 = 10.
					int x = i + index * rank.RankTextCount;
					string key = ConvertToKey("L", x);

					if(context.InputData.HasEntry(kGroupName, key))
					{
						string data = string.Empty;
						// A present but unreadable key fails the whole rank read, while a missing
						// key just leaves that marking character unchanged.
						if(context.InputData.TryGetString(kGroupName, key, out data) == false) return false;		// 読み込み失敗

						var markChar = condition.MarkingCharacter[i];
						var pd = PropertyNameHelper.GetPropertyDescriptor(markChar, nameof(markChar.Data));
						var markData = FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_MarkChar, i);
						var propMappingName = FileConversionLogFormatter.FormatIndexedName
						(
							PropertyNameHelper.GetDisplayName(() => condition.MarkingCharacter), i
						);

						var names = new[] { rankName, rankNo, markData };
						var propNames = new[] { typeName, idName, propMappingName };

						// temp is passed by ref and may come back shortened, so data is kept to
						// show both the original and the corrected text in the log.
						var temp = data;
						if(context.Validator.IsValidStringLength(pd, ref temp, true) == false)      // もし制限により文字列の一部が切り捨てられたら
						{
							context.Logger2.Add
							(
								FileConversionLog.Create(FileConversionResults.OverAllocation, names, propNames, data, temp)
							);
						}

						// The shortened text is stored anyway; only the OverAllocation log records
						// that characters were lost.
						markChar.Data = temp;               // 補正された値を登録する
					}
				}
			}

			return true;
		}
		
		/// <summary>
		/// ランク参照データのIDからデータ表示名称へ変換し、string型で返します。
		/// </summary>
		private string RankIdToDisplayName(RankIDType id)
		{
			switch(id)
			{
			case RankIDType.FIRST:
				return LmData.Properties.Resources.RankCondition1Name;

			case RankIDType.SECOND:
				return LmData.Properties.Resources.RankCondition2Name;

			case RankIDType.THIRD:
				return LmData.Properties.Resources.RankCondition3Name;

			case RankIDType.FOURTH:
				return LmData.Properties.Resources.RankCondition4Name;
			}

			// Any id outside FIRST to FOURTH yields an empty display name.
			return string.Empty;
		}

		/// <summary>
		/// 外部オフセット設定に関連するデータのコンバートを行います。
		/// </summary>
		private bool OnConvertExternalOffset(FileConversionContext context, ExternalOffsetSetting external)
		{
			const string kGroupName = "Table";      // 外部オフセットの調整設定は、従来TABLEセクションに保存されていた

			if(context.InputData.HasEntry(kGroupName, "Mode"))
			{
				if(context.InputData.TryParse(kGroupName, "Mode", out int value) == false) return false;

				// Example: Mode 0x0504 gives (0x0504 >> 8) & 0xff = 0x05, which maps to LOW4BIT.
				int mode = (value >> 8) & 0xff;		// 調整値を使用するかどうかのビット
				switch(mode)
				{
				case 0x00:      // 調整値を使用しない
					external.Usage = ExternalOffsetUsage.NO_USED;
					// Returning here skips every "O" entry, so the offsets keep their constructed
					// values when the adjustment is unused.
					return true;

				case 0x01:      // 二加工機GM1は適用
					external.Usage = ExternalOffsetUsage.LOW10BIT;
					break;

				case 0x04:      // 四加工機GM1は適用
					external.Usage = ExternalOffsetUsage.LOW8BIT;
					break;

				case 0x05:      // 四加工機GM2は適用
					external.Usage = ExternalOffsetUsage.LOW4BIT;
					break;

				// Both 0x05 and 0x08 map to LOW4BIT.
				case 0x08:      // 四加工機GM3は適用
					external.Usage = ExternalOffsetUsage.LOW4BIT;
					break;

				// An unknown byte is logged with Usage left as constructed, and the offset entries
				// are still read below.
				default:        // 設定値が無効
					context.Logger2.Add(FileConversionLog.Create
					(
						FileConversionResults.InvalidValue,
						new[] { Resources.ZLM_ExtOffset, Resources.ZLM_ExtOffsetCondition },
						new[] { PropertyNameHelper.ToDisplayName(external.GetType()), PropertyNameHelper.GetDisplayName(() => external.Usage) },
						value,
						external.Usage
					));
					break;
				}
			}

			// 座標系の精度を確認し、浮動小数点型にしなければならない値を補正する
			var offsetList = external.OffsetSettings;
			// A null list counts as failure, which makes OnConvert discard both the rank and the
			// offset results.
			if(offsetList == null) return false;        // なぜか取得に失敗した

			for(int i = 0; i < offsetList.Count; i++)
			{
				string key = ConvertToKey("O", i);

				if(context.InputData.HasEntry(kGroupName, key))
				{
					string[] values; 
					if(context.InputData.TryGetString(kGroupName, key, out string data))
					{
						values = data.Split(',');
						// Each "O" entry is a comma-separated list; fewer fields than
						// ExternalOffsetListLength has elements fails the whole conversion, and
						// fields 0 to 2 are then read as X, Y and theta.
						if(values.Length < ZlmFileDefinitions.ExternalOffsetListLength.Count()) return false;
					}
					else return false;      // 読み込み失敗

					var offset = offsetList[i];
					// An out-of-range X is logged but still stored; a non-numeric field fails the
					// conversion.
					if(TryParse(values[0], out int x))
					{
						var pd = PropertyNameHelper.GetPropertyDescriptor(offset, nameof(offset.OffsetX));
						if(context.Validator.IsInRange(pd, x) == false)
						{
							context.Logger2.LogOutOfRange
							(
								Resources.ZLM_ExtOffset,
								FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_ExtOffsetParallelNo, i),
								Resources.ZLM_ExtOffsetX
							);
						}

						offset.OffsetX = x;
					}
					else return false;      // 読み込み失敗

					if(TryParse(values[1], out int y))
					{
						var pd = PropertyNameHelper.GetPropertyDescriptor(offset, nameof(offset.OffsetY));
						if(context.Validator.IsInRange(pd, y) == false)
						{
							context.Logger2.LogOutOfRange
							(
								Resources.ZLM_ExtOffset,
								FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_ExtOffsetParallelNo, i),
								Resources.ZLM_ExtOffsetY
							);
						}

						offset.OffsetY = y;
					}
					else return false;      // 読み込み失敗

					if(TryParse(values[2], out int t))
					{
						// Theta is scaled by 10 before the range check, e.g. 45 becomes 450; if
						// TryMultiply fails, the whole conversion fails.
						if(TryMultiply(t, 10, out int theta) == false) return false;

						var pd = PropertyNameHelper.GetPropertyDescriptor(offset, nameof(offset.OffsetTheta));
						if(context.Validator.IsInRange(pd, theta) == false)
						{
							context.Logger2.LogOutOfRange
							(
								Resources.ZLM_ExtOffset,
								FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_ExtOffsetParallelNo, i),
								Resources.ZLM_ExtOffsetTheta
							);
						}

						offset.OffsetTheta = theta;
					}
					else return false;      // 読み込み失敗

					// Power is read only when there is at least one field beyond the required
					// count, and is also scaled by 10 before checking.
					if(ZlmFileDefinitions.ExternalOffsetListLength.Count() < values.Length)
					{
						if(TryParse(values[3], out int p))
						{
							if(TryMultiply(p, 10, out int power) == false) return false;

							var pd = PropertyNameHelper.GetPropertyDescriptor(offset, nameof(offset.Power));
							if(context.Validator.IsInRange(pd, power) == false)
							{
								context.Logger2.LogOutOfRange
								(
									Resources.ZLM_ExtOffset,
									FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_ExtOffsetParallelNo, i),
									Resources.ZLM_ExtOffsetPower
								);
							}

							offset.Power = power;
						}
						else return false;      // 読み込み失敗
					}

					// OffsetZ is the fifth field and is read only when two extra fields exist;
					// with exactly the required count, Power and OffsetZ keep their constructed
					// values.
					if(ZlmFileDefinitions.ExternalOffsetListLength.Count() + 1 < values.Length)
					{
						if(TryParse(values[4], out int z))
						{
							var pd = PropertyNameHelper.GetPropertyDescriptor(offset, nameof(offset.OffsetZ));
							if(context.Validator.IsInRange(pd, z) == false)
							{
								context.Logger2.LogOutOfRange
								(
									Resources.ZLM_ExtOffset,
									FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_ExtOffsetParallelNo, i),
									Resources.ZLM_ExtOffsetZ
								);
							}

							offset.OffsetZ = z;
						}
						else return false;      // 読み込み失敗
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Values are copied onto the existing dest objects rather than replacing them, since those
		/// objects were added to the file in OnInitialize. Conditions are matched by their ID and
		/// marking characters by position.
		/// </summary>
		private void ApplyConvertedRank(FunctionRankSetting source, FunctionRankSetting dest)
		{
			dest.ParallelInput = source.ParallelInput;

			foreach(var conditionSrc in source.RankConditionSettings)
			{
				// Every source condition is copied, including those skipped in the FOUR_BITS read,
				// so their constructed text also overwrites dest.
				var conditionDest = dest.RankConditionSettings[conditionSrc.ID];

				for(int i = 0; i < conditionSrc.MarkingCharacter.Count; i++)
				{
					conditionDest.MarkingCharacter[i].Data = conditionSrc.MarkingCharacter[i].Data;
				}
			}
		}

		private void ApplyConvertedExternal(ExternalOffsetSetting source, ExternalOffsetSetting dest)
		{
			dest.Usage = source.Usage;

			ReadOnlyCollection<OffsetAdjustSetting> s = source.OffsetSettings;
			ReadOnlyCollection<OffsetAdjustSetting> d = dest.OffsetSettings;

			// If either list is null, Usage has already been copied but no offsets are.
			if(s == null || d == null) { return; }

			for(int i = 0; i < s.Count; i++)
			{
				OffsetAdjustSetting e1 = s.ElementAtOrDefault(i);
				OffsetAdjustSetting e2 = d.ElementAtOrDefault(i);

				// Copying stops at the end of the shorter list.
				if(e1 == null || e2 == null) { break; }

				e2.OffsetX = e1.OffsetX;
				e2.OffsetY = e1.OffsetY;
				e2.OffsetTheta = e1.OffsetTheta;
				e2.Power = e1.Power;
				e2.OffsetZ = e1.OffsetZ;
			}
		}
	}
}
