/*
 * Hosts a freshly created TElement in PART_EditingControl and makes it the TargetObject, so
 * editors can bind and listen to that element. When no Style is set, it takes the application
 * resource "ValueEditorDefaultStyle" on initialization, and it raises TemplateApplied once the
 * element is placed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.ValueEditors
{
    [TemplatePart(Name = PART_EditingControl, Type = typeof(ContentControl))]
    public class PropertyValueEditingControl<TElement> : PropertyValueEditingControl
        where TElement : FrameworkElement, new()
    {
        private const string PART_EditingControl = "PART_EditingControl";

        public TElement Element { get; set; }

        public PropertyValueEditingControl()
        {
            // Created in the constructor so TargetObject is set before any template or binding
            // step runs.
            Element = new TElement();
            TargetObject = Element;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            if (Style is null &&
                Application.Current.TryFindResource("ValueEditorDefaultStyle") is Style valueEditorDefaultStyle)
            {
                Style = valueEditorDefaultStyle;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must contain PART_EditingControl; a missing part throws here.
            GetTemplateChild(PART_EditingControl)!.SetValue(ContentControl.ContentProperty, Element);
            NotifyTemplateApplied();
        }
    }
}
