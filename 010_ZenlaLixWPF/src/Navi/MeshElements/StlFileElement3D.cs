/*
 * Mesh element that passes its FileData to a StlFileModeler on each rebuild; assigning new
 * FileData triggers that rebuild.
 */
using System.Windows;
using Navi.Media3D;
using Navi.MeshMolders;

namespace Navi.MeshElements
{
    public class StlFileElement3D : GeometryElement3D
    {
        /// <summary>
        /// Defaults to null, which is passed to the modeler unchanged.
        /// </summary>
        public static readonly DependencyProperty FileDataProperty = DependencyProperty.Register(nameof(FileData), typeof(StlFileData), typeof(StlFileElement3D), new PropertyMetadata(null, OnVisualPropertyChanged));

        public StlFileElement3D()
        {
        }

        public StlFileData? FileData
        {
            get => (StlFileData)GetValue(FileDataProperty);
            set => SetValue(FileDataProperty, value);
        }

        protected override GeometryModeler CreateModeler()
        {
            return new StlFileModeler();
        }

        protected override void SetProperties(GeometryModeler target)
        {
            if (target is StlFileModeler m)
            {
                m.FileData = FileData;
            }
        }
    }
}
