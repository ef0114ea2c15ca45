/*
 * Builds a floor from ten parts on CompositeElement3D: a square surface, a grid, and eight small
 * squares placed in the margin on the positive and negative X and Y sides. Each side has an F and
 * a B copy that share one material property and one mesh size but sit at z = +0.01 and z = -0.01.
 * The constructor registers all ten keys with their materials. On each model update the base class
 * calls BuildMesh, which picks a modeler for the key, and BuildTransform, which places the eight
 * side squares while the surface and grid keep the identity transform.
 */
using System.Windows;
using System.Windows.Media.Media3D;

using Navi.MeshMolders;

namespace Navi.MeshElements
{
    /// <summary>
    /// 床を表します。
    /// </summary>
    public class FloorElement3D : CompositeElement3D
    {
        #region 依存関係プロパティ

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the Length property.
        /// </summary>
        public static readonly DependencyProperty LengthProperty =
            DependencyProperty.Register("Length", typeof(double), typeof(FloorElement3D),
                new PropertyMetadata(10.0, OnVisualPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the Margin property.
        /// </summary>
        public static readonly DependencyProperty MarginProperty =
            DependencyProperty.Register("Margin", typeof(double), typeof(FloorElement3D),
                new PropertyMetadata(1.0, OnVisualPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the Interval property.
        /// </summary>
        public static readonly DependencyProperty IntervalProperty =
            DependencyProperty.Register("Interval", typeof(double), typeof(FloorElement3D),
                new PropertyMetadata(1.0, OnVisualPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the Thickness property.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register("Thickness", typeof(double), typeof(FloorElement3D),
                new PropertyMetadata(0.1, OnVisualPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the BorderThickness property.
        /// </summary>
        public static readonly DependencyProperty BorderThicknessProperty =
            DependencyProperty.Register("BorderThickness", typeof(double), typeof(FloorElement3D),
                new PropertyMetadata(0.15, OnVisualPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the IsShowGrid property.
        /// </summary>
        public static readonly DependencyProperty IsShowGridProperty =
            DependencyProperty.Register("IsShowGrid", typeof(bool), typeof(FloorElement3D),
                new PropertyMetadata(true, OnVisualPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the SurfaceMaterial property.
        /// </summary>
        public static readonly DependencyProperty SurfaceMaterialProperty =
            DependencyProperty.Register("SurfaceMaterial", typeof(Material), typeof(FloorElement3D),
                new PropertyMetadata(null, OnMaterialPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the GridMaterial property.
        /// </summary>
        public static readonly DependencyProperty GridMaterialProperty =
            DependencyProperty.Register("GridMaterial", typeof(Material), typeof(FloorElement3D),
                new PropertyMetadata(null, OnMaterialPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the PosXMaterial property.
        /// </summary>
        public static readonly DependencyProperty PosXMaterialProperty =
            DependencyProperty.Register("PosXMaterial", typeof(Material), typeof(FloorElement3D),
                new PropertyMetadata(null, OnMaterialPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the NegXMaterial property.
        /// </summary>
        public static readonly DependencyProperty NegXMaterialProperty =
            DependencyProperty.Register("NegXMaterial", typeof(Material), typeof(FloorElement3D),
                new PropertyMetadata(null, OnMaterialPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the PosYMaterial property.
        /// </summary>
        public static readonly DependencyProperty PosYMaterialProperty =
            DependencyProperty.Register("PosYMaterial", typeof(Material), typeof(FloorElement3D),
                new PropertyMetadata(null, OnMaterialPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the NegYMaterial property.
        /// </summary>
        public static readonly DependencyProperty NegYMaterialProperty =
            DependencyProperty.Register("NegYMaterial", typeof(Material), typeof(FloorElement3D),
                new PropertyMetadata(null, OnMaterialPropertyChanged));

        #endregion

        #region 非公開フィールド

        /// <summary>
        /// BuildTransform reads the side keys by their first letter (P gives a positive sign, any
        /// other letter a negative one) and their last letter (F gives +0.01 in z, any other letter
        /// -0.01). Any renamed key must keep this pattern.
        /// </summary>
        private const string ELEMENT_KEY_SURFACE = "Surface";
        private const string ELEMENT_KEY_GRID = "Grid";
        private const string ELEMENT_KEY_POS_X_F = "PosXF";
        private const string ELEMENT_KEY_POS_X_B = "PosXB";
        private const string ELEMENT_KEY_NEG_X_F = "NegXF";
        private const string ELEMENT_KEY_NEG_X_B = "NegXB";
        private const string ELEMENT_KEY_POS_Y_F = "PosYF";
        private const string ELEMENT_KEY_POS_Y_B = "PosYB";
        private const string ELEMENT_KEY_NEG_Y_F = "NegYF";
        private const string ELEMENT_KEY_NEG_Y_B = "NegYB";

        #endregion

        #region イニシャライザ

        /// <summary>
        /// マイクラスを初期化します。
        /// </summary>
        public FloorElement3D()
        {
            // Runs after the base constructor has created the element collections that AddElement
            // writes to.
            Initialize();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 床の長さを指定します。
        /// </summary>
        public double Length
        {
            // Default 10.0; it sets the grid length and, together with Margin, the surface size
            // and the positions of the side squares.
            get { return (double)GetValue(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }

        /// <summary>
        /// 床の外側の余白を指定します。
        /// </summary>
        public double Margin
        {
            // Default 1.0, used three ways: added twice to the surface size, halved for the side
            // square size, and divided by 3 and by 4 for the side square offsets.
            get { return (double)GetValue(MarginProperty); }
            set { SetValue(MarginProperty, value); }
        }

        /// <summary>
        /// マス目の間隔を指定します。
        /// </summary>
        public double Interval
        {
            // Default 1.0, forwarded to GridModeler only.
            get { return (double)GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }

        /// <summary>
        /// 床の厚さを指定します。
        /// </summary>
        public double Thickness
        {
            // Thickness (default 0.1) and BorderThickness (default 0.15) are forwarded to
            // GridModeler only.
            get { return (double)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        /// <summary>
        /// グリッド枠の太さを指定します。
        /// </summary>
        public double BorderThickness
        {
            get { return (double)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }

        /// <summary>
        /// 格子を表示するかどうかを指定します。
        /// </summary>
        /// <remarks>
        /// false を指定すると床のみ表示します。
        /// </remarks>
        public bool IsShowGrid
        {
            // Default true. It is forwarded to GridModeler only, and because GetVisibility is not
            // overridden here, the grid part stays visible whatever the flag holds.
            get { return (bool)GetValue(IsShowGridProperty); }
            set { SetValue(IsShowGridProperty, value); }
        }

        /// <summary>
        /// 床の表示に使用する素材を指定します。
        /// </summary>
        public Material SurfaceMaterial
        {
            get { return (Material)GetValue(SurfaceMaterialProperty); }
            set { SetValue(SurfaceMaterialProperty, value); }
        }

        /// <summary>
        /// グリッドの表示に使用する素材を指定します。
        /// </summary>
        public Material GridMaterial
        {
            get { return (Material)GetValue(GridMaterialProperty); }
            set { SetValue(GridMaterialProperty, value); }
        }

        /// <summary>
        /// X軸正の方向の側面の表示に使用する素材を指定します。
        /// </summary>
        public Material PosXMaterial
        {
            // Each of the four side material properties is shared by an F and a B part, so a
            // single assignment recolors both squares of that side.
            get { return (Material)GetValue(PosXMaterialProperty); }
            set { SetValue(PosXMaterialProperty, value); }
        }

        /// <summary>
        /// X軸負の方向の側面の表示に使用する素材を指定します。
        /// </summary>
        public Material NegXMaterial
        {
            get { return (Material)GetValue(NegXMaterialProperty); }
            set { SetValue(NegXMaterialProperty, value); }
        }

        /// <summary>
        /// Y軸正の方向の側面の表示に使用する素材を指定します。
        /// </summary>
        public Material PosYMaterial
        {
            get { return (Material)GetValue(PosYMaterialProperty); }
            set { SetValue(PosYMaterialProperty, value); }
        }

        /// <summary>
        /// Y軸負の方向の側面の表示に使用する素材を指定します。
        /// </summary>
        public Material NegYMaterial
        {
            get { return (Material)GetValue(NegYMaterialProperty); }
            set { SetValue(NegYMaterialProperty, value); }
        }

        #endregion

        #region 非公開メソッド

        private void Initialize()
        {
            // Insertion order fixes the child order: the surface first, the grid second, then the
            // side squares in pairs.
            AddElement(ELEMENT_KEY_SURFACE, SurfaceMaterialProperty);
            AddElement(ELEMENT_KEY_GRID, GridMaterialProperty);
            AddElement(ELEMENT_KEY_POS_X_F, PosXMaterialProperty);
            // The F and B keys of a side pass the same property, so both map to one cached
            // material name.
            AddElement(ELEMENT_KEY_POS_X_B, PosXMaterialProperty);
            AddElement(ELEMENT_KEY_NEG_X_F, NegXMaterialProperty);
            AddElement(ELEMENT_KEY_NEG_X_B, NegXMaterialProperty);
            AddElement(ELEMENT_KEY_POS_Y_F, PosYMaterialProperty);
            AddElement(ELEMENT_KEY_POS_Y_B, PosYMaterialProperty);
            AddElement(ELEMENT_KEY_NEG_Y_F, NegYMaterialProperty);
            AddElement(ELEMENT_KEY_NEG_Y_B, NegYMaterialProperty);
        }

        #endregion

        #region 保護されたメソッド

        protected override Geometry3D BuildMesh(string key)
        {
            // Stays null for any key not listed in the switch.
            Geometry3D result = null;

            switch (key)
            {
                case ELEMENT_KEY_SURFACE:
                    {
                        SquareModeler square = new SquareModeler();
                        // The surface spans the grid length plus one margin on each side; with the
                        // defaults, 10.0 + 1.0 * 2 gives a 12.0 by 12.0 square.
                        double size = Length + Margin * 2;
                        square.Width = size;
                        square.Length = size;
                        result = square.BuildMesh();
                    }
                    break;
                case ELEMENT_KEY_GRID:
                    {
                        // GridModeler receives no Margin, so the grid's extent depends on Length
                        // alone.
                        GridModeler sender = new GridModeler()
                        {
                            IsShowGrid = IsShowGrid,
                            Length = Length,
                            Interval = Interval,
                            Thickness = Thickness,
                            BorderThickness = BorderThickness
                        };
                        result = sender.BuildMesh();
                    }
                    break;

                // All eight side keys fall into one case, so every side square gets the same mesh
                // and only BuildTransform tells them apart.
                case ELEMENT_KEY_POS_X_F:
                case ELEMENT_KEY_POS_X_B:
                case ELEMENT_KEY_NEG_X_F:
                case ELEMENT_KEY_NEG_X_B:
                case ELEMENT_KEY_POS_Y_F:
                case ELEMENT_KEY_POS_Y_B:
                case ELEMENT_KEY_NEG_Y_F:
                case ELEMENT_KEY_NEG_Y_B:
                    {
                        SquareModeler square = new SquareModeler();
                        // Each edge is half the margin; with the default Margin of 1.0, each
                        // square is 0.5 by 0.5.
                        double length = Margin / 2.0;
                        square.Width = length;
                        square.Length = length;
                        // Texture coordinates are requested only for these squares, not for the
                        // surface, so a brush-based side material has coordinates to map onto.
                        square.IsSetTextureCoords = true;
                        result = square.BuildMesh();
                    }
                    break;

                default:
                    break;
            }

            return result;
        }

        protected override Transform3D BuildTransform(string key)
        {
            // The identity transform from the base is kept for the surface and grid keys.
            Transform3D result = base.BuildTransform(key);

            switch (key)
            {
                case ELEMENT_KEY_POS_X_F:
                case ELEMENT_KEY_POS_X_B:
                    {
                        // Pos X keys start with P, so x is positive. With the defaults, 10.0 / 2 +
                        // 1.0 / 3 gives about 5.333, beyond the Length / 2 of 5.0.
                        double x = (Length / 2.0 + Margin / 3.0) * (key.StartsWith("P") ? 1 : -1);
                        // Shifts the square by Margin / 4, which is 0.25 along +Y with the default
                        // margin, on both the positive and negative X sides.
                        double y = Margin / 4.0;
                        // F keys land at z = +0.01 and B keys at z = -0.01, one on each side of
                        // the z = 0 plane.
                        double z = 0.01 * (key.EndsWith("F") ? 1 : -1);
                        result = new TranslateTransform3D(x, y, z);
                    }
                    break;

                case ELEMENT_KEY_NEG_X_F:
                case ELEMENT_KEY_NEG_X_B:
                    {
                        // Uses the same formula as the pos X case, but these keys start with N, so
                        // x comes out negative, about -5.333 with the defaults.
                        double x = (Length / 2.0 + Margin / 3.0) * (key.StartsWith("P") ? 1 : -1);
                        double y = Margin / 4.0;
                        double z = 0.01 * (key.EndsWith("F") ? 1 : -1);
                        result = new TranslateTransform3D(x, y, z);
                    }
                    break;

                case ELEMENT_KEY_POS_Y_F:
                case ELEMENT_KEY_POS_Y_B:
                    {
                        // For the Y sides the roles swap: x gets the small constant offset Margin
                        // / 3, about 0.333 with the defaults, and y carries the signed offset.
                        double x = Margin / 3.0;
                        // With the defaults, 10.0 / 2 + 1.0 / 4 gives 5.25 for Pos Y keys; the X
                        // sides use Margin / 3 in their signed offset instead of Margin / 4.
                        double y = (Length / 2.0 + Margin / 4.0) * (key.StartsWith("P") ? 1 : -1);
                        double z = 0.01 * (key.EndsWith("F") ? 1 : -1);
                        result = new TranslateTransform3D(x, y, z);
                    }
                    break;

                case ELEMENT_KEY_NEG_Y_F:
                case ELEMENT_KEY_NEG_Y_B:
                    {
                        // These keys start with N, so y comes out at -5.25 with the defaults,
                        // while x stays at +0.333, the same as for the positive Y side.
                        double x = Margin / 3.0;
                        double y = (Length / 2.0 + Margin / 4.0) * (key.StartsWith("P") ? 1 : -1);
                        double z = 0.01 * (key.EndsWith("F") ? 1 : -1);
                        result = new TranslateTransform3D(x, y, z);
                    }
                    break;

                default:
                    break;
            }

            return result;
        }

        #endregion

    }
}
