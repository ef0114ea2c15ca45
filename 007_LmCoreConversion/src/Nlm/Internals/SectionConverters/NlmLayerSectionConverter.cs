/*
 * Turns each numbered "LayerN" section of an NLM input into a custom-shape object. OnInitialize
 * finds the sections, creates an object for each id listed in NlmFileDefinitions.LayerSectionIds,
 * and registers it in both targets.CustomShapeObjects and targets.Group under that id. OnConvert
 * then fills the position and offset values of each registered layer. A layer whose present key
 * cannot be parsed is dropped from both collections again. Out-of-range values are logged but
 * kept.
 */
using System.Linq;
using System.Text.RegularExpressions;
using LmCore.Conversion.Properties;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
	internal class NlmLayerSectionConverter : NlmSectionConverter
	{
		internal override int? InitializationPriority => 3;

		internal override int? ConversionPriority => 3;

		protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
		{
			// The pattern matches only names that consist of "Layer" followed by digits, such as
			// "Layer3"; names like "Layer" or "Layer3a" are skipped.
			var sections = context.InputData.FindSections(@"^Layer\d+$");

			foreach (var section in sections)
			{
				var id = ConvertToId("Layer", section);

				// 途中の連番でないレイヤーを読み取ろうとした際に発生するので、一つ処理する際に作る。
				// （NLMでは途中にレイヤー番号が来ないようにして保存されるが、超なか無しでは歯抜けみたいなのが出来てるので…）
				var obj = MarkingObjectBase.CreateNewObject(MarkingObjectType.CUSTOM_SHAPE) as CustomShapeObject;

				// Ids outside the known set are logged as an invalid format and get no object, so
				// OnConvert never sees them.
				if (NlmFileDefinitions.LayerSectionIds.Contains(id) == false)
				{
					context.Logger2.LogInvalidFormat(FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Layer, id));
					continue;
				}
				// 最大値一致のチェックは略…
				obj.ID = GetObjectNumberConverter().ConvertFromFormerShapeObjecdObjectNumber(id);
				targets.CustomShapeObjects.Add(id, obj);
				targets.Group.Add(obj);
			}
		}

		protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
		{
			// The loop runs over a ToArray snapshot because a failed layer is removed from
			// CustomShapeObjects inside it, and changing a dictionary while enumerating it
			// directly throws.
			foreach (var pair in targets.CustomShapeObjects.ToArray())
			{
				var id = pair.Key;
				var customShape = pair.Value;

				var result = OnConvertLayer(context, customShape, id);
				// The object must leave both the group and the dictionary so that no other step
				// still sees a half-read layer.
				if (result == false) { targets.Group.Remove(customShape); targets.CustomShapeObjects.Remove(id); }
			}
		}

		/// <summary>
		/// レイヤ要素を読み込みます。
		/// </summary>
		private bool OnConvertLayer(FileConversionContext context, CustomShapeObject customShape, int id)
		{
			var section = ConvertToKey("Layer", id);
			var customShapeNameForLog = FileConversionLogFormatter.FormatIndexedName(Resources.NLM_Layer, id);
			var customShapeNameForLog2 = FileConversionLogFormatter.FormatIndexedName(customShape, customShape.ID);
			// HasEntry separates a missing key, which is allowed, from a present but malformed
			// one, which rejects the whole layer.
			if (context.InputData.HasEntry(section, "X"))
			{
				int x;
				var b = context.InputData.TryParse(section, "X", out x);
				if (b)
				{
					if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(customShape, nameof(customShape.PositionX)), x) == false)
						context.Logger2.LogOutOfRange(customShapeNameForLog, Resources.NLM_XOffset);

					customShape.PositionX = x;
				}
				else
				{
					context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new[] { customShapeNameForLog }, new[] { customShapeNameForLog2 }, null, null));
					return false;
				}
			}

			if (context.InputData.HasEntry(section, "Y"))
			{
				int y;
				var b = context.InputData.TryParse(section, "Y", out y);
				if (b)
				{
					if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(customShape, nameof(customShape.PositionY)), y) == false)
						context.Logger2.LogOutOfRange(customShapeNameForLog, Resources.NLM_YOffset);

					customShape.PositionY = y;
				}
				else
				{
					context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new[] { customShapeNameForLog }, new[] { customShapeNameForLog2 }, null, null));
					return false;
				}
			}

			if (context.InputData.HasEntry(section, "PH"))
			{
				ushort ph;
				// PH is parsed as ushort, so negative or too-large text fails the parse and drops
				// the layer rather than being clamped.
				var b = context.InputData.TryParse(section, "PH", out ph);
				if (b)
				{
					// The file value is scaled by 10 before the range check, so PH=12 becomes 120.
					// SH and WH below use the same scaling.
					var value = System.Convert.ToInt32(ph) * 10;
					if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(customShape, nameof(customShape.LaserPowerOffset)), value) == false)
						context.Logger2.LogOutOfRange(customShapeNameForLog, Resources.NLM_PowerCor);

					customShape.LaserPowerOffset = value;
				}
				else
				{
					context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new[] { customShapeNameForLog }, new[] { customShapeNameForLog2 }, null, null));
					return false;
				}
			}

			if (context.InputData.HasEntry(section, "SH"))
			{
				ushort sh;
				var b = context.InputData.TryParse(section, "SH", out sh);
				if (b)
				{
					var value = System.Convert.ToInt32(sh) * 10;
					if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(customShape, nameof(customShape.ScanSpeedOffset)), value) == false)
						context.Logger2.LogOutOfRange(customShapeNameForLog, Resources.NLM_ScanSpeedCor);

					customShape.ScanSpeedOffset = value;
				}
				else
				{
					context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new[] { customShapeNameForLog }, new[] { customShapeNameForLog2 }, null, null));
					return false;
				}
			}

			if (context.InputData.HasEntry(section, "WH"))
			{
				ushort wh;
				var b = context.InputData.TryParse(section, "WH", out wh);
				if (b)
				{
					var value = System.Convert.ToInt32(wh) * 10;
					if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(customShape, nameof(customShape.PulseCycleOffset)), value) == false)
						context.Logger2.LogOutOfRange(customShapeNameForLog, Resources.NLM_PulseCycleCor);

					customShape.PulseCycleOffset = value;
				}
				else
				{
					context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new[] { customShapeNameForLog }, new[] { customShapeNameForLog2 }, null, null));
					return false;
				}
			}

			if (context.InputData.HasEntry(section, "S"))
			{
				int s;
				// Unlike PH, SH and WH, S is parsed as int, so negative angles are accepted; S=45
				// becomes 450.
				var b = context.InputData.TryParse(section, "S", out s);
				if (b)
				{
					var value = System.Convert.ToInt32(s) * 10;
					if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(customShape, nameof(customShape.Angle)), value) == false)
						context.Logger2.LogOutOfRange(customShapeNameForLog, Resources.NLM_Rotation);

					customShape.Angle = value;
				}
				else
				{
					context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new[] { customShapeNameForLog }, new[] { customShapeNameForLog2 }, null, null));
					return false;
				}
			}
			
			return true;
		}
	}
}
