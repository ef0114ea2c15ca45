/*
 * Holds one axis-transform choice for a marking data scope and keeps a record of property names
 * changed since the instance was allowed to record them. A change passing through
 * InternalRaisePropertyChanged is first handed to ResistName, which records it only while
 * canResist is true. That flag is false after construction and is turned on by OnDeserialized or
 * through CanResist. Overrided and ChangedProperty expose the record. Around an external-data
 * write, InnerSettings.Owner is detached and then reattached; on load, an undefined enum value is
 * reset.
 */
using LmCore.Utility;
using LmData.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace LmCore.MarkingData
{
	/// <summary>
	/// 軸転送設定
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(SortedPropertyConverter))]
	[LocalizedDisplayName(nameof(Resources.AxisTransformSettingName))]
	public class AxisTransformSetting : SettingBase, IChagedProperty
	{
		#region フィールド
		/// <summary>
		/// Member values feed PropertyOrder, so the property grid lists entries in this declaration
		/// order.
		/// </summary>
		private enum DisplayOrder
		{
			AxisTransformType,
		}

		/// <summary>
		/// Degree_0 is also the value OnDeserialized falls back to when stored data holds a number
		/// the enum does not define.
		/// </summary>
		private AxisTransformType axisTransformType = AxisTransformType.Degree_0;
		/// <summary>
		/// While false, changes are applied but not recorded. It is not serialized, so it reads
		/// false until OnDeserialized sets it.
		/// </summary>
		[NonSerialized] private bool canResist = false;

		/// <summary>
		/// Not serialized, and field initializers do not run when the formatter rebuilds an object,
		/// so OnDeserialized must create a new list or this would stay null.
		/// </summary>
		[NonSerialized]
		private List<string> changedProperty = new List<string>();
		#endregion

		#region 初期化処理
		public AxisTransformSetting(MarkingDataBase scope)
			: base(scope, SettingType.AxisTransformSetting)
		{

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

		/// <summary>
		/// 変更を許容するか
		/// </summary>
		[Browsable(false)]
		public bool CanResist
		{
			get { return canResist; }
			set { canResist = value; }
		}

		/// <summary>
		/// 軸転送
		/// </summary>
		[LocalizedCategoryName(nameof(Resources.OffsetCat))]
		[PropertyOrder((int)DisplayOrder.AxisTransformType)]
		[LocalizedDisplayName(nameof(Resources.AxisTransformName))]
		[LocalizedDescription("")]
		[TargetFunctionLimits(FunctionLimitKeys.FLK_AXISTRANSFORM)]
		public AxisTransformType AxisTransformType
		{
			get
			{
				return axisTransformType;
			}
			set
			{
				axisTransformType = value;
				RaisePropertyChanged(nameof(AxisTransformType));
			}
		}

		#endregion

		#region メソッド
		/// <summary>
		/// IPropertyChanged実装開始
		/// </summary>
		/// <param name="sender">イベント発行元</param>
		/// <param name="e">イベント情報</param>
		protected override void InternalRaisePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The name is recorded before the base call, so anything the base does with this
			// change already finds the name in ChangedProperty.
			ResistName(e.PropertyName);
			base.InternalRaisePropertyChanged(sender, e);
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
			if (InnerSettings != null)
			{
				InnerSettings.Owner = this;
			}

			if (!Enum.IsDefined(typeof(AxisTransformType), axisTransformType))
			{
				axisTransformType = AxisTransformType.Degree_0;
			}

			// コピーインスタンス設定を復元
			changedProperty = new List<string>();
			// Only deserialized instances start recording here; the list was just emptied, so no
			// names carry over from before.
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
				if (InnerSettings != null)
				{
					InnerSettings.Owner = null;
				}
			}
		}

		/// <summary>
		/// シリアライズ後に呼ばれるメソッド
		/// </summary>
		/// <param name="context"></param>
		[System.Runtime.Serialization.OnSerialized]
		private void OnSerialized(System.Runtime.Serialization.StreamingContext context)
		{
			// シリアライズ時に無効にしていたOwnerを元のインスタンスで復元する
			if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context))
			{
				if (InnerSettings != null)
				{
					InnerSettings.Owner = this;
				}
			}
		}
		#endregion

		#region プライベートメソッド
		/// <summary>
		/// プロパティ名をリストに登録
		/// </summary>
		/// <param name="name"></param>
		private void ResistName(string name)
		{
			if (this.canResist)
			{
				// Duplicates are skipped, so each name appears once however often that property
				// changes.
				if (!changedProperty.Contains(name))
				{
					changedProperty.Add(name);
				}
			}
		}
		#endregion
	}
}
