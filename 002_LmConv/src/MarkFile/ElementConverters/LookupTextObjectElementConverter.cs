/*
 * Converts lookup text objects between the mark file's fixed text-object record and
 * LookupTextObject. The file splits layout into a layout code plus a kerning level, and only the
 * proportional code uses the level. The three Proportional layouts therefore share one layout code
 * with different kerning. Reading depends on the file version: interval type and space width come
 * only from version 2000 or later. Writing emits the text record followed by a separate Name
 * string element, and each adds one to count.
 */
using System;
using LmConv.Common;
using LmCore.MarkingData;
using LmConv.MarkFile.ElementConverters;
using LmCore.Utility;

namespace LmConv.MarkFile.ElementConverters
{
    class LookupTextObjectElementConverter : ObjectElementConverter
    {
        /// <summary>
        /// File-side layout codes. Their order gives the stored values (Fixed 0, Propotional 1,
        /// Justified 2), so reordering them changes what is written and read.
        /// </summary>
        enum TextLayoutParam
        {
            Fixed,
            Propotional,
            Justified
        }
        /// <summary>
        /// File-side kerning levels, stored as 0 to 2 in this order. They are only consulted when
        /// the layout code is Propotional.
        /// </summary>
        enum TextKerningParam
        {
            Level1,
            Level2,
            Level3
        }
        protected override unsafe MarkingObjectBase CreateMarkingObject(TObjectElement* objEntry)
        {
            // The record does not choose the object type. Its fields are copied in later by
            // ReadTypeSpecified.
            return new LookupTextObject();
        }

        protected override unsafe void ReadTypeSpecified(MarkingObjectBase obj, TObjectElement* objectEntry)
        {
            var textObj = obj as LookupTextObject;
            if (textObj == null) throw new InvalidOperationException("obj isn't LookupTextObject.");

            var tp = (TTextObjectElement*)objectEntry;

            // A shape code that matches no case leaves ShapeInternal as it was after construction.
            switch ((TTextObjectElement.Shape)tp->shape)
            {
                case TTextObjectElement.Shape.Horizontal:
                    textObj.ShapeInternal = TextShape.Straight;
                    break;
                case TTextObjectElement.Shape.ArcOutward:
                    textObj.ShapeInternal = TextShape.ArcOutward;
                    break;
                case TTextObjectElement.Shape.ArcInward:
                    textObj.ShapeInternal = TextShape.ArcInward;
                    break;
            }

            textObj.Font = tp->font;
            textObj.HOrigin = (TextOrigin)tp->h_origin;
            textObj.VOrigin = (TextVertOrigin)tp->v_origin;

            // An unknown layout code, or Propotional with an unknown kerning level, leaves Layout
            // unchanged.
            switch ((TextLayoutParam)tp->layout)
            {
                case TextLayoutParam.Fixed:
                    textObj.Layout = TextLayout.Fixed;
                    break;
                case TextLayoutParam.Justified:
                    textObj.Layout = TextLayout.Justified;
                    break;
                case TextLayoutParam.Propotional:
                    switch ((TextKerningParam)tp->kerning)
                    {
                        case TextKerningParam.Level1:
                            textObj.Layout = TextLayout.Proportional1;
                            break;
                        case TextKerningParam.Level2:
                            textObj.Layout = TextLayout.Proportional2;
                            break;
                        case TextKerningParam.Level3:
                            textObj.Layout = TextLayout.Proportional3;
                            break;
                    }
                    break;
            }

            // For older files IntervalType keeps its current value and SpaceWidth is forced to 0.
            if (ReadingFileVersion >= 2000)
            {
                // The raw byte is converted with EnumHelper.ConvertToEnum, with
                // CharIntervalType.Length passed alongside.
                textObj.IntervalType = EnumHelper.ConvertToEnum(
                    (int)tp->arc_interval_type2, CharIntervalType.Length);
                textObj.SpaceWidth = tp->space_width;
            }
            else
            {
                textObj.SpaceWidth = 0;
            }

            textObj.TextWidth = tp->justify_width;
            textObj.LineInterval = tp->line_interval;
            textObj.BoldWeight = tp->bold_width;
            textObj.CharHeight = tp->char_height;
            textObj.CharWidth = tp->char_width;
            textObj.CharInterval = tp->char_interval;
            textObj.Radius = tp->radius;
            textObj.CharIntervalAngle = tp->char_interval_angle;
            textObj.TextOpenAngle = tp->justify_angle;
            textObj.StartRowIndex = tp->start_row;
            textObj.EndRowIndex = tp->end_row;
        }

