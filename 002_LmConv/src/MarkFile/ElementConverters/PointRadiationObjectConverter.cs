/*
 * Converts point-radiation marking objects to and from mark-file elements. Writing emits the
 * object element with only the common fields, then the name string element, then one parameter
 * element per radiation element sorted by ID, moving position and count forward for each. Reading
 * creates an empty PointRadiationObject, because the object element holds nothing type-specific.
 * Its string and parameter entries go to the base handlers.
 */
using LmCore.MarkingData;
using System.Linq;

namespace LmConv.MarkFile.ElementConverters
{
    internal class PointRadiationObjectConverter : ObjectElementConverter
    {
        protected override unsafe MarkingObjectBase CreateMarkingObject(TObjectElement* objEntry)
        {
            return new PointRadiationObject();
        }

        protected override unsafe void ReadTypeSpecified(MarkingObjectBase obj, TObjectElement* objectEntry)
        {
        }

        protected override unsafe void WriteElements(LmConv.Common.ExtendableBuffer buffer, ref int position, ref int count, MarkingObjectBase obj)
        {
            var point = obj as PointRadiationObject;
            if (point == null)
            {
                throw new System.InvalidOperationException("obj isn't PointRadiationObject.");
            }

            // 本体要素
            int size = sizeof(TPointRadiationObjectElement);
            buffer.Alloc(size);
            fixed (byte* p = &buffer.Buffer[position])
            {
                var element = (TPointRadiationObjectElement*)p;
                WriteCommon((TObjectElement*)element, obj, size, ObjectType.PointRad);
            }
            position += size;
            count++;

            // 名前要素
            StringElementConverter.Write(buffer, ref position, ref count, StringType.Name, obj.Name);

            // 敷設器要素
            var target = point.Elements.OrderBy(e => e.ID);
            foreach (var element in target)
            {
                ParamElementConverter.Write(element, buffer, ref position, ref count);
            }
        }

        protected override void HandleStringObjParam(MarkingObjectBase obj, string str, StringType strtype)
        {
            base.HandleStringObjParam(obj, str, strtype);
        }

        protected override void HandleParam(MarkingObjectBase obj, SettingBase param)
        {
            base.HandleParam(obj, param);
        }
    }
}
