/*
 * Converts the input's SFT sections into lot settings on a marking file or root file.
 * Initialization creates one FunctionLotSetting per valid SFT section and records it in
 * targets.Lots keyed by section id. Conversion then visits each recorded lot: it assigns the
 * output ID, reads the target ("S") and unit ("M"), and fills each period slot from indexed start,
 * end and string keys. A lot whose target or unit cannot be converted is taken out of both the
 * owner and targets.Lots. The oldFunctionName field carries the source-side label into every log
 * entry, so it must be set before a lot's per-field converters run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using LmCore.Conversion.Nlm;
using LmCore.Conversion.Properties;
using Resources = LmCore.Conversion.Properties.Resources;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
	/// <summary>
	/// Initializes and converts at priority 2 for both phases, and relies on ConvertToId and
	/// ConvertToKey from NlmSectionConverter to move between section names and numeric ids.
	/// </summary>
	internal class NlmSftSectionConverter : NlmSectionConverter
	{
		/// <summary>
		/// Source-side name of the lot currently being converted; OnConvert sets it before
		/// OnConvertLot, and every helper below uses it as the first target name in its log
		/// entries.
		/// </summary>
		private string oldFunctionName = string.Empty;

		/// <summary>
		/// Maps the numeric "M" entry to a unit; any value outside 0 through 9 fails the lookup and
		/// rejects the lot. WEEK_BASED_YEAR is absent here because it is reached only through the
		/// "W" flag on a YEAR unit.
		/// </summary>
		private readonly Dictionary<int, LotUnitType> lotUnitTypeDictionary = new Dictionary<int, LotUnitType>
		{
			{ 0, LotUnitType.YEAR },
			{ 1, LotUnitType.MONTH },
			{ 2, LotUnitType.DAY },
			{ 3, LotUnitType.YEAR_MONTH },
			{ 4, LotUnitType.MONTH_DAY },
			{ 5, LotUnitType.DAY_OF_WEEK },
			{ 6, LotUnitType.HOUR },
			{ 7, LotUnitType.WEEK },
			{ 8, LotUnitType.MINUTE },
			{ 9, LotUnitType.HOUR_MIN }
		};

		/// <summary>
		/// Value transforms used by SetLotPeriods; each passes null through unchanged, so a missing
		/// input key stays null on the output property.
		/// </summary>
		private readonly Func<int?, int?> GetRawValue = (int? v) => v;

		/// <summary>
		/// Treats bits 8–15 as a year offset from 1980, e.g. 0x2A05 gives 0x2A = 42, so the year is
		/// 2022.
		/// </summary>
		private readonly Func<int?, int?> GetYear = (int? v) =>
		{
			if (!v.HasValue)
			{
				return null;
			}
			return ((v.Value >> 8) & 0xFF) + 1980;
		};

		/// <summary>
		/// Takes bits 8–15, e.g. 0x0C1F gives 12 (a month in MONTH_DAY) and 0x173B gives 23 (an
		/// hour in HOUR_MIN).
		/// </summary>
		private readonly Func<int?, int?> GetUpperByte = (int? v) =>
		{
			if (!v.HasValue)
			{
				return null;
			}
			return (v.Value >> 8) & 0xFF;
		};

		/// <summary>
		/// Takes bits 0–7, e.g. 0x0C1F gives 31 and 0x173B gives 59.
		/// </summary>
		private readonly Func<int?, int?> GetLowerByte = (int? v) =>
		{
			if (!v.HasValue)
			{
				return null;
			}
			return v.Value & 0xFF;
		};

		internal override int? InitializationPriority
		{
			get
			{
				return 2;
			}
		}

		internal override int? ConversionPriority
		{
			get
			{
				return 2;
			}
		}

		/// <summary>
		/// Handles whichever owner type is present, and does the same work for each; only the log
		/// label differs (NLM_Lot for a marking file, NLM_CommonLot for a root file).
		/// </summary>
		protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
		{
			MarkingFile markingFile = targets.Owner as MarkingFile;
			if (markingFile != null)
			{
				// Section names must be "SFT" followed only by digits; ConvertToId turns the
				// digits into the dictionary key.
				foreach (string section in context.InputData.FindSections("^SFT\\d+$"))
				{
					int id = ConvertToId("SFT", section);
					FunctionLotSetting functionLotSetting = new FunctionLotSetting(markingFile);
					// An id outside SftSectionIds is logged as InvalidFormat and skipped. The
					// setting built just above is used only to name the destination in that log
					// and is not added to targets.Lots or to the owner.
					if (!NlmFileDefinitions.SftSectionIds.Contains(id))
					{
						string[] targetNames = new string[1] { FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Lot, id) };
						string[] destinationNames = new string[1] { FileConversionLogFormatter.FormatIndexedName(functionLotSetting) };
						context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, targetNames, destinationNames));
						continue;
					}
					// targets.Lots.Add throws if two sections resolve to the same id.
					targets.Lots.Add(id, functionLotSetting);
					markingFile.Add(functionLotSetting);
				}
			}
			// Same steps as the marking-file branch, but for common lots on a root file.
			RootFile rootFile = targets.Owner as RootFile;
			if (rootFile != null)
			{
				foreach (string section2 in context.InputData.FindSections("^SFT\\d+$"))
				{
					int id2 = ConvertToId("SFT", section2);
					FunctionLotSetting functionLotSetting2 = new FunctionLotSetting(rootFile);
					if (!NlmFileDefinitions.SftSectionIds.Contains(id2))
					{
						string[] targetNames2 = new string[1] { FileConversionLogFormatter.FormatIndexedName(Resources.NLM_CommonLot, id2) };
						string[] destinationNames2 = new string[1] { FileConversionLogFormatter.FormatIndexedName(functionLotSetting2) };
						context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, targetNames2, destinationNames2));
						continue;
					}
					targets.Lots.Add(id2, functionLotSetting2);
					rootFile.Add(functionLotSetting2);
				}
			}
		}

		protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
		{
			// Iterates a snapshot because a failed lot is removed from targets.Lots inside the
			// loop, and removing from a dictionary while enumerating it directly throws.
			foreach (KeyValuePair<int, FunctionLotSetting> item in targets.Lots.ToArray())
			{
				int num = item.Key;
				FunctionLotSetting value = item.Value;
				string name = string.Empty;
				int num2 = num;
				// num2 is the index shown in logs. It equals the section id for individual lots
				// but is shifted for common lots.
				if (targets.Owner is MarkingFile)
				{
					name = Resources.NLM_Lot;
					// Output IDs start at a per-owner minimum, e.g. a section id of 3 gives
					// IndvidualLotIDMin + 3.
					value.ID = Constants.Default.IndvidualLotIDMin + num;
				}
				else if (targets.Owner is RootFile)
				{
					name = Resources.NLM_CommonLot;
					value.ID = Constants.Default.CommonLotIDMin + num;
					// Common lots are numbered after the individual ones in the log, so id 2 is
					// reported as 2 + SftSectionIds.Count(); the renumbering is logged as
					// HandlingChanged.
					num2 = num + NlmFileDefinitions.SftSectionIds.Count();
					string[] targetNames = new string[1] { FileConversionLogFormatter.FormatIndexedName(Resources.NLM_CommonLot, num2) };
					string[] destinationNames2 = new string[1] { FileConversionLogFormatter.FormatIndexedName(value, value.ID) };
					context.Logger2.Add(FileConversionLog.Create(FileConversionResults.HandlingChanged, targetNames, destinationNames2));
				}
				// Must run before OnConvertLot, because every log written while converting this
				// lot reads oldFunctionName.
				oldFunctionName = FileConversionLogFormatter.FormatIndexedName(name, num2);
				bool flag = OnConvertLot(context, value, num);
				// A failed lot leaves both collections, so later converters that read targets.Lots
				// no longer see it.
				if (!flag)
				{
					targets.Owner.Remove(value);
					targets.Lots.Remove(num);
				}
			}
		}

		/// <summary>
		/// Target type is converted before the unit and the periods. A failure in either of the
		/// first two aborts the lot. The period steps as written always return true, so they never
		/// abort it.
		/// </summary>
		private bool OnConvertLot(FileConversionContext context, FunctionLotSetting lot, int id)
		{
			string section = ConvertToKey("SFT", id);
			if (!ConvertLotTargetType(context, section, lot))
			{
				return false;
			}
			if (!ConvertLotUnitType(context, section, lot))
			{
				return false;
			}
			ReadOnlyCollection<FunctionLotPeriodSetting> periodSettings = lot.PeriodSettings;
			// Only slots that exist both in the definition and on the setting are filled; if
			// either count is zero, no periods or strings are read.
			int num = Math.Min(NlmFileDefinitions.LotPeriodEntryIds.Count(), periodSettings.Count());
			for (int i = 0; i < num; i++)
			{
				FunctionLotPeriodSetting periodSetting = periodSettings[i];
				if (!ConvertLotPeriods(context, section, lot, periodSetting, i))
				{
					return false;
				}
				if (!ConvertLotString(context, section, lot, periodSetting, i))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Reads "S", defaulting to 0 when it is absent. 0–8 selects a limit date, 10–17 a counter,
		/// and any other value is logged as InvalidFormat and fails the lot.
		/// </summary>
		private bool ConvertLotTargetType(FileConversionContext context, string section, FunctionLotSetting lot)
		{
			int num = context.InputData.GetInt32(section, "S", 0);
			if (0 <= num && num <= 8)
			{
				// Limit-date indexes above one past the largest LimSectionIds entry are shifted
				// into the common limit-date range by adding CommonLimitDateIDMin −
				// LimSectionIds.Count() − 1, and the old and new index are logged.
				if (1 + NlmFileDefinitions.LimSectionIds.Max() < num)
				{
					int num2 = Constants.Default.CommonLimitDateIDMin - NlmFileDefinitions.LimSectionIds.Count() - 1;
					int num3 = num + num2;
					string[] targetNames = new string[2] { oldFunctionName, Resources.NLM_LotTargetPeriod };
					string name = FileConversionLogFormatter.FormatIndexedName(lot, lot.ID);
					string displayName = PropertyNameHelper.GetDisplayName<string>(() => lot.Period);
					string[] destinationNames = new string[2]
					{
						name,
						displayName
					};
					context.Logger2.Add(FileConversionLog.Create(FileConversionResults.HandlingChanged, targetNames, destinationNames, num, num3));
					num = num3;
				}
				// Formats as two digits, e.g. 5 becomes "M05".
				lot.Period = $"M{num:00}";
			}
			else if (10 <= num && num <= 17)
			{
				// Removes the counter offset, e.g. 13 becomes counter index 3 and later "C03".
				num -= 10;
				// Counter indexes above the largest CntSectionIds entry move into the common
				// counter range by adding CommonCounterIDMin − CntSectionIds.Count().
				if (NlmFileDefinitions.CntSectionIds.Max() < num)
				{
					int num4 = Constants.Default.CommonCounterIDMin - NlmFileDefinitions.CntSectionIds.Count();
					int num5 = num + num4;
					string[] targetNames2 = new string[2] { oldFunctionName, Resources.NLM_LotTargetPeriod };
					string name2 = FileConversionLogFormatter.FormatIndexedName(lot, lot.ID);
					string displayName2 = PropertyNameHelper.GetDisplayName<string>(() => lot.Period);
					string[] destinationNames2 = new string[2]
					{
						name2,
						displayName2
					};
					context.Logger2.Add(FileConversionLog.Create(FileConversionResults.HandlingChanged, targetNames2, destinationNames2, num, num5));
					num = num5;
				}
				lot.Period = $"C{num:00}";
			}
			else
			{
				string[] targetNames3 = new string[2] { oldFunctionName, Resources.NLM_LotTargetPeriod };
				string[] destinationNames3 = new string[1] { FileConversionLogFormatter.FormatIndexedName(lot, lot.ID) };
				context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, targetNames3, destinationNames3, num));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reads "M", defaulting to 1 (MONTH) when it is absent. An unmapped value is logged as
		/// InvalidFormat and fails the lot; otherwise the unit is written to lot.Unit.
		/// </summary>
		private bool ConvertLotUnitType(FileConversionContext context, string section, FunctionLotSetting lot)
		{
			int num = context.InputData.GetInt32(section, "M", 1);
			LotUnitType value = LotUnitType.MONTH;
			if (!lotUnitTypeDictionary.TryGetValue(num, out value))
			{
				string[] targetNames = new string[2] { oldFunctionName, Resources.NLM_LotUnit };
				string[] destinationNames = new string[1] { FileConversionLogFormatter.FormatIndexedName(lot, lot.ID) };
				context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, targetNames, destinationNames, num));
				return false;
			}
			// "W" is consulted only for a YEAR unit; for other units it is ignored.
			if (value == LotUnitType.YEAR && context.InputData.HasEntry(section, "W"))
			{
				int result = 0;
				if (context.InputData.TryParse(section, "W", out result))
				{
					// A non-boolean "W" is logged as InvalidValue, but the lot continues with
					// plain YEAR.
					if (!context.Validator.IsBoolean(result))
					{
						string[] targetNames2 = new string[2] { oldFunctionName, Resources.NLM_LotUnit };
						string displayName = PropertyNameHelper.GetDisplayName(() => lot.Unit);
						string[] destinationNames2 = new string[2]
						{
							FileConversionLogFormatter.FormatIndexedName(lot, lot.ID),
							displayName
						};
						context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, targetNames2, destinationNames2));
					}
					else if (1 == result)
					{
						// "W" = 1 selects WEEK_BASED_YEAR; a boolean 0 keeps YEAR.
						value = LotUnitType.WEEK_BASED_YEAR;
					}
				}
				else
				{
					// A "W" entry that exists but does not parse fails the whole lot.
					string[] targetNames3 = new string[1] { oldFunctionName };
					string[] destinationNames3 = new string[1] { FileConversionLogFormatter.FormatIndexedName(lot, lot.ID) };
					context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, targetNames3, destinationNames3));
					return false;
				}
			}
			lot.Unit = value;
			return true;
		}

		/// <summary>
		/// Builds the start/end keys from the period index and routes the raw values through
		/// SetLotPeriods, or through SetPeriodDayOfWeeks for DAY_OF_WEEK. A missing key leaves the
		/// value null, and null is then written to the target property.
		/// </summary>
		private bool ConvertLotPeriods(FileConversionContext context, string section, FunctionLotSetting lot, FunctionLotPeriodSetting periodSetting, int periodIndex)
		{
			int? rawStartPeriod = null;
			string key = ConvertToKey("S", periodIndex);
			if (context.InputData.TryGetInt32(section, key, out var value))
			{
				rawStartPeriod = value;
			}
			int? rawEndPeriod = null;
			string key2 = ConvertToKey("E", periodIndex);
			if (context.InputData.TryGetInt32(section, key2, out var value2))
			{
				rawEndPeriod = value2;
			}
			// A counter target ignores the unit and stores both raw values as
			// StartPeriod/EndPeriod.
			if (lot.LotTargetType == LotTarget.COUNTER)
			{
				Tuple<string, int?, Func<int?, int?>, string>[] array = new Tuple<string, int?, Func<int?, int?>, string>[2]
				{
					Tuple.Create("StartPeriod", rawStartPeriod, GetRawValue, Resources.NLM_LotStartPeriod),
					Tuple.Create("EndPeriod", rawEndPeriod, GetRawValue, Resources.NLM_LotEndPeriod)
				};
				SetLotPeriods(context, periodSetting, periodIndex, array);
				return true;
			}
			// Each tuple holds the target property name, the raw value, the transform, and the
			// label used if the value is out of range.
			switch (lot.Unit)
			{
			case LotUnitType.YEAR:
			case LotUnitType.WEEK_BASED_YEAR:
			{
				Tuple<string, int?, Func<int?, int?>, string>[] array3 = new Tuple<string, int?, Func<int?, int?>, string>[2]
				{
					Tuple.Create("StartPeriodYear", rawStartPeriod, GetRawValue, Resources.NLM_LotStartPeriod),
					Tuple.Create("EndPeriodYear", rawEndPeriod, GetRawValue, Resources.NLM_LotEndPeriod)
				};
				SetLotPeriods(context, periodSetting, periodIndex, array3);
				break;
			}
			case LotUnitType.MONTH:
			{
				Tuple<string, int?, Func<int?, int?>, string>[] array2 = new Tuple<string, int?, Func<int?, int?>, string>[2]
				{
					Tuple.Create("StartPeriodMonth", rawStartPeriod, GetRawValue, Resources.NLM_LotStartPeriod),
					Tuple.Create("EndPeriodMonth", rawEndPeriod, GetRawValue, Resources.NLM_LotEndPeriod)
				};
				SetLotPeriods(context, periodSetting, periodIndex, array2);
				break;
			}
			case LotUnitType.DAY:
			{
				Tuple<string, int?, Func<int?, int?>, string>[] array7 = new Tuple<string, int?, Func<int?, int?>, string>[2]
				{
					Tuple.Create("StartPeriodDay", rawStartPeriod, GetRawValue, Resources.NLM_LotStartPeriod),
					Tuple.Create("EndPeriodDay", rawEndPeriod, GetRawValue, Resources.NLM_LotEndPeriod)
				};
				SetLotPeriods(context, periodSetting, periodIndex, array7);
				break;
			}
			// Start and end are packed: the year from the upper byte plus 1980, the month from the
			// lower byte, e.g. 0x2A05 gives year 2022 and month 5.
			case LotUnitType.YEAR_MONTH:
			{
				Tuple<string, int?, Func<int?, int?>, string>[] array5 = new Tuple<string, int?, Func<int?, int?>, string>[4]
				{
					Tuple.Create("StartPeriodYear", rawStartPeriod, GetYear, Resources.NLM_LotStartYear),
					Tuple.Create("EndPeriodYear", rawEndPeriod, GetYear, Resources.NLM_LotEndYear),
					Tuple.Create("StartPeriodMonth", rawStartPeriod, GetLowerByte, Resources.NLM_LotStartMonth),
					Tuple.Create("EndPeriodMonth", rawEndPeriod, GetLowerByte, Resources.NLM_LotEndMonth)
				};
				SetLotPeriods(context, periodSetting, periodIndex, array5);
				break;
			}
			// The upper byte is the month and the lower byte the day, e.g. 0x0C1F gives December
			// 31.
			case LotUnitType.MONTH_DAY:
			{
				Tuple<string, int?, Func<int?, int?>, string>[] array6 = new Tuple<string, int?, Func<int?, int?>, string>[4]
				{
					Tuple.Create("StartPeriodMonth", rawStartPeriod, GetUpperByte, Resources.NLM_LotStartMonth),
					Tuple.Create("EndPeriodMonth", rawEndPeriod, GetUpperByte, Resources.NLM_LotEndMonth),
					Tuple.Create("StartPeriodDay", rawStartPeriod, GetLowerByte, Resources.NLM_LotStartDay),
					Tuple.Create("EndPeriodDay", rawEndPeriod, GetLowerByte, Resources.NLM_LotEndDay)
				};
				SetLotPeriods(context, periodSetting, periodIndex, array6);
				break;
			}
			// Day-of-week values are enum-validated rather than range-checked, so they use their
			// own setter.
			case LotUnitType.DAY_OF_WEEK:
				SetPeriodDayOfWeeks(context, lot, periodSetting, periodIndex, rawStartPeriod, rawEndPeriod);
				break;
			// The upper byte is the hour and the lower byte the minute, e.g. 0x173B gives 23:59.
			case LotUnitType.HOUR_MIN:
			{
				Tuple<string, int?, Func<int?, int?>, string>[] array4 = new Tuple<string, int?, Func<int?, int?>, string>[4]
				{
					Tuple.Create("StartPeriodHour", rawStartPeriod, GetUpperByte, Resources.NLM_LotStartHour),
					Tuple.Create("EndPeriodHour", rawEndPeriod, GetUpperByte, Resources.NLM_LotEndHour),
					Tuple.Create("StartPeriodMin", rawStartPeriod, GetLowerByte, Resources.NLM_LotStartMinute),
					Tuple.Create("EndPeriodMin", rawEndPeriod, GetLowerByte, Resources.NLM_LotEndMinute)
				};
				SetLotPeriods(context, periodSetting, periodIndex, array4);
				break;
			}
			case LotUnitType.HOUR:
			{
				Tuple<string, int?, Func<int?, int?>, string>[] array9 = new Tuple<string, int?, Func<int?, int?>, string>[2]
				{
					Tuple.Create("StartPeriodHour", rawStartPeriod, GetRawValue, Resources.NLM_LotStartPeriod),
					Tuple.Create("EndPeriodHour", rawEndPeriod, GetRawValue, Resources.NLM_LotEndPeriod)
				};
				SetLotPeriods(context, periodSetting, periodIndex, array9);
				break;
			}
			case LotUnitType.MINUTE:
			{
				Tuple<string, int?, Func<int?, int?>, string>[] array8 = new Tuple<string, int?, Func<int?, int?>, string>[2]
				{
					Tuple.Create("StartPeriodMin", rawStartPeriod, GetRawValue, Resources.NLM_LotStartPeriod),
					Tuple.Create("EndPeriodMin", rawEndPeriod, GetRawValue, Resources.NLM_LotEndPeriod)
				};
				SetLotPeriods(context, periodSetting, periodIndex, array8);
				break;
			}
			case LotUnitType.WEEK:
			{
				Tuple<string, int?, Func<int?, int?>, string>[] array10 = new Tuple<string, int?, Func<int?, int?>, string>[2]
				{
					Tuple.Create("StartPeriodWeek", rawStartPeriod, GetRawValue, Resources.NLM_LotStartPeriod),
					Tuple.Create("EndPeriodWeek", rawEndPeriod, GetRawValue, Resources.NLM_LotEndPeriod)
				};
				SetLotPeriods(context, periodSetting, periodIndex, array10);
				break;
			}
			}
			return true;
		}

		/// <summary>
		/// Reads the mark string for this slot if its key exists; a missing key leaves Data
		/// untouched. Always returns true.
		/// </summary>
		private bool ConvertLotString(FileConversionContext context, string section, FunctionLotSetting lot, FunctionLotPeriodSetting periodSetting, int periodIndex)
		{
			string key = ConvertToKey("L", periodIndex);
			if (context.InputData.TryGetString(section, key, out var value))
			{
				// The descriptor for Data provides the length limit used in the validation below.
				PropertyDescriptor propertyDescriptor = PropertyNameHelper.GetPropertyDescriptor(periodSetting, "Data");
				string text = oldFunctionName;
				string[] targetNames = new string[2]
				{
					text,
					FileConversionLogFormatter.FormatIndexedName(Resources.NLM_MarkChar, periodIndex + 1)
				};
				string text2 = FileConversionLogFormatter.FormatIndexedName(lot, lot.ID);
				string displayName = PropertyNameHelper.GetDisplayName<ReadOnlyCollection<FunctionLotPeriodSetting>>(() => lot.PeriodSettings);
				string displayName2 = PropertyNameHelper.GetDisplayName(() => periodSetting.Data);
				string[] destinationNames = new string[3]
				{
					text2,
					FileConversionLogFormatter.FormatIndexedName(displayName, periodIndex + 1),
					displayName2
				};
				string text3 = value;
				// text3 is passed by reference, so the validator can change it. When the check
				// fails, both the original and the value left after the call are logged as
				// OverAllocation.
				if (!context.Validator.IsValidStringLength(propertyDescriptor, ref text3, true))
				{
					context.Logger2.Add(FileConversionLog.Create(FileConversionResults.OverAllocation, targetNames, destinationNames, value, text3));
				}
				// Whatever the validator left in text3 is stored, even after an OverAllocation
				// log.
				periodSetting.Data = text3;
			}
			return true;
		}

		/// <summary>
		/// Applies each tuple in order to the property it names on periodSetting via its
		/// PropertyDescriptor.
		/// </summary>
		private void SetLotPeriods(FileConversionContext context, FunctionLotPeriodSetting periodSetting, int periodIndex, params Tuple<string, int?, Func<int?, int?>, string>[] items)
		{
			foreach (Tuple<string, int?, Func<int?, int?>, string> tuple in items)
			{
				string item = tuple.Item1;
				PropertyDescriptor propertyDescriptor = PropertyNameHelper.GetPropertyDescriptor(periodSetting, item);
				// A name with no matching property is skipped silently, without logging.
				if (propertyDescriptor == null)
				{
					continue;
				}
				int? num = tuple.Item2;
				Func<int?, int?> item2 = tuple.Item3;
				// A null transform leaves the raw value as is.
				if (item2 != null)
				{
					num = item2(num);
				}
				// Only non-null values are range-checked. An out-of-range value is logged but
				// still assigned below.
				if (num.HasValue && !context.Validator.IsInRange(propertyDescriptor, num.Value))
				{
					string item3 = tuple.Item4;
					context.Logger2.LogOutOfRange(new string[2] { oldFunctionName, FileConversionLogFormatter.FormatIndexedName(item3, periodIndex + 1) });
				}
				// This also writes null when the key was missing or the transform returned null.
				propertyDescriptor.SetValue(periodSetting, num);
			}
		}

		/// <summary>
		/// Start and end are handled the same way: a missing value defaults to 7, the value is cut
		/// to a byte, and anything not defined in LotDayOfWeekType is logged as InvalidValue and
		/// replaced with None.
		/// </summary>
		private void SetPeriodDayOfWeeks(FileConversionContext context, FunctionLotSetting lot, FunctionLotPeriodSetting periodSetting, int periodIndex, int? startPeriod, int? endPeriod)
		{
			// The byte cast keeps only the low 8 bits, so 263 becomes 7 before the enum check.
			LotDayOfWeekType lotDayOfWeekType = (LotDayOfWeekType)(startPeriod.HasValue ? ((byte)startPeriod.Value) : 7);
			if (!context.Validator.IsEnumDefined(typeof(LotDayOfWeekType), (byte)lotDayOfWeekType))
			{
				string[] targetNames = new string[2]
				{
					oldFunctionName,
					FileConversionLogFormatter.FormatIndexedName(Resources.NLM_LotStartPeriod, periodIndex + 1)
				};
				string text = FileConversionLogFormatter.FormatIndexedName(lot, lot.ID);
				string displayName = PropertyNameHelper.GetDisplayName<ReadOnlyCollection<FunctionLotPeriodSetting>>(() => lot.PeriodSettings);
				string displayName2 = PropertyNameHelper.GetDisplayName(() => periodSetting.StartPeriodDayOfWeek);
				string[] destinationNames = new string[3]
				{
					text,
					FileConversionLogFormatter.FormatIndexedName(displayName, periodIndex + 1),
					displayName2
				};
				context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, targetNames, destinationNames, startPeriod, LotDayOfWeekType.None));
				lotDayOfWeekType = LotDayOfWeekType.None;
			}
			periodSetting.StartPeriodDayOfWeek = lotDayOfWeekType;
			// The end value follows the same steps as the start; an invalid start does not affect
			// the end.
			LotDayOfWeekType lotDayOfWeekType2 = (LotDayOfWeekType)(endPeriod.HasValue ? ((byte)endPeriod.Value) : 7);
			if (!context.Validator.IsEnumDefined(typeof(LotDayOfWeekType), (byte)lotDayOfWeekType2))
			{
				string [] targetNames2 = new string[2]
				{
					oldFunctionName,
					FileConversionLogFormatter.FormatIndexedName(Resources.NLM_LotEndPeriod, periodIndex + 1)
				};
				string text2 = FileConversionLogFormatter.FormatIndexedName(lot, lot.ID);
				string displayName3 = PropertyNameHelper.GetDisplayName<ReadOnlyCollection<FunctionLotPeriodSetting>>(() => lot.PeriodSettings);
				string displayName4 = PropertyNameHelper.GetDisplayName(() => periodSetting.EndPeriodDayOfWeek);
				string[] destinationNames2 = new string[3]
				{
					text2,
					FileConversionLogFormatter.FormatIndexedName(displayName3, periodIndex + 1),
					displayName4
				};
				context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, targetNames2, destinationNames2, endPeriod, LotDayOfWeekType.None));
				lotDayOfWeekType2 = LotDayOfWeekType.None;
			}
			periodSetting.EndPeriodDayOfWeek = lotDayOfWeekType2;
		}
	}
}