        protected override unsafe void WriteElements(
            ExtendableBuffer buffer, ref int position, ref int count, MarkingObjectBase obj)
        {
            var text = obj as LookupTextObject;
            if (text == null) throw new InvalidOperationException("obj isn't LookupTextObject.");

            // The record has a fixed size. The name is written as its own element after it.
            var size = sizeof(TTextObjectElement);

            buffer.Alloc(size);
            fixed (byte* ptr = &buffer.Buffer[position])
            {
                var t = (TTextObjectElement*)ptr;

                // WriteCommon fills the shared object header with this size and the LookupText
                // object type before the text-specific fields are set.
                WriteCommon((TObjectElement*)t, obj, size, ObjectType.LookupText);
                t->font = (byte)text.Font;
                switch (text.ShapeInternal)
                {
                    case (TextShape.Straight):
                        t->shape = (int)TTextObjectElement.Shape.Horizontal;
                        break;
                    case (TextShape.ArcOutward):
                        t->shape = (int)TTextObjectElement.Shape.ArcOutward;
                        break;
                    case (TextShape.ArcInward):
                        t->shape = (int)TTextObjectElement.Shape.ArcInward;
                        break;
                }
                t->h_origin = (byte)text.HOrigin;
                t->v_origin = (byte)text.VOrigin;
                // Kerning defaults to Level3 so that Fixed and Justified layouts still write a
                // defined level. The Proportional cases overwrite it; for example Proportional2
                // writes layout 1 and kerning 1.
                t->kerning = (int)TextKerningParam.Level3;
                switch (text.Layout)
                {
                    case (TextLayout.Fixed):
                        t->layout = (int)TextLayoutParam.Fixed;
                        break;
                    case (TextLayout.Justified):
                        t->layout = (int)TextLayoutParam.Justified;
                        break;
                    case (TextLayout.Proportional1):
                        t->layout = (int)TextLayoutParam.Propotional;
                        t->kerning = (int)TextKerningParam.Level1;
                        break;
                    case (TextLayout.Proportional2):
                        t->layout = (int)TextLayoutParam.Propotional;
                        t->kerning = (int)TextKerningParam.Level2;
                        break;
                    case (TextLayout.Proportional3):
                        t->layout = (int)TextLayoutParam.Propotional;
                        t->kerning = (int)TextKerningParam.Level3;
                        break;
                }
                t->arc_interval_type2 = (byte)text.IntervalType;
                t->justify_width = text.TextWidth;
                t->line_interval = text.LineInterval;
                // Oblique angle, bold line count and character rotation are written as zero rather
                // than taken from the object.
                t->oblique_angle = 0;
                t->bold_width = (ushort)text.BoldWeight;
                t->bold_pitch = (ushort)text.BoldFillPitch;
                t->bold_lines = 0;
                t->char_height = text.CharHeight;
                t->char_width = text.CharWidth;
                t->char_interval = text.CharInterval;
                t->char_rotate_angle = 0;
                t->radius = text.Radius;
                t->justify_angle = text.TextOpenAngle;
                t->char_interval_angle = text.CharIntervalAngle;
                // Row indexes are stored as short, so they round-trip only within -32768..32767.
                t->start_row = (short)text.StartRowIndex;
                t->end_row = (short)text.EndRowIndex;
                t->space_width = text.SpaceWidth;
            }
            position += size;
            count++;

            // The object's name follows as its own string element, which advances position and
            // count again.
            StringElementConverter.Write(buffer, ref position, ref count,
                StringType.Name, obj.Name);
        }

    }
}
