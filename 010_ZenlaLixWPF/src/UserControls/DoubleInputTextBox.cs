/*
 * A text box for double values that keeps the displayed Text and the bindable ValueText apart.
 * Text shows ValueText divided by 10 to the power ShiftPointToLeft and rounded to DecimalPoint
 * places. Committing typed text multiplies it back by the same power before storing it in
 * ValueText. SetText and SetValueText override the base hooks, and isSuppressTextUpdate stops
 * SetText from rewriting Text while SetValueText is assigning ValueText. Typed and pasted
 * characters are applied by building the whole new string and handing it to RefreshText with a
 * caret position, not by letting the TextBox insert them.
 */
namespace ZenlaLix.WPF.UserControls
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;

	using LmCore.Utility;

	/// <summary>
	/// 浮動小数点(double)を入力するTextBoxクラス
	/// </summary>
	public class DoubleInputTextBox : NumericInputTextBox
	{
		/// <summary>
		/// Zero as text in the current culture; with DecimalPoint at its default of 0 the
		/// constructor turns it into "0".
		/// </summary>
		private static readonly string DefaultText = 0d.ToString();

		private bool isSuppressTextUpdate = false;


		/// <summary>
		/// 値の変更通知を提供する依存関係プロパティを識別します。このフィールドは読み取り専用です。
		/// </summary>
		public static readonly DependencyProperty ValueTextProperty
			= RegisterValueText(typeof(DoubleInputTextBox), IsValidValueText);


		/// <summary>
		/// TextBox.DecimalPoint 依存関係プロパティを識別します。このフィールドは読み取り専用です。
		/// </summary>
		public static readonly DependencyProperty DecimalPointProperty
			= DependencyProperty.Register(
					"DecimalPoint",
					typeof(int),
					typeof(DoubleInputTextBox),
					new PropertyMetadata(0, OnDecimalPointPropertyChanged));


		/// <summary>
		/// TextBox.ShiftPointToLeft 依存関係プロパティを識別します。このフィールドは読み取り専用です。
		/// </summary>
		public static readonly DependencyProperty ShiftPointToLeftProperty
			= DependencyProperty.Register(
					"ShiftPointToLeft",
					typeof(int),
					typeof(DoubleInputTextBox),
					new PropertyMetadata(0));



		static DoubleInputTextBox()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DoubleInputTextBox), new FrameworkPropertyMetadata(typeof(DoubleInputTextBox)));

			NumericInputTextBox.ValueTextChangedEvent.AddOwner(typeof(DoubleInputTextBox));
		}


		public DoubleInputTextBox()
		{
			// 初期値を設定（ちらつき回避）
			var text = this.CreateDecimalPointValue(DefaultText);
			// SetCurrentValue changes Text without replacing a binding or style value on
			// TextProperty.
			this.SetCurrentValue(TextProperty, text);
		}


		public override string ValueText 
		{
			get
			{
				return (string)GetValue(ValueTextProperty);
			}
			set
			{
				SetValue(ValueTextProperty, value);
			}
		}

		/// <summary>
		/// Round-trips the new value through double, so null or unparsable text reaches SetText as
		/// empty and the box is shown empty.
		/// </summary>
		protected override void OnValueTextChanged(string oldValue, string newValue)
		{
			var value = newValue ?? String.Empty;
			var text = string.Empty;

			var doubleValue = ParseText(value);
			if (doubleValue != null)
			{
				text = doubleValue.ToString();
			}

			SetText(text);
		}

		/// <summary>
		/// Accepts null or any string double.TryParse can read; for example "1.5" passes, while "",
		/// "abc" or a non-string value do not.
		/// </summary>
		public static bool IsValidValueText(object value)
		{
			if (value is string valueText)
			{
				return ParseText(valueText) != null;
			}
			else
			{
				return value == null;
			}
		}

		public int DecimalPoint
		{
			get
			{
				return (int)GetValue(DecimalPointProperty);
			}
			set
			{
				SetValue(DecimalPointProperty, value);
			}
		}

		protected static void OnDecimalPointPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is DoubleInputTextBox name)
			{
				name.OnDecimalPointChanged((int)e.OldValue, (int)e.NewValue);
			}
		}
		/// <summary>
		/// A parsable Text is reformatted as soon as the number of places changes; for example
		/// "1.25" with DecimalPoint going from 2 to 1 becomes "1.3", since midpoints round away
		/// from zero.
		/// </summary>
		private void OnDecimalPointChanged(int oldValue, int newValue)
		{
			if (oldValue != newValue)
			{
				var text = this.Text;
				if (ParseText(text) != null)
				{
					text = this.CreateDecimalPointValue(text);

					this.Text = text;
				}
			}
		}

		public int ShiftPointToLeft
		{
			get
			{
				return (int)GetValue(ShiftPointToLeftProperty);
			}
			set
			{
				SetValue(ShiftPointToLeftProperty, value);
			}
		}


		/// <summary>
		/// Only text that parses as a double on its own is pasted; it replaces the selection, and
		/// the caret lands after the pasted characters. False is returned whether or not the paste
		/// was applied.
		/// </summary>
		protected override bool OnPasting(string pastedText)
		{
			if (ParseText(pastedText) != null)
			{
				var text = this.Text;
				if (0 <= this.SelectionStart && 0 < this.SelectionLength)
				{
					text = text.Remove(this.SelectionStart, this.SelectionLength);
				}
				text = text.Insert(this.SelectionStart, pastedText);

				var selectionStart = this.SelectionStart;
				this.RefreshText(text, (selectionStart + pastedText.Length));
			}

			return false;
		}


		protected override void OnPreviewTextInput(TextCompositionEventArgs e)
		{
			base.OnPreviewTextInput(e);

			var inputedText = e.Text ?? String.Empty;
			if (!String.IsNullOrEmpty(inputedText))
			{
				// Contains is a substring test, so a single digit, sign or point passes, and
				// longer input passes only as a run of this string ("34" yes, "43" no). Anything
				// rejected is dropped, because the event is still marked handled below.
				const string allows = "0123456789-.";

				var any = allows.Contains(inputedText);
				if (any)
				{
					var text = this.Text;

					if (Keyboard.IsKeyToggled(Key.Insert))
					{
						// 文字入力上書きモード処理
						if (0 <= this.SelectionStart && 0 < this.SelectionLength)
						{
							// 選択されたテキストを削除する
							text = text.Remove(this.SelectionStart, this.SelectionLength);

							// 選択されたテキスト位置に入力されたテキストを挿入する
							text = text.Insert(this.SelectionStart, inputedText);
						}
						else
						{
							// Without a selection, overwrite replaces as many characters after the
							// caret as were typed, capped by what remains; for example Text "123",
							// caret 1 and input "9" give "193".
							var inputedTextLength = Math.Max(0, Math.Min(text.Length - this.SelectionStart, inputedText.Length));
							if (0 < inputedTextLength)
							{
								text = text.Remove(this.SelectionStart, inputedTextLength);

								// 選択されたテキスト位置に入力されたテキストを挿入する
								text = text.Insert(this.SelectionStart, inputedText);
							}
							else
							{
								// 選択されたテキスト位置に入力されたテキストを挿入する
								text = text.Insert(this.SelectionStart, inputedText);
							}
						}
					}
					else
					{
						// 文字入力挿入モード処理
						if (0 <= this.SelectionStart && 0 < this.SelectionLength)
						{
							// 選択されたテキストを削除する
							text = text.Remove(this.SelectionStart, this.SelectionLength);
						}

						// 選択されたテキスト位置に入力されたテキストを挿入する
						text = text.Insert(this.SelectionStart, inputedText);
					}

					// 表示更新
					RefreshText(text, this.SelectionStart + inputedText.Length);
				}
			}

			// イベントを処理済みにする
			e.Handled = true;
		}


		private static double? ParseText(string? text)
		{
			if (!string.IsNullOrEmpty(text))
			{
				if (double.TryParse(text, out double value))
				{
					return value;
				}
			}

			return null;
		}


		/// <summary>
		/// Rounds half away from zero to DecimalPoint places, then formats with "F" and that count;
		/// for example 2.5 with DecimalPoint 0 gives "3". Null or unparsable input gives an empty
		/// string.
		/// </summary>
		private string CreateDecimalPointValue(string? valueText)
		{
			string text = string.Empty;

			// 小数点表示
			string format = "F" + this.DecimalPoint;

			var doubleValue = ParseText(valueText);
			if (doubleValue != null)
			{
				double value = doubleValue.Value;
				text = Math.Round(value, this.DecimalPoint, MidpointRounding.AwayFromZero).ToString(format);
			}

			return text;
		}


		private string ConvertValueTextToText(string valueText)
		{
			var doubleValue = ParseText(valueText);
			if (doubleValue is null)
			{
				return string.Empty;
			}

			double value = 0;
			// The display value is the stored value divided by 10^ShiftPointToLeft; for example
			// ValueText "1500" with a shift of 3 shows 1.5, which CreateDecimalPointValue formats
			// afterwards.
			if (0 <= ShiftPointToLeft)
			{
				// 値を左にシフトする⇒左方向への小数移動を除外
				value = doubleValue.Value / Math.Pow(10, this.ShiftPointToLeft);
			}

			return value.ToString();
		}


		private string? ConvertTextToValueText(string? text)
		{
			var doubleValue = ParseText(text);
			if (doubleValue is null)
			{
				return null;
			}

			double value = 0;
			// This is the inverse of the display conversion: typed "1.5" with a shift of 3 is
			// stored as "1500". Unparsable text returns null, so an empty box commits null.
			if (0 <= this.ShiftPointToLeft)
			{
				// 値を右にシフトする⇒右方向への小数移動を許可
				value = doubleValue.Value * Math.Pow(10, this.ShiftPointToLeft);
			}

			return value.ToString();
		}


		protected override string? FillText(string? text)
		{
			if (string.IsNullOrWhiteSpace(text))
			{
				return null;
			}

			// A lone sign is completed to "+0" or "-0" so it parses as zero; empty or whitespace
			// input gives null.
			if (text.Equals("+") || text.Equals("-"))
			{
				text += 0;
			}

			return text;
		}


		protected override void SetText(string? text)
		{
			if (!isSuppressTextUpdate)
			{
				// The display pipeline fills in a lone sign, scales down by ShiftPointToLeft, then
				// rounds and formats; Text is assigned only when the result differs ignoring case.
				var valueText = this.FillText(text);
				valueText = this.ConvertValueTextToText(valueText);
				valueText = this.CreateDecimalPointValue(valueText);

				if (!StringHelper.CompareOrdinalIgnoreCase(this.Text, valueText))
				{
					this.Text = valueText;
				}
			}
		}


		protected override bool SetValueText(string? text)
		{
			bool valueTextChanged = false;

			try
			{
				// Set before the conversion so that the SetText call reached from the ValueText
				// change callback leaves the typed Text alone; finally clears the flag even if the
				// setter throws.
				isSuppressTextUpdate = true;

				string? valueText = ConvertTextToValueText(text);
				if (!StringHelper.CompareOrdinalIgnoreCase(this.ValueText, valueText))
				{
					this.ValueText = valueText;
					valueTextChanged = true;
				}
			}
			finally
			{
				isSuppressTextUpdate = false;
			}

			return valueTextChanged;
		}
	}
}
