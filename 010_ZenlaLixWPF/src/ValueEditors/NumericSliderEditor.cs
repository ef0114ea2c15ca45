/*
 * Property-grid editor that pairs a text box with a slider for numeric values. ResolveValueBinding
 * computes the resolved range and large step, from Minimum and Maximum or, with
 * IsAutoRangeEnabled, from the property's RangeAttribute, then binds the slider's range and step
 * properties one-way to this editor and ties the slider's Value two-way to the text box. Commits
 * arrive from two paths, a settled text edit and a slider move, and both go to NotifyCompleteEdit
 * through a reentrancy guard. The editing control's TemplateApplied is relayed as this editor's
 * own TemplateApplied.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace ZenlaLix.WPF.ValueEditors
{
    public class NumericSliderEditor : XcValueEditorBase<NumericSliderEditingControl>
    {
        public NumericSliderEditor()
        {
            // Minimum and Maximum follow the resolved values one-way, so after resolution they
            // report the range in use, such as RangeAttribute bounds, unless a local value
            // replaces the binding.
            this.SetBinding(MinimumProperty, new Binding()
            {
                Path = new PropertyPath(MinimumResolvedProperty),
                Mode = BindingMode.OneWay,
                Source = this
            });
            this.SetBinding(MaximumProperty, new Binding()
            {
                Path = new PropertyPath(MaximumResolvedProperty),
                Mode = BindingMode.OneWay,
                Source = this
            });
        }

        /// <summary>
        /// Set while NotifyCompleteEdit runs so nested reports are dropped.
        /// </summary>
        private bool isRaisingCompleteEdit = false;

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum), typeof(double), typeof(NumericSliderEditor), new(0.0));

        /// <summary>
        /// Read-only outputs of ResolveValueBinding that the slider's Minimum and Maximum are bound
        /// to; they start at 0 and 1.
        /// </summary>
        private static readonly DependencyPropertyKey MinimumResolvedPropertyKey = DependencyProperty.RegisterReadOnly(nameof(MinimumResolved), typeof(double), typeof(NumericSliderEditor), new(0.0));
        private static readonly DependencyProperty MinimumResolvedProperty = MinimumResolvedPropertyKey.DependencyProperty;

        public double MinimumResolved
        {
            get => (double)GetValue(MinimumResolvedProperty);
            private set => SetValue(MinimumResolvedPropertyKey, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum), typeof(double), typeof(NumericSliderEditor), new(1.0));

        private static readonly DependencyPropertyKey MaximumResolvedPropertyKey = DependencyProperty.RegisterReadOnly(nameof(MaximumResolved), typeof(double), typeof(NumericSliderEditor), new(1.0));
        private static readonly DependencyProperty MaximumResolvedProperty = MaximumResolvedPropertyKey.DependencyProperty;

        public double MaximumResolved
        {
            get => (double)GetValue(MaximumResolvedProperty);
            private set => SetValue(MaximumResolvedPropertyKey, value);
        }

        public double SmallChange
        {
            get => (double)GetValue(SmallChangeProperty);
            set => SetValue(SmallChangeProperty, value);
        }
        public static readonly DependencyProperty SmallChangeProperty = DependencyProperty.Register(nameof(SmallChange), typeof(double), typeof(NumericSliderEditor), new(0.1));

        public double LargeChange
        {
            get => (double)GetValue(LargeChangeProperty);
            set => SetValue(LargeChangeProperty, value);
        }
        public static readonly DependencyProperty LargeChangeProperty = DependencyProperty.Register(nameof(LargeChange), typeof(double), typeof(NumericSliderEditor), new(1.0));

        /// <summary>
        /// The slider's LargeChange follows this value, which starts at 1.0 and is written in the
        /// RangeAttribute branch.
        /// </summary>
        private static readonly DependencyPropertyKey LargeChangeResolvedPropertyKey = DependencyProperty.RegisterReadOnly(nameof(LargeChangeResolved), typeof(double), typeof(NumericSliderEditor), new(1.0));
        private static readonly DependencyProperty LargeChangeResolvedProperty = LargeChangeResolvedPropertyKey.DependencyProperty;

        public double LargeChangeResolved
        {
            get => (double)GetValue(LargeChangeResolvedProperty);
            private set => SetValue(LargeChangeResolvedPropertyKey, value);
        }

        public double TickFrequency
        {
            get => (double)GetValue(TickFrequencyProperty);
            set => SetValue(TickFrequencyProperty, value);
        }
        public static readonly DependencyProperty TickFrequencyProperty = DependencyProperty.Register(nameof(TickFrequency), typeof(double), typeof(NumericSliderEditor), new(1.0));

        public bool IsSnapToTickEnabled
        {
            get => (bool)GetValue(IsSnapToTickEnabledProperty);
            set => SetValue(IsSnapToTickEnabledProperty, value);
        }
        public static readonly DependencyProperty IsSnapToTickEnabledProperty = DependencyProperty.Register(nameof(IsSnapToTickEnabled), typeof(bool), typeof(NumericSliderEditor), new(false));

        public bool IsAutoRangeEnabled
        {
            get => (bool)GetValue(IsAutoRangeEnabledProperty);
            set => SetValue(IsAutoRangeEnabledProperty, value);
        }
        public static readonly DependencyProperty IsAutoRangeEnabledProperty = DependencyProperty.Register(nameof(IsAutoRangeEnabled), typeof(bool), typeof(NumericSliderEditor), new(false));

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // EditingControl is created by base.OnApplyTemplate, so it can only be subscribed
            // after that call.
            EditingControl.TemplateApplied += EditingControl_TemplateApplied;
        }

        protected override void ResolveValueBinding()
        {
            base.ResolveValueBinding();

            // Every resolution starts from Minimum and Maximum, so turning auto range off takes
            // effect on the next pass.
            MinimumResolved = Minimum;
            MaximumResolved = Maximum;

            if (Holder?.PropertyDescriptor is PropertyDescriptor pd &&
                IsAutoRangeEnabled)
            {
                // The range comes from the property's RangeAttribute only when IsAutoRangeEnabled
                // is set. Otherwise the resolved values are taken from Minimum and Maximum.
                if (pd.Attributes.OfType<RangeAttribute>().FirstOrDefault() is RangeAttribute range)
                {
                    var min = Convert.ToDouble(range.Minimum);
                    var max = Convert.ToDouble(range.Maximum);
                    MinimumResolved = min;
                    MaximumResolved = max;
                    double large = LargeChange;
                    // A span of at most 10 forces a large step of 1: Range(0, 5) gives 5 - 10 < 0,
                    // so 1.0; Range(0, 100) gives 90 > 0, so LargeChange is kept; a span of
                    // exactly 10 gives sign 0, so 1.0.
                    if (0 >= Math.Sign(Math.Abs(max - min) - 10.0))
                    {
                        large = 1.0;
                    }
                    LargeChangeResolved = large;
                }
            }

            // Without a templated slider only the text binding from the base applies.
            if (EditingControl is not null &&
                EditingControl.Slider is not null)
            {
                // Each slider setting is bound one-way by property name to this editor.
                var minimumBinding = new Binding()
                {
                    Source = this,
                    Path = new PropertyPath(MinimumResolvedProperty.Name),
                    Mode = BindingMode.OneWay
                };
                var maximumBinding = new Binding()
                {
                    Source = this,
                    Path = new PropertyPath(MaximumResolvedProperty.Name),
                    Mode = BindingMode.OneWay
                };
                var isSnapToTickEnabledBinding = new Binding()
                {
                    Source = this,
                    Path = new PropertyPath(IsSnapToTickEnabledProperty.Name),
                    Mode = BindingMode.OneWay
                };
                var tickFrequencyBinding = new Binding()
                {
                    Source = this,
                    Path = new PropertyPath(TickFrequencyProperty.Name),
                    Mode = BindingMode.OneWay
                };
                var smallChangeBinding = new Binding()
                {
                    Source = this,
                    Path = new PropertyPath(SmallChangeProperty.Name),
                    Mode = BindingMode.OneWay
                };
                var largeChangeBinding = new Binding()
                {
                    Source = this,
                    Path = new PropertyPath(LargeChangeResolvedProperty.Name),
                    Mode = BindingMode.OneWay
                };

                BindingOperations.SetBinding(EditingControl.Slider, RangeBase.MinimumProperty, minimumBinding);
                BindingOperations.SetBinding(EditingControl.Slider, RangeBase.MaximumProperty, maximumBinding);
                BindingOperations.SetBinding(EditingControl.Slider, System.Windows.Controls.Slider.IsSnapToTickEnabledProperty, isSnapToTickEnabledBinding);
                BindingOperations.SetBinding(EditingControl.Slider, System.Windows.Controls.Slider.TickFrequencyProperty, tickFrequencyBinding);
                BindingOperations.SetBinding(EditingControl.Slider, RangeBase.SmallChangeProperty, smallChangeBinding);
                BindingOperations.SetBinding(EditingControl.Slider, RangeBase.LargeChangeProperty, largeChangeBinding);
                // Binds the slider's Value two-way to the text box's target property by element
                // name, so moving the slider rewrites the text and typing moves the slider.
                if (EditingControl.TargetProperty is not null)
                {
                    var valueBinding = new Binding()
                    {
                        ElementName = EditingControl.TargetObject!.Name,
                        Path = new PropertyPath(EditingControl.TargetProperty.Name),
                        Mode = BindingMode.TwoWay
                    };
                    BindingOperations.SetBinding(EditingControl.Slider, RangeBase.ValueProperty, valueBinding);
                }
            }
        }

        protected override void RegisterValueUpdateHandlers()
        {
            if (EditingControl is not null)
            {
                // Both the text commit and the slider move paths feed NotifyCompleteEdit.
                EditingControl.ValueSettled += EditingControl_ValueSettled;
                EditingControl.SliderValueChanged += EditingControl_SliderValueChanged;
            }
        }

        private void EditingControl_TemplateApplied(object? sender, EventArgs e)
        {
            NotifyTemplateApplied();
        }

        private void EditingControl_ValueSettled(object? sender, ValueSettledEventArgs e)
        {
            // The typed value is passed as the control's Value object, a string for the text box.
            WrappedNotifyCompleteEdit(e.NewValue);
        }

        private void EditingControl_SliderValueChanged(object? sender, EventArgs e)
        {
            // Reports only moves from this editor's own control and slider.
            if (sender is NumericSliderEditingControl editingControl &&
                editingControl == this.EditingControl &&
                EditingControl.Slider is not null)
            {
                // The double is truncated toward zero and passed as an int: 3.7 gives 3, -2.5
                // gives -2.
                WrappedNotifyCompleteEdit((int)EditingControl.Slider.Value);
            }
        }

        /// <summary>
        /// Drops any report raised while one is in progress, for example a slider change set off
        /// during NotifyCompleteEdit; the finally block clears the flag even when the call throws.
        /// </summary>
        private void WrappedNotifyCompleteEdit(object? newValue)
        {
            if (isRaisingCompleteEdit)
            {
                return;
            }
            try
            {
                isRaisingCompleteEdit = true;
                NotifyCompleteEdit(newValue);
            }
            finally
            {
                isRaisingCompleteEdit = false;
            }
        }
    }
}
