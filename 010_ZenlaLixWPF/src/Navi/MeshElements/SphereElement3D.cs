/*
 * Sphere mesh element that copies Radius, the two divide counts and IsHemispheric into a
 * SphereModeler whenever the base class rebuilds the model.
 */
using System.Windows;
using Navi.MeshMolders;

namespace Navi.MeshElements
{
    public class SphereElement3D : GeometryElement3D
    {
        /// <summary>
        /// Defaults are Radius 0.5, DividePhiCount 2, DivideThetaCount 3 and IsHemispheric false;
        /// each change triggers a rebuild through OnVisualPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register(nameof(Radius), typeof(double), typeof(SphereElement3D), new PropertyMetadata(0.5, OnVisualPropertyChanged));

        public static readonly DependencyProperty DividePhiCountProperty = DependencyProperty.Register(nameof(DividePhiCount), typeof(int), typeof(SphereElement3D), new PropertyMetadata(2, OnVisualPropertyChanged));

        public static readonly DependencyProperty DivideThetaCountProperty = DependencyProperty.Register(nameof(DivideThetaCount), typeof(int), typeof(SphereElement3D), new PropertyMetadata(3, OnVisualPropertyChanged));

        public static readonly DependencyProperty IsHemisphericProperty = DependencyProperty.Register(nameof(IsHemispheric), typeof(bool), typeof(SphereElement3D), new PropertyMetadata(false, OnVisualPropertyChanged));

        public SphereElement3D()
        {
        }

        public double Radius
        {
            get => (double)GetValue(RadiusProperty);
            set => SetValue(RadiusProperty, value);
        }

        public int DividePhiCount
        {
            get => (int)GetValue(DividePhiCountProperty);
            set => SetValue(DividePhiCountProperty, value);
        }

        public int DivideThetaCount
        {
            get => (int)GetValue(DivideThetaCountProperty);
            set => SetValue(DivideThetaCountProperty, value);
        }

        public bool IsHemispheric
        {
            get => (bool)GetValue(IsHemisphericProperty);
            set => SetValue(IsHemisphericProperty, value);
        }

        protected override GeometryModeler CreateModeler()
        {
            return new SphereModeler();
        }

        /// <summary>
        /// All four values are rewritten on each rebuild, and a modeler of any other type is
        /// ignored.
        /// </summary>
        protected override void SetProperties(GeometryModeler target)
        {
            if (target is SphereModeler m)
            {
                m.Radius = Radius;
                m.DividePhiCount = DividePhiCount;
                m.DivideThetaCount = DivideThetaCount;
                m.IsHemispheric = IsHemispheric;
            }
        }
    }
}
