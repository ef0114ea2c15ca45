/*
 * Extends IntInput with a templated Slider and raises SliderValueChanged when the slider moves
 * while no typed edit is pending. While IsDirty is true the slider's ValueChanged handler is
 * detached, so values passing through the slider during typing are not reported. Key events that
 * come from the slider skip NumericInput's snapshot and commit handling.
 */
using ZenlaLix.WPF.Utilities;
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ZenlaLix.WPF.ValueEditors
{
    public class NumericSliderEditingControl : IntInput
    {
        public NumericSliderEditingControl()
        {
        }

        private const string PART_Slider = "PART_Slider";
        private System.Windows.Controls.Slider? slider;

        internal System.Windows.Controls.Slider? Slider => slider;

        public override void OnApplyTemplate()
        {
            // Fetched before base.OnApplyTemplate because the base raises TemplateApplied at its
            // end, and the editor's ResolveValueBinding then reads Slider.
            slider = this.GetTemplateChild(PART_Slider) as System.Windows.Controls.Slider;
            base.OnApplyTemplate();

            if (slider is not null)
            {
                slider.ValueChanged += Slider_ValueChanged;
                isEventSubscribed = true;
            }
        }

        /// <summary>
        /// True while Slider_ValueChanged is attached to the slider.
        /// </summary>
        private bool isEventSubscribed = false;
        internal event EventHandler? SliderValueChanged;

        /// <summary>
        /// Detaches the slider handler while the text holds an uncommitted edit and reattaches it
        /// once the edit is settled; isEventSubscribed keeps the adds and removes paired.
        /// </summary>
        protected override void OnIsDirtyChanged(bool oldValue, bool newValue)
        {
            base.OnIsDirtyChanged(oldValue, newValue);

            if (newValue)
            {
                if (isEventSubscribed)
                {
                    slider!.ValueChanged -= Slider_ValueChanged;
                    isEventSubscribed = false;
                }
            }
            else
            {
                if (!isEventSubscribed)
                {
                    slider!.ValueChanged += Slider_ValueChanged;
                    isEventSubscribed = true;
                }
            }
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Second guard against reporting slider moves during a typed edit.
            if (IsDirty)
            {
                return;
            }
            OnNotifyValueChanged();
        }

        private void OnNotifyValueChanged()
        {
            SliderValueChanged?.Invoke(this, new());
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Slider keys, such as arrows, bypass the text box's snapshot and Enter handling.
            if (IsSliderInput(e.OriginalSource))
            {
                return;
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            if (IsSliderInput(e.OriginalSource))
            {
                return;
            }
            base.OnPreviewKeyUp(e);
        }

        /// <summary>
        /// Same test as IsTextBoxInput, against the templated slider.
        /// </summary>
        private bool IsSliderInput(object originalSource)
        {
            if (originalSource is not null)
            {
                return (originalSource as System.Windows.Controls.Slider) switch
                {
                    var textBox and not null => textBox == slider,
                    _ => (originalSource as DependencyObject) switch
                    {
                        var container and not null => container.GetAncestorFromType<System.Windows.Controls.Slider>() == slider,
                        _ => false,
                    },
                };
            }
            return false;
        }
    }
}
