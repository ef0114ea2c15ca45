/*
 * A text box that keeps a two-way bindable ValueText string in step with what the user types. A
 * change to ValueText from outside is pushed into Text. Typed text is committed back to ValueText
 * only when Return is released or keyboard focus is lost. The _isSuppressTextUpdate flag stops the
 * property-changed callback from rewriting Text while a commit is itself setting ValueText. A
 * bubbling ValueTextChanged event is raised only when a commit actually changed the value. IME
 * input is suspended for this control.
 */
namespace ZenlaLix.WPF.UserControls
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;

	using LmCore.Utility;

	public class DateTimeTextBox : TextBox
	{
		/// <summary>
		/// True only while SetValueText assigns ValueText, so the change callback that assignment
		/// triggers leaves Text untouched.
		/// </summary>
		bool _isSuppressTextUpdate;

		public static readonly DependencyProperty ValueTextProperty =
			DependencyProperty.Register(
			"ValueText",
			typeof(string),
			typeof(DateTimeTextBox),
			new FrameworkPropertyMetadata(
				null,
				OnValueTextPropertyChanged)
			{
				BindsTwoWayByDefault = true
			});

		public static readonly RoutedEvent ValueTextChangedEvent =
			EventManager.RegisterRoutedEvent(
			"ValueTextChanged",
			RoutingStrategy.Bubble,
			typeof(RoutedPropertyChangedEventHandler<string>),
			typeof(DateTimeTextBox));



		static DateTimeTextBox()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DateTimeTextBox), new FrameworkPropertyMetadata(typeof(DateTimeTextBox)));
		}



		public DateTimeTextBox()
		{
			InputMethod.SetIsInputMethodSuspended(this, true);
		}



		public string ValueText
		{
			get { return (string)GetValue(ValueTextProperty); }
			set { SetValue(ValueTextProperty, value); }
		}



		static void OnValueTextPropertyChanged(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			if (d is DateTimeTextBox textbox)
			{
				((DateTimeTextBox)d).OnValueTextChanged();
			}
		}



		void OnValueTextChanged()
		{
			string text = string.Empty;
			if (ValueText != null)
			{
				text = ValueText.ToString();
			}

			SetText(text);
		}



		public event RoutedPropertyChangedEventHandler<string> ValueTextChanged
		{
			add
			{
				AddHandler(ValueTextChangedEvent, value);
			}
			remove
			{
				RemoveHandler(ValueTextChangedEvent, value);
			}
		}



		protected override void OnPreviewKeyUp(KeyEventArgs e)
		{
			base.OnPreviewKeyUp(e);

			if (Key.Return == e.Key)
			{
				CommitInput();
				e.Handled = true;
			}
		}



		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			CommitInput();

			base.OnLostKeyboardFocus(e);
		}



		void CommitInput()
		{
			var oldValueText = ValueText;
			bool commited = SetValueText(Text);
			var newValueText = ValueText;

			// SetValueText suppressed the display update during its own assignment, so Text is
			// rewritten from the committed ValueText here.
			SetText(newValueText);

			if (commited)
			{
				RaiseEvent(new RoutedPropertyChangedEventArgs<string>(
					oldValueText, newValueText, ValueTextChangedEvent));

			}
		}



		void SetText(string text)
		{
			if (!_isSuppressTextUpdate)
			{
				if (!StringHelper.CompareOrdinalIgnoreCase(Text, text))
				{
					Text = text;
				}
			}
		}



		bool SetValueText(string text)
		{
			bool valueTextChanged = false;

			string valueText = text.ToString();
			// The comparison ignores case, so an edit that differs only in letter case is not
			// committed and raises no event.
			if (!StringHelper.CompareOrdinalIgnoreCase(ValueText, valueText))
			{
				try
				{
					_isSuppressTextUpdate = true;
					ValueText = valueText;

					valueTextChanged = true;
				}
				finally
				{
					_isSuppressTextUpdate = false;
				}
			}

			return valueTextChanged;
		}
	}
}
