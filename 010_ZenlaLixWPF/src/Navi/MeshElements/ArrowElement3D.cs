/*
 * Describes an arrow through five WPF dependency properties: shaft and head lengths, shaft and
 * head radii, and side count. It hands their values to an ArrowModeler whenever the base class
 * supplies one. CreateModeler produces the modeler, and SetProperties copies the current property
 * values into it, so the mesh always reflects whatever the properties hold when SetProperties
 * runs. The static constructor also gives the inherited BackMaterial property its own metadata for
 * this type.
 */
using System.Windows;
using System.Windows.Media.Media3D;

using Navi.MeshMolders;

namespace Navi.MeshElements
{
    /// <summary>
    /// 軸方向を示す矢印を表します。
    /// </summary>
    public class ArrowElement3D : GeometryElement3D
    {
        #region プロパティ

        /// <summary>
        /// 凸部分を除く軸の長さを指定します。
        /// </summary>
        public double ShaftLength
        {
            // Reads the registered value, which is 0.8 when never set; together with the 0.2
            // default of HeadLength the two defaults add up to 1.0.
            get { return (double)GetValue(ShaftLengthProperty); }
            set { SetValue(ShaftLengthProperty, value); }
        }

        /// <summary>
        /// 凸部分の長さを指定します。
        /// </summary>
        public double HeadLength
        {
            get { return (double)GetValue(HeadLengthProperty); }
            set { SetValue(HeadLengthProperty, value); }
        }

        /// <summary>
        /// 軸の太さを指定します。
        /// </summary>
        public double ShaftRadius
        {
            // Defaults to 0.1, which is half the 0.2 default of HeadRadius.
            get { return (double)GetValue(ShaftRadiusProperty); }
            set { SetValue(ShaftRadiusProperty, value); }
        }

        /// <summary>
        /// 凸部分の太さを指定します。
        /// </summary>
        public double HeadRadius
        {
            get { return (double)GetValue(HeadRadiusProperty); }
            set { SetValue(HeadRadiusProperty, value); }
        }

        /// <summary>
        /// 底面の辺の本数を指定します。
        /// </summary>
        public int SideCount
        {
            // Defaults to 4; this class passes the value to ArrowModeler unchanged and does no
            // range check of its own.
            get { return (int)GetValue(SideCountProperty); }
            set { SetValue(SideCountProperty, value); }
        }

        /// <summary>
        /// 凸部分を除く軸の長さプロパティを識別します。
        /// </summary>
        public static readonly DependencyProperty ShaftLengthProperty =
            DependencyProperty.Register("ShaftLength", typeof(double), typeof(ArrowElement3D),
            new PropertyMetadata(0.8, OnVisualPropertyChanged));

        /// <summary>
        /// 凸部分の軸の長さプロパティを識別します。
        /// </summary>
        public static readonly DependencyProperty HeadLengthProperty =
            DependencyProperty.Register("HeadLength", typeof(double), typeof(ArrowElement3D),
            new PropertyMetadata(0.2, OnVisualPropertyChanged));

        /// <summary>
        /// 軸の太さプロパティを識別します。
        /// </summary>
        public static readonly DependencyProperty ShaftRadiusProperty =
            DependencyProperty.Register("ShaftRadius", typeof(double), typeof(ArrowElement3D),
            new PropertyMetadata(0.1, OnVisualPropertyChanged));

        /// <summary>
        /// 凸部分の太さプロパティを識別します。
        /// </summary>
        public static readonly DependencyProperty HeadRadiusProperty =
            DependencyProperty.Register("HeadRadius", typeof(double), typeof(ArrowElement3D),
            new PropertyMetadata(0.2, OnVisualPropertyChanged));

        /// <summary>
        /// 底面の辺の本数プロパティを識別します。
        /// </summary>
        public static readonly DependencyProperty SideCountProperty =
            DependencyProperty.Register("SideCount", typeof(int), typeof(ArrowElement3D),
            new PropertyMetadata(4, OnVisualPropertyChanged));

        #endregion

        /// <summary>
        /// Runs once for the type, before any ArrowElement3D instance is created.
        /// </summary>
        static ArrowElement3D()
        {
            // Overrides the inherited BackMaterial metadata for ArrowElement3D only, giving it a
            // null default and the same OnVisualPropertyChanged callback that the size properties
            // use, so a new back material is handled like a size change.
            BackMaterialProperty.OverrideMetadata(typeof(ArrowElement3D),
                new PropertyMetadata(
                    null, OnVisualPropertyChanged));
        }

        /// <summary>
        /// 新しい矢印要素を作成します。
        /// </summary>
        public ArrowElement3D()
        {
        }

        /// <summary>
        /// Returns an ArrowModeler, the only modeler type that SetProperties knows how to fill.
        /// </summary>
        protected override GeometryModeler CreateModeler()
        {
            return new ArrowModeler();
        }

        protected override void SetProperties(GeometryModeler target)
        {
            // The as-cast yields null for any other modeler type; in that case the method copies
            // nothing and returns without error.
            ArrowModeler sender = target as ArrowModeler;
            if (sender != null)
            {
                // Copies all five values in one pass, each read from the dependency property
                // system at the moment of the call.
                sender.ShaftLength = ShaftLength;
                sender.HeadLength = HeadLength;
                sender.ShaftRadius = ShaftRadius;
                sender.HeadRadius = HeadRadius;
                sender.SideCount = SideCount;
            }
        }
    }
}
