/*
 * Stores four counter-finish output values in an array of four ints, exposed as FinishTerminal0 to
 * FinishTerminal3, with defaults parsed from resource strings. Each setter raises a property
 * change, and the InternalRaisePropertyChanged override records the name while canResist is true.
 * Because that flag is off after construction, the defaults written by the constructor are not
 * recorded. IsRebootRequired compares two instances value by value, and IsInitializeValue reports
 * whether all four still equal the defaults. Serialization hooks detach and reattach
 * InnerSettings.Owner for external-data writes, and on load they rebuild the record and any
 * missing array.
 */
using LmCore.Utility;
using LmData.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace LmCore.MarkingData
{
	/// <summary>
	/// カウンタ終了信号出力設定
	/// </summary>
	[Serializable]
	[LocalizedDisplayName(nameof(Resources.CounterFinishOutputName))]
	[TypeConverter(typeof(CounterFinishOutputSettingConverter))]
	[TargetFunctionLimits(FunctionLimitKeys.FLK_COUNTEREND)]
	public class CounterFinishOutputSetting : SettingBase, IChagedProperty
	{
		// プロパティ名
		public const string pnFinishTerminal0 = nameof(FinishTerminal0);
		/// <summary>
		/// These constants equal the strings the setters pass to RaisePropertyChanged, so they
		/// match the entries recorded in ChangedProperty.
		/// </summary>
		public const string pnFinishTerminal1 = nameof(FinishTerminal1);
		public const string pnFinishTerminal2 = nameof(FinishTerminal2);
		public const string pnFinishTerminal3 = nameof(FinishTerminal3);

		#region 定数
		/// <summary>
		/// 出力ターミナル数
		/// </summary>
		private const int FINISH_TERMINAL_NUM = 4;
		#endregion

		#region シリアライズ設定クラス
		/// <summary>
		/// プロパティ表示順定義
		/// </summary>
		private enum DisplayOrder
		{
			/// <summary>
			/// Values feed PropertyOrder, so terminals 0 to 3 are listed in that order.
			/// </summary>
			FinishTerminal0,
			FinishTerminal1,
			FinishTerminal2,
			FinishTerminal3,
		}
		#endregion

		#region フィールド
		/// <summary>
		/// Not serialized. It is false during construction, including the constructor's
		/// InitializeValue call, and is set true only by OnDeserialized or CanResist.
		/// </summary>
		[NonSerialized] private bool canResist = false;

		/// <summary>
		/// カウンタ終了出力ターミナル
		/// </summary>
		[OptionalField]
		private int[] finishTerminal = new int[FINISH_TERMINAL_NUM];

		/// <summary>
		/// Rebuilt in OnDeserialized, because a NonSerialized field is left null when the formatter
		/// restores the object.
		/// </summary>
		[NonSerialized]
		private List<string> changedProperty = new List<string>();
		#endregion

		#region 初期化処理
		/// <summary>
		/// CounterFinishOutputSetting オブジェクトの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="scope">スコープ</param>
		public CounterFinishOutputSetting(MarkingDataBase scope)
			: base(scope, SettingType.CounterFinishOutputSetting)
		{
			// Runs while canResist is still false, so writing the defaults leaves ChangedProperty
			// empty and Overrided false.
			InitializeValue();
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// オーバーライドされているか
		/// </summary>
		[Browsable(false)]
		public bool Overrided
		{
			get { return changedProperty.Count != 0; }
		}

		/// <summary>
		/// オーバーライドされているプロパティ
		/// </summary>
		[Browsable(false)]
		public List<string> ChangedProperty
		{
			get { return changedProperty; }
		}

		[Browsable(false)]
		public bool CanResist
		{
			get { return canResist; }
			set { canResist = value; }
		}

		/// <summary>
		/// カウンタ済み出力値0
		/// </summary>
		[PropertyOrder((int)DisplayOrder.FinishTerminal0)]
		[TypeConverter(typeof(CounterFinishOutputListConverter))]
		public int FinishTerminal0
		{
			get
			{
				// Indices 0 to 3 of finishTerminal back FinishTerminal0 to FinishTerminal3, and
				// the array length of four keeps these indices in range.
				return finishTerminal[0];
			}
			set
			{
				finishTerminal[0] = value;
				RaisePropertyChanged(nameof(FinishTerminal0));
			}
		}

		/// <summary>
		/// カウンタ未済み出力値1
		/// </summary>
		[PropertyOrder((int)DisplayOrder.FinishTerminal1)]
		[TypeConverter(typeof(CounterFinishOutputListConverter))]
		public int FinishTerminal1
		{
			get
			{
				return finishTerminal[1];
			}
			set
			{
				finishTerminal[1] = value;
				RaisePropertyChanged(nameof(FinishTerminal1));
			}
		}

		/// <summary>
		/// カウンタ完了回数出力値0
		/// </summary>
		[PropertyOrder((int)DisplayOrder.FinishTerminal2)]
		[TypeConverter(typeof(CounterFinishOutputListConverter))]
		public int FinishTerminal2
		{
			get
			{
				return finishTerminal[2];
			}
			set
			{
				finishTerminal[2] = value;
				RaisePropertyChanged(nameof(FinishTerminal2));
			}
		}

		/// <summary>
		/// カウンタ完了回数出力値1
		/// </summary>
		[PropertyOrder((int)DisplayOrder.FinishTerminal3)]
		[TypeConverter(typeof(CounterFinishOutputListConverter))]
		public int FinishTerminal3
		{
			get
			{
				return finishTerminal[3];
			}
			set
			{
				finishTerminal[3] = value;
				RaisePropertyChanged(nameof(FinishTerminal3));
			}
		}
		#endregion

		#region 出力
		/// <summary>
		/// このインスタンスのコピーを作成
		/// </summary>
		/// <returns>複製データ</returns>
		public override object Clone()
		{
			var ret = (CounterFinishOutputSetting)base.Clone();
			// After base.Clone, the clone's array field is reassigned from CreateClone on this
			// instance's array.
			ret.finishTerminal = this.finishTerminal.CreateClone();
			return ret;
		}

		/// <summary>
		/// ユーザ要素の文字列表現を返却
		/// </summary>
		/// <returns>ユーザ要素の文字列表現</returns>
		public override string ToString()
		{
			return string.Empty;
		}
		#endregion

		#region パブリックメソッド
		/// <summary>
		/// 与えられた設定情報との再起動要否を計算
		/// </summary>
		/// <param name="comparisonTarget">比較対象</param>
		/// <returns>再起動が必要であればtrue</returns>
		public bool IsRebootRequired(CounterFinishOutputSetting comparisonTarget)
		{
			// SequenceEqual compares lengths and then each element in order. For example, [1, 2,
			// 3, 4] against [1, 2, 3, 5] differs at index 3, so a reboot is reported. A null
			// comparisonTarget throws.
			return !(this.finishTerminal.SequenceEqual(comparisonTarget.finishTerminal));
		}
		#endregion

		#region 内部メソッド
		/// <summary>
		/// 初期値かどうか
		/// </summary>
		/// <returns>初期値の時true</returns>
		internal bool IsInitializeValue()
		{
			var ret = false;
			// Each resource string is parsed by Convert.ToInt32 on every call, and a non-numeric
			// string throws FormatException. The result is true only when all four terminals
			// match.
			if (this.FinishTerminal0 == System.Convert.ToInt32(Resources.CountAEndOutputValue) &&
				this.FinishTerminal1 == System.Convert.ToInt32(Resources.CountBEndOutputValue) &&
				this.FinishTerminal2 == System.Convert.ToInt32(Resources.CountCEndOutputValue) &&
				this.FinishTerminal3 == System.Convert.ToInt32(Resources.CountDEndOutputValue)
				)
			{
				ret = true;
			}

			return ret;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		internal void InitializeValue()
		{
			// Writing through the properties raises a change per terminal, which is recorded only
			// if canResist is already true.
			this.FinishTerminal0 = System.Convert.ToInt32(Resources.CountAEndOutputValue);
			this.FinishTerminal1 = System.Convert.ToInt32(Resources.CountBEndOutputValue);
			this.FinishTerminal2 = System.Convert.ToInt32(Resources.CountCEndOutputValue);
			this.FinishTerminal3 = System.Convert.ToInt32(Resources.CountDEndOutputValue);
		}
		#endregion

		#region オーバーライドメソッド
		/// <summary>
		/// IPropertyChanged実装開始
		/// </summary>
		/// <param name="sender">イベント発行元</param>
		/// <param name="e">イベント情報</param>
		protected override void InternalRaisePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ResistName(e.PropertyName);
			base.InternalRaisePropertyChanged(sender, e);
		}
		#endregion

		#region プライベートメソッド
		/// <summary>
		/// プロパティ名をリストに登録
		/// </summary>
		/// <param name="name"></param>
		private void ResistName(string name)
		{
			// Names are added at most once.
			if (this.canResist && !changedProperty.Contains(name))
			{
				changedProperty.Add(name);
			}
		}
		#endregion

		#region シリアライズ
		/// <summary>
		/// デシリアライズ後に呼ばれるメソッド
		/// </summary>
		/// <param name="context"></param>
		[System.Runtime.Serialization.OnDeserialized]
		private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// シリアライズ時に無効にしていたOwnerを復元する
			if (this.InnerSettings != null)
			{
				this.InnerSettings.Owner = this;
			}

			// コピーインスタンス設定を復元
			changedProperty = new List<string>();
			// finishTerminal is an OptionalField, so stored data without it leaves the array null.
			// The array is recreated and given the defaults, and since this runs before canResist
			// turns true, those defaults are not recorded as changes.
			if (this.finishTerminal == null)
			{
				this.finishTerminal = new int[FINISH_TERMINAL_NUM];
				InitializeValue();
			}
			// From here on, edits to the deserialized instance are recorded.
			this.canResist = true;
		}

		/// <summary>
		/// シリアライズ前に呼ばれるメソッド
		/// </summary>
		/// <param name="context"></param>
		[System.Runtime.Serialization.OnSerializing]
		protected void OnSerializing(System.Runtime.Serialization.StreamingContext context)
		{
			// 外部データ用にシリアライズを実施するならば循環参照になりうるプロパティをシリアライズしない様に無効化する
			if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context))
			{
				if (this.InnerSettings != null)
				{
					this.InnerSettings.Owner = null;
				}
			}
		}

		/// <summary>
		/// Gives the inner settings their owner back once an external-data write is done.
		/// </summary>
		/// <param name="context">The serialization context.</param>
		[System.Runtime.Serialization.OnSerialized]
		private void OnSerialized(System.Runtime.Serialization.StreamingContext context)
		{
			if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context) && this.InnerSettings != null)
			{
				this.InnerSettings.Owner = this;
			}
		}
		#endregion
	}
}
