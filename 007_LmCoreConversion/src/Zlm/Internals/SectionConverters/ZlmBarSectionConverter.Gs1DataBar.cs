/*
 * Reads the "BAR" section for one GS1 DataBar barcode from the input data and copies each entry
 * onto the given object. Each entry is checked with the context's validator, and problems are
 * recorded in the context's log. The main method covers position, angle, code data, inversion,
 * guards, sizes, segments and three process offsets. It then hands off to the human-readable
 * method when text is on, and to the composite method when the object is composite. In both
 * methods an absent key keeps the property as it was, and an unparsable value returns false. Most
 * out-of-range values are logged yet still assigned, and properties set before a false return stay
 * set on the object.
 */
using LmCore.Conversion;
using LmCore.Conversion.Properties;
using LmCore.MarkingData;
using LmCore.Utility;

using System;
using System.Linq.Expressions;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
	internal partial class ZlmBarSectionConverter : ZlmSectionConverter
	{
		/// <summary>
		/// 引数で指定されたGS1-DataBarオブジェクトに対して旧linex形式からの変換処理を実行します。
		/// </summary>
		private bool ConvertGs1DataBarObject(FileConversionContext context, int id, GS1DataBarObject gs1DataBarObject)
		{
			// Every key below comes from this one section, and the id also names the barcode in
			// log entries. The method returns true only when every present entry parsed and no
			// step failed.
			var section = ConvertToKey("BAR", id);

			// Guard lookup used further down: it is given the barcode type and the guard flag and
			// returns the left and right guard values.
			var gs1Guards = context.Gs1Guards;
			int x, y, angle, iinvert, bguard, guardValue, symbolCharacters, width, sepaHeight, pw;
			int useHumanReadable;

			// Here and in each block below, a missing key skips the block and keeps the object's
			// current value, while a key that fails to parse returns false at once.
			if (context.InputData.HasEntry(section, "X"))
			{
				if (context.InputData.TryParse(section, "X", out x))
				{
					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "PositionX"), x))
					{
						context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode1DInfo, Resources.ZLM_XPos);
					}
				}
				else return false;

				// Assigned even when out of range, because the range check only adds a log entry.
				// The same holds for Y, W, H, SP and the offsets below.
				gs1DataBarObject.PositionX = x;
			}

			if (context.InputData.HasEntry(section, "Y"))
			{
				if (context.InputData.TryParse(section, "Y", out y))
				{
					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "PositionY"), y))
					{
						context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode1DInfo, Resources.ZLM_YPos);
					}
				}
				else return false;

				gs1DataBarObject.PositionY = y;
			}

			if (context.InputData.HasEntry(section, "A"))
			{
				if (context.InputData.TryParse(section, "A", out angle))
				{
					int ang;
					// The angle is scaled by ten before storing, so 45 becomes 450. A false result
					// from TryMultiply ends the conversion.
					if (!TryMultiply(angle, 10, out ang)) return false;

					gs1DataBarObject.Angle = ang;

					// Unlike the position checks, an out-of-range angle fails the whole
					// conversion, even though the scaled value has already been written to Angle.
					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "Angle"), ang)) return false;
				}
				else return false;
			}

			// Code data is built from the section's "L" entries and converted here. Problems are
			// logged under both the section-based name and the object's category and display
			// names, and the result is assigned without a failure check.
			var barcodeData = BuildCodeData(context, section, "L", 1);

			gs1DataBarObject.Data = ConvertCodeData(barcodeData, context.Logger2
				, new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeCodeData }
				, new[] { FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
					PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.Data), PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.Data) });

			if (context.InputData.HasEntry(section, "I"))
			{
				if (context.InputData.TryParse(section, "I", out iinvert))
				{
					if (!context.Validator.IsBoolean(iinvert))
					{
						context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
							new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
								Resources.ZLM_Barcode1DInfo, Resources.ZLM_BarcodeInvert },
							new[] { FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
								PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.Invert), PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.Invert) },
							iinvert, 0));

						// A value that is not a boolean is logged and treated as 0, so inversion
						// ends up off.
						iinvert = 0;
					}
				}
				else return false;

				// Only 1 turns inversion on, and this Invert value decides whether the guard key
				// below is read.
				gs1DataBarObject.Invert = iinvert == 1;
			}

			// The guard flag is read only when Invert is true, whether it was set just above or
			// was already on the object. Otherwise G is ignored and the guard flag is 0.
			if (gs1DataBarObject.Invert && context.InputData.HasEntry(section, "G"))
			{
				if (context.InputData.TryParse(section, "G", out guardValue))
				{
					if (!context.Validator.IsBoolean(guardValue))
					{
						context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
							new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode1DInfo, Resources.ZLM_BarcodeGuard },
								null, guardValue, 0));

						guardValue = 0;
					}
				}
				else return false;

				bguard = guardValue;
			}
			else
			{
				bguard = 0;
			}

			// Both guards are always assigned, even without a G key. For example, Invert false
			// gives bguard 0, so the guards come from the object's Type with the flag false.
			gs1DataBarObject.LeftGuard = gs1Guards.GetLeftGuard(gs1DataBarObject.Type, bguard == 1);
			gs1DataBarObject.RightGuard = gs1Guards.GetRightGuard(gs1DataBarObject.Type, bguard == 1);

			// ElementWidth is settled before H because the height ratio below divides by it.
			if (context.InputData.HasEntry(section, "W"))
			{
				if (context.InputData.TryParse(section, "W", out width))
				{
					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "ElementWidth"), width))
					{
						context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode1DInfo, Resources.ZLM_BarcodeModuleWidth);
					}
				}
				else return false;

				gs1DataBarObject.ElementWidth = width;
			}

			if (context.InputData.HasEntry(section, "H"))
			{
				int barHeight;
				int heightRatio;
				if (context.InputData.TryParse(section, "H", out barHeight))
				{
					if (!TryMultiply(barHeight, 100, out heightRatio)) return false;

					// A zero element width, whether read from W or already on the object, returns
					// false before the division.
					if (gs1DataBarObject.ElementWidth == 0) return false;

					// The height becomes a percentage of the element width, rounded half away from
					// zero. H 25 with width 3 gives 2500 / 3 = 833.33, stored as 833, and H 1 with
					// width 8 gives 12.5, stored as 13.
					heightRatio = Convert.ToInt32(Math.Round((double)heightRatio / gs1DataBarObject.ElementWidth, 0, MidpointRounding.AwayFromZero));

					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "HeightRatio"), heightRatio))
					{
						context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode1DInfo, Resources.ZLM_BarcodeHeight);
					}
				}
				else return false;

				gs1DataBarObject.HeightRatio = heightRatio;
			}

			if (context.InputData.HasEntry(section, "SP"))
			{
				if (context.InputData.TryParse(section, "SP", out sepaHeight))
				{
					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "SeparationPatternHeight"), sepaHeight))
					{
						context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode1DInfo, Resources.ZLM_BarcodeSeparatePatternH);
					}
				}
				else return false;

				gs1DataBarObject.SeparationPatternHeight = sepaHeight;
			}

			// The SN value is checked with IsValidSymbolCharacters rather than a property range.
			if (context.InputData.HasEntry(section, "SN"))
			{
				if (context.InputData.TryParse(section, "SN", out symbolCharacters))
				{
					var cs = gs1DataBarObject.Segments;

					if (!context.Validator.IsValidSymbolCharacters(symbolCharacters))
					{
						context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
							new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode1DInfo, Resources.ZLM_SymbolCharacters },
							new[] { FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
								PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.Segments), PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.Segments) },
							symbolCharacters, cs));

						// An invalid count is logged and replaced by the object's current
						// Segments, so the property keeps its value.
						symbolCharacters = cs;
					}
				}
				else return false;


				gs1DataBarObject.Segments = symbolCharacters;
			}

			if (context.InputData.HasEntry(section, "PH"))
			{
				int scaledOffset;
				if (context.InputData.TryParse(section, "PH", out pw))
				{
					// Each of the three process offsets is scaled by ten, so PH -3 becomes -30. A
					// failed multiply ends the conversion, while an out-of-range result is only
					// logged.
					if (!TryMultiply(pw, 10, out scaledOffset)) return false;

					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "LaserPowerOffset"), scaledOffset))
					{
						context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode1DInfo, Resources.ZLM_PowerCor);
					}
				}
				else return false;

				gs1DataBarObject.LaserPowerOffset = scaledOffset;
			}

			if (context.InputData.HasEntry(section, "SH"))
			{
				int scanSpeedOffset;
				int scaledOffset;
				if (context.InputData.TryParse(section, "SH", out scanSpeedOffset))
				{
					if (!TryMultiply(scanSpeedOffset, 10, out scaledOffset)) return false;

					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "ScanSpeedOffset"), scaledOffset))
					{
						context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode1DInfo, Resources.ZLM_ScanSpeedCor);
					}
				}
				else return false;

				gs1DataBarObject.ScanSpeedOffset = scaledOffset;
			}

			if (context.InputData.HasEntry(section, "WH"))
			{
				int pulseCycleOffset;
				int scaledOffset;
				if (context.InputData.TryParse(section, "WH", out pulseCycleOffset))
				{
					if (!TryMultiply(pulseCycleOffset, 10, out scaledOffset)) return false;

					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "PulseCycleOffset"), scaledOffset))
					{
						context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode1DInfo, Resources.ZLM_PulseCycleCor);
					}
				}
				else return false;

				gs1DataBarObject.PulseCycleOffset = scaledOffset;
			}

			if (context.InputData.HasEntry(section, "BT"))
			{
				// Here a parse failure returns false directly, with the same effect as the else
				// branches above.
				if (!context.InputData.TryParse(section, "BT", out useHumanReadable)) return false;

				if (!context.Validator.IsBoolean(useHumanReadable))
				{
					context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
						new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_Barcode1DInfo, Resources.ZLM_BarcodeHumanReadable },
						new[] { FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
							PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.UseHumanReadable), PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.UseHumanReadable) },
						useHumanReadable, 1));

					// A value that is not a boolean is logged and defaults to 1, turning
					// human-readable text on, which is the opposite of the invert default.
					useHumanReadable = 1;
				}

				gs1DataBarObject.UseHumanReadable = useHumanReadable == 1;
			}

			// UseHumanReadable may already be true on the object without a BT key. Whenever it is
			// true, the text settings are converted and a failure there fails this method.
			if (gs1DataBarObject.UseHumanReadable && !ConvertGs1DataBarHumanReadable(context, id, gs1DataBarObject))
				return false;

			// Composite objects get a further conversion step whose false result is passed on. It
			// runs after the text step, so a text failure keeps it from running.
			if (gs1DataBarObject.IsComposite && !ConvertGs1DataBarComposite(context, id, gs1DataBarObject))
				return false;

			return true;
		}

		/// <summary>
		/// 引数で指定されたGS1-DataBarオブジェクトに対して（人可読に関する）旧linex形式からの変換処理を実行します。
		/// </summary>
		private bool ConvertGs1DataBarHumanReadable(FileConversionContext context, int id, GS1DataBarObject gs1DataBarObject)
		{
			// Reads the human-readable text keys from the same "BAR" section and id as the main
			// method and changes only text-related properties. The main method calls it only when
			// UseHumanReadable is true.
			var section = ConvertToKey("BAR", id);

			int hx, hy, bf, bch, bw, bci, bold;

			// Offsets, character sizes, interval and bold weight follow one rule: a missing key
			// keeps the current value, a parse failure returns false, and an out-of-range value is
			// logged but still stored.
			if (context.InputData.HasEntry(section, "BX"))
			{
				if (context.InputData.TryParse(section, "BX", out hx))
				{
					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "TextOffsetX"), hx))
					{
						context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id),
							Resources.ZLM_BarcodeHumanReadble1DInfo, Resources.ZLM_BarcodeRelativeX);
					}
				}
				else return false;

				gs1DataBarObject.TextOffsetX = hx;
			}

			if (context.InputData.HasEntry(section, "BY"))
			{
				if (context.InputData.TryParse(section, "BY", out hy))
				{
					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "TextOffsetY"), hy))
					{
						context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble1DInfo, Resources.ZLM_BarcodeRelativeY);
					}
				}
				else return false;

				gs1DataBarObject.TextOffsetY = hy;
			}

			if (context.InputData.HasEntry(section, "BH"))
			{
				if (context.InputData.TryParse(section, "BH", out bch))
				{
					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CharHeight"), bch))
					{
						context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble1DInfo, Resources.ZLM_BarcodeCharHeight);
					}
				}
				else return false;

				gs1DataBarObject.CharHeight = bch;
			}

			if (context.InputData.HasEntry(section, "BW"))
			{
				if (context.InputData.TryParse(section, "BW", out bw))
				{
					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CharWidth"), bw))
					{
						context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble1DInfo, Resources.ZLM_CharWidth);
					}
				}
				else return false;

				gs1DataBarObject.CharWidth = bw;
			}

			if (context.InputData.HasEntry(section, "BC"))
			{
				if (context.InputData.TryParse(section, "BC", out bci))
				{
					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "CharInterval"), bci))
					{
						context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble1DInfo, Resources.ZLM_CharInterval);
					}
				}
				else return false;

				gs1DataBarObject.CharInterval = bci;
			}

			// The font number read from the file is passed through ConvertFromFormerFontNumber
			// before it is stored.
			if (context.InputData.HasEntry(section, "BF"))
			{
				int fontNumber;
				if (context.InputData.TryParse(section, "BF", out bf))
				{
					// Only ArgumentOutOfRangeException is caught here, so any other exception from
					// the converter leaves this method.
					try { fontNumber = GetObjectNumberConverter().ConvertFromFormerFontNumber(bf); }
					catch (ArgumentOutOfRangeException)
					{
						var defaultFont = gs1DataBarObject.Font;

						context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue,
							new[] { FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble1DInfo, Resources.ZLM_Font },
							new[] { FileConversionLogFormatter.FormatIndexedName(gs1DataBarObject, gs1DataBarObject.ID),
								PropertyNameHelper.GetCategoryName(() => gs1DataBarObject.Font), PropertyNameHelper.GetDisplayName(() => gs1DataBarObject.Font) },
							bf, defaultFont));

						// A font number the converter rejects is logged, and the object's current
						// font is kept.
						fontNumber = defaultFont;
					}
				}
				else return false;

				gs1DataBarObject.Font = fontNumber;
			}

			if (context.InputData.HasEntry(section, "BD"))
			{
				if (context.InputData.TryParse(section, "BD", out bold))
				{
					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "BoldWeight"), bold))
					{
						context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble1DInfo, Resources.ZLM_TextBoldWeight);
					}
				}
				else return false;

				gs1DataBarObject.BoldWeight = bold;
			}

			// The text process offsets work like PH, SH and WH in the main method: each value is
			// scaled by ten, so BSH 2 becomes 20, and a failed multiply ends the conversion.
			if (context.InputData.HasEntry(section, "BPH"))
			{
				int pw;
				int scaledOffset;
				if (context.InputData.TryParse(section, "BPH", out pw))
				{
					if (!TryMultiply(pw, 10, out scaledOffset)) return false;

					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "HumanReadableLaserPowerOffset"), scaledOffset))
					{
						context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble1DInfo, Resources.ZLM_PowerCor);
					}
				}
				else return false;

				gs1DataBarObject.HumanReadableLaserPowerOffset = scaledOffset;
			}

			if (context.InputData.HasEntry(section, "BSH"))
			{
				int scanSpeedOffset;
				int scaledOffset;
				if (context.InputData.TryParse(section, "BSH", out scanSpeedOffset))
				{
					if (!TryMultiply(scanSpeedOffset, 10, out scaledOffset)) return false;

					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "HumanReadableScanSpeedOffset"), scaledOffset))
					{
						context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble1DInfo, Resources.ZLM_ScanSpeedCor);
					}
				}
				else return false;

				gs1DataBarObject.HumanReadableScanSpeedOffset = scaledOffset;
			}

			if (context.InputData.HasEntry(section, "BWH"))
			{
				int pulseCycleOffset;
				int scaledOffset;
				if (context.InputData.TryParse(section, "BWH", out pulseCycleOffset))
				{
					if (!TryMultiply(pulseCycleOffset, 10, out scaledOffset)) return false;

					if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(gs1DataBarObject, "HumanReadablePulseCycleOffset"), scaledOffset))
					{
						context.Logger2.LogOutOfRange(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Barcode, id), Resources.ZLM_BarcodeHumanReadble1DInfo, Resources.ZLM_PulseCycleCor);
					}
				}
				else return false;

				gs1DataBarObject.HumanReadablePulseCycleOffset = scaledOffset;
			}

			// Reaching this line means every present key parsed, though out-of-range values may
			// still have been logged.
			return true;
		}

	}
}
