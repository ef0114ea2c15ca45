/*
 * Converts 3D shape settings between ThreeDimensionalShape objects and the
 * T3DShapeSettingsParamElement layout. Unlike the GeneralSetting converters, reading builds and
 * returns a new ThreeDimensionalShape from the entry, passing the file and entry->num, which the
 * writer fills from shape.ID. The shape's name travels in a separate string element that follows
 * the struct and is applied through HandleStringElement. WriteEntry is implemented here: it writes
 * the struct and then that name string.
 */
using System;
using LmConv.Common;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmConv.MarkFile.ElementConverters
{
    class ThreeDimensionalShapeParamConverter : ParamElementConverter
    {
        protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope)
        {
            // The file is needed to construct the shape, so any other scope throws.
            if (scope is MarkingFile file == false)
                throw new InvalidOperationException("scope isn't MarkingFile.");

            T3DShapeSettingsParamElement* entry = (T3DShapeSettingsParamElement*)paramEntry;

            // The entry's height field holds the shape's Length, matching how WriteEntry stores
            // it.
            return new ThreeDimensionalShape(file, entry->num)
            {
                ShapeType = (ThreeDimensionalShapeType)entry->type,
                ConcaveConvexType = (ConcaveConvexType)entry->is_concave,
                ProjectionType = (ProjectionType)entry->mapping,
                PositionX = entry->offset_x,
                PositionY = entry->offset_y,
                PositionZ = entry->offset_z,
                AngleX = entry->angle_x,
                AngleY = entry->angle_y,
                AngleZ = entry->angle_z,
                Width = entry->width,
                Length = entry->height,
                Diameter = entry->diameter,
                Diameter2 = entry->diameter2
            };
        }

        protected override void HandleStringElement(SettingBase setting, string str, StringType strtype)
        {
            base.HandleStringElement(setting, str, strtype);

            // The base handler runs first. Only ThreedShapeName strings set the name.
            if (strtype == StringType.ThreedShapeName)
                setting.Name = str;
        }

        protected override unsafe void WriteEntry(SettingBase setting, ExtendableBuffer buffer, ref int position, ref int count)
        {
            if (setting is ThreeDimensionalShape shape == false)
                throw new InvalidOperationException("setting isn't ThreeDimensionalShape.");

            int size = sizeof(T3DShapeSettingsParamElement);
            buffer.Alloc(size);

            fixed (byte* p = &buffer.Buffer[position])
            {
                T3DShapeSettingsParamElement* entry = (T3DShapeSettingsParamElement*)p;

                entry->super.element.size = (ushort)size;
                entry->super.element.type = 8195;
                entry->super.param_type = 30;
                // ID and the enum values are narrowed to one byte, keeping the low 8 bits, so an
                // ID of 300 would be stored as 44.
                entry->num = (byte)shape.ID;
                entry->type = (byte)shape.ShapeType;
                entry->is_concave = (byte)shape.ConcaveConvexType;
                entry->mapping = (byte)shape.ProjectionType;
                entry->offset_x = shape.PositionX;
                entry->offset_y = shape.PositionY;
                entry->offset_z = shape.PositionZ;
                entry->angle_x = shape.AngleX;
                entry->angle_y = shape.AngleY;
                entry->angle_z = shape.AngleZ;
                entry->width = shape.Width;
                // Length goes into the height field, and reading takes it back from there.
                entry->height = shape.Length;
                entry->diameter = shape.Diameter;
                entry->diameter2 = shape.Diameter2;
            }

            position += size;
            count += 1;
            // The name follows directly after the struct. The string writer moves position and
            // count forward by itself.
            StringElementConverter.Write(buffer, ref position, ref count, StringType.ThreedShapeName, shape.Name);
        }
    }

}
