/*
 * Exposes four read-only DIP switch states decoded from one integer bit mask that is written from
 * inside the assembly. Each DipSwitch property masks one bit of dipSwitchEnables, shifts it down
 * to 0 or 1, and casts it to DipSwitchStatus. Unlike the other settings, it keeps no record of
 * changed properties; its serialization hooks only detach and reattach InnerSettings.Owner.
 */
using LmCore.Utility;
using LmData.Properties;
using System;
using System.ComponentModel;

namespace LmCore.MarkingData
{
	/// <summary>
	/// ディップスイッチ情報
	/// </summary>
	[Serializable]
	[LocalizedDisplayName(nameof(Resources.RES_DipSwitchInfo))]
	[TypeConverter(typeof(SortedPropertyConverter))]
	public class DipSwitchInfo : SettingBase
	{
		#region フィールド
		/// <summary>
		/// Values feed PropertyOrder, so switches 1 to 4 appear in that order.
		/// </summary>
		private enum DisplayOrder
		{
			DipSwitch1,
			DipSwitch2,
			DipSwitch3,
			DipSwitch4,
		}

		/// <summary>
		/// Bit 0 holds switch 1, up to bit 3 for switch 4; higher bits are never read. The default
		/// of 0 reads every switch as 0.
		/// </summary>
		private int dipSwitchEnables = 0;
		#endregion

		#region 初期化処理
		/// <summary>
		/// DipSwitchInfo オブジェクトの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="scope">スコープ</param>
		public DipSwitchInfo(MarkingDataBase scope)
			: base(scope, SettingType.DipSwitchInfoSetting)
		{
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// Only code in this assembly can write the mask, and only this class can read it back.
		/// </summary>
		internal int DipSwitchEnables
		{
			private get { return dipSwitchEnables; }
			set { dipSwitchEnables = value; }
		}
		/// <summary>
		/// ディップスイッチ1
		/// </summary>
		[ReadOnly(true)]
		[PropertyOrder((int)DisplayOrder.DipSwitch1)]
		[LocalizedDisplayName(nameof(Resources.RES_DipSwitch1))]
		[LocalizedDescription("")]
		[TypeConverter(typeof(ReadOnlyEnumTextConverter))]
		public DipSwitchStatus DipSwitch1
		{
			get
			{
				// For example, a mask of 5 (binary 0101) gives switch 1 = 1, switch 2 = 0, switch
				// 3 = 1 and switch 4 = 0.
				return (DipSwitchStatus)(DipSwitchEnables & 1);
			}
		}

		/// <summary>
		/// ディップスイッチ2
		/// </summary>
		[ReadOnly(true)]
		[PropertyOrder((int)DisplayOrder.DipSwitch2)]
		[LocalizedDisplayName(nameof(Resources.RES_DipSwitch2))]
		[LocalizedDescription("")]
		[TypeConverter(typeof(ReadOnlyEnumTextConverter))]
		public DipSwitchStatus DipSwitch2
		{
			get
			{
				// The shift brings the masked bit down so the cast value is 0 or 1 rather than 0
				// or 2.
				return (DipSwitchStatus)((DipSwitchEnables & 2) >> 1);
			}
		}

		/// <summary>
		/// ディップスイッチ3
		/// </summary>
		[ReadOnly(true)]
		[PropertyOrder((int)DisplayOrder.DipSwitch3)]
		[LocalizedDisplayName(nameof(Resources.RES_DipSwitch3))]
		[LocalizedDescription("")]
		[TypeConverter(typeof(ReadOnlyEnumTextConverter))]
		public DipSwitchStatus DipSwitch3
		{
			get
			{
				return (DipSwitchStatus)((DipSwitchEnables & 4) >> 2);
			}
		}

		/// <summary>
		/// ディップスイッチ4
		/// </summary>
		[ReadOnly(true)]
		[PropertyOrder((int)DisplayOrder.DipSwitch4)]
		[LocalizedDisplayName(nameof(Resources.RES_DipSwitch4))]
		[LocalizedDescription("")]
		[TypeConverter(typeof(ReadOnlyEnumTextConverter))]
		public DipSwitchStatus DipSwitch4
		{
			get
			{
				return (DipSwitchStatus)((DipSwitchEnables & 8) >> 3);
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
			if (InnerSettings != null)
			{
				// This runs on every load whatever the context, while the detach happens only for
				// external-data writes.
				InnerSettings.Owner = this;
			}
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
		/// Gives the inner settings their owner back once an external-data write is done.
		/// </summary>
		/// <param name="context">The serialization context.</param>
		[System.Runtime.Serialization.OnSerialized]
		private void OnSerialized(System.Runtime.Serialization.StreamingContext context)
		{
			if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context) && InnerSettings != null)
			{
				InnerSettings.Owner = this;
			}
		}
		#endregion

	}
}
