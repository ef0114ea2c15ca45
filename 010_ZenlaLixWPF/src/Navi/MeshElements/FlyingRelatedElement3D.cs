/*
 * Draws a reference line and a direction marker as one composite 3D element made of five keyed
 * sub-elements. Initialize registers the keys with their material properties at construction. The
 * base class then asks BuildMesh, GetVisibility and BuildTransform for each key, so all four
 * places must use the same key constants. The reference is a thin four-sided pipe positioned from
 * Reference and turned for directions 2 and 3. The four markers are identical squares placed at
 * one spot derived from FloorLength and FloorMargin, and only the one matching Direction is shown.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using Navi.MeshMolders;

namespace Navi.MeshElements
{
    public class FlyingRelatedElement3D : CompositeElement3D
    {
        /// <summary>
        /// Keys naming the sub-elements; each is matched literally in the switch statements below,
        /// so a renamed or added key also needs a case in BuildMesh, GetVisibility and
        /// BuildTransform.
        /// </summary>
        private const string ELEMENT_KEY_REFERENCE = "Reference";
        private const string ELEMENT_KEY_DIRECTION0 = "Direction0";
        private const string ELEMENT_KEY_DIRECTION1 = "Direction1";
        private const string ELEMENT_KEY_DIRECTION2 = "Direction2";
        private const string ELEMENT_KEY_DIRECTION3 = "Direction3";

        /// <summary>
        /// Edge length of every square direction marker, used for both its Width and Length.
        /// </summary>
        private const double DirectionSize = 20;

        /// <summary>
        /// Sets the reference pipe's length (FloorLength - 1.5) and, together with FloorMargin, the
        /// markers' offset; the default is 10.
        /// </summary>
        public static readonly DependencyProperty FloorLengthProperty =
            DependencyProperty.Register(
                nameof(FloorLength),
                typeof(double),
                typeof(FlyingRelatedElement3D),
                new PropertyMetadata(10.0, OnVisualPropertyChanged));

        /// <summary>
        /// Added to half of FloorLength when computing the markers' offset; the default is 1.
        /// </summary>
        public static readonly DependencyProperty FloorMarginProperty =
            DependencyProperty.Register(
                nameof(FloorMargin),
                typeof(double),
                typeof(FlyingRelatedElement3D),
                new PropertyMetadata(1.0, OnVisualPropertyChanged));

        /// <summary>
        /// Offset of the reference pipe, converted by MicroToMilli before use; it is applied along
        /// x for directions 0 and 1 and along y for 2 and 3.
        /// </summary>
        public static readonly DependencyProperty ReferenceProperty =
            DependencyProperty.Register(
                nameof(Reference),
                typeof(int),
                typeof(FlyingRelatedElement3D),
                new PropertyMetadata(0, OnVisualPropertyChanged));

        /// <summary>
        /// Selects which marker is visible and how the pipe is placed; a value outside 0 to 3 hides
        /// every marker and leaves the pipe on the base transform.
        /// </summary>
        public static readonly DependencyProperty DirectionProperty =
            DependencyProperty.Register(
                nameof(Direction),
                typeof(int),
                typeof(FlyingRelatedElement3D),
                new PropertyMetadata(0, OnVisualPropertyChanged));

        /// <summary>
        /// The five material properties report changes to OnMaterialPropertyChanged rather than
        /// OnVisualPropertyChanged, and each defaults to a null material.
        /// </summary>
        public static readonly DependencyProperty ReferenceMaterialProperty =
            DependencyProperty.Register(
                nameof(ReferenceMaterial),
                typeof(Material),
                typeof(FlyingRelatedElement3D),
                new PropertyMetadata((Material)default!, OnMaterialPropertyChanged));

        public static readonly DependencyProperty Direction0MaterialProperty =
            DependencyProperty.Register(
                nameof(Direction0Material),
                typeof(Material),
                typeof(FlyingRelatedElement3D),
                new PropertyMetadata((Material)default!, OnMaterialPropertyChanged));

        public static readonly DependencyProperty Direction1MaterialProperty =
            DependencyProperty.Register(
                nameof(Direction1Material),
                typeof(Material),
                typeof(FlyingRelatedElement3D),
                new PropertyMetadata((Material)default!, OnMaterialPropertyChanged));

        public static readonly DependencyProperty Direction2MaterialProperty =
            DependencyProperty.Register(
                nameof(Direction2Material),
                typeof(Material),
                typeof(FlyingRelatedElement3D),
                new PropertyMetadata((Material)default!, OnMaterialPropertyChanged));

        public static readonly DependencyProperty Direction3MaterialProperty =
            DependencyProperty.Register(
                nameof(Direction3Material),
                typeof(Material),
                typeof(FlyingRelatedElement3D),
                new PropertyMetadata((Material)default!, OnMaterialPropertyChanged));

        /// <summary>
        /// Calls Initialize so the five AddElement calls run before any property is set on the
        /// instance.
        /// </summary>
        public FlyingRelatedElement3D()
        {
            Initialize();
        }

        /// <summary>
        ///     床のサイズ
        /// </summary>
        public double FloorLength
        {
            get => (double)GetValue(FloorLengthProperty);
            set => SetValue(FloorLengthProperty, value);
        }

        /// <summary>
        ///     床とのマージン
        /// </summary>
        public double FloorMargin
        {
            get => (double)GetValue(FloorMarginProperty);
            set => SetValue(FloorMarginProperty, value);
        }

        /// <summary>
        ///     参照位置（単位 μm）
        /// </summary>
        public int Reference
        {
            get => (int)GetValue(ReferenceProperty);
            set => SetValue(ReferenceProperty, value);
        }

        /// <summary>
        ///     方向（0 ～ 3）
        /// </summary>
        public int Direction
        {
            get => (int)GetValue(DirectionProperty);
            set => SetValue(DirectionProperty, value);
        }

        public Material ReferenceMaterial
        {
            get => (Material)GetValue(ReferenceMaterialProperty);
            set => SetValue(ReferenceMaterialProperty, value);
        }

        public Material Direction0Material
        {
            get => (Material)GetValue(Direction0MaterialProperty);
            set => SetValue(Direction0MaterialProperty, value);
        }

        public Material Direction1Material
        {
            get => (Material)GetValue(Direction1MaterialProperty);
            set => SetValue(Direction1MaterialProperty, value);
        }

        public Material Direction2Material
        {
            get => (Material)GetValue(Direction2MaterialProperty);
            set => SetValue(Direction2MaterialProperty, value);
        }

        public Material Direction3Material
        {
            get => (Material)GetValue(Direction3MaterialProperty);
            set => SetValue(Direction3MaterialProperty, value);
        }

        /// <summary>
        /// Pairs each key with the dependency property that holds its material.
        /// </summary>
        private void Initialize()
        {
            AddElement(ELEMENT_KEY_REFERENCE, ReferenceMaterialProperty);
            AddElement(ELEMENT_KEY_DIRECTION0, Direction0MaterialProperty);
            AddElement(ELEMENT_KEY_DIRECTION1, Direction1MaterialProperty);
            AddElement(ELEMENT_KEY_DIRECTION2, Direction2MaterialProperty);
            AddElement(ELEMENT_KEY_DIRECTION3, Direction3MaterialProperty);
        }

        /// <summary>
        /// Builds a new mesh for each key it is asked about; a key not listed here gets null.
        /// </summary>
        protected override Geometry3D? BuildMesh(string key)
        {
            Geometry3D? geometry = null;
            switch (key)
            {
                case ELEMENT_KEY_REFERENCE:
                    // With the default FloorLength of 10 the pipe is 8.5 long; its upper and lower
                    // radii are both 0.11.
                    geometry = new PipeModeler
                               {
                                   Length = FloorLength - 1.5,
                                   SideCount = 4,
                                   UpperRadius = 0.11,
                                   LowerRadius = 0.11,
                                   IsSetTextureCoords = true
                               }.BuildMesh();
                    break;
                case ELEMENT_KEY_DIRECTION0:
                case ELEMENT_KEY_DIRECTION1:
                case ELEMENT_KEY_DIRECTION2:
                case ELEMENT_KEY_DIRECTION3:
                    // All four markers get the same 20 by 20 square mesh; they differ only in
                    // material and visibility.
                    geometry = new SquareModeler
                               {
                                   Width = DirectionSize,
                                   Length = DirectionSize,
                                   IsSetTextureCoords = true
                               }.BuildMesh();
                    break;
            }

            return geometry;
        }

        /// <summary>
        /// A direction marker is shown only when Direction equals its index, while the reference
        /// and any unlisted key stay visible.
        /// </summary>
        protected override Visibility GetVisibility(string key)
        {
            var isVisible = true;
            switch (key)
            {
                case ELEMENT_KEY_DIRECTION0:
                    isVisible = Direction == 0;
                    break;
                case ELEMENT_KEY_DIRECTION1:
                    isVisible = 1 == Direction;
                    break;
                case ELEMENT_KEY_DIRECTION2:
                    isVisible = 2 == Direction;
                    break;
                case ELEMENT_KEY_DIRECTION3:
                    isVisible = 3 == Direction;
                    break;
                case ELEMENT_KEY_REFERENCE:
                    break;
            }

            return !isVisible ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Starts from the base transform; only unlisted keys, and the reference when Direction is
        /// outside 0 to 3, keep it.
        /// </summary>
        protected override Transform3D BuildTransform(string key)
        {
            var transform = base.BuildTransform(key);
            switch (key)
            {
                case ELEMENT_KEY_REFERENCE:
                {
                    // Directions 0 and 1 move the pipe along x, while 2 and 3 turn it and move it
                    // along y instead.
                    switch (Direction)
                    {
                        case 0:
                        case 1:
                            var ox = Navi.Media3D.UnitConverter.MicroToMilli(Reference);
                            const double oy = 0;
                            const double oz = 0;
                            transform = new TranslateTransform3D(ox, oy, oz);
                            break;
                        case 2:
                        case 3:
                            // Transform3DGroup applies its children in order, so the pipe is first
                            // rotated 90 degrees about z and then moved along world y by the
                            // converted Reference.
                            var axisAngle3d = new AxisAngleRotation3D(new Vector3D(0, 0, 1), 90);
                            const double rx = 0;
                            var ry = Navi.Media3D.UnitConverter.MicroToMilli(Reference);
                            const double rz = 0;
                            transform = new Transform3DGroup
                                        {
                                            Children =
                                            {
                                                new RotateTransform3D(axisAngle3d),
                                                new TranslateTransform3D(rx, ry, rz),
                                            }
                                        };
                            break;
                    }

                    break;
                }
                case ELEMENT_KEY_DIRECTION0:
                case ELEMENT_KEY_DIRECTION1:
                case ELEMENT_KEY_DIRECTION2:
                case ELEMENT_KEY_DIRECTION3:
                {
                    // With the defaults FloorLength 10 and FloorMargin 1: dujy = -(5 + 1) = -6,
                    // dujx = -16 and dujz = -4, so every marker moves to (-16, -4, 0); dujz
                    // supplies the y component and dujy is not used in the translation directly.
                    var dujy = -(FloorLength / 2 + FloorMargin);
                    var dujx = dujy - 10;
                    var dujz = dujy + 10;
                    const double duj0 = 0;
                    transform = new Transform3DGroup
                                {
                                    Children =
                                    {
                                        new TranslateTransform3D(dujx, dujz, duj0),
                                    }
                                };
                    break;
                }
            }

            return transform;
        }
    }
}
