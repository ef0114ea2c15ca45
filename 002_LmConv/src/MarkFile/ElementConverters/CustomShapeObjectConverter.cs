/*
 * Converts custom-shape marking objects to and from mark-file elements. On write, the object
 * becomes a fixed-size object element, then a name string element, then one parameter element per
 * enabled shape element. position and count move forward with each element so the caller can keep
 * appending. On read only an empty CustomShapeObject is created here, and the string and parameter
 * overrides pass straight to the base handlers.
 */
using LmCore.MarkingData;
using System.Linq;

namespace LmConv.MarkFile.ElementConverters
{
    internal class CustomShapeObjectConverter : ObjectElementConverter
    {
        protected override unsafe MarkingObjectBase CreateMarkingObject(TObjectElement* objEntry)
        {
            return new CustomShapeObject(false);
        }

        /// <summary>
        /// No fields beyond the common object fields are stored for this type, so there is nothing
        /// type-specific to read.
        /// </summary>
        protected override unsafe void ReadTypeSpecified(MarkingObjectBase obj, TObjectElement* objectEntry)
        {
        }

        protected override unsafe void WriteElements(LmConv.Common.ExtendableBuffer buffer, ref int position, ref int count, MarkingObjectBase obj)
        {
            var customShape = obj as CustomShapeObject;
            if (customShape == null)
            {
                throw new System.InvalidOperationException("obj isn't CustomShapeObject.");
            }
            // 本体要素
            int size = sizeof(TCustomShapeObjectElement);
            buffer.Alloc(size);
            fixed (byte* p = &buffer.Buffer[position])
            {
                var element = (TCustomShapeObjectElement*)p;
                WriteCommon((TObjectElement*)element, obj, size, ObjectType.CustomShape);
            }
            position += size;

            count++;

            // 名前要素
            StringElementConverter.Write(buffer, ref position, ref count, StringType.Name, obj.Name);

            // 点列要素
            var target = customShape.Elements.Where(e => e.IsEnabled);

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
