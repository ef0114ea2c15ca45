/*
 * Builds the 3D surface shapes of a marking file from the input's SurfaceN sections.
 * Initialization, in 3D mode only, creates a shape for each such section whose number is a defined
 * layer id, registering it in targets.ThreeDimShapes and on the owner file. Conversion fills each
 * registered shape through OnSurfaceConvert. A surface that fails is removed along with its
 * earlier logs and gets one invalid-format log; one that succeeds is linked to the object group
 * with the same id. In 3D mode, groups still unlinked then each get a new default shape at a free
 * id.
 */
using LmCore.Conversion.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    /// <summary>
    /// Represents the "Surface" section converter for ZLM format files.
    /// </summary>
    internal class ZlmSurfaceSectionConverter : ZlmSectionConverter
    {
        /// <summary>
        /// Gets the processing priority for initialization processing.
        /// </summary>
        internal override int? InitializationPriority { get { return 4; } }

        /// <summary>
        /// Gets the conversion processing priority.
        /// </summary>
        internal override int? ConversionPriority { get { return 4; } }

        /// <summary>
        /// Allows the implementation of initializing by executing class processing to be implemented
        /// before converting the section.
        /// </summary>
        /// <remarks>This method is called from the  <see cref="ZlmSectionConverter.InitializeSection"/> method.</remarks>
        /// <param name="context">The file convert context.</param>
        /// <param name="targets">The target class that is initialized during section processing.</param>
        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // Outside 3D mode no shapes are created here, so the conversion loop below has nothing
            // to process unless ThreeDimShapes was filled elsewhere.
            if (context.Is3D)
            {
                // Matches whole section names such as Surface0 or Surface12; the number after the
                // prefix becomes the surface id.
                var sectionNames = context.InputData.FindSections("^Surface\\d+$");
                foreach (var name in sectionNames)
                {
                    var surfaceId = ConvertToId("Surface", name);
                    var surface = targets.Owner as MarkingFile;
                    // The shape is given the one-based id, so surface 0 becomes shape 1.
                    var shape = new ThreeDimensionalShape(surface, surfaceId + 1);
                    // A surface number outside the defined layer ids is only logged; its shape is
                    // built solely to name the target in the log and is never added.
                    if (ZlmFileDefinitions.LayerIds.Contains(surfaceId) == false)
                    {
                        var s1 = FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Surface, surfaceId);
                        var s2 = FileConversionLogFormatter.FormatIndexedName(shape);
                        context.Logger2.Add(FileConversionLog.Create(
                            FileConversionResults.InvalidFormat, new[] { s1 }, new[] { s2 }));
                    }
                    else
                    {
                        // The dictionary is keyed by the zero-based surface id, the same key used
                        // to find the matching object group during conversion; Add throws if the
                        // same id appears twice.
                        targets.ThreeDimShapes.Add(surfaceId, shape);
                        surface.Add(shape);
                    }
                }
            }
        }

        /// <summary>
        /// Allows the implementation of converting by executing class processing to be implemented
        /// before converting the section.
        /// </summary>
        /// <remarks>This method is called from the  <see cref="ZlmSectionConverter.ConvertSection"/> method.</remarks>
        /// <param name="context">The file convert context.</param>
        /// <param name="targets">The target class that is initialized during section processing.</param>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // ToArray takes a snapshot because failed surfaces are removed from ThreeDimShapes
            // inside this loop.
            foreach (var item in targets.ThreeDimShapes.ToArray())
            {
                var surfaceId = item.Key;
                var shape = item.Value;

                // The object group is matched by the same zero-based id as the surface; its
                // defocus value is written by OnSurfaceConvert.
                var og = targets.Groups.FirstOrDefault(g => g.Key == surfaceId);

                var success = OnSurfaceConvert(context, shape, og.Value, surfaceId);
                if (success == false)
                {
                    // A failed surface is removed from both the owner file and the dictionary, so
                    // later steps and the gap search below no longer see its id.
                    targets.Owner.Remove(item.Value);
                    targets.ThreeDimShapes.Remove(surfaceId);
                    // Any range warnings already logged for this surface are dropped first, so
                    // that the single invalid-format entry added next is the only log left for it.
                    context.Logger2.RemoveLogs(FileConversionLogFormatter.FormatIndexedName(
                        Resources.ZLM_Surface, surfaceId));
                    var s1 = FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Surface, surfaceId);
                    var s2 = FileConversionLogFormatter.FormatIndexedName(shape);
                    context.Logger2.Add(FileConversionLog.Create(
                        FileConversionResults.InvalidFormat, new[] { s1 }, new[] { s2 }));
                }
                else
                {
                    // The group stores the one-based shape id, matching the id the shape was
                    // created with in OnInitialize.
                    og.Value.RelatedThreeDimensionalShapeId = surfaceId + 1;
                }
            }

            if (context.Is3D)
            {
                var tdsDictionary = targets.ThreeDimShapes;
                // Default shapes are added only while fewer shapes exist than the largest defined
                // layer id.
                if (tdsDictionary.Count < ZlmFileDefinitions.LayerIds.Max())
                {
                    // Selects the groups that the loop above did not link to any surface; each
                    // receives its own new shape.
                    var s = targets.Groups.Where(o => o.Value.RelatedThreeDimensionalShapeId == ThreeDimensionalShape.UnassignableId);
                    foreach (var o in s)
                    {
                        var file = targets.Owner as MarkingFile;
                        var id = 0;
                        if (0 < tdsDictionary.Count())
                        {
                            // Picks the smallest id that directly follows an existing key and is
                            // not itself a key. With keys {0, 1, 3}, the candidates are 2 and 4,
                            // so id is 2. With keys {1, 2}, the only candidate is 3. With no
                            // shapes at all, id stays 0.
                            id = tdsDictionary.Keys.Where(x => tdsDictionary.Keys.Contains(x + 1) == false).Select(x => x + 1).Min();
                        }
                        // As for parsed surfaces, the shape gets the one-based id while the
                        // dictionary keeps the zero-based key.
                        var entryId = id + 1;
                        // A default shape spans the machine's marking area in both length and
                        // width; its other properties keep their constructor values.
                        var dimShape = new ThreeDimensionalShape(file, entryId)
                        {
                            Length = context.TargetMachineParameters.MarkingAreaSize,
                            Width = context.TargetMachineParameters.MarkingAreaSize
                        };
                        // Adding the new key before the next group is handled makes the next gap
                        // search skip this id; with keys {0, 1, 3}, the first group gets 2 and the
                        // next gets 4.
                        targets.ThreeDimShapes.Add(id, dimShape);
                        file.Add(dimShape);
                        o.Value.RelatedThreeDimensionalShapeId = entryId;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the surface section for id into the shape and its object group. Every key is
        /// optional, and an absent key leaves the current value unchanged. A present key whose
        /// value does not parse, an unknown shape code or an angle overflow returns false at once,
        /// and any fields already set stay on the shape. A value outside the validator's range is
        /// logged but still assigned. Returns true once all present keys are applied.
        /// </summary>
        protected bool OnSurfaceConvert(FileConversionContext context, ThreeDimensionalShape dimShape, ObjectGroup objectGroup, int id)
        {
            // Rebuilds the section name for this zero-based id, the same section that OnInitialize
            // found the surface in.
            var sectionName = ConvertToKey("Surface", id);

            if (context.InputData.HasEntry(sectionName, "S"))
            {
                int shape;
                if (!context.InputData.TryParse<int>(sectionName, "S", out shape))
                {
                    return false;
                }
                // Code 0 is a plane. For codes 1 to 8, odd codes are convex and even codes are
                // concave. Codes 0 to 4 use label projection and 5 to 8 use projection mode. For
                // example, code 6 gives a concave vertical cone with projection. The plane case
                // leaves ConcaveConvexType unchanged.
                switch (shape)
                {
                    case 0:
                        dimShape.ShapeType = ThreeDimensionalShapeType.Plane;
                        dimShape.ProjectionType = ProjectionType.Label;
                        break;
                    case 1:
                        dimShape.ShapeType = ThreeDimensionalShapeType.Cylinder;
                        dimShape.ConcaveConvexType = ConcaveConvexType.Convex;
                        dimShape.ProjectionType = ProjectionType.Label;
                        break;
                    case 2:
                        dimShape.ShapeType = ThreeDimensionalShapeType.Cylinder;
                        dimShape.ConcaveConvexType = ConcaveConvexType.Concave;
                        dimShape.ProjectionType = ProjectionType.Label;
                        break;
                    case 3:
                        dimShape.ShapeType = ThreeDimensionalShapeType.Sphere;
                        dimShape.ConcaveConvexType = ConcaveConvexType.Convex;
                        dimShape.ProjectionType = ProjectionType.Label;
                        break;
                    case 4:
                        dimShape.ShapeType = ThreeDimensionalShapeType.Sphere;
                        dimShape.ConcaveConvexType = ConcaveConvexType.Concave;
                        dimShape.ProjectionType = ProjectionType.Label;
                        break;
                    case 5:
                        dimShape.ShapeType = ThreeDimensionalShapeType.VerticalCone;
                        dimShape.ConcaveConvexType = ConcaveConvexType.Convex;
                        dimShape.ProjectionType = ProjectionType.Projection;
                        break;
                    case 6:
                        dimShape.ShapeType = ThreeDimensionalShapeType.VerticalCone;
                        dimShape.ConcaveConvexType = ConcaveConvexType.Concave;
                        dimShape.ProjectionType = ProjectionType.Projection;
                        break;
                    case 7:
                        dimShape.ShapeType = ThreeDimensionalShapeType.HorizontalCone;
                        dimShape.ConcaveConvexType = ConcaveConvexType.Convex;
                        dimShape.ProjectionType = ProjectionType.Projection;
                        break;
                    case 8:
                        dimShape.ShapeType = ThreeDimensionalShapeType.HorizontalCone;
                        dimShape.ConcaveConvexType = ConcaveConvexType.Concave;
                        dimShape.ProjectionType = ProjectionType.Projection;
                        break;
                    // Any other code, including negative values, fails the surface.
                    default:
                        return false;
                }
            }

            // The X, Y and Z checks below follow one pattern: parse the key, check the value
            // against the range declared for the matching shape property, log if outside it, and
            // assign the value anyway.
            if (context.InputData.HasEntry(sectionName, "X"))
            {
                int positionX;
                if (context.InputData.TryParse<int>(sectionName, "X", out positionX))
                {
                    if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dimShape, nameof(ThreeDimensionalShape.PositionX)), positionX) == false)
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Surface, id),
                            Resources.ZLM_CenterXPos);
                    }
                    dimShape.PositionX = positionX;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "Y"))
            {
                int positionY;
                if (context.InputData.TryParse<int>(sectionName, "Y", out positionY))
                {
                    if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dimShape, nameof(ThreeDimensionalShape.PositionY)), positionY) == false)
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Surface, id),
                            Resources.ZLM_CenterYPos);
                    }
                    dimShape.PositionY = positionY;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "Z"))
            {
                int positionZ;
                if (context.InputData.TryParse<int>(sectionName, "Z", out positionZ))
                {
                    if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dimShape, nameof(ThreeDimensionalShape.PositionZ)), positionZ) == false)
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Surface, id),
                            Resources.ZLM_CenterZPos);
                    }
                    dimShape.PositionZ = positionZ;
                }
                else
                {
                    return false;
                }
            }

            // Angles in the file are scaled by 10 before they are checked and stored, so 45
            // becomes 450; the surface fails if TryMultiply reports that the product cannot be
            // formed.
            if (context.InputData.HasEntry(sectionName, "XA"))
            {
                int angle;
                if (context.InputData.TryParse<int>(sectionName, "XA", out angle))
                {
                    int value;
                    if (!TryMultiply(angle, 10, out value))
                    {
                        return false;
                    }
                    if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dimShape, nameof(ThreeDimensionalShape.AngleX)), value) == false)
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Surface, id),
                            Resources.ZLM_RotationX);
                    }
                    dimShape.AngleX = value;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "YA"))
            {
                int angle;
                if (context.InputData.TryParse<int>(sectionName, "YA", out angle))
                {
                    int value;
                    if (!TryMultiply(angle, 10, out value))
                    {
                        return false;
                    }
                    if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dimShape, nameof(ThreeDimensionalShape.AngleY)), value) == false)
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Surface, id),
                            Resources.ZLM_RotationY);
                    }
                    dimShape.AngleY = value;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "ZA"))
            {
                int angle;
                if (context.InputData.TryParse<int>(sectionName, "ZA", out angle))
                {
                    int value;
                    if (!TryMultiply(angle, 10, out value))
                    {
                        return false;
                    }
                    if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dimShape, nameof(ThreeDimensionalShape.AngleZ)), value) == false)
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Surface, id),
                            Resources.ZLM_RotationZ);
                    }
                    dimShape.AngleZ = value;
                }
                else
                {
                    return false;
                }
            }

            // R0 sets the first diameter and R1 the second, each checked against its own
            // property's range.
            if (context.InputData.HasEntry(sectionName, "R0"))
            {
                int diameter;
                if (context.InputData.TryParse<int>(sectionName, "R0", out diameter))
                {
                    if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dimShape, nameof(ThreeDimensionalShape.Diameter)), diameter) == false)
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Surface, id),
                            Resources.ZLM_Diameter1);
                    }
                    dimShape.Diameter = diameter;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "R1"))
            {
                int diameter;
                if (context.InputData.TryParse<int>(sectionName, "R1", out diameter))
                {
                    if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dimShape, nameof(ThreeDimensionalShape.Diameter2)), diameter) == false)
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Surface, id),
                            Resources.ZLM_Diameter2);
                    }
                    dimShape.Diameter2 = diameter;
                }
                else
                {
                    return false;
                }
            }

            // W goes to Width and H to Length, matching the two properties that a default shape
            // sets from the marking area size.
            if (context.InputData.HasEntry(sectionName, "W"))
            {
                int width;
                if (context.InputData.TryParse<int>(sectionName, "W", out width))
                {
                    if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dimShape, nameof(ThreeDimensionalShape.Width)), width) == false)
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Surface, id),
                            Resources.ZLM_Width);
                    }
                    dimShape.Width = width;
                }
                else
                {
                    return false;
                }
            }

            if (context.InputData.HasEntry(sectionName, "H"))
            {
                int height;
                if (context.InputData.TryParse<int>(sectionName, "H", out height))
                {
                    if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dimShape, nameof(ThreeDimensionalShape.Length)), height) == false)
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Surface, id),
                            Resources.ZLM_Height);
                    }
                    dimShape.Length = height;
                }
                else
                {
                    return false;
                }
            }

            // Defocus is the one value stored on the object group rather than the shape, and its
            // range comes from the group's WorkDefocus property.
            if (context.InputData.HasEntry(sectionName, "OZ"))
            {
                int defocus;
                if (context.InputData.TryParse<int>(sectionName, "OZ", out defocus))
                {
                    if (context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(objectGroup, nameof(ObjectGroup.WorkDefocus)), defocus) == false)
                    {
                        context.Logger2.LogOutOfRange(
                            FileConversionLogFormatter.FormatIndexedName(Resources.ZLM_Surface, id),
                            Resources.ZLM_Defocus);
                    }
                    objectGroup.WorkDefocus = defocus;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }
    }
}
