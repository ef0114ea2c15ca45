/*
 * Abstract base for a 3D element built from one mesh produced by a GeometryModeler. Subclasses
 * supply the modeler and copy their own dependency properties into it. Any property registered
 * with OnVisualPropertyChanged invalidates the model, and WPF then calls OnUpdateModel. That
 * method rebuilds the mesh, wraps it with the current materials in a GeometryModel3D and hands it
 * to Visual3DModel through the Model property.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Navi.MeshMolders;

namespace Navi.MeshElements
{
    public abstract class GeometryElement3D : UIElement3D
    {
        /// <summary>
        /// Defaults for Material (white) and BackMaterial (chocolate); the static constructor
        /// creates them before registering the two material properties that use them.
        /// </summary>
        private static readonly DiffuseMaterial DefaultMaterial;
        private static readonly DiffuseMaterial DefaultBackMaterial;

        public static readonly DependencyProperty MaterialProperty;

        public static readonly DependencyProperty BackMaterialProperty;

        protected static readonly DependencyProperty GeometryProperty;

        private static readonly DependencyProperty ModelProperty;

        private static readonly DependencyProperty TagProperty;

        static GeometryElement3D()
        {
            DefaultMaterial = null;
            DefaultBackMaterial = null;
            MaterialProperty = null;
            BackMaterialProperty = null;
            GeometryProperty =
                DependencyProperty.Register(nameof(Geometry),
                                            typeof(Geometry3D),
                                            typeof(GeometryElement3D),
                                            new PropertyMetadata((Geometry3D?)null));
            ModelProperty =
                DependencyProperty.Register(nameof(Model),
                                            typeof(Model3D),
                                            typeof(GeometryElement3D),
                                            new PropertyMetadata((Model3D?)null,
                                                                 OnModelPropertyChanged));
            TagProperty =
                DependencyProperty.Register(nameof(Tag),
                                            typeof(object),
                                            typeof(GeometryElement3D),
                                            new PropertyMetadata(null));
            DefaultMaterial = new DiffuseMaterial(Brushes.White);
            DefaultBackMaterial = new DiffuseMaterial(Brushes.Chocolate);
            // A material change also rebuilds the whole model, because OnUpdateModel bakes the
            // materials into the GeometryModel3D it creates.
            MaterialProperty = DependencyProperty.Register("Material", typeof(Material), typeof(GeometryElement3D), new PropertyMetadata(DefaultMaterial, GeometryElement3D.OnVisualPropertyChanged));
            BackMaterialProperty = DependencyProperty.Register("BackMaterial", typeof(Material), typeof(GeometryElement3D), new PropertyMetadata(DefaultBackMaterial, GeometryElement3D.OnVisualPropertyChanged));
        }

        protected GeometryElement3D()
        {
        }

        public Material Material
        {
            get => (Material)GetValue(MaterialProperty);
            set => SetValue(MaterialProperty, value);
        }

        public Material BackMaterial
        {
            get => (Material)GetValue(BackMaterialProperty);
            set => SetValue(BackMaterialProperty, value);
        }

        private Geometry3D Geometry
        {
            get => (Geometry3D)GetValue(GeometryProperty);
            set => SetValue(GeometryProperty, value);
        }

        private Model3D Model
        {
            set => SetValue(ModelProperty, value);
        }

        public object Tag
        {
            get => GetValue(TagProperty);
            set => SetValue(TagProperty, value);
        }

        /// <summary>
        /// Shared change callback, also used by subclasses; it only calls InvalidateModel, so the
        /// rebuild happens when WPF calls OnUpdateModel.
        /// </summary>
        protected static void OnVisualPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is GeometryElement3D ge)
            {
                ge.InvalidateModel();
            }
        }

        /// <summary>
        /// Assigning Visual3DModel is what makes the new model render; a value that is not a
        /// Model3D becomes null.
        /// </summary>
        private static void OnModelPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is GeometryElement3D ge)
            {
                var newVisual = e.NewValue as Model3D;
                ge.Visual3DModel = newVisual;
            }
        }

        /// <summary>
        /// Created on the first update and reused for every later rebuild.
        /// </summary>
        private GeometryModeler? modeler;

        protected abstract GeometryModeler CreateModeler();

        protected abstract void SetProperties(GeometryModeler target);

        protected override void OnUpdateModel()
        {
            base.OnUpdateModel();
            // If CreateModeler returns null, SetProperties receives null and the previous Geometry
            // value is kept.
            if (modeler == null)
            {
                modeler = CreateModeler();
            }

            SetProperties(modeler);
            if (modeler != null)
            {
                var geometry = modeler.BuildMesh();
                Geometry = geometry;
            }

            // A new GeometryModel3D is made on each update, so the current Material and
            // BackMaterial are always picked up.
            var model = new GeometryModel3D
                        {
                            Geometry = Geometry,
                            Material = Material,
                            BackMaterial = BackMaterial,
                        };

            Model = model;
        }
    }
}
