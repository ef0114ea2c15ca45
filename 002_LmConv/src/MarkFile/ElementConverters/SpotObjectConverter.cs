/*
 * Converts point-irradiation figures to and from a spot object element. Unlike the custom-shape
 * and point-radiation converters, here the object element itself carries the start point and the
 * irradiation time. Reading copies x, y and t into the figure. Writing fills those fields after
 * the common ones and then appends the name string element. Each write advances position by the
 * element's size and increments count once per element.
 */
using LmCore.MarkingData;
using System;

namespace LmConv.MarkFile.ElementConverters
{
    /// <summary>
    /// SpotIradFigureをLMF形式に変換するクラス
    /// </summary>
    internal class SpotObjectConverter : ObjectElementConverter
    {
        protected override unsafe MarkingObjectBase CreateMarkingObject(TObjectElement* objEntry)
        {
            return new PointIrradFigure();
        }

        protected override unsafe void ReadTypeSpecified(MarkingObjectBase obj, TObjectElement* objectEntry)
        {
            // Reading requires the base class to pass the figure created by CreateMarkingObject;
            // any other type throws InvalidOperationException.
            var spot = obj as PointIrradFigure;
            if (spot == null)
            {
                throw new System.InvalidOperationException("obj isn't PointIrradFigure.");
            }

            var spotElement = (TSpotObjectElement*)objectEntry;
            spot.StartPointX = spotElement->x;
            spot.StartPointY = spotElement->y;
            spot.IrradiationTime = (int)spotElement->t;
        }

        protected override unsafe void WriteElements(LmConv.Common.ExtendableBuffer buffer, ref int position, ref int count, MarkingObjectBase obj)
        {
            var spot = obj as PointIrradFigure;
            if (spot == null)
            {
                throw new System.InvalidOperationException("obj isn't PointIrradFigure.");
            }

            // 要素構成
            // 本体要素 -> 名前要素
            int size = sizeof(TSpotObjectElement);
            buffer.Alloc(size);
            fixed (byte* p = &buffer.Buffer[position])
            {
                var element = (TSpotObjectElement*)p;
                // The common fields are written through the shared object layout first; the spot
                // fields follow in the same struct.
                WriteCommon((TObjectElement*)element, obj, size, ObjectType.Spot);
                element->x = spot.StartPointX;
                element->y = spot.StartPointY;
                element->t = (uint)spot.IrradiationTime;
            }
            position += size;

            count++;

            StringElementConverter.Write(buffer, ref position, ref count, StringType.Name, obj.Name);
        }
    }
}
