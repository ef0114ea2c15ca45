/*
 * Reads and writes TrueType text objects through the object element converter flow.
 * CreateMarkingObject returns an empty TrueTypeObject, ReadTypeSpecified fills its layout,
 * hatching and character fields from the struct, and the string elements that follow are applied
 * through HandleStringObjParam. WriteElements writes the common header and type fields, then the
 * string elements in this order: text, optional text appendix, file name, font family and object
 * name. Text longer than MarkFileSpec.MaxLengthOfTrueTypeText is split into a TrueTypeText part
 * and a TrueTypeTextAppendix part. The reader rebuilds it by replacing Data on the first part and
 * appending the second, so the two must arrive in that order.
 */
using System;
using LmConv.Common;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmConv.MarkFile.ElementConverters
{
    class TrueTypeObjectConverter : ObjectElementConverter
    {
        /// <summary>
        /// The entry is not inspected here. All fields are filled later by ReadTypeSpecified and
        /// the string handlers.
        /// </summary>
        protected override unsafe MarkingObjectBase CreateMarkingObject(TObjectElement* objEntry)
        {
            return new TrueTypeObject();
        }

        protected override unsafe void ReadTypeSpecified(MarkingObjectBase obj, TObjectElement* objectEntry)
        {
            // Only TrueTypeObject instances can be filled, so anything else throws.
            if (obj is TrueTypeObject tt == false)
                throw new InvalidOperationException("obj isn't TrueTypeObject.");

            TTrueTypeObjectElement* entry = (TTrueTypeObjectElement*)objectEntry;

            // Enum fields are cast directly from their stored bytes, with no range check.
            tt.Shape = (TrueTypeShape)entry->shape;
            tt.HOrigin = (TrueTypeHOrigin)entry->h_origin;
            tt.VOrigin = (TrueTypeVOrigin)entry->v_origin;
            tt.Layout = (TrueTypeLayout)entry->layout;
            tt.IsKerningEnabled = Convert.ToBoolean(entry->kerning);
            tt.IsBold = Convert.ToBoolean(entry->is_bold);
            tt.IsItalic = Convert.ToBoolean(entry->is_italic);
            tt.CharHeight = entry->char_height;
            tt.CharWidth = entry->char_width;
            tt.CharInterval = entry->char_interval;
            tt.TextWidth = entry->justify_width;
            tt.LineInterval = entry->line_interval;
            tt.Radius = entry->radius;
            tt.CharIntervalAngle = entry->char_interval_angle;
            tt.ArcOpenAngle = entry->justify_angle;
            tt.IsHatched = Convert.ToBoolean(entry->is_hatched);
            tt.IsWithoutOutline = Convert.ToBoolean(entry->is_without_outline);
            tt.HatchingDirection = (TrueTypeHatchingDirection)entry->hatching_direction;
            tt.HatchingPitch = entry->hatching_pitch;
            tt.HatchingMargin = entry->hatching_margin;
        }

        protected override unsafe void WriteElements(ExtendableBuffer buffer, ref int position, ref int count, MarkingObjectBase obj)
        {
            if (obj is TrueTypeObject tt == false)
                throw new InvalidOperationException("obj isn't TrueTypeObject.");

            int size = sizeof(TTrueTypeObjectElement);
            buffer.Alloc(size);

            fixed (byte* p = &buffer.Buffer[position])
            {
                TTrueTypeObjectElement* entry = (TTrueTypeObjectElement*)p;

                // The start of the entry is treated as the common object element. WriteCommon
                // fills it with the size and ObjectType.TrueType before the TrueType fields are
                // set.
                WriteCommon((TObjectElement*)entry, obj, size, ObjectType.TrueType);

                entry->shape = (byte)tt.Shape;
                entry->layout = (byte)tt.Layout;
                entry->h_origin = (byte)tt.HOrigin;
                entry->v_origin = (byte)tt.VOrigin;

                entry->kerning = Convert.ToByte(tt.IsKerningEnabled);
                entry->is_bold = Convert.ToByte(tt.IsBold);
                entry->is_italic = Convert.ToByte(tt.IsItalic);
                entry->char_height = tt.CharHeight;
                entry->char_width = tt.CharWidth;
                entry->char_interval = tt.CharInterval;
                entry->justify_width = tt.TextWidth;
                entry->line_interval = tt.LineInterval;
                entry->radius = tt.Radius;
                entry->char_interval_angle = tt.CharIntervalAngle;
                entry->justify_angle = tt.ArcOpenAngle;

                entry->is_hatched = Convert.ToByte(tt.IsHatched);
                entry->is_without_outline = Convert.ToByte(tt.IsWithoutOutline);
                entry->hatching_direction = (byte)tt.HatchingDirection;
                // The pitch is narrowed to ushort and the margin to short, matching the struct
                // field types.
                entry->hatching_pitch = (ushort)tt.HatchingPitch;
                entry->hatching_margin = (short)tt.HatchingMargin;
            }

            position += size;
            count += 1;

            // The text is split into at most two strings. For example, with a limit of 10 and 25
            // characters of Data, the first 10 characters go out as TrueTypeText and the remaining
            // 15 as one TrueTypeTextAppendix.
            if (tt.Data.Length > MarkFileSpec.MaxLengthOfTrueTypeText)
            {
                StringElementConverter.Write(buffer, ref position, ref count, StringType.TrueTypeText, tt.Data.Substring(0, MarkFileSpec.MaxLengthOfTrueTypeText));
                StringElementConverter.Write(buffer, ref position, ref count, StringType.TrueTypeTextAppendix, tt.Data.Substring(MarkFileSpec.MaxLengthOfTrueTypeText));
            }
            else
            {
                StringElementConverter.Write(buffer, ref position, ref count, StringType.TrueTypeText, tt.Data);
            }

            // Only the file name, without its directory, is written.
            var file = System.IO.Path.GetFileName(tt.VECFilePath);
            StringElementConverter.Write(buffer, ref position, ref count, StringType.TrueTypeFile, file);
            StringElementConverter.Write(buffer, ref position, ref count, StringType.TrueTypeFont, tt.FontFamilyName);
            // The object name uses the generic Name type, which the reader passes to the base
            // handler through the default case.
            StringElementConverter.Write(buffer, ref position, ref count, StringType.Name, obj.Name);
        }

        protected override void HandleStringObjParam(MarkingObjectBase obj, string str, StringType strtype)
        {
            if (obj is TrueTypeObject tt == false)
                throw new InvalidOperationException("obj isn't TrueTypeObject.");

            switch (strtype)
            {
                case StringType.TrueTypeText:
                    tt.Data = str;
                    break;
                case StringType.TrueTypeFile:
                    // The file name is passed to SetDataResourceKey rather than stored directly as
                    // a path.
                    tt.SetDataResourceKey(str, true);
                    break;
                case StringType.TrueTypeFont:
                    tt.FontFamilyName = str;
                    break;
                case StringType.TrueTypeTextAppendix:
                    // Appends to the text set by the TrueTypeText case, so the appendix must be
                    // read after the text.
                    tt.Data += str;
                    break;
                default:
                    base.HandleStringObjParam(obj, str, strtype);
                    break;
            }
        }
    }
}
