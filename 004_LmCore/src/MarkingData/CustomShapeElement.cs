/*
 * Serves as the abstract base for the line, circle and arc elements and holds their shared state:
 * an ID, an enabled flag, the shape type, dashed-line settings and a non-serialized vector array.
 * Booleans and enums are kept in int fields and converted in the accessors, and every persisted
 * setter goes through SetPropertyValue, which notifies only on a real change. CreateElement maps a
 * shape type to its concrete subclass. When this instance changes, DoValidateInstance runs the
 * subclass's IsFormShape and records error E2620 against the element. Serialization hooks detach
 * the owner for external saves, and on load they reattach it and fall back to Line for an
 * undefined shape type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
	/// <summary>
	/// カスタムオブジェクトエレメント情報の抽象クラスです。
	/// </summary>
	/// <remarks>ロードされた機能制限設定にもとづき、PropertyGeneratorで複製されます。</remarks>
	[Serializable]
	[LocalizedDisplayName("RES_CustomShapeElementName")]
	[TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
	public abstract class CustomShapeElement : SettingBase
	{
		// プロパティ名
		public const string DashedLineLengthPropName = nameof(DashedLineLength);
		/// <summary>
		/// Lets other code refer to these property names as constants without needing an instance.
		/// </summary>
		public const string DashedLinePitchPropName = nameof(DashedLinePitch);

		/// <summary>
		/// Starts at PointRadElementIndexInit until the owner assigns an index.
		/// </summary>
		private int id = Constants.Default.PointRadElementIndexInit;

		/// <summary>
		/// オブジェクトID（インデックス）を取得/設定します。
		/// </summary>
		/// <value>オブジェクトID</value>
		[Browsable(false)]
		public int ID
		{
			get { return this.id; }
			set { SetPropertyValue(value, ref this.id, nameof(ID)); }
		}

		/// <summary>
		/// Stored as 0 or 1; Convert.ToBoolean treats any nonzero value as true.
		/// </summary>
		private int isEnabled = Convert.ToInt32(false);

		/// <summary>
		/// このオブジェクトが設定エリアに表示されているか取得/設定します。
		/// </summary>
		/// <value>オブジェクトが設定エリアに表示されているかを示すbool値</value>
		[Browsable(false)]
		public bool IsEnabled
		{
			get { return Convert.ToBoolean(this.isEnabled); }
			set { SetPropertyValue(Convert.ToInt32(value), ref this.isEnabled, nameof(IsEnabled)); }
		}

		/// <summary>
		/// Written directly by the constructor, so the subclass's shape type is in place without
		/// raising a change notification.
		/// </summary>
		private int type;

		/// <summary>
		/// 図形種類
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[PropertyOrder((int)DisplayOrder.ShapeType)]
		[LocalizedDisplayName("RES_ShapeTypeName")]
		[LocalizedDescription("")]
		public virtual CustomShapeType ShapeType
		{
			// The value is converted with Line given to ConvertToEnum as the default;
			// OnDeserialized uses the same Line fallback for undefined values.
			get { return this.type.ConvertToEnum(CustomShapeType.Line); }
			set { SetPropertyValue(Convert.ToInt32(value), ref this.type, nameof(ShapeType)); }
		}

		private int isDashed = Convert.ToInt32(false);

		/// <summary>
		/// 点線の有無
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[PropertyOrder((int)DisplayOrder.IsDashed)]
		[LocalizedDisplayName("RES_DashedLineName")]
		[LocalizedDescription("")]
		public virtual bool IsDashed
		{
			get { return Convert.ToBoolean(this.isDashed); }
			set { SetPropertyValue(Convert.ToInt32(value), ref this.isDashed, nameof(IsDashed)); }
		}

		private int dashedLineLength = Constants.Default.DashedLineLengthInitial;

		/// <summary>
		/// 点線の長さ
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(3)]
		[MachineSpecificRange(nameof(MachineParameters.DashedLineLengthMin), nameof(MachineParameters.DashedLineLengthMax), ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "E2018")]
		[PropertyOrder((int)DisplayOrder.DashedLineLength)]
		[LocalizedDisplayName("RES_DahedLineLengthName")]
		[LocalizedDescription("")]
		public virtual int DashedLineLength
		{
			get { return this.dashedLineLength; }
			set { SetPropertyValue(value, ref this.dashedLineLength, nameof(DashedLineLength)); }
		}

		private int dashedLinePitch = Constants.Default.DashedLinePitchInitial;

		/// <summary>
		/// 点線のピッチ
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(3)]
		[MachineSpecificRange(nameof(MachineParameters.DashedLinePitchMin), nameof(MachineParameters.DashedLinePitchMax), ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "E2018")]
		[PropertyOrder((int)DisplayOrder.DashedLinePitch)]
		[LocalizedDisplayName("RES_DashedLinePitchName")]
		[LocalizedDescription("")]
		public virtual int DashedLinePitch
		{
			get { return this.dashedLinePitch; }
			set { SetPropertyValue(value, ref this.dashedLinePitch, nameof(DashedLinePitch)); }
		}

		/// <summary>
		/// Excluded from serialization, so a deserialized element has a null Vector until something
		/// sets it; its setter also bypasses SetPropertyValue and raises no notification.
		/// </summary>
		[NonSerialized]
		private TVVector[]? vector;

		/// <summary>
		/// 図形のデータを取得/設定します。
		/// </summary>
		/// <value>図形のデータ</value>
		[Browsable(false)]
		public TVVector[]? Vector
		{
			get { return this.vector; }
			set { this.vector = value; }
		}

		/// <summary>
		/// DoValidateInstance calls this, and a false result puts the E2620 message on the element.
		/// </summary>
		public abstract bool IsFormShape();

		/// <summary>
		/// 優先度キーの名称を定義する列挙型です。
		/// </summary>
		private enum DisplayOrder
		{
			ShapeType = 0,

			IsDashed,

			DashedLineLength,

			DashedLinePitch,
		}

		/// <summary>
		/// コンストラクターです。
		/// </summary>
		/// <param name="scope">このインスタンスのスコープ。</param>
		/// <param name="type">図形オブジェクトの種類。</param>
		protected CustomShapeElement(MarkingDataBase scope, CustomShapeType type)
			: base(scope, SettingType.CustomShapeElement)
		{
			// The field is assigned directly because no listeners exist yet during construction.
			this.type = Convert.ToInt32(type);
		}

		/// <summary>
		/// 図形種類に対応するエレメントを生成します。
		/// </summary>
		/// <param name="shapeType">図形オブジェクトの種類。</param>
		/// <param name="scope">生成するインスタンスのスコープ。</param>
		/// <returns>生成したエレメント。</returns>
		public static CustomShapeElement CreateElement(CustomShapeType shapeType, MarkingDataBase scope)
		{
			// Each supported shape type maps to one subclass; any other value throws
			// ArgumentException.
			switch (shapeType)
			{
				case CustomShapeType.Line:
					return new LineElement(scope);
				case CustomShapeType.Circle:
					return new CircleElement(scope);
				case CustomShapeType.Arc:
					return new ArcElement(scope);
				default:
					throw new ArgumentException("unknown shape Type");
			}
		}

		/// <summary>
		/// このオブジェクトを無効にし、設定値を初期値に戻します。
		/// </summary>
		public virtual void Disable()
		{
			// Each setter runs through SetPropertyValue, so only values that actually change raise
			// notifications. Subclasses call this first and then reset their own geometry.
			IsEnabled = false;
			IsDashed = false;
			DashedLineLength = Constants.Default.DashedLineLengthInitial;
			DashedLinePitch = Constants.Default.DashedLinePitchInitial;
		}

		/// <summary>
		/// このオブジェクトのスコープのインスタンスで値が不正になった時に走る処理。
		/// </summary>
		/// <param name="changedObject">値が変更されたオブジェクト。</param>
		/// <param name="propertyName">値にバインド中のプロパティ名。</param>
		protected override void DoValidateInstance(object? changedObject, string? propertyName)
		{
			// The base validation runs first, then the shape check is layered on top.
			base.DoValidateInstance(changedObject, propertyName);

			// A reference comparison: the shape check runs only when this element itself changed,
			// not when another object in the scope did.
			if (this == changedObject)
			{
				// Stays empty when the shape is valid, so SetInstanceError below is called in both
				// cases under the same code, with either an empty or a real message.
				string message = string.Empty;
				const string errorCode = "E2620";

				// 必須属性チェック
				if (IsFormShape() == false)
				{
					message = StringHelper.GetErrorMessage(errorCode);
				}

				SetInstanceError(errorCode, message);
			}
		}

		/// <summary>
		/// デシリアライズ時にこのインスタンスから走る処理。
		/// </summary>
		/// <param name="context">デシリアライズ時に提供されるコンテキスト。</param>
		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			// Reattaches inner settings to this instance, undoing the null owner that an external
			// save writes.
			SetInnerSettingsOwner(this);

			// This handles stored integers that match no CustomShapeType member; the field is
			// reset directly to Line without a notification.
			if (Enum.IsDefined(typeof(CustomShapeType), this.ShapeType) == false)
			{
				this.type = Convert.ToInt32(CustomShapeType.Line);
			}
		}

		/// <summary>
		/// シリアライズ時にこのインスタンスから走る処理。
		/// </summary>
		/// <param name="context">シリアライズ時に提供されるコンテキスト。</param>
		[OnSerializing]
		private void OnSerializing(StreamingContext context)
		{
			// Only the ExternalData usage drops the owner link; other serialization usages keep
			// it.
			if (SerializationUsage.ExternalData == context.ConvertToUsage())
			{
				// 外部保存スコープを保持しない。
				SetInnerSettingsOwner(null);
			}
		}

		/// <summary>
		/// 値を、でプロパティの値として設定します。
		/// </summary>
		/// <typeparam name="T">値の型</typeparam>
		/// <param name="value">設定する値</param>
		/// <param name="field">バッキングフィールド。</param>
		/// <param name="propertyName">値変更通知を出すプロパティ名。</param>
		protected void SetPropertyValue<T>(T value, ref T field, string propertyName)
		{
			// Uses the type's default equality. For example, setting IsDashed to true twice stores
			// 1 the first time, and the second call finds 1 equal to 1 and returns without
			// notifying.
			if (EqualityComparer<T>.Default.Equals(value, field)) return;  // ここでリターン
			field = value;
			RaisePropertyChanged(propertyName);
		}
	}
}
