/*
 * Converts the PointRadN sections of a ZLM input into point-radiation marking objects in two
 * passes. OnInitialize creates one object per matching section whose number appears in
 * PointRadSectionIds. It puts the object on the layer named by WA, assigns its ID through the
 * object-number converter, and registers it in targets.PointRadObjects under the section number.
 * OnConvert later fills each registered object from its section. A hard parse failure removes the
 * object from its layer list and from PointRadObjects, and replaces its logs with one
 * InvalidFormat entry. Out-of-range values are logged but still stored. OnConvert reads only the
 * objects that OnInitialize registered.
 */
using LmCore.Conversion.Properties;
using LmCore.MarkingData;
using LmCore.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    internal class ZlmPointRadSectionConverter : ZlmSectionConverter
    {
        internal override int? InitializationPriority => 4;

        internal override int? ConversionPriority => 3;

        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // The pattern needs "PointRad" followed by digits only, so "PointRad12" matches but
            // "PointRad12a" does not.
            foreach (string section in context.InputData.FindSections("^PointRad\\d+$"))
            {
                // The key is the section number. OnConvertPointRad later rebuilds the section name
                // from it with ConvertToKey.
                int key = ConvertToId("PointRad", section);

                // The object is created before the ID check because the rejection log below needs
                // it for its new name.
                var pointRad = MarkingObjectBase.CreateNewObject(MarkingObjectType.POINTRAD) as PointRadiationObject;

                // A section with an unsupported number is logged and skipped. Nothing is
                // registered for it, so OnConvert never sees it.
                if (!ZlmFileDefinitions.PointRadSectionIds.Contains(key))
                {
                    string[] oldNames =
                    {
                        FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_PointRad, key),
                    };
                    string[] newNames =
                    {
                        FileConversionLogFormatter.FormatIndexedName(pointRad),
                    };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, oldNames, newNames));
                    continue;
                }

                int value1;
                // A WA that parses but is not in LayerIds is logged as InvalidValue with no new
                // names and replaced by layer 0. If WA is absent or not an integer, layerId takes
                // whatever TryGetInt32 left in value1.
                if (context.InputData.TryGetInt32(section, "WA", out value1) && !ZlmFileDefinitions.LayerIds.Contains(value1))
                {
                    string[] oldNames =
                    {
                        FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_PointRad, key),
                        Resources.ZLM_LayerNo,
                    };
                    int newLayerId = 0;
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, oldNames, (string[])null, value1, (object)newLayerId));
                    value1 = newLayerId;
                }
                int layerId = value1;

                // The new object ID is derived from the section number by the converter that
                // ZlmSectionConverter supplies.
                pointRad.ID = GetObjectNumberConverter().ConvertFromFormerPointRadObjectNumber(key);

                targets.MarkingObjects[layerId].Add(pointRad);
                targets.PointRadObjects.Add(key, pointRad);
            }
        }

        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // Iterates over a copy because failed entries are removed from PointRadObjects inside
            // the loop.
            foreach (var kv in targets.PointRadObjects.ToArray())
            {
                int id = kv.Key;
                var pointRad = kv.Value;
                bool result = OnConvertPointRad(context, pointRad, id);
                if (!result)
                {
                    // Finds the layer list that holds this object. First throws
                    // InvalidOperationException if no list contains it.
                    targets.MarkingObjects.Values.First(v => v.Contains(pointRad)).Remove(pointRad);
                    targets.PointRadObjects.Remove(id);
                    // Clears the field-level logs filed under this section's name, so only the
                    // InvalidFormat summary below remains for the discarded object.
                    context.Logger2.RemoveLogs(FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_PointRad, id));

                    string[] oldNames =
                    {
                        FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_PointRad, id)
                    };
                    string[] newNames =
                    {
                        FileConversionLogFormatter.FormatIndexedName(pointRad),
                    };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, oldNames, newNames));
                }
            }
        }

        /// <summary>
        /// Returns false when X, Y, PH or WH fails to parse, when a scaling by 10 fails, or when an
        /// L entry is too short or fails element conversion. Values outside the validator's range
        /// are logged and stored anyway.
        /// </summary>
        private bool OnConvertPointRad(FileConversionContext context, PointRadiationObject pointRad, int id)
        {
            string section = ConvertToKey("PointRad", id);
            string pointRadText = FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_PointRad, id);
            // This name is used only as the new name in Unsupported logs for L entries.
            string indexedName = FileConversionLogFormatter.FormatIndexedName(pointRad, pointRad.ID);

            if (context.InputData.HasEntry(section, "X"))
            {
                int value;
                if (context.InputData.TryParse(section, "X", out value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(pointRad, "PositionX"), value))
                    {
                        context.Logger2.LogOutOfRange(pointRadText, Resources.ZLM_XOffset);
                    }
                    pointRad.PositionX = value;
                }
                else
                    return false;
            }

            if (context.InputData.HasEntry(section, "Y"))
            {
                int value;
                if (context.InputData.TryParse(section, "Y", out value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(pointRad, "PositionY"), value))
                    {
                        context.Logger2.LogOutOfRange(pointRadText, Resources.ZLM_YOffset);
                    }
                    pointRad.PositionY = value;
                }
                else
                    return false;
            }

            // PH is multiplied by 10 before it is stored, so PH 25 becomes a LaserPowerOffset of
            // 250. A failed TryMultiply fails the whole section.
            if (context.InputData.HasEntry(section, "PH"))
            {
                ushort value;
                if (context.InputData.TryParse(section, "PH", out value))
                {
                    ushort result;
                    if (!TryMultiply(value, 10, out result))
                        return false;
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(pointRad, "LaserPowerOffset"), result))
                    {
                        context.Logger2.LogOutOfRange(pointRadText, Resources.ZLM_PowerCor);
                    }
                    pointRad.LaserPowerOffset = result;
                }
                else
                    return false;
            }

            // WH is scaled by 10 in the same way, so WH 7 becomes a PulseCycleOffset of 70.
            if (context.InputData.HasEntry(section, "WH"))
            {
                ushort value;
                if (context.InputData.TryParse(section, "WH", out value))
                {
                    ushort result;
                    if (!TryMultiply(value, 10, out result))
                        return false;
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(pointRad, "PulseCycleOffset"), result))
                    {
                        context.Logger2.LogOutOfRange(pointRadText, Resources.ZLM_PulseCycleCor);
                    }
                    pointRad.PulseCycleOffset = result;
                }
                else
                    return false;
            }

            // Each L entry whose name is "L" followed by digits describes one radiation element;
            // the digits give the element ID.
            foreach (string entryName in context.InputData.FindEntries(section, "^L\\d+$"))
            {
                int elementId = ConvertToId("L", entryName);
                string elementText = FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_RadiationPositionAndTime, elementId);

                // An element ID outside PointRadEntryIds is logged as Unsupported and skipped. It
                // does not fail the section.
                if (!ZlmFileDefinitions.PointRadEntryIds.Contains(elementId))
                {
                    string[] oldNames =
                    {
                        pointRadText,
                        elementText,
                    };
                    string[] newNames =
                    {
                        indexedName,
                    };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.Unsupported, oldNames, newNames));
                    continue;
                }

                // The element must already exist in pointRad.Elements; conversion only fills
                // existing elements. If it is missing, an InvalidOperationException is thrown.
                var element = pointRad.Elements.Where(e => e.ID == elementId).FirstOrDefault();
                if (element == null)
                {
                    throw new InvalidOperationException("定点要素の初期化に失敗しています。");
                }

                // An entry whose text cannot be read is skipped and does not count as a failure.
                string text = string.Empty;
                if (!context.InputData.TryGetString(section, entryName, out text))
                    continue;
                // This compares the character length of the raw text with the number of items in
                // PointRadEntryLength. OnConvertPointRadElement then checks the count of
                // comma-separated items against the same number.
                if (text.Length < ZlmFileDefinitions.PointRadEntryLength.Count())
                {
                    return false;
                }
                // Passes the section number, not the text; the element method reads the L entry
                // again itself.
                if (!OnConvertPointRadElement(context, element, id))
                    return false;
                // The element is marked enabled. Then the element with this ID is removed through
                // pointRad.Remove and the converted instance is added back with pointRad.Add.
                element.IsEnabled = true;
                pointRad.Remove(pointRad.Elements.First(e => e.ID == elementId));
                pointRad.Add(element);
            }

            return true;
        }

        /// <summary>
        /// Reads the L entry named after the element's ID as comma-separated items 0 to 3: X, Y,
        /// radiation time and power offset. Any further items are ignored. With at least as many
        /// items as PointRadEntryLength has, a power item of "3" is stored as 30. If any item fails
        /// to parse, the method returns false. If the entry cannot be read, it returns true without
        /// changes.
        /// </summary>
        private bool OnConvertPointRadElement(FileConversionContext context, PointRadiationElement element, int sectionId)
        {
            string section = ConvertToKey("PointRad", sectionId);

            int elementId = element.ID;
            string key = ConvertToKey("L", elementId);

            string text;
            if (context.InputData.TryGetString(section, key, out text))
            {
                // Guards against a null text so that Split is never called on null.
                text = text ?? string.Empty;

                string sectionName = FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_PointRad, sectionId);
                string elementName = FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_RadiationPositionAndTime, elementId);

                string[] items = text.Split(',');
                if (items.Length < ZlmFileDefinitions.PointRadEntryLength.Count())
                {
                    return false;
                }

                if (!element.IsEnabled)
                {
                    element.IsEnabled = true;
                }

                int value;
                if (int.TryParse(items[0], out value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(element, "PositionX"), value))
                    {
                        context.Logger2.LogOutOfRange(sectionName, elementName, Resources.ZLM_XCoord);
                    }
                    element.PositionX = value;
                }
                else
                    return false;

                if (int.TryParse(items[1], out value))
                {
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(element, "PositionY"), value))
                    {
                        context.Logger2.LogOutOfRange(sectionName, elementName, Resources.ZLM_YCoord);
                    }
                    element.PositionY = value;
                }
                else
                    return false;

                uint uint32Value;
                // Parsing as uint rejects negative text such as "-5". A value above int.MaxValue
                // makes Convert.ToInt32 throw OverflowException instead of returning false.
                if (uint.TryParse(items[2], out uint32Value))
                {
                    int int32Value = Convert.ToInt32(uint32Value);
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(element, "RadiationTime"), int32Value))
                    {
                        context.Logger2.LogOutOfRange(sectionName, elementName, Resources.ZLM_RadiationTime);
                    }
                    element.RadiationTime = int32Value;
                }
                else
                    return false;
                // Radiation times are always stored as microseconds, whatever unit the element had
                // before.
                if (element.TimeUnit != RadiationTimeUnitOptions.Microseconds)
                {
                    element.TimeUnit = RadiationTimeUnitOptions.Microseconds;
                }

                ushort uint16Value;
                // The power item is scaled by 10 like PH in the section header. A failed
                // TryMultiply fails the element.
                if (ushort.TryParse(items[3], out uint16Value))
                {
                    ushort hardwareLaserPowerOffset;
                    if (!TryMultiply(uint16Value, 10, out hardwareLaserPowerOffset))
                        return false;
                    if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(element, "LaserPowerOffset"), hardwareLaserPowerOffset))
                    {
                        context.Logger2.LogOutOfRange(sectionName, elementName, Resources.ZLM_PowerCor);
                    }
                    element.LaserPowerOffset = hardwareLaserPowerOffset;
                }
                else
                    return false;
            }

            return true;
        }
    }
}
