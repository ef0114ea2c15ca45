/*
 * Mesh element that hands a path geometry supplied at construction, together with a Thickness that
 * defaults to 0.1, to a VectorModeler on each rebuild.
 */
using System.Windows;
using Navi.Media3D;
using Navi.MeshMolders;
using Navi;

namespace Navi.MeshElements
{
    public class VectorElement3D : GeometryElement3D
    {
        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register(
                nameof(Thickness),
                typeof(double),
                typeof(VectorElement3D),
                new PropertyMetadata(0.1, OnVisualPropertyChanged));

        /// <summary>
        /// Fixed for the life of the element and not a dependency property, so among this class's
        /// own values only a Thickness change triggers a rebuild.
        /// </summary>
        private readonly FrugalPathGeometry3D _data;

        public VectorElement3D(FrugalPathGeometry3D data)
        {
            _data = data;
        }

        public double Thickness
        {
            get => (double)GetValue(ThicknessProperty);
            set => SetValue(ThicknessProperty, value);
        }

        protected override GeometryModeler CreateModeler()
        {
            return new VectorModeler();
        }

        protected override void SetProperties(GeometryModeler target)
        {
            if (target is VectorModeler m)
            {
                m.Data = _data;
                m.Thickness = Thickness;
            }
        }
    }
}
