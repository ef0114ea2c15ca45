// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit; compile-only, WPF does not run here):
// the input controls AutoSelectTextBox, ColorPicker and TimePicker, and the XAML namespace mapping.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit.PropertyGrid")]
[assembly: XmlnsPrefix("http://schemas.xceed.com/wpf/xaml/toolkit", "xctk")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A text box that selects its whole text when it gets focus.
    /// </summary>
    public class AutoSelectTextBox : TextBox
    {
        /// <summary>AutoSelectBehavior dependency property.</summary>
        public static readonly DependencyProperty AutoSelectBehaviorProperty =
            DependencyProperty.Register("AutoSelectBehavior", typeof(AutoSelectBehavior), typeof(AutoSelectTextBox), new PropertyMetadata(AutoSelectBehavior.Never));

        /// <summary>When the text is selected.</summary>
        public AutoSelectBehavior AutoSelectBehavior
        {
            get { return (AutoSelectBehavior)GetValue(AutoSelectBehaviorProperty); }
            set { SetValue(AutoSelectBehaviorProperty, value); }
        }

        /// <inheritdoc/>
        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (AutoSelectBehavior == AutoSelectBehavior.OnFocus)
            {
                SelectAll();
            }
        }
    }

    /// <summary>
    /// When an AutoSelectTextBox selects its text.
    /// </summary>
    public enum AutoSelectBehavior
    {
        /// <summary>Never.</summary>
        Never,

        /// <summary>When the box gets focus.</summary>
        OnFocus,
    }

    /// <summary>
    /// A control for choosing a colour.
    /// </summary>
    public class ColorPicker : Control
    {
        /// <summary>SelectedColor dependency property.</summary>
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorPicker),
                new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        /// <summary>SelectedColorChanged routed event.</summary>
        public static readonly RoutedEvent SelectedColorChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorPicker));

        /// <summary>The chosen colour.</summary>
        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>Raised when the chosen colour changes.</summary>
        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ColorPicker)d;
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color>((Color)e.OldValue, (Color)e.NewValue, SelectedColorChangedEvent));
        }
    }

    /// <summary>
    /// A control for choosing a time of day.
    /// </summary>
    public class TimePicker : Control
    {
        /// <summary>Value dependency property.</summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(DateTime?), typeof(TimePicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>StartTime dependency property.</summary>
        public static readonly DependencyProperty StartTimeProperty =
            DependencyProperty.Register("StartTime", typeof(TimeSpan), typeof(TimePicker), new PropertyMetadata(TimeSpan.Zero));

        /// <summary>EndTime dependency property.</summary>
        public static readonly DependencyProperty EndTimeProperty =
            DependencyProperty.Register("EndTime", typeof(TimeSpan), typeof(TimePicker), new PropertyMetadata(new TimeSpan(23, 59, 0)));

        /// <summary>The chosen time (its time of day), or null.</summary>
        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>The first time the drop-down offers.</summary>
        public TimeSpan StartTime
        {
            get { return (TimeSpan)GetValue(StartTimeProperty); }
            set { SetValue(StartTimeProperty, value); }
        }

        /// <summary>The last time the drop-down offers.</summary>
        public TimeSpan EndTime
        {
            get { return (TimeSpan)GetValue(EndTimeProperty); }
            set { SetValue(EndTimeProperty, value); }
        }
    }
}

namespace Xceed.Wpf.Toolkit.Primitives
{
    /// <summary>Keeps the namespace that callers import.</summary>
    internal static class NamespaceMarker
    {
    }
}
