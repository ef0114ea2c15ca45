/*
 * Abstract base for behaviors that range-check the text typed into a NumericInputTextBox before it
 * is written back through its binding. A derived class supplies the bounds, their display text,
 * the range test and the dependency property whose binding carries the value text. On each
 * ValueTextChanged event, text that passes the range test is pushed to the binding source. Text
 * that fails raises error E2018 with the display name and bounds, and the text is then reloaded
 * from the source. Derived classes register Minimum and Maximum through the two helpers, so each
 * one chooses its own property type and metadata.
 */
using Livet.EventListeners.WeakEvents;
using LmCore.Utility;
using Navi.Messaging;
using Navi.Utilities;
using ZenlaLix.WPF.UserControls;
using ZenlaLix.WPF.Utilities;
using System;
using System.Windows;
using System.Windows.Data;

namespace ZenlaLix.WPF.Behaviors
{
    public abstract class NumericInputTextBoxValidationBehavior<TType> : BehaviorBase<NumericInputTextBox> where TType : struct, IComparable, IFormattable, IConvertible, IComparable<TType>, IEquatable<TType>
    {
        public abstract TType Minimum { get; set; }

        protected abstract string GetDisplayMinimumText(NumericInputTextBox tbx);

        public abstract TType Maximum { get; set; }

        protected abstract string GetDisplayMaximumText(NumericInputTextBox tbx);

        /// <summary>
        /// Receives the raw value text with null replaced by an empty string, and a false result
        /// sends the event down the error path.
        /// </summary>
        protected abstract bool IsValidRange(string text);

        /// <summary>
        /// Returning null turns off both pushing and reloading, because no binding expression is
        /// then found.
        /// </summary>
        protected abstract DependencyProperty? GetValueTextProperty();

        public static readonly DependencyProperty ErrorDisplayNameProperty =
            DependencyProperty.Register(nameof(ErrorDisplayName), typeof(string), typeof(NumericInputTextBoxValidationBehavior<TType>),
            new PropertyMetadata(string.Empty));

        public NumericInputTextBoxValidationBehavior()
        {
        }

        public string ErrorDisplayName
        {
            get { return (string)GetValue(ErrorDisplayNameProperty); }
            set { SetValue(ErrorDisplayNameProperty, value); }
        }

        /// <summary>
        /// Registers under the name Minimum with the caller's property type and owner type, so each
        /// derived behavior gets its own property. RegisterMaximum below does the same for Maximum.
        /// </summary>
        protected static DependencyProperty RegisterMinimum(Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return DependencyProperty.Register(nameof(Minimum), propertyType, ownerType, typeMetadata);
        }

        protected static DependencyProperty RegisterMaximum(Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return DependencyProperty.Register(nameof(Maximum), propertyType, ownerType, typeMetadata);
        }

        protected override void OnSetup()
        {
            NumericInputTextBox? associatedTextBox = this.AssociatedObject;
            if (associatedTextBox is null) return;

            SubscribeValueTextChangedEvent(associatedTextBox);
        }

        protected override void OnCleanup()
        {
            this.RemoveAllTaggedDisposables();
        }

        private void SubscribeValueTextChangedEvent(NumericInputTextBox tbx)
        {
            ThrowIf.Null(tbx, nameof(tbx));
            const string TagID = @"AssociatedObject_ValueTextChanged";

            this.RemoveTaggedDisposable(TagID);

            var value = NumericInputTextBox.ValueTextChangedEvent;
            // The handler is added with AddHandler on the routed event. The disposable removes it
            // with a new delegate to the same method, which WPF matches by target and method.
            tbx.AddHandler(value, new RoutedPropertyChangedEventHandler<string>(this.OnValueTextChanged));
            this.AddTaggedDisposable(TagID, new Livet.AnonymousDisposable(() =>
            {
                tbx.RemoveHandler(value, new RoutedPropertyChangedEventHandler<string>(this.OnValueTextChanged));
            }));
        }

        private void OnValueTextChanged(object sender, RoutedPropertyChangedEventArgs<string> e)
        {
            if (sender is not NumericInputTextBox tbx) 
                return;
                        
            bool isValidRange = this.IsValidRange(tbx.ValueText ?? string.Empty);
            if (isValidRange)
            {
                this.UpdateSource(tbx);
            }
            else
            {
                string name = this.ErrorDisplayName ?? string.Empty;
                string min = this.GetDisplayMinimumText(tbx);
                string max = this.GetDisplayMaximumText(tbx);

                // E2018 is filled with the display name, the minimum text and the maximum text, in
                // that order.
                string errorMessage = StringHelper.GetErrorMessage("E2018", new[] { name, min, max });

                this.ShowErrorMessage(errorMessage);

                // After the message, UpdateTarget reloads the value text from the binding source,
                // so the out-of-range entry is replaced by the source's current value.
                this.UpdateTarget(tbx);
            }
        }

        private void UpdateTarget(NumericInputTextBox tbx)
        {
            if (tbx is null) return;            
            BindingExpression? bindingExpression = GetBindingExpression(tbx);
            bindingExpression?.UpdateTarget();            
        }

        private void UpdateSource(NumericInputTextBox tbx)
        {
            if (tbx is null) return;            
            BindingExpression? bindingExpression = GetBindingExpression(tbx);
            bindingExpression?.UpdateSource();
        }
        
        private BindingExpression GetBindingExpression(NumericInputTextBox tbx)
        {
            ThrowIf.Null(tbx, nameof(tbx));

            DependencyProperty? dp = this.GetValueTextProperty();
            if (dp is null) return null!;

            return tbx.GetBindingExpression(dp);
        }

        private void ShowErrorMessage(string errorMessage)
        {
            // An empty message shows nothing. Otherwise an OK-only box titled with the error
            // resource is sent through the messenger under the MK_ShowMessage key.
            if (string.IsNullOrEmpty(errorMessage))
                return;
            var message = new ConfirmationMessage2(
                errorMessage,
                LmData.Properties.Resources.RES_Error,
                MessageBoxImage.None, MessageBoxButton.OK, MessageBoxResult.OK);

            Navi.Utilities.MessengerHelper.Raise("MK_ShowMessage", message);            
        }
    }    
}
