/*
 * Serves as the base for 3D elements built from several named parts. A subclass calls AddElement
 * for each part key, passing the dependency property that holds that part's material. The class
 * keeps the parts in insertion order, maps each key to its property's name and caches the material
 * per name. When WPF runs OnUpdateModel after InvalidateModel, each part gets its mesh from the
 * subclass's BuildMesh, its transform and visibility from the virtual hooks, and its cached
 * material on both faces, and is attached as a visual child on first use.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Navi.MeshElements
{
    /// <summary>
    /// これは複雑な3D形状の基盤クラスです。
    /// </summary>
    public abstract class CompositeElement3D : UIElement3D
    {
        #region フィールド

        /// <summary>
        /// Keeps insertion order, so a part's position here is also its visual child index.
        /// </summary>
        private OrderedDictionary elements;
        /// <summary>
        /// Maps each part key to a material property name; several parts may share one name and
        /// therefore one material.
        /// </summary>
        private Dictionary<string, string> materialKeyMap;
        private Dictionary<string, Material> materials;
        #endregion

        #region メソッド

        /// <summary>
        /// 指定されたキーのメッシュを構築します。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected abstract Geometry3D BuildMesh(string key);

        /// <summary>
        /// マイクラスを初期化します。
        /// </summary>
        protected CompositeElement3D()
        {
            // Runs before any subclass constructor body, so the collections already exist when a
            // subclass calls AddElement from its own constructor.
            Initialize();
        }
        #endregion

        #region 非公開メソッド

        private void Initialize()
        {
            elements = new OrderedDictionary();
            materialKeyMap = new Dictionary<string, string>();
            materials = new Dictionary<string, Material>();
        }

        #endregion

        #region 保護されたメソッド

        protected void AddElement(string key, DependencyProperty dpMaterial)
        {
            ModelUIElement3D element = new ModelUIElement3D()
            {
                Model = new GeometryModel3D()
            };
            // Reusing a key replaces the earlier part but keeps its original position in the
            // order.
            elements[key] = element;

            string materialKey = dpMaterial.Name;
            materialKeyMap[key] = materialKey;
            // Takes the property's current value once; later changes reach this cache only through
            // OnMaterialPropertyChanged.
            materials[materialKey] = (Material)GetValue(dpMaterial);
        }

        protected override Visual3D GetVisual3DChild(int index)
        {
            if (0 <= index && index < elements.Count)
            {
                // Indices below the part count are answered from the ordered dictionary; any other
                // index is passed unchanged to the base.
                return elements[index] as Visual3D;
            }
            else
            {
                return base.GetVisual3DChild(index);
            }
        }

        protected override int Visual3DChildrenCount
        {
            get { return base.Visual3DChildrenCount + elements.Count; }
        }

        protected override void OnUpdateModel()
        {
            base.OnUpdateModel();

            foreach (DictionaryEntry item in elements)
            {
                string key = (string)item.Key;

                if (item.Value is ModelUIElement3D element)
                {
                    if (element.Model is GeometryModel3D model)
                    {
                        string materialKey = materialKeyMap[key];
                        Material material = materials[materialKey];
                        model.Geometry = BuildMesh(key);
                        model.Material = material;
                        model.BackMaterial = material;
                        model.Transform = BuildTransform(key);
                        // Clearing and then reassigning the same instance makes the Model property
                        // register a change, because setting an identical value does not count as
                        // one.
                        element.Model = null;
                        element.Model = model;
                        element.Visibility = GetVisibility(key);
                        // Attaches each part on its first update only; on later updates the part
                        // is already parented here and is not added again.
                        if (VisualTreeHelper.GetParent(element) != this)
                        {
                            AddVisual3DChild(element);
                        }
                    }
                }
            }

        }

        protected virtual Transform3D BuildTransform(string key)
        {
            return Transform3D.Identity;
        }

        protected virtual Visibility GetVisibility(string key)
        {
            return Visibility.Visible;
        }

        protected static void OnVisualPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs a)
        {
            if (o is CompositeElement3D sender)
            {
                sender.InvalidateModel();
            }
        }

        protected static void OnMaterialPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is CompositeElement3D sender)
            {
                // A null new value fails this test, so the previously cached material stays in
                // use.
                if (e.NewValue is Material material)
                {
                    if (e.Property != null)
                    {
                        sender.materials[e.Property.Name] = material;
                        sender.InvalidateModel();
                    }
                }
            }
        }
        #endregion
    }
}
