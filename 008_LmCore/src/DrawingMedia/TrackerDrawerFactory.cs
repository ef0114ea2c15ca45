/*
 * Maps each tracker to a drawer class by its TrackerType and caches one drawer instance per class
 * in a singleton created on first use. Every GetOrCreate call applies the given transforms to the
 * cached drawer again, so a drawer returned earlier reflects the settings of the latest call.
 * Drawers are built by reflection through their non-public parameterless constructors.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using LmCore.MarkingEdit;
using LmCore.Utility;

namespace LmCore.DrawingMedia
{
    internal class TrackerDrawerFactory
    {
        private static TrackerDrawerFactory _instance;

        private readonly Dictionary<Type, TrackerDrawer> _drawers
            = new Dictionary<Type, TrackerDrawer>();

        private TrackerDrawerFactory() { /* Do Nothing. */ }

        internal static TrackerDrawerFactory GetInstance()
        {
            // The instance is created on the first call and reused after that.
            return _instance ?? (_instance = new TrackerDrawerFactory());
        }

        internal TrackerDrawer GetOrCreate(
            TrackerBase tracker, TrackerTransformUtil transformUtil,
            Transform fileTransform, Transform sysTransform,
            double scale, Point offset)
        {
            ThrowIf.Null(tracker       , nameof(tracker       ));
            ThrowIf.Null(transformUtil , nameof(transformUtil ));
            ThrowIf.Null(fileTransform , nameof(fileTransform ));
            ThrowIf.Null(sysTransform  , nameof(sysTransform  ));

            var drawerType = ToDrawerType(tracker.Type);
            // A drawer is created only the first time its class is requested, so trackers of
            // different types that share a drawer class share one instance.
            var drawer = ((IDictionary<Type, TrackerDrawer>)_drawers).GetOrAdd(drawerType,
                t => CreateDrawer(t));

            // Initialization runs even for a cached drawer, because the scale, offset and
            // transforms can differ between calls.
            drawer.InitializeTransform(
                transformUtil, fileTransform, sysTransform, scale, offset);

            return drawer;
        }

        private static TrackerDrawer CreateDrawer(Type drawerType)
        {
            ThrowIf.Null(drawerType, nameof(drawerType));

            // nonPublic is needed because the drawers have internal constructors. The as cast
            // gives null if the created type is not a TrackerDrawer.
            var ins = Activator.CreateInstance(drawerType, nonPublic: true);
            return ins as TrackerDrawer;
        }

        private static Type ToDrawerType(TrackerType trackerType)
        {
            // Many shape types share the rectangle drawer, and Text and LookupText share the text
            // dispatcher. None and any unlisted type fall through to the previewless drawer.
            switch (trackerType)
            {
                // Rectangle
                case TrackerType.Logo:
                case TrackerType.Ellipse:
                case TrackerType.Rectangle:
                case TrackerType.Barcode:
                case TrackerType.Script:
                case TrackerType.RegularPolygon:
                case TrackerType.TrueType:
                case TrackerType.PointRad:
                    return typeof(RectTrackerDrawer);

                case TrackerType.CustomShape:
                    return typeof(CustomShapeTrackerDrawer);

                case TrackerType.StraightLine:
                    return typeof(StraightLineTrackerDrawer);

                case TrackerType.ObjectGroup:
                    return typeof(ObjectGroupTrackerDrawer);

                case TrackerType.PointIrradiation:
                    return typeof(PointIrradiationTrackerDrawer);

                case TrackerType.Text:
                case TrackerType.LookupText:
                    return typeof(TextTrackerDrawer);

                case TrackerType.None:
                default:
                    return typeof(PreviewlessDrawer);
            }
        }
    }
}
