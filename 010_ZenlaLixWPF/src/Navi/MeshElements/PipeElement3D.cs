/*
 * Pipe-shaped mesh element whose seven dependency properties are copied into a PipeModeler on each
 * rebuild. A change to any of them calls the base OnVisualPropertyChanged, so the mesh is
 * regenerated through GeometryElement3D.OnUpdateModel.
 */
using System.Windows;
using Navi.MeshMolders;

namespace Navi.MeshElements
{
    public class PipeElement3D : GeometryElement3D
    {
        /// <summary>
        /// Defaults are Length 1, SideCount 3, StartAngle 0, EndAngle 360, UpperRadius and
        /// LowerRadius 0.5, and IsHorizontal false; no coercion is registered, so every value
        /// reaches the modeler exactly as set.
        /// </summary>
        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register(nameof(Length), typeof(double), typeof(PipeElement3D), new PropertyMetadata(1.0, OnVisualPropertyChanged));

        public static readonly DependencyProperty SideCountProperty = DependencyProperty.Register(nameof(SideCount), typeof(int), typeof(PipeElement3D), new PropertyMetadata(3, OnVisualPropertyChanged));

        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register(nameof(StartAngle), typeof(double), typeof(PipeElement3D), new PropertyMetadata(0.0, OnVisualPropertyChanged));

        public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register(nameof(EndAngle), typeof(double), typeof(PipeElement3D), new PropertyMetadata(360.0, OnVisualPropertyChanged));

        public static readonly DependencyProperty UpperRadiusProperty = DependencyProperty.Register(nameof(UpperRadius), typeof(double), typeof(PipeElement3D), new PropertyMetadata(0.5, OnVisualPropertyChanged));

        public static readonly DependencyProperty LowerRadiusProperty = DependencyProperty.Register(nameof(LowerRadius), typeof(double), typeof(PipeElement3D), new PropertyMetadata(0.5, OnVisualPropertyChanged));

        public static readonly DependencyProperty IsHorizontalProperty = DependencyProperty.Register(nameof(IsHorizontal), typeof(bool), typeof(PipeElement3D), new PropertyMetadata(false, OnVisualPropertyChanged));

        public PipeElement3D()
        {
        }

        public double Length
        {
            get => (double)GetValue(LengthProperty);
            set => SetValue(LengthProperty, value);
        }

        public int SideCount
        {
            get => (int)GetValue(SideCountProperty);
            set => SetValue(SideCountProperty, value);
        }

        public double StartAngle
        {
            get => (double)GetValue(StartAngleProperty);
            set => SetValue(StartAngleProperty, value);
        }

        public double EndAngle
        {
            get => (double)GetValue(EndAngleProperty);
            set => SetValue(EndAngleProperty, value);
        }

        public double UpperRadius
        {
            get => (double)GetValue(UpperRadiusProperty);
            set => SetValue(UpperRadiusProperty, value);
        }

        public double LowerRadius
        {
            get => (double)GetValue(LowerRadiusProperty);
            set => SetValue(LowerRadiusProperty, value);
        }

        public bool IsHorizontal
        {
            get => (bool)GetValue(IsHorizontalProperty);
            set => SetValue(IsHorizontalProperty, value);
        }

        /// <summary>
        /// The base class calls this only while it holds no modeler, so the returned PipeModeler is
        /// reused for later rebuilds.
        /// </summary>
        protected override GeometryModeler CreateModeler()
        {
            return new PipeModeler();
        }

        /// <summary>
        /// Copies every value on each rebuild, so the modeler never keeps an old setting; a target
        /// that is not a PipeModeler is left untouched.
        /// </summary>
        protected override void SetProperties(GeometryModeler target)
        {
            if (target is PipeModeler m)
            {
                m.Length = Length;
                m.SideCount = SideCount;
                m.StartAngle = StartAngle;
                m.EndAngle = EndAngle;
                m.UpperRadius = UpperRadius;
                m.LowerRadius = LowerRadius;
                m.IsHorizontal = IsHorizontal;
            }
        }
    }
}
