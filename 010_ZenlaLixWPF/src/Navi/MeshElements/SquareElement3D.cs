/*
 * Flat square mesh element that feeds Width and Length, both defaulting to 1, into a SquareModeler
 * each time the base class rebuilds.
 */
using System.Windows;
using Navi.MeshMolders;

namespace Navi.MeshElements
{
    public class SquareElement3D : GeometryElement3D
    {
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(nameof(Width), typeof(double), typeof(SquareElement3D), new PropertyMetadata(1.0, OnVisualPropertyChanged));

        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register(nameof(Length), typeof(double), typeof(SquareElement3D), new PropertyMetadata(1.0, OnVisualPropertyChanged));

        public SquareElement3D()
        {
        }

        public double Width
        {
            get => (double)GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }

        public double Length
        {
            get => (double)GetValue(LengthProperty);
            set => SetValue(LengthProperty, value);
        }

        protected override GeometryModeler CreateModeler()
        {
            return new SquareModeler();
        }

        /// <summary>
        /// Both sizes are copied on every rebuild, and a target of another type is ignored.
        /// </summary>
        protected override void SetProperties(GeometryModeler target)
        {
            if (target is SquareModeler m)
            {
                m.Width = Width;
                m.Length = Length;
            }
        }
    }
}
