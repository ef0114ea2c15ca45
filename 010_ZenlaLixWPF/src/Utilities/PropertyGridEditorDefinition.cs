/*
 * Lets Xceed property-grid editor templates be declared in XAML as a collection. Each
 * PropertyGridEditorDefinition wraps one EditorTemplateDefinition in Source, which is the content
 * property, so it can be written as a child element. PropertyGridEditorDefinitions collects these
 * definitions as a FreezableCollection.
 */
using System.Collections.Generic;
using System.Windows;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace ZenlaLix.WPF.Utilities
{
    [System.Windows.Markup.ContentProperty("Source")]
    public class PropertyGridEditorDefinition : DependencyObject
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(nameof(Source), typeof(EditorTemplateDefinition),
                                        typeof(PropertyGridEditorDefinition), new PropertyMetadata(null));

        public EditorTemplateDefinition Source
        {
            get { return (EditorTemplateDefinition)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }

    public class PropertyGridEditorDefinitions : FreezableCollection<PropertyGridEditorDefinition>
    {
        public PropertyGridEditorDefinitions()
        {
        }

        public PropertyGridEditorDefinitions(IEnumerable<PropertyGridEditorDefinition> collection) : base(collection)
        {
        }

        public PropertyGridEditorDefinitions(int capacity) : base(capacity)
        {
        }

        /// <summary>
        /// Freezable needs this factory for cloning; the copy then fills the empty collection.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new PropertyGridEditorDefinitions();
        }
    }
}
