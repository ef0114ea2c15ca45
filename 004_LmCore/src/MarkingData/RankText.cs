using System;
using System.ComponentModel;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
	/// <summary>
	/// ランクテキスト設定を表すクラスです
	/// </summary>
	/// <remarks>
	/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
	/// </remarks>
	[
		Serializable,
		TypeConverter(typeof(MarkingStringConverter)),
	]
	public class RankText :
		FunctionSettingBase,
		IFunctionTextHandler,
		ICloneable,
		IDataErrorInfo,
		INotifyPropertyChanged
	{
		/// <summary>機能文字列</summary>
		private string data = string.Empty;

		/// <summary>URI通常表現</summary>
		private string decodedData = string.Empty;

		/// <summary>
		/// ランクテキスト設定オブジェクトを生成します。
		/// </summary>
		/// <param name="scope">スコープ</param>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		public RankText(MarkingDataBase scope)
			: base(scope, SettingType.RankTextSetting)
		{
		}

		#region プロパティ
		/// <summary>
		/// 文字データを取得・設定します。
		/// </summary>
		/// <value>文字データ文字列</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		[
			TypeConverter(typeof(FunctionTextConverter)),
			StringLengthEx("MarkCharMax"),
			LocalizedDisplayName("RankMarkCharName"),
		]
		public string Data
		{
			get
			{
				return this.data;
			}

			set
			{
				// Stores any value, including null or overlong text. The length limit is only
				// declared by StringLengthEx.
				this.data = value;
				this.RaisePropertyChanged("Data");
			}
		}

		/// <summary>
		/// テキストエラーを取得します。
		/// </summary>
		/// <value>テキストエラー</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		[Browsable(false)]
		public string TextErrors
		{
			get
			{
				// Always empty, so rank text reports no text errors through this property.
				return string.Empty;
			}
		}
		#endregion

		#region メソッド
		/// <summary>
		/// Enterキーによる改行の入力可否を取得します。
		/// </summary>
		/// <returns>改行の入力可否</returns>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		public bool IsAcceptsReturnForEdit()
		{
			// Rank text is single-line; Enter never inserts a line break.
			return false;
		}

		/// <summary>
		/// 設定の記録値をします。
		/// </summary>
		/// <returns>文字列</returns>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		public override string ToString()
		{
			// Returns Data unchanged, so this is null when Data was set to null.
			return this.Data;
		}

		/// <summary>
		/// 設定された値が初期化されたかどうかを判定します。
		/// </summary>
		/// <returns>初期化されたかどうか</returns>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		internal bool IsInitializeValue()
		{
			// Only an empty string counts as initial; null Data returns false.
			return this.Data == string.Empty;
		}
		#endregion
	}
}
