// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit; compile-only, WPF does not run here):
// PropertyGrid and its property items, in the extended form the program was built against
// (CompleteEdit, RaiseCompleteEdit, RefreshProperties, AllowValidates, IUpdatablePropertyGrid), and the
// property and editor definitions (PropertyDefinition, EditorTemplateDefinition, TargetProperties).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>
    /// Shows and edits the properties of SelectedObject.
    /// </summary>
    public class PropertyGrid : Control, IUpdatablePropertyGrid
    {
        /// <summary>SelectedObject dependency property.</summary>
        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register("SelectedObject", typeof(object), typeof(PropertyGrid), new PropertyMetadata(null, OnSelectedObjectChanged));

        /// <summary>SelectedObjectChanged routed event.</summary>
        public static readonly RoutedEvent SelectedObjectChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedObjectChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(PropertyGrid));

        /// <summary>The object whose properties are shown.</summary>
        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        /// <summary>The type of the selected object, or null.</summary>
        public Type SelectedObjectType => SelectedObject?.GetType();

        /// <summary>Whether edited values are validated before they are written (written explicitly).</summary>
        public bool AllowValidates { get; set; }

        /// <summary>Whether the shown values can't be edited.</summary>
        public bool IsReadOnly { get; set; }

        /// <summary>Raised when SelectedObject changes.</summary>
        public event RoutedPropertyChangedEventHandler<object> SelectedObjectChanged
        {
            add { AddHandler(SelectedObjectChangedEvent, value); }
            remove { RemoveHandler(SelectedObjectChangedEvent, value); }
        }

        private static void OnSelectedObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (PropertyGrid)d;
            grid.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, SelectedObjectChangedEvent));
        }

        /// <summary>Raised when an edit of the grid's values is complete.</summary>
        public event EventHandler<PropertyEditEventArgs> CompleteEdit;

        /// <summary>Raises CompleteEdit.</summary>
        public void RaiseCompleteEdit(PropertyEditEventArgs e)
        {
            CompleteEdit?.Invoke(this, e);
        }

        /// <summary>Re-reads the shown property values.</summary>
        public void RefreshProperties()
        {
        }

        /// <summary>The editors used for properties, matched by type or name.</summary>
        public EditorDefinitionCollection EditorDefinitions { get; } = new EditorDefinitionCollection();

        /// <summary>Whether a row is made for every property (true) or only for PropertyDefinitions.</summary>
        public bool AutoGenerateProperties { get; set; } = true;

        /// <summary>The properties shown when AutoGenerateProperties is false, matched by name.</summary>
        public PropertyDefinitionCollection PropertyDefinitions { get; } = new PropertyDefinitionCollection();
    }

    /// <summary>
    /// The base of the rows of a property grid.
    /// </summary>
    public abstract class PropertyItemBase : Control
    {
        /// <summary>The element holding this row (the grid, or the parent row).</summary>
        public FrameworkElement ParentElement { get; internal set; }

        /// <summary>The sub-rows of an expanded property, or null.</summary>
        public IList Properties { get; internal set; }
    }

    /// <summary>
    /// A property grid row describing one property.
    /// </summary>
    public class CustomPropertyItem : PropertyItemBase
    {
        /// <summary>The descriptor of the property shown.</summary>
        public PropertyDescriptor PropertyDescriptor { get; internal set; }
    }

    /// <summary>
    /// A property grid row for a property of the selected object.
    /// </summary>
    public class PropertyItem : CustomPropertyItem
    {
        /// <summary>The object whose property is shown.</summary>
        public object Instance { get; internal set; }
    }

    /// <summary>
    /// The items control that lays out the rows of a property grid.
    /// </summary>
    public class PropertyItemsControl : ItemsControl
    {
    }

    /// <summary>
    /// The base of the property and editor definitions: the properties they are for.
    /// </summary>
    public abstract class PropertyDefinitionBase : DependencyObject
    {
        /// <summary>The property names or types the definition is for ("A,B" in XAML).</summary>
        public IList TargetProperties { get; set; } = new List<object>();
    }

    /// <summary>
    /// A property shown by a property grid.
    /// </summary>
    public class PropertyDefinition : PropertyDefinitionBase
    {
    }

    /// <summary>
    /// The property definitions of a property grid.
    /// </summary>
    public class PropertyDefinitionCollection : ObservableCollection<PropertyDefinition>
    {
    }

    /// <summary>
    /// An editor given as a data template, for the properties named or typed in TargetProperties.
    /// </summary>
    public class EditorTemplateDefinition : PropertyDefinitionBase
    {
        /// <summary>The template of the editor; its data context is the property item.</summary>
        public DataTemplate EditingTemplate { get; set; }
    }

    /// <summary>
    /// The editor definitions of a property grid.
    /// </summary>
    public class EditorDefinitionCollection : ObservableCollection<EditorTemplateDefinition>
    {
    }
}

namespace Xceed.Wpf.Toolkit.PropertyGrid.Converters
{
    /// <summary>Keeps the namespace that callers import.</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Xceed.Wpf.Toolkit.PropertyGrid.Xaml
{
    /// <summary>Keeps the namespace that callers import.</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    /// <summary>
    /// A property grid whose edits are reported through CompleteEdit and which can be refreshed.
    /// </summary>
    public interface IUpdatablePropertyGrid
    {
        /// <summary>Raised when an edit is complete.</summary>
        event EventHandler<PropertyEditEventArgs> CompleteEdit;

        /// <summary>Re-reads the shown property values.</summary>
        void RefreshProperties();
    }

    /// <summary>
    /// Event data of a completed edit: the edited object, the new values per property and how to
    /// apply them.
    /// </summary>
    public class PropertyEditEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public PropertyEditEventArgs(object source, IList<Tuple<PropertyDescriptor, object>> newValues, Action cancelEditing, bool useConverter, bool enableRefresh, bool undoable)
        {
            Source = source;
            NewValues = newValues;
            CancelEditing = cancelEditing;
            UseConverter = useConverter;
            EnableRefresh = enableRefresh;
            Undoable = undoable;
        }

        /// <summary>The edited object.</summary>
        public object Source { get; }

        /// <summary>The new value of each edited property.</summary>
        public IList<Tuple<PropertyDescriptor, object>> NewValues { get; }

        /// <summary>Puts the editor back when the edit is not applied, or null.</summary>
        public Action CancelEditing { get; }

        /// <summary>Whether the values go through the property's converter.</summary>
        public bool UseConverter { get; }

        /// <summary>Whether the grid is refreshed after the edit.</summary>
        public bool EnableRefresh { get; }

        /// <summary>Whether the edit can be undone.</summary>
        public bool Undoable { get; }
    }
}
