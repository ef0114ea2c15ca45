/*
 * Turns each "PointRad<number>" section of the NLM input into a PointRadiationObject, in two
 * phases. OnInitialize finds the matching sections and creates one object for each accepted id. It
 * registers each object in targets.PointRadObjects, keyed by the id from the file, and in
 * targets.Group. OnConvert runs later over that map and reads every section's entries into its
 * object, so initialization must come first. A value that cannot be parsed logs InvalidFormat and
 * drops the whole object from both collections, while an out-of-range value is only logged and is
 * still assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.Conversion.Properties;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
    internal class NlmPointRadSectionConverter : NlmSectionConverter
    {
        internal override int? InitializationPriority
        {
            get { return 3; }
        }

        internal override int? ConversionPriority
        {
            get { return 3; }
        }

        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // The pattern is anchored at both ends, so "PointRad12" matches but "PointRad" and
            // "PointRad1a" do not.
            var sectionNames = context.InputData.FindSections(@"^PointRad\d+$");

            foreach (var sectionName in sectionNames)
            {
                var id = ConvertToId("PointRad", sectionName);
                // The object is created before the id check so that the rejection log below can
                // name the output object.
                var newPointRad = MarkingObjectBase.CreateNewObject(MarkingObjectType.POINTRAD) as PointRadiationObject;

                if (!NlmFileDefinitions.PointRadSectionIds.Contains(id))
                {
                    var input = FileConversionLogFormatter.FormatIndexedName(Resources.NLM_PointRad, id);
                    // A null index is passed because no ID has been assigned to the object yet.
                    var output = FileConversionLogFormatter.FormatIndexedName(newPointRad, null);
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, new[] { input }, new[] { output }, null, null));

                    continue;
                }

                // プロパティを初期化
                newPointRad.ID = GetObjectNumberConverter().ConvertFromFormerPointRadObjectNumber(id);

                targets.PointRadObjects.Add(id, newPointRad);
                targets.Group.Add(newPointRad);
            }
        }

        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // ToArray takes a snapshot, because failed entries are removed from PointRadObjects
            // inside this loop and a live enumeration would throw.
            foreach (var kvpair in targets.PointRadObjects.ToArray())
            {
                var id = kvpair.Key;
                var pointRad = kvpair.Value;

                var result = OnConvertPointRad(context, pointRad, id);
                if (result)
                {
                    continue;
                }

                // Removing the object from both Group and the map keeps a partly filled object out
                // of the output.
                targets.Group.Remove(pointRad);
                targets.PointRadObjects.Remove(id);
            }
        }

        /// <summary>
        /// Stops at the first value that cannot be parsed, logs InvalidFormat and returns false;
        /// the caller then discards the object, including any fields already set. Missing entries
        /// leave the object's current values untouched.
        /// </summary>
        private bool OnConvertPointRad(FileConversionContext context, PointRadiationObject pointRad, int id)
        {
            var sec = ConvertToKey("PointRad", id);
            var input = FileConversionLogFormatter.FormatIndexedName(Resources.NLM_PointRad, id);
            var output = FileConversionLogFormatter.FormatIndexedName(pointRad, pointRad.ID);

            // 座標
            int posX;
            // When X is absent, PositionX keeps its value from object creation.
            if (context.InputData.HasEntry(sec, "X"))
            {
                if (!context.InputData.TryParse(sec, "X", out posX))
                {
                    var input_ = new[] { input };
                    var output_ = new[] { output };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, input_, output_, null, null));

                    return false;
                }

                var pd = PropertyNameHelper.GetPropertyDescriptor(pointRad, "PositionX");
                if (!context.Validator.IsInRange(pd, posX))
                {
                    // A range failure is logged only; the value is still assigned and conversion
                    // continues.
                    context.Logger2.LogOutOfRange(input, Resources.NLM_XOffset);
                }

                pointRad.PositionX = posX;
            }

            int posY;
            if (context.InputData.HasEntry(sec, "Y"))
            {
                if (!context.InputData.TryParse(sec, "Y", out posY))
                {
                    var input_ = new[] { input };
                    var output_ = new[] { output };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, input_, output_, null, null));

                    return false;
                }

                var pd = PropertyNameHelper.GetPropertyDescriptor(pointRad, "PositionY");
                if (!context.Validator.IsInRange(pd, posY))
                {
                    context.Logger2.LogOutOfRange(input, Resources.NLM_YOffset);
                }

                pointRad.PositionY = posY;
            }

            // 出力補正
            ushort power;
            int power_;
            if (context.InputData.HasEntry(sec, "PH"))
            {
                // PH is read as a ushort, so negative or larger-than-65535 text fails here as a
                // format error rather than a range error.
                if (!context.InputData.TryParse(sec, "PH", out power))
                {
                    var input_ = new[] { input };
                    var output_ = new[] { output };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, input_, output_, null, null));

                    return false;
                }

                // The file value is scaled by ten before validation, for example PH=15 becomes an
                // offset of 150; the largest ushort times ten still fits in an int.
                power_ = Convert.ToInt32(power);
                power_ *= 10;

                var pd = PropertyNameHelper.GetPropertyDescriptor(pointRad, "LaserPowerOffset");
                if (!context.Validator.IsInRange(pd, power_))
                {
                    context.Logger2.LogOutOfRange(input, Resources.NLM_PowerCor);
                }

                pointRad.LaserPowerOffset = power_;
            }

            // パルス幅補正
            ushort pw;
            int pw_;
            if (context.InputData.HasEntry(sec, "WH"))
            {
                // WH follows the same ushort parsing rule as PH.
                if (!context.InputData.TryParse(sec, "WH", out pw))
                {
                    var input_ = new[] { input };
                    var output_ = new[] { output };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, input_, output_, null, null));

                    return false;
                }

                // Scaled by ten like the power offset, for example WH=7 becomes 70.
                pw_ = Convert.ToInt32(pw);
                pw_ *= 10;

                var pd = PropertyNameHelper.GetPropertyDescriptor(pointRad, "PulseCycleOffset");
                if (!context.Validator.IsInRange(pd, pw_))
                {
                    context.Logger2.LogOutOfRange(input, Resources.NLM_PulseCycleCor);
                }

                pointRad.PulseCycleOffset = pw_;
            }

            // 各定点要素
            foreach (var entryId in NlmFileDefinitions.PointRadEntryIds)
            {
                // Every id in PointRadEntryIds must already exist in Elements, so a missing
                // element throws instead of being logged as bad input.
                var re = pointRad.Elements.Where(e => e.ID == entryId).FirstOrDefault();
                if (re == null)
                {
                    throw new InvalidOperationException("定点要素の初期化に失敗しています。");
                }
                
                // Each element reads its own key in the section, built from "L" and the element
                // id.
                var key = ConvertToKey("L", entryId);
                var value = string.Empty;
                if (!context.InputData.TryGetString(sec, key, out value))
                {
                    // An element with no entry is disabled, and the loop moves on without failing
                    // the object.
                    re.Disable();

                    continue;
                }

                // 分解
                value = value ?? string.Empty;
                var sec_ = FileConversionLogFormatter.FormatIndexedName(Resources.NLM_RadiationPositionAndTime, entryId);
                var elements = value.Split(',');
                // Fields are read by position: 0 is X, 1 is Y, 2 is the radiation time and 3 is
                // the power offset, and any further fields are ignored. For example, "10,20,500,3"
                // gives X=10, Y=20, 500 ms and an offset of 30.
                if (elements.Length < NlmFileDefinitions.PointRadEntryLength.Count())
                {
                    var input_ = new[] { input };
                    var output_ = new[] { output };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, input_, output_, null, null));

                    return false;
                }

                // 設定が存在しているので有効化する
                if (!re.IsEnabled)
                {
                    re.IsEnabled = true;
                }

                int xCoord;
                if (!int.TryParse(elements[0], out xCoord))
                {
                    var input_ = new[] { input };
                    var output_ = new[] { output };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, input_, output_, null, null));

                    return false;
                }

                var pd = PropertyNameHelper.GetPropertyDescriptor(re, "PositionX");
                if (!context.Validator.IsInRange(pd, xCoord))
                {
                    context.Logger2.LogOutOfRange(input, sec_, Resources.NLM_XCoord);
                }

                re.PositionX = xCoord;

                int yCoord;
                if (!int.TryParse(elements[1], out yCoord))
                {
                    var input_ = new[] { input };
                    var output_ = new[] { output };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, input_, output_, null, null));

                    return false;
                }

                pd = PropertyNameHelper.GetPropertyDescriptor(re, "PositionY");
                if (!context.Validator.IsInRange(pd, yCoord))
                {
                    context.Logger2.LogOutOfRange(input, sec_, Resources.NLM_YCoord);
                }

                re.PositionY = yCoord;

                uint radTime;
                // Parsing as a uint rejects negative times. A value above Int32.MaxValue passes
                // this check, but Convert.ToInt32 then throws OverflowException.
                if (!uint.TryParse(elements[2], out radTime))
                {
                    var input_ = new[] { input };
                    var output_ = new[] { output };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, input_, output_, null, null));

                    return false;
                }

                var radTime_ = Convert.ToInt32(radTime);

                pd = PropertyNameHelper.GetPropertyDescriptor(re, "RadiationTime");
                if (!context.Validator.IsInRange(pd, radTime_))
                {
                    context.Logger2.LogOutOfRange(input, sec_, Resources.NLM_RadiationTime);
                }

                re.RadiationTime = radTime_;

                // 単位は固定
                if (re.TimeUnit != RadiationTimeUnitOptions.Milliseconds)
                {
                    re.TimeUnit = RadiationTimeUnitOptions.Milliseconds;
                }

                // 出力補正
                ushort elementPower;
                if (!ushort.TryParse(elements[3], out elementPower))
                {
                    var input_ = new[] { input };
                    var output_ = new[] { output };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, input_, output_, null, null));

                    return false;
                }

                // Uses the same times-ten scaling as the section-level PH value.
                var scaledElementPower = Convert.ToInt32(elementPower);
                scaledElementPower *= 10;

                pd = PropertyNameHelper.GetPropertyDescriptor(re, "LaserPowerOffset");
                if (!context.Validator.IsInRange(pd, scaledElementPower))
                {
                    context.Logger2.LogOutOfRange(input, sec_, Resources.NLM_PowerCor);
                }

                re.LaserPowerOffset = scaledElementPower;
            }

            // True is reached only when every element id has been processed without a parse
            // failure.
            return true;
        }
    }
}
