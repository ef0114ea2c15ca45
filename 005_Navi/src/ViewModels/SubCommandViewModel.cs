/*
 * Wraps a character code together with an integer value and hands the base class the value as a
 * two-digit uppercase hex label, so 10 is shown as "0x0A".
 */
namespace Navi.ViewModels
{
	/// <summary>
	/// サブコマンド ビューのためのデータ コンテキストを表します。
	/// </summary>
	public class SubCommandViewModel : CharCodeViewModel
	{
		private int _value;

		internal SubCommandViewModel(char code, int value)
			: base(code, string.Format("0x{0:X2}", value))
		{
			_value = value;
		}

		/// <summary>
		/// 機能データの値を取得します。
		/// </summary>
		public int Value
		{
			get { return _value; }
			private set { SetPropertyValue(value, ref _value, "Value"); }
		}
	}
}
