/*
 * Specializes the numeric text box validation for Int32. It supplies Minimum and Maximum
 * dependency properties, defaulting to 0 and Int32.MaxValue, plus their display text, a range
 * check on the raw text, and IntegerInputTextBox.ValueTextProperty as the property whose text is
 * checked.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using ZenlaLix.WPF.UserControls;

namespace ZenlaLix.WPF.Behaviors
{
    /// <summary>
    /// Provides a validation for IntegerInputTextBox.
    /// </summary>
    public class IntegerInputTextBoxValidationBehavior : NumericInputTextBoxValidationBehavior<Int32>
    {
        public static readonly DependencyProperty MinimumProperty =
            RegisterMinimum(typeof(Int32), typeof(IntegerInputTextBoxValidationBehavior), new PropertyMetadata(0));

        public static readonly DependencyProperty MaximumProperty =
            RegisterMaximum(typeof(Int32), typeof(IntegerInputTextBoxValidationBehavior), new PropertyMetadata(Int32.MaxValue));

        static IntegerInputTextBoxValidationBehavior()
        {
            // Registers this type as an additional owner of the inherited ErrorDisplayName
            // property.
            ErrorDisplayNameProperty.AddOwner(typeof(IntegerInputTextBoxValidationBehavior));
        }

        public IntegerInputTextBoxValidationBehavior()
        {
        }

        public override Int32 Minimum
        {
            get => (Int32)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        protected override string GetDisplayMinimumText(NumericInputTextBox tbx)
        {
            return Minimum.ToString();
        }

        public override Int32 Maximum
        {
            get => (Int32)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        protected override string GetDisplayMaximumText(NumericInputTextBox tbx)
        {
            return Maximum.ToString();
        }

        /// <summary>
        /// Null, empty, non-integer and out-of-range text are all invalid, and both bounds are
        /// inclusive. With the defaults, "0" and "2147483647" pass, "-1" fails the range check and
        /// "2147483648" fails to parse.
        /// </summary>
        protected override bool IsValidRange(string? text)
        {
            bool isValid = false;

            if (!string.IsNullOrEmpty(text)) {
                if (Int32.TryParse(text, out int result)) {
                    if (Minimum <= result && result <= Maximum) {
                        isValid = true;
                    }
                }
            }
            return isValid;
        }

        protected override DependencyProperty GetValueTextProperty()
        {
            return IntegerInputTextBox.ValueTextProperty;
        }
    }
}
