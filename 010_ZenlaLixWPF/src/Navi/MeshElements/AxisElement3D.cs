/*
 * Draws three rulers as one composite element, one each under the keys RulerX, RulerY and RulerZ,
 * with a separate material property per ruler. The constructor registers the three keys with
 * CompositeElement3D, which later calls BuildMesh and BuildTransform for each key during a model
 * update. BuildMesh produces the same ruler mesh for all three keys from the shared size and tick
 * properties. BuildTransform then turns the copies apart: the X copy is rotated 90 degrees about
 * -Z, the Z copy 90 degrees about +X, and the Y copy keeps the identity transform. Size properties
 * trigger a rebuild through OnVisualPropertyChanged; material properties go through
 * OnMaterialPropertyChanged.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using Navi.MeshMolders;

namespace Navi.MeshElements
{
    /// <summary>
    /// X、Y、Z軸のプロパティを指定します。
    /// </summary>
    public class AxisElement3D : CompositeElement3D
    {
        #region 依存関係プロパティ

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the Length property.
        /// </summary>
        public static readonly DependencyProperty LengthProperty =
            DependencyProperty.Register("Length", typeof(double), typeof(AxisElement3D),
                new PropertyMetadata(10.0, OnVisualPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the Margin property.
        /// </summary>
        public static readonly DependencyProperty MarginProperty =
            DependencyProperty.Register("Margin", typeof(double), typeof(AxisElement3D),
                new PropertyMetadata(1.0, OnVisualPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the Interval property.
        /// </summary>
        public static readonly DependencyProperty IntervalProperty =
            DependencyProperty.Register("Interval", typeof(double), typeof(AxisElement3D),
                new PropertyMetadata(1.0, OnVisualPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the Radius property.
        /// </summary>
        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius", typeof(double), typeof(AxisElement3D),
                new PropertyMetadata(.5, OnVisualPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the TickMarkLength property.
        /// </summary>
        public static readonly DependencyProperty TickMarkLengthProperty =
            DependencyProperty.Register("TickMarkLength", typeof(double), typeof(AxisElement3D),
                new PropertyMetadata(2.0, OnVisualPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the TickMarkRadius property.
        /// </summary>
        public static readonly DependencyProperty TickMarkRadiusProperty =
            DependencyProperty.Register("TickMarkRadius", typeof(double), typeof(AxisElement3D),
                new PropertyMetadata(0.1, OnVisualPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the IsShowRuler property.
        /// </summary>
        public static readonly DependencyProperty IsShowRulerProperty =
            DependencyProperty.Register("IsShowRuler", typeof(bool), typeof(AxisElement3D),
                new PropertyMetadata(false, OnVisualPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the RulerXMaterial property.
        /// </summary>
        public static readonly DependencyProperty RulerXMaterialProperty =
            DependencyProperty.Register("RulerXMaterial", typeof(Material), typeof(AxisElement3D),
                new PropertyMetadata(null, OnMaterialPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the RulerYMaterial property.
        /// </summary>
        public static readonly DependencyProperty RulerYMaterialProperty =
            DependencyProperty.Register("RulerYMaterial", typeof(Material), typeof(AxisElement3D),
                new PropertyMetadata(null, OnMaterialPropertyChanged));

        /// <summary>
        /// The <see cref="DependencyProperty"/> of the RulerZMaterial property.
        /// </summary>
        public static readonly DependencyProperty RulerZMaterialProperty =
            DependencyProperty.Register("RulerZMaterial", typeof(Material), typeof(AxisElement3D),
                new PropertyMetadata(null, OnMaterialPropertyChanged));
        #endregion

        #region 非公開フィールド

        /// <summary>
        /// Each key serves both as the element key in the base class dictionaries and as the value
        /// that BuildMesh and BuildTransform switch on, so a renamed key must stay in step across
        /// all of these uses.
        /// </summary>
        private const string ELEMENT_KEY_RULER_X = "RulerX";
        private const string ELEMENT_KEY_RULER_Y = "RulerY";
        private const string ELEMENT_KEY_RULER_Z = "RulerZ";

        #endregion

        #region イニシャライザ

        /// <summary>
        /// マイクラスを初期化します。
        /// </summary>
        public AxisElement3D()
        {
            // The base constructor has already created the element collections, so AddElement can
            // run here. The material it reads is whatever each property holds now, normally the
            // null default; later assignments arrive through OnMaterialPropertyChanged.
            Initialize();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 定規の長さを指定します。
        /// </summary>
        public double Length
        {
            // Default 10.0; like the other size properties it is copied unchanged into
            // RulerModeler on every rebuild.
            get { return (double)GetValue(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }

        /// <summary>
        /// 定規の目盛りの外側の余白を指定します。
        /// </summary>
        public double Margin
        {
            // Default 1.0, forwarded to RulerModeler only.
            get { return (double)GetValue(MarginProperty); }
            set { SetValue(MarginProperty, value); }
        }

        /// <summary>
        /// 定規の目盛りの間隔を指定します。
        /// </summary>
        public double Interval
        {
            // Default 1.0, forwarded to RulerModeler only.
            get { return (double)GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }

        /// <summary>
        /// 定規を構成する円柱の半径を指定します。
        /// </summary>
        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        /// <summary>
        /// 定規の目盛りの表示に使用する長さを指定します。
        /// </summary>
        public double TickMarkLength
        {
            // TickMarkLength (default 2.0) and TickMarkRadius (default 0.1) are forwarded to
            // RulerModeler only.
            get { return (double)GetValue(TickMarkLengthProperty); }
            set { SetValue(TickMarkLengthProperty, value); }
        }

        /// <summary>
        /// 定規の目盛りの表示に使用する半径を指定します。
        /// </summary>
        public double TickMarkRadius
        {
            get { return (double)GetValue(TickMarkRadiusProperty); }
            set { SetValue(TickMarkRadiusProperty, value); }
        }

        /// <summary>
        /// 定規を表示するかどうかを指定します。
        /// </summary>
        /// <remarks>
        /// false を指定すると定規は表示せず、座標軸のみ表示します。
        /// </remarks>
        public bool IsShowRuler
        {
            // Defaults to false. The flag is only forwarded to RulerModeler, and this class does
            // not override GetVisibility, so all three ruler parts stay visible whatever the flag
            // holds.
            get { return (bool)GetValue(IsShowRulerProperty); }
            set { SetValue(IsShowRulerProperty, value); }
        }

        /// <summary>
        /// X軸の定規の表示に使用する素材を指定します。
        /// </summary>
        public Material RulerXMaterial
        {
            // Changes go through OnMaterialPropertyChanged, which stores the material under this
            // property's name and so reaches only the RulerX part; RulerYMaterial and
            // RulerZMaterial work the same way for their own keys.
            get { return (Material)GetValue(RulerXMaterialProperty); }
            set { SetValue(RulerXMaterialProperty, value); }
        }

        /// <summary>
        /// Y軸の定規の表示に使用する素材を指定します。
        /// </summary>
        public Material RulerYMaterial
        {
            get { return (Material)GetValue(RulerYMaterialProperty); }
            set { SetValue(RulerYMaterialProperty, value); }
        }

        /// <summary>
        /// Z軸の定規の表示に使用する素材を指定します。
        /// </summary>
        public Material RulerZMaterial
        {
            get { return (Material)GetValue(RulerZMaterialProperty); }
            set { SetValue(RulerZMaterialProperty, value); }
        }
        #endregion

        #region 非公開メソッド

        private void Initialize()
        {
            // Each key is tied to its own material property, and the insertion order here becomes
            // the child index order used by GetVisual3DChild: X is 0, Y is 1 and Z is 2.
            AddElement(ELEMENT_KEY_RULER_X, RulerXMaterialProperty);
            AddElement(ELEMENT_KEY_RULER_Y, RulerYMaterialProperty);
            AddElement(ELEMENT_KEY_RULER_Z, RulerZMaterialProperty);
        }

        #endregion

        #region 保護されたメソッド

        /// <summary>
        /// 指定されたキーのメッシュを構築します。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected override Geometry3D BuildMesh(string key)
        {
            // Stays null for any key other than the three ruler keys.
            Geometry3D result = null;

            // All three keys share one branch, so the X, Y and Z rulers get identical meshes and
            // differ only by the transform from BuildTransform.
            if (key == ELEMENT_KEY_RULER_X
             || key == ELEMENT_KEY_RULER_Y
             || key == ELEMENT_KEY_RULER_Z
             )
            {
                // A fresh modeler is created on every call and reads each size property at the
                // moment of the update, so one update produces three separate but equal meshes.
                RulerModeler ruler = new RulerModeler()
                {
                    Length = Length,
                    Margin = Margin,
                    Interval = Interval,
                    Radius = Radius,
                    TickMarkLength = TickMarkLength,
                    TickMarkRadius = TickMarkRadius,
                    IsShowRuler = IsShowRuler
                };

                result = ruler.BuildMesh();
            }

            return result;
        }

        protected override Transform3D BuildTransform(string key)
        {
            // Starts from the base result, the identity transform, which the RulerY key keeps
            // unchanged.
            Transform3D result = base.BuildTransform(key);

            switch (key)
            {
                case ELEMENT_KEY_RULER_X:
                    // A 90 degree turn about -Z. By the right-hand rule this maps (0, 1, 0) onto
                    // (1, 0, 0), so a ruler built along +Y ends up along +X.
                    AxisAngleRotation3D rotationX = new AxisAngleRotation3D(new Vector3D(0, 0, -1), 90);
                    // The three zeros put the rotation center at the origin rather than at the
                    // center of the mesh.
                    result = new RotateTransform3D(rotationX, 0, 0, 0);
                    break;

                case ELEMENT_KEY_RULER_Z:
                    // A 90 degree turn about +X maps (0, 1, 0) onto (0, 0, 1), turning a ruler
                    // built along +Y onto +Z.
                    AxisAngleRotation3D rotationZ = new AxisAngleRotation3D(new Vector3D(1, 0, 0), 90);
                    result = new RotateTransform3D(rotationZ, 0, 0, 0);
                    break;

                default:
                    break;
            }

            return result;
        }
        #endregion
    }
}
