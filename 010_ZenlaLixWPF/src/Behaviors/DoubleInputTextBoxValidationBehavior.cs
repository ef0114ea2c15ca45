/*
 * Supplies the double-specific parts of the numeric text box validation in
 * NumericInputTextBoxValidationBehavior<double>. These are the Minimum and Maximum dependency
 * properties, the range check and the display texts for the limits, which are scaled by the box's
 * ShiftPointToLeft. It also names DoubleInputTextBox.ValueTextProperty as the property to
 * validate.
 */
using System;
using System.Windows;

namespace ZenlaLix.WPF.Behaviors
{
	/// <summary>
	/// <see cref="ZenlaLix.WPF.UserControls.DoubleInputTextBox"/>の検証を提供する<see cref="Behavior"/>です。
	/// </summary>
	public class DoubleInputTextBoxValidationBehavior : NumericInputTextBoxValidationBehavior<double>
	{
		#region 宣言

		/// <summary>
		/// 最小値を指定する依存プロパティを表します。
		/// </summary>
		public static readonly DependencyProperty MinimumProperty;

		/// <summary>
		/// 最大値を指定する依存プロパティを表します。
		/// </summary>
		public static readonly DependencyProperty MaximumProperty;
		#endregion 宣言

		#region 初期化と終了

		/// <summary>
		/// <see cref="DoubleInputTextBoxValidationBehavior"/>クラスの初期化
		/// </summary>
		static DoubleInputTextBoxValidationBehavior()
		{
			// Minimum defaults to 0, so negative input is out of range unless Minimum is set.
			MinimumProperty = NumericInputTextBoxValidationBehavior<double>.RegisterMinimum(typeof(double), typeof(DoubleInputTextBoxValidationBehavior), new PropertyMetadata(0d));

			// Maximum defaults to double.MaxValue, so without a setting only the lower bound
			// restricts input.
			MaximumProperty = NumericInputTextBoxValidationBehavior<double>.RegisterMaximum(typeof(double), typeof(DoubleInputTextBoxValidationBehavior), new PropertyMetadata(double.MaxValue));

			// AddOwner lets ErrorDisplayName, declared on the base, be used with this type as
			// owner.
			ErrorDisplayNameProperty.AddOwner(typeof(DoubleInputTextBoxValidationBehavior));
		}

		/// <summary>
		/// <see cref="DoubleInputTextBoxValidationBehavior"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public DoubleInputTextBoxValidationBehavior()
			: base()
		{
		}
		#endregion 初期化と終了

		#region プロパティ

		/// <summary>
		/// 最小値を取得または設定する。
		/// </summary>
		public override double Minimum
		{
			get { return (double)GetValue(MinimumProperty); }
			set { SetValue(MinimumProperty, value); }
		}

		/// <summary>
		/// 表示用の最小値テキストを取得する
		/// </summary>
		/// <param name="tbx">NumericInputTextBox</param>
		/// <returns>テキスト</returns>
		protected override string GetDisplayMinimumText(UserControls.NumericInputTextBox tbx)
		{
			// Only a DoubleInputTextBox supplies ShiftPointToLeft; any other box gets an empty
			// text.
			var dtbx = tbx as UserControls.DoubleInputTextBox;
			if (dtbx != null)
			{
				var shiftPoint = dtbx.ShiftPointToLeft;
				// The limit is divided by 10 to the power ShiftPointToLeft for display: Minimum
				// 1500 with ShiftPointToLeft 2 is shown as "15".
				return (Minimum / Math.Pow(10, shiftPoint)).ToString();
			}

			return string.Empty;
		}

		/// <summary>
		/// 最大値を取得または設定する。
		/// </summary>
		public override double Maximum
		{
			get { return (double)GetValue(MaximumProperty); }
			set { SetValue(MaximumProperty, value); }
		}

		/// <summary>
		/// 表示用の最大値テキストを取得する
		/// </summary>
		/// <param name="tbx">NumericInputTextBox</param>
		/// <returns>テキスト</returns>
		protected override string GetDisplayMaximumText(UserControls.NumericInputTextBox tbx)
		{
			var dtbx = tbx as UserControls.DoubleInputTextBox;
			if (dtbx != null)
			{
				var shiftPoint = dtbx.ShiftPointToLeft;
				// Scaled the same way as the minimum; the default double.MaxValue is shown in
				// exponent notation.
				return (Maximum / Math.Pow(10, shiftPoint)).ToString();
			}

			return string.Empty;
		}
		#endregion プロパティ

		#region ヘルパーメソッド
		/// <summary>
		/// 入力された文字列が指定範囲内(Minimum&lt;=Value&lt;=Maximum）か確認する。
		/// </summary>
		/// <param name="text">入力テキスト</param>
		/// <returns>true:範囲内, false:範囲外</returns>
		protected override bool IsValidRange(string text)
		{
			// Empty or unparsable text is out of range, and both bounds are inclusive: with
			// Minimum 0 and Maximum 100, "100" passes while "100.5" and "-1" fail. Parsing uses
			// the current culture.
			var validFlag = false;
			double val;

			if (!string.IsNullOrEmpty(text) && double.TryParse(text, out val))
			{
				if (this.Minimum <= val && val <= this.Maximum)
				{
					validFlag = true;
				}
			}

			return validFlag;
		}

		/// <summary>
		/// Valueに紐つけたTextプロパティを返す
		/// </summary>
		/// <returns>Text</returns>
		protected override DependencyProperty GetValueTextProperty()
		{
			return UserControls.DoubleInputTextBox.ValueTextProperty;
		}

		#endregion ヘルパーメソッド
	}
}
