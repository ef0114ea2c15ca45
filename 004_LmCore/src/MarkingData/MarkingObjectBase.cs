/*
 * Base class for a marking object. It holds the object's identity, its layout (position and a
 * millidegree angle), its laser offsets and its list of child settings, and each setter raises a
 * change notification. Assigning Vector caches the bounds and works out VectorWidth, VectorHeight
 * and VectorCenter after undoing the object's own rotation, and DoValidateInstance then runs the
 * vector validator for that property. Child settings are changed here only through Add,
 * InsertMarkingData, Remove and the writing-order helpers, and each of these accepts SettingBase
 * alone. GetParent resolves ObjectGroup from the direct parent, but it searches other ancestor
 * types first through a temporary MarkingFile or RootFile link, which SetParent and serialization
 * both clear.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using LmData.Properties;
using LmCore;
using LmCore.Utility;
using Point = System.Drawing.Point;

namespace LmCore.MarkingData
{
	[Serializable]
	public class MarkingObjectBase : ItemBase, IAutoNumberingSupported
	{
		/// <summary>
		/// The ID starts as AutoNumberingInfo.INVALID_ID here and in the field initializer, so a
		/// new object has no number until one is assigned. The laser power and scan speed offsets
		/// start at 1000.
		/// </summary>
		protected MarkingObjectBase(string name, MarkingObjectType type)
		{
			this.Name = name;
			this.ID = AutoNumberingInfo.INVALID_ID;
			this.WaitingTime = 0;
			this.PositionX = 0;
			this.PositionY = 0;
			this.Angle = 0;
			this.LaserPowerOffset = 1000;
			this.ScanSpeedOffset = 1000;
			// Calling SetParent(null) also clears tempFile and tempRoot through the override
			// below, so a new object starts with no temporary lookup link.
			this.SetParent(null);
			this.ObjectType = type;
		}

		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(0)]
		[ShiftableRange("MarkingObjectIDMin", "MarkingObjectIDMax")]
		[LocalizedCategoryName("ControlCat")]
		[PropertyOrder(-2)]
		[LocalizedDisplayName("ObjIDName")]
		[LocalizedDescription("")]
		[MergableProperty(false)]
		public virtual int ID
		{
			get
			{
				return this.id;
			}
			set
			{
				// The old value is read before the store, so the typed notification can carry both
				// the previous ID and the new one.
				int id = this.ID;
				this.id = value;
				this.RaisePropertyChanged<int>("ID", id, this.ID);
			}
		}

		[ShiftableRange("LayerIdMin", "LayerIdMax")]
		[LocalizedCategoryName("ControlCat")]
		[PropertyOrder(-1)]
		[LocalizedDisplayName("ObjLayerIdName")]
		[LocalizedDescription("")]
		[MergableProperty(false)]
		[TargetFunctionLimits(new FunctionLimitKeys[]
		{
			FunctionLimitKeys.FLK_MSZ_COMPATIBILITY
		})]
		public int LayerId
		{
			get
			{
				return this.layerId;
			}
			set
			{
				this.layerId = value;
				this.RaisePropertyChanged("LayerId");
			}
		}

		[TypeConverter(typeof(ObjectNameConverter))]
		[LocalizedCategoryName("ControlCat")]
		[PropertyOrder(0)]
		[LocalizedDisplayName("RES_GridObjectName")]
		[LocalizedDescription("")]
		[MergableProperty(false)]
		[Browsable(true)]
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				base.Name = value;
			}
		}

		[TypeConverter(typeof(BoolToOnOffConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[LocalizedCategoryName("ControlCat")]
		[PropertyOrder(1)]
		[LocalizedDisplayName("IsMarkableName")]
		[LocalizedDescription("")]
		public bool IsMarkable
		{
			get
			{
				return this.isMarkable;
			}
			set
			{
				this.isMarkable = value;
				this.RaisePropertyChanged("IsMarkable");
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		[LocalizedCategoryName("ControlCat")]
		[PropertyOrder(2)]
		[LocalizedDisplayName("IsWorkImageName")]
		[LocalizedDescription("")]
		[TargetFunctionLimits(new FunctionLimitKeys[]
		{
			FunctionLimitKeys.FLK_GUIDELASER
		})]
		public bool IsWorkImage
		{
			get
			{
				return this.isWorkImage;
			}
			set
			{
				this.isWorkImage = value;
				this.RaisePropertyChanged("IsWorkImage");
			}
		}

		[Browsable(false)]
		public int Order
		{
			get
			{
				// The position is the index within the parent ObjectGroup's MarkingObjects. It is
				// 0 when the parent is not an ObjectGroup or the list is null, and it is -1 if
				// IndexOf does not find this object.
				ObjectGroup objectGroup = base.Parent as ObjectGroup;
				if (objectGroup == null)
				{
					return 0;
				}
				IList<MarkingObjectBase> markingObjects = objectGroup.MarkingObjects;
				return ((markingObjects != null) ? new int?(markingObjects.IndexOf(this)) : null) ?? 0;
			}
		}

		[Browsable(false)]
		public int WaitingTime
		{
			get
			{
				return this.waitingTime;
			}
			set
			{
				this.waitingTime = value;
				this.RaisePropertyChanged("WaitingTime");
			}
		}

		[Browsable(false)]
		public MarkingObjectType ObjectType { get; private set; }

		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(3)]
		[ShiftableRange("ObjPositionXMin", "ObjPositionXMax")]
		[LocalizedCategoryName("LayoutCat")]
		[PropertyOrder(6)]
		[LocalizedDisplayName("ObjPositionXName")]
		[LocalizedDescription("")]
		[TrackerUpdateTarget(true)]
		public virtual int PositionX
		{
			get
			{
				return this.positionX;
			}
			set
			{
				this.positionX = value;
				this.RaisePropertyChanged("PositionX");
			}
		}

		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(3)]
		[ShiftableRange("ObjPositionYMin", "ObjPositionYMax")]
		[LocalizedCategoryName("LayoutCat")]
		[PropertyOrder(7)]
		[LocalizedDisplayName("ObjPositionYName")]
		[LocalizedDescription("")]
		[TrackerUpdateTarget(true)]
		public virtual int PositionY
		{
			get
			{
				return this.positionY;
			}
			set
			{
				this.positionY = value;
				this.RaisePropertyChanged("PositionY");
			}
		}

		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(3)]
		[ShiftableRange("ObjAngleMin", "ObjAngleMax")]
		[LocalizedCategoryName("LayoutCat")]
		[PropertyOrder(8)]
		[LocalizedDisplayName("ObjAngleName")]
		[LocalizedDescription("")]
		[TrackerUpdateTarget(true)]
		public virtual int Angle
		{
			get
			{
				return this.angle;
			}
			set
			{
				// The value is stored only after GeometryHelper.NormalizeMdegAngle has normalized
				// it, so the getter may return a different number from the one assigned.
				this.angle = GeometryHelper.NormalizeMdegAngle(value);
				this.RaisePropertyChanged("Angle");
			}
		}

		[Browsable(false)]
		[InstanceValidationTrigger]
		public TVVector[] Vector
		{
			get
			{
				return this.vector;
			}
			set
			{
				try
				{
					// This flag stays true for the rest of the setter. Any validation reached from
					// inside the setter passes it to MarkingObjectVectorValidator, so that
					// validator can tell an assignment in progress apart from other validation.
					this.isSettingVectorProperty = true;
					this.vector = value;
					if (this.vector != null)
					{
						this.vectorBounds = this.vector.GetBounds();
						// Width and height are measured in the object's unrotated frame. If Angle
						// is nonzero, a clone of the vector is rotated back by -Angle around
						// (PositionX, PositionY), and the stored vector is left unchanged.
						TVVector[] tvvectors = this.RotateToZeroAngle(this.vector);
						int num2;
						int num;
						int num4;
						int num3;
						// The first and third outputs give the X span and the second and fourth
						// give the Y span. For example, outputs 5000, 3000, 1000, -1000 with
						// Position (2000, 0) give width 4000, height 4000 and center
						// (2000+1000-2000, 2000-1000-0) = (1000, 1000).
						tvvectors.GetXYMinMax(out num2, out num, out num4, out num3);
						this.VectorWidth = num2 - num4;
						this.VectorHeight = num - num3;
						// VectorCenter is measured relative to the object position, not in
						// absolute coordinates. The integer division drops the half unit when a
						// span is odd.
						int num6 = this.VectorWidth / 2 + num4 - this.PositionX;
						int num7 = this.VectorHeight / 2 + num3 - this.PositionY;
						this.VectorCenter = new Point(num6, num7);
					}
					else
					{
						// A null vector resets every derived value, so stale sizes from an earlier
						// vector do not survive.
						this.vectorBounds = Rect.Empty;
						this.VectorWidth = 0;
						this.VectorHeight = 0;
						this.VectorCenter = default(Point);
					}
					this.RaisePropertyChanged("Vector");
				}
				finally
				{
					// The finally block resets the flag even if bounds or rotation throws, so
					// later validation never sees it stuck at true.
					this.isSettingVectorProperty = false;
				}
			}
		}

		[Browsable(false)]
		public IList<TVVector[]> RepeatVectors
		{
			get
			{
				return this.repeatVectors;
			}
			set
			{
				this.repeatVectors = value;
			}
		}

		[Browsable(false)]
		public override ReadOnlyCollection<ItemBase> Items
		{
			get
			{
				// The caller gets a read-only view, so it cannot change the private items list.
				return this.items.AsReadOnly();
			}
		}

		[Browsable(false)]
		public Point ObjectGroupPos
		{
			get
			{
				// GetParent<ObjectGroup> checks the direct parent first and falls back to the base
				// lookup. When no group is found, the result is (0, 0).
				ObjectGroup parent = this.GetParent<ObjectGroup>();
				if (parent == null)
				{
					return default(Point);
				}
				return new Point(parent.PositionX, parent.PositionY);
			}
		}

		[Browsable(false)]
		public int ObjectGroupAngle
		{
			get
			{
				ObjectGroup parent = this.GetParent<ObjectGroup>();
				if (parent == null)
				{
					return 0;
				}
				return parent.AngleZ;
			}
		}

		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(1, 0)]
		[ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
		[LocalizedCategoryName("LaserCat")]
		[PropertyOrder(9)]
		[LocalizedDisplayName("LaserPowerOffsetName")]
		[LocalizedDescription("")]
		public virtual int LaserPowerOffset
		{
			get
			{
				return this.laserPowerOffset;
			}
			set
			{
				this.laserPowerOffset = value;
				this.RaisePropertyChanged("LaserPowerOffset");
			}
		}

		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(1, 0)]
		[ShiftableRange("ScanSpeedOffsetMin", "ScanSpeedOffsetMax")]
		[LocalizedCategoryName("LaserCat")]
		[PropertyOrder(10)]
		[LocalizedDisplayName("ScanSpeedOffsetName")]
		[LocalizedDescription("")]
		public virtual int ScanSpeedOffset
		{
			get
			{
				return this.scanSpeedOffset;
			}
			set
			{
				this.scanSpeedOffset = value;
				this.RaisePropertyChanged("ScanSpeedOffset");
			}
		}

		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(1, 0)]
		[ShiftableRange("PulseCycleOffsetMin", "PulseCycleOffsetMax")]
		[LocalizedCategoryName("LaserCat")]
		[PropertyOrder(11)]
		[LocalizedDisplayName("PulseCycleOffsetName")]
		[LocalizedDescription("")]
		[TargetFunctionLimits(new FunctionLimitKeys[]
		{
			FunctionLimitKeys.FLK_PULSECYCLE
		})]
		public virtual int PulseCycleOffset
		{
			get
			{
				return this.pulseCycleOffset;
			}
			set
			{
				this.pulseCycleOffset = value;
				this.RaisePropertyChanged("PulseCycleOffset");
			}
		}

		[Browsable(false)]
		public int VectorWidth { get; set; }

		[Browsable(false)]
		public int VectorHeight { get; set; }

		[Browsable(false)]
		public Point VectorCenter { get; set; }

		[Browsable(false)]
		internal Rect VectorBounds
		{
			get
			{
				return this.vectorBounds;
			}
		}

		[Browsable(false)]
		internal bool IsMarkOffBaseVector
		{
			get
			{
				return this.isMarkOffBaseVector;
			}
			set
			{
				this.isMarkOffBaseVector = value;
			}
		}

		[Browsable(false)]
		public MarkingFile TempFile
		{
			internal get
			{
				return this.tempFile;
			}
			// TempFile and TempRoot exclude each other: setting one clears the other, so GetParent
			// consults at most one temporary link.
			set
			{
				this.tempFile = value;
				this.tempRoot = null;
			}
		}

		[Browsable(false)]
		public RootFile TempRoot
		{
			internal get
			{
				return this.tempRoot;
			}
			set
			{
				this.tempRoot = value;
				this.tempFile = null;
			}
		}

		public override MarkingDataBase Parent
		{
			get
			{
				return base.Parent;
			}
		}

		/// <summary>
		/// Reparenting drops any temporary file or root link, so ancestor lookup then follows the
		/// real parent chain.
		/// </summary>
		internal override void SetParent(MarkingDataBase newParent)
		{
			base.SetParent(newParent);
			this.tempFile = null;
			this.tempRoot = null;
		}

		[Browsable(false)]
		public int SaveOrder
		{
			get
			{
				return this.saveOrder;
			}
			set
			{
				this.saveOrder = value;
			}
		}

		public override object Clone()
		{
			MarkingObjectBase markingObjectBase = (MarkingObjectBase)base.Clone();
			// The clone starts without vector data, so its geometry has to be produced again
			// before it is used.
			markingObjectBase.vector = null;
			markingObjectBase.repeatVectors = null;
			// The copy gets its own collection, built with ID and event registration skipped, so
			// its settings are not shared with the source.
			markingObjectBase.settings = new MarkingDataBase.SettingCollection(markingObjectBase)
			{
				IsSkipIdRegistration = true,
				IsSkipEventRegistration = true
			};
			MarkingDataBase.SettingCollection settingCollection = this.settings;
			if (settingCollection != null)
			{
				// Each source setting is cloned and added through Add, so the copy's list keeps
				// the source order and still rejects duplicates.
				settingCollection.SilentCopyItemsTo(markingObjectBase.settings, delegate(SettingBase i)
				{
					markingObjectBase.Add(i.CreateClone<SettingBase>());
				});
			}
			return markingObjectBase;
		}

		public override T GetParent<T>()
		{
			// ObjectGroup is looked up through the direct parent first. The temporary links are
			// never consulted for this type.
			if (typeof(T) == typeof(ObjectGroup))
			{
				ObjectGroup objectGroup = base.Parent as ObjectGroup;
				if (objectGroup == null)
				{
					return base.GetParent<T>();
				}
				return objectGroup as T;
			}
			// For other types TempFile is tried first, then TempRoot, and the real parent chain is
			// used only when neither of them yields a match.
			if (this.TempFile != null)
			{
				T parent = this.TempFile.GetParent<T>();
				if (parent != null)
				{
					return parent;
				}
			}
			if (this.TempRoot != null)
			{
				T parent2 = this.TempRoot.GetParent<T>();
				if (parent2 != null)
				{
					return parent2;
				}
			}
			return base.GetParent<T>();
		}

		/// <summary>
		/// The method returns null for any type not listed in the switch, so callers must check the
		/// result.
		/// </summary>
		internal static MarkingObjectBase CreateNewObject(MarkingObjectType type)
		{
			MarkingObjectBase result = null;
			switch (type)
			{
			case MarkingObjectType.TEXT:
				result = new TextObject();
				break;
			case MarkingObjectType.TRUETYPE:
				result = new TrueTypeObject();
				break;
			case MarkingObjectType.LOOKUP_TEXT:
				result = new LookupTextObject();
				break;
			case MarkingObjectType.POINTRAD:
				result = new PointRadiationObject();
				break;
			case MarkingObjectType.CUSTOM_SHAPE:
				result = new CustomShapeObject(true);
				break;
			}
			return result;
		}

		/// <summary>
		/// Only SettingBase instances are accepted, and an instance already in the collection
		/// throws instead of being added twice.
		/// </summary>
		internal override void Add(MarkingDataBase obj)
		{
			SettingBase settingBase = obj as SettingBase;
			if (settingBase == null)
			{
				throw new InvalidOperationException("指定された印字データは追加できません。");
			}
			if (this.settings.Contains(settingBase))
			{
				throw new InvalidOperationException("指定された設定が既に存在します。");
			}
			this.settings.Add(settingBase);
		}

		/// <summary>
		/// This uses the same type and duplicate checks as Add. The setting goes in at the given
		/// index.
		/// </summary>
		internal override void InsertMarkingData(int index, MarkingDataBase data)
		{
			SettingBase settingBase = data as SettingBase;
			if (settingBase == null)
			{
				throw new InvalidOperationException("指定された印字データは挿入できません。");
			}
			if (this.settings.Contains(settingBase))
			{
				throw new InvalidOperationException("指定された設定が既に存在します。");
			}
			this.settings.Insert(index, settingBase);
		}

		/// <summary>
		/// Removing a setting that is not in the collection throws; it is not silently ignored.
		/// </summary>
		internal override void Remove(MarkingDataBase obj)
		{
			SettingBase settingBase = obj as SettingBase;
			if (settingBase == null)
			{
				throw new InvalidOperationException("指定された印字データは削除できません。");
			}
			if (!this.settings.Contains(settingBase))
			{
				throw new InvalidOperationException("指定された設定が存在しません。");
			}
			this.settings.Remove(settingBase);
		}

		/// <summary>
		/// The result lists the setting-level functions first and then this object's own functions.
		/// </summary>
		internal override IList<MarkingDataBase.CombCheckFunctions> GetAllChildrenValidFunctions()
		{
			IList<MarkingDataBase.CombCheckFunctions> validSettingFunction = this.GetValidSettingFunction();
			IList<MarkingDataBase.CombCheckFunctions> myValidFunction = this.GetMyValidFunction();
			foreach (MarkingDataBase.CombCheckFunctions item in myValidFunction)
			{
				validSettingFunction.Add(item);
			}
			return validSettingFunction;
		}

		/// <summary>
		/// This computes indices for MoveWritingOrder so that target lands right after previous.
		/// Example: with target at 3 and previous at 1, the new index becomes 2; with target at 0
		/// and previous at 2, it stays 2, because previous shifts left once target is removed. A
		/// null or missing previous gives 0, the front.
		/// </summary>
		internal void GetWritingOrderCandidates(SettingBase target, SettingBase previous, out int oldIndex, out int newIndex)
		{
			oldIndex = this.Settings.IndexOf(target);
			SettingBase settingBase = this.Settings.FirstOrDefault((SettingBase data) => data == previous);
			newIndex = 0;
			if (settingBase != null)
			{
				newIndex = this.Settings.IndexOf(settingBase);
				if (oldIndex > newIndex)
				{
					newIndex++;
				}
				// The clamp keeps the index inside the list when previous is the last setting.
				newIndex = Math.Min(newIndex, this.Settings.Count - 1);
			}
		}

		/// <summary>
		/// Equal indices return early, so no move or change notification happens.
		/// </summary>
		internal void MoveWritingOrder(int oldIndex, int newIndex)
		{
			if (oldIndex == newIndex)
			{
				return;
			}
			this.settings.Move(oldIndex, newIndex);
		}

		protected override void DoValidateInstance(object changedObject, string propertyName)
		{
			base.DoValidateInstance(changedObject, propertyName);
			// The base validation always runs. The vector check runs only when this object's own
			// Vector property changed.
			if (changedObject != this || propertyName != "Vector")
			{
				return;
			}
			MarkingObjectVectorValidator markingObjectVectorValidator = MarkingObjectVectorValidator.GetInstance();
			// Errors are passed by ref, so the validator can create or update the
			// vectorRelatedErrors list kept on this object.
			markingObjectVectorValidator.Validate(this, this.isSettingVectorProperty, ref this.vectorRelatedErrors);
		}

		private TVVector[] RotateToZeroAngle(TVVector[] source)
		{
			if (this.Angle == 0)
			{
				return source;
			}
			TVVector[] array = source.CreateClone<TVVector[]>();
			array.Rotate(GeometryHelper.MdegToRad(-this.Angle), new Point(this.PositionX, this.PositionY));
			return array;
		}

		/// <summary>
		/// Both temporary links are cleared before writing, so they are serialized as null and not
		/// carried into the stream.
		/// </summary>
		[OnSerializing]
		private void OnSerializing(StreamingContext context)
		{
			this.tempFile = null;
			this.tempRoot = null;
		}

		/// <summary>
		/// Field initializers do not run during deserialization, so this sets the default before
		/// fields are read. Streams without the optional pulseCycleOffset field then keep it.
		/// </summary>
		[OnDeserializing]
		private void OnDeserializing(StreamingContext context)
		{
			this.pulseCycleOffset = Constants.Default.PulseCycleOffsetInit;
		}

		/// <summary>
		/// This is an empty hook that subclasses may override.
		/// </summary>
		internal virtual void SetRootFileData()
		{
		}

		protected override bool IsUpdateTargetProperty(string propertyName)
		{
			// Vector and the values derived from it are excluded from the update-target check, and
			// other names go to the base rule.
			if (propertyName == "Vector" || propertyName == "VectorWidth" || propertyName == "VectorHeight" || propertyName == "VectorCenter")
			{
				return false;
			}
			return base.IsUpdateTargetProperty(propertyName);
		}

		/// <summary>
		/// Each child setting is cleaned up recursively and then detached from its parent.
		/// </summary>
		public void CleanupCollections()
		{
			MarkingDataBase.SettingCollection settingCollection = this.settings;
			if (settingCollection == null)
			{
				return;
			}
			settingCollection.Cleanup(delegate(SettingBase i)
			{
				i.CleanupCollections();
				i.SetParent(null);
			});
		}

		private int id = AutoNumberingInfo.INVALID_ID;

		private int waitingTime;

		private bool isMarkable = true;

		private bool isWorkImage;

		private int positionX;

		private int positionY;

		private int angle;

		private int laserPowerOffset;

		private int scanSpeedOffset;

		private MarkingTimingSetting coupledMarking;

		private MarkingFile tempFile;

		private RootFile tempRoot;

		[NonSerialized]
		private TVVector[] vector;

		[NonSerialized]
		private IList<TVVector[]> repeatVectors;

		private List<ItemBase> items = new List<ItemBase>();

		/// <summary>
		/// OptionalField lets streams that lack this field still deserialize, leaving it at
		/// default.
		/// </summary>
		[OptionalField]
		private int saveOrder;

		[OptionalField]
		private int layerId;

		[OptionalField]
		private int pulseCycleOffset = Constants.Default.PulseCycleOffsetInit;

		/// <summary>
		/// This is true only while the Vector setter is running; see the try/finally there.
		/// </summary>
		[NonSerialized]
		private bool isSettingVectorProperty;

		/// <summary>
		/// The validator fills this list by ref; it is not serialized.
		/// </summary>
		[NonSerialized]
		private IList<string> vectorRelatedErrors;

		/// <summary>
		/// The bounds are cached by the Vector setter and are Rect.Empty whenever the vector is
		/// null.
		/// </summary>
		[NonSerialized]
		private Rect vectorBounds = Rect.Empty;

		[NonSerialized]
		private bool isMarkOffBaseVector;

		/// <summary>
		/// The values run from -2 upward and match the PropertyOrder numbers used on the properties
		/// above, for example PositionX at 6 and Angle at 8.
		/// </summary>
		private enum DisplayOrder
		{
			ID = -2,
			LayerId,
			Name,
			IsMarkable,
			IsWorkImage,
			Order,
			WaitingTime,
			CoupledMarkingType,
			PositionX,
			PositionY,
			Angle,
			LaserPowerOffset,
			ScanSpeedOffset,
			PulseCycleOffset
		}
	}
}
