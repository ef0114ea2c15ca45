/*
 * Reads and writes the line segments of a custom shape as parameter elements. Reading requires the
 * scope to be a CustomShapeObject. It returns null for entries whose shape type byte is not Line,
 * and otherwise fills a new LineElement created for that shape. Writing emits one fixed-size
 * element holding the common parameter header, the shared shape fields (index, enabled, type and
 * dash settings) and the start and end coordinates, then advances position and count. The type
 * byte comes from the element's ShapeType, and the reader checks that byte against Line.
 */
using System;
using LmCore.MarkingData;

namespace LmConv.MarkFile.ElementConverters
{
    /// <summary>
    /// LineElementのLMF入出力行うクラス
    /// </summary>
    internal class LineElementParamConverter : ParamElementConverter
    {
        protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope)
        {
            var customShape = scope as CustomShapeObject;
            if (customShape == null)
            {
                throw new System.InvalidOperationException("scope isn't CustomShapeObject.");
            }

            // Reinterprets the entry as the line layout, whose shared shape fields sit under
            // zukei_comm and whose common parameter header sits under zukei_comm.super.
            var p = (TZukeiLineParamElement*)paramEntry;

            //図形タイプがLINE指定でなかった場合は読み込まず抜ける
            if (p->zukei_comm.type != (byte)CustomShapeType.Line)
            {
                return null;
            }

            // The element is created before the index check, so an out-of-range index still
            // returns a LineElement that carries only what its constructor set.
            var line = new LineElement(customShape);

            //処理動作順の取得
            var minIndex = LmData.Properties.Constants.Default.CustomShapeElementIndexMin;
            var maxIndex = LmData.Properties.Constants.Default.CustomShapeElementIndexMax;
            // Both bounds are inclusive, and only an in-range index fills ID, the common settings
            // and the coordinates.
            if (minIndex <= p->zukei_comm.index && p->zukei_comm.index <= maxIndex)
            {
                line.ID = System.Convert.ToInt32(p->zukei_comm.index);

                //共通設定
                line.IsEnabled = System.Convert.ToBoolean(p->zukei_comm.enabled);
                line.IsDashed = System.Convert.ToBoolean(p->zukei_comm.dashed);
                line.DashedLineLength = System.Convert.ToInt32(p->zukei_comm.dash_line_real);
                line.DashedLinePitch = System.Convert.ToInt32(p->zukei_comm.dash_line_empty);

                //Line特有設定
                line.StartPositionX = System.Convert.ToInt32(p->start_x);
                line.StartPositionY = System.Convert.ToInt32(p->start_y);
                line.EndPositionX = System.Convert.ToInt32(p->end_x);
                line.EndPositionY = System.Convert.ToInt32(p->end_y);
            }

            return line;
        }

        protected override unsafe void WriteEntry(SettingBase setting, LmConv.Common.ExtendableBuffer buffer, ref int position, ref int count)
        {
            var line = setting as LineElement;
            if (line == null)
            {
                throw new System.InvalidOperationException("setting isn't LineElement.");
            }

            int size = sizeof(TZukeiLineParamElement);
            buffer.Alloc(size);
            fixed (byte* p = &buffer.Buffer[position])
            {
                var e = (TZukeiLineParamElement*)p;
                e->zukei_comm.super.element.type = ELEMENT_TYPE.ELEMENT_TYPE_PARAM;
                e->zukei_comm.super.element.size = (ushort)size;
                e->zukei_comm.super.param_type = (ushort)GET_PARAM_TYPE.LINE_INFO;
                //本依存部分
                e->zukei_comm.index = System.Convert.ToUInt32(line.ID);
                e->zukei_comm.enabled = System.Convert.ToByte(line.IsEnabled);
                // The reader accepts an entry only when this byte equals CustomShapeType.Line.
                e->zukei_comm.type = System.Convert.ToByte(line.ShapeType);
                e->zukei_comm.dashed = System.Convert.ToByte(line.IsDashed);
                e->zukei_comm.dash_line_real = line.DashedLineLength;
                e->zukei_comm.dash_line_empty = line.DashedLinePitch;
                e->start_x = line.StartPositionX;
                e->start_y = line.StartPositionY;
                e->end_x = line.EndPositionX;
                e->end_y = line.EndPositionY;
            }
            // position moves past exactly this element, and count records one more element
            // written.
            position += size;

            count++;
        }
    }
}
