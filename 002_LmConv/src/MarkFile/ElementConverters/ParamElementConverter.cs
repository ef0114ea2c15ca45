/*
 * Base class for parameter element converters, and the dispatch between element types and
 * converter classes. Reading picks a new converter from the element's param_type and gives it the
 * file version. The subclass then decodes the element, and any string elements directly after it
 * are passed to HandleStringElement. Writing picks a converter from the setting's Type and does
 * nothing for types it doesn't know. Offset or position and count are cursors shared through ref
 * parameters: each element read or written advances them by its size and by one.
 */
using LmConv.Common;
using LmCore.MarkingData;
using System;

namespace LmConv.MarkFile.ElementConverters
{
    abstract class ParamElementConverter
    {
        /// <summary>
        /// Set only by Read just before ReadEntry, so it stays 0 in converters created any other
        /// way, such as for writing.
        /// </summary>
        int _readingFileVersion;
        protected int ReadingFileVersion
        {
            get { return _readingFileVersion; }
        }

        internal unsafe static SettingBase Read(
            byte* buffer,
            ref uint offset,
            ref int count,
            uint bufferSize,
            uint numOfElements,
            MarkingDataBase scope,
            int readingFileVersion)
        {
            // The header is only addressed here. ReadEntry checks bounds before reading any of its
            // fields.
            var entry = (TParamElement*)(buffer + offset);

            // A new converter is created for every element, so the version stored on it never
            // carries over between reads.
            var reader = GetReader(entry);
            reader._readingFileVersion = readingFileVersion;
            return reader.ReadEntry(buffer, ref offset, ref count, bufferSize, numOfElements, scope);
        }

        internal static void Write(SettingBase setting, ExtendableBuffer buffer,
            ref int position, ref int count)
        {
            ParamElementConverter writer = GetWriter(setting);
            // Settings with no writer are skipped silently, leaving position and count unchanged.
            if (writer != null)
            {
                writer.WriteEntry(setting, buffer, ref position, ref count);
            }
        }

        private static unsafe ParamElementConverter GetReader(TParamElement* entry)
        {
            switch ((ParamType)entry->param_type)
            {
                case ParamType.General:
                    return new GeneralParamConverter();
                case ParamType.Laser:
                    return new LaserParamConverter();
                case ParamType.StepRepeat:
                    return new StepRepeatParamConverter();
                case ParamType.StepRepeatAdjust:
                    return new StepRepeatAdjustParamConverter();
                case ParamType.ExpiryDate:
                    return new ExpiryParamConverter();
                case ParamType.Counter:
                    return new CounterParamConverter();
                case ParamType.CounterReset:
                    return new CounterResetParamConverter();
                case ParamType.Lot:
                    return new LotParamConverter();
                case ParamType.LotPeriod:
                    return new LotPeriodParamConverter();
                case ParamType.Rank:
                    return new RankParamConverter();
                case ParamType.RankData:
                    return new RankDataParamConverter();
                case ParamType.ExtOffset:
                    return new ExtOffsetConverter();
                case ParamType.ExtOffsetData:
                    return new ExtOffsetDataParamConverter();
                case ParamType.BarcodePattern:
                    return new BarcodePatternParamConverter();
                case ParamType.BarcodeText:
                // Both barcode text codes share one converter.
                case ParamType.BarcodeText2:
                    return new BarcodeTextParamConverter();
                case ParamType.PositionCorrect:
                    return new PositionCorrectParamConverter();
                case ParamType.CodeVerify:
                    return new CodeVerifyParamConverter();
                case ParamType.MachineInfo:
                    return new MachineInfoParamConverter();
                case ParamType.Flying:
                    return new FlyingParamConverter();
                case ParamType.LookupList:
                    return new LookupListParamConverter();
                case ParamType.PointRad:
                    return new PointRadiationParamConverter();
                case ParamType.Trigger:
                    return new TriggerParamConverter();
                case ParamType.CharacterVerify:
                    return new CharacterVerifyParamConverter();
                case ParamType.TrigerOnlyVerify:
                    return new TriggerOnlyVerifyParamConverter();
                case ParamType.ZukeiLine:
                    return new LineElementParamConverter();
                case ParamType.ZukeiCircle:
                    return new CircleElementParamConverter();
                case ParamType.ZukeiArc:
                    return new ArcElementParamConverter();
                case ParamType.ThreedShapeSettings:
                    return new ThreeDimensionalShapeParamConverter();
                case ParamType.Finder:
                    return new FinderParamConverter();
                default:
                    // Unrecognised parameter types get a converter that decodes nothing, so the
                    // element and its strings are still stepped over.
                    return new UnknownParamConverter();
            }
        }

