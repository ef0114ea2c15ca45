/*
 * Base for property-grid editors whose DataContext is the PropertyItem being edited.
 * OnApplyTemplate checks that the item, its grid and its descriptor exist, builds ContextInfo and
 * Converter from the descriptor, then creates the TEditingControl and puts it in
 * PART_EditingControl. When that control's template is applied, subclass hooks run in a fixed
 * order: OnEditingControlTemplateApplied, ResolveReadOnly, ResolveValueBinding,
 * RegisterValueUpdateHandlers. Subclasses report finished edits through NotifyCompleteEdit, which
 * raises CompleteEdit on the parent grid.
 */
using Navi.Utilities;
using ZenlaLix.WPF.Converters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace ZenlaLix.WPF.ValueEditors
{
    [TemplatePart(Name = PART_EditingControl, Type = typeof(ContentControl))]
    public abstract class XcValueEditorBase<TEditingControl> : Control, IPropertyValueEditor<PropertyItem, TEditingControl>, IXcValueEditor
        where TEditingControl : PropertyValueEditingControl, new()
    {
        private const string PART_EditingControl = "PART_EditingControl";

        /// <summary>
        /// The object that owns the edited property; it is the source of the value binding and of
        /// each edit event.
        /// </summary>
        public object? BindingSource => Holder?.Instance;

        public IValueConverter? Converter { get; protected set; }

        public ITypeDescriptorContext? ContextInfo { get; protected set; }

        public PropertyItem? Holder => DataContext as PropertyItem;

        public TEditingControl EditingControl { get; protected set; } = default!;

        public PropertyGrid? ParentPropertyGrid => FindPropertyGrid(Holder);

        /// <summary>
        /// Walks up ParentElement through nested PropertyItems until it finds a PropertyGrid;
        /// returns null when the chain ends in anything else.
        /// </summary>
        private PropertyGrid? FindPropertyGrid(PropertyItem? propertyItem)
        {
            if (propertyItem is not null)
            {
                if (propertyItem.ParentElement is PropertyGrid propertyGrid)
                {
                    return propertyGrid;
                }
                else
                {
                    return FindPropertyGrid(propertyItem.ParentElement as PropertyItem);
                }
            }
            return null;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // These checks mean the editor can only be templated inside a PropertyItem that
            // belongs to a grid and has a descriptor.
            if (Holder is null)
            {
                throw new InvalidOperationException(@"Holder is null.");
            }
            if (ParentPropertyGrid is null)
            {
                throw new InvalidOperationException(@"ParentPropertyGrid is null.");
            }
            var pd = Holder?.PropertyDescriptor;
            if (pd is null)
            {
                throw new InvalidOperationException(@"Holder.PropertyDescriptor is null.");
            }
            ContextInfo = new ContextInformation(pd, BindingSource);
            Converter = new StringizeWrappedTypeConverter(pd.Converter, ContextInfo);

            // A new editing control is made on each template application.
            EditingControl = new TEditingControl();

            GetTemplateChild(PART_EditingControl)!.SetValue(ContentControl.ContentProperty, EditingControl);

            EditingControl.TemplateApplied += EditingControl_TemplateApplied;
        }

        /// <summary>
        /// Passed into each edit event; subclasses clear it to skip conversion.
        /// </summary>
        protected bool useConverter = true;

        /// <summary>
        /// Subclasses return null to bind the raw value.
        /// </summary>
        protected virtual System.Windows.Data.IValueConverter? ResolveConverter() => Converter;

        public event EventHandler? TemplateApplied;

        /// <summary>
        /// OnEditingControlTemplateApplied must run before ResolveValueBinding, because subclasses
        /// set TargetProperty there and the binding is skipped while it is null.
        /// </summary>
        private void EditingControl_TemplateApplied(object? sender, EventArgs e)
        {
            OnEditingControlTemplateApplied();
            ResolveReadOnly();
            ResolveValueBinding();
            RegisterValueUpdateHandlers();
        }

        protected virtual void OnEditingControlTemplateApplied()
        {
        }

        /// <summary>
        /// Default rule: a read-only descriptor disables the target element.
        /// </summary>
        protected virtual void ResolveReadOnly()
        {
            if (EditingControl.TargetObject is not null)
            {
                var pd = Holder?.PropertyDescriptor;
                if (pd is not null)
                {
                    if (pd.IsReadOnly)
                    {
                        EditingControl.TargetObject.IsEnabled = false;
                    }
                }
            }
        }

        protected virtual void ResolveValueBinding()
        {
            if (EditingControl.TargetObject is not null && EditingControl.TargetProperty is not null)
            {
                var propertyGrid = ParentPropertyGrid;
                var updateSourceTrigger = UpdateSourceTrigger.Default;
                if (propertyGrid is not null)
                {
                    // With grid validation on, the binding uses Explicit, so the source is not
                    // written until an explicit update; otherwise the property's default trigger
                    // applies.
                    updateSourceTrigger = propertyGrid.AllowValidates ? UpdateSourceTrigger.Explicit : UpdateSourceTrigger.Default;
                }
                var converter = ResolveConverter();
                var targetValueBinding = new Binding()
                {
                    Source = BindingSource,
                    Path = new PropertyPath(Holder!.PropertyDescriptor!.Name),
                    Mode = Holder.PropertyDescriptor.IsReadOnly ? BindingMode.OneWay : BindingMode.Default,
                    UpdateSourceTrigger = updateSourceTrigger,
                    Converter = converter,
                    NotifyOnTargetUpdated = true,
                    ValidatesOnDataErrors = true,
                    ValidatesOnExceptions = true, // validate exceptions from converter
                };

                // Replaces any binding already set on the target property.
                BindingOperations.SetBinding(EditingControl.TargetObject, EditingControl.TargetProperty, targetValueBinding);
            }
        }

        protected abstract void RegisterValueUpdateHandlers();

        /// <summary>
        /// Reports a finished edit of the held property to the parent grid through CompleteEdit.
        /// The value goes through the property's converter unless useConverter is false; an edit
        /// that is not applied puts the editor back to the source value.
        /// </summary>
        protected void NotifyCompleteEdit(object? newValue)
        {
            var propertyGrid = ParentPropertyGrid;
            var pd = Holder?.PropertyDescriptor;
            // Without a grid or descriptor the edit is not reported at all.
            if (propertyGrid is null || pd is null)
            {
                return;
            }

            // Each call reports exactly one descriptor and value.
            var newValues = new List<Tuple<PropertyDescriptor, object>> { Tuple.Create(pd, newValue) };
            // UpdateTarget is passed so the grid can call back into the editing control.
            var args = new PropertyEditEventArgs(BindingSource, newValues, EditingControl.UpdateTarget, useConverter, enableRefresh: true, undoable: true);
            propertyGrid.RaiseCompleteEdit(args);
        }

        protected void NotifyTemplateApplied()
        {
            // Not raised by this class itself; subclasses call it, for example to relay the
            // editing control's TemplateApplied.
            TemplateApplied?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
