/*
 * Builds a WPF 3D scene from a marking file and keeps it in step with the data, the selection and
 * a shape filter. A full rebuild clears LayerContainer and adds one transformed layer per shape.
 * Each shape layer holds the shape's mesh and the vector elements of the groups attached to it,
 * and a final layer holds the groups tied to no shape. Every element is tagged with its shape or
 * group, and later passes use that tag to swap materials when the selection changes or to toggle
 * visibility when the filtering shape id changes, without a rebuild. Event subscriptions are kept
 * as tagged disposables so each can be replaced on its own and all are released in OnCleanup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using LmVect;
using Navi.MeshElements;
using Navi.Utilities;
using Navi.Media3D;
using UnitConverter = Navi.Media3D.UnitConverter;

namespace ZenlaLix.WPF.Behaviors
{
    /// <summary>
    /// SourceDataからメッシュ表示用のデータを生成してメッシュに表示します。
    /// </summary>
    public class RefreshMeshElementViewerBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RefreshMeshElementViewerBehavior()
        {
        }

        /// <summary>
        /// レイヤが紐づいた原始データを取得および設定します。
        /// </summary>
        public IMeshElementSource SourceData
        {
            get
            {
                return (IMeshElementSource)GetValue(SourceDataProperty);
            }
            set
            {
                SetValue(SourceDataProperty, value);
            }
        }
        /// <summary>
        /// A change to this property triggers a full rebuild through OnSourceDataChanged, and the
        /// coerce callback turns any value that is not an IMeshElementSource into null.
        /// </summary>
        public static readonly DependencyProperty SourceDataProperty =
            DependencyProperty.Register(
                "SourceData",
                typeof(IMeshElementSource),
                typeof(RefreshMeshElementViewerBehavior),
                new PropertyMetadata(
                    null,
                    OnSourceDataPropertyChanged,
                    OnCoerceSourceDataValueCallback      // CoerceValueCallback
                )
            );

        /// <summary>
        /// Forwards the change to the instance; if the owner is not this behavior, the
        /// null-conditional call does nothing.
        /// </summary>
        private static void OnSourceDataPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            RefreshMeshElementViewerBehavior self = o as RefreshMeshElementViewerBehavior;
            var newValue = e.NewValue as IMeshElementSource;
            self?.OnSourceDataChanged(newValue);
        }
        /// <summary>
        /// Returns null when the owner is not this behavior or the value is not an
        /// IMeshElementSource, so the property holds either a source or null.
        /// </summary>
        private static object OnCoerceSourceDataValueCallback(DependencyObject o, object baseValue)
        {
            if (!(o is RefreshMeshElementViewerBehavior))
                return null;
            if (!(baseValue is IMeshElementSource))
                return null;
            return baseValue;
        }

        /// <summary>
        /// Target container whose Children are cleared and refilled by RefreshLayers. It has no
        /// change callback, so assigning a new container draws nothing until the next rebuild.
        /// </summary>
        public ContainerUIElement3D LayerContainer
        {
            get
            {
                return (ContainerUIElement3D)GetValue(LayerContainerProperty);
            }
            set
            {
                SetValue(LayerContainerProperty, value);
            }
        }
        public static readonly DependencyProperty LayerContainerProperty =
            DependencyProperty.Register(
                "LayerContainer",
                typeof(ContainerUIElement3D),
                typeof(RefreshMeshElementViewerBehavior),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Front material for unselected shape meshes. None of the material properties has a change
        /// callback: their values are read when a rebuild or a selection refresh runs.
        /// </summary>
        public Material ShapeMaterial
        {
            get
            {
                return (Material)GetValue(ShapeMaterialProperty);
            }
            set
            {
                SetValue(ShapeMaterialProperty, value);
            }
        }
        public static readonly DependencyProperty ShapeMaterialProperty =
            DependencyProperty.Register(
                "ShapeMaterial",
                typeof(Material),
                typeof(RefreshMeshElementViewerBehavior),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Back material for shape meshes. It is applied only during a full rebuild, because
        /// RefreshSelectedMaterials changes only the front Material.
        /// </summary>
        public Material ShapeBackMaterial
        {
            get
            {
                return (Material)GetValue(ShapeBackMaterialProperty);
            }
            set
            {
                SetValue(ShapeBackMaterialProperty, value);
            }
        }
        public static readonly DependencyProperty ShapeBackMaterialProperty =
            DependencyProperty.Register(
                "ShapeBackMaterial",
                typeof(Material),
                typeof(RefreshMeshElementViewerBehavior),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Front material for shapes found in the current selection's resolved shapes.
        /// </summary>
        public Material SelectedShapeMaterial
        {
            get
            {
                return (Material)GetValue(SelectedShapeMaterialProperty);
            }
            set
            {
                SetValue(SelectedShapeMaterialProperty, value);
            }
        }
        public static readonly DependencyProperty SelectedShapeMaterialProperty =
            DependencyProperty.Register(
                "SelectedShapeMaterial",
                typeof(Material),
                typeof(RefreshMeshElementViewerBehavior),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Material for the vector lines of unselected groups. At creation it is set as both front
        /// and back material of each vector element.
        /// </summary>
        public Material VectorLineMaterial
        {
            get
            {
                return (Material)GetValue(VectorLineMaterialProperty);
            }
            set
            {
                SetValue(VectorLineMaterialProperty, value);
            }
        }
        public static readonly DependencyProperty VectorLineMaterialProperty =
            DependencyProperty.Register(
                "VectorLineMaterial",
                typeof(Material),
                typeof(RefreshMeshElementViewerBehavior),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// Replaces VectorLineMaterial for groups contained in SelectedGroups.
        /// </summary>
        public Material SelectedVectorLineMaterial
        {
            get
            {
                return (Material)GetValue(SelectedVectorLineMaterialProperty);
            }
            set
            {
                SetValue(SelectedVectorLineMaterialProperty, value);
            }
        }
        public static readonly DependencyProperty SelectedVectorLineMaterialProperty =
            DependencyProperty.Register(
                "SelectedVectorLineMaterial",
                typeof(Material),
                typeof(RefreshMeshElementViewerBehavior),
                new PropertyMetadata(null)
            );

        public MarkingDataSelectionInfo3D SelectionInfo
        {
            get
            {
                return (MarkingDataSelectionInfo3D)GetValue(SelectionInfoProperty);
            }
            set
            {
                SetValue(SelectionInfoProperty, value);
            }
        }
        /// <summary>
        /// A change resubscribes to the new selection's events and recolors the existing elements;
        /// it does not rebuild the layers.
        /// </summary>
        public static readonly DependencyProperty SelectionInfoProperty =
            DependencyProperty.Register(
                "SelectionInfo",
                typeof(MarkingDataSelectionInfo3D),
                typeof(RefreshMeshElementViewerBehavior),
                new PropertyMetadata(
                    null,
                    OnSelectionInfoPropertyChanged
                )
            );

        /// <summary>
        /// Forwards to OnSelectionInfoChanged; the new value becomes null if it is not a
        /// MarkingDataSelectionInfo3D.
        /// </summary>
        private static void OnSelectionInfoPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            RefreshMeshElementViewerBehavior self = o as RefreshMeshElementViewerBehavior;
            var newValue = e.NewValue as MarkingDataSelectionInfo3D;
            self?.OnSelectionInfoChanged(newValue);
        }

        #region Event handler

        /// <summary>
        /// Builds the scene first and then subscribes. The filtering shape id comes from the global
        /// MarkingDataManager's selection info, not from the bound SelectionInfo property, and the
        /// same holds in every refresh path.
        /// </summary>
        protected override void OnSetup()
        {
            int? selectedShapeId = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedFilteringShapeId;
            RefreshLayers(LayerContainer, SourceData, SelectionInfo, selectedShapeId);

            MarkingDataManager mgr = CommonFeatures.MarkingDataManager;
            SubscribeEndProcess(mgr);
            SubscribeSelectedFilteringShapeIdChanged(mgr);
            SubscribeMarkingDataSelectionChangedEvent(SelectionInfo);
        }

        /// <summary>
        /// Releases every tagged subscription. The layers already built stay in LayerContainer.
        /// </summary>
        protected override void OnCleanup()
        {
            RemoveAllTaggedDisposables();
        }

        /// <summary>
        /// Uses the value passed in rather than the getter, so the rebuild sees the source that
        /// triggered the change.
        /// </summary>
        private void OnSourceDataChanged(IMeshElementSource newValue)
        {
            int? selectedShapeId = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedFilteringShapeId;
            RefreshLayers(LayerContainer, newValue, SelectionInfo, selectedShapeId);
        }

        /// <summary>
        /// The listener is swapped before recoloring, so later selection events come from the new
        /// object. A null value removes the listener and resets every tagged element to its
        /// unselected material.
        /// </summary>
        private void OnSelectionInfoChanged(MarkingDataSelectionInfo3D newValue)
        {
            SubscribeMarkingDataSelectionChangedEvent(newValue);
            RefreshSelectedMaterials(LayerContainer, newValue);
        }

        /// <summary>
        /// The fixed tag keeps at most one selection listener: the old disposable is removed first,
        /// and a null selection leaves none.
        /// </summary>
        private void SubscribeMarkingDataSelectionChangedEvent(MarkingDataSelectionInfo3D selectionInfo)
        {
            string tag = "MarkingDataSelectionInfo3D_SelectionChanged";

            this.RemoveTaggedDisposable(tag);
            if (selectionInfo != null)
            {
                IDisposable disposable = EventListenerFactory.CreateMarkingDataSelectionChangedEventListener(
                    selectionInfo, OnMarkingDataSelectionChanged);
                this.AddTaggedDisposable(tag, disposable);
            }
        }

        /// <summary>
        /// Ignores senders that are not a MarkingDataSelectionInfo3D or that are no longer the
        /// bound SelectionInfo. This skips events from a selection object that has since been
        /// replaced.
        /// </summary>
        private void OnMarkingDataSelectionChanged(object sender, EventArgs e)
        {
            MarkingDataSelectionInfo3D info = sender as MarkingDataSelectionInfo3D;
            MarkingDataSelectionInfo3D expectedInfo = info;
            if (info == null || expectedInfo != SelectionInfo)
                return;
            RefreshSelectedMaterials(LayerContainer, SelectionInfo);
        }

        #endregion

        #region Utility

        /// <summary>
        /// Clears the container before any other check, so a missing source, file or General
        /// setting leaves it empty. Otherwise it adds one layer per shape returned by FindShapes
        /// and then one more layer for unassigned groups. For example, a file with shapes A and B
        /// gives the children [layer A, layer B, unassigned layer], and the unassigned layer is
        /// added even when it holds nothing.
        /// </summary>
        private void RefreshLayers(
            ContainerUIElement3D layers,
            IMeshElementSource source,
            MarkingDataSelectionInfo3D selectionInfo,
            int? selectedShapeId)
        {
            var children = layers?.Children;
            if (children == null)
                return;

            children.Clear();
            MarkingFile file = source?.GetMarkFile();
            if (file == null)
                return;
            GeneralSetting setting = file.General;
            if (setting == null)
                return;

            // 開発モードか否か
            bool developMode = false;
            // A missing password provider counts as normal mode, which keeps development mode
            // false.
            var passwordProvider = ServiceLocator.Instance.GetService<ISystemReservedPasswordProvider>();
            if (passwordProvider != null)
                developMode = passwordProvider.IsDevelopmentMode;

            // A null selection gives empty sequences, so every shape and group then gets its
            // normal material.
            IEnumerable<ThreeDimensionalShape> selectedShapes =
                selectionInfo?.GetSelectedShapesResolved() ?? Enumerable.Empty<ThreeDimensionalShape>();
            IEnumerable<ObjectGroup> selectedGroups =
                selectionInfo?.SelectedGroups ?? Enumerable.Empty<ObjectGroup>();

            // All vector generation, including the lazily enumerated CreateVectorElements calls
            // below, runs inside this using block and finishes before the context is disposed.
            using (new MakeVectorContext())
            {
                var rootfile = file.GetParent<RootFile>();
                // Prescribed vectors are turned on only outside development mode.
                bool prescribedVectorOn = (developMode == false);
                // One VectorMaker3D is prepared once with the root file and reused for every group
                // in this rebuild.
                VectorMaker3D vmaker = new VectorMaker3D();
                vmaker.PrepareMakeVector(rootfile, prescribedVectorOn);
                // The material properties are read once here, so every element in one rebuild uses
                // the same snapshot.
                Material normalShapeMaterial = ShapeMaterial;
                Material normalShapeBackMaterial = ShapeBackMaterial;
                Material selectedShapeMaterial = SelectedShapeMaterial;
                Material normalVectorMaterial = VectorLineMaterial;
                Material selectedVectorMaterial = SelectedVectorLineMaterial;
                foreach (ThreeDimensionalShape shape in file.FindShapes())
                {
                    // CreateLayer returns null only for a null setting, which was already excluded
                    // above, so every shape gets a layer here.
                    ContainerUIElement3D layer = CreateLayer(setting);
                    if (layer != null)
                    {
                        bool selected = selectedShapes.Contains(shape);
                        Material material = selected ? selectedShapeMaterial : normalShapeMaterial;

                        // Visibility is applied at creation, so a rebuild keeps the current shape
                        // filter.
                        Visibility visibility = DetermineVisibility(shape, selectedShapeId);
                        // The shape itself is the tag. RefreshSelectedMaterials and
                        // RefreshLayerVisibilities match on it later.
                        UIElement3D workShape = CreateWorkShape(shape, material, normalShapeBackMaterial, shape);
                        if (workShape != null)
                        {
                            SetVisibility(workShape, visibility);
                            layer.Children.Add(workShape);
                        }

                        // ベクタ描画
                        int shapeId = shape.ID;
                        // Vectors of the groups tied to this shape share the shape's layer and its
                        // transform, and each vector element is tagged with its group.
                        foreach (ObjectGroup group in file.FindGroupsByShapeId(shapeId))
                        {
                            bool groupSelected = selectedGroups.Contains(group);
                            Material grpMaterial = groupSelected ? selectedVectorMaterial : normalVectorMaterial;

                            // A group's visibility depends on RelatedThreeDimensionalShapeId, not
                            // on the layer it sits in.
                            Visibility visibilit2 = DetermineVisibility(group, selectedShapeId);
                            foreach (UIElement3D vectorElement in CreateVectorElements(vmaker, rootfile, file, group, grpMaterial))
                            {
                                if (vectorElement != null)
                                {
                                    SetVisibility(vectorElement, visibilit2);
                                    layer.Children.Add(vectorElement);
                                }
                            }
                        }
                        children.Add(layer);
                    }
                }

                // Groups that are tied to no shape get their own final layer, built with the same
                // General offsets as the shape layers.
                var lastLayer = CreateLayer(setting);
                if (lastLayer != null)
                {
                    foreach (var group in file.FindUnassignedGroups())
                    {
                        bool groupSelected = selectedGroups.Contains(group);
                        Material grpMaterial = groupSelected ? selectedVectorMaterial : normalVectorMaterial;

                        Visibility visibilit2 = DetermineVisibility(group, selectedShapeId);
                        foreach (UIElement3D vectorElement in CreateVectorElements(vmaker, rootfile, file, group, grpMaterial))
                        {
                            if (vectorElement != null)
                            {
                                SetVisibility(vectorElement, visibilit2);
                                lastLayer.Children.Add(vectorElement);
                            }
                        }
                    }
                    children.Add(lastLayer);
                }
            }
        }

        /// <summary>
        /// Recolors existing elements without rebuilding. It walks two levels (layer, then element)
        /// and looks only at children that are GeometryElement3D. Elements tagged with a group get
        /// vector materials, elements tagged with a shape get shape materials, and elements with
        /// any other tag keep their current material.
        /// </summary>
        private void RefreshSelectedMaterials(ContainerUIElement3D layers, MarkingDataSelectionInfo3D selectionInfo)
        {
            var children = layers?.Children;
            if (children == null)
                return;

            IEnumerable<ThreeDimensionalShape> selectedShapes =
                selectionInfo?.GetSelectedShapesResolved() ?? Enumerable.Empty<ThreeDimensionalShape>();
            IEnumerable<ObjectGroup> selectedGroups =
                selectionInfo?.SelectedGroups ?? Enumerable.Empty<ObjectGroup>();
            Material normalShapeMaterial = ShapeMaterial;
            Material selectedShapeMaterial = SelectedShapeMaterial;
            Material normalVectorMaterial = VectorLineMaterial;
            Material selectedVectorMaterial = SelectedVectorLineMaterial;
            foreach (var layer in children)
            {
                var container = layer as ContainerUIElement3D;
                var grandChildren = container?.Children;
                if (grandChildren == null)
                    continue;

                foreach (GeometryElement3D element in grandChildren.OfType<GeometryElement3D>())
                {
                    object tag = element.Tag;
                    if (tag == null)
                        continue;

                    // Starting from the current material means that an element whose tag matches
                    // neither case is assigned nothing.
                    var currentMat = element.Material;
                    Material material = currentMat;
                    switch (tag)
                    {
                        case ObjectGroup group:
                            bool selectedGroup = selectedGroups.Contains(group);
                            material = selectedGroup ? selectedVectorMaterial : normalVectorMaterial;
                            break;

                        case ThreeDimensionalShape shape:
                            bool selectedShape = selectedShapes.Contains(shape);
                            material = selectedShape ? selectedShapeMaterial : normalShapeMaterial;
                            break;
                    }

                    // Assigns only on a real change, so elements that keep their material see no
                    // property set.
                    if (currentMat != material)
                        element.Material = material;
                }
            }
        }

        /// <summary>
        /// Reapplies the shape filter to existing elements after the filtering shape id changes,
        /// using the same two-level walk as RefreshSelectedMaterials.
        /// </summary>
        private void RefreshLayerVisibilities(ContainerUIElement3D layers, int? selectedShapeId)
        {
            var children = layers?.Children;
            if (children == null)
                return;

            foreach (var layer in children)
            {
                var container = layer as ContainerUIElement3D;
                var grandChildren = container?.Children;
                if (grandChildren == null)
                    continue;

                foreach (GeometryElement3D element in grandChildren.OfType<GeometryElement3D>())
                {
                    Visibility visibility = DetermineVisibility(element.Tag, selectedShapeId);
                    SetVisibility(element, visibility);
                }
            }
        }

        /// <summary>
        /// With no filter id, everything is visible. With an id, a group is visible only if its
        /// RelatedThreeDimensionalShapeId matches, and a shape only if its ID matches; any other
        /// tag, including null, stays visible. For example, with filter 3, a shape with ID 5 is
        /// Collapsed and a group related to shape 3 is Visible.
        /// </summary>
        private Visibility DetermineVisibility(object tag, int? selectedShapeId)
        {
            bool visible = true;
            if (selectedShapeId.HasValue)
            {
                switch (tag)
                {
                    case ObjectGroup group:
                        visible = selectedShapeId.Value == group.RelatedThreeDimensionalShapeId;
                        break;

                    case ThreeDimensionalShape shape:
                        visible = selectedShapeId.Value == shape.ID;
                        break;
                }
            }

            if (!visible)
                return Visibility.Collapsed;
            return Visibility.Visible;
        }

        /// <summary>
        /// A null element throws through ThrowIf. Visibility is written only when it differs from
        /// the current value.
        /// </summary>
        private void SetVisibility(UIElement3D element, Visibility newVisibility)
        {
            ThrowIf.Null(element, "element");
            if (element.Visibility != newVisibility)
                element.Visibility = newVisibility;
        }

        /// <summary>
        /// A lazy iterator, so vector making happens as the caller enumerates. It yields one
        /// element per object in the group and skips objects whose MakeVector result is null. Every
        /// element is tagged with the group, not with the object.
        /// </summary>
        private IEnumerable<UIElement3D> CreateVectorElements(
            VectorMaker3D vmaker, RootFile rootFile, MarkingFile file, ObjectGroup group, Material material)
        {
            foreach (var markingObject in group.FindObjects())
            {
                TVVector[] vectors = vmaker.MakeVector(rootFile, file, markingObject);
                if (vectors != null)
                {
                    UIElement3D element = CreateVectorElement(vectors, material, group);
                    if (element != null)
                        yield return element;
                }
            }
        }

        /// <summary>
        /// Returns null only for a null setting. The XYZ offsets go through MicroToMilli, and the
        /// Z-axis rotation goes through MdegToDeg unless the former offset spec is enabled, in
        /// which case the rotation is 0.
        /// </summary>
        private ContainerUIElement3D CreateLayer(GeneralSetting general)
        {
            ContainerUIElement3D result = null;
            if (general != null)
            {
                double x = UnitConverter.MicroToMilli(general.XOffset);
                double y = UnitConverter.MicroToMilli(general.YOffset);
                double z = UnitConverter.MicroToMilli(general.ZOffset);
                double rotateOffset = GeneralSetting.GetIsFormerOffsetSpecEnabledFrom(general)
                    ? 0
                    : UnitConverter.MdegToDeg(general.RotateOffset);

                // Transform3DGroup applies its children in order: scale, then rotation about the
                // origin, then translation. For a 90° rotation, the point (1,0,0) becomes (0,1,0)
                // before the offsets are added.
                var axisRo = new AxisAngleRotation3D(new Vector3D(0, 0, 1), rotateOffset);
                result = new ContainerUIElement3D();
                {
                    var group = new Transform3DGroup();
                    group.Children.Add(new ScaleTransform3D());  // 拡大縮小して表示する場合に備えて
                    group.Children.Add(new RotateTransform3D(axisRo));
                    group.Children.Add(new TranslateTransform3D(x, y, z));
                    result.Transform = group;
                }
            }
            return result;
        }

        /// <summary>
        /// Maps the shape type to a mesh whose radii are half of Diameter (and of Diameter2 for
        /// cones). For cylinders and horizontal cones, Concave gives a full 40-sided pipe and any
        /// other type gives a 20-sided half pipe from 180 to 360 degrees. Both vertical cone
        /// branches build the same horizontal 40-sided pipe. A sphere becomes a hemisphere when it
        /// is Convex. Any other type returns null before a material or transform is set.
        /// </summary>
        private UIElement3D CreateWorkShape(ThreeDimensionalShape shape, Material material, Material backMaterial, object tag)
        {
            GeometryElement3D workShape = null;
            if (shape != null)
            {
                switch (shape.ShapeType)
                {
                    case ThreeDimensionalShapeType.Plane:
                        workShape = new SquareElement3D()
                        {
                            Width = UnitConverter.MicroToMilli(shape.Width),
                            Length = UnitConverter.MicroToMilli(shape.Length),
                        };
                        break;
                    case ThreeDimensionalShapeType.Cylinder:
                        switch (shape.ConcaveConvexType)
                        {
                            case ConcaveConvexType.Concave:
                                // 円筒/下側
                                workShape = new PipeElement3D()
                                {
                                    UpperRadius = UnitConverter.MicroToMilli(shape.Diameter * 0.5),
                                    LowerRadius = UnitConverter.MicroToMilli(shape.Diameter * 0.5),
                                    Length = UnitConverter.MicroToMilli(shape.Length),
                                    SideCount = 40,
                                };
                                break;
                            default:
                                // 円筒/上側
                                workShape = new PipeElement3D()
                                {
                                    UpperRadius = UnitConverter.MicroToMilli(shape.Diameter * 0.5),
                                    LowerRadius = UnitConverter.MicroToMilli(shape.Diameter * 0.5),
                                    Length = UnitConverter.MicroToMilli(shape.Length),
                                    SideCount = 20,
                                    StartAngle = 180,
                                    EndAngle = 360,
                                };
                                break;
                        }
                        break;
                    case ThreeDimensionalShapeType.HorizontalCone:
                        switch (shape.ConcaveConvexType)
                        {
                            case ConcaveConvexType.Concave:
                                workShape = new PipeElement3D()
                                {
                                    UpperRadius = UnitConverter.MicroToMilli(shape.Diameter * 0.5),
                                    LowerRadius = UnitConverter.MicroToMilli(shape.Diameter2 * 0.5),
                                    Length = UnitConverter.MicroToMilli(shape.Length),
                                    SideCount = 40,
                                };
                                break;
                            default:
                                workShape = new PipeElement3D()
                                {
                                    UpperRadius = UnitConverter.MicroToMilli(shape.Diameter * 0.5),
                                    LowerRadius = UnitConverter.MicroToMilli(shape.Diameter2 * 0.5),
                                    Length = UnitConverter.MicroToMilli(shape.Length),
                                    SideCount = 20,
                                    StartAngle = 180,
                                    EndAngle = 360,
                                };
                                break;
                        }
                        break;
                    case ThreeDimensionalShapeType.VerticalCone:
                        switch (shape.ConcaveConvexType)
                        {
                            case ConcaveConvexType.Concave:
                                workShape = new PipeElement3D()
                                {
                                    UpperRadius = UnitConverter.MicroToMilli(shape.Diameter * 0.5),
                                    LowerRadius = UnitConverter.MicroToMilli(shape.Diameter2 * 0.5),
                                    Length = UnitConverter.MicroToMilli(shape.Length),
                                    SideCount = 40,
                                    IsHorizontal = true,
                                };
                                break;
                            default:
                                workShape = new PipeElement3D()
                                {
                                    UpperRadius = UnitConverter.MicroToMilli(shape.Diameter * 0.5),
                                    LowerRadius = UnitConverter.MicroToMilli(shape.Diameter2 * 0.5),
                                    Length = UnitConverter.MicroToMilli(shape.Length),
                                    SideCount = 40,
                                    IsHorizontal = true,
                                };
                                break;
                        }
                        break;
                    case ThreeDimensionalShapeType.Sphere:
                        workShape = new SphereElement3D()
                        {
                            Radius = UnitConverter.MicroToMilli(shape.Diameter * 0.5),
                            DividePhiCount = 40,
                            DivideThetaCount = 40,
                            IsHemispheric = (shape.ConcaveConvexType == ConcaveConvexType.Convex), // 凸型：下半球
                        };
                        break;
                    default:
                        return null;
                }

                // The tag set here is what the selection and filter passes later match on.
                workShape.Material = material;
                workShape.BackMaterial = backMaterial;
                workShape.Tag = tag;
                {
                    double x = UnitConverter.MicroToMilli(shape.PositionX);
                    double y = UnitConverter.MicroToMilli(shape.PositionY);
                    double z = UnitConverter.MicroToMilli(shape.PositionZ);
                    // The angle values pass through the same MicroToMilli conversion as the
                    // lengths. The group then applies rotations about Y, X and Z in that order,
                    // followed by the translation to the shape position.
                    var yAxisRo = new AxisAngleRotation3D(new Vector3D(0, 1, 0), UnitConverter.MicroToMilli(shape.AngleY));
                    var xAxisRo = new AxisAngleRotation3D(new Vector3D(1, 0, 0), UnitConverter.MicroToMilli(shape.AngleX));
                    var zAxisRo = new AxisAngleRotation3D(new Vector3D(0, 0, 1), UnitConverter.MicroToMilli(shape.AngleZ));
                    var group = new Transform3DGroup();
                    group.Children.Add(new ScaleTransform3D());  // 拡大縮小して表示する場合に備えて
                    group.Children.Add(new RotateTransform3D(yAxisRo));
                    group.Children.Add(new RotateTransform3D(xAxisRo));
                    group.Children.Add(new RotateTransform3D(zAxisRo));
                    group.Children.Add(new TranslateTransform3D(x, y, z));
                    workShape.Transform = group;
                }
            }
            return workShape;
        }

        /// <summary>
        /// Converts the vectors through the shared VectorToGeometryConverter instance and uses one
        /// material for both faces. It returns null only when vectors is null.
        /// </summary>
        private UIElement3D CreateVectorElement(TVVector[] vectors, Material material, object tag)
        {
            UIElement3D element = null;
            if (vectors != null)
            {
                var geometry = VectorToGeometryConverter.GetInstance().Convert(vectors);
                element = new VectorElement3D(geometry)
                {
                    Material = material,
                    BackMaterial = material,
                    Tag = tag
                };
            }
            return element;
        }

        /// <summary>
        /// Same tag pattern as the selection listener: any earlier end-process listener is removed
        /// first, and a null manager leaves none.
        /// </summary>
        private void SubscribeEndProcess(MarkingDataManager mgr)
        {
            string tag = "DataManagerEndProcess";

            RemoveTaggedDisposable(tag);
            if (mgr != null)
            {
                IDisposable disposable = EventListenerFactory.CreateEndProcessEventListener(
                    mgr, OnDataManagerEndProcess);
                AddTaggedDisposable(tag, disposable);
            }
        }

        /// <summary>
        /// Keeps at most one filtering-shape-id listener on the manager, stored under its own tag.
        /// </summary>
        private void SubscribeSelectedFilteringShapeIdChanged(MarkingDataManager mgr)
        {
            string tag = "DataManagerSelectedFilteringShapeIdChanged";

            RemoveTaggedDisposable(tag);
            if (mgr != null)
            {
                IDisposable disposable = EventListenerFactory.CreateSelectedFilteringShapeIdChangedEventListener(
                    mgr, OnDataManagerSelectedFilteringShapeIdChanged);
                AddTaggedDisposable(tag, disposable);
            }
        }

        /// <summary>
        /// Any finished data-manager process triggers a full rebuild unless the event reports an
        /// ignorable update. Only a result of exactly true skips the rebuild, and null event args
        /// always rebuild.
        /// </summary>
        private void OnDataManagerEndProcess(object sender, EndProcessEventArgs e)
        {
            if (e != null && e.IsIgnorableUpdate() == true)
            {
                // 負荷を軽減させるため
                return;
            }

            int? selectedShapeId = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedFilteringShapeId;
            RefreshLayers(LayerContainer, SourceData, SelectionInfo, selectedShapeId);
        }

        /// <summary>
        /// Filter changes only toggle visibility. Materials and geometry stay as they were.
        /// </summary>
        private void OnDataManagerSelectedFilteringShapeIdChanged(object sender, EventArgs e)
        {
            int? selectedShapeId = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedFilteringShapeId;
            RefreshLayerVisibilities(LayerContainer, selectedShapeId);
        }

        #endregion
    }
}