        private static ParamElementConverter GetWriter(SettingBase setting)
        {
            switch (setting.Type)
            {
                case SettingType.LaserBaseSetting:
                    return new LaserParamConverter();
                case SettingType.GeneralSetting:
                    return new GeneralParamConverter();
                case SettingType.FunctionDateSetting:
                    return new ExpiryParamConverter();
                case SettingType.FunctionCounterSetting:
                    return new CounterParamConverter();
                case SettingType.FunctionLotSetting:
                    return new LotParamConverter();
                case SettingType.FunctionRankSetting:
                    return new RankParamConverter();
                case SettingType.StepRepeatSetting:
                    return new StepRepeatParamConverter();
                case SettingType.ExternalOffsetSetting:
                    return new ExtOffsetConverter();
                case SettingType.FlyingSetting:
                    return new FlyingParamConverter();
                case SettingType.LookupListSetting:
                    return new LookupListParamConverter();
                case SettingType.PointRadiationElement:
                    return new PointRadiationParamConverter();
                case SettingType.CustomShapeElement:
                    {
                        var zs = setting as CustomShapeElement;
                        // A CustomShapeElement that doesn't cast, or whose shape is not line,
                        // circle or arc, breaks out and gets no writer.
                        if (zs != null) switch (zs.ShapeType)
                            {
                                case CustomShapeType.Line:
                                    return new LineElementParamConverter();
                                case CustomShapeType.Circle:
                                    return new CircleElementParamConverter();
                                case CustomShapeType.Arc:
                                    return new ArcElementParamConverter();
                            }
                        break;
                    }
                case SettingType.ThreeDimensionalShape:
                    return new ThreeDimensionalShapeParamConverter();
                case SettingType.FinderSetting:
                    return new FinderParamConverter();
            }
            // Setting types not listed above return null, so Write emits nothing for them.
            return null;
        }

        private unsafe SettingBase ReadEntry(byte* buffer, ref uint offset,
            ref int count, uint bufferSize, uint numOfElements, MarkingDataBase scope)
        {
            var entry = (TElement*)(buffer + offset);
            var paramEnry = (TParamElement*)entry;

            // offset > bufferSize is tested first because the values are unsigned. Offset 120 with
            // bufferSize 100 would otherwise make bufferSize - offset wrap to a huge number and
            // pass. The remaining tests require a whole header and the whole declared element
            // inside the buffer. Failing any of them returns null without moving offset or count.
            if (offset > bufferSize || bufferSize - offset < sizeof(TElement) || entry->size > bufferSize - offset)
                return null;

            SettingBase setting;
            try
            {
                try
                {
                    setting = this.ReadTypeSpecified(paramEnry, scope);
                }
                finally
                {
                    // The finally block moves past the element even when ReadTypeSpecified throws,
                    // so the catch below starts at the next element.
                    offset += entry->size;
                    count++;
                }

                // Following string elements belong to this parameter until count reaches
                // numOfElements or a non-string element appears. count rises on every pass, so a
                // zero-size entry cannot loop forever.
                while (count < numOfElements)
                {
                    entry = (TElement*)(buffer + offset);
                    // A string element that doesn't fit stops reading and returns null, leaving
                    // offset at that element.
                    if (offset > bufferSize || bufferSize - offset < sizeof(TElement) || entry->size > bufferSize - offset)
                        return null;
                    if (entry->type != (int)ElementType.StringEntry)
                        break;

                    var strEntry = (TStringElement*)entry;
                    var str = StringElementConverter.Read(strEntry);
                    // The string goes to HandleStringElement with its StringType, together with
                    // whatever setting ReadTypeSpecified returned.
                    HandleStringElement(setting, str, (StringType)strEntry->type);
                    offset += entry->size;
                    count++;
                }
                return setting;
            }
            catch
            {
                // On failure the remaining strings of this parameter are skipped with the same
                // checks before rethrowing. Offset and count then already point at the next
                // non-string element when the exception propagates.
                while (count < numOfElements)
                {
                    entry = (TElement*)(buffer + offset);
                    if (offset > bufferSize || bufferSize - offset < sizeof(TElement) || entry->size > bufferSize - offset
                        || entry->type != (int)ElementType.StringEntry)
                        break;

                    offset += entry->size;
                    count++;
                }
                throw;
            }
        }

        /// <summary>
        /// Decodes one element. Returning null means no setting was produced, for example when the
        /// element only updates settings already in scope.
        /// </summary>
        protected abstract unsafe SettingBase ReadTypeSpecified(
            TParamElement* paramEntry, MarkingDataBase scope);

        protected abstract void WriteEntry(SettingBase setting, ExtendableBuffer buffer,
            ref int position, ref int count);

        /// <summary>
        /// By default only Name strings are applied and other string types are ignored. Subclasses
        /// override this to handle more types or none.
        /// </summary>
        protected virtual void HandleStringElement(SettingBase setting, string str, StringType strtype)
        {
            if (strtype == StringType.Name)
            {
                setting.Name = str;
            }
        }
    }
}
