/*
 * Models a group of marking objects inside a marking file. It keeps its marking objects in one
 * collection and its settings in another. It exposes position, rotation, overwriting, quality and
 * step-and-repeat values as attributed properties that raise change notifications for
 * property-grid editing. The step-and-repeat properties hold no state of their own: each reads or
 * writes the StepRepeatSetting found by TryFindRepeatSetting and falls back to a fixed default
 * when none is found. For external-data serialization, OnSerializing records each object's index
 * in SaveOrder and keeps selected object types in separate ArrayList fields, and after
 * deserialization MergeDeserializedObjects recombines them in SaveOrder order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
	/// <summary>
	/// ObjectGroupクラス
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ObjectGroupConverter))]
	[LocalizedDisplayName("ObjectGroupClassName")]
	[CompatibilitySupport]
    public class ObjectGroup : ItemBase, IAutoNumberingSupported
	{
		// プロパティ名
		public const string pnBasePosition = nameof(BasePosition);
		/// <summary>
		/// Each constant comes from nameof, so its text always matches the current property name;
		/// for example, pnCol is "Col".
		/// </summary>
		public const string pnCol = nameof(Col);
		public const string pnColStep = nameof(ColStep);
		public const string pnCountStartPosition = nameof(CountStartPosition);
		public const string pnCountUpEachStep = nameof(CountUpEachStep);
		public const string pnFineAdjustment = nameof(FineAdjustment);
		public const string pnFormerCompatType = nameof(FormerCompatType);
		public const string pnMarkingDirection = nameof(MarkingDirection);
		public const string pnMarkingOffCountAction = nameof(MarkingOffCountAction);
		/// <summary>
		/// pnObjectGroupID names the ID property, so its value is "ID" and not "ObjectGroupID".
		/// </summary>
		public const string pnObjectGroupID = nameof(ID);
		public const string pnPositionZ = nameof(PositionZ);
		public const string pnRow = nameof(Row);
		public const string pnRowStep = nameof(RowStep);

		/// <summary>
		/// These fields back the plain properties below. The step-and-repeat values have no fields
		/// in this class because they are read from and written to the StepRepeatSetting.
		/// </summary>
		private bool isMarkable; // マーキングフラグ
		private int positionX; // X方向位置
		private int positionY; // Y方向位置
		private int positionZ; // Z方向位置
		private int angleZ; // 回転角度Z軸
		private int overWritingNumOfTimes; // 重ね打ち回数
		private int overWritingIntervalTime; // 重ね打ち間隔時間
		/// <summary>
		/// The constructor writes this field directly from the machine parameters rather than
		/// through the LineWidth setter.
		/// </summary>
		private int lineWidth; // 線太さ
		private int textBoldFillPitch; // 文字太ピッチ塗りつぶし
		private int barcodeFillPitch; // バーコードピッチ塗りつぶし

		// マーキング要素管理
		MarkingObjectCollection markingObjects;

		/// <summary>
		/// ESC文字用データ(Ver1310退避データ)
		/// </summary>
		[OptionalField]
		private ArrayList escapeListPdf417Object;

		/// <summary>
		/// ESC文字用データ(Ver1420退避データ)
		/// </summary>
		[OptionalField]
		private ArrayList escapeListGS1DataBarObject;

		/// <summary>
		/// ラインによる放射状まだらのデータ(Ver1380退避データ)
		/// </summary>
		[OptionalField]
		private ArrayList serializedPointRadiationObjects = null;

		/// <summary>
		/// Ver1600で格子点毎情報が追加された下位文書データを集合オブジェクトにマージするためのバックアップ
		/// シリアライズ前処理でセット、デシリアライズ後処理でリセット
		/// </summary>
		[OptionalField]
		private ArrayList serializedObjectsForVer1600;

		/// <summary>
		/// Ver1300で連番文章管理情報を分割管理になったため旧仕様とのマージ処理用
		/// </summary>
		[OptionalField]
		private ArrayList serializedObjectsForVer1300 = null;

		/// <summary>
		/// Ver1350で任意座標文字、回転文字追加の為、下位文書データを集合オブジェクトにマージするためのバックアップ
		/// </summary>
		[OptionalField]
		private ArrayList serializedObjectsForVer1450;

		/// <summary>
		/// シリアライズ順の保存用
		/// </summary>
		[OptionalField]
		private int saveOrder = 0;

		/// <summary>
		/// 待ち時間
		/// </summary>
		private int waitingTime;

		/// <summary>
		/// ヘッド番号
		/// </summary>
		private int headID;

		/// <summary>
		/// 回転角度X軸
		/// </summary>
		private int angleX;

		/// <summary>
		/// 回転角度Y軸
		/// </summary>
		private int angleY;

		/// <summary>
		/// デフォーカス量
		/// </summary>
		private int deFocus;

		/// <summary>
		/// デフォーカス量(補正値)
		/// </summary>
		[OptionalField]
		private int workDefocus = 0;

		/// <summary>
		/// オブジェクト表示順のDisplayOrder属性の型
		/// </summary>
		private enum DisplayOrder
		{
			/// <summary>
			/// オブジェクト番号
			/// </summary>
			ID,
			/// <summary>
			/// オブジェクト名
			/// </summary>
			Name,
			/// <summary>
			/// 打刻有効
			/// </summary>
			IsMarkable,
			/// <summary>
			/// 補正前オブジェクトグループ形式
			/// </summary>
			FormerCompatType,
			/// <summary>
			/// X位置
			/// </summary>
			PositionX,
			/// <summary>
			/// Y位置
			/// </summary>
			PositionY,
			/// <summary>
			/// Z位置
			/// </summary>
			PositionZ,
			/// <summary>
			/// 回転角
			/// </summary>
			AngleZ,
			/// <summary>
			/// 重ね打ち回数
			/// </summary>
			OverWritingNumOfTimes,
			/// <summary>
			/// 重ね打ち間隔時間
			/// </summary>
			OverWritingIntervalTime,
			/// <summary>
			/// 動的補正フォーカスオフセット量
			/// </summary>
			WorkDefocus,
			/// <summary>
			/// 線幅
			/// </summary>
			LineWidth,
			/// <summary>
			/// 文字太ピッチ塗りつぶし
			/// </summary>
			TextBoldFillPitch,
			/// <summary>
			/// バーコードピッチ塗りつぶし
			/// </summary>
			BarcodeFillPitch,
			/// <summary>
			/// ステップリピート有効
			/// </summary>
			Enabled,
			/// <summary>
			/// ステップ数（縦）
			/// </summary>
			Row,
			/// <summary>
			/// ステップ数（横）
			/// </summary>
			Col,
			/// <summary>
			/// ステップ間距離（縦）
			/// </summary>
			RowStep,
			/// <summary>
			/// ステップ間距離（横）
			/// </summary>
			ColStep,
			/// <summary>
			/// 基準位置
			/// </summary>
			BasePosition,
			/// <summary>
			/// ステップごとにカウントアップ
			/// </summary>
			CountUpEachStep,
			/// <summary>
			/// マーキングオフ時にでもカウント
			/// </summary>
			MarkingOffCountAction,
			/// <summary>
			/// カウント開始位置
			/// </summary>
			CountStartPosition,
			/// <summary>
			/// マーキング方向
			/// </summary>
			MarkingDirection,
			/// <summary>
			/// キャリブレーション
			/// </summary>
			FineAdjustment
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ObjectGroup() : this(String.Empty, ObjectGroupType.Basic)
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="type">オブジェクトグループ形式</param>
		public ObjectGroup(ObjectGroupType type) : this(String.Empty, type)
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="name">オブジェクトグループ名</param>
		/// <param name="type">オブジェクトグループ形式</param>
		public ObjectGroup(string name, ObjectGroupType type)
		{
			// Type is stored through its private setter, which converts the enum to an int in the
			// type field, so it is serialized as a number.
			this.Type = type;
			this.Name = name;
			// A Basic group starts with AutoNumberingInfo.INVALID_ID. Any other group type gets
			// the fixed compatible-group ID from Constants.Default. Both values go through the ID
			// setter, so a change notification is raised.
			this.ID = type == ObjectGroupType.Basic ? AutoNumberingInfo.INVALID_ID : Constants.Default.CompatibleObjectGroupFixedId;
			// With these defaults the group is enabled, at the origin with no rotation, and marked
			// once with no interval. OverWritingNumOfTimes of 1 keeps GetMyValidFunction from
			// reporting any overwriting function.
			this.IsMarkable = true;
			this.PositionX = 0;
			this.PositionY = 0;
			this.PositionZ = 0;
			this.AngleZ = 0;
			this.OverWritingNumOfTimes = 1;
			this.OverWritingIntervalTime = 0;

			// The line width and the two fill pitches come from the current machine parameters
			// through the service locator, so construction depends on the shared editing context
			// being reachable at that moment.
			MachineParameters parameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
			// The field is assigned directly, so no LineWidth change notification is raised here,
			// unlike the two pitches, which are set through their properties.
			this.lineWidth = parameters.LineWidthDefault;
			this.TextBoldFillPitch = parameters.TextBoldFillPitchInitial;
			this.BarcodeFillPitch = parameters.BarcodeFillPitchInitial;

			// The collection is created last and receives this group as its parent. Clone replaces
			// it with a new collection whose parent is the copy.
			this.markingObjects = new MarkingObjectCollection(this);
		}

		/// <summary>
		/// Field default only; every constructor overwrites it through the ID setter.
		/// </summary>
		private int iD = AutoNumberingInfo.INVALID_ID;

		/// <summary>
		/// オブジェクト番号
		/// </summary>
		/// <value>
		/// オブジェクト番号
		/// </value>
		[ShiftableRange("ObjectGroupIDMin", "ObjectGroupIDMax")]
		[LocalizedCategoryName("ControlCat"), PropertyOrder((int)DisplayOrder.ID)]
		[LocalizedDisplayName("ObjectGroupIDName")]
		[LocalizedDescription("")]
		[MergableProperty(false)]
		public int ID
		{
			get { return this.iD;}
			set
			{
				// The old value is captured before assignment so the notification can carry both
				// numbers, for example 3 and then 5.
				int oldValue  = this.ID;
				this.iD = value;
				this.RaisePropertyChanged("ID", oldValue, this.ID);
			}
		}

		/// <summary>
		/// オブジェクトグループ形式
		/// </summary>
		/// <remarks>
		/// 旧形式との互換性のために存在しているプロパティ。サーバーとの絡みでBrowsableになっていない。
		/// </remarks>
		[OptionalField]
		private int type = Convert.ToInt32(ObjectGroupType.Basic);

		/// <summary>
		/// オブジェクトグループ名
		/// </summary>
		/// <value>
		/// オブジェクトグループ名
		/// </value>
		[TypeConverter(typeof(ObjectNameConverter))]
		[LocalizedCategoryName("ControlCat"), PropertyOrder((int)DisplayOrder.Name)]
		[LocalizedDisplayName("RES_ObjectGroupName")]
		[LocalizedDescription("")]
		[MergableProperty(false)]
		[Browsable(true)]
		public override string Name
		{
			// Forwards to ItemBase unchanged; the override only adds the name converter and the
			// grid attributes.
			get { return base.Name; }
			set { base.Name = value; }
		}

		/// <summary>
		/// マーキングの有効/無効
		/// </summary>
		[TypeConverter(typeof(BoolToOnOffConverter))]
		[LocalizedCategoryName("ControlCat"), PropertyOrder((int)DisplayOrder.IsMarkable)]
		[LocalizedDisplayName("IsMarkableName")]
		[LocalizedDescription("")]
		public bool IsMarkable
		{
			get { return this.isMarkable; }
			set
			{
				// Clearing this makes GetMyValidFunction return an empty list. It also skips the
				// 3D-shape and E2113 checks in DoValidateInstance.
				this.isMarkable = value;
				this.RaisePropertyChanged("IsMarkable");
			}
		}

		/// <summary>
		/// 補正前オブジェクトグループ形式
		/// </summary>
		/// <remarks>
		/// オブジェクトグループ形式が印面スキャンの補正前加工を持つ場合に参照する
		/// </remarks>
		[ReadOnly(true)]
		[LocalizedCategoryName("ControlCat"), PropertyOrder((int)DisplayOrder.FormerCompatType)]
		[LocalizedDisplayName("RES_FormerCompatTypeName")]
		[LocalizedDescription("")]
		[TargetFunctionLimits(new FunctionLimitKeys[]{FunctionLimitKeys.FLK_FEATURE_V1300_1})]
		public ObjectGroupType FormerCompatType
		{
			// Read-only view of Type; no separate former type is stored, so this always equals
			// Type.
			get { return this.Type; }
		}
		/// <summary>
		/// X位置
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter)), FixedPoint(3)]
		[ShiftableRange(typeof(int), "ObjectGroupPositionXMin", "ObjectGroupPositionXMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
		[LocalizedCategoryName("PositionCat"), PropertyOrder((int)DisplayOrder.PositionX)]
		[LocalizedDisplayName("ObjectGroupPositionXName")]
		[LocalizedDescription("")]
		[TrackerUpdateTarget(true)]
		public int PositionX
		{
			get { return this.positionX; }
			set
			{
				// The setter stores the value without any range check of its own. The limits
				// appear only as ShiftableRange attribute keys.
				this.positionX = value;
				this.RaisePropertyChanged("PositionX");
			}
		}

		/// <summary>
		/// Y位置
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter)), FixedPoint(3)]
		[ShiftableRange(typeof(int), "ObjectGroupPositionYMin", "ObjectGroupPositionYMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
		[LocalizedCategoryName("PositionCat"), PropertyOrder((int)DisplayOrder.PositionY)]
		[LocalizedDisplayName("ObjectGroupPositionYName")]
		[LocalizedDescription("")]
		[TrackerUpdateTarget(true)]
		public int PositionY
		{
			get { return this.positionY; }
			set
			{
				this.positionY = value;
				this.RaisePropertyChanged("PositionY");
			}
		}

		/// <summary>
		/// Z位置
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter)), FixedPoint(3)]
		[MachineSpecificRange("PositionZMin", "PositionZMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
		[LocalizedCategoryName("PositionCat"), PropertyOrder((int)DisplayOrder.PositionZ)]
		[LocalizedDisplayName("ObjectGroupPositionZName")]
		[LocalizedDescription("")]
		[TargetFunctionLimits(new FunctionLimitKeys[]{FunctionLimitKeys.FLK_FOCALOFFSET})]
		public int PositionZ
		{
			// PositionZ and WorkDefocus use the same PositionZMin and PositionZMax
			// machine-specific range keys.
			get { return this.positionZ; }
			set
			{
				this.positionZ = value;
				this.RaisePropertyChanged("PositionZ");
			}
		}

		/// <summary>
		/// 回転角Z軸
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter)), FixedPoint(3)]
		[ShiftableRange(typeof(int), "ObjectGroupAngleZMin", "ObjectGroupAngleZMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
		[LocalizedCategoryName("RotateCat"), PropertyOrder((int)DisplayOrder.AngleZ)]
		[LocalizedDisplayName("ObjectGroupAngleZName")]
		[LocalizedDescription("")]
		public int AngleZ
		{
			get { return this.angleZ; }
			set
			{
				this.angleZ = value;
				this.RaisePropertyChanged("AngleZ");
			}
		}

		/// <summary>
		/// ステップアンドリピート機能有効 (Enabled)
		/// </summary>
		/// <value>
		/// StepRepeatSettingが存在した場合、そのEnabledプロパティ、そうでない場合は false
		/// </value>
		[TypeConverter(typeof(BoolToOnOffConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[LocalizedCategoryName("SandRCat"), PropertyOrder((int)DisplayOrder.Enabled)]
		[LocalizedDisplayName("StepRepeatEnabledName")]
		[TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_STEPANDREPEAT })]
		public bool Enabled
		{
			get
			{
				StepRepeatSetting setting;
				// Returns false in two cases: when no StepRepeatSetting is found, and when one is
				// found but is disabled.
				return	this.TryFindRepeatSetting( out setting ) &&
						setting.Enabled;
			}
			set
			{
				StepRepeatSetting setting;
				// When no setting exists, the value is dropped, but the error refresh and the
				// notification below still run.
				if (this.TryFindRepeatSetting(out setting))
				{
					setting.Enabled = value;
				}

				// PropertyGrid 制御用
				this.SetCollectionsError();
				// SetCollectionsError runs before the notification because it reads Enabled.
				// Turning Enabled off clears the FineAdjustment error; turning it on re-evaluates
				// fine-adjustment errors.
				this.RaisePropertyChanged("Enabled");
			}
		}

		/// <summary>
		/// Step & Repeat のステップ総数 (Row)
		/// </summary>
		/// <value>
		/// setting が存在している場合、そのRow
		/// それ以外の場合、0
		/// </value>
		[TypeConverter(typeof(FixedPointConverter)), FixedPoint(0)]
		[ShiftableRange(typeof(int), "RowMin", "RowMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
		[LocalizedCategoryName("SandRCat"), PropertyOrder((int)DisplayOrder.Row)]
		[LocalizedDisplayName("RowName")]
		[LocalizedDescription("")]
		[TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_STEPANDREPEAT })]
		public int Row
		{
			get
			{
				StepRepeatSetting setting;
				// Row and the other step-and-repeat properties below share one pattern. The getter
				// returns the setting's value or a fixed default, and the setter writes only when
				// a setting is found.
				return this.TryFindRepeatSetting(out setting) ? setting.Row : 0;
			}
			set
			{
				StepRepeatSetting setting;
				if (this.TryFindRepeatSetting(out setting))
				{
					// The write goes straight to the setting object. When no setting exists, the
					// assignment is lost but PropertyChanged still fires, so a later read returns
					// the default 0.
					setting.Row = value;
				}
				this.RaisePropertyChanged("Row");
			}
		}

		/// <summary>
		/// Step & Repeat のステップ回数 (Col)
		/// </summary>
		/// <value>
		/// setting が存在している場合、その Col
		/// それ以外の場合、0
		/// </value>
		[TypeConverter(typeof(FixedPointConverter)), FixedPoint(0)]
		[ShiftableRange(typeof(int), "ColumnMin", "ColumnMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
		[LocalizedCategoryName("SandRCat"), PropertyOrder((int)DisplayOrder.Col)]
		[LocalizedDisplayName("ColumnName")]
		[LocalizedDescription("")]
		[TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_STEPANDREPEAT })]
		public int Col
		{
			get
			{
				StepRepeatSetting setting;
				// Like Row, this falls back to 0 when there is no setting.
				return this.TryFindRepeatSetting(out setting) ? setting.Col : 0;
			}
			set
			{
				StepRepeatSetting setting;
				if (this.TryFindRepeatSetting(out setting))
				{
					setting.Col = value;
				}
				this.RaisePropertyChanged("Col");
			}
		}

		/// <summary>
		/// Step & Repeat の縦ステップ間距離 (RowStep)
		/// </summary>
		/// <value>
		/// setting が存在している場合、その RowStep
		/// それ以外の場合、0
		/// </value>
		[TypeConverter(typeof(FixedPointConverter)), FixedPoint(3)]
		[MachineSpecificRange("MarkingAreaRangeMin", "MarkingAreaRangeMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
		[LocalizedCategoryName("SandRCat"), PropertyOrder((int)DisplayOrder.RowStep)]
		[LocalizedDisplayName("RowStepName")]
		[LocalizedDescription("")]
		[TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_STEPANDREPEAT })]
		public int RowStep
		{
			get
			{
				StepRepeatSetting setting;
				// RowStep and ColStep take their limits from the machine's MarkingAreaRange keys,
				// while Row and Col use ShiftableRange keys.
				return this.TryFindRepeatSetting(out setting) ? setting.RowStep : 0;
			}
			set
			{
				StepRepeatSetting setting;
				if (this.TryFindRepeatSetting(out setting))
				{
					setting.RowStep = value;
				}
				this.RaisePropertyChanged("RowStep");
			}
		}

		/// <summary>
		/// Step & Repeat の横ステップ間距離 (ColStep)
		/// </summary>
		/// <value>
		/// setting が存在している場合、その ColStep
		/// それ以外の場合、0
		/// </value>
		[TypeConverter(typeof(FixedPointConverter)), FixedPoint(3)]
		[MachineSpecificRange("MarkingAreaRangeMin", "MarkingAreaRangeMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
		[LocalizedCategoryName("SandRCat"), PropertyOrder((int)DisplayOrder.ColStep)]
		[LocalizedDisplayName("ColumnStepName")]
		[LocalizedDescription("")]
		[TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_STEPANDREPEAT })]
		public int ColStep
		{
			get
			{
				StepRepeatSetting setting;
				return this.TryFindRepeatSetting(out setting) ? setting.ColStep : 0;
			}
			set
			{
				StepRepeatSetting setting;
				if (this.TryFindRepeatSetting(out setting))
				{
					setting.ColStep = value;
				}
				this.RaisePropertyChanged("ColStep");
			}
		}

		/// <summary>
		/// Step & Repeat の基準位置 (BasePosition)
		/// </summary>
		/// <value>
		/// setting が存在している場合、その BasePosition
		/// それ以外の場合、StepRepeatAnchor.LeftTop
		/// </value>
		[LocalizedCategoryName("SandRCat"), PropertyOrder((int)DisplayOrder.BasePosition)]
		[LocalizedDisplayName("BasePositionName")]
		[LocalizedDescription("")]
		[TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_STEPANDREPEAT })]
		public StepRepeatAnchor BasePosition
		{
			get
			{
				StepRepeatSetting setting;
				// LeftTop is the anchor reported when there is no setting.
				return this.TryFindRepeatSetting(out setting) ? setting.BasePosition : StepRepeatAnchor.LeftTop;
			}
			set
			{
				StepRepeatSetting setting;
				if (this.TryFindRepeatSetting(out setting))
				{
					setting.BasePosition = value;
				}
				this.RaisePropertyChanged("BasePosition");
			}
		}

		/// <summary>
		/// ステップごとにカウントアップ (CountUpEachStep)
		/// </summary>
		/// <value>
		/// setting が存在している場合、その CountUpEachStep
		/// それ以外の場合、false
		/// </value>
		[TypeConverter(typeof(BoolToOnOffConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[LocalizedCategoryName("SandRCat"), PropertyOrder((int)DisplayOrder.CountUpEachStep)]
		[LocalizedDisplayName("CounterCountUpEachStepName")]
		[LocalizedDescription("")]
		[TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_STEPANDREPEAT })]
		public bool CountUpEachStep
		{
			get
			{
				StepRepeatSetting setting;
				// Falls back to false. RefreshProperties.All on this property makes a property
				// grid re-read all properties after it changes.
				return this.TryFindRepeatSetting(out setting) ? setting.CountUpEachStep : false;
			}
			set
			{
				StepRepeatSetting setting;
				if (this.TryFindRepeatSetting(out setting))
				{
					setting.CountUpEachStep = value;
				}
				this.RaisePropertyChanged("CountUpEachStep");
			}
		}

		/// <summary>
		/// マーキングオフのときでもカウントアップ (MarkingOffCountAction)
		/// </summary>
		/// <value>
		/// setting が存在している場合、 
		/// その MarkingOffCountAction が StepRepeatCountOption.CountMarkOffStep であれば true
		/// それ以外の場合、false
		/// </value>
		[LocalizedCategoryName("SandRCat"), PropertyOrder((int)DisplayOrder.MarkingOffCountAction)]
		[LocalizedDisplayName("MarkingOffCountActionName")]
		[LocalizedDescription("")]
		[TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_STEPANDREPEAT })]
		public bool MarkingOffCountAction
		{
			get
			{
				StepRepeatCountOption option;
				StepRepeatSetting setting;
				// The bool is derived from the enum option. With no setting the option is None.
				// Only CountMarkOffStep reads as true; None and any other value read as false.
				option = this.TryFindRepeatSetting(out setting) ? setting.MarkingOffCountAction : StepRepeatCountOption.None;

				switch (option)
				{
					case StepRepeatCountOption.None:
						return false;
					case StepRepeatCountOption.CountMarkOffStep:
						return true;
					default:
						return false;
				}
			}
			set
			{
				StepRepeatSetting setting;
				if (this.TryFindRepeatSetting(out setting))
				{
					// true is stored as CountMarkOffStep and false as None, so writing false
					// replaces any other option the setting held with None.
					setting.MarkingOffCountAction = value ? StepRepeatCountOption.CountMarkOffStep : StepRepeatCountOption.None;
				}
				this.RaisePropertyChanged("MarkingOffCountAction");
			}
		}

		/// <summary>
		/// カウント開始位置 (CountStartPosition)
		/// </summary>
		/// <value>
		/// setting が存在している場合、その CountStartPosition
		/// それ以外の場合、StepRepeatCountAnchorOption.BasePosition
		/// </value>
		[LocalizedCategoryName("SandRCat"), PropertyOrder((int)DisplayOrder.CountStartPosition)]
		[LocalizedDisplayName("RES_CountStartPositionName")]
		[LocalizedDescription("")]
		[TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_STEPANDREPEAT, FunctionLimitKeys.FLK_FEATURE_V1300_1 })]
		public StepRepeatCountAnchorOption CountStartPosition
		{
			get
			{
				StepRepeatSetting setting;
				// BasePosition is the start position reported when there is no setting.
				return this.TryFindRepeatSetting(out setting) ? setting.CountStartPosition : StepRepeatCountAnchorOption.BasePosition;
			}
			set
			{
				StepRepeatSetting setting;
				if (this.TryFindRepeatSetting(out setting))
				{
					setting.CountStartPosition = value;
				}
				this.RaisePropertyChanged("CountStartPosition");
			}
		}

		/// <summary>
		/// マーキングアイテムの方向 (MarkingDirection)
		/// </summary>
		/// <value>
		/// setting が存在している場合、その MarkingDirection
		/// それ以外の場合、StepRepeatMarkDirection.Horizontal
		/// </value>
		[LocalizedCategoryName("SandRCat"), PropertyOrder((int)DisplayOrder.MarkingDirection)]
		[LocalizedDisplayName("MarkingDirectionName")]
		[LocalizedDescription("")]
		[TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_STEPANDREPEAT })]
		public StepRepeatMarkDirection MarkingDirection
		{
			get
			{
				StepRepeatSetting setting;
				// Horizontal is the direction reported when there is no setting.
				return this.TryFindRepeatSetting(out setting) ? setting.MarkingDirection : StepRepeatMarkDirection.Horizontal;
			}
			set
			{
				StepRepeatSetting setting;
				if (this.TryFindRepeatSetting(out setting))
				{
					setting.MarkingDirection = value;
				}
				this.RaisePropertyChanged("MarkingDirection");
			}
		}

		/// <summary>
		/// キャリブレーション (FineAdjustment)
		/// </summary>
		/// <value>
		/// setting が存在している場合、その FineAdjustment
		/// それ以外の場合、 null
		/// </value>
		[MergableProperty(false)]
		[TypeConverter(typeof(FineAdjustmentConverter))]
		[LocalizedCategoryName("SandRCat"), PropertyOrder((int)DisplayOrder.FineAdjustment)]
		[LocalizedDisplayName("FineAdjustmentName")]
		[LocalizedDescription("")]
		[TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_STEPANDREPEAT })]
		public ReadOnlyCollection<StepAdjustSetting> FineAdjustment
		{
			get
			{
				StepRepeatSetting setting;
				// Returns null, not an empty collection, when there is no setting, so callers must
				// check for null. The property has no setter, so the list itself cannot be
				// replaced through it.
				return this.TryFindRepeatSetting(out setting) ? setting.FineAdjustment : null;
			}
		}

		/// <summary>
		/// 重ね打ち回数
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter)), FixedPoint(0)]
		[ShiftableRange(typeof(int), "OverwritingCountMin", "OverwritingCountMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
		[LocalizedCategoryName("OverWriteCat"), PropertyOrder((int)DisplayOrder.OverWritingNumOfTimes)]
		[LocalizedDisplayName("OverwritingCountName")]
		[LocalizedDescription("")]
		public int OverWritingNumOfTimes
		{
			get { return this.overWritingNumOfTimes; }
			set
			{
				// GetMyValidFunction reports overwriting only when this value is 2 or more; the
				// constructor default of 1 reports nothing.
				this.overWritingNumOfTimes = value;
				this.RaisePropertyChanged("OverWritingNumOfTimes");
			}
		}

		/// <summary>
		/// 重ね打ち間隔時間
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter)), FixedPoint(3, 1)]
		[ShiftableRange(typeof(int), "OverwritingIntervalMin", "OverwritingIntervalMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
		[LocalizedCategoryName("OverWriteCat"), PropertyOrder((int)DisplayOrder.OverWritingIntervalTime)]
		[LocalizedDisplayName("OverwritingIntervalName")]
		[LocalizedDescription("")]
		public int OverWritingIntervalTime
		{
			get { return this.overWritingIntervalTime; }
			set
			{
				// The interval matters only together with overwriting. For example, 3 times with
				// interval 5 yields both overwriting functions, while 1 time with interval 5
				// yields neither.
				this.overWritingIntervalTime = value;
				this.RaisePropertyChanged("OverWritingIntervalTime");
			}
		}

		/// <summary>
		/// 印字対象領域補正値
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter)), FixedPoint(3)]
		[MachineSpecificRange("PositionZMin", "PositionZMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
		[LocalizedCategoryName("QualityAdjustCat"), PropertyOrder((int)DisplayOrder.WorkDefocus)]
		[LocalizedDisplayName("RES_WorkDefocus")]
		[LocalizedDescription("")]
		[TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_3DMARKING })]
		public int WorkDefocus
		{
			get { return this.workDefocus; }
			set
			{
				// Any nonzero value adds DEFOCUS in GetMyValidFunction. Only a positive value,
				// combined with a spot-uniformity mode other than None, sets E2113 in
				// DoValidateInstance, so a negative value affects only the former.
				this.workDefocus = value;
				this.RaisePropertyChanged("WorkDefocus");
			}
		}

		/// <summary>
		/// 線幅
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter)), FixedPoint(3)]
		[ShiftableRange("TextLineWidthMin", "TextLineWidthMax")]
		[LocalizedCategoryName("QualityAdjustCat"), PropertyOrder((int)DisplayOrder.LineWidth)]
		[LocalizedDisplayName("LineWidthName")]
		[LocalizedDescription("")]
		public int LineWidth
		{
			get { return this.lineWidth; }
			set
			{
				// The constructor sets the initial value from LineWidthDefault of the machine
				// parameters.
				this.lineWidth = value;
				this.RaisePropertyChanged("LineWidth");
			}
		}

		/// <summary>
		/// 塗りつぶしピッチ
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter)), FixedPoint(3)]
		[ShiftableRange("TextBoldFillPitchMin", "TextBoldFillPitchMax")]
		[LocalizedCategoryName("QualityAdjustCat"), PropertyOrder((int)DisplayOrder.TextBoldFillPitch)]
		[LocalizedDisplayName("TextFillPitchName")]
		[LocalizedDescription("")]
		public int TextBoldFillPitch
		{
			get { return this.textBoldFillPitch; }
			set
			{
				// The constructor sets the initial value from TextBoldFillPitchInitial of the
				// machine parameters.
				this.textBoldFillPitch = value;
				this.RaisePropertyChanged("TextBoldFillPitch");
			}
		}

		/// <summary>
		/// バーコードピッチ塗りつぶし
		/// </summary>
		[TypeConverter(typeof(FixedPointConverter)), FixedPoint(3)]
		[ShiftableRange(typeof(int), "BarcodeFillPitchMin", "BarcodeFillPitchMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
		[LocalizedCategoryName("QualityAdjustCat"), PropertyOrder((int)DisplayOrder.BarcodeFillPitch)]
		[LocalizedDisplayName("BarcodeFillPitchName")]
		[LocalizedDescription("")]
		[TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_BARCODE })]
		public int BarcodeFillPitch
		{
			get { return this.barcodeFillPitch; }
			set
			{
				// The constructor sets the initial value from BarcodeFillPitchInitial of the
				// machine parameters.
				this.barcodeFillPitch = value;
				this.RaisePropertyChanged("BarcodeFillPitch");
			}
		}

		/// <summary>
		/// 関連付けられた3次元形状ID
		/// </summary>
		[OptionalField]
		private int relatedThreeDimensionalShapeId = ThreeDimensionalShape.UnassignableId;

		/// <summary>
		/// 3次元の関連付け等形状ID
		/// </summary>
		[Browsable(false)]
		[LocalizedDisplayName("RES_ThreeDimensionalShapeId")]
		public int RelatedThreeDimensionalShapeId
		{
			get { return this.relatedThreeDimensionalShapeId; }
			set
			{
				// In 3D mode, DoValidateInstance looks this ID up with FindShapeByShapeId and sets
				// E2093 when no shape matches. The field starts at
				// ThreeDimensionalShape.UnassignableId.
				this.relatedThreeDimensionalShapeId = value;
				this.RaisePropertyChanged("RelatedThreeDimensionalShapeId");
			}
		}

		private int sizeX = 100000;
		private int sizeY = 100000;

		/// <summary>
		/// 描画領域幅
		/// </summary>
		/// <value>
		/// 描画領域幅
		/// </value>
		[Browsable(false)]
		public int SizeX
		{
			get
			{
				// Width and height both return MarkingAreaSize from the current machine
				// parameters, so the reported area is square and follows whichever machine
				// parameters are current.
				MachineParameters parameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
				return parameters.MarkingAreaSize;
			}
		}

		/// <summary>
		/// 描画領域高さ
		/// </summary>
		/// <value>
		/// 描画領域高さ
		/// </value>
		[Browsable(false)]
		public int SizeY
		{
			get
			{
				MachineParameters parameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
				return parameters.MarkingAreaSize;
			}
		}

		/// <summary>
		/// オブジェクトグループの順序
		/// </summary>
		[Browsable(false)]
		public int Order
		{
			get
			{
				// Returns the group's index in the parent file's ObjectGroups. It returns 0 when
				// the parent is not a MarkingFile or the list is null, which is the same value as
				// the first group, and -1 from IndexOf when the list does not contain this group.
				MarkingFile markingFile = this.Parent as MarkingFile;

				if (markingFile == null)
				{
					return 0;
				}

				return markingFile.ObjectGroups?.IndexOf(this) ?? 0;
			}
		}

		/// <summary>
		/// 子要素
		/// </summary>
		[Browsable(false)]
		public override ReadOnlyCollection<ItemBase> Items
		{
			get
			{
				// A new list is built on every call, so the result is a snapshot that does not
				// follow later changes. Settings are not included, only marking objects.
				List<ItemBase> items = new List<ItemBase>();

				if (this.markingObjects != null)
				{
					items.AddRange(this.markingObjects.Cast<ItemBase>());
				}
				return items.AsReadOnly();
			}
		}

		/// <summary>
		/// オブジェクトコレクション
		/// </summary>
		/// <value>
		/// マーキングオブジェクトのコレクション
		/// </value>
		//リストビュー表示用
		[Browsable(false)]
		public ObservableCollection<MarkingObjectBase> MarkingObjects
		{
			get
			{
				// Returns the collection itself, not a copy, so changes made through it act on
				// this group directly.
				return this.markingObjects;
			}
		}

		/// <summary>
		/// オブジェクトグループ形式の取得
		/// </summary>
		[Browsable(false)]
		public ObjectGroupType Type
		{
			// The type is kept as an int, with Basic passed to ConvertToEnum as the fallback
			// value. OnDeserialized also replaces undefined numbers with Basic.
			get { return EnumHelper.ConvertToEnum<ObjectGroupType>(this.type, ObjectGroupType.Basic); }
			private set { this.type = Convert.ToInt32(value); }
		}

		/// <summary>
		/// シリアライズ順を保存
		/// </summary>
		internal int SaveOrder
		{
			// OnDeserializing resets this to 0 before the stream's value is read.
			get { return this.saveOrder; }
			set { this.saveOrder = value; }
		}

		/// <summary>
		/// クローンの作成
		/// </summary>
		/// <returns>作成したインスタンス</returns>
		public override object Clone()
		{
			// The copy's markingObjects and settings fields are replaced with new collections
			// whose parent is the copy, and every child is cloned into them.
			ObjectGroup markingData = (ObjectGroup)base.Clone();

			markingData.markingObjects = new MarkingObjectCollection(markingData);
			// Both skip flags are set before any child is copied, so they apply to every Add made
			// through the callback below.
			markingData.markingObjects.IsSkipIdRegistration = true;
			markingData.markingObjects.IsSkipEventRegistration = true;
			// Each child is cloned with CreateClone and passed to the copy's Add, which routes it
			// by type into the copy's new collection. A null source collection leaves the new one
			// empty.
			this.markingObjects?.SilentCopyItemsTo(
				markingData.markingObjects,
				(i) => { markingData.Add(i.CreateClone()); });

			// Settings are copied the same way; Add sends each SettingBase clone into the new
			// settings collection.
			markingData.settings = new SettingCollection(markingData);
			markingData.settings.IsSkipIdRegistration = true;
			markingData.settings.IsSkipEventRegistration = true;
			this.settings?.SilentCopyItemsTo(
				markingData.settings,
				(i) => { markingData.Add(i.CreateClone()); });

			return markingData;
		}

		#region データをくっつける／剥がす

		/// <summary>
		/// データを追加する
		/// </summary>
		/// <param name="data">追加するデータ</param>
		internal override void Add(MarkingDataBase data)
		{
			// Children are routed by runtime type: marking objects go to markingObjects and
			// SettingBase items go to settings. Any other type, and null, is ignored without
			// error.
			MarkingObjectBase markingObject = data as MarkingObjectBase;

			if (markingObject != null)
			{
				this.markingObjects.Add(markingObject);
			}
			else
			{
				SettingBase addSetting = data as SettingBase;

				//下位対策されているデータのみ
				if (addSetting != null)
				{
					this.settings.Add(addSetting);
				}
			}
		}

		/// <summary>
		/// データを挿入する
		/// </summary>
		/// <param name="index">インデックス</param>
		/// <param name="data">追加するデータ</param>
		internal override void InsertMarkingData(int index, MarkingDataBase data)
		{
			// The same index is used for whichever collection receives the item, so it must be
			// valid for that collection rather than for the combined Items list.
			MarkingObjectBase markingObject = data as MarkingObjectBase;

			if (markingObject != null)
			{
				this.markingObjects.Insert(index, markingObject);
			}
			else
			{
				SettingBase setting = data as SettingBase;

				// 下位対策されているデータのみ
				if (setting != null)
				{
					this.settings.Insert(index, setting);
				}
			}
		}

		/// <summary>
		/// データから引き剥がす
		/// </summary>
		/// <param name="data">剥がすデータ</param>
		internal override void Remove(MarkingDataBase data)
		{
			// Removal routes by type in the same way; data matching neither collection is ignored.
			MarkingObjectBase markingObject = data as MarkingObjectBase;

			if (markingObject != null)
			{
				this.markingObjects.Remove(markingObject);
			}
			else
			{
				SettingBase removeSetting = data as SettingBase;

				// 下位対策されているデータのみ
				if (removeSetting != null)
				{
					this.settings.Remove(removeSetting);
				}
			}
		}

		#endregion

		/// <summary>
		/// 有効な関数取得
		/// </summary>
		/// <returns>CombCheckFunctionsのリスト</returns>
		internal override IList<MarkingDataBase.CombCheckFunctions> GetMyValidFunction()
		{
			// Collects only the combination-check functions enabled by this group's own values,
			// without looking at children.
			IList<MarkingDataBase.CombCheckFunctions> validFunctions = new List<MarkingDataBase.CombCheckFunctions>();

			// A group with marking disabled contributes nothing, even when overwriting or defocus
			// values are set.
			if (!this.IsMarkable)
			{
				return validFunctions;
			}

			if (this.overWritingNumOfTimes >= 2)
			{
				validFunctions.Add(MarkingDataBase.CombCheckFunctions.OVERWRITING_SETTING);

				if (this.OverWritingIntervalTime != 0)
				{
					validFunctions.Add(MarkingDataBase.CombCheckFunctions.OVERWRITING_SETTING_INTERVAL);
				}
			}

			if (this.WorkDefocus != 0)
			{
				validFunctions.Add(MarkingDataBase.CombCheckFunctions.DEFOCUS);
			}


			return validFunctions;
		}

		/// <summary>
		/// ファイルの全てのデータに対して持っている有効な関数取得
		/// </summary>
		/// <returns>CombCheckFunctionsのリスト</returns>
		internal override IList<MarkingDataBase.CombCheckFunctions> GetAllChildrenValidFunctions()
		{
			// Starts from the settings' functions. The group's own functions are appended without
			// a duplicate check, while each marking object's functions are added only if not
			// already present.
			IList<MarkingDataBase.CombCheckFunctions> validFunctions = this.GetValidSettingFunction();

			IList<MarkingDataBase.CombCheckFunctions> myValidFunctions = this.GetMyValidFunction();
			foreach (MarkingDataBase.CombCheckFunctions myValidFunction in myValidFunctions)
			{
				validFunctions.Add(myValidFunction);
			}

			// The marking objects to scan come from FindObjects, and each object's own and nested
			// functions are merged in.
			foreach (MarkingObjectBase markingObject in this.FindObjects())
			{
				IList<MarkingDataBase.CombCheckFunctions> funcs = markingObject.GetAllChildrenValidFunctions();

				foreach (MarkingDataBase.CombCheckFunctions validFunction in markingObject.GetAllChildrenValidFunctions())
				{
					if (!validFunctions.Contains(validFunction))
					{
						validFunctions.Add(validFunction);
					}
				}
			}

			// The result order is the settings' functions, then the group's own, then new entries
			// from each object in the order FindObjects returns them.
			return validFunctions;
		}

		/// <summary>
		/// 後始末
		/// 紐付く子データをnull化する
		/// </summary>
		/// <remarks>
		/// 上位のCleanupで呼ばれることもあるので、再帰呼び出しで後始末しない
		/// </remarks>
		public void CleanupCollections()
		{
			// Each child first cleans up its own collections and then has its parent cleared. Null
			// collections are skipped.
			this.markingObjects?.Cleanup((i) => { i.CleanupCollections(); i.SetParent(null); });
			this.settings?.Cleanup((i) => { i.CleanupCollections(); i.SetParent(null); });
		}

		/// <summary>
		/// 書き込み順候補を取得します。
		/// </summary>
		/// <param name="target">移動対象</param>
		/// <param name="previous">移動先の直前</param>
		/// <param name="oldIndex">移動元のインデックス</param>
		/// <param name="newIndex">移動先のインデックス</param>
		internal void GetWritingOrderCandidates(MarkingObjectBase target, MarkingObjectBase previous, out int oldIndex, out int newIndex)
		{
			// 元のインデックス
			oldIndex = this.markingObjects.IndexOf(target);
			// 挿入位置指定のオブジェクトを取得
			MarkingObjectBase candidateInsertPoint = this.markingObjects.FirstOrDefault(data => data == previous);

			// 挿入位置インデックス
			newIndex = 0;

			// nullでなければ挿入位置があるので、
			// その１つ後に入ることになるので、インデックスを１つ後ろにする
			if (candidateInsertPoint != null)
			{
				// previous is matched by reference. If it is null or not found, newIndex stays 0
				// and the target moves to the front. Example with five objects: moving index 4
				// after index 1 gives 2, while moving index 0 after index 3 keeps 3, because Move
				// removes the target first and later items shift back by one.
				newIndex = this.markingObjects.IndexOf(candidateInsertPoint);
				//　元のインデックスの方が大きければ、移動するオブジェクトが挿入位置の前にいるので１つインデックスをずらす
				if (oldIndex > newIndex)
				{
					// The Math.Min clamp below keeps newIndex at most Count - 1, so Move is never
					// given a position past the end.
					newIndex++;
				}

				// 大きく指定されてもMarkingObjectsのインデックスを任意の位置に杭打ちで動かせるとして考えている
				// 挿入位置で落ちていた位置から無いと返ってくるとだめなので、最大インデックスは超えない要に指定しておく
				newIndex = Math.Min(newIndex, (this.markingObjects.Count - 1));
			}
		}


		/// <summary>
		/// 書き込み順を移動します。
		/// </summary>
		/// <param name="oldIndex">移動対象のインデックス</param>
		/// <param name="newIndex">移動先のインデックス</param>
		internal void MoveWritingOrder(int oldIndex, int newIndex)
		{
			// Equal indices return early, so no move is made on the collection.
			if (oldIndex == newIndex)
			{
				return;
			}

			this.markingObjects.Move(oldIndex, newIndex);
		}

		#region データファイルへの紐付き登録

		/// <summary>
		/// 自図面以下の子要素を図面に登録
		/// </summary>
		/// <param name="data">自要素から見たファイルのデータ</param>
		internal override void Register(MarkingDataBase data)
		{
			// Only marking objects and StepAdjustSetting items are registered, with the
			// MarkingFile found above data. Null data, or data with no MarkingFile ancestor, is
			// ignored.
			if (data == null)
			{
				return;
			}

			MarkingFile markingFile = data.GetParent<MarkingFile>();

			if (markingFile == null)
			{
				return;
			}

			// The file is found from data's own parent chain, so data must already sit under the
			// file before this is called.
			MarkingObjectBase markingObject = data as MarkingObjectBase;
			if (markingObject != null)
			{

				markingFile.Register(data);
				// Viewの意味的に物に紐付いていないものも図面に紐付いているので、図面ID取得と図面にデータIDの登録を行う
				markingObject.SetRootFileData();

				return;
			}

			// 特別パターン
			if (data is StepAdjustSetting)
			{
				markingFile.Register(data);
				return;
			}
		}

		/// <summary>
		/// 自図面以下の子要素の登録を削除
		/// </summary>
		/// <param name="data">自要素から見たファイルのデータ</param>
		internal override void Release(MarkingDataBase data)
		{
			// Mirrors Register for the same two kinds of data, but releasing a marking object has
			// no counterpart to SetRootFileData.
			if (data == null)
			{
				return;
			}

			MarkingFile markingFile = data.GetParent<MarkingFile>();

			if (markingFile == null)
			{
				return;
			}

			if (data is MarkingObjectBase)
			{
				markingFile.Release(data);
				return;
			}

			// 特殊パターン
			if (data is StepAdjustSetting)
			{
				markingFile.Release(data);
				return;
			}
			// ここまでの間に対応クラスが無ければ、何もしない
		}
		#endregion
		#region シリアライズ・デシリアライズ
		/// <summary>
		/// シリアライズ前を行い、プロパティにバックアップ用領域を作り上げ
		/// シリアライズ後の処理でnull化する
		/// </summary>
		/// <param name="context">
		/// コンテキスト
		/// </param>
		[OnSerializing]
		protected void OnSerializing(StreamingContext context)
		{
			// 共用メモリではSerializableなメンバは今後のバージョンでも増やさない予定
			// 仮にメンバを追加する場合は別途共用用のシリアライズ処理を追加する必要がある
			if (SerializationContextHelper.ConvertToUsage(context) == SerializationUsage.ExternalData)
			{
				// 順番を保存
				foreach (MarkingObjectBase markingObject in this.markingObjects)
				{
					// Each object's current index is stored in SaveOrder before any type is handed
					// to DetachSerializingDataFrom, so MergeDeserializedObjects can restore the
					// order by sorting on it.
					markingObject.SaveOrder = this.markingObjects.IndexOf(markingObject);
				}

				// オブジェクト形式に応じて処理分け
				// 補正前の形式を持っていたとしてもオブジェクト形式自体は補正後形式になっている
				if (this.Type == ObjectGroupType.Basic)
				{
					// For a Basic group, each listed type is passed to DetachSerializingDataFrom
					// and the returned ArrayList is kept in its own optional field.
					this.escapeListPdf417Object = this.DetachSerializingDataFrom<PDF417Object>(this.markingObjects, null);
					this.escapeListGS1DataBarObject = this.DetachSerializingDataFrom<GS1DataBarObject>(this.markingObjects, null);
					this.serializedPointRadiationObjects = this.DetachSerializingDataFrom<PointRadiationObject>(this.markingObjects, null);

					this.serializedObjectsForVer1300 = this.DetachSerializingDataFrom<LookupTextObject>(this.markingObjects, null);


					this.serializedObjectsForVer1450 = this.DetachSerializingDataFrom<Code93Object>(this.markingObjects, null);

					this.serializedObjectsForVer1600 = this.DetachSerializingDataFrom<CustomShapeObject>(this.markingObjects, null);

				}
				// 補正前
				else
				{
					// A non-Basic group hands over CustomShapeObject and Code93Object first, then
					// the general MarkingObjectBase type, whose list goes to the Ver1300 field.
					this.serializedObjectsForVer1600 = this.DetachSerializingDataFrom<CustomShapeObject>(this.markingObjects, null);

					this.serializedObjectsForVer1450 = this.DetachSerializingDataFrom<Code93Object>(this.markingObjects, null);

					this.serializedObjectsForVer1300 = this.DetachSerializingDataFrom<MarkingObjectBase>(this.markingObjects, null);


				}

				// For non-Basic groups, both inner collections get a null owner during
				// serialization. OnDeserialized sets the owner of the deserialized instance back
				// to this group.
				if (this.Type != ObjectGroupType.Basic)
				{
					// 常識的に考えると、カウンタ8種以上の場合に補正前対象なので、カウンタの子供の範囲は補正前と同一。
					// そして、補正前取得時にデシリアライズされるのはEnabled, Row, Colの情報だけ。
					// 補正前の情報では、Enabled=falseでのデシリアライズなので、カウンタの設定値は残してやる必要がある。
					// ただし、補正後は設定をもともと保持していないので、保持させないようにしておする。
					// Col, Rowの数値範囲保持は補正後もやっているのでそのまま。
					this.SetInnerSettingsOwner(null);
					this.SetInnerObjectsOwner(null);
				}
			}
		}

		/// <summary>
		/// デシリアライズ前を行い、プロパティを初期化する
		/// </summary>
		/// <param name="context">
		/// コンテキスト
		/// </param>
		[OnDeserializing]
		private void OnDeserializing(StreamingContext context)
		{
			// 参照系のみ初期化（後方のマージ処理で使用するアイテム,編集系は省く）
			this.serializedPointRadiationObjects = null;
			// The backup fields are cleared before data is read, so any field missing from an
			// older stream stays null. type starts as Basic and saveOrder as 0.
			this.serializedObjectsForVer1300 = null;
			this.saveOrder = 0;
			this.type = Convert.ToInt32(ObjectGroupType.Basic);
			this.serializedObjectsForVer1450 = null;
			this.serializedObjectsForVer1600 = null;
		}

		/// <summary>
		/// デシリアライズ後を行い、プロパティを初期化する
		/// </summary>
		/// <param name="context">
		/// コンテキスト
		/// </param>
		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			// オブジェクトグループ
			this.SetInnerSettingsOwner(this);
			// Owners are set back to this group on every deserialization, before any merge takes
			// place.
			this.SetInnerObjectsOwner(this);

			// 共用メモリではSerializableなメンバは今後のバージョンでも増やさない予定
			// 仮にメンバを追加する場合は別途共用用のシリアライズ処理を追加する必要がある
			if (DeserializationContextHelper.ConvertToUsage(context) == DeserializationUsage.ExternalData)
			{
				// OnSerializing fills the backup lists only for external data, so the merge runs
				// only for that usage.
				this.MergeDeserializedObjects();
			}

			// 値の範囲チェック
			if (!Enum.IsDefined(typeof(ObjectGroupType), this.type))
			{
				// An int from the stream that names no ObjectGroupType member is replaced by
				// Basic.
				this.type = Convert.ToInt32(ObjectGroupType.Basic);
			}
		}

		#endregion

		/// <summary>
		/// 内側のデータのオーナーを設定する
		/// </summary>
		/// <param name="owner">オーナーとなる共用データベース</param>
		protected void SetInnerObjectsOwner(MarkingDataBase owner)
		{
			if (this.markingObjects != null)
			{
				// A null owner is accepted here; OnSerializing passes null for non-Basic groups.
				this.markingObjects.Owner = owner;
			}
		}

		private void MergeDeserializedObjects()
		{
			if (this.markingObjects != null)
			{
				// The merge runs only when at least one of the six backup lists reports data.
				bool hasSerializedData = false;
				hasSerializedData |= this.escapeListPdf417Object.HasSerializedData();
				hasSerializedData |= this.escapeListGS1DataBarObject.HasSerializedData();
				hasSerializedData |= this.serializedPointRadiationObjects.HasSerializedData();
				hasSerializedData |= this.serializedObjectsForVer1300.HasSerializedData();
				hasSerializedData |= this.serializedObjectsForVer1450.HasSerializedData();
				hasSerializedData |= this.serializedObjectsForVer1600.HasSerializedData();

				if (hasSerializedData)
				{
					// The current objects and every restored list are gathered into one list and
					// sorted by SaveOrder. For example, objects saved at indexes 0 as text, 1 as
					// PDF417 and 2 as text come back interleaved as they were.
					List<MarkingObjectBase> objects = this.markingObjects.ToList();
					objects.AddRange(this.escapeListPdf417Object.GetDeserializedDataFrom<PDF417Object>());
					objects.AddRange(this.escapeListGS1DataBarObject.GetDeserializedDataFrom<GS1DataBarObject>());
					objects.AddRange(this.serializedPointRadiationObjects.GetDeserializedDataFrom<MarkingObjectBase>());
					objects.AddRange(this.serializedObjectsForVer1300.GetDeserializedDataFrom<MarkingObjectBase>());
					objects.AddRange(this.serializedObjectsForVer1450.GetDeserializedDataFrom<Code93Object>());
					objects.AddRange(this.serializedObjectsForVer1600.GetDeserializedDataFrom<CustomShapeObject>());

					objects.Sort(delegate(MarkingObjectBase x, MarkingObjectBase y)
					{
						return x.SaveOrder - y.SaveOrder;
					});

					// 現状の図面へのリンクを消す
					List<MarkingObjectBase> oldObjects = this.markingObjects.ToList();
					foreach (MarkingObjectBase oldObject in oldObjects)
					{
						this.Remove(oldObject);
					}

					this.AttachDeserializedDataTo(this.markingObjects, objects);
				}
			}

			// The backup fields are reset whether or not a merge ran, including when
			// markingObjects is null.
			SerializationHelper.ResetDeserializedData(ref this.escapeListPdf417Object);
			SerializationHelper.ResetDeserializedData(ref this.escapeListGS1DataBarObject);
			SerializationHelper.ResetDeserializedData(ref this.serializedPointRadiationObjects);
			SerializationHelper.ResetDeserializedData(ref this.serializedObjectsForVer1300);
			SerializationHelper.ResetDeserializedData(ref this.serializedObjectsForVer1450);
			SerializationHelper.ResetDeserializedData(ref this.serializedObjectsForVer1600);
		}

		/// <summary>
		/// インスタンスのエラー発生を知らせる。
		/// </summary>
		/// <param name="sender">エラーを通知した対象。</param>
		protected override void InternalRaiseInstanceErrorChanged(object sender)
		{
			// An error change from a StepAdjustSetting child also refreshes this group's
			// FineAdjustment property error before the base notification runs.
			if (sender is StepAdjustSetting)
			{
				this.SetCollectionsError();
			}

			base.InternalRaiseInstanceErrorChanged(sender);
		}

		/// <summary>
		/// プロパティのエラー発生を知らせる。
		/// </summary>
		/// <param name="sender">エラーを通知した対象。</param>
		/// <param name="propertyName">エラー発生プロパティ名。</param>
		protected override void InternalRaisePropertyErrorsChanged(object sender, string propertyName)
		{
			// Property-error changes from a StepAdjustSetting child refresh the FineAdjustment
			// error in the same way.
			if (sender is StepAdjustSetting)
			{
				this.SetCollectionsError();
			}

			base.InternalRaisePropertyErrorsChanged(sender, propertyName);
		}

		/// <summary>
		/// インスタンス単体でエラーチェックを行う。
		/// </summary>
		/// <param name="changedObject">変更のあったインスタンス。</param>
		/// <param name="propertyName">変更のあったプロパティ名。</param>
		protected override void DoValidateInstance(object changedObject, string propertyName)
		{
			// The base check runs for every change, but this group's own checks run only when the
			// change is on this instance.
			base.DoValidateInstance(changedObject, propertyName);

			if (changedObject != this)
			{
				// 自身以外のエラーチェックはここで行わない。
				return;
			}

			bool existsError = false;

			// E2093 needs all of these: the group is markable, it has a MarkingFile ancestor, the
			// file's general setting is in 3D mode, and no shape matches
			// RelatedThreeDimensionalShapeId. A missing general setting counts as not 3D.
			if (this.IsMarkable)
			{
				MarkingFile markingFile = this.GetParent<MarkingFile>();

				if (markingFile != null)
				{
					GeneralSetting generalSetting = markingFile.FindGeneralSetting();
					bool is3Dmode = generalSetting?.Is3DMode ?? false;

					if (is3Dmode)
					{
						ThreeDimensionalShape threeDimensionalShapeItem = markingFile.FindShapeByShapeId(this.RelatedThreeDimensionalShapeId);
						existsError = threeDimensionalShapeItem == null;
					}

					// 打刻むら低減モードに連動
					SpotUniformityMode spotAveMode = markingFile.LaserBaseSetting?.SpotAveMode ?? SpotUniformityMode.None;
					// E2113 is set when SpotAveMode is not None and WorkDefocus is positive, and
					// cleared otherwise; a missing laser base setting counts as None. When the
					// group is unmarkable or has no file, E2113 is left as it was.
					SetInstanceError("E2113", spotAveMode != SpotUniformityMode.None && this.WorkDefocus > 0 ? StringHelper.GetErrorMessage("E2113") : string.Empty);
				}
			}

			// 現状、Errorではないがエラー表示しているのでWarning扱いが存在しない
			string messageCode = "E2093";

			string errorMessage = string.Empty;

			if (existsError)
			{
				errorMessage = StringHelper.GetErrorMessage(messageCode);
			}

			// E2093 is written on every validation of this instance, and an empty message clears
			// it.
			SetInstanceError(messageCode, errorMessage);
		}

		/// <summary>
		/// エラー状態をセットする
		/// </summary>
		private void SetCollectionsError()
		{
			// Only the FirstError of the first fine adjustment that has an error is shown. When
			// step-and-repeat is disabled or no setting exists, the FineAdjustment error is
			// cleared.
			string fineAdjustmentError = string.Empty;

			// キャリブレーションチェックするのは、有効時のみなので、有効を判断。
			if (this.Enabled)
			{
				var errorList = this.FindFineAdjustments((adjustment) => adjustment.HasError);

				foreach (StepAdjustSetting fainAdjust in errorList)
				{
					fineAdjustmentError = fainAdjust.FirstError;
					break;
				}
			}

			SetPropertyError("FineAdjustment", fineAdjustmentError);
		}

		/// <summary>
		/// オブジェクトのコレクション
		/// </summary>
		[Serializable]
		public class MarkingObjectCollection : MarkingDataCollection<MarkingObjectBase>
		{
			#region コンストラクタ
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="objectGroup">親オブジェクトグループ</param>
			internal MarkingObjectCollection(ObjectGroup objectGroup)
				: base(objectGroup)
			{
			}
			#endregion
		}
	}
}
