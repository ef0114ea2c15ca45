/*
 * Reads and writes the barcode text parameter entry, a fixed-size unmanaged struct in the mark
 * file byte buffer, against a BarcodeObject. Reading casts the generic parameter pointer to the
 * barcode text layout and uses the part byte to choose what to copy: part 0 holds the
 * human-readable text settings, and part 1 holds only composite text offsets for GS1 DataBar or
 * EAN objects. Several fields are copied only when ReadingFileVersion reaches their threshold.
 * Writing goes through the internal Write method, which takes an explicit part, because the
 * overridden WriteEntry throws.
 */
using System;
using LmConv.Common;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmConv.MarkFile.ElementConverters
{
    class BarcodeTextParamConverter : ParamElementConverter
    {
        protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope)
        {
            TBarcodeTextParamElement* entry = (TBarcodeTextParamElement*)paramEntry;

            // Any scope that is not a BarcodeObject throws, so the branches below always have a
            // barcode to assign to.
            if (scope is BarcodeObject barcode == false)
                throw new InvalidOperationException("scope isn't BarcodeObject.");

            if (barcode != null && entry->part == 0)
            {
                barcode.TextOffsetX = entry->offset_x;
                barcode.TextOffsetY = entry->offset_y;
                barcode.CharHeight = entry->char_height;
                barcode.CharWidth = entry->char_width;
                barcode.CharInterval = entry->char_interval;
                barcode.Font = entry->font;

                barcode.BoldWeight = entry->bold_width;

                barcode.HumanReadableLaserPowerOffset = entry->power;
                barcode.HumanReadableScanSpeedOffset = entry->speed;

                // The pulse offset is widened with Convert.ToInt32. Files below version 119 leave
                // the object's existing value in place.
                if (ReadingFileVersion >= 119)
                    barcode.HumanReadablePulseCycleOffset = Convert.ToInt32(entry->pulse);

                if (ReadingFileVersion >= 103)
                { barcode.LineInterval = entry->line_interval; }

                if (ReadingFileVersion >= 126)
                    barcode.IsInsertLineFeeds = !Convert.ToBoolean(entry->ignore_linefeed);

                // Auto adjust is cleared before the version check, so a file below 2000 reads as
                // not auto-adjusted instead of keeping a value set earlier.
                barcode.IsHumanReadableAutoAdjust = false;
                if (ReadingFileVersion >= 2000)
                    barcode.IsHumanReadableAutoAdjust = Convert.ToBoolean(entry->auto_posiotion);

            }
            else if (entry->part == 1 && ReadingFileVersion >= 116)
            {
                // Part 1 needs version 116 or later. GS1 DataBar objects accept it from 116, EAN
                // objects only from 3200, and every other barcode type ignores it.
                if (scope is GS1DataBarObject gs1)
                {
                    gs1.CompositeTextOffsetX = entry->offset_x;
                    gs1.CompositeTextOffsetY = entry->offset_y;
                }
                else if (scope is EANCodeObject ean && ReadingFileVersion >= 3200)
                {
                    ean.CompositeTextOffsetX = entry->offset_x;
                    ean.CompositeTextOffsetY = entry->offset_y;
                }
            }
            // Null is returned because every value is stored on the scope object and no separate
            // setting is produced.
            return null;
        }

        /// <summary>
        /// This generic path is never used for barcode text. Callers must use Write with a part
        /// number.
        /// </summary>
        protected override void WriteEntry(SettingBase setting, ExtendableBuffer buffer, ref int position, ref int count)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Fills one entry at position, then moves position forward by the struct size and adds one
        /// to count, so the next writer appends right after it.
        /// </summary>
        internal unsafe void Write(ExtendableBuffer buffer, ref int position, ref int count, BarcodeObject barcode, int part)
        {
            var size = sizeof(TBarcodeTextParamElement);
            buffer.Alloc(size);

            fixed (byte* p = &buffer.Buffer[position])
            {
                var entry = (TBarcodeTextParamElement*)p;

                // The param_type starts as 15 and is replaced with 21 when part is 1.
                entry->super.element.type = 8195;
                entry->super.element.size = (ushort)size;
                entry->super.param_type = 15;
                entry->object_id = (ushort)barcode.ID;
                entry->part = (byte)part;

                // bold_type and bold_lines are always written as zero, and bold_pitch comes from
                // FillPitch.
                entry->bold_type = 0;
                entry->bold_pitch = (ushort)barcode.FillPitch;
                entry->bold_lines = 0;
                // The cast keeps the low 16 bits, like the other offsets, so -1 is stored as 65535.
                entry->pulse = (ushort)barcode.HumanReadablePulseCycleOffset;
                // Stores the inverse of IsInsertLineFeeds, which the reader negates again.
                entry->ignore_linefeed = Convert.ToByte(!barcode.IsInsertLineFeeds);

                // For a part other than 0 or 1, only the header and the common fields above are
                // filled in.
                if (part == 0)
                {
                    entry->offset_x = barcode.TextOffsetX;
                    entry->offset_y = barcode.TextOffsetY;
                    entry->char_height = barcode.CharHeight;
                    entry->char_width = barcode.CharWidth;
                    entry->char_interval = barcode.CharInterval;
                    entry->font = (byte)barcode.Font;
                    entry->bold_width = (ushort)barcode.BoldWeight;
                    // Negative offsets keep their low 16 bits, so a power offset of -5 is stored
                    // as 65531.
                    entry->power = (ushort)barcode.HumanReadableLaserPowerOffset;
                    entry->speed = (ushort)barcode.HumanReadableScanSpeedOffset;
                    entry->line_interval = barcode.LineInterval;
                    entry->auto_posiotion = Convert.ToByte(barcode.IsHumanReadableAutoAdjust);
                }
                else if (part == 1)
                {
                    entry->super.param_type = 21;
                    // Both type checks run one after the other. If an object matched both, the EAN
                    // offsets would be the ones left in the entry.
                    if (barcode is GS1DataBarObject gs1)
                    {
                        entry->offset_x = gs1.CompositeTextOffsetX;
                        entry->offset_y = gs1.CompositeTextOffsetY;
                    }
                    if (barcode is EANCodeObject ean)
                    {
                        entry->offset_x = ean.CompositeTextOffsetX;
                        entry->offset_y = ean.CompositeTextOffsetY;
                    }
                }
            }

            position += size;
            count += 1;
        }
    }
}
